namespace ZenvoNor.Provider {
    /// <summary>
    ///  Accesser for resource
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Return the cached ResourceManager instance used by this class.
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
        ///   Return the cached CultureInfo instance used by this class.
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
        
        internal static string Clarix {
            get {
                return ResourceManager.GetString("Clarix", resourceCulture);
            }
        }
        
        internal static string Common {
            get {
                return ResourceManager.GetString("Common", resourceCulture);
            }
        }
        
        internal static string DiskArray {
            get {
                return ResourceManager.GetString("DiskArray", resourceCulture);
            }
        }
        
        internal static string DiskController {
            get {
                return ResourceManager.GetString("DiskController", resourceCulture);
            }
        }
        
        internal static string DiskVolume {
            get {
                return ResourceManager.GetString("DiskVolume", resourceCulture);
            }
        }
        
        internal static string End {
            get {
                return ResourceManager.GetString("End", resourceCulture);
            }
        }
        
        internal static string ErrorAlreadyConnectedDiskVolumeWithAnotherLun {
            get {
                return ResourceManager.GetString("ErrorAlreadyConnectedDiskVolumeWithAnotherLun", resourceCulture);
            }
        }
        
        internal static string ErrorAnalyzeFailed {
            get {
                return ResourceManager.GetString("ErrorAnalyzeFailed", resourceCulture);
            }
        }
        
        internal static string ErrorConfirmTimeout {
            get {
                return ResourceManager.GetString("ErrorConfirmTimeout", resourceCulture);
            }
        }
        
        internal static string ErrorCooperating {
            get {
                return ResourceManager.GetString("ErrorCooperating", resourceCulture);
            }
        }
        
        internal static string ErrorDiskArrayAlreadyExist {
            get {
                return ResourceManager.GetString("ErrorDiskArrayAlreadyExist", resourceCulture);
            }
        }
        
        internal static string ErrorDiskVolumeCreateIsRetryOver {
            get {
                return ResourceManager.GetString("ErrorDiskVolumeCreateIsRetryOver", resourceCulture);
            }
        }
        
        internal static string ErrorDiskVolumeDeleteIsRetryOver {
            get {
                return ResourceManager.GetString("ErrorDiskVolumeDeleteIsRetryOver", resourceCulture);
            }
        }
        
        internal static string ErrorDiskVolumeModifyIsRetryOver {
            get {
                return ResourceManager.GetString("ErrorDiskVolumeModifyIsRetryOver", resourceCulture);
            }
        }
        
        internal static string ErrorFormat {
            get {
                return ResourceManager.GetString("ErrorFormat", resourceCulture);
            }
        }
        
        internal static string ErrorID {
            get {
                return ResourceManager.GetString("ErrorID", resourceCulture);
            }
        }
        
        internal static string ErrorIllegalParameter {
            get {
                return ResourceManager.GetString("ErrorIllegalParameter", resourceCulture);
            }
        }
        
        internal static string ErrorInvalidDiskArray {
            get {
                return ResourceManager.GetString("ErrorInvalidDiskArray", resourceCulture);
            }
        }
        
        internal static string ErrorInvalidSettingDiskVolume {
            get {
                return ResourceManager.GetString("ErrorInvalidSettingDiskVolume", resourceCulture);
            }
        }
        
        internal static string ErroriSMOperationFailed {
            get {
                return ResourceManager.GetString("ErroriSMOperationFailed", resourceCulture);
            }
        }
        

        internal static string ErroriSMOperationFailedTraceEnd {
            get {
                return ResourceManager.GetString("ErroriSMOperationFailedTraceEnd", resourceCulture);
            }
        }
        
        internal static string ErrorLunAlreadyExist {
            get {
                return ResourceManager.GetString("ErrorLunAlreadyExist", resourceCulture);
            }
        }
        
        internal static string ErrorManagerAlreadyExist {
            get {
                return ResourceManager.GetString("ErrorManagerAlreadyExist", resourceCulture);
            }
        }
        
        internal static string ErrorManagerConnectFailed {
            get {
                return ResourceManager.GetString("ErrorManagerConnectFailed", resourceCulture);
            }
        }
        
        internal static string ErrorManagerNotFound {
            get {
                return ResourceManager.GetString("ErrorManagerNotFound", resourceCulture);
            }
        }
        
        internal static string ErrorModifyDiskVolume {
            get {
                return ResourceManager.GetString("ErrorModifyDiskVolume", resourceCulture);
            }
        }
        
        internal static string ErrorNameNotSpecified {
            get {
                return ResourceManager.GetString("ErrorNameNotSpecified", resourceCulture);
            }
        }
        
        internal static string ErrorNavicliOperationFailed {
            get {
                return ResourceManager.GetString("ErrorNavicliOperationFailed", resourceCulture);
            }
        }
        
        internal static string ErrorNavicliOperationFailedTraceEnd {
            get {
                return ResourceManager.GetString("ErrorNavicliOperationFailedTraceEnd", resourceCulture);
            }
        }
        
        internal static string ErrorNotExistDiskArray {
            get {
                return ResourceManager.GetString("ErrorNotExistDiskArray", resourceCulture);
            }
        }
        
        internal static string ErrorNotExistDiskController {
            get {
                return ResourceManager.GetString("ErrorNotExistDiskController", resourceCulture);
            }
        }
        
        internal static string ErrorNotExistDiskVolume {
            get {
                return ResourceManager.GetString("ErrorNotExistDiskVolume", resourceCulture);
            }
        }
        
        internal static string ErrorNotExistDiskVolumeForModify {
            get {
                return ResourceManager.GetString("ErrorNotExistDiskVolumeForModify", resourceCulture);
            }
        }
        
        internal static string ErrorNotExistHBA {
            get {
                return ResourceManager.GetString("ErrorNotExistHBA", resourceCulture);
            }
        }
        
        internal static string ErrorNotExistProfile {
            get {
                return ResourceManager.GetString("ErrorNotExistProfile", resourceCulture);
            }
        }
        
        internal static string ErrorNotExistService {
            get {
                return ResourceManager.GetString("ErrorNotExistService", resourceCulture);
            }
        }
        
        internal static string ErrorNotTargetDiskController {
            get {
                return ResourceManager.GetString("ErrorNotTargetDiskController", resourceCulture);
            }
        }
        
        internal static string ErrorOperationResultNoData {
            get {
                return ResourceManager.GetString("ErrorOperationResultNoData", resourceCulture);
            }
        }
        
        internal static string ErrorOutOfRangeParameter {
            get {
                return ResourceManager.GetString("ErrorOutOfRangeParameter", resourceCulture);
            }
        }
        
        internal static string ErrorRaidTypeNotSetting {
            get {
                return ResourceManager.GetString("ErrorRaidTypeNotSetting", resourceCulture);
            }
        }
        
        internal static string ErrorStorageCollectIsRetryOver {
            get {
                return ResourceManager.GetString("ErrorStorageCollectIsRetryOver", resourceCulture);
            }
        }
        
