/*
 * Reads cache tuning values from the application settings and clamps each one into a fixed range
 * before use. Each property reads its setting on every access and passes it through Validate with
 * that property's own minimum, maximum and default.
 */
using System;

using ZenvoNor.Core.CacheManager.Properties;

namespace ZenvoNor.Core.CacheManager {
    internal class CacheConfig {
        // Max Min
        private static readonly TimeSpan Max_PurgeInterval = TimeSpan.FromHours(1);
        private static readonly TimeSpan Min_PurgeInterval = TimeSpan.FromSeconds(30);
        private static readonly TimeSpan Default_PurgeInterval = TimeSpan.FromMinutes(1);

        private static readonly TimeSpan Max_MaxAge = TimeSpan.FromHours(1);
        private static readonly TimeSpan Min_MaxAge = TimeSpan.FromSeconds(30);
        private static readonly TimeSpan Default_MaxAge = TimeSpan.FromMinutes(3);

        private const Int32 Max_MaxCount = 200;
        private const Int32 Min_MaxCount = 5;
        private const Int32 Default_MaxCount = 50;

        private Settings Settings { get; set; }
        /// <summary>
        /// The parameterless constructor binds to the application's default settings instance. The
        /// other constructor lets a caller supply its own settings.
        /// </summary>
        public CacheConfig() : this(Settings.Default) { }
        public CacheConfig(Settings settings) {
            Settings = settings;
        }

        public TimeSpan PurgeInterval { get {
            TimeSpan def = Settings.PurgeInterval;
            return Validate(def, Min_PurgeInterval, Max_PurgeInterval, Default_PurgeInterval);
        } }

        public TimeSpan Screenshot_MaxAge { get {
            TimeSpan def = Settings.Screenshot_MaxAge;
            return Validate(def, Min_MaxAge, Max_MaxAge, Default_MaxAge);
        } }

        public Int32 Screenshot_MaxCount { get {
            Int32 def = Settings.Screenshot_MaxCount;
            return Validate(def, Min_MaxCount, Max_MaxCount, Default_MaxCount);
        } }

        /// <summary>
        /// Clamps v into the range [min, max]. For example, a 10-second purge interval becomes 30
        /// seconds and a count of 500 becomes 200, while a value already inside the range comes
        /// back unchanged.
        /// </summary>
        private T Validate<T>(T v, T min, T max, T defaults) where T : IComparable<T> {
            if (v == null) return defaults;

            if (v.CompareTo(min) < 0) return min;
            if (v.CompareTo(max) > 0) return max;

            return v;
        }
    }
}
