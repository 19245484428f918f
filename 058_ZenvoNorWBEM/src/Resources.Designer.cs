namespace ZenvoNor.WBEM {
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
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.WBEM.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string ErrorNull {
            get {
                return ResourceManager.GetString("ErrorNull", resourceCulture);
            }
        }
        internal static string ErrorRefMessage {
            get {
                return ResourceManager.GetString("ErrorRefMessage", resourceCulture);
            }
        }
        internal static string TraceEnd {
            get {
                return ResourceManager.GetString("TraceEnd", resourceCulture);
            }
        }
        internal static string TraceError {
            get {
                return ResourceManager.GetString("TraceError", resourceCulture);
            }
        }
        internal static string TraceInfo {
            get {
                return ResourceManager.GetString("TraceInfo", resourceCulture);
            }
        }
        internal static string TraceStart {
            get {
                return ResourceManager.GetString("TraceStart", resourceCulture);
            }
        }
        internal static string TraceWarn {
            get {
                return ResourceManager.GetString("TraceWarn", resourceCulture);
            }
        }
    }
}