        internal static string ErrorStorageConnectionIsRetryOver {
            get {
                return ResourceManager.GetString("ErrorStorageConnectionIsRetryOver", resourceCulture);
            }
        }
        
        internal static string ErrorStorageDisconnectionIsRetryOver {
            get {
                return ResourceManager.GetString("ErrorStorageDisconnectionIsRetryOver", resourceCulture);
            }
        }
        
        internal static string ErrorStoragePoolNotExist {
            get {
                return ResourceManager.GetString("ErrorStoragePoolNotExist", resourceCulture);
            }
        }
        
        internal static string ErrorSymcliOperationFailed {
            get {
                return ResourceManager.GetString("ErrorSymcliOperationFailed", resourceCulture);
            }
        }
        
        internal static string ErrorSymcliOperationFailedTraceEnd {
            get {
                return ResourceManager.GetString("ErrorSymcliOperationFailedTraceEnd", resourceCulture);
            }
        }
        
        internal static string ErrorTypeNotSpecified {
            get {
                return ResourceManager.GetString("ErrorTypeNotSpecified", resourceCulture);
            }
        }
        
        internal static string ErrorUrlScheme {
            get {
                return ResourceManager.GetString("ErrorUrlScheme", resourceCulture);
            }
        }
        
        internal static string ErrorWwnnAllreadyExist {
            get {
                return ResourceManager.GetString("ErrorWwnnAllreadyExist", resourceCulture);
            }
        }
        
        internal static string ErrRetryTimeout {
            get {
                return ResourceManager.GetString("ErrRetryTimeout", resourceCulture);
            }
        }

        internal static string HBA {
            get {
                return ResourceManager.GetString("HBA", resourceCulture);
            }
        }
        
        internal static string InformatinFunctionUsesSuspended {
            get {
                return ResourceManager.GetString("InformatinFunctionUsesSuspended", resourceCulture);
            }
        }
        
        internal static string beldeRen {
            get {
                return ResourceManager.GetString("beldeRen", resourceCulture);
            }
        }
        
        internal static string iSMCLI_Common_ExitStatus_131 {
            get {
                return ResourceManager.GetString("iSMCLI_Common_ExitStatus_131", resourceCulture);
            }
        }
        
        internal static string iSMCLI_Common_ExitStatus_132 {
            get {
                return ResourceManager.GetString("iSMCLI_Common_ExitStatus_132", resourceCulture);
            }
        }
        
        internal static string iSMCLI_Common_ExitStatus_153 {
            get {
                return ResourceManager.GetString("iSMCLI_Common_ExitStatus_153", resourceCulture);
            }
        }
        
        internal static string iSMCLI_Common_ExitStatus_160 {
            get {
                return ResourceManager.GetString("iSMCLI_Common_ExitStatus_160", resourceCulture);
            }
        }
        
        internal static string iSMCLI_Common_ExitStatus_161 {
            get {
                return ResourceManager.GetString("iSMCLI_Common_ExitStatus_161", resourceCulture);
            }
        }
        
        internal static string iSMCLI_Error_Analysis {
            get {
                return ResourceManager.GetString("iSMCLI_Error_Analysis", resourceCulture);
            }
        }
        
        internal static string iSMCLI_Error_ExitStatus {
            get {
                return ResourceManager.GetString("iSMCLI_Error_ExitStatus", resourceCulture);
            }
        }
        
        internal static string iSMCLI_Error_Retryover {
            get {
                return ResourceManager.GetString("iSMCLI_Error_Retryover", resourceCulture);
            }
        }
        
        internal static string iSMCLI_Error_SSHClient {
            get {
                return ResourceManager.GetString("iSMCLI_Error_SSHClient", resourceCulture);
            }
        }
        
        internal static string iSMCLI_Error_SSHClient_Authority {
            get {
                return ResourceManager.GetString("iSMCLI_Error_SSHClient_Authority", resourceCulture);
            }
        }
        
        internal static string iSMCLI_Error_SSHClient_Network {
            get {
                return ResourceManager.GetString("iSMCLI_Error_SSHClient_Network", resourceCulture);
            }
        }
        
        internal static string iSMCLI_Error_SSHClient_Other {
            get {
                return ResourceManager.GetString("iSMCLI_Error_SSHClient_Other", resourceCulture);
            }
        }
        
        internal static string iSMCLI_Error_SSHClient_Session {
            get {
                return ResourceManager.GetString("iSMCLI_Error_SSHClient_Session", resourceCulture);
            }
        }
        
        internal static string iSMCLI_iSMioc_ExitStatus_1 {
            get {
                return ResourceManager.GetString("iSMCLI_iSMioc_ExitStatus_1", resourceCulture);
            }
        }
        
        internal static string iSMCLI_iSMioc_ExitStatus_2 {
            get {
                return ResourceManager.GetString("iSMCLI_iSMioc_ExitStatus_2", resourceCulture);
            }
        }
        
        internal static string iSMCLI_iSMioc_ExitStatus_4 {
            get {
                return ResourceManager.GetString("iSMCLI_iSMioc_ExitStatus_4", resourceCulture);
            }
        }
        
        internal static string iSMCLI_iSMioc_ExitStatus_99 {
            get {
                return ResourceManager.GetString("iSMCLI_iSMioc_ExitStatus_99", resourceCulture);
            }
        }
        
        internal static string iSMCLI_iSMview_ExitStatus_1 {
            get {
                return ResourceManager.GetString("iSMCLI_iSMview_ExitStatus_1", resourceCulture);
            }
        }
        
        internal static string iSMSM_ACCNOLICENSE {
            get {
                return ResourceManager.GetString("iSMSM_ACCNOLICENSE", resourceCulture);
            }
        }
        
        internal static string iSMSM_ACMODE_ERR {
            get {
                return ResourceManager.GetString("iSMSM_ACMODE_ERR", resourceCulture);
            }
        }
        
        internal static string iSMSM_ALLOC_FAILED {
            get {
                return ResourceManager.GetString("iSMSM_ALLOC_FAILED", resourceCulture);
            }
        }
        
        internal static string iSMSM_ALMOST {
            get {
                return ResourceManager.GetString("iSMSM_ALMOST", resourceCulture);
            }
        }
        
        internal static string iSMSM_ALREADY {
            get {
                return ResourceManager.GetString("iSMSM_ALREADY", resourceCulture);
            }
        }
        
        internal static string iSMSM_ALREADY_CLOSE {
            get {
                return ResourceManager.GetString("iSMSM_ALREADY_CLOSE", resourceCulture);
            }
        }
        
        internal static string iSMSM_ALREADY_CONNECT {
            get {
                return ResourceManager.GetString("iSMSM_ALREADY_CONNECT", resourceCulture);
            }
        }
        
        internal static string iSMSM_ARG_ERR {
            get {
                return ResourceManager.GetString("iSMSM_ARG_ERR", resourceCulture);
            }
        }
        
