/*
 * Registers the WebConnector module. Loading starts the WCF host and then starts the client pool
 * only if the host started; unloading stops the two in reverse order.
 */
using System;
using ZenvoNor.Core;
using ZenvoNor.WebConnector.Base;

namespace ZenvoNor.WebConnector {
    [Module("WebConnector")]
    public class WebConnectorModule : IModule {
        public string Name {
            get { return "WebConnector"; }
        }

        public Version Version {
            get { return GetType().Assembly.GetName().Version; }
        }

        public Type[] GetListenerInterface() {
            return new Type[0];
        }

        public string[] GetBaseModuleName() {
            return new[] {"UniversalConnector"};
        }

        public bool Install() {
            return true;
        }

        public bool Uninstall() {
            return true;
        }

        public bool Load() {
            if (WebConnectorHost.Start()) {
                UcClientPool.Start();
            }
            // Load reports success even when the host failed, so a disabled connector does not
            // fail module loading.
            return true;
        }

        public bool Unload() {
            // The pool stops before the host, and WebConnectorHost.Stop returns at once if the
            // host never started.
            UcClientPool.Stop();
            WebConnectorHost.Stop();
            return true;
        }
    }
}
