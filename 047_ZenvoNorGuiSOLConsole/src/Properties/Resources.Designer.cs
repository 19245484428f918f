namespace ZenvoNor.Gui.SOLConsole.Properties {
    /// <summary>
    ///   強く型付けされたリソース クラス。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが
    // ResGen または Visual Studio. のようなツールを使用して
    // 自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、
    // /str オプションと共に ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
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
        ///   このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.Gui.SOLConsole.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   すべての検索でこの強く型付けされたリソース クラスを使用してリソース ルックアップをオーバーライドします。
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
        ///   &quot;Close&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Close {
            get {
                return ResourceManager.GetString("Button_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;Copy All&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_CopyAll {
            get {
                return ResourceManager.GetString("Button_CopyAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;Send Reset&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_SendReset {
            get {
                return ResourceManager.GetString("Button_SendReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;Log&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_ShowLog {
            get {
                return ResourceManager.GetString("Button_ShowLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;Copy&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Ctx_Copy {
            get {
                return ResourceManager.GetString("Ctx_Copy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;Paste&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Ctx_Paste {
            get {
                return ResourceManager.GetString("Ctx_Paste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;IPMI Client Version: {0}, {1}&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_IpmiClientVersion {
            get {
                return ResourceManager.GetString("Label_IpmiClientVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;Console have already connected with BMC.&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Dialog_AlreadyActivated {
            get {
                return ResourceManager.GetString("Msg_Dialog_AlreadyActivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;Failed to authenticate.\nOperation halted.&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_AuthenticationFailed {
            get {
                return ResourceManager.GetString("Msg_Error_AuthenticationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;Automatically disconnect SOL console session.&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_AutoDisconnect {
            get {
                return ResourceManager.GetString("Msg_Error_AutoDisconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;PIM not responding during SOL activated.&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_BmcNotResponding {
            get {
                return ResourceManager.GetString("Msg_Error_BmcNotResponding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;Could not activate SOL.&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_CannotActivate {
            get {
                return ResourceManager.GetString("Msg_Error_CannotActivate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;Data encryption not supported.\nOperation halted.&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_EncryptionNotSupported {
            get {
                return ResourceManager.GetString("Msg_Error_EncryptionNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;Failed to issue a specified IPMI command.\nReturn code = {0}&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_FailedIpmiCommand {
            get {
                return ResourceManager.GetString("Msg_Error_FailedIpmiCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;Could not connect to specified BMC.\nPlease check LAN connectivity or specified IP address.&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_NetworkConnectionFailed {
            get {
                return ResourceManager.GetString("Msg_Error_NetworkConnectionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;Could not create RMCP client communication in thread pool.&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_OtherRmcpErrors {
            get {
                return ResourceManager.GetString("Msg_Error_OtherRmcpErrors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;RMCP+ limit of the connection has been exceeded.\nPlease retry to activate session after terminating irrelevant sessions.&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_SessionFull {
            get {
                return ResourceManager.GetString("Msg_Error_SessionFull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;SOL already deactivated.\nPlease terminate the session before log out.&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_SolDeactivatedByOthers {
            get {
                return ResourceManager.GetString("Msg_Error_SolDeactivatedByOthers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;SOL is disabled.\nOperation halted.&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_SolDisabled {
            get {
                return ResourceManager.GetString("Msg_Error_SolDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;An error occurred.&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Msg_Error_UnknownException {
            get {
                return ResourceManager.GetString("Msg_Error_UnknownException", resourceCulture);
            }
        }
    }
}