        internal static string iSMSM_ARY_LOCK {
            get {
                return ResourceManager.GetString("iSMSM_ARY_LOCK", resourceCulture);
            }
        }
        
        internal static string iSMSM_ASSIGN_LDSET {
            get {
                return ResourceManager.GetString("iSMSM_ASSIGN_LDSET", resourceCulture);
            }
        }
        
        internal static string iSMSM_ASSIGN_PORT {
            get {
                return ResourceManager.GetString("iSMSM_ASSIGN_PORT", resourceCulture);
            }
        }
        
        internal static string iSMSM_CFG_DBLRUN {
            get {
                return ResourceManager.GetString("iSMSM_CFG_DBLRUN", resourceCulture);
            }
        }
        
        internal static string iSMSM_CFG_NOTSTART {
            get {
                return ResourceManager.GetString("iSMSM_CFG_NOTSTART", resourceCulture);
            }
        }
        
        internal static string iSMSM_CFG_RUNNING {
            get {
                return ResourceManager.GetString("iSMSM_CFG_RUNNING", resourceCulture);
            }
        }
        
        internal static string iSMSM_CONTROL_PATH {
            get {
                return ResourceManager.GetString("iSMSM_CONTROL_PATH", resourceCulture);
            }
        }
        
        internal static string iSMSM_CSG_DEFAULT {
            get {
                return ResourceManager.GetString("iSMSM_CSG_DEFAULT", resourceCulture);
            }
        }
        
        internal static string iSMSM_CV_LD {
            get {
                return ResourceManager.GetString("iSMSM_CV_LD", resourceCulture);
            }
        }
        
        internal static string iSMSM_CZ_NOTSTART {
            get {
                return ResourceManager.GetString("iSMSM_CZ_NOTSTART", resourceCulture);
            }
        }
        
        internal static string iSMSM_DSIZE_ERR {
            get {
                return ResourceManager.GetString("iSMSM_DSIZE_ERR", resourceCulture);
            }
        }
        
        internal static string iSMSM_DVR_SETTING {
            get {
                return ResourceManager.GetString("iSMSM_DVR_SETTING", resourceCulture);
            }
        }
        
        internal static string iSMSM_ENTRY_OVER {
            get {
                return ResourceManager.GetString("iSMSM_ENTRY_OVER", resourceCulture);
            }
        }
        
        internal static string iSMSM_ERR_PORT {
            get {
                return ResourceManager.GetString("iSMSM_ERR_PORT", resourceCulture);
            }
        }
        
        internal static string iSMSM_ETC_ERR {
            get {
                return ResourceManager.GetString("iSMSM_ETC_ERR", resourceCulture);
            }
        }
        
        internal static string iSMSM_EXIST {
            get {
                return ResourceManager.GetString("iSMSM_EXIST", resourceCulture);
            }
        }
        
        internal static string iSMSM_FUNCNAV {
            get {
                return ResourceManager.GetString("iSMSM_FUNCNAV", resourceCulture);
            }
        }
        
        internal static string iSMSM_ILLEGAL_CSGCAP {
            get {
                return ResourceManager.GetString("iSMSM_ILLEGAL_CSGCAP", resourceCulture);
            }
        }
        
        internal static string iSMSM_ILLEGAL_CSGID {
            get {
                return ResourceManager.GetString("iSMSM_ILLEGAL_CSGID", resourceCulture);
            }
        }
        
        internal static string iSMSM_INITIALIZATION {
            get {
                return ResourceManager.GetString("iSMSM_INITIALIZATION", resourceCulture);
            }
        }
        
        internal static string iSMSM_INSUFFICIENT {
            get {
                return ResourceManager.GetString("iSMSM_INSUFFICIENT", resourceCulture);
            }
        }
        
        internal static string iSMSM_INTERFACE_ERR {
            get {
                return ResourceManager.GetString("iSMSM_INTERFACE_ERR", resourceCulture);
            }
        }
        
        internal static string iSMSM_INVALID_ARRAY {
            get {
                return ResourceManager.GetString("iSMSM_INVALID_ARRAY", resourceCulture);
            }
        }
        
        internal static string iSMSM_INVALID_VAL {
            get {
                return ResourceManager.GetString("iSMSM_INVALID_VAL", resourceCulture);
            }
        }
        
        internal static string iSMSM_LD_LOCK {
            get {
                return ResourceManager.GetString("iSMSM_LD_LOCK", resourceCulture);
            }
        }
        
        internal static string iSMSM_LD_OVERCAPACITY {
            get {
                return ResourceManager.GetString("iSMSM_LD_OVERCAPACITY", resourceCulture);
            }
        }
        
        internal static string iSMSM_LD_ROTATIONSTOP {
            get {
                return ResourceManager.GetString("iSMSM_LD_ROTATIONSTOP", resourceCulture);
            }
        }
        
        internal static string iSMSM_LDATTRI_FL {
            get {
                return ResourceManager.GetString("iSMSM_LDATTRI_FL", resourceCulture);
            }
        }
        
        internal static string iSMSM_LDSET_FORBIDDEN {
            get {
                return ResourceManager.GetString("iSMSM_LDSET_FORBIDDEN", resourceCulture);
            }
        }
        
        internal static string iSMSM_LDSET_LOCK {
            get {
                return ResourceManager.GetString("iSMSM_LDSET_LOCK", resourceCulture);
            }
        }
        
        internal static string iSMSM_LDSTATE_FL {
            get {
                return ResourceManager.GetString("iSMSM_LDSTATE_FL", resourceCulture);
            }
        }
        
        internal static string iSMSM_LOGOVER_FL {
            get {
                return ResourceManager.GetString("iSMSM_LOGOVER_FL", resourceCulture);
            }
        }
        
        internal static string iSMSM_MAXCAP_OVER {
            get {
                return ResourceManager.GetString("iSMSM_MAXCAP_OVER", resourceCulture);
            }
        }
        
        internal static string iSMSM_MINCAP_OVER {
            get {
                return ResourceManager.GetString("iSMSM_MINCAP_OVER", resourceCulture);
            }
        }
        
        internal static string iSMSM_MISMATCH {
            get {
                return ResourceManager.GetString("iSMSM_MISMATCH", resourceCulture);
            }
        }
        
        internal static string iSMSM_MON_RECOVERY {
            get {
                return ResourceManager.GetString("iSMSM_MON_RECOVERY", resourceCulture);
            }
        }
        
        internal static string iSMSM_MON_STARTRUN {
            get {
                return ResourceManager.GetString("iSMSM_MON_STARTRUN", resourceCulture);
            }
        }
        
        internal static string iSMSM_MON_STOPRUN {
            get {
                return ResourceManager.GetString("iSMSM_MON_STOPRUN", resourceCulture);
            }
        }
        
        internal static string iSMSM_MULTI_RANK {
            get {
                return ResourceManager.GetString("iSMSM_MULTI_RANK", resourceCulture);
            }
        }
        
        internal static string iSMSM_NOCHANGE {
            get {
                return ResourceManager.GetString("iSMSM_NOCHANGE", resourceCulture);
            }
        }
        
