/*
 * Main window of a YouTube list editor: it watches the clipboard for YouTube links, turns each new
 * one into a titled, checkable list entry through the YouTube Data API, and saves or loads that
 * list as a .ytp file or exports it as HTML. The IsUpdate flag marks unsaved edits, and CancelData
 * checks it before anything that would discard the list (closing, opening, picking a recent file).
 * The window handle is hooked in the Loaded handler so that WndProc receives clipboard, copy-data
 * and theme messages, and the listener and session hook are removed again when closing. Playing
 * writes the checked entries to a temp file and starts the same executable on it.
 */
using YTPlayer.Properties;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading.Tasks;
using ControlLibrary;

namespace YTPlayer
{
	/// <summary>
	/// MainWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// ウィンドウ要素を取得する
		/// </summary>
		private IntPtr Handle => new WindowInteropHelper(this).Handle;

		/// <summary>
		/// コンテキストメニュー要素を取得する
		/// </summary>
		private System.Windows.Controls.ContextMenu SystemMenu => Resources["systemMenu"] as System.Windows.Controls.ContextMenu;

		/// <summary>
		/// Set whenever the list is edited (added, moved, deleted, checkbox toggled) and cleared
		/// after a .ytp load or save or a clear; CancelData asks before discarding only while it is
		/// true.
		/// </summary>
		bool IsUpdate = false;
		/// <summary>
		/// Path of the .ytp file last loaded or saved; empty until then and after Clear, and it is
		/// the target that saveBtn_Click offers to overwrite.
		/// </summary>
		string FilePath = string.Empty;
		/// <summary>
		/// Last key accepted from the clipboard, kept for about 1200 ms so the same link raised by
		/// repeated clipboard notifications is handled once.
		/// </summary>
		string _oldKey = string.Empty;
		ColorTheme _Theme = new ColorTheme();
		/// <summary>
		/// Theme state that F6 toggles by hand; it is synced from _Theme once the window has
		/// loaded.
		/// </summary>
		bool _isDark = true;
		/// <summary>
		/// Appended to every Data API request URL built by GetTitle and GetPlaylist.
		/// </summary>
		private const string APIKEY = "YOUR_API_KEY";

		public MainWindow()
		{
			// Settings are loaded before the handlers below run, since they read the saved window
			// position and the recent-file list.
			InitializeComponent();

			// 初期化処理
			Loaded += new RoutedEventHandler(MainWindow_Loaded);
			Settings.Default.LoadSetting();
			// Handle is only valid from SourceInitialized onward, so the style change and the
			// position restore happen here rather than in the constructor.
			SourceInitialized += (s, e) =>
			{
				// 最大化を禁止する
				long Style = Win32API.GetWindowLongPtr(Handle, Win32API.GWL_STYLE);
				// Clearing the maximize-box bit from the window style is what stops the window
				// from being maximized.
				Style &= ~Win32API.WS_MAXIMIZEBOX;
				Win32API.SetWindowLongPtr(Handle, Win32API.GWL_STYLE, (IntPtr)Style);
				Win32API.SetWindowPosition(Settings.Default.Window, this);
			};
			// Closing is cancelled when the user declines at the unsaved-list prompt; otherwise
			// the position is stored and the hooks added in MainWindow_Loaded are undone before
			// App.Final.
			Closing += (s, e) =>
			{
				if (!CancelData())
				{
					e.Cancel = true;
				}
				else
				{
					string pos = Win32API.GetWindowPosition(this, "");
					Microsoft.Win32.SystemEvents.SessionEnding -= OnSessionEnd;
					Win32API.RemoveClipboardFormatListener(Handle);
					Settings.Default.Window = pos;
					App.Final(false);
				}
			};
			Proc.Text = YTPlayer.Properties.Resources.M_Proc + "\n" +
						YTPlayer.Properties.Resources.M_Step1 + "\n" +
						YTPlayer.Properties.Resources.M_Step2 + "\n" +
						YTPlayer.Properties.Resources.M_Step3;

			// Index 5 of the systemMenu resource must be the recent-files item; ShowContextMenu
			// relies on the same index, and on index 4 for the edit item.
			listBox.NumDispList();
			Settings.Default.MRUManage.ClickEvent += new RoutedEventHandler(MRUFile_Click);
			Settings.Default.MRUManage.SetMenu((SystemMenu.Items[5] as System.Windows.Controls.MenuItem).Items);
		}

