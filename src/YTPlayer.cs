/*
 * Shows a window whose web view loads a supplied HTML page and runs a player in it, with page
 * script and window talking both ways. The window calls page functions through InvokeScript, and
 * the page calls back through a YTPlayerHost object registered under the name "class", which
 * raises PlayerError and PlayerTitle. On Loaded the web view is set up first, then the theme, the
 * session-end handler and the message hook, and after a two-second delay playback starts. The
 * first close is cancelled so the browser process can exit and the cache folder be deleted before
 * the window really closes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using ControlLibrary;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;

namespace YTPlayer
{
    #region YTPlayerHost
    public delegate void EventPlayerErrorHandler(object sender, string e);
    public delegate void EventPlayerTitleHandler(object sender, string s);
    /// <summary>
    /// ComVisible lets WebView2 expose this object to page script through AddHostObjectToScript.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class YTPlayerHost : INotifyPropertyChanged
    {
        public event EventPlayerErrorHandler PlayerError;
        public event EventPlayerTitleHandler PlayerTitle;

        /// <summary>
        /// These are public so page script can call them through the host object; with no
        /// subscriber they do nothing.
        /// </summary>
        public void OnPlayerError(string code) { PlayerError?.Invoke(this, code); }
        public void OnPlayerTitle(string title) { PlayerTitle?.Invoke(this, title); }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(params string[] names)
        {
            // Raises one PropertyChanged per name, in the order given; with no subscriber nothing
            // happens.
            if (PropertyChanged != null)
                foreach (string s in names)
                    PropertyChanged(this, new PropertyChangedEventArgs(s));
        }
    }
    #endregion

    #region YTPlayerWinViewModel
    /// <summary>
    /// Serves as the window's DataContext: it holds the page HTML and the host object, and
    /// re-raises the host's property changes as its own.
    /// </summary>
    class YTPlayerWinViewModel : INotifyPropertyChanged
    {
        public YTPlayerHost YTPlayerHost { get; private set; }
        public string Html { get; private set; }
        public delegate void InvokeScriptHandler(string scriptName, params object[] args);
        private InvokeScriptHandler _invokeScript = null;

        public YTPlayerWinViewModel(string html, InvokeScriptHandler invokeScript)
        {
            _invokeScript = invokeScript;

            Html = html;

            YTPlayerHost = new YTPlayerHost();
            YTPlayerHost.PropertyChanged += OnYTPlayerHostPropertyChanged;
        }

        void OnYTPlayerHostPropertyChanged(object sender, PropertyChangedEventArgs e)
            => PropertyChanged?.Invoke(this, e);

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(params string[] names)
        {
            if (PropertyChanged != null)
                foreach (string s in names)
                    PropertyChanged(this, new PropertyChangedEventArgs(s));
        }
    }
    #endregion

    #region ProcessExtensions
    public static class ProcessExtensions
    {
        /// <summary>
        /// Finishes at once if the process has already exited; otherwise it completes on Exited, or
        /// is cancelled through the token.
        /// </summary>
        public static Task WaitForExitAsync(this Process process,
                CancellationToken cancellationToken = default(CancellationToken))
        {
            if (process.HasExited)
                return Task.CompletedTask;

            TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
            process.EnableRaisingEvents = true;
            process.Exited += (sender, args) => tcs.TrySetResult(null);

            // A default token can never be cancelled, so no callback is registered for it.
            if (cancellationToken != default(CancellationToken))
                cancellationToken.Register(() => tcs.TrySetCanceled());

            // HasExited is checked again because the process may exit between the first check and
            // the Exited subscription.
            return process.HasExited ? Task.CompletedTask : tcs.Task;
        }
    }
    #endregion
}

namespace YTPlayer
{
    #region YTPlayerWin
    public partial class YTPlayerWin : Window
    {
        /// <summary>
        /// Stays false until cache cleanup is done; the Closing handler lets a close through only
        /// when it is true.
        /// </summary>
        bool _canClose = false;
        public IntPtr Handle
        {
            // Builds a new helper on each read; the handle is zero until the window's source is
            // initialized.
            get { return new WindowInteropHelper(this).Handle; }
        }
        private ContextMenu SystemMenu
        {
            // Null if the window resources hold no "systemMenu" entry or it is not a ContextMenu.
            get { return this.Resources["systemMenu"] as ContextMenu; }
        }
        private ColorTheme _Theme = new ColorTheme();

        public YTPlayerWin(string html)
        {
            InitializeComponent();
            Loaded += YTPlayer_Loaded;

            DataContext = new YTPlayerWinViewModel(html, InvokeScript);

            //Windowを閉じる時
            SourceInitialized += (s, e) => Win32API.SetWindowPosition(App.PosData, this, true);
            Closing += async (s, e) =>
            {
                if (_canClose)
                    return;

                // Cancel the first close so the cache can be removed only after the browser
                // process has exited; the handler then sets _canClose and posts Close() again,
                // which passes straight through on the second pass. It is posted because
                // CacheDelete may finish at once, and Close() throws inside this event.
                e.Cancel = true;
                // Hiding removes the window at once while cleanup runs, and it also signals
                // YTPlayer_Loaded and the delayed playback to stop.
                this.Visibility = Visibility.Hidden;

                // Unsubscribing first keeps a session end during cleanup from running the handler
                // a second time; the direct call saves the position and runs App.Final, and the
                // handler ignores its null args.
                SystemEvents.SessionEnding -= SystemEvents_SessionEnding;
                SystemEvents_SessionEnding(this, null);

                //cache削除
                await CacheDelete();
                _canClose = true;
                await Dispatcher.InvokeAsync(Close);
            };
        }

        //キャッシュフォルダ削除
        private async Task CacheDelete()
        {
            if (webView2 == null)
                return;

            try
            {
                // If the web view never initialized, CoreWebView2 is null, this throws, and the
                // catch skips the cache deletion.
                int id = Convert.ToInt32(webView2.CoreWebView2.BrowserProcessId);
                using (var webViewProcess = Process.GetProcessById(id))
                {
                    // The control is disposed so its browser process can exit; the wait keeps
                    // deletion from starting while that process may still use the cache files.
                    webView2.Dispose();
                    await webViewProcess.WaitForExitAsync();
                }
                await Task.Delay(300);

                // This is the same folder InitializeAsync gives the environment as its user data
                // folder; any failure to delete it is swallowed so closing goes on.
                string path = Path.Combine(App.WorkPath, "cache");
                if (Directory.Exists(path))
                    Directory.Delete(path, true);
            }
            catch (Exception) { }
        }

        //WebView初期化
        private async Task InitializeAsync()
        {
            try
            {
                var cachePath = Path.Combine(App.WorkPath, "cache");
                // With a null browser folder the installed WebView2 runtime is used.
                var env = await CoreWebView2Environment.CreateAsync(null, cachePath);
                await webView2.EnsureCoreWebView2Async(env);

                webView2.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;

                // The "*" filter with All makes every request raise WebResourceRequested; only
                // URIs containing "youtube.com" get the Referer header, and any exception is
                // swallowed so a single request cannot break loading.
                webView2.CoreWebView2.AddWebResourceRequestedFilter("*", CoreWebView2WebResourceContext.All);
                webView2.CoreWebView2.WebResourceRequested += (s, args) =>
                {
                    try
                    {
                        CoreWebView2WebResourceRequest request = args.Request;
                        if (request.Uri.Contains("youtube.com"))
                            request.Headers.SetHeader("Referer", "https://referrer.example");
                    }
                    catch { }
                };

                //JSのメソッド
                YTPlayerWinViewModel vm = this.DataContext as YTPlayerWinViewModel;
                // The handler is attached before the object is exposed, so an error reported by
                // the page's first script is not lost.
                vm.YTPlayerHost.PlayerError += OnYTPlayerError;
                // Page script reaches this object as chrome.webview.hostObjects.class.
                webView2.CoreWebView2.AddHostObjectToScript("class", vm.YTPlayerHost);

                //タイトル設定
                vm.YTPlayerHost.PlayerTitle += (s, text) =>
                {
                    // When Libs.GetText succeeds with the 'title="' and '"' markers, its output
                    // becomes the window title; otherwise the AppName resource is used.
                    Title = Libs.GetText(out string title, text, "title=\"", "\"")
                                ? title : Properties.Resources.AppName;
                };

                // Navigation comes last so the request filter, host object and handlers are all in
                // place before page script runs.
                webView2.CoreWebView2.NavigateToString(vm.Html);
            }
            catch (Exception)
            {
                MsgBox.Show(this, Properties.Resources.E_WebView2, Title,
                    MessageBoxButton.OK, MessageBoxImage.Warning, new Rect());
                // A failure at any step closes (first hides) the window, and YTPlayer_Loaded
                // stops there.
                Close();
            }
        }

        //YoutubePlayer表示開始時
        private async void YTPlayer_Loaded(object sender, RoutedEventArgs e)
        {
            await InitializeAsync();
            if (Visibility != Visibility.Visible)
                return;

            //カラーテーマの設定
            _Theme.Setup(this, App.DarkMode, App.AutoMode);

            //ログオフ・シャットダウン
            SystemEvents.SessionEnding += SystemEvents_SessionEnding;

            //このウィンドウのメッセージフック(WPFの時)
            HwndSource src = HwndSource.FromHwnd(Handle);
            // The hook sends every window message to WndProc, for the system menu and theme
            // handling.
            src.AddHook(new HwndSourceHook(WndProc));

            //表示遅延
            await this.Dispatcher.Invoke(async () =>
            {
                // The page gets two seconds before playback is started.
                await Task.Delay(2000);
                // The window may have been closed, and its web view disposed, meanwhile
                if (Visibility != Visibility.Visible)
                    return;
                // Becomes the call volume("100"): the value reaches the page as a quoted string,
                // not a number.
                InvokeScript("volume", "100");
                InvokeScript("playVideo");
            });
        }

        private void OnYTPlayerError(object sender, string e)
        {
        }

        //ログインアウト時呼ばれる
        private void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            // Saved into App.PosData, which SourceInitialized applies through SetWindowPosition.
            App.PosData = Win32API.GetWindowPosition(this);
            App.Final(true);
        }

        //SystemContextMenu関連
        #region function
        private void Restores_Click(object sender, RoutedEventArgs e) => Win32API.SendMessage(Handle, Win32API.WM_SYSCOMMAND, (IntPtr)Win32API.SC_RESTORE, IntPtr.Zero);
        private void Move_Click(object sender, RoutedEventArgs e) => Win32API.SendMessage(Handle, Win32API.WM_SYSCOMMAND, (IntPtr)Win32API.SC_MOVE, IntPtr.Zero);
        private void Size_Click(object sender, RoutedEventArgs e) => Win32API.SendMessage(Handle, Win32API.WM_SYSCOMMAND, (IntPtr)Win32API.SC_SIZE, IntPtr.Zero);
        private void Minimum_Click(object sender, RoutedEventArgs e) => Win32API.SendMessage(Handle, Win32API.WM_SYSCOMMAND, (IntPtr)Win32API.SC_MINIMIZE, IntPtr.Zero);
        private void Maximum_Click(object sender, RoutedEventArgs e) => Win32API.SendMessage(Handle, Win32API.WM_SYSCOMMAND, (IntPtr)Win32API.SC_MAXIMIZE, IntPtr.Zero);
        private void Version_Click(object sender, RoutedEventArgs e) => App.AboutDlg(Handle, _Theme.DarkMode);
        /// <summary>
        /// Goes through the Closing handler, so cleanup runs before the window closes.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e) => Close();
        public CustomPopupPlacement[] placePopup(Size popupSize, Size targetSize, Point offset)
        {
            // Puts the menu's top-left at the window's top-left corner, opening along the vertical
            // axis.
            var placement = new CustomPopupPlacement(new Point(0, 0), PopupPrimaryAxis.Vertical);
            return [placement];
        }

        private void ShowContextMenu()
        {
            if (SystemMenu == null)
                return;

            SystemMenu.PlacementTarget = this;
            SystemMenu.Placement = PlacementMode.Custom;
            SystemMenu.CustomPopupPlacementCallback = placePopup;
#pragma warning disable CS8602 // null 参照の可能性のある参照を逆参照しています。
            // max is true when the window is not maximized, so item 0 is enabled only when
            // maximized, and items 1, 2 and 4 only when not.
            bool max = WindowState.Maximized != WindowState;
            (SystemMenu.Items[0] as MenuItem).IsEnabled = !max;
            (SystemMenu.Items[1] as MenuItem).IsEnabled = max;
            (SystemMenu.Items[2] as MenuItem).IsEnabled = max;
            (SystemMenu.Items[4] as MenuItem).IsEnabled = max;
#pragma warning restore CS8602 // null 参照の可能性のある参照を逆参照しています。
            SystemMenu.IsOpen = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Alt+Space comes as a system key, so SystemKey is checked instead of Key; marking it
            // handled keeps the default handling from running.
            if (Keyboard.Modifiers == (ModifierKeys.Alt) && e.SystemKey == Key.Space)
            {
                ShowContextMenu();
                e.Handled = true;
            }
            else
                base.OnKeyDown(e);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Win32API.SystemMenu gets the message and may call ShowContextMenu and set handled.
            Win32API.SystemMenu(ShowContextMenu, msg, wParam, ref handled);

            // Only in auto mode does the theme check see messages, and a message it handles is
            // marked handled.
            if (App.AutoMode && _Theme.CheckTheme(this, msg, lParam))
                handled = true;

            return IntPtr.Zero;
        }

        public async void InvokeScript(string scriptName, params object[] args)
        {
            // With no arguments only "name()" runs, e.g. InvokeScript("playVideo") runs
            // playVideo().
            if (args is null || !args.Any())
            {
                await webView2.ExecuteScriptAsync($"{scriptName}()");
                return;
            }
            // Each argument is wrapped in double quotes and the list joined by commas: args (1,
            // "a") give "1","a", so the call becomes f("1","a").
            string list = string.Join(",", args.Select(arg => $"\"{arg}\""));
            await webView2.ExecuteScriptAsync($"{scriptName}({list})");
        }

        #endregion
    }
    #endregion
}
