namespace ZenvoNor.Gui.HyperVConsole.Properties {
    /// <summary>
    ///   厳密に型指定されたリソース クラスです。文字列を検索するなどのために使用します。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        public Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.Gui.HyperVConsole.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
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
        ///   Authentication with the Hyper-V server {0} failed. ({1}) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_Error_CertificationError {
            get {
                return ResourceManager.GetString("Msg_Error_CertificationError", resourceCulture);
            }
        }

        /// <summary>
        ///   Could not connect to the Hyper-V server {0}. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_Error_ConnectionError {
            get {
                return ResourceManager.GetString("Msg_Error_ConnectionError", resourceCulture);
            }
        }

        /// <summary>
        ///   The CredSSP policy for Hyper-V is not configured. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_Error_CredSspHyperVPolicyNotConfigured {
            get {
                return ResourceManager.GetString("Msg_Error_CredSspHyperVPolicyNotConfigured", resourceCulture);
            }
        }

        /// <summary>
        ///   CredSSP is not enabled. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_Error_CredSspNotEnabled {
            get {
                return ResourceManager.GetString("Msg_Error_CredSspNotEnabled", resourceCulture);
            }
        }

        /// <summary>
        ///   CredSSP is not supported on this operating system. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_Error_CredSspNotSupported {
            get {
                return ResourceManager.GetString("Msg_Error_CredSspNotSupported", resourceCulture);
            }
        }

        /// <summary>
        ///   A fatal error occurred in the remote desktop client. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_Error_FatalError {
            get {
                return ResourceManager.GetString("Msg_Error_FatalError", resourceCulture);
            }
        }

        /// <summary>
        ///   The connection was closed by a network error. ({0}) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_Error_NetworkError {
            get {
                return ResourceManager.GetString("Msg_Error_NetworkError", resourceCulture);
            }
        }

        /// <summary>
        ///   Out of memory. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_Error_OutOfMemory {
            get {
                return ResourceManager.GetString("Msg_Error_OutOfMemory", resourceCulture);
            }
        }

        /// <summary>
        ///   The CredSSP setup failed. ({0}) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Msg_Error_SetupInstallFailed {
            get {
                return ResourceManager.GetString("Msg_Error_SetupInstallFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   {0} on {1} に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Text_ConnectionBarTitle {
            get {
                return ResourceManager.GetString("Text_ConnectionBarTitle", resourceCulture);
            }
        }
    }
}
