/*
 * Starts the app in one of two modes: given a document argument it loads an XML playlist, turns it
 * into an HTML page and opens a player window; otherwise it opens the main window. LoadData and
 * SaveData read and write the playlist XML, and ConvHtml merges the checked entries into two
 * embedded HTML templates, escaping each value through JsString. The loaded list, PosData and the
 * loop flag are static state shared by loading, the player and Final. On close, Final deletes a
 * temporary file and sends PosData to a running instance, saves the playlist back, or saves
 * settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Xml;

namespace YTPlayer
{
	/*========================================================*/
	/// <summary>WPFアプリ</summary>
	/*========================================================*/
	public partial class App: Application
	{
		/// <summary>
		/// The theme starts as automatic and only the /auto, /dark and /light switches change it.
		/// Each switch sets both flags, so the last theme switch on the command line wins.
		/// </summary>
		public static bool				DarkMode { get; private set; } = false;
		public static bool				AutoMode { get; private set; } = true;
		public static string			WorkPath { get; private set; } = string.Empty;
		/// <summary>
		/// Filled by LoadData from the Window element and written back by SaveData. Final compares
		/// it with _posBack to decide whether the playlist file must be saved again.
		/// </summary>
		public static string			PosData { get; set; } = string.Empty;
		public static bool				isLoop { get; set; } = false;
		public static ControlLibrary.VersionInfo	VerInfo { get; private set; } = new ControlLibrary.VersionInfo(Assembly.GetExecutingAssembly());
		//
		const int						PlayerID = 19580426;
		const string					_strMtxCD = "MELVOLIA.YTPlayer";
		const string					_strAppID = "MelvoLia.YTPlayer.v1";
		static ControlLibrary.CurrentApp	_currentApp = new ControlLibrary.CurrentApp();
		/// <summary>
		/// The playlist loaded by CreateHTML; Final saves this same list back to _argFile.
		/// </summary>
		static List<YTData>				_vList = new List<YTData>();
		static string					_argFile = string.Empty;
		/// <summary>
		/// Copy of PosData as it was loaded, so Final can tell whether it has changed since then.
		/// </summary>
		static string					_posBack = string.Empty;
		/// <summary>
		/// True when the document argument ends in .tmp, in any letter case; such a file is deleted
		/// on failure and on close, and is never announced to a running instance.
		/// </summary>
		static bool						_tmpPlay = false;
		/// <summary>
		/// Makes Final run at most once, however many times it is called.
		/// </summary>
		static bool						_bFinal = false;
		/*--------------------------------------------------------*/
		/// <summary>起動イベント</summary>
		/*--------------------------------------------------------*/
		protected override async void OnStartup(StartupEventArgs e)
		{
			// Set before base.OnStartup so DPI awareness is in force before any window is created.
			ControlLibrary.Win32API.SetProcessDpiAwarenessContext(ControlLibrary.Win32API.DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE_V2);
			base.OnStartup(e);
			//
			WorkPath = ControlLibrary.AssemblyData.GetFilePath(Assembly.GetExecutingAssembly(), "");
			string	strLang = string.Empty;
			string	strFile = string.Empty;
			bool	isDoc = false;
			//
			foreach (string strWk in e.Args) {
				switch (strWk.ToLower()) {
				case "/doc":
					isDoc = true;
					continue;
				case "/ja":
					strLang = "ja-JP";
					continue;
				case "/en":
					strLang = "en-US";
					continue;
				case "/auto":
					AutoMode = true;
					DarkMode = false;
					continue;
				case "/dark":
					AutoMode = false;
					DarkMode = true;
					continue;
				case "/light":
					AutoMode = false;
					DarkMode = false;
					continue;
				}
				if (isDoc == true) {
					strFile = strWk;
					isDoc = false;
				}
			}
			// The culture is set before any window or message box reads the localized resources.
			YTPlayer.Properties.Resources.Culture = ControlLibrary.Lang.SetCultureInfo(strLang);
			ControlLibrary.ColorTheme.DllHook(DarkMode, AutoMode);
			// A document argument selects player mode; with none the main window opens instead.
			if (0 < strFile.Length) {
				_tmpPlay = Path.GetExtension(strFile).ToLower().Equals(".tmp");
				// The WebView2 runtime is checked before the page is built, because the player
				// window needs it; if setup is refused or fails, the app exits.
				if (await WebView2Check() == false) {
					Application.Current.Shutdown();
					return;
				}
				string	html;
				if (CreateHTML(strFile, out html) == false) {
					MessageBox.Show(YTPlayer.Properties.Resources.E_Play, YTPlayer.Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					if (_tmpPlay)
						File.Delete(strFile);
					Application.Current.Shutdown();
					return;
				}
				_argFile = strFile;
				// A temporary file is not announced; a normal file path is sent with an "MRU"
				// prefix to a running main instance, if one is found.
				if (_tmpPlay == false) {
					var (hwnd,_)	= _currentApp.SearchCurrent(_strMtxCD);
					if (IntPtr.Zero != hwnd)
						ControlLibrary.Win32API.SendCopyData(hwnd, IntPtr.Zero, "MRU" + strFile);
				}
				YTPlayerWin	player = new YTPlayerWin(html);
				player.Show();
				ControlLibrary.Win32API.SetWindowLongPtr(player.Handle, ControlLibrary.Win32API.GWLP_ID, (IntPtr)PlayerID);
			}else {
				// When CheckCurrent reports false, the app exits before any window is shown.
				if (_currentApp.CheckCurrent(_strMtxCD, "", true) == false) {
					Application.Current.Shutdown();
					return;
				}
				MainWindow	main = new MainWindow();
				main.Title = YTPlayer.Properties.Resources.AppName;
				main.Show();
			}
			// The jump list is created in both modes.
			ControlLibrary.JumpAPI.CreateJumpList(_strAppID);
		}
		/*--------------------------------------------------------*/
		/// <summary>WebView2のチェック</summary>
		/*--------------------------------------------------------*/
		private async System.Threading.Tasks.Task<bool> WebView2Check()
		{
			// The runtime counts as present when a non-empty version string comes back; a missing
			// runtime throws, and that leaves the flag false.
			bool	hasWebView2Runtime = false;
			try {
				string	version = Microsoft.Web.WebView2.Core.CoreWebView2Environment.GetAvailableBrowserVersionString();
				hasWebView2Runtime = !string.IsNullOrEmpty(version);
			}catch (Microsoft.Web.WebView2.Core.WebView2RuntimeNotFoundException) {
				// ランタイムがインストールされていない
			}
			if (hasWebView2Runtime == false) {
				// Only when the library check also finds no install is setup offered, and its
				// result becomes the answer; every other path returns true.
				if (ControlLibrary.Browser.IsWebView2Installed() == false)
					return await ControlLibrary.Browser.WebView2Setup(WorkPath);
			}
			return true;
		}
		/*--------------------------------------------------------*/
		/// <summary>終了イベント</summary>
		/*--------------------------------------------------------*/
		protected override void OnExit(ExitEventArgs e)
		{
			// Releases what OnStartup set up: the current-app handle and the theme hook from
			// DllHook.
			_currentApp.Close();
			ControlLibrary.ColorTheme.DllFree();
			base.OnExit(e);
		}
		/*--------------------------------------------------------*/
		/// <summary>HTMLファイルの作成</summary>
		/*--------------------------------------------------------*/
		public bool CreateHTML(string name, out string html)
		{
			html = string.Empty;
			// Loads into the shared _vList, so Final can later save this list; no entries, or a
			// failed read, means no page.
			if (LoadData(name, _vList) < 1)
				return false;
			return ConvHtml(_vList, out html);
		}
		/*--------------------------------------------------------*/
		/// <summary>ファイルの読み込み</summary>
		/*--------------------------------------------------------*/
		public static int LoadData(string name, List<YTData> vList)
		{
			// Loop flag and list are reset first so nothing is left over from an earlier load;
			// PosData and _posBack keep their old values if the file has no PosData element.
			isLoop = false;
			vList.Clear();
			try {
				using (XmlReader reader = XmlReader.Create(name)) {
					while (reader.Read()) {
						if (reader.NodeType != XmlNodeType.Element)
							continue;

						// プレイリスト
						if ((reader.NodeType != XmlNodeType.EndElement) &&
								(reader.Name == "Data")) {
							// Each Data element becomes one entry; child elements other than ID,
							// TITLE and CHECK are skipped, and a missing child keeps the YTData
							// default.
							YTData	wk = new YTData();
							while (reader.Read()) {
								if ((reader.NodeType == XmlNodeType.EndElement) &&
										(reader.Name == "Data")) {
									break;
								}
								if (reader.NodeType != XmlNodeType.Element)
									continue;

								switch (reader.Name) {
								case "ID":
									wk.id = reader.ReadString();
									break;
								case "TITLE":
									wk.title = reader.ReadString();
									break;
								case "CHECK":
									// Text that does not parse as a bool leaves the entry
									// unchecked.
									wk.check = bool.TryParse(reader.ReadString(), out bool b) ? b : false;
									break;
								}
							}
							vList.Add(wk);
						}

						// ループ設定
						else if ((reader.NodeType != XmlNodeType.EndElement) &&
								(reader.Name == "Window")) {
							while (reader.Read()) {
								if ((reader.NodeType == XmlNodeType.EndElement) &&
										(reader.Name == "Window")) {
									break;
								}
								if (reader.NodeType != XmlNodeType.Element)
									continue;

								switch (reader.Name) {
								case "PosData":
									// Both are set together so Final sees no change until the
									// player updates PosData.
									PosData = _posBack = reader.ReadString();
									break;
								case "Loop":
									isLoop = bool.TryParse(reader.ReadString(), out bool b) ? b : false;
									break;
								}
							}
						}
					}
				}
			}catch { return 0; }
			return vList.Count;
		}

		/*--------------------------------------------------------*/
		/// <summary>ファイルの保存</summary>
		/*--------------------------------------------------------*/
		public static bool SaveData(string name, List<YTData> vList)
		{
			// An empty list is not written, so a saved file always has at least one entry for
			// LoadData to return.
			if (vList.Count == 0)
				return false;
			XmlWriterSettings	set = new XmlWriterSettings();
			set.Indent = true;
			set.IndentChars = "\t";
			try {
				using (XmlWriter	writer = XmlWriter.Create(name, set)) {
					writer.WriteStartElement("PlayList");
					foreach (YTData wk in vList) {
						writer.WriteStartElement("Data");
						writer.WriteElementString("ID", wk.id);
						writer.WriteElementString("TITLE", wk.title);
						// The bool is written as "True" or "False", which bool.TryParse in
						// LoadData reads back without regard to case.
						writer.WriteElementString("CHECK", $"{wk.check}");
						writer.WriteEndElement();
					}
					// The Window element follows the entries inside the PlayList root; its tags
					// match those LoadData looks for.
					writer.WriteStartElement("Window");
					writer.WriteElementString("PosData", PosData);
					writer.WriteElementString("Loop", $"{isLoop}");
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
			}catch {
				return false;
			}
			return true;
		}

		/*--------------------------------------------------------*/
		/// <summary>HTML化</summary>
		/*--------------------------------------------------------*/
		public static bool ConvHtml(List<YTData> vList, out string html)
		{
			html = string.Empty;
			Assembly	assem = Assembly.GetExecutingAssembly();
			//
			StreamReader	pReader = new StreamReader(assem.GetManifestResourceStream("YTPlayer.Template1.htm"), System.Text.Encoding.UTF8);
			if (pReader == null)
				return false;
			string	strTmp = pReader.ReadToEnd();
			pReader.Close();

			pReader = new StreamReader(assem.GetManifestResourceStream("YTPlayer.Template2.htm"), System.Text.Encoding.UTF8);
			if (pReader == null)
				return false;
			string	strOpt = pReader.ReadToEnd();
			pReader.Close();

			List<YTData>	list = new List<YTData>();
			string	listno = string.Empty;
			// Only checked entries are used. An id such as "abc&list=PLx&index=2" has '&' at 3, so
			// the video id is "abc" and listno becomes "PLx&index=2". The list is then reset to
			// that single entry and the loop stops, so later entries are ignored.
			foreach (YTData data in vList) {
				if (data.check) {
					int	pos = data.id.IndexOf("&");
					// A '&' at index 0 fails this test, so that id is added whole as a plain
					// entry.
					if (0 < pos) {	// プレイ リスト
						string	id = data.id.Substring(0, pos);
						pos = data.id.IndexOf("list=");
						if (0 < pos) {
							listno = data.id.Substring(pos + 5);
							list.Clear();
							list.Add(new YTData { id = id, title = data.title});
							break;
						}
						// Any other tail, such as "&feature=share", is dropped and the video is
						// added as a plain entry.
						list.Add(new YTData { id = id, title = data.title});
					}else
						list.Add(data);
				}
			}
			// No page is built when nothing is checked.
			if (list.Count == 0)
				return false;

			StringBuilder	build = new StringBuilder();
			build.Append(strTmp);
			// The first template is followed by a script array holding one quoted id per line,
			// with the title placed after it as a script comment.
			build.Append("var youtubeData = [" + "\n");
			foreach (YTData data in list) {
				build.Append(" '" + JsString(data.id) + "', //" + JsString(data.title) + "\n");
			}
			build.Append("];" + "\n");

			if (0 < listno.Length) {
				// Trims the list id at the next '&'; in the example above, "PLx&index=2" becomes
				// "PLx".
				int	pos = listno.IndexOf("&");
				if (0 < pos)
					listno = listno.Substring(0, pos);

				// In list mode the placeholder lines in the second template are switched: the
				// playlist option is commented out and the listType and list lines are enabled
				// with the real list id. Each Replace only acts if the template holds that exact
				// text.
				strOpt = strOpt.Replace("playlist: vList", "//");
				strOpt = strOpt.Replace("//listType:", "listType:");
				strOpt = strOpt.Replace("//list: 'PL'", "list: '" + JsString(listno) + "'");
			}
			if (isLoop) {
				strOpt = strOpt.Replace("//loop: 1,", "loop: 1,");
			}
			build.Append(strOpt);
			//
			html = build.ToString();
			return true;
		}

		/*--------------------------------------------------------*/
		/// <summary>JavaScript文字列用エスケープ</summary>
		/*--------------------------------------------------------*/
		private static string JsString(string s)
		{
			StringBuilder	sb = new StringBuilder(s.Length);
			foreach (char c in s) {
				switch (c) {
				case '\\': sb.Append("\\\\"); break;
				case '\'': sb.Append("\\'"); break;
				case '"': sb.Append("\\\""); break;
				case '<': sb.Append("\\x3C"); break;
				case '>': sb.Append("\\x3E"); break;
				default:
					if (c < 0x20 || c == '\u2028' || c == '\u2029')
						sb.AppendFormat("\\u{0:X4}", (int)c);
					else
						sb.Append(c);
					break;
				}
			}
			return sb.ToString();
		}

		/*--------------------------------------------------------*/
		/// <summary>HTML化と保存</summary>
		/*--------------------------------------------------------*/
		public static bool SaveHtml(string name, List<YTData> vList)
		{
			if (ConvHtml(vList, out var html) == false)
				return false;
			//
			try {
				// An existing file is overwritten; the page is written as UTF-8.
				using (StreamWriter	pWriter = new StreamWriter(name, false, Encoding.UTF8))
					pWriter.Write(html);
			}catch {
				// The writer is closed by now, so a half-written file can be removed and a failed
				// save leaves no broken page behind.
				if (File.Exists(name))
					File.Delete(name);
				return false;
			}
			return true;
		}

		/*--------------------------------------------------------*/
		/// <summary>終了処理</summary>
		/*--------------------------------------------------------*/
		public static void Final(bool isPlay)
		{
			if (_bFinal)
				return;
			_bFinal = true;
			// The player window passes true; any other caller only saves settings.
			if (isPlay) {
				if (_tmpPlay) {	// 一時ファイル
					// The temporary file is deleted first, and then the current position is sent
					// to a running instance, if one is found.
					File.Delete(_argFile);
					var(hwnd,_)	= _currentApp.SearchCurrent(_strMtxCD);
					if (IntPtr.Zero != hwnd)
						ControlLibrary.Win32API.SendCopyData(hwnd, IntPtr.Zero, PosData);
				}else if (_posBack != PosData) {
					// A normal file is rewritten only when the position changed, the file still
					// exists and entries were loaded.
					if (File.Exists(_argFile) && 0 < _vList.Count)
						SaveData(_argFile, _vList);
				}
			}else{
				YTPlayer.Properties.Settings.Default.SaveSetting();
			}
		}
		/*--------------------------------------------------------*/
		/// <summary>
		/// バージョン情報ダイアログ
		/// </summary>
		/*--------------------------------------------------------*/
		public static void AboutDlg(IntPtr hwnd, bool dark)
		{
			// The shared VerInfo is refilled on every call, so the theme flags match the calling
			// window.
			VerInfo.Title = YTPlayer.Properties.Resources.AppName + " Version " + VerInfo.VersionStr;
			VerInfo.VectorUrl = "https://www.vector.co.jp/soft/winnt/art/se515431.html";
			VerInfo.Copyright = "Copyright 2017-2026.";
			VerInfo.IconImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/YTPlayer.ico"));
			VerInfo.DarkMode = dark;
			VerInfo.AutoMode = AutoMode;
			// The dialog is shown with hwnd as its owner.
			new ControlLibrary.AboutDialog(VerInfo).Show3(hwnd, null);
		}
	}
}
