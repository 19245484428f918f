namespace ZenvoNor.Provider.ESMPRO {
    /// <summary>
    /// Messages of the ESMPRO provider (ZenvoNor.Provider.ESMPRO.Resource, Resource.resx beside it).
    /// </summary>
    internal class Resource {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ZenvoNor.Provider.ESMPRO.Resource", typeof(Resource).Assembly);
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

        internal static string BadRequest {
            get {
                return ResourceManager.GetString("BadRequest", resourceCulture);
            }
        }

        internal static string Unauthorized {
            get {
                return ResourceManager.GetString("Unauthorized", resourceCulture);
            }
        }

        internal static string Forbidden {
            get {
                return ResourceManager.GetString("Forbidden", resourceCulture);
            }
        }

        internal static string NotFound {
            get {
                return ResourceManager.GetString("NotFound", resourceCulture);
            }
        }

        internal static string MethodNotAllowed {
            get {
                return ResourceManager.GetString("MethodNotAllowed", resourceCulture);
            }
        }

        internal static string ServerNotRunning {
            get {
                return ResourceManager.GetString("ServerNotRunning", resourceCulture);
            }
        }

        internal static string ServerUpdateMessage {
            get {
                return ResourceManager.GetString("ServerUpdateMessage", resourceCulture);
            }
        }

        internal static string ServerInvalidMessage {
            get {
                return ResourceManager.GetString("ServerInvalidMessage", resourceCulture);
            }
        }

        internal static string ServerSkipMessage {
            get {
                return ResourceManager.GetString("ServerSkipMessage", resourceCulture);
            }
        }
    }
}
