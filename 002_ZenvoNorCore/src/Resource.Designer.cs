namespace ZenvoNor.Core {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification="コードの分析から、ビルド方法 (csc または VSDebugLaunch) に応じて、このクラスのプロパテ" +
            "ィとメソッドが到達可能か、または到達不可能であると判断される場合。")]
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
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースに対し、現在のスレッドの CurrentUICulture プロパティをオーバ
        ///   ーライドします。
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
        
        internal static string ActionCancel {
            get {
                return ResourceManager.GetString("ActionCancel", resourceCulture);
            }
        }
        
        internal static string NoModulePerformsJob {
            get {
                return ResourceManager.GetString("NoModulePerformsJob", resourceCulture);
            }
        }
        
        internal static string ProgressUpdate {
            get {
                return ResourceManager.GetString("ProgressUpdate", resourceCulture);
            }
        }
        
        internal static string PvmReportActionAbend {
            get {
                return ResourceManager.GetString("PvmReportActionAbend", resourceCulture);
            }
        }
        
        internal static string PvmReportActionCancel {
            get {
                return ResourceManager.GetString("PvmReportActionCancel", resourceCulture);
            }
        }
        
        internal static string PvmReportActionComplete {
            get {
                return ResourceManager.GetString("PvmReportActionComplete", resourceCulture);
            }
        }
        
        internal static string PvmReportActionStart {
            get {
                return ResourceManager.GetString("PvmReportActionStart", resourceCulture);
            }
        }
        
        internal static string PvmReportEventRecived {
            get {
                return ResourceManager.GetString("PvmReportEventRecived", resourceCulture);
            }
        }
        
        internal static string PvmReportEventRecivedManager {
            get {
                return ResourceManager.GetString("PvmReportEventRecivedManager", resourceCulture);
            }
        }
    }
}
