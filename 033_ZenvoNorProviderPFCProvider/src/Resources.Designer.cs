namespace ZenvoNor.Provider.PFCProvider {
    /// <summary>
    ///   厳密に型指定されたリソース クラスなどを検索するためのクラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定して
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.Provider.PFCProvider.Resources", typeof(Resources).Assembly);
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
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ErrorArgumentException {
            get {
                return ResourceManager.GetString("ErrorArgumentException", resourceCulture);
            }
        }
        
        internal static string ErrorConnectionSubsystem {
            get {
                return ResourceManager.GetString("ErrorConnectionSubsystem", resourceCulture);
            }
        }
        
        internal static string ErrorCreateHttpRequest {
            get {
                return ResourceManager.GetString("ErrorCreateHttpRequest", resourceCulture);
            }
        }
        
        internal static string ErrorDifferentVlanId {
            get {
                return ResourceManager.GetString("ErrorDifferentVlanId", resourceCulture);
            }
        }
        
        internal static string ErrorDoubleData {
            get {
                return ResourceManager.GetString("ErrorDoubleData", resourceCulture);
            }
        }
        
        internal static string ErrorExtensionVlanNotSupported {
            get {
                return ResourceManager.GetString("ErrorExtensionVlanNotSupported", resourceCulture);
            }
        }
        
        internal static string ErrorHostName {
            get {
                return ResourceManager.GetString("ErrorHostName", resourceCulture);
            }
        }
        
        internal static string ErrorHttpRequest_InvalidOperationException {
            get {
                return ResourceManager.GetString("ErrorHttpRequest_InvalidOperationException", resourceCulture);
            }
        }
        
        internal static string ErrorHttpRequest_NotSupportedException {
            get {
                return ResourceManager.GetString("ErrorHttpRequest_NotSupportedException", resourceCulture);
            }
        }
        
        internal static string ErrorHttpRequest_ObjectDisposedException {
            get {
                return ResourceManager.GetString("ErrorHttpRequest_ObjectDisposedException", resourceCulture);
            }
        }
        
        internal static string ErrorHttpRequest_UnknownException {
            get {
                return ResourceManager.GetString("ErrorHttpRequest_UnknownException", resourceCulture);
            }
        }
        
        internal static string ErrorHttpRequest_WebException {
            get {
                return ResourceManager.GetString("ErrorHttpRequest_WebException", resourceCulture);
            }
        }
        
        internal static string ErrorIllegalUri {
            get {
                return ResourceManager.GetString("ErrorIllegalUri", resourceCulture);
            }
        }
        
        internal static string ErrorLoadXml {
            get {
                return ResourceManager.GetString("ErrorLoadXml", resourceCulture);
            }
        }
        
        internal static string ErrorNameResolution {
            get {
                return ResourceManager.GetString("ErrorNameResolution", resourceCulture);
            }
        }
        
        internal static string ErrorNotFoundAccessPoint {
            get {
                return ResourceManager.GetString("ErrorNotFoundAccessPoint", resourceCulture);
            }
        }
        
        internal static string ErrorNotFoundParameter {
            get {
                return ResourceManager.GetString("ErrorNotFoundParameter", resourceCulture);
            }
        }
        
        internal static string ErrorNotSettingRequestBody {
            get {
                return ResourceManager.GetString("ErrorNotSettingRequestBody", resourceCulture);
            }
        }
        
        internal static string ErrorOperation {
            get {
                return ResourceManager.GetString("ErrorOperation", resourceCulture);
            }
        }
        
        internal static string ErrorParameterSetting {
            get {
                return ResourceManager.GetString("ErrorParameterSetting", resourceCulture);
            }
        }
        
        internal static string ErrorReceiveHttpResponse {
            get {
                return ResourceManager.GetString("ErrorReceiveHttpResponse", resourceCulture);
            }
        }
        
        internal static string ExceptionWebApiUnknownError {
            get {
                return ResourceManager.GetString("ExceptionWebApiUnknownError", resourceCulture);
            }
        }
        
        internal static string OperationAddManager {
            get {
                return ResourceManager.GetString("OperationAddManager", resourceCulture);
            }
        }
        
        internal static string OperationCollectAll {
            get {
                return ResourceManager.GetString("OperationCollectAll", resourceCulture);
            }
        }
        
        internal static string OperationCollectManager {
            get {
                return ResourceManager.GetString("OperationCollectManager", resourceCulture);
            }
        }
        
        internal static string OperationCollectSwitch {
            get {
                return ResourceManager.GetString("OperationCollectSwitch", resourceCulture);
            }
        }
        
        internal static string OperationConfigurePFlow {
            get {
                return ResourceManager.GetString("OperationConfigurePFlow", resourceCulture);
            }
        }
        
        internal static string OperationCreateVTN {
            get {
                return ResourceManager.GetString("OperationCreateVTN", resourceCulture);
            }
        }
        
        internal static string OperationModifyManager {
            get {
                return ResourceManager.GetString("OperationModifyManager", resourceCulture);
            }
        }
        
        internal static string OperationRefreshAll {
            get {
                return ResourceManager.GetString("OperationRefreshAll", resourceCulture);
            }
        }
        
        internal static string OperationRemoveManager {
            get {
                return ResourceManager.GetString("OperationRemoveManager", resourceCulture);
            }
        }
        
        internal static string ProcessTime {
            get {
                return ResourceManager.GetString("ProcessTime", resourceCulture);
            }
        }
        
        internal static string ProgressRate {
            get {
                return ResourceManager.GetString("ProgressRate", resourceCulture);
            }
        }
        
        internal static string RequestBody {
            get {
                return ResourceManager.GetString("RequestBody", resourceCulture);
            }
        }
        
        internal static string SendURI {
            get {
                return ResourceManager.GetString("SendURI", resourceCulture);
            }
        }
        
        internal static string TraceDataDeleteDB {
            get {
                return ResourceManager.GetString("TraceDataDeleteDB", resourceCulture);
            }
        }
        
        internal static string TraceDataRegisterDB {
            get {
                return ResourceManager.GetString("TraceDataRegisterDB", resourceCulture);
            }
        }
        
        internal static string TraceDataUpdateDB {
            get {
                return ResourceManager.GetString("TraceDataUpdateDB", resourceCulture);
            }
        }
        
        internal static string TraceEndOperation {
            get {
                return ResourceManager.GetString("TraceEndOperation", resourceCulture);
            }
        }
        
        internal static string TraceReserve {
            get {
                return ResourceManager.GetString("TraceReserve", resourceCulture);
            }
        }
        
        internal static string TraceReserveFailed {
            get {
                return ResourceManager.GetString("TraceReserveFailed", resourceCulture);
            }
        }
        
        internal static string TraceReserveSuccess {
            get {
                return ResourceManager.GetString("TraceReserveSuccess", resourceCulture);
            }
        }
        
        internal static string TraceSkipCreateCmdbData {
            get {
                return ResourceManager.GetString("TraceSkipCreateCmdbData", resourceCulture);
            }
        }
        
        internal static string TraceSkipCreatePfcData {
            get {
                return ResourceManager.GetString("TraceSkipCreatePfcData", resourceCulture);
            }
        }
        
        internal static string TraceSkipDeletePfcData {
            get {
                return ResourceManager.GetString("TraceSkipDeletePfcData", resourceCulture);
            }
        }
        
        internal static string TraceStartOperation {
            get {
                return ResourceManager.GetString("TraceStartOperation", resourceCulture);
            }
        }
        
        internal static string TraceUnreserve {
            get {
                return ResourceManager.GetString("TraceUnreserve", resourceCulture);
            }
        }
        
        internal static string UsualCreateBridge {
            get {
                return ResourceManager.GetString("UsualCreateBridge", resourceCulture);
            }
        }
        
        internal static string UsualCreateBridgeInterface {
            get {
                return ResourceManager.GetString("UsualCreateBridgeInterface", resourceCulture);
            }
        }
        
        internal static string UsualCreateRouter {
            get {
                return ResourceManager.GetString("UsualCreateRouter", resourceCulture);
            }
        }
        
        internal static string UsualCreateRouterInterface {
            get {
                return ResourceManager.GetString("UsualCreateRouterInterface", resourceCulture);
            }
        }
        
        internal static string UsualCreateRouterRouting {
            get {
                return ResourceManager.GetString("UsualCreateRouterRouting", resourceCulture);
            }
        }
        
        internal static string UsualCreateVirtualLink {
            get {
                return ResourceManager.GetString("UsualCreateVirtualLink", resourceCulture);
            }
        }
        
        internal static string UsualCreateVtn {
            get {
                return ResourceManager.GetString("UsualCreateVtn", resourceCulture);
            }
        }
        
        internal static string UsualDeleteBridge {
            get {
                return ResourceManager.GetString("UsualDeleteBridge", resourceCulture);
            }
        }
        
        internal static string UsualDeleteRouter {
            get {
                return ResourceManager.GetString("UsualDeleteRouter", resourceCulture);
            }
        }
        
        internal static string UsualDeleteVtn {
            get {
                return ResourceManager.GetString("UsualDeleteVtn", resourceCulture);
            }
        }
        
        internal static string UsualSetVlan {
            get {
                return ResourceManager.GetString("UsualSetVlan", resourceCulture);
            }
        }
        
        internal static string WarningNotFoundModelFromDatabase {
            get {
                return ResourceManager.GetString("WarningNotFoundModelFromDatabase", resourceCulture);
            }
        }
        
        internal static string WarningSkipRefresh {
            get {
                return ResourceManager.GetString("WarningSkipRefresh", resourceCulture);
            }
        }
    }
}
