namespace ZenvoNor.Provider {
    /// <summary>
    ///   指定された型の、ローカライズされた文字列などを検索する、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
#if DUPLICATE_RESOURCES_050 // duplicate of 050_ZenvoNorProvider/src/Resources.Designer.cs
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
#endif
    internal partial class Resources {
#if DUPLICATE_RESOURCES_050 // duplicate of 050_ZenvoNorProvider/src/Resources.Designer.cs
        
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.Provider.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   このリソース型を使用して、すべての資源検索に関して現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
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
#if DUPLICATE_RESOURCES_050 // duplicate of 050_ZenvoNorProvider/src/Resources.Designer.cs
        internal static string End {
            get {
                return ResourceManager.GetString("End", resourceCulture);
            }
        }
#endif
        
        internal static string ErrorApplyTagTypeSetting {
            get {
                return ResourceManager.GetString("ErrorApplyTagTypeSetting", resourceCulture);
            }
        }
        
        internal static string ErrorApplyVlanDouble {
            get {
                return ResourceManager.GetString("ErrorApplyVlanDouble", resourceCulture);
            }
        }
        
        internal static string ErrorArgumentNull {
            get {
                return ResourceManager.GetString("ErrorArgumentNull", resourceCulture);
            }
        }
        
        internal static string ErrorCommand {
            get {
                return ResourceManager.GetString("ErrorCommand", resourceCulture);
            }
        }
        
        internal static string ErrorConvertToNumber {
            get {
                return ResourceManager.GetString("ErrorConvertToNumber", resourceCulture);
            }
        }
        
        internal static string ErrorCreateTagTypeSetting {
            get {
                return ResourceManager.GetString("ErrorCreateTagTypeSetting", resourceCulture);
            }
        }
        
