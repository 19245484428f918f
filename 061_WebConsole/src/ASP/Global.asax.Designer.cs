namespace ASP {
    /// <summary>
    ///Global 的操作接口。
    ///</summary>
    public partial class global_asax : System.Web.HttpApplication {
        
        private static bool __initialized;
        
        [System.Diagnostics.DebuggerNonUserCode]
        public global_asax() {
            if ((__initialized == false)) {
                __initialized = true;
            }
        }
        
        protected global::System.Web.Profile.DefaultProfile Profile {
            get {
                return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
    }
}

namespace __ASP {
    
    
    /// <summary>
    ///FastObjectFactory 的操作接口。此类为此程序集动态生成。
    ///</summary>
    internal class FastObjectFactory_webui {
        
        private FastObjectFactory_webui() {
        }
        
        private static object Create_ASP_global_asax() {
            return new ASP.global_asax();
        }
    }
}
