namespace ZenvoNor.DataAccess {
    using System;
    
    
    /// <summary>
    ///   Strongly typed resource class of the data access layer (its Resource.resx: the messages of
    ///   the data access classes). Written from the callers, since the generated file is not in the tree.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resource() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.DataAccess.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   The identifier {0} is not specified.
        /// </summary>
        internal static string NOT_APPOINT_IDENTIFIER {
            get {
                return ResourceManager.GetString("NOT_APPOINT_IDENTIFIER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The machine {0} is not running.
        /// </summary>
        internal static string NOT_RUNNING {
            get {
                return ResourceManager.GetString("NOT_RUNNING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The collection {0} holds no data.
        /// </summary>
        internal static string NOT_DATA_FOR_COLLECTION {
            get {
                return ResourceManager.GetString("NOT_DATA_FOR_COLLECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Standard Policy (Manager)
        /// </summary>
        internal static string DefaultManagerPolicyName {
            get {
                return ResourceManager.GetString("DefaultManagerPolicyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The input data is invalid: {0}
        /// </summary>
        internal static string ArgumentExceptionInvalidInputData {
            get {
                return ResourceManager.GetString("ArgumentExceptionInvalidInputData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Maximum and minimum running count
        /// </summary>
        internal static string MaxMinRunningCount {
            get {
                return ResourceManager.GetString("MaxMinRunningCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A record with the same name already exists.
        /// </summary>
        internal static string UNIQUE_ERROR {
            get {
                return ResourceManager.GetString("UNIQUE_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The distribution method of the scenario was not found.
        /// </summary>
        internal static string SysDeploymentServer_NotFoundDistributionMethod {
            get {
                return ResourceManager.GetString("SysDeploymentServer_NotFoundDistributionMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The image {0} was not found in the group {1}.
        /// </summary>
        internal static string SysDeploymentServer_NotFoundImageInGroup {
            get {
                return ResourceManager.GetString("SysDeploymentServer_NotFoundImageInGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The image {0} was not found in the machine {1}.
        /// </summary>
        internal static string SysDeploymentServer_NotFoundImageInMachine {
            get {
                return ResourceManager.GetString("SysDeploymentServer_NotFoundImageInMachine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The image {0} was not found in the server definition {1}.
        /// </summary>
        internal static string SysDeploymentServer_NotFoundImageInServerDefinition {
            get {
                return ResourceManager.GetString("SysDeploymentServer_NotFoundImageInServerDefinition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to get the backup information or the image name.
        /// </summary>
        internal static string SysDeploymentServer_FailedToGetBackupInformationOrImageName {
            get {
                return ResourceManager.GetString("SysDeploymentServer_FailedToGetBackupInformationOrImageName", resourceCulture);
            }
        }
    }
}
