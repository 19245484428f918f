namespace ZenvoNor.Gui.Properties {
    /// <summary>
    ///   厳密に型指定されたリソース クラスです。文字列を検索するなどのために使用します。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトを再ビルドします。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.Gui.Properties.Resources", typeof(Resources).Assembly);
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
        ///   About 等の用に型指定された文字列を検索します。
        /// </summary>
        public static string AboutWindow_Title {
            get {
                return ResourceManager.GetString("AboutWindow_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   キャンセル に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Cancel {
            get {
                return ResourceManager.GetString("Button_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コンソールに接続 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Connect {
            get {
                return ResourceManager.GetString("Button_Connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   切断 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Disconnect {
            get {
                return ResourceManager.GetString("Button_Disconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フルスクリーン に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Fullscreen {
            get {
                return ResourceManager.GetString("Button_Fullscreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OK に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_OK {
            get {
                return ResourceManager.GetString("Button_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   再接続 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Reconnect {
            get {
                return ResourceManager.GetString("Button_Reconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CTRL+ALT+DEL 送信 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_SendCtrlAltDel {
            get {
                return ResourceManager.GetString("Button_SendCtrlAltDel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コンソール接続完了 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionState_Connected {
            get {
                return ResourceManager.GetString("ConnectionState_Connected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コンソール接続中 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionState_Connecting {
            get {
                return ResourceManager.GetString("ConnectionState_Connecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コンソール切断完了 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionState_Disconnected {
            get {
                return ResourceManager.GetString("ConnectionState_Disconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コンソール切断中 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionState_Disconnecting {
            get {
                return ResourceManager.GetString("ConnectionState_Disconnecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   接続準備完了 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionState_Initialized {
            get {
                return ResourceManager.GetString("ConnectionState_Initialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   中継システムへコンソール接続完了 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionState_Resolved {
            get {
                return ResourceManager.GetString("ConnectionState_Resolved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   中継システムへコンソール接続中 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionState_Resolving {
            get {
                return ResourceManager.GetString("ConnectionState_Resolving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   32bit に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_32bitOS {
            get {
                return ResourceManager.GetString("Label_32bitOS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   64bit に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_64bitOS {
            get {
                return ResourceManager.GetString("Label_64bitOS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   接続先 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_Address {
            get {
                return ResourceManager.GetString("Label_Address", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カレントカルチャー に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_CurrentCulture {
            get {
                return ResourceManager.GetString("Label_CurrentCulture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   入力言語 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_CurrentInputCulture {
            get {
                return ResourceManager.GetString("Label_CurrentInputCulture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   キーボード配列 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_CurrentKeyboardLayout {
            get {
                return ResourceManager.GetString("Label_CurrentKeyboardLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カレントカルチャーUI に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_CurrentUICulture {
            get {
                return ResourceManager.GetString("Label_CurrentUICulture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   .NET Framework に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_NetFramework {
            get {
                return ResourceManager.GetString("Label_NetFramework", resourceCulture);
            }
        }
        
        /// <summary>
        ///   .NET Framework 用のユーザーインターフェイスフレームワーク に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_PresentationCore {
            get {
                return ResourceManager.GetString("Label_PresentationCore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コンピューターの種類 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_SystemType {
            get {
                return ResourceManager.GetString("Label_SystemType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Windows エディション に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_WindowsEdition {
            get {
                return ResourceManager.GetString("Label_WindowsEdition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   情報をコピー に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Link_CopyInformation {
            get {
                return ResourceManager.GetString("Link_CopyInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   関連するログの保存されているディレクトリを開く に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Link_OpenLogDirectory {
            get {
                return ResourceManager.GetString("Link_OpenLogDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   終了がクリックされました。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_ApplicationExit {
            get {
                return ResourceManager.GetString("Msg_ApplicationExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サーバーからコンソール情報を取得するようにします に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_BeginUpdatingConsoleInfo {
            get {
                return ResourceManager.GetString("Msg_BeginUpdatingConsoleInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   クリップボードにコピーしました。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_CopiedToClipboard {
            get {
                return ResourceManager.GetString("Msg_CopiedToClipboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サーバーからコンソール情報を取得するのを終了します に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_EndUpdateConsoleInfo {
            get {
                return ResourceManager.GetString("Msg_EndUpdateConsoleInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   引数が間違っています。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_ArgumentError {
            get {
                return ResourceManager.GetString("Msg_Error_ArgumentError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   引数{0}の書式が間違っています。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_ArgumentInvalidFormat {
            get {
                return ResourceManager.GetString("Msg_Error_ArgumentInvalidFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   引数{0}に指定できないポート番号があります。または書式が間違っています。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_ArgumentInvalidPortNo {
            get {
                return ResourceManager.GetString("Msg_Error_ArgumentInvalidPortNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   引数{0}に指定できないサイズ形式があります。または書式が間違っています。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_ArgumentInvalidSizeFormat {
            get {
                return ResourceManager.GetString("Msg_Error_ArgumentInvalidSizeFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   引数の必須チェックでエラーになりました に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_ArgumentNull {
            get {
                return ResourceManager.GetString("Msg_Error_ArgumentNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   引数{0}の引数値が制限範囲外です。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_ArgumentOutOfRange {
            get {
                return ResourceManager.GetString("Msg_Error_ArgumentOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   引数{0}にサポートされていないサイズ単位があります。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_ArgumentUnsupportedSizeUnit {
            get {
                return ResourceManager.GetString("Msg_Error_ArgumentUnsupportedSizeUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   接続中にエラーが発生しました。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_ConnectionErrorIIS {
            get {
                return ResourceManager.GetString("Msg_Error_ConnectionErrorIIS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   クリップボードへのコピーに失敗しました。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_FailedToCopyClipboard {
            get {
                return ResourceManager.GetString("Msg_Error_FailedToCopyClipboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ログインに失敗しました。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_FailedToLogin {
            get {
                return ResourceManager.GetString("Msg_Error_FailedToLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ログディレクトリを開くのに失敗しました。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_FailedToOpenLogDirectory {
            get {
                return ResourceManager.GetString("Msg_Error_FailedToOpenLogDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サーバーから受信したコンソール情報が不正です。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_InvalidConsoleInfo {
            get {
                return ResourceManager.GetString("Msg_Error_InvalidConsoleInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サーバーから受信したチケットが不正です。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_InvalidTicket {
            get {
                return ResourceManager.GetString("Msg_Error_InvalidTicket", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ログディレクトリが見つかりませんでした。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_LogDirectoryNotFound {
            get {
                return ResourceManager.GetString("Msg_Error_LogDirectoryNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   既にこのコンソールは起動しています。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_MultipleInstance {
            get {
                return ResourceManager.GetString("Msg_Error_MultipleInstance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   接続先の解決中にエラーが発生しました。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_ResolveError {
            get {
                return ResourceManager.GetString("Msg_Error_ResolveError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   チケットの有効期限が切れました。コンソール起動を再度行ってください。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_TicketExpired {
            get {
                return ResourceManager.GetString("Msg_Error_TicketExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   エラーが発生しました。システム的なエラーが発生している可能性がありますので、サポート窓口までご連絡ください。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_UnhandledException {
            get {
                return ResourceManager.GetString("Msg_Error_UnhandledException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   不明なエラーが発生しました。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_UnknownArgumentError {
            get {
                return ResourceManager.GetString("Msg_Error_UnknownArgumentError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コンソール情報の取得に失敗しました。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_UpdateConsoleInfo {
            get {
                return ResourceManager.GetString("Msg_Error_UpdateConsoleInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   (フルスクリーンから戻る場合は{0}+{1}) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_LeaveFullscreenHotKey {
            get {
                return ResourceManager.GetString("Msg_LeaveFullscreenHotKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コンソールに接続します に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Connect {
            get {
                return ResourceManager.GetString("ToolTip_Connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コンソールから切断します に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Disconnect {
            get {
                return ResourceManager.GetString("ToolTip_Disconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フルスクリーンに変更します に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Fullscreen {
            get {
                return ResourceManager.GetString("ToolTip_Fullscreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   情報 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Information {
            get {
                return ResourceManager.GetString("ToolTip_Information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ウィンドウサイズをリモートコンソールの画面解像度に最適化します に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_OptimizeWindowSize {
            get {
                return ResourceManager.GetString("ToolTip_OptimizeWindowSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コンソールを再接続します に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Reconnect {
            get {
                return ResourceManager.GetString("ToolTip_Reconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CTRL+ALT+DEL を送信します に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_SendCtrlAltDel {
            get {
                return ResourceManager.GetString("ToolTip_SendCtrlAltDel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} (ホットキー: {1}) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_WithHotKey {
            get {
                return ResourceManager.GetString("ToolTip_WithHotKey", resourceCulture);
            }
        }
    }
}
