namespace ZenvoNor.Provider.VCNSProvider {
    using System;


    /// <summary>
    ///   強力に型指定されたリソース クラス。ローカライズされた文字列などを検索するためのものです。
    /// </summary>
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
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.Provider.VCNSProvider.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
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
        ///   パラメータ {0} with argument &apos;{1}&apos; value is invalid. を検索します。
        /// </summary>
        internal static string ErrorArgumentException {
            get {
                return ResourceManager.GetString("ErrorArgumentException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Detected connection address modification for device. Delete data if exists on database. を検索します。
        /// </summary>
        internal static string ErrorChangedVCenter {
            get {
                return ResourceManager.GetString("ErrorChangedVCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Connection subsystem error has occurred.(An error has occurred, but detail cannot be acquired.) を検索します。
        /// </summary>
        internal static string ErrorConnectionSubsystem {
            get {
                return ResourceManager.GetString("ErrorConnectionSubsystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A double type was entered for the int value. を検索します。
        /// </summary>
        internal static string ErrorDoubleData {
            get {
                return ResourceManager.GetString("ErrorDoubleData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Could not resolve the host name. を検索します。
        /// </summary>
        internal static string ErrorHostName {
            get {
                return ResourceManager.GetString("ErrorHostName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Calling invalid Api was attempted. To call Api, it is necessary to carry out to Initialize. を検索します。
        /// </summary>
        internal static string ErrorHttpRequest_InvalidOperationException {
            get {
                return ResourceManager.GetString("ErrorHttpRequest_InvalidOperationException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Performed processing that Http connection was unsupported.Please Initialize again. を検索します。
        /// </summary>
        internal static string ErrorHttpRequest_NotSupportedException {
            get {
                return ResourceManager.GetString("ErrorHttpRequest_NotSupportedException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Attempted an invalid process because the instance is disposed.Please carry out to Initialize. を検索します。
        /// </summary>
        internal static string ErrorHttpRequest_ObjectDisposedException {
            get {
                return ResourceManager.GetString("ErrorHttpRequest_ObjectDisposedException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Http processing error has occurred but Exception type is not classified. を検索します。
        /// </summary>
        internal static string ErrorHttpRequest_UnknownException {
            get {
                return ResourceManager.GetString("ErrorHttpRequest_UnknownException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   To Connection to server error has occurred ,The server exception is included in the response. を検索します。
        /// </summary>
        internal static string ErrorHttpRequest_WebException {
            get {
                return ResourceManager.GetString("ErrorHttpRequest_WebException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Not enough information to form  Uri. を検索します。
        /// </summary>
        internal static string ErrorIllegalUri {
            get {
                return ResourceManager.GetString("ErrorIllegalUri", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Fail to load XML data. を検索します。
        /// </summary>
        internal static string ErrorLoadXml {
            get {
                return ResourceManager.GetString("ErrorLoadXml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to resolve the name. Confirm the DNS server, the name of the object and whether it exists. を検索します。
        /// </summary>
        internal static string ErrorNameResolution {
            get {
                return ResourceManager.GetString("ErrorNameResolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed in Vcenter connection. を検索します。
        /// </summary>
        internal static string ErrorNotConnectVCenter {
            get {
                return ResourceManager.GetString("ErrorNotConnectVCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   parameter: {0} was not found. It is assumed that an incorrect process or Vcenter was deleted from the outside. を検索します。
        /// </summary>
        internal static string ErrorNotFoundParameter {
            get {
                return ResourceManager.GetString("ErrorNotFoundParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   management information about Vcenter does not have. を検索します。
        /// </summary>
        internal static string ErrorNotFoundVCenter {
            get {
                return ResourceManager.GetString("ErrorNotFoundVCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ContentType is specified, but there is no RequestBody. を検索します。
        /// </summary>
        internal static string ErrorNotSettingRequestBody {
            get {
                return ResourceManager.GetString("ErrorNotSettingRequestBody", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The connected VCenter does not provide a vShield or NSX Manager. を検索します。
        /// </summary>
        internal static string ErrorNotSupportVCNS {
            get {
                return ResourceManager.GetString("ErrorNotSupportVCNS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   An error has occurred during {0}　operation. The potential reason is: {1}, {2} is the cause of the error. を検索します。
        /// </summary>
        internal static string ErrorOperation {
            get {
                return ResourceManager.GetString("ErrorOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   parameterSetting error. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ErrorParameterSetting {
            get {
                return ResourceManager.GetString("ErrorParameterSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   An error which is not classified occurred in receiving http response. を検索します。
        /// </summary>
        internal static string ErrorReceiveHttpResponse {
            get {
                return ResourceManager.GetString("ErrorReceiveHttpResponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Unknown Exception occurred. を検索します。
        /// </summary>
        internal static string ExceptionWebApiUnknownError {
            get {
                return ResourceManager.GetString("ExceptionWebApiUnknownError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   AddManager を検索します。
        /// </summary>
        internal static string OperationAddManager {
            get {
                return ResourceManager.GetString("OperationAddManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Collect All を検索します。
        /// </summary>
        internal static string OperationCollectAll {
            get {
                return ResourceManager.GetString("OperationCollectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CollectManager を検索します。
        /// </summary>
        internal static string OperationCollectManager {
            get {
                return ResourceManager.GetString("OperationCollectManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CollectSwitch を検索します。
        /// </summary>
        internal static string OperationCollectSwitch {
            get {
                return ResourceManager.GetString("OperationCollectSwitch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ConfigureVxlan を検索します。
        /// </summary>
        internal static string OperationConfigureVxlan {
            get {
                return ResourceManager.GetString("OperationConfigureVxlan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ModifyManager を検索します。
        /// </summary>
        internal static string OperationModifyManager {
            get {
                return ResourceManager.GetString("OperationModifyManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Refresh All を検索します。
        /// </summary>
        internal static string OperationRefreshAll {
            get {
                return ResourceManager.GetString("OperationRefreshAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RemoveManager を検索します。
        /// </summary>
        internal static string OperationRemoveManager {
            get {
                return ResourceManager.GetString("OperationRemoveManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Processing time を検索します。
        /// </summary>
        internal static string ProcessTime {
            get {
                return ResourceManager.GetString("ProcessTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Progress rate を検索します。
        /// </summary>
        internal static string ProgressRate {
            get {
                return ResourceManager.GetString("ProgressRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Outputs Response of VShieldEdge or NSX-EdgeGateway 
        ///    を検索します。
        /// </summary>
        internal static string RequestBody {
            get {
                return ResourceManager.GetString("RequestBody", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Send URI を検索します。
        /// </summary>
        internal static string SendURI {
            get {
                return ResourceManager.GetString("SendURI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TRACE DataCollect error message {0} を検索します。
        /// </summary>
        internal static string TraceDataCollect {
            get {
                return ResourceManager.GetString("TraceDataCollect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TRACE NSXDatabase　Delete error message {0} を検索します。
        /// </summary>
        internal static string TraceDataDeleteDB {
            get {
                return ResourceManager.GetString("TraceDataDeleteDB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TRACE NSXDatabase　Register error message {0} を検索します。
        /// </summary>
        internal static string TraceDataRegisterDB {
            get {
                return ResourceManager.GetString("TraceDataRegisterDB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TRACE NSXDatabase　Updata error message {0} を検索します。
        /// </summary>
        internal static string TraceDataUpdateDB {
            get {
                return ResourceManager.GetString("TraceDataUpdateDB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   END {0} を検索します。
        /// </summary>
        internal static string TraceEndOperation {
            get {
                return ResourceManager.GetString("TraceEndOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TRACE reserve exceed allowable range.
        ///    を検索します。
        /// </summary>
        internal static string TraceReserve {
            get {
                return ResourceManager.GetString("TraceReserve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TRACE reserve ID failed. error message {0} を検索します。
        /// </summary>
        internal static string TraceReserveFailed {
            get {
                return ResourceManager.GetString("TraceReserveFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TRACE reserve ID success. message {0} を検索します。
        /// </summary>
        internal static string TraceReserveSuccess {
            get {
                return ResourceManager.GetString("TraceReserveSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TRACE CMDB data create skipped.　For update by HousingNumber. を検索します。
        /// </summary>
        internal static string TraceSkipCreateCmdbData {
            get {
                return ResourceManager.GetString("TraceSkipCreateCmdbData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TRACE NSX data create skipped.　For update by HousingNumber. を検索します。
        /// </summary>
        internal static string TraceSkipCreateVcnsData {
            get {
                return ResourceManager.GetString("TraceSkipCreateVcnsData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BEGIN {0} を検索します。
        /// </summary>
        internal static string TraceStartOperation {
            get {
                return ResourceManager.GetString("TraceStartOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TRACE unreserve exceed allowable range.
        ///    を検索します。
        /// </summary>
        internal static string TraceUnreserve {
            get {
                return ResourceManager.GetString("TraceUnreserve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vxlanを作成しようとしました。 を検索します。
        /// </summary>
        internal static string UsualCreateVxlan {
            get {
                return ResourceManager.GetString("UsualCreateVxlan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vxlanを削除しようとしました。 を検索します。
        /// </summary>
        internal static string UsualDeleteVxlan {
            get {
                return ResourceManager.GetString("UsualDeleteVxlan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The information about connected vCNS such as IP address cannot be specified, as the model information in registered managers is not already collected. To specify the information about vCNS, please collect the information about the managers in this operation. Or please register after the information about managers is collected, or edit the managers after the information about managers is collected. を検索します。
        /// </summary>
        internal static string WarningNotFoundModelFromDatabase {
            get {
                return ResourceManager.GetString("WarningNotFoundModelFromDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Data on  PortGroup does not exists.It is not possible to connect Vxlan to it. を検索します。
        /// </summary>
        internal static string WarningNotFoundPortGroup {
            get {
                return ResourceManager.GetString("WarningNotFoundPortGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   This operation isntance is not referring fluctuation processing of Vxlan to VcenterServer,it is skipped. を検索します。
        /// </summary>
        internal static string WarningSkipRefresh {
            get {
                return ResourceManager.GetString("WarningSkipRefresh", resourceCulture);
            }
        }
    }
}
