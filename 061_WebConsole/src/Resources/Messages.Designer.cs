namespace Resources {
    /// <summary>
    ///   クラスは、ローカライズされた文字列を検索するための、厳密に型指定されたリソース クラスなどです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが
    // ResGen または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class Messages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Messages() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Resources.Messages", typeof(Messages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての
        ///   リソース ルックアップの現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ActiveTargetNumber {
            get {
                return ResourceManager.GetString("ActiveTargetNumber", resourceCulture);
            }
        }
        
        public static string AddDriver {
            get {
                return ResourceManager.GetString("AddDriver", resourceCulture);
            }
        }
        
        public static string Button_Add {
            get {
                return ResourceManager.GetString("Button_Add", resourceCulture);
            }
        }
        
        public static string Button_Apply {
            get {
                return ResourceManager.GetString("Button_Apply", resourceCulture);
            }
        }
        
        public static string Button_Back {
            get {
                return ResourceManager.GetString("Button_Back", resourceCulture);
            }
        }
        
        public static string Button_Cancel {
            get {
                return ResourceManager.GetString("Button_Cancel", resourceCulture);
            }
        }
        
        public static string Button_ClearSelLog {
            get {
                return ResourceManager.GetString("Button_ClearSelLog", resourceCulture);
            }
        }
        
        public static string Button_Close {
            get {
                return ResourceManager.GetString("Button_Close", resourceCulture);
            }
        }
        
        public static string Button_Collect {
            get {
                return ResourceManager.GetString("Button_Collect", resourceCulture);
            }
        }
        
        public static string Button_Copy {
            get {
                return ResourceManager.GetString("Button_Copy", resourceCulture);
            }
        }
        
        public static string Button_Delete {
            get {
                return ResourceManager.GetString("Button_Delete", resourceCulture);
            }
        }
        
        public static string Button_DeleteHost {
            get {
                return ResourceManager.GetString("Button_DeleteHost", resourceCulture);
            }
        }
        
        public static string Button_DeleteImage {
            get {
                return ResourceManager.GetString("Button_DeleteImage", resourceCulture);
            }
        }
        
        public static string Button_Download {
            get {
                return ResourceManager.GetString("Button_Download", resourceCulture);
            }
        }
        
        public static string Button_Edit {
            get {
                return ResourceManager.GetString("Button_Edit", resourceCulture);
            }
        }
        
        public static string Button_EditPrivilege {
            get {
                return ResourceManager.GetString("Button_EditPrivilege", resourceCulture);
            }
        }
        
        public static string Button_Login {
            get {
                return ResourceManager.GetString("Button_Login", resourceCulture);
            }
        }
        
        public static string Button_Next {
            get {
                return ResourceManager.GetString("Button_Next", resourceCulture);
            }
        }
        
        public static string Button_OK {
            get {
                return ResourceManager.GetString("Button_OK", resourceCulture);
            }
        }
        
        public static string Button_Preview {
            get {
                return ResourceManager.GetString("Button_Preview", resourceCulture);
            }
        }
        
        public static string Button_RegisterDefaultImage {
            get {
                return ResourceManager.GetString("Button_RegisterDefaultImage", resourceCulture);
            }
        }
        
        public static string Button_Release {
            get {
                return ResourceManager.GetString("Button_Release", resourceCulture);
            }
        }
        
        public static string Button_Remove {
            get {
                return ResourceManager.GetString("Button_Remove", resourceCulture);
            }
        }
        
        public static string Button_RePreview {
            get {
                return ResourceManager.GetString("Button_RePreview", resourceCulture);
            }
        }
        
        public static string Button_SmartSearch {
            get {
                return ResourceManager.GetString("Button_SmartSearch", resourceCulture);
            }
        }
        
        public static string Button_Update {
            get {
                return ResourceManager.GetString("Button_Update", resourceCulture);
            }
        }
        
        public static string Connection {
            get {
                return ResourceManager.GetString("Connection", resourceCulture);
            }
        }
        
        public static string driver_delete {
            get {
                return ResourceManager.GetString("driver_delete", resourceCulture);
            }
        }
        
        public static string Erro_NnFindGroup {
            get {
                return ResourceManager.GetString("Erro_NnFindGroup", resourceCulture);
            }
        }
        
        public static string ErrorMachineStatus_OneParameter {
            get {
                return ResourceManager.GetString("ErrorMachineStatus_OneParameter", resourceCulture);
            }
        }
        
        public static string ErrorMachineStatus_TwoParameter {
            get {
                return ResourceManager.GetString("ErrorMachineStatus_TwoParameter", resourceCulture);
            }
        }
        
        public static string ExpandText_AddStorage {
            get {
                return ResourceManager.GetString("ExpandText_AddStorage", resourceCulture);
            }
        }
        
        public static string ExpandText_Resource_Pool_List {
            get {
                return ResourceManager.GetString("ExpandText_Resource_Pool_List", resourceCulture);
            }
        }
        
        public static string Hint_BusNumber {
            get {
                return ResourceManager.GetString("Hint_BusNumber", resourceCulture);
            }
        }
        
        public static string Hint_DiskMode {
            get {
                return ResourceManager.GetString("Hint_DiskMode", resourceCulture);
            }
        }
        
        public static string Hint_DiskSizeForVMImport {
            get {
                return ResourceManager.GetString("Hint_DiskSizeForVMImport", resourceCulture);
            }
        }
        
        public static string Hint_Memory_HyperV {
            get {
                return ResourceManager.GetString("Hint_Memory_HyperV", resourceCulture);
            }
        }
        
        public static string Hint_Memory_VMware {
            get {
                return ResourceManager.GetString("Hint_Memory_VMware", resourceCulture);
            }
        }
        
        public static string Hint_MonitorObject_AccountSetting {
            get {
                return ResourceManager.GetString("Hint_MonitorObject_AccountSetting", resourceCulture);
            }
        }
        
        public static string Hint_MonitorObject_Setting {
            get {
                return ResourceManager.GetString("Hint_MonitorObject_Setting", resourceCulture);
            }
        }
        
        public static string Hint_ProfileName {
            get {
                return ResourceManager.GetString("Hint_ProfileName", resourceCulture);
            }
        }
        
        public static string Hint_ProfileSetting {
            get {
                return ResourceManager.GetString("Hint_ProfileSetting", resourceCulture);
            }
        }
        
        public static string Hint_ProfileSetting_CPUUnlimited {
            get {
                return ResourceManager.GetString("Hint_ProfileSetting_CPUUnlimited", resourceCulture);
            }
        }
        
        public static string Hint_ProfileSetting_Value {
            get {
                return ResourceManager.GetString("Hint_ProfileSetting_Value", resourceCulture);
            }
        }
        
        public static string Hint_Reservation_KvmValue {
            get {
                return ResourceManager.GetString("Hint_Reservation_KvmValue", resourceCulture);
            }
        }
        
        public static string Hint_Reservation_XenValue {
            get {
                return ResourceManager.GetString("Hint_Reservation_XenValue", resourceCulture);
            }
        }
        
        public static string Hint_RootPassword {
            get {
                return ResourceManager.GetString("Hint_RootPassword", resourceCulture);
            }
        }
        
        public static string Hint_SystemMonitorServer_Setting {
            get {
                return ResourceManager.GetString("Hint_SystemMonitorServer_Setting", resourceCulture);
            }
        }
        
        public static string Hint_VMMode {
            get {
                return ResourceManager.GetString("Hint_VMMode", resourceCulture);
            }
        }
        
        public static string Label_DriverInfo {
            get {
                return ResourceManager.GetString("Label_DriverInfo", resourceCulture);
            }
        }
        
        public static string Label_DriverName {
            get {
                return ResourceManager.GetString("Label_DriverName", resourceCulture);
            }
        }
        
        public static string Label_DriverNumber {
            get {
                return ResourceManager.GetString("Label_DriverNumber", resourceCulture);
            }
        }
        
        public static string Label_InstallOsManually {
            get {
                return ResourceManager.GetString("Label_InstallOsManually", resourceCulture);
            }
        }
        
        public static string Label_IsImportVM {
            get {
                return ResourceManager.GetString("Label_IsImportVM", resourceCulture);
            }
        }
        
        public static string Label_OsName {
            get {
                return ResourceManager.GetString("Label_OsName", resourceCulture);
            }
        }
        
        public static string Label_TemplateName {
            get {
                return ResourceManager.GetString("Label_TemplateName", resourceCulture);
            }
        }
        
        public static string Link_AddPolicy {
            get {
                return ResourceManager.GetString("Link_AddPolicy", resourceCulture);
            }
        }
        
        public static string Link_ClickOnceExtension_Chrome {
            get {
                return ResourceManager.GetString("Link_ClickOnceExtension_Chrome", resourceCulture);
            }
        }
        
        public static string Link_ClickOnceExtension_Firefox {
            get {
                return ResourceManager.GetString("Link_ClickOnceExtension_Firefox", resourceCulture);
            }
        }
        
        public static string Link_NetFx {
            get {
                return ResourceManager.GetString("Link_NetFx", resourceCulture);
            }
        }
        
        public static string Link_StatusDetail {
            get {
                return ResourceManager.GetString("Link_StatusDetail", resourceCulture);
            }
        }
        
        public static string MainMenu_Management {
            get {
                return ResourceManager.GetString("MainMenu_Management", resourceCulture);
            }
        }
        
        public static string MainMenu_Management_Tooltip {
            get {
                return ResourceManager.GetString("MainMenu_Management.Tooltip", resourceCulture);
            }
        }
        
        public static string MainMenu_Monitor {
            get {
                return ResourceManager.GetString("MainMenu_Monitor", resourceCulture);
            }
        }
        
        public static string MainMenu_Monitor_Tooltip {
            get {
                return ResourceManager.GetString("MainMenu_Monitor.Tooltip", resourceCulture);
            }
        }
        
        public static string MainMenu_Operations {
            get {
                return ResourceManager.GetString("MainMenu_Operations", resourceCulture);
            }
        }
        
        public static string MainMenu_Operations_Tooltip {
            get {
                return ResourceManager.GetString("MainMenu_Operations.Tooltip", resourceCulture);
            }
        }
        
        public static string MainMenu_Physical {
            get {
                return ResourceManager.GetString("MainMenu_Physical", resourceCulture);
            }
        }
        
        public static string MainMenu_Physical_Tooltip {
            get {
                return ResourceManager.GetString("MainMenu_Physical.Tooltip", resourceCulture);
            }
        }
        
        public static string MainMenu_Portal {
            get {
                return ResourceManager.GetString("MainMenu_Portal", resourceCulture);
            }
        }
        
        public static string MainMenu_Portal_Tooltip {
            get {
                return ResourceManager.GetString("MainMenu_Portal.Tooltip", resourceCulture);
            }
        }
        
        public static string MainMenu_Resource {
            get {
                return ResourceManager.GetString("MainMenu_Resource", resourceCulture);
            }
        }
        
        public static string MainMenu_Resource_Tooltip {
            get {
                return ResourceManager.GetString("MainMenu_Resource.Tooltip", resourceCulture);
            }
        }
        
        public static string MainMenu_Search {
            get {
                return ResourceManager.GetString("MainMenu_Search", resourceCulture);
            }
        }
        
        public static string MainMenu_Search_Tooltip {
            get {
                return ResourceManager.GetString("MainMenu_Search.Tooltip", resourceCulture);
            }
        }
        
        public static string MainMenu_Virtual {
            get {
                return ResourceManager.GetString("MainMenu_Virtual", resourceCulture);
            }
        }
        
        public static string MainMenu_Virtual_Tooltip {
            get {
                return ResourceManager.GetString("MainMenu_Virtual.Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_Configuration {
            get {
                return ResourceManager.GetString("Menu_Configuration", resourceCulture);
            }
        }
        
        public static string Menu_Log {
            get {
                return ResourceManager.GetString("Menu_Log", resourceCulture);
            }
        }
        
        public static string Menu_Resource {
            get {
                return ResourceManager.GetString("Menu_Resource", resourceCulture);
            }
        }
        
        public static string Menu_VmScreenshot {
            get {
                return ResourceManager.GetString("Menu_VmScreenshot", resourceCulture);
            }
        }
        
        public static string MenuItem_AddGroup {
            get {
                return ResourceManager.GetString("MenuItem_AddGroup", resourceCulture);
            }
        }
        
        public static string MenuItem_AddPolicy {
            get {
                return ResourceManager.GetString("MenuItem_AddPolicy", resourceCulture);
            }
        }
        
        public static string MenuItem_AddPoolMachine {
            get {
                return ResourceManager.GetString("MenuItem_AddPoolMachine", resourceCulture);
            }
        }
        
        public static string MenuItem_AddPoolMachine_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_AddPoolMachine.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_AddPortGroup {
            get {
                return ResourceManager.GetString("MenuItem_AddPortGroup", resourceCulture);
            }
        }
        
        public static string MenuItem_AddRack {
            get {
                return ResourceManager.GetString("MenuItem_AddRack", resourceCulture);
            }
        }
        
        public static string MenuItem_AddSmartGroup {
            get {
                return ResourceManager.GetString("MenuItem_AddSmartGroup", resourceCulture);
            }
        }
        
        public static string MenuItem_AddTenant {
            get {
                return ResourceManager.GetString("MenuItem_AddTenant", resourceCulture);
            }
        }
        
        public static string MenuItem_AddVMServer {
            get {
                return ResourceManager.GetString("MenuItem_AddVMServer", resourceCulture);
            }
        }
        
        public static string MenuItem_Allocate {
            get {
                return ResourceManager.GetString("MenuItem_Allocate", resourceCulture);
            }
        }
        
        public static string MenuItem_AllocateResource {
            get {
                return ResourceManager.GetString("MenuItem_AllocateResource", resourceCulture);
            }
        }
        
        public static string MenuItem_Backup_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_Backup.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_BackupRestoreInfo {
            get {
                return ResourceManager.GetString("MenuItem_BackupRestoreInfo", resourceCulture);
            }
        }
        
        public static string MenuItem_Boot {
            get {
                return ResourceManager.GetString("MenuItem_Boot", resourceCulture);
            }
        }
        
        public static string MenuItem_Boot_Group {
            get {
                return ResourceManager.GetString("MenuItem_Boot_Group", resourceCulture);
            }
        }
        
        public static string MenuItem_Boot_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_Boot.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_Change {
            get {
                return ResourceManager.GetString("MenuItem_Change", resourceCulture);
            }
        }
        
        public static string MenuItem_ChangeGoup {
            get {
                return ResourceManager.GetString("MenuItem_ChangeGoup", resourceCulture);
            }
        }
        
        public static string MenuItem_Clone {
            get {
                return ResourceManager.GetString("MenuItem_Clone", resourceCulture);
            }
        }
        
        public static string MenuItem_Collect_Dpm {
            get {
                return ResourceManager.GetString("MenuItem_Collect_Dpm", resourceCulture);
            }
        }
        
        public static string MenuItem_Collect_ScriptAndFile {
            get {
                return ResourceManager.GetString("MenuItem_Collect_ScriptAndFile", resourceCulture);
            }
        }
        
        public static string MenuItem_CollectGroup {
            get {
                return ResourceManager.GetString("MenuItem_CollectGroup", resourceCulture);
            }
        }
        
        public static string MenuItem_CollectGroupForMachineBasic {
            get {
                return ResourceManager.GetString("MenuItem_CollectGroupForMachineBasic", resourceCulture);
            }
        }
        
        public static string MenuItem_CollectGroupForSensor {
            get {
                return ResourceManager.GetString("MenuItem_CollectGroupForSensor", resourceCulture);
            }
        }
        
        public static string MenuItem_CollectGroupForSoftware {
            get {
                return ResourceManager.GetString("MenuItem_CollectGroupForSoftware", resourceCulture);
            }
        }
        
        public static string MenuItem_Console {
            get {
                return ResourceManager.GetString("MenuItem_Console", resourceCulture);
            }
        }
        
        public static string MenuItem_Construct {
            get {
                return ResourceManager.GetString("MenuItem_Construct", resourceCulture);
            }
        }
        
        public static string MenuItem_CopySmartGroup {
            get {
                return ResourceManager.GetString("MenuItem_CopySmartGroup", resourceCulture);
            }
        }
        
        public static string MenuItem_CreateImage {
            get {
                return ResourceManager.GetString("MenuItem_CreateImage", resourceCulture);
            }
        }
        
        public static string MenuItem_CreateVM {
            get {
                return ResourceManager.GetString("MenuItem_CreateVM", resourceCulture);
            }
        }
        
        public static string MenuItem_Cutout {
            get {
                return ResourceManager.GetString("MenuItem_Cutout", resourceCulture);
            }
        }
        
        public static string MenuItem_Delete {
            get {
                return ResourceManager.GetString("MenuItem_Delete", resourceCulture);
            }
        }
        
        public static string MenuItem_DeleteGroup {
            get {
                return ResourceManager.GetString("MenuItem_DeleteGroup", resourceCulture);
            }
        }
        
        public static string MenuItem_DeleteGroup_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_DeleteGroup.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_DeleteSmartGroup {
            get {
                return ResourceManager.GetString("MenuItem_DeleteSmartGroup", resourceCulture);
            }
        }
        
        public static string MenuItem_DeleteVM_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_DeleteVM.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_DeleteVMServer {
            get {
                return ResourceManager.GetString("MenuItem_DeleteVMServer", resourceCulture);
            }
        }
        
        public static string MenuItem_Dependency {
            get {
                return ResourceManager.GetString("MenuItem_Dependency", resourceCulture);
            }
        }
        
        public static string MenuItem_DependencyList {
            get {
                return ResourceManager.GetString("MenuItem_DependencyList", resourceCulture);
            }
        }
        
        public static string MenuItem_Disconnect {
            get {
                return ResourceManager.GetString("MenuItem_Disconnect", resourceCulture);
            }
        }
        
        public static string MenuItem_Distribute {
            get {
                return ResourceManager.GetString("MenuItem_Distribute", resourceCulture);
            }
        }
        
        public static string MenuItem_DistributeSpecify {
            get {
                return ResourceManager.GetString("MenuItem_DistributeSpecify", resourceCulture);
            }
        }
        
        public static string MenuItem_DistributeSpecify_Resource_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_DistributeSpecify.Resource.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_EditGroup {
            get {
                return ResourceManager.GetString("MenuItem_EditGroup", resourceCulture);
            }
        }
        
        public static string MenuItem_EditGroup_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_EditGroup.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_EditImage {
            get {
                return ResourceManager.GetString("MenuItem_EditImage", resourceCulture);
            }
        }
        
        public static string MenuItem_EditLBGroup {
            get {
                return ResourceManager.GetString("MenuItem_EditLBGroup", resourceCulture);
            }
        }
        
        public static string MenuItem_EditPortGroup {
            get {
                return ResourceManager.GetString("MenuItem_EditPortGroup", resourceCulture);
            }
        }
        
        public static string MenuItem_EditSmartGroup {
            get {
                return ResourceManager.GetString("MenuItem_EditSmartGroup", resourceCulture);
            }
        }
        
        public static string MenuItem_EditSnapshot {
            get {
                return ResourceManager.GetString("MenuItem_EditSnapshot", resourceCulture);
            }
        }
        
        public static string MenuItem_ErrorReset {
            get {
                return ResourceManager.GetString("MenuItem_ErrorReset", resourceCulture);
            }
        }
        
        public static string MenuItem_ErrorReset_Resource_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_ErrorReset.Resource.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_ErrorReset_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_ErrorReset.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_Export {
            get {
                return ResourceManager.GetString("MenuItem_Export", resourceCulture);
            }
        }
        
        public static string MenuItem_Fullscreen {
            get {
                return ResourceManager.GetString("MenuItem_Fullscreen", resourceCulture);
            }
        }
        
        public static string MenuItem_HideMaintenanceCommand {
            get {
                return ResourceManager.GetString("MenuItem_HideMaintenanceCommand", resourceCulture);
            }
        }
        
        public static string MenuItem_HideMaintenanceCommand_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_HideMaintenanceCommand_Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_HistoryPetLog {
            get {
                return ResourceManager.GetString("MenuItem_HistoryPetLog", resourceCulture);
            }
        }
        
        public static string MenuItem_HistoryPetLog_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_HistoryPetLog.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_Ignore {
            get {
                return ResourceManager.GetString("MenuItem_Ignore", resourceCulture);
            }
        }
        
        public static string MenuItem_Ignore_Resource_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_Ignore.Resource.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_Ignore_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_Ignore.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_JobReset {
            get {
                return ResourceManager.GetString("MenuItem_JobReset", resourceCulture);
            }
        }
        
        public static string MenuItem_JobReset_Resource_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_JobReset.Resource.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_JobReset_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_JobReset.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_Maintenance {
            get {
                return ResourceManager.GetString("MenuItem_Maintenance", resourceCulture);
            }
        }
        
        public static string MenuItem_Maintenance_Resource_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_Maintenance.Resource.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_Maintenance_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_Maintenance.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_Managed {
            get {
                return ResourceManager.GetString("MenuItem_Managed", resourceCulture);
            }
        }
        
        public static string MenuItem_MasterMachine {
            get {
                return ResourceManager.GetString("MenuItem_MasterMachine", resourceCulture);
            }
        }
        
        public static string MenuItem_Move {
            get {
                return ResourceManager.GetString("MenuItem_Move", resourceCulture);
            }
        }
        
        public static string MenuItem_MoveGroup {
            get {
                return ResourceManager.GetString("MenuItem_MoveGroup", resourceCulture);
            }
        }
        
        public static string MenuItem_MoveGroup_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_MoveGroup.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_MoveSmartGroup {
            get {
                return ResourceManager.GetString("MenuItem_MoveSmartGroup", resourceCulture);
            }
        }
        
        public static string MenuItem_MoveVM {
            get {
                return ResourceManager.GetString("MenuItem_MoveVM", resourceCulture);
            }
        }
        
        public static string MenuItem_MoveVMServer {
            get {
                return ResourceManager.GetString("MenuItem_MoveVMServer", resourceCulture);
            }
        }
        
        public static string MenuItem_OpticalDriverManager {
            get {
                return ResourceManager.GetString("MenuItem_OpticalDriverManager", resourceCulture);
            }
        }
        
        public static string MenuItem_Performance_DrillDown {
            get {
                return ResourceManager.GetString("MenuItem_Performance_DrillDown", resourceCulture);
            }
        }
        
        public static string MenuItem_Performance_GroupNode {
            get {
                return ResourceManager.GetString("MenuItem_Performance_GroupNode", resourceCulture);
            }
        }
        
        public static string MenuItem_Performance_GroupNode_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_Performance_GroupNode.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_Performance_HostSummary {
            get {
                return ResourceManager.GetString("MenuItem_Performance_HostSummary", resourceCulture);
            }
        }
        
        public static string MenuItem_Performance_HostSummary_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_Performance_HostSummary.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_Performance_Node {
            get {
                return ResourceManager.GetString("MenuItem_Performance_Node", resourceCulture);
            }
        }
        
        public static string MenuItem_Performance_Node_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_Performance_Node.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_Performance_PerInfo {
            get {
                return ResourceManager.GetString("MenuItem_Performance_PerInfo", resourceCulture);
            }
        }
        
        public static string MenuItem_Performance_PerInfo_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_Performance_PerInfo.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_Performance_Statistic {
            get {
                return ResourceManager.GetString("MenuItem_Performance_Statistic", resourceCulture);
            }
        }
        
        public static string MenuItem_Performance_Statistic_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_Performance_Statistic.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_Performance_Summary {
            get {
                return ResourceManager.GetString("MenuItem_Performance_Summary", resourceCulture);
            }
        }
        
        public static string MenuItem_Performance_Summary_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_Performance_Summary.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_PrivateVlanAdd {
            get {
                return ResourceManager.GetString("MenuItem_PrivateVlanAdd", resourceCulture);
            }
        }
        
        public static string MenuItem_PrivateVlanEdit {
            get {
                return ResourceManager.GetString("MenuItem_PrivateVlanEdit", resourceCulture);
            }
        }
        
        public static string MenuItem_Property {
            get {
                return ResourceManager.GetString("MenuItem_Property", resourceCulture);
            }
        }
        
        public static string MenuItem_RealPetLog {
            get {
                return ResourceManager.GetString("MenuItem_RealPetLog", resourceCulture);
            }
        }
        
        public static string MenuItem_RealPetLog_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_RealPetLog.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_Reboot {
            get {
                return ResourceManager.GetString("MenuItem_Reboot", resourceCulture);
            }
        }
        
        public static string MenuItem_Reboot_Group {
            get {
                return ResourceManager.GetString("MenuItem_Reboot_Group", resourceCulture);
            }
        }
        
        public static string MenuItem_Reboot_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_Reboot.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_Reconnect {
            get {
                return ResourceManager.GetString("MenuItem_Reconnect", resourceCulture);
            }
        }
        
        public static string MenuItem_RecoverVM {
            get {
                return ResourceManager.GetString("MenuItem_RecoverVM", resourceCulture);
            }
        }
        
        public static string MenuItem_Redistribute {
            get {
                return ResourceManager.GetString("MenuItem_Redistribute", resourceCulture);
            }
        }
        
        public static string MenuItem_Refresh {
            get {
                return ResourceManager.GetString("MenuItem_Refresh", resourceCulture);
            }
        }
        
        public static string MenuItem_RefreshMachine {
            get {
                return ResourceManager.GetString("MenuItem_RefreshMachine", resourceCulture);
            }
        }
        
        public static string MenuItem_RefreshMachine_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_RefreshMachine.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_Replace {
            get {
                return ResourceManager.GetString("MenuItem_Replace", resourceCulture);
            }
        }
        
        public static string MenuItem_Restart {
            get {
                return ResourceManager.GetString("MenuItem_Restart", resourceCulture);
            }
        }
        
        public static string MenuItem_Restore_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_Restore.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_Revert {
            get {
                return ResourceManager.GetString("MenuItem_Revert", resourceCulture);
            }
        }
        
        public static string MenuItem_ScaleIn {
            get {
                return ResourceManager.GetString("MenuItem_ScaleIn", resourceCulture);
            }
        }
        
        public static string MenuItem_ScaleIn_Message {
            get {
                return ResourceManager.GetString("MenuItem_ScaleIn_Message", resourceCulture);
            }
        }
        
        public static string MenuItem_ScaleIn_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_ScaleIn.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_ScaleOut {
            get {
                return ResourceManager.GetString("MenuItem_ScaleOut", resourceCulture);
            }
        }
        
        public static string MenuItem_ScaleOut_Message {
            get {
                return ResourceManager.GetString("MenuItem_ScaleOut_Message", resourceCulture);
            }
        }
        
        public static string MenuItem_ScaleOut_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_ScaleOut.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_SelLog {
            get {
                return ResourceManager.GetString("MenuItem_SelLog", resourceCulture);
            }
        }
        
        public static string MenuItem_SelLog_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_SelLog.Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_SendCAD {
            get {
                return ResourceManager.GetString("MenuItem_SendCAD", resourceCulture);
            }
        }
        
        public static string MenuItem_SetPrivilege {
            get {
                return ResourceManager.GetString("MenuItem_SetPrivilege", resourceCulture);
            }
        }
        
        public static string MenuItem_ShowMaintenanceCommand {
            get {
                return ResourceManager.GetString("MenuItem_ShowMaintenanceCommand", resourceCulture);
            }
        }
        
        public static string MenuItem_ShowMaintenanceCommand_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_ShowMaintenanceCommand_Tooltip", resourceCulture);
            }
        }
        
        public static string MenuItem_Shutdown {
            get {
                return ResourceManager.GetString("MenuItem_Shutdown", resourceCulture);
            }
        }
        
        public static string MenuItem_Shutdown_Group {
            get {
                return ResourceManager.GetString("MenuItem_Shutdown_Group", resourceCulture);
            }
        }
        
        public static string MenuItem_Shutdown_Tooltip {
            get {
                return ResourceManager.GetString("MenuItem_Shutdown.Tooltip", resourceCulture);
            }
        }
    }
}
