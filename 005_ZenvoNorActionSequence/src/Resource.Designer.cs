namespace ZenvoNor.ActionSequence {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバー を追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.ActionSequence.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   すべてについて、現在のスレッドの CurrentUICulture プロパティをオーバーライドします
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
        
        /// <summary>
        ///   「実行する同期アクション名を記述します」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CallActionSequence_ParamDescription_AsName {
            get {
                return ResourceManager.GetString("CallActionSequence_ParamDescription_AsName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「実行する同期アクションのパラメータを記述します」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CallActionSequence_ParamDescription_ParamList {
            get {
                return ResourceManager.GetString("CallActionSequence_ParamDescription_ParamList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「指定された同期アクションをコールします」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CallActionSequence_PartsDescription {
            get {
                return ResourceManager.GetString("CallActionSequence_PartsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「{0} は警告しました」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CallActionSequence_WarningMessage {
            get {
                return ResourceManager.GetString("CallActionSequence_WarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「情報 &apos;{0}&apos; が見つかりません。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string DataRead_InformationNotFound {
            get {
                return ResourceManager.GetString("DataRead_InformationNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「キャンセル数」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LoopProcess_CancelCount {
            get {
                return ResourceManager.GetString("LoopProcess_CancelCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「エラー数」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LoopProcess_ErrorCount {
            get {
                return ResourceManager.GetString("LoopProcess_ErrorCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「アクションエラー時に例外を投げるか否かを記述します」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LoopProcess_IsThrowException {
            get {
                return ResourceManager.GetString("LoopProcess_IsThrowException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ループ条件を設定します」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LoopProcess_LoopCondition {
            get {
                return ResourceManager.GetString("LoopProcess_LoopCondition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「{0}個のアクションがエラー・キャンセルになりました。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LoopProcess_SetParentActionFailed {
            get {
                return ResourceManager.GetString("LoopProcess_SetParentActionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「アクション実行時に使用するスレッドの上限数を記述します」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LoopProcess_ThreadCountLimit {
            get {
                return ResourceManager.GetString("LoopProcess_ThreadCountLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「[Warning] 実行中のアクションがありません。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string NotRunningAction {
            get {
                return ResourceManager.GetString("NotRunningAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「同期アクションのエラー・キャンセル数を返します」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ReportActionResult_PartsDescription {
            get {
                return ResourceManager.GetString("ReportActionResult_PartsDescription", resourceCulture);
            }
        }
    }
}
