namespace Resources {
    // The control-level message resources (Resources.ControlMessages) that the main page hands to
    // its scripts as one set; its generated class was not in the tree, so this holds what callers read.
    public class ControlMessages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal ControlMessages() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Resources.ControlMessages", typeof(ControlMessages).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
