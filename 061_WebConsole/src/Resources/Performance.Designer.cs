namespace Resources {
    // The performance resources (Resources.Performance, App_GlobalResources/Performance.resx); its
    // generated class was not in the tree, so this holds what the built pages read.
    public class Performance {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Performance() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Resources.Performance", typeof(Performance).Assembly);
                }
                return resourceMan;
            }
        }
        
        public static string Msg_Error_InvalidMonitorProfile {
            get {
                return ResourceManager.GetString("Msg_Error_InvalidMonitorProfile");
            }
        }
    }
}
