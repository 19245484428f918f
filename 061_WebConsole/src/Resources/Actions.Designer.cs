namespace Resources {
    // The messages of the connector's error codes (Resources.Actions), which TALTANORException looks up
    // by code; its generated class was not in the tree, so this holds what callers read.
    public class Actions {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Actions() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Resources.Actions", typeof(Actions).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
