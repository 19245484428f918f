namespace ZenvoNor.Provider.VM.Kvm {
    #pragma warning disable 1591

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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.Provider.VM.Kvm.Resources", typeof(Resources).Assembly);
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
        
        internal static string LOG_DELETE_VM {
            get {
                return ResourceManager.GetString("LOG_DELETE_VM", resourceCulture);
            }
        }
        
        internal static string LOG_KEEP_VM {
            get {
                return ResourceManager.GetString("LOG_KEEP_VM", resourceCulture);
            }
        }
        
        internal static string MGS_CPUTUNE_CONFIG_FAILURE {
            get {
                return ResourceManager.GetString("MGS_CPUTUNE_CONFIG_FAILURE", resourceCulture);
            }
        }
        
        internal static string MSG_ACCESS_DENIED {
            get {
                return ResourceManager.GetString("MSG_ACCESS_DENIED", resourceCulture);
            }
        }
        
        internal static string MSG_BAD_POWER_STATE {
            get {
                return ResourceManager.GetString("MSG_BAD_POWER_STATE", resourceCulture);
            }
        }
        
        internal static string MSG_CANCEL_END {
            get {
                return ResourceManager.GetString("MSG_CANCEL_END", resourceCulture);
            }
        }
        
        internal static string MSG_CMDB_ASSERT_ERROR {
            get {
                return ResourceManager.GetString("MSG_CMDB_ASSERT_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_CONNECTION_ERROR_SERVER {
            get {
                return ResourceManager.GetString("MSG_CONNECTION_ERROR_SERVER", resourceCulture);
            }
        }
        
        internal static string MSG_DEVICE_BOOT_SET {
            get {
                return ResourceManager.GetString("MSG_DEVICE_BOOT_SET", resourceCulture);
            }
        }
        
        internal static string MSG_DIFFERENT_HOST {
            get {
                return ResourceManager.GetString("MSG_DIFFERENT_HOST", resourceCulture);
            }
        }
        
        internal static string MSG_DISCONNECT_DISK {
            get {
                return ResourceManager.GetString("MSG_DISCONNECT_DISK", resourceCulture);
            }
        }
        
        internal static string MSG_DISK_IN_PROFILE {
            get {
                return ResourceManager.GetString("MSG_DISK_IN_PROFILE", resourceCulture);
            }
        }
        
        internal static string MSG_DISK_IN_USE {
            get {
                return ResourceManager.GetString("MSG_DISK_IN_USE", resourceCulture);
            }
        }
        
        internal static string MSG_DISK_IOPS_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("MSG_DISK_IOPS_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string MSG_DISK_POSITION_TAKEN {
            get {
                return ResourceManager.GetString("MSG_DISK_POSITION_TAKEN", resourceCulture);
            }
        }
        
        internal static string MSG_DISK_POSITION_UNAVAILABLE {
            get {
                return ResourceManager.GetString("MSG_DISK_POSITION_UNAVAILABLE", resourceCulture);
            }
        }
        
        internal static string MSG_DISK_SHARED {
            get {
                return ResourceManager.GetString("MSG_DISK_SHARED", resourceCulture);
            }
        }
        
        internal static string MSG_DUPLICAE_NETWORK_NAME {
            get {
                return ResourceManager.GetString("MSG_DUPLICAE_NETWORK_NAME", resourceCulture);
            }
        }
        
        internal static string MSG_DUPLICAE_NETWORK_NAME_ID {
            get {
                return ResourceManager.GetString("MSG_DUPLICAE_NETWORK_NAME_ID", resourceCulture);
            }
        }
        
        internal static string MSG_DUPLICAE_POOL_NAME {
            get {
                return ResourceManager.GetString("MSG_DUPLICAE_POOL_NAME", resourceCulture);
            }
        }
        
        internal static string MSG_DUPLICATE {
            get {
                return ResourceManager.GetString("MSG_DUPLICATE", resourceCulture);
            }
        }
        
        internal static string MSG_DUPLICATE_MAC {
            get {
                return ResourceManager.GetString("MSG_DUPLICATE_MAC", resourceCulture);
            }
        }
        
        internal static string MSG_DUPLICATE_NETWORK_NAME_INACTIVE_INTERFACE {
            get {
                return ResourceManager.GetString("MSG_DUPLICATE_NETWORK_NAME_INACTIVE_INTERFACE", resourceCulture);
            }
        }
        
        internal static string MSG_DUPLICATE_NETWORK_NAME_INACTIVE_NETWORK {
            get {
                return ResourceManager.GetString("MSG_DUPLICATE_NETWORK_NAME_INACTIVE_NETWORK", resourceCulture);
            }
        }
        
        internal static string MSG_DUPLICATE_NETWORK_NAME_NETWORK {
            get {
                return ResourceManager.GetString("MSG_DUPLICATE_NETWORK_NAME_NETWORK", resourceCulture);
            }
        }
        
        internal static string MSG_DUPLICATE_POOL_NAME_INACTIVE {
            get {
                return ResourceManager.GetString("MSG_DUPLICATE_POOL_NAME_INACTIVE", resourceCulture);
            }
        }
        
        internal static string MSG_DUPLICATE_UUID_POWERSTATUS {
            get {
                return ResourceManager.GetString("MSG_DUPLICATE_UUID_POWERSTATUS", resourceCulture);
            }
        }
        
        internal static string MSG_DUPLICATE_VLAN {
            get {
                return ResourceManager.GetString("MSG_DUPLICATE_VLAN", resourceCulture);
            }
        }
        
        internal static string MSG_DUPLICATE_VM_UUID {
            get {
                return ResourceManager.GetString("MSG_DUPLICATE_VM_UUID", resourceCulture);
            }
        }
        
        internal static string MSG_DUPLICATED_HOST {
            get {
                return ResourceManager.GetString("MSG_DUPLICATED_HOST", resourceCulture);
            }
        }
        
        internal static string MSG_FAIL_DELETE_VM {
            get {
                return ResourceManager.GetString("MSG_FAIL_DELETE_VM", resourceCulture);
            }
        }
        
        internal static string MSG_FAIL_SELECT_VMS {
            get {
                return ResourceManager.GetString("MSG_FAIL_SELECT_VMS", resourceCulture);
            }
        }
        
        internal static string MSG_HOST_IS_NOT_SUPPORT {
            get {
                return ResourceManager.GetString("MSG_HOST_IS_NOT_SUPPORT", resourceCulture);
            }
        }
        
        internal static string MSG_IDE_DISK_DISABLE_BOOT {
            get {
                return ResourceManager.GetString("MSG_IDE_DISK_DISABLE_BOOT", resourceCulture);
            }
        }
        
        internal static string MSG_INVALID_CORE_NUM {
            get {
                return ResourceManager.GetString("MSG_INVALID_CORE_NUM", resourceCulture);
            }
        }
        
        internal static string MSG_INVALID_DISK_POSITION {
            get {
                return ResourceManager.GetString("MSG_INVALID_DISK_POSITION", resourceCulture);
            }
        }
        
        internal static string MSG_INVALID_HOST_SETTING {
            get {
                return ResourceManager.GetString("MSG_INVALID_HOST_SETTING", resourceCulture);
            }
        }
        
        internal static string MSG_INVALID_MANAGER_TYPE {
            get {
                return ResourceManager.GetString("MSG_INVALID_MANAGER_TYPE", resourceCulture);
            }
        }
        
        internal static string MSG_INVALID_MEMORY {
            get {
                return ResourceManager.GetString("MSG_INVALID_MEMORY", resourceCulture);
            }
        }
        
        internal static string MSG_INVALID_URL_FORMAT {
            get {
                return ResourceManager.GetString("MSG_INVALID_URL_FORMAT", resourceCulture);
            }
        }
        
        internal static string MSG_INVALID_VLAN_CONFIG {
            get {
                return ResourceManager.GetString("MSG_INVALID_VLAN_CONFIG", resourceCulture);
            }
        }
        
        internal static string MSG_ISO_MOUNT_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("MSG_ISO_MOUNT_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string MSG_LOCK_WAIT_TIMEOUT {
            get {
                return ResourceManager.GetString("MSG_LOCK_WAIT_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string MSG_LOOPBACK_VM_CONSOLE {
            get {
                return ResourceManager.GetString("MSG_LOOPBACK_VM_CONSOLE", resourceCulture);
            }
        }
        
        internal static string MSG_MIGRATE_FAILURE {
            get {
                return ResourceManager.GetString("MSG_MIGRATE_FAILURE", resourceCulture);
            }
        }
        
        internal static string MSG_NETWORK_BRIDGE_VLAN {
            get {
                return ResourceManager.GetString("MSG_NETWORK_BRIDGE_VLAN", resourceCulture);
            }
        }
        
        internal static string MSG_NETWORK_EXSITS {
            get {
                return ResourceManager.GetString("MSG_NETWORK_EXSITS", resourceCulture);
            }
        }
        
        internal static string MSG_NETWORK_UNTAGGED_BRIDGE {
            get {
                return ResourceManager.GetString("MSG_NETWORK_UNTAGGED_BRIDGE", resourceCulture);
            }
        }
        
        internal static string MSG_NIC_BANDWIDTH_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("MSG_NIC_BANDWIDTH_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string MSG_NIC_DISCONNECT_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("MSG_NIC_DISCONNECT_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string MSG_NIC_NONETWORK_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("MSG_NIC_NONETWORK_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string MSG_NMI_NOT_SUPPORT {
            get {
                return ResourceManager.GetString("MSG_NMI_NOT_SUPPORT", resourceCulture);
            }
        }
        
        internal static string MSG_NO_GOOD_DATACENTER {
            get {
                return ResourceManager.GetString("MSG_NO_GOOD_DATACENTER", resourceCulture);
            }
        }
        
        internal static string MSG_NO_VM_CONSOLE_AVAILABLE {
            get {
                return ResourceManager.GetString("MSG_NO_VM_CONSOLE_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string MSG_NO_VM_DB_ENTRY {
            get {
                return ResourceManager.GetString("MSG_NO_VM_DB_ENTRY", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_ABSOLUTE_PATH {
            get {
                return ResourceManager.GetString("MSG_NOT_ABSOLUTE_PATH", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_FOUND_DATA {
            get {
                return ResourceManager.GetString("MSG_NOT_FOUND_DATA", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_FOUND_DATACENTER {
            get {
                return ResourceManager.GetString("MSG_NOT_FOUND_DATACENTER", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_FOUND_DEVICE {
            get {
                return ResourceManager.GetString("MSG_NOT_FOUND_DEVICE", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_FOUND_FILE {
            get {
                return ResourceManager.GetString("MSG_NOT_FOUND_FILE", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_FOUND_IMAGE {
            get {
                return ResourceManager.GetString("MSG_NOT_FOUND_IMAGE", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_FOUND_INTERFACE {
            get {
                return ResourceManager.GetString("MSG_NOT_FOUND_INTERFACE", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_FOUND_MANAGER {
            get {
                return ResourceManager.GetString("MSG_NOT_FOUND_MANAGER", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_FOUND_NETWORK {
            get {
                return ResourceManager.GetString("MSG_NOT_FOUND_NETWORK", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_FOUND_NETWORK2 {
            get {
                return ResourceManager.GetString("MSG_NOT_FOUND_NETWORK2", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_FOUND_NIC {
            get {
                return ResourceManager.GetString("MSG_NOT_FOUND_NIC", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_FOUND_POOL {
            get {
                return ResourceManager.GetString("MSG_NOT_FOUND_POOL", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_FOUND_PORTGROUP {
            get {
                return ResourceManager.GetString("MSG_NOT_FOUND_PORTGROUP", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_FOUND_SYSTEM_DISK {
            get {
                return ResourceManager.GetString("MSG_NOT_FOUND_SYSTEM_DISK", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_FOUND_VM_CONFIG {
            get {
                return ResourceManager.GetString("MSG_NOT_FOUND_VM_CONFIG", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_SUPPORT_BOND {
            get {
                return ResourceManager.GetString("MSG_NOT_SUPPORT_BOND", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_SUPPORT_CONTROLLERTYPE {
            get {
                return ResourceManager.GetString("MSG_NOT_SUPPORT_CONTROLLERTYPE", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_SUPPORT_DELETE_DIR {
            get {
                return ResourceManager.GetString("MSG_NOT_SUPPORT_DELETE_DIR", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_SUPPORT_DISK_TYPE {
            get {
                return ResourceManager.GetString("MSG_NOT_SUPPORT_DISK_TYPE", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_SUPPORT_FOLDER {
            get {
                return ResourceManager.GetString("MSG_NOT_SUPPORT_FOLDER", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_SUPPORT_LVM_THIN {
            get {
                return ResourceManager.GetString("MSG_NOT_SUPPORT_LVM_THIN", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_SUPPORT_NETWORK_TYPE {
            get {
                return ResourceManager.GetString("MSG_NOT_SUPPORT_NETWORK_TYPE", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_SUPPORT_PORTGROUP {
            get {
                return ResourceManager.GetString("MSG_NOT_SUPPORT_PORTGROUP", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_SUPPORT_RESIZE_LVM {
            get {
                return ResourceManager.GetString("MSG_NOT_SUPPORT_RESIZE_LVM", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_SUPPORT_RESIZE_OVERLAY {
            get {
                return ResourceManager.GetString("MSG_NOT_SUPPORT_RESIZE_OVERLAY", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_SUPPORT_SCSI {
            get {
                return ResourceManager.GetString("MSG_NOT_SUPPORT_SCSI", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_SUPPORT_SHRINK_DISK {
            get {
                return ResourceManager.GetString("MSG_NOT_SUPPORT_SHRINK_DISK", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_SUPPORT_SUBTYPE {
            get {
                return ResourceManager.GetString("MSG_NOT_SUPPORT_SUBTYPE", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_SUPPORT_TEMPLATE {
            get {
                return ResourceManager.GetString("MSG_NOT_SUPPORT_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string MSG_PARAMETER_EMPTY {
            get {
                return ResourceManager.GetString("MSG_PARAMETER_EMPTY", resourceCulture);
            }
        }
        
        internal static string MSG_PARAMETER_INVALID {
            get {
                return ResourceManager.GetString("MSG_PARAMETER_INVALID", resourceCulture);
            }
        }
        
        internal static string MSG_PARAMETER_NULL {
            get {
                return ResourceManager.GetString("MSG_PARAMETER_NULL", resourceCulture);
            }
        }
        
        internal static string MSG_PCI_FULL {
            get {
                return ResourceManager.GetString("MSG_PCI_FULL", resourceCulture);
            }
        }
        
        internal static string MSG_PCI_FULL_CONTROLLER {
            get {
                return ResourceManager.GetString("MSG_PCI_FULL_CONTROLLER", resourceCulture);
            }
        }
        
        internal static string MSG_RECYCLE_REPLICA_FAILURE {
            get {
                return ResourceManager.GetString("MSG_RECYCLE_REPLICA_FAILURE", resourceCulture);
            }
        }
        
        internal static string MSG_RECYCLE_REPLICA_SUCCESS {
            get {
                return ResourceManager.GetString("MSG_RECYCLE_REPLICA_SUCCESS", resourceCulture);
            }
        }
        
        internal static string MSG_REPLICA_DATACENTER_ERROR {
            get {
                return ResourceManager.GetString("MSG_REPLICA_DATACENTER_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_REPLICA_VMS_ERROR {
            get {
                return ResourceManager.GetString("MSG_REPLICA_VMS_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_RESIZE_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("MSG_RESIZE_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string MSG_SEMAPHORE_TIMEOUT {
            get {
                return ResourceManager.GetString("MSG_SEMAPHORE_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string MSG_SKIP_COLLECT {
            get {
                return ResourceManager.GetString("MSG_SKIP_COLLECT", resourceCulture);
            }
        }
        
        internal static string MSG_SNAPSHOT_NOT_SUPPORT_DISK {
            get {
                return ResourceManager.GetString("MSG_SNAPSHOT_NOT_SUPPORT_DISK", resourceCulture);
            }
        }
        
        internal static string MSG_SNAPSHOT_NOT_SUPPORT_VM {
            get {
                return ResourceManager.GetString("MSG_SNAPSHOT_NOT_SUPPORT_VM", resourceCulture);
            }
        }
        
        internal static string MSG_STORAGE_MOD_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("MSG_STORAGE_MOD_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string MSG_SYSTEMDISK_BUSUNIT {
            get {
                return ResourceManager.GetString("MSG_SYSTEMDISK_BUSUNIT", resourceCulture);
            }
        }
        
        internal static string MSG_SYSTEMDISK_CONTROLLERUNIT {
            get {
                return ResourceManager.GetString("MSG_SYSTEMDISK_CONTROLLERUNIT", resourceCulture);
            }
        }
        
        internal static string MSG_SYSTEMDISK_SLOT {
            get {
                return ResourceManager.GetString("MSG_SYSTEMDISK_SLOT", resourceCulture);
            }
        }
        
        internal static string MSG_TEMPLATE_NAME_USED {
            get {
                return ResourceManager.GetString("MSG_TEMPLATE_NAME_USED", resourceCulture);
            }
        }
        
        internal static string MSG_TRANSPORT_UNSUPORTED {
            get {
                return ResourceManager.GetString("MSG_TRANSPORT_UNSUPORTED", resourceCulture);
            }
        }
        
        internal static string MSG_VIRTIO_DISK_DISABLE_BOOT {
            get {
                return ResourceManager.GetString("MSG_VIRTIO_DISK_DISABLE_BOOT", resourceCulture);
            }
        }
        
        internal static string MSG_VLAN_IN_USE {
            get {
                return ResourceManager.GetString("MSG_VLAN_IN_USE", resourceCulture);
            }
        }
        
        internal static string MSG_VM_BAD_POWER_STATE {
            get {
                return ResourceManager.GetString("MSG_VM_BAD_POWER_STATE", resourceCulture);
            }
        }
        
        internal static string MSG_VM_NAME_USED {
            get {
                return ResourceManager.GetString("MSG_VM_NAME_USED", resourceCulture);
            }
        }
        
        internal static string MSG_VM_NAME_WHITESPACE {
            get {
                return ResourceManager.GetString("MSG_VM_NAME_WHITESPACE", resourceCulture);
            }
        }
        
        internal static string MSG_VM_NOT_OFF {
            get {
                return ResourceManager.GetString("MSG_VM_NOT_OFF", resourceCulture);
            }
        }
        
        internal static string MSG_VM_NOT_ON {
            get {
                return ResourceManager.GetString("MSG_VM_NOT_ON", resourceCulture);
            }
        }
        
        internal static string MSG_VMS_DISCONNECT {
            get {
                return ResourceManager.GetString("MSG_VMS_DISCONNECT", resourceCulture);
            }
        }
        
        internal static string MSG_VMS_NOT_DISCONNECTED {
            get {
                return ResourceManager.GetString("MSG_VMS_NOT_DISCONNECTED", resourceCulture);
            }
        }
        
        internal static string MSG_VMS_NOT_OFF {
            get {
                return ResourceManager.GetString("MSG_VMS_NOT_OFF", resourceCulture);
            }
        }
        
        internal static string NOT_FOUND_NEW_VOLUME {
            get {
                return ResourceManager.GetString("NOT_FOUND_NEW_VOLUME", resourceCulture);
            }
        }
        
        internal static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        internal static string VIRTUAL_SWITCH {
            get {
                return ResourceManager.GetString("VIRTUAL_SWITCH", resourceCulture);
            }
        }
    }
}
