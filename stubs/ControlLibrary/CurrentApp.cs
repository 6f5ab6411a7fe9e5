// Stand-in for the maker's ControlLibrary: the single instance, the program's folder, the UI
// language and the jump list.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Shell;

namespace ControlLibrary
{
	/// <summary>
	/// The running main instance, found by a named mutex
	/// </summary>
	public class CurrentApp
	{
		const int SW_RESTORE = 9;
		Mutex _mutex;

		[DllImport("user32.dll")]
		static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll")]
		static extern bool IsIconic(IntPtr hWnd);

		/// <summary>
		/// Takes the mutex for the main instance
		/// </summary>
		/// <param name="name">mutex name</param>
		/// <param name="data">text sent to the running instance when it is not empty</param>
		/// <param name="activate">bring the running instance's window to the front</param>
		/// <returns>false when another instance holds the mutex</returns>
		public bool CheckCurrent(string name, string data, bool activate)
		{
			_mutex = new Mutex(true, name, out bool created);
			if (created)
			{
				return true;
			}
			_mutex.Dispose();
			_mutex = null;
			var (hwnd, _) = SearchCurrent(name);
			if (hwnd != IntPtr.Zero)
			{
				if (!string.IsNullOrEmpty(data))
				{
					Win32API.SendCopyData(hwnd, IntPtr.Zero, data);
				}
				if (activate)
				{
					if (IsIconic(hwnd))
					{
						ShowWindow(hwnd, SW_RESTORE);
					}
					SetForegroundWindow(hwnd);
				}
			}
			return false;
		}

		/// <summary>
		/// Finds the main window of the running main instance
		/// </summary>
		/// <param name="name">mutex name</param>
		/// <returns>its window and process id, or IntPtr.Zero</returns>
		public (IntPtr, int) SearchCurrent(string name)
		{
			if (!Mutex.TryOpenExisting(name, out Mutex mutex))
			{
				return (IntPtr.Zero, 0);
			}
			mutex.Dispose();
			var self = Process.GetCurrentProcess();
			foreach (var p in Process.GetProcessesByName(self.ProcessName))
			{
				// A player window carries a control id (GWLP_ID); the main window has none
				IntPtr hwnd = p.MainWindowHandle;
				if (p.Id != self.Id && hwnd != IntPtr.Zero && Win32API.GetWindowLongPtr(hwnd, Win32API.GWLP_ID) == 0)
				{
					return (hwnd, p.Id);
				}
			}
			return (IntPtr.Zero, 0);
		}

		/// <summary>
		/// Lets the mutex go
		/// </summary>
		public void Close()
		{
			if (_mutex != null)
			{
				_mutex.ReleaseMutex();
				_mutex.Dispose();
				_mutex = null;
			}
		}
	}

	/// <summary>
	/// Assembly paths
	/// </summary>
	public static class AssemblyData
	{
		/// <summary>
		/// A file in the assembly's folder
		/// </summary>
		/// <param name="assembly">assembly</param>
		/// <param name="file">file name; "" for the folder</param>
		/// <returns>full path</returns>
		public static string GetFilePath(Assembly assembly, string file)
		{
			return Path.Combine(Path.GetDirectoryName(assembly.Location), file);
		}
	}

	/// <summary>
	/// UI language
	/// </summary>
	public static class Lang
	{
		/// <summary>
		/// Sets the UI culture
		/// </summary>
		/// <param name="lang">"ja-JP", "en-US"; "" for the system's</param>
		/// <returns>the culture set</returns>
		public static CultureInfo SetCultureInfo(string lang)
		{
			var culture = string.IsNullOrEmpty(lang) ? CultureInfo.CurrentUICulture : new CultureInfo(lang);
			Thread.CurrentThread.CurrentUICulture = culture;
			return culture;
		}
	}

	/// <summary>
	/// Taskbar jump list
	/// </summary>
	public static class JumpAPI
	{
		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		static extern int SetCurrentProcessExplicitAppUserModelID(string appID);

		/// <summary>
		/// Sets the application id and the jump list with the recent files
		/// </summary>
		/// <param name="appId">application user model id</param>
		public static void CreateJumpList(string appId)
		{
			SetCurrentProcessExplicitAppUserModelID(appId);
			var list = new JumpList { ShowRecentCategory = true };
			JumpList.SetJumpList(Application.Current, list);
			list.Apply();
		}
	}
}