        internal static string iSMSM_NOENTRY {
            get {
                return ResourceManager.GetString("iSMSM_NOENTRY", resourceCulture);
            }
        }
        
        internal static string iSMSM_NOLICENSE {
            get {
                return ResourceManager.GetString("iSMSM_NOLICENSE", resourceCulture);
            }
        }
        
        internal static string iSMSM_NOSUPPORT_COMMAND {
            get {
                return ResourceManager.GetString("iSMSM_NOSUPPORT_COMMAND", resourceCulture);
            }
        }
        
        internal static string iSMSM_NOT_SUPPORT {
            get {
                return ResourceManager.GetString("iSMSM_NOT_SUPPORT", resourceCulture);
            }
        }
        
        internal static string iSMSM_NOTLOGGING {
            get {
                return ResourceManager.GetString("iSMSM_NOTLOGGING", resourceCulture);
            }
        }
        
        internal static string iSMSM_NOTREADY {
            get {
                return ResourceManager.GetString("iSMSM_NOTREADY", resourceCulture);
            }
        }
        
        internal static string iSMSM_NOTRUNNING {
            get {
                return ResourceManager.GetString("iSMSM_NOTRUNNING", resourceCulture);
            }
        }
        
        internal static string iSMSM_OPTIMIZATION {
            get {
                return ResourceManager.GetString("iSMSM_OPTIMIZATION", resourceCulture);
            }
        }
        
        internal static string iSMSM_PAIRST_FL {
            get {
                return ResourceManager.GetString("iSMSM_PAIRST_FL", resourceCulture);
            }
        }
        
        internal static string iSMSM_PASSWORD_ERR {
            get {
                return ResourceManager.GetString("iSMSM_PASSWORD_ERR", resourceCulture);
            }
        }
        
        internal static string iSMSM_PDType_00 {
            get {
                return ResourceManager.GetString("iSMSM_PDType_00", resourceCulture);
            }
        }
        
        internal static string iSMSM_PDType_01 {
            get {
                return ResourceManager.GetString("iSMSM_PDType_01", resourceCulture);
            }
        }
        
        internal static string iSMSM_PDType_02 {
            get {
                return ResourceManager.GetString("iSMSM_PDType_02", resourceCulture);
            }
        }
        
        internal static string iSMSM_PDType_03 {
            get {
                return ResourceManager.GetString("iSMSM_PDType_03", resourceCulture);
            }
        }
        
        internal static string iSMSM_PDType_04 {
            get {
                return ResourceManager.GetString("iSMSM_PDType_04", resourceCulture);
            }
        }
        
        internal static string iSMSM_PDType_12 {
            get {
                return ResourceManager.GetString("iSMSM_PDType_12", resourceCulture);
            }
        }
        
        internal static string iSMSM_PDType_22 {
            get {
                return ResourceManager.GetString("iSMSM_PDType_22", resourceCulture);
            }
        }
        
        internal static string iSMSM_PDType_23 {
            get {
                return ResourceManager.GetString("iSMSM_PDType_23", resourceCulture);
            }
        }
        
        internal static string iSMSM_PDType_32 {
            get {
                return ResourceManager.GetString("iSMSM_PDType_32", resourceCulture);
            }
        }
        
        internal static string iSMSM_PDType_40 {
            get {
                return ResourceManager.GetString("iSMSM_PDType_40", resourceCulture);
            }
        }
        
        internal static string iSMSM_PDType_42 {
            get {
                return ResourceManager.GetString("iSMSM_PDType_42", resourceCulture);
            }
        }
        
        internal static string iSMSM_PDType_52 {
            get {
                return ResourceManager.GetString("iSMSM_PDType_52", resourceCulture);
            }
        }
        
        internal static string iSMSM_PDType_62 {
            get {
                return ResourceManager.GetString("iSMSM_PDType_62", resourceCulture);
            }
        }
        
        internal static string iSMSM_PDType_72 {
            get {
                return ResourceManager.GetString("iSMSM_PDType_72", resourceCulture);
            }
        }
        
        internal static string iSMSM_PDType_80 {
            get {
                return ResourceManager.GetString("iSMSM_PDType_80", resourceCulture);
            }
        }
        
        internal static string iSMSM_PORT_FORBIDDEN {
            get {
                return ResourceManager.GetString("iSMSM_PORT_FORBIDDEN", resourceCulture);
            }
        }
        
        internal static string iSMSM_PORT_LOCK {
            get {
                return ResourceManager.GetString("iSMSM_PORT_LOCK", resourceCulture);
            }
        }
        
        internal static string iSMSM_PRESERVE_GROUP {
            get {
                return ResourceManager.GetString("iSMSM_PRESERVE_GROUP", resourceCulture);
            }
        }
        
        internal static string iSMSM_PRTCTST_FL {
            get {
                return ResourceManager.GetString("iSMSM_PRTCTST_FL", resourceCulture);
            }
        }
        
        internal static string iSMSM_QUICKFORMAT_LD {
            get {
                return ResourceManager.GetString("iSMSM_QUICKFORMAT_LD", resourceCulture);
            }
        }
        
        internal static string iSMSM_RaidType_01 {
            get {
                return ResourceManager.GetString("iSMSM_RaidType_01", resourceCulture);
            }
        }
        
        internal static string iSMSM_RaidType_02 {
            get {
                return ResourceManager.GetString("iSMSM_RaidType_02", resourceCulture);
            }
        }
        
        internal static string iSMSM_RaidType_04 {
            get {
                return ResourceManager.GetString("iSMSM_RaidType_04", resourceCulture);
            }
        }
        
        internal static string iSMSM_RaidType_21 {
            get {
                return ResourceManager.GetString("iSMSM_RaidType_21", resourceCulture);
            }
        }
        
        internal static string iSMSM_RaidType_22 {
            get {
                return ResourceManager.GetString("iSMSM_RaidType_22", resourceCulture);
            }
        }
        
        internal static string iSMSM_RaidType_24 {
            get {
                return ResourceManager.GetString("iSMSM_RaidType_24", resourceCulture);
            }
        }
        
        internal static string iSMSM_RaidType_40 {
            get {
                return ResourceManager.GetString("iSMSM_RaidType_40", resourceCulture);
            }
        }
        
        internal static string iSMSM_RaidType_41 {
            get {
                return ResourceManager.GetString("iSMSM_RaidType_41", resourceCulture);
            }
        }
        
        internal static string iSMSM_RaidType_44 {
            get {
                return ResourceManager.GetString("iSMSM_RaidType_44", resourceCulture);
            }
        }
        
        internal static string iSMSM_RaidType_80 {
            get {
                return ResourceManager.GetString("iSMSM_RaidType_80", resourceCulture);
            }
        }
        
        internal static string iSMSM_RaidType_82 {
            get {
                return ResourceManager.GetString("iSMSM_RaidType_82", resourceCulture);
            }
        }
        
