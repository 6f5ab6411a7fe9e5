// Stand-in for the maker's ControlLibrary: the user32 calls, messages and window placement that src/ uses.
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace ControlLibrary
{
	/// <summary>
	/// Win32 API
	/// </summary>
	public static class Win32API
	{
		/// <summary>
		/// GetWindowLongPtr: window style
		/// </summary>
		public const int GWL_STYLE = -16;
		/// <summary>
		/// GetWindowLongPtr: control id
		/// </summary>
		public const int GWLP_ID = -12;
		/// <summary>
		/// Style: maximize box
		/// </summary>
		public const int WS_MAXIMIZEBOX = 0x00010000;
		/// <summary>
		/// Message: system command
		/// </summary>
		public const int WM_SYSCOMMAND = 0x0112;
		/// <summary>
		/// Message: data from another process
		/// </summary>
		public const int WM_COPYDATA = 0x004A;
		/// <summary>
		/// Message: clipboard contents changed
		/// </summary>
		public const int WM_CLIPBOARDUPDATE = 0x031D;
		/// <summary>
		/// System command: size
		/// </summary>
		public const int SC_SIZE = 0xF000;
		/// <summary>
		/// System command: move
		/// </summary>
		public const int SC_MOVE = 0xF010;
		/// <summary>
		/// System command: minimize
		/// </summary>
		public const int SC_MINIMIZE = 0xF020;
		/// <summary>
		/// System command: maximize
		/// </summary>
		public const int SC_MAXIMIZE = 0xF030;
		/// <summary>
		/// System command: restore
		/// </summary>
		public const int SC_RESTORE = 0xF120;
		/// <summary>
		/// Per monitor DPI awareness, version 2
		/// </summary>
		public static readonly IntPtr DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE_V2 = new IntPtr(-4);

		const int WM_SYSCHAR = 0x0106;
		const int WM_NCRBUTTONUP = 0x00A5;
		const int SC_MOUSEMENU = 0xF090;
		const int HTCAPTION = 2;
		const int HTSYSMENU = 3;
		const int SW_SHOWNORMAL = 1;
		const int SW_SHOWMAXIMIZED = 3;

		/// <summary>
		/// WM_COPYDATA payload
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		struct COPYDATASTRUCT
		{
			public IntPtr dwData;
			public int cbData;
			public IntPtr lpData;
		}

		/// <summary>
		/// Window rectangle
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		struct RECT
		{
			public int Left, Top, Right, Bottom;
		}

		/// <summary>
		/// Window placement
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		struct WINDOWPLACEMENT
		{
			public int length;
			public int flags;
			public int showCmd;
			public POINT ptMinPosition;
			public POINT ptMaxPosition;
			public RECT rcNormalPosition;
		}

		/// <summary>
		/// Point
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		struct POINT
		{
			public int X, Y;
		}

		/// <summary>
		/// Sets the process's DPI awareness
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool SetProcessDpiAwarenessContext(IntPtr value);

		/// <summary>
		/// Sends a message to a window
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Sends WM_COPYDATA
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

		/// <summary>
		/// Starts the clipboard notifications
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool AddClipboardFormatListener(IntPtr hwnd);

		/// <summary>
		/// Stops the clipboard notifications
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool RemoveClipboardFormatListener(IntPtr hwnd);

		[DllImport("user32.dll", EntryPoint = "GetWindowLong")]
		static extern int GetWindowLong32(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
		static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
		static extern int SetWindowLong32(IntPtr hWnd, int nIndex, int dwNewLong);

		[DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
		static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		[DllImport("user32.dll")]
		static extern bool GetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);

		[DllImport("user32.dll")]
		static extern bool SetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);

		/// <summary>
		/// Reads a window value (GetWindowLong on 32-bit)
		/// </summary>
		/// <param name="hWnd">window</param>
		/// <param name="nIndex">GWL_ / GWLP_ index</param>
		/// <returns>the value</returns>
		public static long GetWindowLongPtr(IntPtr hWnd, int nIndex)
		{
			return IntPtr.Size == 8 ? GetWindowLongPtr64(hWnd, nIndex).ToInt64() : GetWindowLong32(hWnd, nIndex);
		}

		/// <summary>
		/// Writes a window value (SetWindowLong on 32-bit)
		/// </summary>
		/// <param name="hWnd">window</param>
		/// <param name="nIndex">GWL_ / GWLP_ index</param>
		/// <param name="dwNewLong">new value</param>
		/// <returns>the old value</returns>
		public static IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
		{
			return IntPtr.Size == 8 ? SetWindowLongPtr64(hWnd, nIndex, dwNewLong) : new IntPtr(SetWindowLong32(hWnd, nIndex, dwNewLong.ToInt32()));
		}

		/// <summary>
		/// Sends a string to another window with WM_COPYDATA
		/// </summary>
		/// <param name="hwnd">receiving window</param>
		/// <param name="wParam">sending window</param>
		/// <param name="text">text</param>
		public static void SendCopyData(IntPtr hwnd, IntPtr wParam, string text)
		{
			var data = new COPYDATASTRUCT
			{
				cbData = (text.Length + 1) * 2,
				lpData = Marshal.StringToHGlobalUni(text)
			};
			try
			{
				SendMessage(hwnd, WM_COPYDATA, wParam, ref data);
			}
			finally
			{
				Marshal.FreeHGlobal(data.lpData);
			}
		}

		/// <summary>
		/// Reads the string of a WM_COPYDATA message
		/// </summary>
		/// <param name="lParam">the message's lParam</param>
		/// <returns>the text</returns>
		public static string ReceiveString(IntPtr lParam)
		{
			var data = Marshal.PtrToStructure<COPYDATASTRUCT>(lParam);
			if (data.lpData == IntPtr.Zero)
			{
				return string.Empty;
			}
			return Marshal.PtrToStringUni(data.lpData, data.cbData / 2).TrimEnd('\0');
		}

		/// <summary>
		/// Calls the action where Windows would open the system menu: Alt+Space, a click on the
		/// window icon, a right click on the title bar
		/// </summary>
		/// <param name="action">shows the window's own menu</param>
		/// <param name="msg">message</param>
		/// <param name="wParam">message's wParam</param>
		/// <param name="handled">set when the message was taken</param>
		public static void SystemMenu(Action action, int msg, IntPtr wParam, ref bool handled)
		{
			long w = wParam.ToInt64();
			if ((msg == WM_SYSCHAR && w == ' ') ||
				(msg == WM_SYSCOMMAND && (w & 0xFFF0) == SC_MOUSEMENU) ||
				(msg == WM_NCRBUTTONUP && (w == HTCAPTION || w == HTSYSMENU)))
			{
				action();
				handled = true;
			}
		}

		/// <summary>
		/// Writes a window's place, size and state into a string
		/// </summary>
		/// <param name="window">window</param>
		/// <param name="none">returned when the place cannot be read</param>
		/// <returns>"left,top,right,bottom,showCmd"</returns>
		public static string GetWindowPosition(Window window, string none = "")
		{
			var wp = new WINDOWPLACEMENT { length = Marshal.SizeOf<WINDOWPLACEMENT>() };
			if (!GetWindowPlacement(new WindowInteropHelper(window).Handle, ref wp))
			{
				return none;
			}
			RECT r = wp.rcNormalPosition;
			return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}", r.Left, r.Top, r.Right, r.Bottom, wp.showCmd);
		}

		/// <summary>
		/// Puts a window back to the place written by GetWindowPosition; Windows pulls a place
		/// that is off every screen back onto one
		/// </summary>
		/// <param name="data">GetWindowPosition's text; empty or unreadable leaves the window as it is</param>
		/// <param name="window">window, after SourceInitialized</param>
		/// <param name="state">true: a maximized window is put back maximized</param>
		public static void SetWindowPosition(string data, Window window, bool state = false)
		{
			string[] part = (data ?? string.Empty).Split(',');
			if (part.Length != 5)
			{
				return;
			}
			var num = new int[5];
			for (int i = 0; i < 5; i++)
			{
				if (!int.TryParse(part[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out num[i]))
				{
					return;
				}
			}
			if (num[2] <= num[0] || num[3] <= num[1])
			{
				return;
			}
			var wp = new WINDOWPLACEMENT
			{
				length = Marshal.SizeOf<WINDOWPLACEMENT>(),
				showCmd = (state && num[4] == SW_SHOWMAXIMIZED) ? SW_SHOWMAXIMIZED : SW_SHOWNORMAL,
				rcNormalPosition = new RECT { Left = num[0], Top = num[1], Right = num[2], Bottom = num[3] }
			};
			SetWindowPlacement(new WindowInteropHelper(window).Handle, ref wp);
		}
	}
}