        internal static string ErrorDeleteTagTypeSetting {
            get {
                return ResourceManager.GetString("ErrorDeleteTagTypeSetting", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerCommand {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerCommand", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerConnectDevice {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerConnectDevice", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerDifferentRsIp {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerDifferentRsIp", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerDifferentRsName {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerDifferentRsName", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerDifferentRsWeight {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerDifferentRsWeight", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerDifferentVsCookie {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerDifferentVsCookie", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerDifferentVsIp {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerDifferentVsIp", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerDifferentVsLoadBalancing {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerDifferentVsLoadBalancing", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerDifferentVsName {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerDifferentVsName", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerDifferentVsProtocol {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerDifferentVsProtocol", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerDifferentVsSession {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerDifferentVsSession", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerDoubleRsIp {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerDoubleRsIp", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerDoubleVsRs {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerDoubleVsRs", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerInternally {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerInternally", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerNetworkAddress {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerNetworkAddress", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerNetworkMask {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerNetworkMask", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerRsName {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerRsName", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerRsNameLen {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerRsNameLen", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerRsPort {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerRsPort", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerRsWeight {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerRsWeight", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerStatus {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerStatus", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerTroubleDevice {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerTroubleDevice", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerTroubleManager {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerTroubleManager", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerVsCookie {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerVsCookie", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerVsCookieLen {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerVsCookieLen", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerVsIpAddress {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerVsIpAddress", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerVsName {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerVsName", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerVsNameLen {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerVsNameLen", resourceCulture);
            }
        }
        
        internal static string ErrorLoadBalancerVsPort {
            get {
                return ResourceManager.GetString("ErrorLoadBalancerVsPort", resourceCulture);
            }
        }
        
        internal static string ErrorManagerConnect {
            get {
                return ResourceManager.GetString("ErrorManagerConnect", resourceCulture);
            }
        }
        
        internal static string ErrorManagerDouble {
            get {
                return ResourceManager.GetString("ErrorManagerDouble", resourceCulture);
            }
        }
        
        internal static string ErrorManagerHostOrIp {
            get {
                return ResourceManager.GetString("ErrorManagerHostOrIp", resourceCulture);
            }
        }
        
        internal static string ErrorManagerInternally {
            get {
                return ResourceManager.GetString("ErrorManagerInternally", resourceCulture);
            }
        }
        
        internal static string ErrorManagerIp {
            get {
                return ResourceManager.GetString("ErrorManagerIp", resourceCulture);
            }
        }
        
        internal static string ErrorManagerPort {
            get {
                return ResourceManager.GetString("ErrorManagerPort", resourceCulture);
            }
        }
        
        internal static string ErrorManagerTrouble {
            get {
                return ResourceManager.GetString("ErrorManagerTrouble", resourceCulture);
            }
        }
        
        internal static string ErrorManagerUserPassword {
            get {
                return ResourceManager.GetString("ErrorManagerUserPassword", resourceCulture);
            }
        }
        
        internal static string ErrorManagerVersion {
            get {
                return ResourceManager.GetString("ErrorManagerVersion", resourceCulture);
            }
        }
        
        internal static string ErrorNetvisorPro {
            get {
                return ResourceManager.GetString("ErrorNetvisorPro", resourceCulture);
            }
        }
        
        internal static string ErrorNotFoundServerDefinition {
            get {
                return ResourceManager.GetString("ErrorNotFoundServerDefinition", resourceCulture);
            }
        }
        
        internal static string ErrorNotReserve {
            get {
                return ResourceManager.GetString("ErrorNotReserve", resourceCulture);
            }
        }
        
        internal static string ErrorNotReserveOwner {
            get {
                return ResourceManager.GetString("ErrorNotReserveOwner", resourceCulture);
            }
        }
        
        internal static string ErrorNull {
            get {
                return ResourceManager.GetString("ErrorNull", resourceCulture);
            }
        }
        
        internal static string ErrorProfile {
            get {
                return ResourceManager.GetString("ErrorProfile", resourceCulture);
            }
        }
        
        internal static string ErrorSaveConfig {
            get {
                return ResourceManager.GetString("ErrorSaveConfig", resourceCulture);
            }
        }
        
        internal static string ErrorSubsystem {
            get {
                return ResourceManager.GetString("ErrorSubsystem", resourceCulture);
            }
        }
        
        internal static string ErrorSwitchBlade {
            get {
                return ResourceManager.GetString("ErrorSwitchBlade", resourceCulture);
            }
        }
        
        internal static string ErrorSwitchBladeDisconnect {
            get {
                return ResourceManager.GetString("ErrorSwitchBladeDisconnect", resourceCulture);
            }
        }
        
        internal static string ErrorSwitchBladeLogOn {
            get {
                return ResourceManager.GetString("ErrorSwitchBladeLogOn", resourceCulture);
            }
        }
        
        internal static string ErrorTargetDeletePending {
            get {
                return ResourceManager.GetString("ErrorTargetDeletePending", resourceCulture);
            }
        }
        
        internal static string ErrorVlanCommand {
            get {
                return ResourceManager.GetString("ErrorVlanCommand", resourceCulture);
            }
        }
        
        internal static string ErrorVlanConnectDevice {
            get {
                return ResourceManager.GetString("ErrorVlanConnectDevice", resourceCulture);
            }
        }
        
        internal static string ErrorVlanDelete {
            get {
                return ResourceManager.GetString("ErrorVlanDelete", resourceCulture);
            }
        }
        
        internal static string ErrorVlanId {
            get {
                return ResourceManager.GetString("ErrorVlanId", resourceCulture);
            }
        }
        
        internal static string ErrorVlanIdDouble {
            get {
                return ResourceManager.GetString("ErrorVlanIdDouble", resourceCulture);
            }
        }
        
        internal static string ErrorVlanInternally {
            get {
                return ResourceManager.GetString("ErrorVlanInternally", resourceCulture);
            }
        }
        
        internal static string ErrorVlanName {
            get {
                return ResourceManager.GetString("ErrorVlanName", resourceCulture);
            }
        }
        
        internal static string ErrorVlanNameDouble {
            get {
                return ResourceManager.GetString("ErrorVlanNameDouble", resourceCulture);
            }
        }
        
        internal static string ErrorVlanNameLen {
            get {
                return ResourceManager.GetString("ErrorVlanNameLen", resourceCulture);
            }
        }
        
        internal static string ErrorVlanPort {
            get {
                return ResourceManager.GetString("ErrorVlanPort", resourceCulture);
            }
        }
        
        internal static string ErrorVlanStatus {
            get {
                return ResourceManager.GetString("ErrorVlanStatus", resourceCulture);
            }
        }
        
        internal static string ErrorVlanTagPort {
            get {
                return ResourceManager.GetString("ErrorVlanTagPort", resourceCulture);
            }
        }
        
        internal static string ErrorVlanTroubleDevice {
            get {
                return ResourceManager.GetString("ErrorVlanTroubleDevice", resourceCulture);
            }
        }
        
        internal static string ErrorVlanTroubleManager {
            get {
                return ResourceManager.GetString("ErrorVlanTroubleManager", resourceCulture);
            }
        }
        
        internal static string ErrorVlanType {
            get {
                return ResourceManager.GetString("ErrorVlanType", resourceCulture);
            }
        }
        
        internal static string ErrorWbem {
            get {
                return ResourceManager.GetString("ErrorWbem", resourceCulture);
            }
        }
        
        internal static string ErrorWbemMessage {
            get {
                return ResourceManager.GetString("ErrorWbemMessage", resourceCulture);
            }
        }
        
        internal static string LoadBalancer {
            get {
                return ResourceManager.GetString("LoadBalancer", resourceCulture);
            }
        }
        
        internal static string LoadBalancing {
            get {
                return ResourceManager.GetString("LoadBalancing", resourceCulture);
            }
        }
        
        internal static string NetvisorPro_AbbreviationName {
            get {
                return ResourceManager.GetString("NetvisorPro_AbbreviationName", resourceCulture);
            }
        }
        
        internal static string NetvisorProMinimumVersion {
            get {
                return ResourceManager.GetString("NetvisorProMinimumVersion", resourceCulture);
            }
        }
        
        internal static string NetvisorProOEMProductName {
            get {
                return ResourceManager.GetString("NetvisorProOEMProductName", resourceCulture);
            }
        }
        
        internal static string NetvisorProProductName {
            get {
                return ResourceManager.GetString("NetvisorProProductName", resourceCulture);
            }
        }
        
        internal static string NetvisorProV_AbbreviationName {
            get {
                return ResourceManager.GetString("NetvisorProV_AbbreviationName", resourceCulture);
            }
        }
        
        internal static string NetvisorProVMinimumVersion {
            get {
                return ResourceManager.GetString("NetvisorProVMinimumVersion", resourceCulture);
            }
        }
        
        internal static string NetvisorProVProductName {
            get {
                return ResourceManager.GetString("NetvisorProVProductName", resourceCulture);
            }
        }
        
        internal static string ProgressPercentage {
            get {
                return ResourceManager.GetString("ProgressPercentage", resourceCulture);
            }
        }
        
        internal static string RetryCanceling {
            get {
                return ResourceManager.GetString("RetryCanceling", resourceCulture);
            }
        }
        
        internal static string SkipCancelVlanBind {
            get {
                return ResourceManager.GetString("SkipCancelVlanBind", resourceCulture);
            }
        }
        
        internal static string SkipCancelVsRsBind {
            get {
                return ResourceManager.GetString("SkipCancelVsRsBind", resourceCulture);
            }
        }
        
        internal static string SkipCreateVlanBind {
            get {
                return ResourceManager.GetString("SkipCreateVlanBind", resourceCulture);
            }
        }
        
        internal static string SkipCreateVsRsBind {
            get {
                return ResourceManager.GetString("SkipCreateVsRsBind", resourceCulture);
            }
        }
        
        internal static string SkipDeleteVlanBind {
            get {
                return ResourceManager.GetString("SkipDeleteVlanBind", resourceCulture);
            }
        }
        
        internal static string SkipDeleteVsRsBind {
            get {
                return ResourceManager.GetString("SkipDeleteVsRsBind", resourceCulture);
            }
        }
        
#if DUPLICATE_RESOURCES_050 // duplicate of 050_ZenvoNorProvider/src/Resources.Designer.cs
        internal static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
#endif
        
        internal static string Switch {
            get {
                return ResourceManager.GetString("Switch", resourceCulture);
            }
        }
        
        internal static string SwitchBlade {
            get {
                return ResourceManager.GetString("SwitchBlade", resourceCulture);
            }
        }
        
#if DUPLICATE_RESOURCES_050 // duplicate of 050_ZenvoNorProvider/src/Resources.Designer.cs
        internal static string TraceAddManager {
            get {
                return ResourceManager.GetString("TraceAddManager", resourceCulture);
            }
        }
#endif
        
#if DUPLICATE_RESOURCES_050 // duplicate of 050_ZenvoNorProvider/src/Resources.Designer.cs
        internal static string TraceCollectAll {
            get {
                return ResourceManager.GetString("TraceCollectAll", resourceCulture);
            }
        }
#endif
        
        internal static string TraceCollectLoadBalancer {
            get {
                return ResourceManager.GetString("TraceCollectLoadBalancer", resourceCulture);
            }
        }
        
        internal static string TraceCollectMachineRelations {
            get {
                return ResourceManager.GetString("TraceCollectMachineRelations", resourceCulture);
            }
        }
        
#if DUPLICATE_RESOURCES_050 // duplicate of 050_ZenvoNorProvider/src/Resources.Designer.cs
        internal static string TraceCollectManager {
            get {
                return ResourceManager.GetString("TraceCollectManager", resourceCulture);
            }
        }
#endif
        
        internal static string TraceCollectSwitch {
            get {
                return ResourceManager.GetString("TraceCollectSwitch", resourceCulture);
            }
        }
        
        internal static string TraceCreateBind {
            get {
                return ResourceManager.GetString("TraceCreateBind", resourceCulture);
            }
        }
        
        internal static string TraceCreateVlan {
            get {
                return ResourceManager.GetString("TraceCreateVlan", resourceCulture);
            }
        }
        
        internal static string TraceCreateVlanBind {
            get {
                return ResourceManager.GetString("TraceCreateVlanBind", resourceCulture);
            }
        }
        
        internal static string TraceCreateVsRsBind {
            get {
                return ResourceManager.GetString("TraceCreateVsRsBind", resourceCulture);
            }
        }
        
        internal static string TraceDeleteManyVlanBinds {
            get {
                return ResourceManager.GetString("TraceDeleteManyVlanBinds", resourceCulture);
            }
        }
        
        internal static string TraceDeleteVlan {
            get {
                return ResourceManager.GetString("TraceDeleteVlan", resourceCulture);
            }
        }
        
        internal static string TraceDeleteVlanBind {
            get {
                return ResourceManager.GetString("TraceDeleteVlanBind", resourceCulture);
            }
        }
        
        internal static string TraceDeleteVsRsBind {
            get {
                return ResourceManager.GetString("TraceDeleteVsRsBind", resourceCulture);
            }
        }
        
        internal static string TraceLoadBalancerDoubleRsIpPort {
            get {
                return ResourceManager.GetString("TraceLoadBalancerDoubleRsIpPort", resourceCulture);
            }
        }
        
#if DUPLICATE_RESOURCES_050 // duplicate of 050_ZenvoNorProvider/src/Resources.Designer.cs
        internal static string TraceModifyManager {
            get {
                return ResourceManager.GetString("TraceModifyManager", resourceCulture);
            }
        }
#endif
        
        internal static string TraceProcessTime {
            get {
                return ResourceManager.GetString("TraceProcessTime", resourceCulture);
            }
        }
        
#if DUPLICATE_RESOURCES_050 // duplicate of 050_ZenvoNorProvider/src/Resources.Designer.cs
        internal static string TraceRefreshAll {
            get {
                return ResourceManager.GetString("TraceRefreshAll", resourceCulture);
            }
        }
#endif
        
#if DUPLICATE_RESOURCES_050 // duplicate of 050_ZenvoNorProvider/src/Resources.Designer.cs
        internal static string TraceRefreshHardware {
            get {
                return ResourceManager.GetString("TraceRefreshHardware", resourceCulture);
            }
        }
#endif
        
#if DUPLICATE_RESOURCES_050 // duplicate of 050_ZenvoNorProvider/src/Resources.Designer.cs
        internal static string TraceRemoveManager {
            get {
                return ResourceManager.GetString("TraceRemoveManager", resourceCulture);
            }
        }
#endif
        
        internal static string TraceReserve {
            get {
                return ResourceManager.GetString("TraceReserve", resourceCulture);
            }
        }
        
        internal static string TraceReserveSuccess {
            get {
                return ResourceManager.GetString("TraceReserveSuccess", resourceCulture);
            }
        }
        
        internal static string TraceUnreserve {
            get {
                return ResourceManager.GetString("TraceUnreserve", resourceCulture);
            }
        }
        
        internal static string UsualCreateVlan {
            get {
                return ResourceManager.GetString("UsualCreateVlan", resourceCulture);
            }
        }
        
        internal static string UsualCreateVlanBind {
            get {
                return ResourceManager.GetString("UsualCreateVlanBind", resourceCulture);
            }
        }
        
        internal static string UsualCreateVsRsBind {
            get {
                return ResourceManager.GetString("UsualCreateVsRsBind", resourceCulture);
            }
        }
        
        internal static string UsualDeleteManyVlanBinds {
            get {
                return ResourceManager.GetString("UsualDeleteManyVlanBinds", resourceCulture);
            }
        }
        
        internal static string UsualDeleteVlan {
            get {
                return ResourceManager.GetString("UsualDeleteVlan", resourceCulture);
            }
        }
        
        internal static string UsualDeleteVlanBind {
            get {
                return ResourceManager.GetString("UsualDeleteVlanBind", resourceCulture);
            }
        }
        
        internal static string UsualDeleteVsRsBind {
            get {
                return ResourceManager.GetString("UsualDeleteVsRsBind", resourceCulture);
            }
        }
        
        internal static string UsualDosentBindExist {
            get {
                return ResourceManager.GetString("UsualDosentBindExist", resourceCulture);
            }
        }
        
        internal static string UsualDosentExist {
            get {
                return ResourceManager.GetString("UsualDosentExist", resourceCulture);
            }
        }
        
        internal static string VLAN {
            get {
                return ResourceManager.GetString("VLAN", resourceCulture);
            }
        }
        
        internal static string VlanVersion {
            get {
                return ResourceManager.GetString("VlanVersion", resourceCulture);
            }
        }
        
        internal static string WarningApplyVlanBind {
            get {
                return ResourceManager.GetString("WarningApplyVlanBind", resourceCulture);
            }
        }
        
        internal static string WarningApplyVsRsBind {
            get {
                return ResourceManager.GetString("WarningApplyVsRsBind", resourceCulture);
            }
        }
        
        internal static string WarningCancelVlanBind {
            get {
                return ResourceManager.GetString("WarningCancelVlanBind", resourceCulture);
            }
        }
        
        internal static string WarningCancelVsRsBind {
            get {
                return ResourceManager.GetString("WarningCancelVsRsBind", resourceCulture);
            }
        }
        
        internal static string WarningCollect {
            get {
                return ResourceManager.GetString("WarningCollect", resourceCulture);
            }
        }
        
        internal static string WarningLoadBalancerGroup {
            get {
                return ResourceManager.GetString("WarningLoadBalancerGroup", resourceCulture);
            }
        }
        
        internal static string WarningManagerRemove {
            get {
                return ResourceManager.GetString("WarningManagerRemove", resourceCulture);
            }
        }
        
        internal static string WarningNotReserve {
            get {
                return ResourceManager.GetString("WarningNotReserve", resourceCulture);
            }
        }
        
        internal static string WarningTagTypeSetting {
            get {
                return ResourceManager.GetString("WarningTagTypeSetting", resourceCulture);
            }
        }
        
        internal static string WarningTargetDeletePending {
            get {
                return ResourceManager.GetString("WarningTargetDeletePending", resourceCulture);
            }
        }
        
        internal static string WarningVlanDelete {
            get {
                return ResourceManager.GetString("WarningVlanDelete", resourceCulture);
            }
        }
    }
}