        internal static string iSMSM_RaidType_84 {
            get {
                return ResourceManager.GetString("iSMSM_RaidType_84", resourceCulture);
            }
        }
        
        internal static string iSMSM_RaidType_C4 {
            get {
                return ResourceManager.GetString("iSMSM_RaidType_C4", resourceCulture);
            }
        }
        
        internal static string iSMSM_REPLICATION {
            get {
                return ResourceManager.GetString("iSMSM_REPLICATION", resourceCulture);
            }
        }
        
        internal static string iSMSM_RESERVE_SETTING {
            get {
                return ResourceManager.GetString("iSMSM_RESERVE_SETTING", resourceCulture);
            }
        }
        
        internal static string iSMSM_RESIDENT_CACHE {
            get {
                return ResourceManager.GetString("iSMSM_RESIDENT_CACHE", resourceCulture);
            }
        }
        
        internal static string iSMSM_RPL_SETTING {
            get {
                return ResourceManager.GetString("iSMSM_RPL_SETTING", resourceCulture);
            }
        }
        
        internal static string iSMSM_RUNNING {
            get {
                return ResourceManager.GetString("iSMSM_RUNNING", resourceCulture);
            }
        }
        
        internal static string iSMSM_SHUTDOWN {
            get {
                return ResourceManager.GetString("iSMSM_SHUTDOWN", resourceCulture);
            }
        }
        
        internal static string iSMSM_SNAPSHOT_SETTING {
            get {
                return ResourceManager.GetString("iSMSM_SNAPSHOT_SETTING", resourceCulture);
            }
        }
        
        internal static string iSMSM_SOCK_ERR {
            get {
                return ResourceManager.GetString("iSMSM_SOCK_ERR", resourceCulture);
            }
        }
        
        internal static string iSMSM_STARTUP_WAIT {
            get {
                return ResourceManager.GetString("iSMSM_STARTUP_WAIT", resourceCulture);
            }
        }
        
        internal static string iSMSM_SVR_ETC_ERR {
            get {
                return ResourceManager.GetString("iSMSM_SVR_ETC_ERR", resourceCulture);
            }
        }
        
        internal static string iSMSM_SVR_NOTREADY {
            get {
                return ResourceManager.GetString("iSMSM_SVR_NOTREADY", resourceCulture);
            }
        }
        
        internal static string iSMSM_SYS_ERR {
            get {
                return ResourceManager.GetString("iSMSM_SYS_ERR", resourceCulture);
            }
        }
        
        internal static string iSMSM_SYV_ERR {
            get {
                return ResourceManager.GetString("iSMSM_SYV_ERR", resourceCulture);
            }
        }
        
        internal static string iSMSM_TBL_NOENTRY {
            get {
                return ResourceManager.GetString("iSMSM_TBL_NOENTRY", resourceCulture);
            }
        }
        
        internal static string iSMSM_TBL_NOTREADY {
            get {
                return ResourceManager.GetString("iSMSM_TBL_NOTREADY", resourceCulture);
            }
        }
        
        internal static string iSMSM_TBL_UPDATE {
            get {
                return ResourceManager.GetString("iSMSM_TBL_UPDATE", resourceCulture);
            }
        }
        
