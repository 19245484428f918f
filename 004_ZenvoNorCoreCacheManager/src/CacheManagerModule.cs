/*
 * Plugs the cache into the host module system. Loading clears the cache, starts the periodic purge
 * and then enables the managers; unloading undoes those steps in reverse order.
 */
using System;

namespace ZenvoNor.Core.CacheManager {
    [Module("CacheManager")]
    public class CacheManagerModule : IModule {
        public String Name { get { return "CacheManager"; } }

        public Version Version { get { return GetType().Assembly.GetName().Version; } }

        public Boolean Install() { return true; }

        public Boolean Uninstall() { return true; }
        
        public Boolean Load() {
            PvmCache.Clean();
            PvmCache.StartScavenger();
            // Enabled last, so no get or set is served before the cache folder is cleared and the
            // scavenger is running.
            PvmCache.EnableCacheManager(true);
            return true;
        }

        public Boolean Unload() {
            // Disabled first, so requests are refused while the timer stops and the files are
            // removed.
            PvmCache.EnableCacheManager(false);
            PvmCache.StopScavenger();
            PvmCache.Clean();
            return true;
        }

        public Type[] GetListenerInterface() { return new Type[]{}; }

        public String[] GetBaseModuleName() { return new String[]{}; }
    }
}
