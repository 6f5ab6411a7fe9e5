namespace YTPlayer.Properties {
    /// <summary>
    ///   指定した型などを検索するための、ローカライズされた文字列などを持つ、厳密に型指定されたリソース クラス。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("YTPlayer.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        ///   すべてのリソース参照に対してこのオーバーライドを行います
        ///   この強力に型指定されたリソース クラスを使用して。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ytp Folder の型のローカライズされた文字列を検索します。
        /// </summary>
        public static string AppName {
            get {
                return ResourceManager.GetString("AppName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   loop の 回数数 の型のローカライズされた文字列を検索します。
        /// </summary>
        public static string B_Loop {
            get {
                return ResourceManager.GetString("B_Loop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;{0}&quot; file  not found.
        /// </summary>
        public static string E_Brow {
            get {
                return ResourceManager.GetString("E_Brow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to fetch data. のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_Data {
            get {
                return ResourceManager.GetString("E_Data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Input  is empty のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_Empty {
            get {
                return ResourceManager.GetString("E_Empty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Get html error. Please check the URL. のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_Html {
            get {
                return ResourceManager.GetString("E_Html", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;{0}&quot; Failed to launch movie player. のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_Play {
            get {
                return ResourceManager.GetString("E_Play", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to save to file. Save to another folder from items (E) of menu.. のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_Save {
            get {
                return ResourceManager.GetString("E_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   WebView2が正常に動作しません。
        ///WebView2を再インストールするか
        ///65536バイト以下の短い名称のアプリフォルダで
        ///起動してください。 のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_WebView2 {
            get {
                return ResourceManager.GetString("E_WebView2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   en-US のローカライズされた文字列を検索します。
        /// </summary>
        public static string Lang {
            get {
                return ResourceManager.GetString("Lang", resourceCulture);
            }
        }
        
        /// <summary>
        ///   File added to play list. のローカライズされた文字列を検索します。
        /// </summary>
        public static string M_Add {
            get {
                return ResourceManager.GetString("M_Add", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Nr.{0} Start getting movie information in the background. のローカライズされた文字列を検索します。
        /// </summary>
        public static string M_Data {
            get {
                return ResourceManager.GetString("M_Data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Nr.{0} Delete URL.
        /// </summary>
        public static string M_Del {
            get {
                return ResourceManager.GetString("M_Del", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Nr.{0} Acquire HTML internally. のローカライズされた文字列を検索します。
        /// </summary>
        public static string M_File {
            get {
                return ResourceManager.GetString("M_File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Acquire takes time. のローカライズされた文字列を検索します。
        /// </summary>
        public static string M_Get {
            get {
                return ResourceManager.GetString("M_Get", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Already have homepage. のローカライズされた文字列を検索します。
        /// </summary>
        public static string M_Home {
            get {
                return ResourceManager.GetString("M_Home", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Already have play list. のローカライズされた文字列を検索します。
        /// </summary>
        public static string M_List {
            get {
                return ResourceManager.GetString("M_List", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The URL is already registered. のローカライズされた文字列を検索します。
        /// </summary>
        public static string M_Over {
            get {
                return ResourceManager.GetString("M_Over", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;{0}&quot; Start the player without get some video player information. のローカライズされた文字列を検索します。
        /// </summary>
        public static string M_Play {
            get {
                return ResourceManager.GetString("M_Play", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Processing.. のローカライズされた文字列を検索します。
        /// </summary>
        public static string M_Proc {
            get {
                return ResourceManager.GetString("M_Proc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   It is being registered.. のローカライズされた文字列を検索します。
        /// </summary>
        public static string M_Reg {
            get {
                return ResourceManager.GetString("M_Reg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Nr.{0} Saved. のローカライズされた文字列を検索します。
        /// </summary>
        public static string M_Save {
            get {
                return ResourceManager.GetString("M_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Step1. Enter the URL. のローカライズされた文字列を検索します。
        /// </summary>
        public static string M_Step1 {
            get {
                return ResourceManager.GetString("M_Step1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Step2. Please save AND Play. のローカライズされた文字列を検索します。
        /// </summary>
        public static string M_Step2 {
            get {
                return ResourceManager.GetString("M_Step2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Step3. Please save from the menu, as required. のローカライズされた文字列を検索します。
        /// </summary>
        public static string M_Step3 {
            get {
                return ResourceManager.GetString("M_Step3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   How to use. のローカライズされた文字列を検索します。
        /// </summary>
        public static string M_Title {
            get {
                return ResourceManager.GetString("M_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Clear the input row. のローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Clear {
            get {
                return ResourceManager.GetString("T_Clear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The registered URL has been deleted. のローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Closed {
            get {
                return ResourceManager.GetString("T_Closed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   downloading. のローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Load {
            get {
                return ResourceManager.GetString("T_Load", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Move the line to the top.(Ctrl+.) のローカライズされた文字列を検索します。
        /// </summary>
        public static string T_MDown {
            get {
                return ResourceManager.GetString("T_MDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Move the line down. (Ctrl+,) のローカライズされた文字列を検索します。
        /// </summary>
        public static string T_MUp {
            get {
                return ResourceManager.GetString("T_MUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Play the selected line. のローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Play {
            get {
                return ResourceManager.GetString("T_Play", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please select the number of loops yourself. のローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Repeat {
            get {
                return ResourceManager.GetString("T_Repeat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Save the URLs registered in the file. のローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Save {
            get {
                return ResourceManager.GetString("T_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Delete registered URLs. のローカライズされた文字列を検索します。
        /// </summary>
        public static string T_SDel {
            get {
                return ResourceManager.GetString("T_SDel", resourceCulture);
            }
        }
    }
}
