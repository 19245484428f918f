// Written: the members of 042's resource designer (its Resource.Designer.cs is not in the tree), a part of
// ZenvoNor.Core.Resource beside 038's; their entries stand in 038_ZenvoNor/src/Core/Resource.resx.
namespace ZenvoNor.Core {
    internal partial class Resource {
        
        /// <summary>
        ///   Looks up a localized string similar to The target of the event is unknown; no action is taken.
        /// </summary>
        internal static string UnknownTargetNoAction {
            get {
                return ResourceManager.GetString("UnknownTargetNoAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An event was received.
        /// </summary>
        internal static string FoundEvent {
            get {
                return ResourceManager.GetString("FoundEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target: {0}
        /// </summary>
        internal static string FoundEventTarget {
            get {
                return ResourceManager.GetString("FoundEventTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message: {0}
        /// </summary>
        internal static string FoundEventMessage {
            get {
                return ResourceManager.GetString("FoundEventMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No action is taken.
        /// </summary>
        internal static string NoAction {
            get {
                return ResourceManager.GetString("NoAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The target is in use by another job.
        /// </summary>
        internal static string TargetBusyNoAction {
            get {
                return ResourceManager.GetString("TargetBusyNoAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The target is not managed.
        /// </summary>
        internal static string TargetUnmanaged {
            get {
                return ResourceManager.GetString("TargetUnmanaged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The event policy of the target is off.
        /// </summary>
        internal static string TargetEventPolicyOff {
            get {
                return ResourceManager.GetString("TargetEventPolicyOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The event policy of the target is partial.
        /// </summary>
        internal static string TargetPartial {
            get {
                return ResourceManager.GetString("TargetPartial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The target is in maintenance.
        /// </summary>
        internal static string TargetMaintenance {
            get {
                return ResourceManager.GetString("TargetMaintenance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The target is in process.
        /// </summary>
        internal static string TargetInProcess {
            get {
                return ResourceManager.GetString("TargetInProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The target is locked by an action sequence.
        /// </summary>
        internal static string TargetASLock {
            get {
                return ResourceManager.GetString("TargetASLock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}: only {1} of the specified events occurred.
        /// </summary>
        internal static string FewCompoundEventHappen {
            get {
                return ResourceManager.GetString("FewCompoundEventHappen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}: {1} of the specified events occurred.
        /// </summary>
        internal static string CompoundEventHappen {
            get {
                return ResourceManager.GetString("CompoundEventHappen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Policy "{0}" applies to the event ({1}).
        /// </summary>
        internal static string PolicyInformation {
            get {
                return ResourceManager.GetString("PolicyInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An excluding event occurred: {0}
        /// </summary>
        internal static string DisableEventHappen {
            get {
                return ResourceManager.GetString("DisableEventHappen", resourceCulture);
            }
        }
    }
}
