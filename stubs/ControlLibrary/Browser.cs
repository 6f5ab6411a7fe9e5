// Stand-in for the maker's ControlLibrary: the WebView2 runtime check and setup.
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;

namespace ControlLibrary
{
	/// <summary>
	/// WebView2 runtime
	/// </summary>
	public static class Browser
	{
		const string ClientKey = @"SOFTWARE\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";

		/// <summary>
		/// Whether the WebView2 runtime is registered
		/// </summary>
		/// <returns>true when installed</returns>
		public static bool IsWebView2Installed()
		{
			// Per machine (the 32-bit view is WOW6432Node on 64-bit Windows) or per user
			return HasVersion(RegistryHive.LocalMachine) || HasVersion(RegistryHive.CurrentUser);
		}

		/// <summary>
		/// Whether a hive holds the runtime's version
		/// </summary>
		static bool HasVersion(RegistryHive hive)
		{
			using (var root = RegistryKey.OpenBaseKey(hive, RegistryView.Registry32))
			using (var key = root.OpenSubKey(ClientKey))
			{
				string pv = key?.GetValue("pv") as string;
				return !string.IsNullOrEmpty(pv) && pv != "0.0.0.0";
			}
		}

		/// <summary>
		/// Asks the user, runs the runtime's installer found in the folder and waits for it
		/// </summary>
		/// <param name="folder">folder that holds MicrosoftEdgeWebview2Setup.exe or the standalone installer</param>
		/// <returns>whether the runtime is there now</returns>
		public static async Task<bool> WebView2Setup(string folder)
		{
			string setup = Directory.EnumerateFiles(folder, "MicrosoftEdgeWebView2*.exe").FirstOrDefault();
			if (setup == null)
			{
				MessageBox.Show("The WebView2 runtime is not installed, and its installer (MicrosoftEdgeWebview2Setup.exe) is not in\n" + folder,
								"WebView2", MessageBoxButton.OK, MessageBoxImage.Warning);
				return false;
			}
			if (MessageBox.Show("The WebView2 runtime is needed to play. Install it now?", "WebView2",
								MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
			{
				return false;
			}
			using (var process = Process.Start(setup, "/silent /install"))
			{
				await Task.Run(() => process.WaitForExit());
			}
			return IsWebView2Installed();
		}
	}
}
