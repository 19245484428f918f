/*
 * Serves as the process-wide entry point to the caches. It owns the shared logger, the
 * configuration and the cache managers as static fields, plus a timer that periodically purges
 * each manager. Managers are found by reflecting over this class's public static fields, so a new
 * cache takes part in enable, purge and clean just by being declared here. The module calls Clean,
 * StartScavenger and EnableCacheManager on load, and the reverse on unload.
 */
using System;
using System.IO;
using System.Timers;
using System.Reflection;
using System.Collections.Generic;
using Timer = System.Timers.Timer;

namespace ZenvoNor.Core.CacheManager {
    public static class PvmCache {
        internal static List<ICacheManager> CacheManagers { get; set; }

        private static readonly Timer ScavengerTimer = new Timer();
        private static readonly ILogger Logger = CreateLogger();
        private static readonly CacheConfig Config = new CacheConfig();

        /// <summary>
        /// Declared after Logger and Config because static fields initialize in textual order, and
        /// this initializer reads both of them.
        /// </summary>
        public static readonly ICacheManager<ScreenshotCacheKey, byte[]> Screenshot = new FileCacheManager<ScreenshotCacheKey>(
            "screen", Config.Screenshot_MaxAge, Config.Screenshot_MaxCount, Logger, GetCacheRoot(), true
        );

        internal static void EnableCacheManager(Boolean enable) {
            foreach (ICacheManager manager in GetCacheManagers()) {
                manager.Enable = enable;
            }
        }

        public static void Purge() {
            try {
                foreach (ICacheManager manager in GetCacheManagers()) {
                    manager.Purge();
                }
            }
            catch (Exception e) {
                Logger.Exception(e, "Failed to purge cache for each managers.");
            }
        }

        internal static void Clean() {
            try {
                foreach (ICacheManager manager in GetCacheManagers()) {
                    manager.Clean();
                }
                Utility.DeleteDirectory(GetCacheRoot(), true);
            }
            catch (Exception e) {
                Logger.Exception(e, "Failed to clean cache for each managers.");
            }
        }

        internal static IList<ICacheManager> GetCacheManagers() {
            // The list is built once and then reused, so managers are discovered only on the first
            // call.
            if (CacheManagers != null) return CacheManagers;

            List<ICacheManager> cacheManagers = new List<ICacheManager>();
            Type type = typeof(PvmCache);
            // Type.GetFields without binding flags returns public fields only, so a manager must
            // be declared as a public static field to be found.
            foreach (FieldInfo fi in type.GetFields()) {
                if (!fi.IsStatic) continue;
                ICacheManager manager = fi.GetValue(null) as ICacheManager;
                if (manager != null) {
                    cacheManagers.Add(manager);
                }
            }

            CacheManagers = cacheManagers;
            return CacheManagers;
        }

        internal static void StartScavenger() {
            StartScavenger(Config.PurgeInterval);
        }

        internal static void StartScavenger(TimeSpan interval) {
            ScavengerTimer.Interval = interval.TotalMilliseconds;
            // Each start adds the handler again, so StopScavenger must run before another start;
            // otherwise each tick purges twice.
            ScavengerTimer.Elapsed += OnElapsedHandler;
            ScavengerTimer.Enabled = true;
            Logger.Info("Start cache scavenger (interval: {0}).", interval);
        }

        internal static void StopScavenger() {
            ScavengerTimer.Enabled = false;
            ScavengerTimer.Elapsed -= OnElapsedHandler;
            Logger.Info("Stop cache scavenger.");
        }

        /// <summary>
        /// The timer raises Elapsed on a thread-pool thread. Purge catches its own exceptions, so a
        /// failure does not escape into the timer.
        /// </summary>
        private static void OnElapsedHandler(object sender, ElapsedEventArgs e) {
            Purge();
        }

        /// <summary>
        /// Falls back to a logger that discards output when the real logger cannot be constructed,
        /// so a logging failure does not break static initialization of this class.
        /// </summary>
        private static ILogger CreateLogger() {
            try {
                return new PvmLogger();
            }
            catch {
                return NullLogger.Instance;
            }
        }

        internal static String GetCacheRoot() {
            return Path.Combine(GetBasePath(), "cache");
        }

        /// <summary>
        /// Goes one level above the assembly's folder. An assembly in X/bin gives X, so the cache
        /// root becomes X/cache.
        /// </summary>
        internal static String GetBasePath() {
            String assemblyLocation = Assembly.GetExecutingAssembly().Location;
            // bin
            String assemblyLocationDir = Path.GetDirectoryName(assemblyLocation);
            // CacheManager
            return Path.GetDirectoryName(assemblyLocationDir);
        }
    }
}