		/// <summary>
		/// ローデッドイベント
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void MainWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// The theme must be set up before _isDark is copied from _Theme.DarkMode below.
			_Theme.Setup(this, App.DarkMode, App.AutoMode);
			Microsoft.Win32.SystemEvents.SessionEnding += OnSessionEnd;
			// WndProc receives WM_COPYDATA and WM_CLIPBOARDUPDATE only after this hook and the
			// clipboard listener below are installed.
			HwndSource.FromHwnd(Handle).AddHook(new HwndSourceHook(WndProc));
			Win32API.AddClipboardFormatListener(Handle);
			loop.IsChecked = App.isLoop;

			_isDark = _Theme.DarkMode;
			UpdateButton();
		}

		/// <summary>
		/// リスト保存処理
		/// </summary>
		/// <returns></returns>
		bool CancelData()
		{
			// Prompts only when there are unsaved edits and the list is not empty; an unedited or
			// empty list always lets the caller continue.
			if (IsUpdate && 0 < listBox.Items.Count)
			{
				var btn = MsgBox.Show(this, YTPlayer.Properties.Resources.M_List, YTPlayer.Properties.Resources.AppName,
									  MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
				// No is the default button; choosing it returns false, and every caller then stops
				// what it was doing.
				if (MessageBoxResult.No == btn)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 移動ボタンがクリックされた
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void Move_Click(object sender, RoutedEventArgs e)
		{
			// Sends the system move command so the user can move this window from the custom menu
			// or keyboard.
			Win32API.SendMessage(Handle, Win32API.WM_SYSCOMMAND, (IntPtr)Win32API.SC_MOVE, IntPtr.Zero);
		}

		/// <summary>
		/// サイズボタンがクリックされた
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void Size_Click(object sender, RoutedEventArgs e)
		{
			Win32API.SendMessage(Handle, Win32API.WM_SYSCOMMAND, (IntPtr)Win32API.SC_SIZE, IntPtr.Zero);
		}

		/// <summary>
		/// 最小化ボタンがクリックされた
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void Minimum_Click(object sender, RoutedEventArgs e)
		{
			Win32API.SendMessage(Handle, Win32API.WM_SYSCOMMAND, (IntPtr)Win32API.SC_MINIMIZE, IntPtr.Zero);
		}

		/// <summary>
		/// ファイルを開くボタンがクリックされた
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void Openfile_Click(object sender, RoutedEventArgs e)
		{
			// Reuses the open button handler, so the unsaved-list check and the file dialog behave
			// the same from the menu.
			openBtn_Click(this, new RoutedEventArgs());
		}

		/// <summary>
		/// 最近使ったファイルがクリックされた
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void MRUFile_Click(object sender, RoutedEventArgs e)
		{
			// The recent-files manager raises this event with the chosen file path as sender; any
			// other sender type is ignored.
			string file = sender as string;
			if (file == null || !CancelData())
			{
				return;
			}
			OpenFile(file);
		}

		/// <summary>
		/// バージョン情報がクリックされた
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void Version_Click(object sender, RoutedEventArgs e)
		{
			App.AboutDlg(Handle, _Theme.DarkMode);
		}

		/// <summary>
		/// 終了ボタンがクリックされた
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void Close_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// ポップアップコンテキストメニューの表示位置を指定する
		/// </summary>
		/// <param name="popupSize">ポップアップのサイズ</param>
		/// <param name="targetSize">ターゲットのサイズ</param>
		/// <param name="offset">ターゲットのズレ</param>
		/// <returns>ポップアップの表示位置</returns>
		public CustomPopupPlacement[] placePopup(Size popupSize, Size targetSize, Point offset)
		{
			// Offset (0,0) puts the menu's top-left at the target's top-left, so the menu opens
			// over the window's corner.
			var placement = new CustomPopupPlacement(new Point(0, 0), PopupPrimaryAxis.Vertical);
			return new[] { placement };
		}

		/// <summary>
		/// システム メニューを表示します
		/// </summary>
		private void ShowContextMenu()
		{
			// コンテキストメニューが無ければ終了
			if (SystemMenu == null)
			{
				return;
			}

			// Placement is set to Custom on each show so that placePopup decides the position.
			SystemMenu.PlacementTarget = this;
			SystemMenu.Placement = PlacementMode.Custom;
			SystemMenu.CustomPopupPlacementCallback = placePopup;

			// 編集メニューを操作可能にする
			System.Windows.Controls.MenuItem mi = SystemMenu.Items[4] as System.Windows.Controls.MenuItem;
			// The edit item is enabled on every show.
			mi.IsEnabled = true;

			// 最近使ったファイルメニューの更新
			mi = SystemMenu.Items[5] as System.Windows.Controls.MenuItem;
			// The recent-files submenu is greyed out when the list is empty and rebuilt from
			// scratch each time the menu opens.
			mi.IsEnabled = 0 < Settings.Default.MRUManage.Count;
			// 一旦クリアしてから追加
			mi.Items.Clear();
			Settings.Default.MRUManage.Update(mi.Items, false);
			SystemMenu.IsOpen = true;
		}

		/// <summary>
		/// キーが押された
		/// </summary>
		/// <param name="e">イベント引数</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Alt+Space opens this custom menu instead of the native system menu.
			if ((Keyboard.Modifiers == ModifierKeys.Alt) &&
				(e.SystemKey == Key.Space))
			{
				// システムメニューを表示
				ShowContextMenu();
				e.Handled = true;
			}
			else if (Key.F6 == e.Key)
			{
				// ライト/ダークを切り替える
				if (!App.AutoMode)
				{
					// F6 only toggles the theme in manual mode; under auto mode the key is still
					// marked handled but does nothing.
					_isDark = !_isDark;
					_Theme.Setup(this, _isDark, false);
				}
				e.Handled = true;
			}
			else
			{
				base.OnKeyDown(e);
			}
		}

		#region メッセージ処理
		/// <summary>
		/// プロシージャ
		/// </summary>
		/// <param name="hwnd">ウィンドウハンドル</param>
		/// <param name="msg">メッセージ</param>
		/// <param name="wParam">IntPtr型追加情報</param>
		/// <param name="lParam">IntPtr型追加情報</param>
		/// <param name="handled">メッセージが処理されたかどうか</param>
		/// <returns></returns>
		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			// システムメニューをフックする
			Win32API.SystemMenu(() => this.ShowContextMenu(), msg, wParam, ref handled);

			// Every message returns IntPtr.Zero; the handled flag alone tells WPF whether this
			// window consumed it.
			switch ((uint)msg)
			{
				case Win32API.WM_COPYDATA:
					// プロセス間通信
					string data = Win32API.ReceiveString(lParam);
					// A string starting with "MRU" carries a file path after the three-letter
					// prefix for the recent-files list; any other non-empty string is stored as
					// the player window position.
					if (0 < data.Length)
					{
						if (data.StartsWith("MRU"))
						{
							// エクスプローラーから開く
							Settings.Default.MRUManage.Update(data.Substring(3));
						}
						else
						{
							// ウィンドウの保存
							App.PosData = Settings.Default.PlayWin = data;
						}
					}
					handled = true;
					break;

				// ClipBoard
				case Win32API.WM_CLIPBOARDUPDATE:
					// Clipboard changes are parsed into a video or playlist key and may add a list
					// entry.
					OnClipboardUpdate();
					handled = true;
					break;

				default:
					// Other messages are only checked for theme changes when the theme follows the
					// system setting.
					if (App.AutoMode)
					{
						if (_Theme.CheckTheme(this, msg, lParam))
						{
							handled = true;
						}
					}
					break;
			}
			return IntPtr.Zero;
		}

		/// <summary>
		/// クリップボードのデータが変更された
		/// </summary>
		private async void OnClipboardUpdate()
		{
			try
			{
				// Non-text clipboard contents are ignored without any tip.
				if (!Clipboard.ContainsText())
				{
					return;
				}
				var data = Clipboard.GetText().Trim();
				int pos;
				string key = string.Empty;
				const string URL = "https://www.youtube.com/watch?v=";

				// Four link forms are tried in order (watch, short share, embed, shorts), and the
				// part after the prefix becomes the key; anything else leaves key empty and ends
				// with the red tip below.
				pos = data.IndexOf(URL, StringComparison.OrdinalIgnoreCase);
				if (0 <= pos)
				{
					// watch
					key = data.Substring(pos + URL.Length);
					// Extra parameters are dropped only for single videos, e.g. key "abc&t=30"
					// becomes "abc"; a key containing "&list=" is kept whole so the playlist part
					// survives.
					if (key.IndexOf("&list=") < 0 &&
					   (0 < key.IndexOf("index=") ||
						0 < key.IndexOf("&t=") ||
						0 < key.IndexOf("&pp=")))
					{
						// IDのみ有効にするため余分は削除
						pos = key.IndexOf("&");
						if (0 < pos)
						{
							key = key.Substring(0, pos);
						}
					}
				}
				else if (0 <= (pos = data.IndexOf("https://youtu.be/", StringComparison.OrdinalIgnoreCase)))
				{
					// Share
					key = data.Substring(pos + "https://youtu.be/".Length);
					// For share links everything from "?" onward is cut, so "abc?si=x" gives
					// "abc".
					pos = key.IndexOf("?");
					if (0 < pos)
					{
						key = key.Substring(0, pos);
					}
				}
				else if (0 < (pos = data.IndexOf("https://www.youtube.com/embed/", StringComparison.OrdinalIgnoreCase)))
				{
					// Embed
					key = data.Substring(pos + "https://www.youtube.com/embed/".Length);
					// Embed links are expected inside pasted HTML, so the key ends at the next
					// double quote; with no quote after it the key is cleared and the link is
					// rejected.
					pos = key.IndexOf(@"""");
					if (0 < pos)
					{
						key = key.Substring(0, pos);
					}
					else
					{
						key = string.Empty;
					}
				}
				else
				{
					pos = data.IndexOf("https://www.youtube.com/shorts/", StringComparison.OrdinalIgnoreCase);
					if (0 <= pos)
					{
						// shorts
						key = data.Substring(pos + "https://www.youtube.com/shorts/".Length);
					}
				}

				// An empty key shows a red tip; a channel link adds a second line to that message.
				if (key.Length == 0)
				{
					var say = Properties.Resources.M_Data;
					if (0 <= data.IndexOf("https://www.youtube.com/channel/"))
					{
						say += "\n" + Properties.Resources.M_Play;
					}
					MessageTip(say, Colors.Red);
					return;
				}
				
				// The same key seen again within the delay window is skipped silently.
				if (_oldKey == key)
				{
					return;
				}
				_oldKey = key;
				// The reset of _oldKey runs on the dispatcher 1200 ms later, so the same link
				// copied again soon afterwards is ignored.
				await Dispatcher.InvokeAsync(async () =>	// 同じキーが連続しないように遅延を入れる
				 {
					 await Task.Delay(1200);
					 _oldKey = string.Empty;
				 });
				
				var title = string.Empty;
				var id = key;
				// id is the part before the first '&', i.e. the video id used for the title
				// lookup.
				pos = key.IndexOf('&');
				if (0 < pos)
				{
					// Playlist/Movie
					id = key.Substring(0, pos);
				}
				// The text after "list=" up to the next '&' is taken as the playlist id.
				if (0 < (pos = key.IndexOf("list=")))
				{
					// Playlist
					var id2 = key.Substring(pos + 5);
					pos = id2.IndexOf('&');
					if (0 < pos)
					{
						id2 = id2.Substring(0, pos);
					}
					// When the video id occurs inside the playlist id at a position other than 0
					// or 2, the playlist id is rebuilt as its first two characters plus the video
					// id, and key is rewritten to match; e.g. video "abc" in list "PLqqabc" gives
					// "PLabc".
					if (0 < (pos = id2.IndexOf(id)) &&
						2 != pos)	// RD？
					{
						// 途中からの再生なら先頭にIDを入れて分かりやすくする
						var s = id2;
						id2 = id2.Substring(0, 2) + id;
						key = key.Replace(s, id2);
					}

					// The duplicate check runs on the rewritten key, so both forms of such a
					// playlist match one stored entry.
					if (Overlap(key))
					{
						return;
					}

					// For playlists the title comes from GetPlaylist and a blue tip confirms the
					// add; an empty title falls through to the red tip below.
					title = await GetPlaylist(id2);
					if (0 < title.Length)
					{
						MessageTip(YTPlayer.Properties.Resources.M_Add, Colors.Blue);
					}
				}
				else
				{
					if (Overlap(key))
					{
						// 登録済みならしない
						return;
					}
					// A single video gets its title from the API by id, while the full key is what
					// the list stores.
					title = await GetTitle(id);	// Movie
				}
				if (0 < title.Length)
				{
					// The new entry is added checked, selected and scrolled into view, and it
					// marks the list as changed.
					var newpos = listBox.Items.Add(new CheckedListBoxItem(title, key, true));
					listBox.SelectedIndex = newpos;
					listBox.ScrollIntoView(listBox.SelectedItem);
					IsUpdate = true;
					UpdateButton();
				}
				else
				{
					MessageTip(YTPlayer.Properties.Resources.M_Data, Colors.Red);
				}
			}
			catch
			{
				// Any exception in parsing or lookup ends with a red error tip instead of
				// propagating out of this async void handler.
				MessageTip(YTPlayer.Properties.Resources.E_Data + "\n" + YTPlayer.Properties.Resources.M_Get, Colors.Red);
			}
		}

		/// <summary>
		/// 上部メッセージ
		/// </summary>
		/// <param name="msg">メッセージ</param>
		/// <param name="col">色</param>
		void MessageTip(string msg, Color col)
		{
			MsgBox.PopupTip(listBox, msg, col, Colors.WhiteSmoke, PlacementMode.Center, 2000, 12);
		}

		/// <summary>
		/// 重複チェック
		/// </summary>
		/// <param name="key">key</param>
		/// <returns>既に登録されていたら true</returns>
		bool Overlap(string key)
		{
			// Entries are matched by stored key, so the same video copied with different extra
			// text counts as a separate entry.
			var item = listBox.Items.Cast<CheckedListBoxItem>().FirstOrDefault(p => (string)p.ValueMember == key);
			if (null != item)
			{
				// An existing match is selected and a navy tip is shown instead of adding it
				// again.
				listBox.SelectedItem = item;
				MessageTip(YTPlayer.Properties.Resources.M_Reg, Colors.Navy);
				return true;
			}
			return false;
		}
		#endregion

		/// <summary>
		/// ボタンの更新
		/// </summary>
		private void UpdateButton()
		{
			// Up/down state is refreshed first, then the list-wide buttons.
			UpdateUpDown();

			var cnt = listBox.Items.Count;
			// Save, delete and clear need at least one entry; play needs at least one checked
			// entry, found by the loop below.
			this.saveBtn.IsEnabled = this.delBtn.IsEnabled = this.clrBtn.IsEnabled = (0 < cnt);
			bool anyChecked = false;
			foreach (CheckedListBoxItem p in listBox.Items)
			{
				if (p.IsChecked)
				{
					anyChecked = true;
					break;
				}
			}
			this.playBtn.IsEnabled = anyChecked;
		}

		/// <summary>
		/// Videoのタイトル取得
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		private async Task<string> GetTitle(string id)
		{
			string title;
			// Requests the video snippet by id; the title of the first returned item is used.
			string URL = "https://www.googleapis.com/youtube/v3/videos?id=" + id + "&key=" + APIKEY + "&part=snippet";

			try
			{
				// A failed request, bad JSON or an empty items array all end in the catch and
				// yield an empty title, which callers treat as a lookup failure.
				dynamic data = Codeplex.Data.DynamicJson.Parse(await Libs.GetHtmlData(URL, null));
				title = data.items[0].snippet.title;
			}
			catch
			{
				title = string.Empty;
			}

			return title;
		}

		/// <summary>
		/// プレイリスト情報の取得
		/// </summary>
		/// <param name="pl"></param>
		/// <returns></returns>
		private async Task<string> GetPlaylist(string pl)
		{
			string title;
			// maxResults=2 is enough here, since only the first item's title and the total count
			// are used.
			string URL = "https://www.googleapis.com/youtube/v3/playlistItems?part=snippet&playlistId=" + pl + "&maxResults=2&key=" + APIKEY;

			try
			{
				dynamic data = Codeplex.Data.DynamicJson.Parse(await Libs.GetHtmlData(URL, null));
				int totalResults = (int)(data.pageInfo.totalResults);
				var firstTitle = (string)data.items[0].snippet.title;
				// More than one item gives a title such as "Total: 25 Song..." for total 25 and
				// first title "Song"; a count of 0 or 1 gives "Mix List: Song...".
				if (1 < totalResults)
				{
					title = string.Format("Total: {0} {1}...", totalResults, firstTitle);
				}
				else
				{
					title = "Mix List: " + firstTitle + "...";
				}
			}
			catch
			{
				title = string.Empty;
			}

			return title;
		}

		/// <summary>
		/// シャットダウン/ログオフイベント
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void OnSessionEnd(object sender, SessionEndingEventArgs e)
		{
			// On logoff or shutdown the position is saved and App.Final runs without the
			// unsaved-list prompt.
			Settings.Default.Window = Win32API.GetWindowPosition(this, "");
			App.Final(false);
		}

		#region BUTTON処理
		/// <summary>
		/// YouTubeボタンがクリックされた
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void ytBtn_Click(object sender, RoutedEventArgs e)
		{
			// Opens the YouTube home page through the shell.
			System.Diagnostics.Process.Start("https://www.youtube.com/");
		}

		/// <summary>
		/// UpDownボタンの更新
		/// </summary>
		private void UpdateUpDown()
		{
			var cnt = listBox.Items.Count;
			// Both arrows are disabled with fewer than two entries; with a selection, up needs
			// index > 0 and down needs index < count-1, e.g. three entries with index 2 enable
			// only up.
			this.upBtn.IsEnabled = this.dnBtn.IsEnabled = (1 < cnt);
			if ((1 < cnt) && (0 <= listBox.SelectedIndex))
			{
				this.upBtn.IsEnabled = (0 < listBox.SelectedIndex);
				this.dnBtn.IsEnabled = (listBox.SelectedIndex < cnt - 1);
			}
			// A fresh anonymous DataContext supplies the arrow images, "Arrow" when the matching
			// button is enabled and "Arrow2" when it is not.
			this.DataContext = new
			{
				LeftImage = (upBtn.IsEnabled ? this.FindResource("Arrow") : this.FindResource("Arrow2")) as System.Windows.Media.Imaging.BitmapImage,
				RightImage = (dnBtn.IsEnabled ? this.FindResource("Arrow") : this.FindResource("Arrow2")) as System.Windows.Media.Imaging.BitmapImage,
			};
		}

		/// <summary>
		/// 上へボタンがクリックされた
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void upBtn_Click(object sender, RoutedEventArgs e)
		{
			// A negative result means nothing moved and nothing is refreshed; 1 marks the list as
			// changed.
			int result = listBox.MoveUp();
			if (result < 0)
			{
				return;
			}
			else if (1 == result)
			{
				IsUpdate = true;
			}
			UpdateUpDown();
		}

		/// <summary>
		/// 下へボタンがクリックされた
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void dnBtn_Click(object sender, RoutedEventArgs e)
		{
			int result = listBox.MoveDown();
			if (result < 0)
			{
				return;
			}
			else if (1 == result)
			{
				IsUpdate = true;
			}
			UpdateUpDown();
		}

		/// <summary>
		/// 削除ボタンがクリックされた
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void delBtn_Click(object sender, RoutedEventArgs e)
		{
			// A negative result leaves everything as is; 1 marks the list changed, and the full
			// button state is then refreshed because the count changed.
			int result = listBox.Delete();
			if (result < 0)
			{
				return;
			}
			else if (1 == result)
			{
				IsUpdate = true;
			}
			UpdateButton();
		}

		/// <summary>
		/// クリアボタンがクリックされた
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void clrBtn_Click(object sender, RoutedEventArgs e)
		{
			// Clearing resets title, file path and the unsaved flag, so no prompt follows an
			// explicit clear.
			listBox.Items.Clear();
			Title = YTPlayer.Properties.Resources.AppName;
			FilePath = string.Empty;
			IsUpdate = false;
			UpdateButton();
		}

		/// <summary>
		/// 登録ファイルを開く
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void openBtn_Click(object sender, RoutedEventArgs e)
		{
			// Unsaved edits are confirmed before the dialog opens; dialog exceptions are swallowed
			// and the list stays unchanged.
			if (!CancelData())
			{
				return;
			}
			try
			{
				var dlg = new OpenFileDialog
				{
					Filter = YTPlayer.Properties.Resources.AppName + "|*.ytp",
					Title = YTPlayer.Properties.Resources.M_File
				};
				// ShowDialog returns a nullable bool; only an explicit false cancels here.
				if (false == dlg.ShowDialog(this))
				{
					return;
				}
				OpenFile(dlg.FileName);
			}
			catch (Exception)
			{ }
		}

		/// <summary>
		/// ファイルを開く
		/// </summary>
		/// <param name="file"></param>
		void OpenFile(string file)
		{
			List<YTData> vList = new List<YTData>();
			// A LoadData result of 0 leaves the current list, title and recent-files list
			// untouched.
			if (0 == App.LoadData(file, vList))
			{
				return;
			}
			Settings.Default.MRUManage.Update(file);
			listBox.Items.Clear();
			foreach (var video in vList)
			{
				listBox.Items.Add(new CheckedListBoxItem(video.title, video.id, video.check));
			}
			// The first entry is selected after loading; App.isLoop is read after LoadData so the
			// checkbox shows its value at that point.
			listBox.SelectedIndex = 0;
			loop.IsChecked = App.isLoop;
			Title = YTPlayer.Properties.Resources.AppName + "：" + Path.GetFileNameWithoutExtension(file);
			FilePath = file;
			IsUpdate = false;
			UpdateButton();
		}

		/// <summary>
		/// 登録ファイルを保存
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void saveBtn_Click(object sender, RoutedEventArgs e)
		{
			var vList = new List<YTData>();
			// Saving always writes every entry, checked or not, and an empty list shows a warning
			// instead.
			if (!GetListData(vList, true))
			{
				return;
			}

			string file = FilePath;
			MessageBoxResult btn = MessageBoxResult.No;
			// With a current file that exists, Yes overwrites it directly; No, or no current file,
			// opens the save dialog.
			if (!string.IsNullOrEmpty(file))
			{
				if (File.Exists(file))
				{
					// 同じなら確認する
					btn = MsgBox.Show(this, YTPlayer.Properties.Resources.M_Over, YTPlayer.Properties.Resources.AppName,
										MessageBoxButton.YesNo, MessageBoxImage.Question);
				}
			}
			if (MessageBoxResult.No == btn)
			{
				try
				{
					var dlg = new SaveFileDialog
					{
						Filter = YTPlayer.Properties.Resources.AppName + "|*.ytp|HTML File|*.html",
						Title = YTPlayer.Properties.Resources.M_Save
					};
					if (false == dlg.ShowDialog(this))
					{
						return;
					}
					file = dlg.FileName;
				}
				catch (Exception)
				{ }
			}
			// The loop setting is copied into App before either save path runs.
			App.isLoop = loop.IsChecked.Value;
			// The extension chooses the format: .ytp saves data and becomes the current file, and
			// any other extension is exported as HTML.
			if (Path.GetExtension(file).Equals(".ytp", StringComparison.OrdinalIgnoreCase))
			{
				// .ytp で保存
				if (!App.SaveData(file, vList))
				{
					MsgBox.Show(this, YTPlayer.Properties.Resources.E_Save, YTPlayer.Properties.Resources.AppName,
								MessageBoxButton.OK, MessageBoxImage.Warning);
					return;
				}
				Settings.Default.MRUManage.Update(file);
				Title = YTPlayer.Properties.Resources.AppName + "：" + Path.GetFileNameWithoutExtension(file);
				FilePath = file;
				IsUpdate = false;
			}
			else
			{
				// .html で保存
				if (!App.SaveHtml(file, vList))
				{
					// HTML export leaves FilePath, the title and the unsaved flag as they were.
					MsgBox.Show(this, YTPlayer.Properties.Resources.E_Html, YTPlayer.Properties.Resources.AppName,
								MessageBoxButton.OK, MessageBoxImage.Warning);
				}
			}
		}

		/// <summary>
		/// リストの取得
		/// </summary>
		/// <param name="vList"></param>
		/// <param name="all"></param>
		/// <returns></returns>
		bool GetListData(List<YTData> vList, bool all)
		{
			// リストボックスの値を取り出し
			foreach (CheckedListBoxItem item in listBox.Items)
			{
				// all=true collects every entry, otherwise only checked ones; each entry keeps its
				// key, title and check state.
				if (all || item.IsChecked)
				{
					vList.Add(new YTData()
					{
						id = (string)item.ValueMember,
						title = item.DisplayMember,
						check = item.IsChecked
					});
				}
			}
			// An empty result shows the warning itself, so callers just return on false.
			if (vList.Count == 0)
			{
				MsgBox.Show(this, YTPlayer.Properties.Resources.E_Empty, YTPlayer.Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Warning);
				return false;
			}
			return true;
		}

		/// <summary>
		/// 再生ボタンがクリックされた
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void playBtn_Click(object sender, RoutedEventArgs e)
		{
			var vList = new List<YTData>();
			if (!GetListData(vList, false))	// 空ならキャンセル 
			{
				return;
			}
			App.isLoop = loop.IsChecked.Value;
			App.PosData = Settings.Default.PlayWin;
			// Only checked entries are written to a new temp file, which is handed to a new
			// process of the same executable.
			string file = Path.GetTempFileName();

			if (!App.SaveData(file, vList))
			{
				return;
			}
			// The theme option passes on the mode this window runs in: auto, or dark or light by
			// App.DarkMode.
			string opt = App.AutoMode ? "/auto" : (App.DarkMode ? "/dark" : "/light");
			Process.Start(Assembly.GetEntryAssembly().Location, " /doc \"" + file + "\" " + opt);
		}

		/// <summary>
		/// リスト変更時に処理する
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void listBox_SelectedItemChanged(object sender, EventArgs e)
		{
			// Only a checkbox toggle counts as an edit; other senders of this event are ignored.
			if (sender is System.Windows.Controls.CheckBox)
			{
				UpdateButton();
				IsUpdate = true;
			}
		}

		/// <summary>
		/// リスト変更時に処理する
		/// </summary>
		/// <param name="sender">イベント発生源</param>
		/// <param name="e">イベント引数</param>
		private void listBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Selection changes only affect which arrow buttons are enabled.
			UpdateUpDown();
		}
		#endregion
	}
}
