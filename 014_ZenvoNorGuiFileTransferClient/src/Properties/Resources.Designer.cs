namespace ZenvoNor.Gui.FileTransferClient.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.Gui.FileTransferClient.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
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
        ///   「キャンセル」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Cancel {
            get {
                return ResourceManager.GetString("Button_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「閉じる」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Close {
            get {
                return ResourceManager.GetString("Button_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「詳細設定」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Configure {
            get {
                return ResourceManager.GetString("Button_Configure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「接続」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Connect {
            get {
                return ResourceManager.GetString("Button_Connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「接続中」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Connecting {
            get {
                return ResourceManager.GetString("Button_Connecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ダウンロード」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Download {
            get {
                return ResourceManager.GetString("Button_Download", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ダウンロード中」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Downloading {
            get {
                return ResourceManager.GetString("Button_Downloading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ログオン」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Logon {
            get {
                return ResourceManager.GetString("Button_Logon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「選択」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Select {
            get {
                return ResourceManager.GetString("Button_Select", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「アップロード」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Upload {
            get {
                return ResourceManager.GetString("Button_Upload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「アップロード中」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Uploading {
            get {
                return ResourceManager.GetString("Button_Uploading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「{0}を中止しますか？」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Confirm_Cancel {
            get {
                return ResourceManager.GetString("Confirm_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「処理を中止して閉じますか？」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Confirm_Close {
            get {
                return ResourceManager.GetString("Confirm_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「既に中身が存在するフォルダにダウンロードしますか？」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Confirm_Download_IsNot_Empty {
            get {
                return ResourceManager.GetString("Confirm_Download_IsNot_Empty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「__ファイルからアップロードしますか？」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Confirm_Upload_Incorrect_File {
            get {
                return ResourceManager.GetString("Confirm_Upload_Incorrect_File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ディスクの空き容量が転送量よりも少ないため、転送処理を中断しました」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Abort_NotEnoughFreeSpace {
            get {
                return ResourceManager.GetString("Msg_Abort_NotEnoughFreeSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「サーバーから転送処理の中断要求がありました」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Cancel_From_Server {
            get {
                return ResourceManager.GetString("Msg_Cancel_From_Server", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「処理を中止しました。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Canceled {
            get {
                return ResourceManager.GetString("Msg_Canceled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「管理サーバーへ接続しています...」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Connecting {
            get {
                return ResourceManager.GetString("Msg_Connecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「{0}に失敗しました。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Failed {
            get {
                return ResourceManager.GetString("Msg_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「{0}情報を取得しています...」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_GetInformation {
            get {
                return ResourceManager.GetString("Msg_GetInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「選択したファイル名に誤りがあります」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Incorrect_File {
            get {
                return ResourceManager.GetString("Msg_Incorrect_File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「管理サーバーへの接続に必要な認証情報を入力してください」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Input_Auth_To_Managed {
            get {
                return ResourceManager.GetString("Msg_Input_Auth_To_Managed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「該当するフォルダが見つかりませんでした」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_NotFound_Folder {
            get {
                return ResourceManager.GetString("Msg_NotFound_Folder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「{0}の準備をしています...{1}%」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_PrepareInformation {
            get {
                return ResourceManager.GetString("Msg_PrepareInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「__ファイルを選択ボタンにより指定できます」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Select_File {
            get {
                return ResourceManager.GetString("Msg_Select_File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「__フォルダを選択ボタンにより指定できます」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Select_Folder {
            get {
                return ResourceManager.GetString("Msg_Select_Folder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「__を選択しています」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Selecting {
            get {
                return ResourceManager.GetString("Msg_Selecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「アップロードするファイルを指定して接続ボタンを押してください」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Seletc_File_For_Upload {
            get {
                return ResourceManager.GetString("Msg_Seletc_File_For_Upload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ダウンロードするフォルダを指定して接続ボタンを押してください」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Seletc_Folder_For_Download {
            get {
                return ResourceManager.GetString("Msg_Seletc_Folder_For_Download", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「処理が完了しました。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Successed {
            get {
                return ResourceManager.GetString("Msg_Successed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「格納先：{0}」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StatusBar_Destination {
            get {
                return ResourceManager.GetString("StatusBar_Destination", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「アカウント」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Account {
            get {
                return ResourceManager.GetString("Text_Account", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「認証情報の入力」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Auth {
            get {
                return ResourceManager.GetString("Text_Auth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「キャンセル」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Cancel {
            get {
                return ResourceManager.GetString("Text_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「終了」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Close {
            get {
                return ResourceManager.GetString("Text_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「接続開始」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Connect {
            get {
                return ResourceManager.GetString("Text_Connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ダウンロード」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Download {
            get {
                return ResourceManager.GetString("Text_Download", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「経過時間」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ElapsedTime {
            get {
                return ResourceManager.GetString("Text_ElapsedTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ファイル」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_File {
            get {
                return ResourceManager.GetString("Text_File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「空き容量」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_FreeSpace {
            get {
                return ResourceManager.GetString("Text_FreeSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「情報取得」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_GetFileInfo {
            get {
                return ResourceManager.GetString("Text_GetFileInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「パスワード」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Password {
            get {
                return ResourceManager.GetString("Text_Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「処理待ち」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Prepare {
            get {
                return ResourceManager.GetString("Text_Prepare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「アップロード」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Upload {
            get {
                return ResourceManager.GetString("Text_Upload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ダウンロード {0}」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Title_Download {
            get {
                return ResourceManager.GetString("Title_Download", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「アップロード {0}」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Title_Upload {
            get {
                return ResourceManager.GetString("Title_Upload", resourceCulture);
            }
        }
    }
}