        internal static string iSMSM_TIMEOUT {
            get {
                return ResourceManager.GetString("iSMSM_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string iSMSM_TRV_ERR {
            get {
                return ResourceManager.GetString("iSMSM_TRV_ERR", resourceCulture);
            }
        }
        
        internal static string iSMSM_USERNAME_ERR {
            get {
                return ResourceManager.GetString("iSMSM_USERNAME_ERR", resourceCulture);
            }
        }
        
        internal static string iSMSM_VSPAR_ERR {
            get {
                return ResourceManager.GetString("iSMSM_VSPAR_ERR", resourceCulture);
            }
        }
        
        internal static string iSMSM_VSPAR_FORBIDDEN {
            get {
                return ResourceManager.GetString("iSMSM_VSPAR_FORBIDDEN", resourceCulture);
            }
        }
        
        internal static string iSMSM_WARNING {
            get {
                return ResourceManager.GetString("iSMSM_WARNING", resourceCulture);
            }
        }
        
        internal static string IsNotConnectedIB {
            get {
                return ResourceManager.GetString("IsNotConnectedIB", resourceCulture);
            }
        }
        
        internal static string naviseccli {
            get {
                return ResourceManager.GetString("naviseccli", resourceCulture);
            }
        }
        
        internal static string NetAppStorage {
            get {
                return ResourceManager.GetString("NetAppStorage", resourceCulture);
            }
        }
        
        internal static string ONTAPI_AuthError {
            get {
                return ResourceManager.GetString("ONTAPI_AuthError", resourceCulture);
            }
        }
        
        internal static string ONTAPI_ConnectError {
            get {
                return ResourceManager.GetString("ONTAPI_ConnectError", resourceCulture);
            }
        }
        
        internal static string ONTAPI_DeleteDefaultExportsError {
            get {
                return ResourceManager.GetString("ONTAPI_DeleteDefaultExportsError", resourceCulture);
            }
        }
        
        internal static string ONTAPI_EEXPORTSINCOMPATIBLE {
            get {
                return ResourceManager.GetString("ONTAPI_EEXPORTSINCOMPATIBLE", resourceCulture);
            }
        }
        
        internal static string ONTAPI_EINTERFACENOTFOUND {
            get {
                return ResourceManager.GetString("ONTAPI_EINTERFACENOTFOUND", resourceCulture);
            }
        }
        
        internal static string ONTAPI_EINTERNALERROR {
            get {
                return ResourceManager.GetString("ONTAPI_EINTERNALERROR", resourceCulture);
            }
        }
        
        internal static string ONTAPI_EINVALIDINPUTERROR {
            get {
                return ResourceManager.GetString("ONTAPI_EINVALIDINPUTERROR", resourceCulture);
            }
        }
        
        internal static string ONTAPI_ELOWMEMORY {
            get {
                return ResourceManager.GetString("ONTAPI_ELOWMEMORY", resourceCulture);
            }
        }
        
        internal static string ONTAPI_ENOPARTNERIFC {
            get {
                return ResourceManager.GetString("ONTAPI_ENOPARTNERIFC", resourceCulture);
            }
        }
        
        internal static string ONTAPI_EONTAPI_ENOSPC {
            get {
                return ResourceManager.GetString("ONTAPI_EONTAPI_ENOSPC", resourceCulture);
            }
        }
        
        internal static string ONTAPI_ESERVICENOTLICENSED {
            get {
                return ResourceManager.GetString("ONTAPI_ESERVICENOTLICENSED", resourceCulture);
            }
        }
        
        internal static string ONTAPI_EVOLUME_HAS_VFILER_STORAGE {
            get {
                return ResourceManager.GetString("ONTAPI_EVOLUME_HAS_VFILER_STORAGE", resourceCulture);
            }
        }
        
        internal static string ONTAPI_EVOLUMECIFSTERMINATE {
            get {
                return ResourceManager.GetString("ONTAPI_EVOLUMECIFSTERMINATE", resourceCulture);
            }
        }
        
        internal static string ONTAPI_EVOLUMECREATING {
            get {
                return ResourceManager.GetString("ONTAPI_EVOLUMECREATING", resourceCulture);
            }
        }
        
        internal static string ONTAPI_EVOLUMEDISKDUP {
            get {
                return ResourceManager.GetString("ONTAPI_EVOLUMEDISKDUP", resourceCulture);
            }
        }
        
        internal static string ONTAPI_EVOLUMEDISKSIZEINVALID {
            get {
                return ResourceManager.GetString("ONTAPI_EVOLUMEDISKSIZEINVALID", resourceCulture);
            }
        }
        
        internal static string ONTAPI_EVOLUMEDOESNOTEXIST {
            get {
                return ResourceManager.GetString("ONTAPI_EVOLUMEDOESNOTEXIST", resourceCulture);
            }
        }
        
        internal static string ONTAPI_EVOLUMELANGUAGEINVALID {
            get {
                return ResourceManager.GetString("ONTAPI_EVOLUMELANGUAGEINVALID", resourceCulture);
            }
        }
        
        internal static string ONTAPI_EVOLUMENAMEINVALID {
            get {
                return ResourceManager.GetString("ONTAPI_EVOLUMENAMEINVALID", resourceCulture);
            }
        }
        
        internal static string ONTAPI_EVOLUMENOTONLINE {
            get {
                return ResourceManager.GetString("ONTAPI_EVOLUMENOTONLINE", resourceCulture);
            }
        }
        
        internal static string ONTAPI_EVOLUMEPLEXINVALID {
            get {
                return ResourceManager.GetString("ONTAPI_EVOLUMEPLEXINVALID", resourceCulture);
            }
        }
        
        internal static string ONTAPI_EVOLUMERGSIZEINVALID {
            get {
                return ResourceManager.GetString("ONTAPI_EVOLUMERGSIZEINVALID", resourceCulture);
            }
        }
        
        internal static string ONTAPI_OTHER {
            get {
                return ResourceManager.GetString("ONTAPI_OTHER", resourceCulture);
            }
        }
        
        internal static string ONTAPI_SetSnapshotReserveSpaceError {
            get {
                return ResourceManager.GetString("ONTAPI_SetSnapshotReserveSpaceError", resourceCulture);
            }
        }
        
        internal static string SMIS_AuthError {
            get {
                return ResourceManager.GetString("SMIS_AuthError", resourceCulture);
            }
        }
        
        internal static string SMIS_CommunicationError {
            get {
                return ResourceManager.GetString("SMIS_CommunicationError", resourceCulture);
            }
        }
        
        internal static string SMIS_OperationError {
            get {
                return ResourceManager.GetString("SMIS_OperationError", resourceCulture);
            }
        }
        
        internal static string SMIS_UnknownError {
            get {
                return ResourceManager.GetString("SMIS_UnknownError", resourceCulture);
            }
        }
        
        internal static string SmisStorage {
            get {
                return ResourceManager.GetString("SmisStorage", resourceCulture);
            }
        }
        
        internal static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        internal static string Symmetrix {
            get {
                return ResourceManager.GetString("Symmetrix", resourceCulture);
            }
        }
        
        internal static string TraceAddDevicePort {
            get {
                return ResourceManager.GetString("TraceAddDevicePort", resourceCulture);
            }
        }
        
        internal static string TraceAddDiskArray {
            get {
                return ResourceManager.GetString("TraceAddDiskArray", resourceCulture);
            }
        }
        
        internal static string TraceAddDiskController {
            get {
                return ResourceManager.GetString("TraceAddDiskController", resourceCulture);
            }
        }
        
        internal static string TraceAddDiskVolume {
            get {
                return ResourceManager.GetString("TraceAddDiskVolume", resourceCulture);
            }
        }
        
        internal static string TraceAddHba {
            get {
                return ResourceManager.GetString("TraceAddHba", resourceCulture);
            }
        }
        
        internal static string TraceAddManager {
            get {
                return ResourceManager.GetString("TraceAddManager", resourceCulture);
            }
        }
        
        internal static string TraceAddStorage {
            get {
                return ResourceManager.GetString("TraceAddStorage", resourceCulture);
            }
        }
        
        internal static string TraceAlreadyConnectedDiskVolume {
            get {
                return ResourceManager.GetString("TraceAlreadyConnectedDiskVolume", resourceCulture);
            }
        }
        
        internal static string TraceAlreadyConnectedHBA {
            get {
                return ResourceManager.GetString("TraceAlreadyConnectedHBA", resourceCulture);
            }
        }
        
        internal static string TraceAlreadyDeletedDiskVolume {
            get {
                return ResourceManager.GetString("TraceAlreadyDeletedDiskVolume", resourceCulture);
            }
        }
        
        internal static string TraceAlreadyDisconnectedDiskVolume {
            get {
                return ResourceManager.GetString("TraceAlreadyDisconnectedDiskVolume", resourceCulture);
            }
        }
        
        internal static string TraceAlreadyDisconnectedHBA {
            get {
                return ResourceManager.GetString("TraceAlreadyDisconnectedHBA", resourceCulture);
            }
        }
        
        internal static string TraceBindDiskVolume {
            get {
                return ResourceManager.GetString("TraceBindDiskVolume", resourceCulture);
            }
        }
        
        internal static string TraceBoundDiskVolumeNotFound {
            get {
                return ResourceManager.GetString("TraceBoundDiskVolumeNotFound", resourceCulture);
            }
        }
        
        internal static string TraceCancelState {
            get {
                return ResourceManager.GetString("TraceCancelState", resourceCulture);
            }
        }
        
        internal static string TraceChangeDeletePendingDiskVolume {
            get {
                return ResourceManager.GetString("TraceChangeDeletePendingDiskVolume", resourceCulture);
            }
        }
        
        internal static string TraceChangeDeletePendingHba {
            get {
                return ResourceManager.GetString("TraceChangeDeletePendingHba", resourceCulture);
            }
        }
        
        internal static string TraceChangeFailovermode {
            get {
                return ResourceManager.GetString("TraceChangeFailovermode", resourceCulture);
            }
        }
        
        internal static string TraceChangeManagedDiskVolume {
            get {
                return ResourceManager.GetString("TraceChangeManagedDiskVolume", resourceCulture);
            }
        }
        
        internal static string TraceChangeManagedHba {
            get {
                return ResourceManager.GetString("TraceChangeManagedHba", resourceCulture);
            }
        }
        
        internal static string TraceCollectAll {
            get {
                return ResourceManager.GetString("TraceCollectAll", resourceCulture);
            }
        }
        
        internal static string TraceCollectManager {
            get {
                return ResourceManager.GetString("TraceCollectManager", resourceCulture);
            }
        }
        
        internal static string TraceCollectStorage {
            get {
                return ResourceManager.GetString("TraceCollectStorage", resourceCulture);
            }
        }
        
        internal static string TraceConfigureStorage {
            get {
                return ResourceManager.GetString("TraceConfigureStorage", resourceCulture);
            }
        }
        
        internal static string TraceConnectedDiskVolume {
            get {
                return ResourceManager.GetString("TraceConnectedDiskVolume", resourceCulture);
            }
        }
        
        internal static string TraceConnectedDiskVolumeWithLun {
            get {
                return ResourceManager.GetString("TraceConnectedDiskVolumeWithLun", resourceCulture);
            }
        }
        
        internal static string TraceConnectedHBA {
            get {
                return ResourceManager.GetString("TraceConnectedHBA", resourceCulture);
            }
        }
        
        internal static string TraceCreateHba {
            get {
                return ResourceManager.GetString("TraceCreateHba", resourceCulture);
            }
        }
        
        internal static string TraceDecidedDefaultDiskType {
            get {
                return ResourceManager.GetString("TraceDecidedDefaultDiskType", resourceCulture);
            }
        }
        
        internal static string TraceDeletedDevicePort {
            get {
                return ResourceManager.GetString("TraceDeletedDevicePort", resourceCulture);
            }
        }
        
        internal static string TraceDeletedDiskArray {
            get {
                return ResourceManager.GetString("TraceDeletedDiskArray", resourceCulture);
            }
        }
        
        internal static string TraceDeletedDiskController {
            get {
                return ResourceManager.GetString("TraceDeletedDiskController", resourceCulture);
            }
        }
        
        internal static string TraceDeletedDiskControllerSkip {
            get {
                return ResourceManager.GetString("TraceDeletedDiskControllerSkip", resourceCulture);
            }
        }
        
        internal static string TraceDeletedDiskVolumeInDiskArray {
            get {
                return ResourceManager.GetString("TraceDeletedDiskVolumeInDiskArray", resourceCulture);
            }
        }
        
        internal static string TraceDeletedDiskVolumeInDiskController {
            get {
                return ResourceManager.GetString("TraceDeletedDiskVolumeInDiskController", resourceCulture);
            }
        }
        
        internal static string TraceDeletedHBA {
            get {
                return ResourceManager.GetString("TraceDeletedHBA", resourceCulture);
            }
        }
        
        internal static string TraceDeletedHBASkip {
            get {
                return ResourceManager.GetString("TraceDeletedHBASkip", resourceCulture);
            }
        }
        
        internal static string TraceDeletePending {
            get {
                return ResourceManager.GetString("TraceDeletePending", resourceCulture);
            }
        }
        
        internal static string TraceDeletePendingDiskVolume {
            get {
                return ResourceManager.GetString("TraceDeletePendingDiskVolume", resourceCulture);
            }
        }
        
        internal static string TraceDeletePendingHba {
            get {
                return ResourceManager.GetString("TraceDeletePendingHba", resourceCulture);
            }
        }
        
        internal static string TraceDisconnectedDiskVolume {
            get {
                return ResourceManager.GetString("TraceDisconnectedDiskVolume", resourceCulture);
            }
        }
        
        internal static string TraceDisconnectedHBA {
            get {
                return ResourceManager.GetString("TraceDisconnectedHBA", resourceCulture);
            }
        }
        
        internal static string TraceDiskArrayIsProcessing {
            get {
                return ResourceManager.GetString("TraceDiskArrayIsProcessing", resourceCulture);
            }
        }
        
        internal static string TraceDiskVolumeBound {
            get {
                return ResourceManager.GetString("TraceDiskVolumeBound", resourceCulture);
            }
        }
        
        internal static string TraceDiskVolumeForModify {
            get {
                return ResourceManager.GetString("TraceDiskVolumeForModify", resourceCulture);
            }
        }
        
        internal static string TraceDiskVolumeForModifyWithoutName {
            get {
                return ResourceManager.GetString("TraceDiskVolumeForModifyWithoutName", resourceCulture);
            }
        }
        
        internal static string TraceDiskVolumeModified {
            get {
                return ResourceManager.GetString("TraceDiskVolumeModified", resourceCulture);
            }
        }
        
        internal static string TraceDiskVolumeModifiedName {
            get {
                return ResourceManager.GetString("TraceDiskVolumeModifiedName", resourceCulture);
            }
        }
        
        internal static string TraceDiskVolumeUnbound {
            get {
                return ResourceManager.GetString("TraceDiskVolumeUnbound", resourceCulture);
            }
        }
        
        internal static string TraceDuplicateConnectedDiskVolume {
            get {
                return ResourceManager.GetString("TraceDuplicateConnectedDiskVolume", resourceCulture);
            }
        }
        
        internal static string TraceDuplicateConnectedHardwareID {
            get {
                return ResourceManager.GetString("TraceDuplicateConnectedHardwareID", resourceCulture);
            }
        }
        
        internal static string TraceDuplicateDisconnectedDiskVolume {
            get {
                return ResourceManager.GetString("TraceDuplicateDisconnectedDiskVolume", resourceCulture);
            }
        }
        
        internal static string TraceDuplicateDisconnectedHardwareID {
            get {
                return ResourceManager.GetString("TraceDuplicateDisconnectedHardwareID", resourceCulture);
            }
        }
        
        internal static string TraceExecuteCmd {
            get {
                return ResourceManager.GetString("TraceExecuteCmd", resourceCulture);
            }
        }
        
        internal static string TraceGetDiskVolume {
            get {
                return ResourceManager.GetString("TraceGetDiskVolume", resourceCulture);
            }
        }
        
        internal static string TraceGetFormatTime {
            get {
                return ResourceManager.GetString("TraceGetFormatTime", resourceCulture);
            }
        }
        
        internal static string TraceGetStoragePool {
            get {
                return ResourceManager.GetString("TraceGetStoragePool", resourceCulture);
            }
        }
        
        internal static string TraceInvalidDiskArray {
            get {
                return ResourceManager.GetString("TraceInvalidDiskArray", resourceCulture);
            }
        }
        
        internal static string TraceBELDERENLockGet {
            get {
                return ResourceManager.GetString("TraceBELDERENLockGet", resourceCulture);
            }
        }
        
        internal static string TraceBELDERENLockRelease {
            get {
                return ResourceManager.GetString("TraceBELDERENLockRelease", resourceCulture);
            }
        }
        
        internal static string TraceIsNot {
            get {
                return ResourceManager.GetString("TraceIsNot", resourceCulture);
            }
        }
        
        internal static string TraceModifyDiskArray {
            get {
                return ResourceManager.GetString("TraceModifyDiskArray", resourceCulture);
            }
        }
        
        internal static string TraceModifyDiskVolume {
            get {
                return ResourceManager.GetString("TraceModifyDiskVolume", resourceCulture);
            }
        }
        
        internal static string TraceModifyManager {
            get {
                return ResourceManager.GetString("TraceModifyManager", resourceCulture);
            }
        }
        
        internal static string TraceNotConnectWithDiskArray {
            get {
                return ResourceManager.GetString("TraceNotConnectWithDiskArray", resourceCulture);
            }
        }
        
        internal static string TraceNotConnectWithDiskController {
            get {
                return ResourceManager.GetString("TraceNotConnectWithDiskController", resourceCulture);
            }
        }
        
        internal static string TraceNotDisconnectWithDiskArray {
            get {
                return ResourceManager.GetString("TraceNotDisconnectWithDiskArray", resourceCulture);
            }
        }
        
        internal static string TraceNotDisconnectWithDiskController {
            get {
                return ResourceManager.GetString("TraceNotDisconnectWithDiskController", resourceCulture);
            }
        }
        
        internal static string TraceNotDiskVolumeRelevantOfHBA {
            get {
                return ResourceManager.GetString("TraceNotDiskVolumeRelevantOfHBA", resourceCulture);
            }
        }
        
        internal static string TraceNotManagementArray {
            get {
                return ResourceManager.GetString("TraceNotManagementArray", resourceCulture);
            }
        }
        
        internal static string TraceNotManagementObject {
            get {
                return ResourceManager.GetString("TraceNotManagementObject", resourceCulture);
            }
        }
        
        internal static string TraceNotResponseElement {
            get {
                return ResourceManager.GetString("TraceNotResponseElement", resourceCulture);
            }
        }
        
        internal static string TraceOperationCanceled {
            get {
                return ResourceManager.GetString("TraceOperationCanceled", resourceCulture);
            }
        }
        
        internal static string TraceOSTypeIsUnknown {
            get {
                return ResourceManager.GetString("TraceOSTypeIsUnknown", resourceCulture);
            }
        }
        
        internal static string TraceRefreshAll {
            get {
                return ResourceManager.GetString("TraceRefreshAll", resourceCulture);
            }
        }
        
        internal static string TraceRefreshHardware {
            get {
                return ResourceManager.GetString("TraceRefreshHardware", resourceCulture);
            }
        }
        
        internal static string TraceRelateHBA {
            get {
                return ResourceManager.GetString("TraceRelateHBA", resourceCulture);
            }
        }
        
        internal static string TraceReleaseHba {
            get {
                return ResourceManager.GetString("TraceReleaseHba", resourceCulture);
            }
        }
        
        internal static string TraceRemoveDiskArray {
            get {
                return ResourceManager.GetString("TraceRemoveDiskArray", resourceCulture);
            }
        }
        
        internal static string TraceRemoveDiskVolume {
            get {
                return ResourceManager.GetString("TraceRemoveDiskVolume", resourceCulture);
            }
        }
        
        internal static string TraceRemoveHba {
            get {
                return ResourceManager.GetString("TraceRemoveHba", resourceCulture);
            }
        }
        
        internal static string TraceRemoveManager {
            get {
                return ResourceManager.GetString("TraceRemoveManager", resourceCulture);
            }
        }
        
        internal static string TraceRemoveRelateHBA {
            get {
                return ResourceManager.GetString("TraceRemoveRelateHBA", resourceCulture);
            }
        }
        
        internal static string TraceRemoveStorage {
            get {
                return ResourceManager.GetString("TraceRemoveStorage", resourceCulture);
            }
        }
        
        internal static string TraceSetHba {
            get {
                return ResourceManager.GetString("TraceSetHba", resourceCulture);
            }
        }
        
        internal static string TraceSetIOPSToDiskVolume {
            get {
                return ResourceManager.GetString("TraceSetIOPSToDiskVolume", resourceCulture);
            }
        }
        
        internal static string TraceSetIOPSToStoragePool {
            get {
                return ResourceManager.GetString("TraceSetIOPSToStoragePool", resourceCulture);
            }
        }
        
        internal static string TraceUnbindDiskVolume {
            get {
                return ResourceManager.GetString("TraceUnbindDiskVolume", resourceCulture);
            }
        }
        
        internal static string TraceUnconfirmedHBA {
            get {
                return ResourceManager.GetString("TraceUnconfirmedHBA", resourceCulture);
            }
        }
        
        internal static string TraceUpdateLun {
            get {
                return ResourceManager.GetString("TraceUpdateLun", resourceCulture);
            }
        }
        
        internal static string TraceUseFoundDiskController {
            get {
                return ResourceManager.GetString("TraceUseFoundDiskController", resourceCulture);
            }
        }
        
        internal static string WarningChangePlatformID {
            get {
                return ResourceManager.GetString("WarningChangePlatformID", resourceCulture);
            }
        }
        
        internal static string WarningConfirmTimeoutAccessControl {
            get {
                return ResourceManager.GetString("WarningConfirmTimeoutAccessControl", resourceCulture);
            }
        }
        
        internal static string WarningConfirmTimeoutModifyDiskVolume {
            get {
                return ResourceManager.GetString("WarningConfirmTimeoutModifyDiskVolume", resourceCulture);
            }
        }
        
        internal static string WarningConfirmTimeoutUnbindDiskVolume {
            get {
                return ResourceManager.GetString("WarningConfirmTimeoutUnbindDiskVolume", resourceCulture);
            }
        }
        
        internal static string WarningDuplicateLogicalDiskRelation {
            get {
                return ResourceManager.GetString("WarningDuplicateLogicalDiskRelation", resourceCulture);
            }
        }
        
        internal static string WarningFunctionLicenseInvalid {
            get {
                return ResourceManager.GetString("WarningFunctionLicenseInvalid", resourceCulture);
            }
        }
        
        internal static string WarningFunctioNotSupported {
            get {
                return ResourceManager.GetString("WarningFunctioNotSupported", resourceCulture);
            }
        }
        
        internal static string WarningIOPSNotAvailable {
            get {
                return ResourceManager.GetString("WarningIOPSNotAvailable", resourceCulture);
            }
        }
        
        internal static string WarningIOPSSettingFailure {
            get {
                return ResourceManager.GetString("WarningIOPSSettingFailure", resourceCulture);
            }
        }
        
        internal static string WarningRegistryOperation {
            get {
                return ResourceManager.GetString("WarningRegistryOperation", resourceCulture);
            }
        }
        
        internal static string WarningRegistryOperationContinuation {
            get {
                return ResourceManager.GetString("WarningRegistryOperationContinuation", resourceCulture);
            }
        }

	internal static string WarningRegistryOperationInvalidValue {
            get {
                return ResourceManager.GetString("WarningRegistryOperationInvalidValue", resourceCulture);
            }
        }
        
        internal static string WarningRegistryOperationNoKey {
            get {
                return ResourceManager.GetString("WarningRegistryOperationNoKey", resourceCulture);
            }
        }
        
        internal static string WarningRegistryOperationNoValue {
            get {
                return ResourceManager.GetString("WarningRegistryOperationNoValue", resourceCulture);
            }
        }
        
        internal static string WarningUnabletoAccessControl {
            get {
                return ResourceManager.GetString("WarningUnabletoAccessControl", resourceCulture);
            }
        }
    }
}
