namespace ZenvoNor.Provider.VM.Xen {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.Provider.VM.Xen.Resources", typeof(Resources).Assembly);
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
        
        internal static string BOOTLOADER_FAILED {
            get {
                return ResourceManager.GetString("BOOTLOADER_FAILED", resourceCulture);
            }
        }
        
        internal static string CANNOT_CONTACT_HOST {
            get {
                return ResourceManager.GetString("CANNOT_CONTACT_HOST", resourceCulture);
            }
        }
        
        internal static string CANNOT_DISCONNECT_DISK {
            get {
                return ResourceManager.GetString("CANNOT_DISCONNECT_DISK", resourceCulture);
            }
        }
        
        internal static string CHANGE_PASSWORD_REJECTED {
            get {
                return ResourceManager.GetString("CHANGE_PASSWORD_REJECTED", resourceCulture);
            }
        }
        
        internal static string DATASTORE_ISNOTSUPPORT {
            get {
                return ResourceManager.GetString("DATASTORE_ISNOTSUPPORT", resourceCulture);
            }
        }
        
        internal static string DATASTORE_NOT_ENOUGH_SPACE {
            get {
                return ResourceManager.GetString("DATASTORE_NOT_ENOUGH_SPACE", resourceCulture);
            }
        }
        
        internal static string DATASTORE_NOT_FOUND {
            get {
                return ResourceManager.GetString("DATASTORE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string DB_UNIQUENESS_CONSTRAINT_VIOLATION {
            get {
                return ResourceManager.GetString("DB_UNIQUENESS_CONSTRAINT_VIOLATION", resourceCulture);
            }
        }
        
        internal static string DEFAULT_SR_NOT_FOUND {
            get {
                return ResourceManager.GetString("DEFAULT_SR_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string DEICE_DETACH_REJECTED {
            get {
                return ResourceManager.GetString("DEICE_DETACH_REJECTED", resourceCulture);
            }
        }
        
        internal static string DEVICE_ALREADY_ATTACHED {
            get {
                return ResourceManager.GetString("DEVICE_ALREADY_ATTACHED", resourceCulture);
            }
        }
        
        internal static string DEVICE_ALREADY_DETACHED {
            get {
                return ResourceManager.GetString("DEVICE_ALREADY_DETACHED", resourceCulture);
            }
        }
        
        internal static string DEVICE_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("DEVICE_ALREADY_EXISTS", resourceCulture);
            }
        }
        
        internal static string DEVICE_ATTACH_TIMEOUT {
            get {
                return ResourceManager.GetString("DEVICE_ATTACH_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string DEVICE_DETACH_TIMEOUT {
            get {
                return ResourceManager.GetString("DEVICE_DETACH_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string DISK_CLONE_CANNOT_RECONSTRUCT {
            get {
                return ResourceManager.GetString("DISK_CLONE_CANNOT_RECONSTRUCT", resourceCulture);
            }
        }
        
        internal static string DUPLICATE_VM {
            get {
                return ResourceManager.GetString("DUPLICATE_VM", resourceCulture);
            }
        }
        
        internal static string ERROR_RECYCLE_REPLICA {
            get {
                return ResourceManager.GetString("ERROR_RECYCLE_REPLICA", resourceCulture);
            }
        }
        
        internal static string EVENT_LOST {
            get {
                return ResourceManager.GetString("EVENT_LOST", resourceCulture);
            }
        }
        
        internal static string EXCUTE_RECYCLE_REPLICA {
            get {
                return ResourceManager.GetString("EXCUTE_RECYCLE_REPLICA", resourceCulture);
            }
        }
        
        internal static string FIELD_TYPE_ERROR {
            get {
                return ResourceManager.GetString("FIELD_TYPE_ERROR", resourceCulture);
            }
        }
        
        internal static string HANDLE_INVALID {
            get {
                return ResourceManager.GetString("HANDLE_INVALID", resourceCulture);
            }
        }
        
        internal static string HOST_CANNOT_DESTROY_SELF {
            get {
                return ResourceManager.GetString("HOST_CANNOT_DESTROY_SELF", resourceCulture);
            }
        }
        
        internal static string HOST_CANNOT_READ_METRICS {
            get {
                return ResourceManager.GetString("HOST_CANNOT_READ_METRICS", resourceCulture);
            }
        }
        
        internal static string HOST_DISABLED {
            get {
                return ResourceManager.GetString("HOST_DISABLED", resourceCulture);
            }
        }
        
        internal static string HOST_IN_EMERGENCY_MODE {
            get {
                return ResourceManager.GetString("HOST_IN_EMERGENCY_MODE", resourceCulture);
            }
        }
        
        internal static string HOST_IN_USE {
            get {
                return ResourceManager.GetString("HOST_IN_USE", resourceCulture);
            }
        }
        
        internal static string HOST_IS_SLAVE {
            get {
                return ResourceManager.GetString("HOST_IS_SLAVE", resourceCulture);
            }
        }
        
        internal static string HOST_LIVE {
            get {
                return ResourceManager.GetString("HOST_LIVE", resourceCulture);
            }
        }
        
        internal static string HOST_NOT_DISABLED {
            get {
                return ResourceManager.GetString("HOST_NOT_DISABLED", resourceCulture);
            }
        }
        
        internal static string HOST_NOT_ENOUGH_FREE_MEMORY {
            get {
                return ResourceManager.GetString("HOST_NOT_ENOUGH_FREE_MEMORY", resourceCulture);
            }
        }
        
        internal static string HOST_NOT_HOMOGENEOUS {
            get {
                return ResourceManager.GetString("HOST_NOT_HOMOGENEOUS", resourceCulture);
            }
        }
        
        internal static string HOST_NOT_LIVE {
            get {
                return ResourceManager.GetString("HOST_NOT_LIVE", resourceCulture);
            }
        }
        
        internal static string HOST_NOT_LIVE_NOTCLONEVM {
            get {
                return ResourceManager.GetString("HOST_NOT_LIVE_NOTCLONEVM", resourceCulture);
            }
        }
        
        internal static string HOST_NOT_LIVE_NOTCREATETEMPLATE {
            get {
                return ResourceManager.GetString("HOST_NOT_LIVE_NOTCREATETEMPLATE", resourceCulture);
            }
        }
        
        internal static string HOST_NOT_LIVE_NOTDELETEVM {
            get {
                return ResourceManager.GetString("HOST_NOT_LIVE_NOTDELETEVM", resourceCulture);
            }
        }
        
        internal static string HOST_OFFLINE {
            get {
                return ResourceManager.GetString("HOST_OFFLINE", resourceCulture);
            }
        }
        
        internal static string IMPORT_ERROR {
            get {
                return ResourceManager.GetString("IMPORT_ERROR", resourceCulture);
            }
        }
        
        internal static string IMPORT_INCOMPATIBLE_VERSION {
            get {
                return ResourceManager.GetString("IMPORT_INCOMPATIBLE_VERSION", resourceCulture);
            }
        }
        
        internal static string INTERNAL_ERROR {
            get {
                return ResourceManager.GetString("INTERNAL_ERROR", resourceCulture);
            }
        }
        
        internal static string INVALID_DEVICE {
            get {
                return ResourceManager.GetString("INVALID_DEVICE", resourceCulture);
            }
        }
        
        internal static string INVALID_PATCH {
            get {
                return ResourceManager.GetString("INVALID_PATCH", resourceCulture);
            }
        }
        
        internal static string INVALID_VALUE {
            get {
                return ResourceManager.GetString("INVALID_VALUE", resourceCulture);
            }
        }
        
        internal static string JOINING_HOST_CANNOT_BE_MASTER_OF_OTHER_HOSTS {
            get {
                return ResourceManager.GetString("JOINING_HOST_CANNOT_BE_MASTER_OF_OTHER_HOSTS", resourceCulture);
            }
        }
        
        internal static string JOINING_HOST_CANNOT_CONTAIN_SHARED_SRS {
            get {
                return ResourceManager.GetString("JOINING_HOST_CANNOT_CONTAIN_SHARED_SRS", resourceCulture);
            }
        }
        
        internal static string JOINING_HOST_CANNOT_HAVE_RUNNING_OR_SUSPENDED_VMS {
            get {
                return ResourceManager.GetString("JOINING_HOST_CANNOT_HAVE_RUNNING_OR_SUSPENDED_VMS", resourceCulture);
            }
        }
        
        internal static string JOINING_HOST_CANNOT_HAVE_VMS_WITH_CURRENT_OPERATIONS {
            get {
                return ResourceManager.GetString("JOINING_HOST_CANNOT_HAVE_VMS_WITH_CURRENT_OPERATIONS", resourceCulture);
            }
        }
        
        internal static string JOINING_HOST_CONNECTION_FAILED {
            get {
                return ResourceManager.GetString("JOINING_HOST_CONNECTION_FAILED", resourceCulture);
            }
        }
        
        internal static string JOINING_HOST_NOTMASTER {
            get {
                return ResourceManager.GetString("JOINING_HOST_NOTMASTER", resourceCulture);
            }
        }
        
        internal static string JOINING_HOST_SERVICE_FAILED {
            get {
                return ResourceManager.GetString("JOINING_HOST_SERVICE_FAILED", resourceCulture);
            }
        }
        
        internal static string LICENCE_RESTRICTION {
            get {
                return ResourceManager.GetString("LICENCE_RESTRICTION", resourceCulture);
            }
        }
        
        internal static string LICENSE_CANNOT_DOWNGRADE_WHILE_IN_POOL {
            get {
                return ResourceManager.GetString("LICENSE_CANNOT_DOWNGRADE_WHILE_IN_POOL", resourceCulture);
            }
        }
        
        internal static string LICENSE_EXPIRED {
            get {
                return ResourceManager.GetString("LICENSE_EXPIRED", resourceCulture);
            }
        }
        
        internal static string LICENSE_PROCESSING_ERROR {
            get {
                return ResourceManager.GetString("LICENSE_PROCESSING_ERROR", resourceCulture);
            }
        }
        
        internal static string LICENSE_RESTRICTION {
            get {
                return ResourceManager.GetString("LICENSE_RESTRICTION", resourceCulture);
            }
        }
        
        internal static string MACHINE_NOTEXIST_INPOOL {
            get {
                return ResourceManager.GetString("MACHINE_NOTEXIST_INPOOL", resourceCulture);
            }
        }
        
        internal static string MAP_DUPLICATE_KEY {
            get {
                return ResourceManager.GetString("MAP_DUPLICATE_KEY", resourceCulture);
            }
        }
        
        internal static string MESSAGE_METHOD_UNKNOWN {
            get {
                return ResourceManager.GetString("MESSAGE_METHOD_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string NETWORK_IS_INVALID {
            get {
                return ResourceManager.GetString("NETWORK_IS_INVALID", resourceCulture);
            }
        }
        
        internal static string NETWORK_IS_NOT_SPECIFIED {
            get {
                return ResourceManager.GetString("NETWORK_IS_NOT_SPECIFIED", resourceCulture);
            }
        }
        
        internal static string NO_HOSTS_AVAILABLE {
            get {
                return ResourceManager.GetString("NO_HOSTS_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string NO_VM_CONSOLE_AVAILABLE {
            get {
                return ResourceManager.GetString("NO_VM_CONSOLE_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string NOSTORAGE_UNKWNON {
            get {
                return ResourceManager.GetString("NOSTORAGE_UNKWNON", resourceCulture);
            }
        }
        
        internal static string OPERATION_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("OPERATION_NOT_ALLOWED", resourceCulture);
            }
        }
        
        internal static string OTHER_OPERATION_IN_PROGRESS {
            get {
                return ResourceManager.GetString("OTHER_OPERATION_IN_PROGRESS", resourceCulture);
            }
        }
        
        internal static string PATCH_ALREADY_APPLIED {
            get {
                return ResourceManager.GetString("PATCH_ALREADY_APPLIED", resourceCulture);
            }
        }
        
        internal static string PIF_DEVICE_NOT_FOUND {
            get {
                return ResourceManager.GetString("PIF_DEVICE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string PIF_IS_PHYSICAL {
            get {
                return ResourceManager.GetString("PIF_IS_PHYSICAL", resourceCulture);
            }
        }
        
        internal static string PIF_VLAN_EXISTS {
            get {
                return ResourceManager.GetString("PIF_VLAN_EXISTS", resourceCulture);
            }
        }
        
        internal static string POOLMASTER_CONNECTFAILED {
            get {
                return ResourceManager.GetString("POOLMASTER_CONNECTFAILED", resourceCulture);
            }
        }
        
        internal static string REMOVE_HOST_CANNOT_HAVE_VMS_WITH_CURRENT_OPERATIONS {
            get {
                return ResourceManager.GetString("REMOVE_HOST_CANNOT_HAVE_VMS_WITH_CURRENT_OPERATIONS", resourceCulture);
            }
        }
        
        internal static string RESTORE_INCOMPATIBLE_VERSION {
            get {
                return ResourceManager.GetString("RESTORE_INCOMPATIBLE_VERSION", resourceCulture);
            }
        }
        
        internal static string SESSION_AUTHENTICATION_FAILED {
            get {
                return ResourceManager.GetString("SESSION_AUTHENTICATION_FAILED", resourceCulture);
            }
        }
        
        internal static string SESSION_INVALID {
            get {
                return ResourceManager.GetString("SESSION_INVALID", resourceCulture);
            }
        }
        
        internal static string SESSION_NOT_REGISTERED {
            get {
                return ResourceManager.GetString("SESSION_NOT_REGISTERED", resourceCulture);
            }
        }
        
        internal static string START_CREATE_REPLICA_VM {
            get {
                return ResourceManager.GetString("START_CREATE_REPLICA_VM", resourceCulture);
            }
        }
        
        internal static string SessionSurvivalTime {
            get {
                return ResourceManager.GetString("SessionSurvivalTime", resourceCulture);
            }
        }
        
        internal static string SLAVE_STORAGE_SHAREDRESOURCENOTAVAILABLE {
            get {
                return ResourceManager.GetString("SLAVE_STORAGE_SHAREDRESOURCENOTAVAILABLE", resourceCulture);
            }
        }
        
        internal static string SLAVE_STORAGE_UNKWNON {
            get {
                return ResourceManager.GetString("SLAVE_STORAGE_UNKWNON", resourceCulture);
            }
        }
        
        internal static string SR_ATTACH_FAILED {
            get {
                return ResourceManager.GetString("SR_ATTACH_FAILED", resourceCulture);
            }
        }
        
        internal static string SR_BACKEND_FAILURE {
            get {
                return ResourceManager.GetString("SR_BACKEND_FAILURE", resourceCulture);
            }
        }
        
        internal static string SR_BACKEND_FAILURE_44 {
            get {
                return ResourceManager.GetString("SR_BACKEND_FAILURE_44", resourceCulture);
            }
        }
        
        internal static string SR_BACKEND_FAILURE_79 {
            get {
                return ResourceManager.GetString("SR_BACKEND_FAILURE_79", resourceCulture);
            }
        }
        
        internal static string SR_DEVICE_IN_USE {
            get {
                return ResourceManager.GetString("SR_DEVICE_IN_USE", resourceCulture);
            }
        }
        
        internal static string SR_FULL {
            get {
                return ResourceManager.GetString("SR_FULL", resourceCulture);
            }
        }
        
        internal static string SR_HAS_NO_PBDS {
            get {
                return ResourceManager.GetString("SR_HAS_NO_PBDS", resourceCulture);
            }
        }
        
        internal static string SR_HAS_PBD {
            get {
                return ResourceManager.GetString("SR_HAS_PBD", resourceCulture);
            }
        }
        
        internal static string SR_NOT_EMPTY {
            get {
                return ResourceManager.GetString("SR_NOT_EMPTY", resourceCulture);
            }
        }
        
        internal static string SR_NOT_SHAREBLE {
            get {
                return ResourceManager.GetString("SR_NOT_SHAREBLE", resourceCulture);
            }
        }
        
        internal static string SR_OPERATION_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("SR_OPERATION_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string SR_UNKNOWN_DRIVER {
            get {
                return ResourceManager.GetString("SR_UNKNOWN_DRIVER", resourceCulture);
            }
        }
        
        internal static string SR_UUID_EXISTS {
            get {
                return ResourceManager.GetString("SR_UUID_EXISTS", resourceCulture);
            }
        }
        
        internal static string SR_VDI_LOCKING_FAILED {
            get {
                return ResourceManager.GetString("SR_VDI_LOCKING_FAILED", resourceCulture);
            }
        }
        
        internal static string SRCHOST_NOT_LIVE_NOTFULLCLONEVM {
            get {
                return ResourceManager.GetString("SRCHOST_NOT_LIVE_NOTFULLCLONEVM", resourceCulture);
            }
        }
        
        internal static string SUCCESS_RECYCLE_REPLICA {
            get {
                return ResourceManager.GetString("SUCCESS_RECYCLE_REPLICA", resourceCulture);
            }
        }
        
        internal static string TASK_CANCELLED {
            get {
                return ResourceManager.GetString("TASK_CANCELLED", resourceCulture);
            }
        }
        
        internal static string TEMPLATE_CANNOT_COPY {
            get {
                return ResourceManager.GetString("TEMPLATE_CANNOT_COPY", resourceCulture);
            }
        }
        
        internal static string TOO_MANY_PENDING_TASKS {
            get {
                return ResourceManager.GetString("TOO_MANY_PENDING_TASKS", resourceCulture);
            }
        }
        
        internal static string UNKNOWN_BOOTLOADER {
            get {
                return ResourceManager.GetString("UNKNOWN_BOOTLOADER", resourceCulture);
            }
        }
        
        internal static string UNKNOWN_ERROR {
            get {
                return ResourceManager.GetString("UNKNOWN_ERROR", resourceCulture);
            }
        }
        
        internal static string UUID_INVALID {
            get {
                return ResourceManager.GetString("UUID_INVALID", resourceCulture);
            }
        }
        
        internal static string VALUE_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("VALUE_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string VBD_CDS_MUST_BE_READONLY {
            get {
                return ResourceManager.GetString("VBD_CDS_MUST_BE_READONLY", resourceCulture);
            }
        }
        
        internal static string VBD_IS_EMPTY {
            get {
                return ResourceManager.GetString("VBD_IS_EMPTY", resourceCulture);
            }
        }
        
        internal static string VBD_NOT_EMPTY {
            get {
                return ResourceManager.GetString("VBD_NOT_EMPTY", resourceCulture);
            }
        }
        
        internal static string VBD_NOT_REMOVABLE_MEDIA {
            get {
                return ResourceManager.GetString("VBD_NOT_REMOVABLE_MEDIA", resourceCulture);
            }
        }
        
        internal static string VDI_IN_USE {
            get {
                return ResourceManager.GetString("VDI_IN_USE", resourceCulture);
            }
        }
        
        internal static string VDI_IS_A_PHYSICAL_DEVICE {
            get {
                return ResourceManager.GetString("VDI_IS_A_PHYSICAL_DEVICE", resourceCulture);
            }
        }
        
        internal static string VDI_IS_NOT_ISO {
            get {
                return ResourceManager.GetString("VDI_IS_NOT_ISO", resourceCulture);
            }
        }
        
        internal static string VDI_NOT_AVAILABLE {
            get {
                return ResourceManager.GetString("VDI_NOT_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string VDI_READONLY {
            get {
                return ResourceManager.GetString("VDI_READONLY", resourceCulture);
            }
        }
        
        internal static string VLAN_TAG_INVALID {
            get {
                return ResourceManager.GetString("VLAN_TAG_INVALID", resourceCulture);
            }
        }
        
        internal static string VM_BAD_POWER_STATE {
            get {
                return ResourceManager.GetString("VM_BAD_POWER_STATE", resourceCulture);
            }
        }
        
        internal static string VM_CANNOT_DELETE_DEFAULT_TEMPLATE {
            get {
                return ResourceManager.GetString("VM_CANNOT_DELETE_DEFAULT_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string VM_DISCONNECT_VDI {
            get {
                return ResourceManager.GetString("VM_DISCONNECT_VDI", resourceCulture);
            }
        }
        
        internal static string VM_DUPLICATE_VBD_DEVICE {
            get {
                return ResourceManager.GetString("VM_DUPLICATE_VBD_DEVICE", resourceCulture);
            }
        }
        
        internal static string VM_FAILED_SHUTDOWN_ACKNOWLEDGMENT {
            get {
                return ResourceManager.GetString("VM_FAILED_SHUTDOWN_ACKNOWLEDGMENT", resourceCulture);
            }
        }
        
        internal static string VM_HVM_REQUIRED {
            get {
                return ResourceManager.GetString("VM_HVM_REQUIRED", resourceCulture);
            }
        }
        
        internal static string VM_IS_TEMPLATE {
            get {
                return ResourceManager.GetString("VM_IS_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string VM_MEMORY_SIZE_TOO_LOW {
            get {
                return ResourceManager.GetString("VM_MEMORY_SIZE_TOO_LOW", resourceCulture);
            }
        }
        
        internal static string VM_MIGRATE_FAILED {
            get {
                return ResourceManager.GetString("VM_MIGRATE_FAILED", resourceCulture);
            }
        }
        
        internal static string VM_MISSING_PV_DRIVERS {
            get {
                return ResourceManager.GetString("VM_MISSING_PV_DRIVERS", resourceCulture);
            }
        }
        
        internal static string VM_NO_CRASHDUMP_SR {
            get {
                return ResourceManager.GetString("VM_NO_CRASHDUMP_SR", resourceCulture);
            }
        }
        
        internal static string VM_NO_SUSPEND_SR {
            get {
                return ResourceManager.GetString("VM_NO_SUSPEND_SR", resourceCulture);
            }
        }
        
        internal static string VM_NO_VCPUS {
            get {
                return ResourceManager.GetString("VM_NO_VCPUS", resourceCulture);
            }
        }
        
        internal static string VM_OLD_PV_DRIVERS {
            get {
                return ResourceManager.GetString("VM_OLD_PV_DRIVERS", resourceCulture);
            }
        }
        
        internal static string VM_REQUIRES_NETWORK {
            get {
                return ResourceManager.GetString("VM_REQUIRES_NETWORK", resourceCulture);
            }
        }
        
        internal static string VM_REQUIRES_SR {
            get {
                return ResourceManager.GetString("VM_REQUIRES_SR", resourceCulture);
            }
        }
        
        internal static string VM_REQUIRES_VDI {
            get {
                return ResourceManager.GetString("VM_REQUIRES_VDI", resourceCulture);
            }
        }
        
        internal static string VM_REVERT_FAILED {
            get {
                return ResourceManager.GetString("VM_REVERT_FAILED", resourceCulture);
            }
        }
        
        internal static string VM_SHUTDOWN_TIMEOUT {
            get {
                return ResourceManager.GetString("VM_SHUTDOWN_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string VM_TOO_MANY_VCPUS {
            get {
                return ResourceManager.GetString("VM_TOO_MANY_VCPUS", resourceCulture);
            }
        }
        
        internal static string VM_UNSAFE_BOOT {
            get {
                return ResourceManager.GetString("VM_UNSAFE_BOOT", resourceCulture);
            }
        }
        
        internal static string VMS_BAD_POWER_STATE {
            get {
                return ResourceManager.GetString("VMS_BAD_POWER_STATE", resourceCulture);
            }
        }
        
        internal static string VMS_IS_NOTRESPONDING {
            get {
                return ResourceManager.GetString("VMS_IS_NOTRESPONDING", resourceCulture);
            }
        }
        
        internal static string VNW_NOT_FOUND {
            get {
                return ResourceManager.GetString("VNW_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string VNW_NOT_SPECIFIED {
            get {
                return ResourceManager.GetString("VNW_NOT_SPECIFIED", resourceCulture);
            }
        }
        
        internal static string XEN_CAN_MODIFY_MAX_NIC_NUMBER {
            get {
                return ResourceManager.GetString("XEN_CAN_MODIFY_MAX_NIC_NUMBER", resourceCulture);
            }
        }
        
        internal static string XEN_CANNNOT_FASTCLONE_SR {
            get {
                return ResourceManager.GetString("XEN_CANNNOT_FASTCLONE_SR", resourceCulture);
            }
        }
        
        internal static string XEN_CANNOT_CREATE_MASTER_SESSION {
            get {
                return ResourceManager.GetString("XEN_CANNOT_CREATE_MASTER_SESSION", resourceCulture);
            }
        }
        
        internal static string XEN_CANNOT_GET_MASTER_ADDRESS {
            get {
                return ResourceManager.GetString("XEN_CANNOT_GET_MASTER_ADDRESS", resourceCulture);
            }
        }
        
        internal static string XEN_CANNOT_GET_MASTER_MANAGER {
            get {
                return ResourceManager.GetString("XEN_CANNOT_GET_MASTER_MANAGER", resourceCulture);
            }
        }
        
        internal static string XEN_CANNOT_LOGIN_SLAVE {
            get {
                return ResourceManager.GetString("XEN_CANNOT_LOGIN_SLAVE", resourceCulture);
            }
        }
        
        internal static string XEN_DATASTORE_NOT_SPECIFIED {
            get {
                return ResourceManager.GetString("XEN_DATASTORE_NOT_SPECIFIED", resourceCulture);
            }
        }
        
        internal static string XEN_DIFFCLONE_FAILURE_DIFFERENT_DATESTORE {
            get {
                return ResourceManager.GetString("XEN_DIFFCLONE_FAILURE_DIFFERENT_DATESTORE", resourceCulture);
            }
        }
        
        internal static string XEN_DISKSIZE_OVER_FREESPACE {
            get {
                return ResourceManager.GetString("XEN_DISKSIZE_OVER_FREESPACE", resourceCulture);
            }
        }
        
        internal static string XEN_DISKTYPE_NOT_ADJUST {
            get {
                return ResourceManager.GetString("XEN_DISKTYPE_NOT_ADJUST", resourceCulture);
            }
        }
        
        internal static string XEN_EDIT_NIC_FAILED {
            get {
                return ResourceManager.GetString("XEN_EDIT_NIC_FAILED", resourceCulture);
            }
        }
        
        internal static string XEN_EMERGENCY_TRANDITION_TO_MASTER_TIMEOUT {
            get {
                return ResourceManager.GetString("XEN_EMERGENCY_TRANDITION_TO_MASTER_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string XEN_ERROR_CANNOT_DESIDE_TARGET_SNAPSHOT {
            get {
                return ResourceManager.GetString("XEN_ERROR_CANNOT_DESIDE_TARGET_SNAPSHOT", resourceCulture);
            }
        }
        
        internal static string XEN_ERROR_CREATE_EDGE_CACHE_NOT_REPLICAVM {
            get {
                return ResourceManager.GetString("XEN_ERROR_CREATE_EDGE_CACHE_NOT_REPLICAVM", resourceCulture);
            }
        }
        
        internal static string XEN_ERROR_DESIGNATE_NEW_MASTER {
            get {
                return ResourceManager.GetString("XEN_ERROR_DESIGNATE_NEW_MASTER", resourceCulture);
            }
        }
        
        internal static string XEN_EXCUTED_POOLMASTER_SWITCH_OPERATION {
            get {
                return ResourceManager.GetString("XEN_EXCUTED_POOLMASTER_SWITCH_OPERATION", resourceCulture);
            }
        }
        
        internal static string XEN_EXCUTING_REPLACE_OPERATION {
            get {
                return ResourceManager.GetString("XEN_EXCUTING_REPLACE_OPERATION", resourceCulture);
            }
        }
        
        internal static string XEN_FAILED_SHUTDOWN_VM_ON_HOST {
            get {
                return ResourceManager.GetString("XEN_FAILED_SHUTDOWN_VM_ON_HOST", resourceCulture);
            }
        }
        
        internal static string XEN_HOST_PARAMATER_INVALID {
            get {
                return ResourceManager.GetString("XEN_HOST_PARAMATER_INVALID", resourceCulture);
            }
        }
        
        internal static string XEN_IMAGE_NOT_FOUND {
            get {
                return ResourceManager.GetString("XEN_IMAGE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string XEN_INVALID_POSITION_OR_CONTROLLER {
            get {
                return ResourceManager.GetString("XEN_INVALID_POSITION_OR_CONTROLLER", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_ACTIVE_VM_EXISTS {
            get {
                return ResourceManager.GetString("XEN_LOG_ACTIVE_VM_EXISTS", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_API_NOT_FOUND {
            get {
                return ResourceManager.GetString("XEN_LOG_API_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_CANCEL_END {
            get {
                return ResourceManager.GetString("XEN_LOG_CANCEL_END", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_CANCEL_START {
            get {
                return ResourceManager.GetString("XEN_LOG_CANCEL_START", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_CANNOT_HOT_PLUG {
            get {
                return ResourceManager.GetString("XEN_LOG_CANNOT_HOT_PLUG", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_CMDB_ASSERT_ERROR {
            get {
                return ResourceManager.GetString("XEN_LOG_CMDB_ASSERT_ERROR", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_CONNECTION_ERROR_SERVER {
            get {
                return ResourceManager.GetString("XEN_LOG_CONNECTION_ERROR_SERVER", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_CUSTOMIZE_FAILED {
            get {
                return ResourceManager.GetString("XEN_LOG_CUSTOMIZE_FAILED", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_DISK_NAME_INVALID {
            get {
                return ResourceManager.GetString("XEN_LOG_DISK_NAME_INVALID", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_DUPLICATE {
            get {
                return ResourceManager.GetString("XEN_LOG_DUPLICATE", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_HAS_NON_SHARED_DISK {
            get {
                return ResourceManager.GetString("XEN_LOG_HAS_NON_SHARED_DISK", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_HOST_DISABLE_ERROR {
            get {
                return ResourceManager.GetString("XEN_LOG_HOST_DISABLE_ERROR", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_HOST_ENABLE_ERROR {
            get {
                return ResourceManager.GetString("XEN_LOG_HOST_ENABLE_ERROR", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_HOST_HAS_MAX_COUNT_ERROR {
            get {
                return ResourceManager.GetString("XEN_LOG_HOST_HAS_MAX_COUNT_ERROR", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_HOST_IS_NOT_SUPPORT {
            get {
                return ResourceManager.GetString("XEN_LOG_HOST_IS_NOT_SUPPORT", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_NOT_EMPTY_ALLOWED_DEVICE {
            get {
                return ResourceManager.GetString("XEN_LOG_NOT_EMPTY_ALLOWED_DEVICE", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_NOT_FOUND_DISK {
            get {
                return ResourceManager.GetString("XEN_LOG_NOT_FOUND_DISK", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_NOT_FOUND_FROZENREPLICA {
            get {
                return ResourceManager.GetString("XEN_LOG_NOT_FOUND_FROZENREPLICA", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_NOT_FOUND_MACHINE {
            get {
                return ResourceManager.GetString("XEN_LOG_NOT_FOUND_MACHINE", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_NOT_FOUND_MANAGER {
            get {
                return ResourceManager.GetString("XEN_LOG_NOT_FOUND_MANAGER", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_NOT_FOUND_NETWORK {
            get {
                return ResourceManager.GetString("XEN_LOG_NOT_FOUND_NETWORK", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_NOT_FOUND_SNAPSHOT {
            get {
                return ResourceManager.GetString("XEN_LOG_NOT_FOUND_SNAPSHOT", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_NOT_FOUND_VM {
            get {
                return ResourceManager.GetString("XEN_LOG_NOT_FOUND_VM", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_NOT_FOUND_VMS {
            get {
                return ResourceManager.GetString("XEN_LOG_NOT_FOUND_VMS", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_OPERATION_END {
            get {
                return ResourceManager.GetString("XEN_LOG_OPERATION_END", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_OPERATION_NOT_SUPPORT_VERSION {
            get {
                return ResourceManager.GetString("XEN_LOG_OPERATION_NOT_SUPPORT_VERSION", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_OPERATION_START {
            get {
                return ResourceManager.GetString("XEN_LOG_OPERATION_START", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_PARAMETER_EMPTY {
            get {
                return ResourceManager.GetString("XEN_LOG_PARAMETER_EMPTY", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_PARAMETER_NULL {
            get {
                return ResourceManager.GetString("XEN_LOG_PARAMETER_NULL", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_POOL_MASTER_REMOVE_ERROR {
            get {
                return ResourceManager.GetString("XEN_LOG_POOL_MASTER_REMOVE_ERROR", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_SNAPSHOT_NAME_EMPTY {
            get {
                return ResourceManager.GetString("XEN_LOG_SNAPSHOT_NAME_EMPTY", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_VM_IN_PROCESS {
            get {
                return ResourceManager.GetString("XEN_LOG_VM_IN_PROCESS", resourceCulture);
            }
        }
        
        internal static string XEN_LOG_WARNING_FAILED_START {
            get {
                return ResourceManager.GetString("XEN_LOG_WARNING_FAILED_START", resourceCulture);
            }
        }
        
        internal static string XEN_NFS_SCAN_SKIP {
            get {
                return ResourceManager.GetString("XEN_NFS_SCAN_SKIP", resourceCulture);
            }
        }
        
        internal static string XEN_NIC_DEVICE_ALREADY_CONNECT {
            get {
                return ResourceManager.GetString("XEN_NIC_DEVICE_ALREADY_CONNECT", resourceCulture);
            }
        }
        
        internal static string XEN_NOT_FOUND_DATASTORE_IN_CREATE_USERDISK {
            get {
                return ResourceManager.GetString("XEN_NOT_FOUND_DATASTORE_IN_CREATE_USERDISK", resourceCulture);
            }
        }
        
        internal static string XEN_NOT_FOUND_HOST {
            get {
                return ResourceManager.GetString("XEN_NOT_FOUND_HOST", resourceCulture);
            }
        }
        
        internal static string XEN_NOTSUPPORT_DISCONNECT_NETWORK {
            get {
                return ResourceManager.GetString("XEN_NOTSUPPORT_DISCONNECT_NETWORK", resourceCulture);
            }
        }
        
        internal static string XEN_NOTSUPPORT_DISK_MODIFY {
            get {
                return ResourceManager.GetString("XEN_NOTSUPPORT_DISK_MODIFY", resourceCulture);
            }
        }
        
        internal static string XEN_OVER_DISKCOUNT {
            get {
                return ResourceManager.GetString("XEN_OVER_DISKCOUNT", resourceCulture);
            }
        }
        
        internal static string XEN_RECOVER_SLAVES_TIMEOUT {
            get {
                return ResourceManager.GetString("XEN_RECOVER_SLAVES_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string XEN_REPLACE_CANNOT_CREATE_NEW_MASTER_SESSION {
            get {
                return ResourceManager.GetString("XEN_REPLACE_CANNOT_CREATE_NEW_MASTER_SESSION", resourceCulture);
            }
        }
        
        internal static string XEN_REPLACE_NOT_IN_SAME_POOL {
            get {
                return ResourceManager.GetString("XEN_REPLACE_NOT_IN_SAME_POOL", resourceCulture);
            }
        }
        
        internal static string XEN_REPLACE_OPERATION_TIMEOUT {
            get {
                return ResourceManager.GetString("XEN_REPLACE_OPERATION_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string XEN_REPLACE_TARGET_ALREADY_MASTER {
            get {
                return ResourceManager.GetString("XEN_REPLACE_TARGET_ALREADY_MASTER", resourceCulture);
            }
        }
        
        internal static string XEN_SEMAPHORE_TIMEOUT {
            get {
                return ResourceManager.GetString("XEN_SEMAPHORE_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string XEN_SNAPSHOT_NAME_ALREADY_USED {
            get {
                return ResourceManager.GetString("XEN_SNAPSHOT_NAME_ALREADY_USED", resourceCulture);
            }
        }
        
        internal static string XEN_SYSTEM_DISK_NOT_FOUND {
            get {
                return ResourceManager.GetString("XEN_SYSTEM_DISK_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string XEN_TEMPLATE_NAME_ALREADY_USED {
            get {
                return ResourceManager.GetString("XEN_TEMPLATE_NAME_ALREADY_USED", resourceCulture);
            }
        }
        
        internal static string XEN_VDI_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("XEN_VDI_ALREADY_EXISTS", resourceCulture);
            }
        }
        
        internal static string XEN_VDI_USED_BY_ACTIVE_VM {
            get {
                return ResourceManager.GetString("XEN_VDI_USED_BY_ACTIVE_VM", resourceCulture);
            }
        }
        
        internal static string XEN_VM_NOT_HALTED {
            get {
                return ResourceManager.GetString("XEN_VM_NOT_HALTED", resourceCulture);
            }
        }
        
        internal static string XEN_VM_NOT_ON {
            get {
                return ResourceManager.GetString("XEN_VM_NOT_ON", resourceCulture);
            }
        }
        
        internal static string XENSERVER_CERTIFICATIONFAILED {
            get {
                return ResourceManager.GetString("XENSERVER_CERTIFICATIONFAILED", resourceCulture);
            }
        }
        
        internal static string XENSERVER_CONNECTFAILED {
            get {
                return ResourceManager.GetString("XENSERVER_CONNECTFAILED", resourceCulture);
            }
        }
        
        internal static string XENSERVER_STORAGE_PATHFAILURE {
            get {
                return ResourceManager.GetString("XENSERVER_STORAGE_PATHFAILURE", resourceCulture);
            }
        }
        
        internal static string XMLRPC_UNMARSHAL_FAILED {
            get {
                return ResourceManager.GetString("XMLRPC_UNMARSHAL_FAILED", resourceCulture);
            }
        }
    }
}
