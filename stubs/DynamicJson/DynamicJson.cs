// Stand-in for Codeplex.Data.DynamicJson, which is not served: Parse hands on to Newtonsoft.Json,
// whose tokens answer member access, indexing and casts when used as dynamic.
using Newtonsoft.Json.Linq;

namespace Codeplex.Data
{
	/// <summary>
	/// JSON text read as a dynamic object
	/// </summary>
	public static class DynamicJson
	{
		/// <summary>
		/// Parses JSON text into a dynamic tree
		/// </summary>
		/// <param name="json">JSON text</param>
		/// <returns>the root of the tree</returns>
		public static dynamic Parse(string json)
		{
			return JToken.Parse(json);
		}
	}
}
