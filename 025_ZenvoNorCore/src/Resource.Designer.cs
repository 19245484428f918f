namespace ZenvoNor.Core {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder が ResGen
    // または Visual Studio のようなツールを使って自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
#if DUPLICATE_CoreResource // the class attributes and shared members stand in 038_ZenvoNor/src/Core/Resource.Designer.cs
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
#endif
    internal partial class Resource {
        
#if DUPLICATE_CoreResource // the class attributes and shared members stand in 038_ZenvoNor/src/Core/Resource.Designer.cs
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.Core.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての資源参照の
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
#endif
        
        /// <summary>
        ///   Events要素に不備があります。
        /// </summary>
        internal static string FailedRegistEvents {
            get {
                return ResourceManager.GetString("FailedRegistEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Indication受信ルールの設定に失敗しました。
        /// </summary>
        internal static string FailedRegistRule {
            get {
                return ResourceManager.GetString("FailedRegistRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ManagementTarget要素に不備があります。
        /// </summary>
        internal static string FailedRegistRuleOfTarget {
            get {
                return ResourceManager.GetString("FailedRegistRuleOfTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Events要素が不正です。
        /// </summary>
        internal static string FailedUnregistEvents {
            get {
                return ResourceManager.GetString("FailedUnregistEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Indication受信ルールの削除に失敗しました。
        /// </summary>
        internal static string FailedUnregistRule {
            get {
                return ResourceManager.GetString("FailedUnregistRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ManagementTarget要素が不正です。
        /// </summary>
        internal static string FailedUnregistRuleOfTarget {
            get {
                return ResourceManager.GetString("FailedUnregistRuleOfTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Indication受信ルール設定ファイルの設定が不正です。
        /// </summary>
        internal static string InvalidFileIndicationSpecific {
            get {
                return ResourceManager.GetString("InvalidFileIndicationSpecific", resourceCulture);
            }
        }
        
        /// <summary>
        ///   有効なIndicationルールの指定ファイルが存在しません。
        /// </summary>
        internal static string NotFoundValidFile {
            get {
                return ResourceManager.GetString("NotFoundValidFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Indication受信ポートの指定に整合されていません。
        /// </summary>
        internal static string NotUnifiedDestinationPort {
            get {
                return ResourceManager.GetString("NotUnifiedDestinationPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ManagementTarget要素が不正です。
        /// </summary>
        internal static string SpecifyTargetNotFound {
            get {
                return ResourceManager.GetString("SpecifyTargetNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   localIPAddress要素またはmanagementTarget/identifier要素に
        ///                      デバイスを特定可能な値が指定されていません。
        /// </summary>
        internal static string SpecifyTargetNotIdentify {
            get {
                return ResourceManager.GetString("SpecifyTargetNotIdentify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Indication受信リスナーの起動に成功しました。({0})
        /// </summary>
        internal static string StartIndicationListener {
            get {
                return ResourceManager.GetString("StartIndicationListener", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Indication受信リスナーの停止に成功しました。
        /// </summary>
        internal static string StopIndicationListener {
            get {
                return ResourceManager.GetString("StopIndicationListener", resourceCulture);
            }
        }
    }
}
