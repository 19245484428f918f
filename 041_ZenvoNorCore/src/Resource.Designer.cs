namespace ZenvoNor.Core {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
#if DUPLICATE_CoreResource // the class attributes and shared members stand in 038_ZenvoNor/src/Core/Resource.Designer.cs
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
#endif
    internal partial class Resource {
        
#if DUPLICATE_CoreResource // the class attributes and shared members stand in 038_ZenvoNor/src/Core/Resource.Designer.cs
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.Core.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to update custom object for using..
        /// </summary>
        internal static string FailedToUpdateCustomObjectForUsing {
            get {
                return ResourceManager.GetString("FailedToUpdateCustomObjectForUsing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to update &apos;node&apos;. .
        /// </summary>
        internal static string FailedToUpdateNode {
            get {
                return ResourceManager.GetString("FailedToUpdateNode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to update &apos;policy&apos;. .
        /// </summary>
        internal static string FailedToUpdatePolicy {
            get {
                return ResourceManager.GetString("FailedToUpdatePolicy", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Failed to update &apos;prodoct name&apos;. .
        /// </summary>
        internal static string FailedToUpdateProductName {
            get {
                return ResourceManager.GetString("FailedToUpdateProductName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Identifier alerady exist.({0}).
        /// </summary>
        internal static string IdentifierAlreadyExist {
            get {
                return ResourceManager.GetString("IdentifierAlreadyExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name alerady exist.({0}).
        /// </summary>
        internal static string NameAlreadyExist {
            get {
                return ResourceManager.GetString("NameAlreadyExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Node id alreadt exist in the other node..
        /// </summary>
        internal static string NodeIdAlreadyExist {
            get {
                return ResourceManager.GetString("NodeIdAlreadyExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Node name alerady exilt.({0}).
        /// </summary>
        internal static string NodeNameAlreadyExist {
            get {
                return ResourceManager.GetString("NodeNameAlreadyExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value of identifier tag isn&apos;t format with regex.
        /// </summary>
        internal static string NotFormatIdentifier {
            get {
                return ResourceManager.GetString("NotFormatIdentifier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value of name tag isn&apos;t format with regex.
        /// </summary>
        internal static string NotFormatName {
            get {
                return ResourceManager.GetString("NotFormatName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value of &apos;id&apos; tag int &apos;node&apos; tag isn&apos;t format with regex.
        /// </summary>
        internal static string NotFormatNodeId {
            get {
                return ResourceManager.GetString("NotFormatNodeId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value of &apos;name&apos; tag in &apos;node&apos; tag isn&apos;t format with regex..
        /// </summary>
        internal static string NotFormatNodeName {
            get {
                return ResourceManager.GetString("NotFormatNodeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value of policy tag isn&apos;t format with regex.
        /// </summary>
        internal static string NotFormatPolicy {
            get {
                return ResourceManager.GetString("NotFormatPolicy", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Value of productname tag isn&apos;t format with regex.
        /// </summary>
        internal static string NotFormatProductName {
            get {
                return ResourceManager.GetString("NotFormatProductName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can&apos;t get file from CustomObject folder..
        /// </summary>
        internal static string NotGetFileFromCustomObjectFolder {
            get {
                return ResourceManager.GetString("NotGetFileFromCustomObjectFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can&apos;t get file information about {0}.
        /// </summary>
        internal static string NotGetFileInformation {
            get {
                return ResourceManager.GetString("NotGetFileInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Couldn&apos;t read file data..
        /// </summary>
        internal static string NotReadFile {
            get {
                return ResourceManager.GetString("NotReadFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can&apos;t register CustomObject to DB..
        /// </summary>
        internal static string NotRegisterCustomObject {
            get {
                return ResourceManager.GetString("NotRegisterCustomObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Altart.!! No set &apos;identifier&apos; tag. PvmSDK(plugin)&apos;s problem. Please contact to Administrator..
        /// </summary>
        internal static string NotSetIdentifierTag {
            get {
                return ResourceManager.GetString("NotSetIdentifierTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Altart.!! No update &apos;managedstatus. PvmSDK(plugin)&apos;s problem. Please contact to Administrator..
        /// </summary>
        internal static string NotSetManagedstatusTag {
            get {
                return ResourceManager.GetString("NotSetManagedstatusTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to set &apos;managedstatus&apos; to node &apos;{0}&apos;. 
        ///
        ///xml isn&apos;t contains node of &apos;{0}&apos; device..
        /// </summary>
        internal static string NotSetManagedstatusTagOn {
            get {
                return ResourceManager.GetString("NotSetManagedstatusTagOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Altart.!! No set &apos;name&apos; tag. PvmSDK(plugin)&apos;s problem. Please contact to Administrator..
        /// </summary>
        internal static string NotSetNameTag {
            get {
                return ResourceManager.GetString("NotSetNameTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Altart.!! No set &apos;name&apos; tag in &apos;node&apos; tags. PvmSDK(plugin)&apos;s problem. Please contact to Administrator..
        /// </summary>
        internal static string NotSetNodeNameTag {
            get {
                return ResourceManager.GetString("NotSetNodeNameTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Altart.!! No set &apos;node&apos; tags. PvmSDK(plugin)&apos;s problem. Please contact to Administrator..
        /// </summary>
        internal static string NotSetNodeTag {
            get {
                return ResourceManager.GetString("NotSetNodeTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alerady exist same name xml that read {0} device..
        /// </summary>
        internal static string SameNameAndIdXmlExist {
            get {
                return ResourceManager.GetString("SameNameAndIdXmlExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value of version and class tag are must not empty..
        /// </summary>
        internal static string VersionClassTagEmpty {
            get {
                return ResourceManager.GetString("VersionClassTagEmpty", resourceCulture);
            }
        }
    }
}
