namespace ZenvoNor.ReportDocument {
    /// <summary>
    ///   文字列などをローカライズするための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder というクラスを ResGen または Visual Studio のようなツールを使って
    // 自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.ReportDocument.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   現在のスレッドの CurrentUICulture プロパティをすべてのリソース
        ///   参照に対してオーバーライドします。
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

        internal static string CreatedReportFile {
            get {
                return ResourceManager.GetString("CreatedReportFile", resourceCulture);
            }
        }
        
        internal static string DuplicateColumnName {
            get {
                return ResourceManager.GetString("DuplicateColumnName", resourceCulture);
            }
        }
        
        internal static string EmptyColumnKey {
            get {
                return ResourceManager.GetString("EmptyColumnKey", resourceCulture);
            }
        }
        
        internal static string EmptyTableKey {
            get {
                return ResourceManager.GetString("EmptyTableKey", resourceCulture);
            }
        }
        
        internal static string FailedToGetPerformanceData {
            get {
                return ResourceManager.GetString("FailedToGetPerformanceData", resourceCulture);
            }
        }
        
        internal static string FailedToReadDefinitionFile {
            get {
                return ResourceManager.GetString("FailedToReadDefinitionFile", resourceCulture);
            }
        }
        
        internal static string FailedToReadTableProperty {
            get {
                return ResourceManager.GetString("FailedToReadTableProperty", resourceCulture);
            }
        }
        
        internal static string FormatResourceCpuMHz {
            get {
                return ResourceManager.GetString("FormatResourceCpuMHz", resourceCulture);
            }
        }
        
        internal static string FormatResourceDatastoreGB {
            get {
                return ResourceManager.GetString("FormatResourceDatastoreGB", resourceCulture);
            }
        }
        
        internal static string FormatResourceMemoryMB {
            get {
                return ResourceManager.GetString("FormatResourceMemoryMB", resourceCulture);
            }
        }
        
        internal static string FormatTimeSpanMinutes1 {
            get {
                return ResourceManager.GetString("FormatTimeSpanMinutes1", resourceCulture);
            }
        }
        
        internal static string FormatTimeSpanMinutes2 {
            get {
                return ResourceManager.GetString("FormatTimeSpanMinutes2", resourceCulture);
            }
        }
        
        internal static string FormatTimeSpanMinutes3 {
            get {
                return ResourceManager.GetString("FormatTimeSpanMinutes3", resourceCulture);
            }
        }
        
        internal static string FormatTimeSpanSeconds1 {
            get {
                return ResourceManager.GetString("FormatTimeSpanSeconds1", resourceCulture);
            }
        }
        
        internal static string FormatTimeSpanSeconds2 {
            get {
                return ResourceManager.GetString("FormatTimeSpanSeconds2", resourceCulture);
            }
        }
        
        internal static string FormatTimeSpanSeconds3 {
            get {
                return ResourceManager.GetString("FormatTimeSpanSeconds3", resourceCulture);
            }
        }
        
        internal static string FormatVMProfile {
            get {
                return ResourceManager.GetString("FormatVMProfile", resourceCulture);
            }
        }
        
        internal static string FormatVMSpec {
            get {
                return ResourceManager.GetString("FormatVMSpec", resourceCulture);
            }
        }
        
        internal static string LabelOthers {
            get {
                return ResourceManager.GetString("LabelOthers", resourceCulture);
            }
        }
        
        internal static string NotExistTableDefinition {
            get {
                return ResourceManager.GetString("NotExistTableDefinition", resourceCulture);
            }
        }
        
        internal static string NotFoundAvailableDefinitionFiles {
            get {
                return ResourceManager.GetString("NotFoundAvailableDefinitionFiles", resourceCulture);
            }
        }
        
        internal static string NotFoundDefinitionFile {
            get {
                return ResourceManager.GetString("NotFoundDefinitionFile", resourceCulture);
            }
        }
        
        internal static string NotFoundTemplateFile {
            get {
                return ResourceManager.GetString("NotFoundTemplateFile", resourceCulture);
            }
        }
        
        internal static string NotMatchDefinitionFileCulture {
            get {
                return ResourceManager.GetString("NotMatchDefinitionFileCulture", resourceCulture);
            }
        }
        
        internal static string NotMatchDefinitionFileType {
            get {
                return ResourceManager.GetString("NotMatchDefinitionFileType", resourceCulture);
            }
        }
        
        internal static string NotSpecifiedTemplateFile {
            get {
                return ResourceManager.GetString("NotSpecifiedTemplateFile", resourceCulture);
            }
        }
    }
}
