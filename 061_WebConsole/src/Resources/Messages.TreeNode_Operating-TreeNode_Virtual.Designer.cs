namespace Resources {
    public partial class Messages {

        /// <summary>
        ///   Looks up a localized string similar to Operating.
        /// </summary>
        public static string TreeNode_Operating_Root {
            get {
                return ResourceManager.GetString("TreeNode_Operating_Root", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Portal.
        /// </summary>
        public static string TreeNode_Portal_Root {
            get {
                return ResourceManager.GetString("TreeNode_Portal_Root", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AppUpdate.
        /// </summary>
        public static string TreeNode_Resource_AppUpdate {
            get {
                return ResourceManager.GetString("TreeNode_Resource_AppUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BackupImage.
        /// </summary>
        public static string TreeNode_Resource_BackupImage {
            get {
                return ResourceManager.GetString("TreeNode_Resource_BackupImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BackupTask.
        /// </summary>
        public static string TreeNode_Resource_BackupTask {
            get {
                return ResourceManager.GetString("TreeNode_Resource_BackupTask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device.
        /// </summary>
        public static string TreeNode_Resource_Device {
            get {
                return ResourceManager.GetString("TreeNode_Resource_Device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firewall.
        /// </summary>
        public static string TreeNode_Resource_Firewall {
            get {
                return ResourceManager.GetString("TreeNode_Resource_Firewall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HostProfile.
        /// </summary>
        public static string TreeNode_Resource_HostProfile {
            get {
                return ResourceManager.GetString("TreeNode_Resource_HostProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LoadBalancer.
        /// </summary>
        public static string TreeNode_Resource_LoadBalancer {
            get {
                return ResourceManager.GetString("TreeNode_Resource_LoadBalancer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Machine.
        /// </summary>
        public static string TreeNode_Resource_Machine {
            get {
                return ResourceManager.GetString("TreeNode_Resource_Machine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MachineProfile.
        /// </summary>
        public static string TreeNode_Resource_MachineProfile {
            get {
                return ResourceManager.GetString("TreeNode_Resource_MachineProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MonitorProfile.
        /// </summary>
        public static string TreeNode_Resource_MonitorProfile {
            get {
                return ResourceManager.GetString("TreeNode_Resource_MonitorProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NetworkDevice.
        /// </summary>
        public static string TreeNode_Resource_NetworkDevice {
            get {
                return ResourceManager.GetString("TreeNode_Resource_NetworkDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OSImage.
        /// </summary>
        public static string TreeNode_Resource_OsImage {
            get {
                return ResourceManager.GetString("TreeNode_Resource_OsImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Other.
        /// </summary>
        public static string TreeNode_Resource_Other {
            get {
                return ResourceManager.GetString("TreeNode_Resource_Other", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Profile.
        /// </summary>
        public static string TreeNode_Resource_Profile {
            get {
                return ResourceManager.GetString("TreeNode_Resource_Profile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resource.
        /// </summary>
        public static string TreeNode_Resource_Root {
            get {
                return ResourceManager.GetString("TreeNode_Resource_Root", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scenario.
        /// </summary>
        public static string TreeNode_Resource_Scenario {
            get {
                return ResourceManager.GetString("TreeNode_Resource_Scenario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Script.
        /// </summary>
        public static string TreeNode_Resource_Script {
            get {
                return ResourceManager.GetString("TreeNode_Resource_Script", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Software.
        /// </summary>
        public static string TreeNode_Resource_Software {
            get {
                return ResourceManager.GetString("TreeNode_Resource_Software", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Storage.
        /// </summary>
        public static string TreeNode_Resource_Storage {
            get {
                return ResourceManager.GetString("TreeNode_Resource_Storage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch.
        /// </summary>
        public static string TreeNode_Resource_Switch {
            get {
                return ResourceManager.GetString("TreeNode_Resource_Switch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Template.
        /// </summary>
        public static string TreeNode_Resource_Template {
            get {
                return ResourceManager.GetString("TreeNode_Resource_Template", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Virtual.
        /// </summary>
        public static string TreeNode_Virtual_Root {
            get {
                return ResourceManager.GetString("TreeNode_Virtual_Root", resourceCulture);
            }
        }
    }
}
