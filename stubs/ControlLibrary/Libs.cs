// Stand-in for the maker's ControlLibrary: text, setting values and HTTP helpers.
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace ControlLibrary
{
	/// <summary>
	/// Helpers
	/// </summary>
	public static class Libs
	{
		/// <summary>
		/// The text between two markers
		/// </summary>
		/// <param name="result">the text found</param>
		/// <param name="text">text to search</param>
		/// <param name="start">marker before</param>
		/// <param name="end">marker after</param>
		/// <returns>false when a marker is not found</returns>
		public static bool GetText(out string result, string text, string start, string end)
		{
			result = string.Empty;
			int pos = text.IndexOf(start, StringComparison.Ordinal);
			if (pos < 0)
			{
				return false;
			}
			pos += start.Length;
			int last = text.IndexOf(end, pos, StringComparison.Ordinal);
			if (last < 0)
			{
				return false;
			}
			result = text.Substring(pos, last - pos);
			return true;
		}

		/// <summary>
		/// A number read from a setting
		/// </summary>
		/// <param name="value">text read</param>
		/// <param name="def">default</param>
		/// <returns>the number, or the default when it does not parse</returns>
		public static int CheckValue(string value, int def)
		{
			return int.TryParse(value, out int num) ? num : def;
		}

		/// <summary>
		/// A text read from a setting
		/// </summary>
		/// <param name="value">text read</param>
		/// <param name="def">default</param>
		/// <returns>the text, or the default when nothing was read</returns>
		public static string CheckValue(string value, string def)
		{
			return value ?? def;
		}

		/// <summary>
		/// HTTP GET of a URL as text
		/// </summary>
		/// <param name="url">URL</param>
		/// <param name="encoding">text encoding; null for UTF-8</param>
		/// <returns>the response body</returns>
		public static async Task<string> GetHtmlData(string url, Encoding encoding)
		{
			ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
			using (var client = new WebClient { Encoding = encoding ?? Encoding.UTF8 })
			{
				return await client.DownloadStringTaskAsync(url);
			}
		}
	}
}
