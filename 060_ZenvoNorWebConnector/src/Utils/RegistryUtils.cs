/*
 * Typed reads of registry values under a root key. All of them go through the private GetValue,
 * which opens the subkey, fetches the value and its kind, and returns null when the key or value
 * is missing or the kind is not among those allowed. Each public overload turns that null into the
 * caller's default, so a value of the wrong type looks the same as an absent one except in the
 * Warn log.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using ZenvoNor.WebConnector.Base.Extensions;

namespace ZenvoNor.WebConnector.Utils {
    public static class RegistryUtils {
        private static readonly Logger.ILogger logger = Logger.LogManager.Default.Get();

        public static string GetString(RegistryKey root, string key, string name, string defaultValue) {
            RegistryValueKind kind;
            // Only String is accepted; ExpandString or any other kind falls back to defaultValue.
            var value = GetValue(root, key, name, new[] {RegistryValueKind.String}, out kind);
            if (value != null) {
                return (string) value;
            } else {
                return defaultValue;
            }
        }

        public static int GetInt(RegistryKey root, string key, string name, int defaultValue) {
            RegistryValueKind kind;
            var value = GetValue(root, key, name, new[] {RegistryValueKind.DWord}, out kind);
            if (value != null) {
                return (int) value;
            } else {
                return defaultValue;
            }
        }

        public static long GetLong(RegistryKey root, string key, string name, long defaultValue) {
            RegistryValueKind kind;
            // Both widths are accepted, and the kind reported back decides how the value is
            // unboxed.
            var value = GetValue(root, key, name, new[] {RegistryValueKind.DWord, RegistryValueKind.QWord}, out kind);
            if (value == null) {
                return defaultValue;
            } else if (kind == RegistryValueKind.DWord) {
                // A DWord is boxed as int, so it must be unboxed as int and then widened; unboxing
                // it directly as long would throw InvalidCastException.
                return (int) value;
            } else {
                return (long) value;
            }
        }

        /// <summary>
        /// Retrieve value from registry.
        /// </summary>
        /// <param name="root">Root registry.</param>
        /// <param name="key">Registry key path.</param>
        /// <param name="name">Registry value name.</param>
        /// <param name="defaultValue">Default value if not found.</param>
        public static object GetValue(RegistryKey root, string key, string name, object defaultValue) {
            RegistryValueKind kind;
            // No expected kinds are passed, so any value kind is returned as it is stored.
            var value = GetValue(root, key, name, null, out kind);
            if (value != null) {
                return value;
            } else {
                return defaultValue;
            }
        }

        /// <summary>
        /// Retrieve value from registry.
        /// </summary>
        /// <param name="root">Root registry.</param>
        /// <param name="key">Registry key path.</param>
        /// <param name="name">Registry value name.</param>
        /// <param name="expectedKinds">Expected type of registry value.</param>
        /// <param name="actualKind">Actual type of registry value.</param>
        /// <returns>Registry value if exists, or null.</returns>
        private static object GetValue(RegistryKey root, string key, string name, RegistryValueKind[] expectedKinds, out RegistryValueKind actualKind) {
            actualKind = RegistryValueKind.None;
            // OpenSubKey with one argument opens the key read-only, and the using block closes the
            // handle on every return path.
            using (var subkey = root.OpenSubKey(key)) {
                if (subkey == null) {
                    logger.Debug("Registry key not found: {0}\\{1}", root, key);
                    return null;
                }
                var value = subkey.GetValue(name);
                if (value == null) {
                    logger.Debug("Registry value is null: {0}\\{1}\\{2}", root, key, name);
                    return null;
                }
                var kind = subkey.GetValueKind(name);
                // This is set before the kind check, so callers see the stored kind even on a
                // mismatch, though the value itself is then withheld. It stays None when the key
                // or value is missing.
                actualKind = kind;
                if (expectedKinds.IsNotEmpty() && expectedKinds.All(e => e != kind)) {
                    logger.Warn("Registry value type mismatch: {0}\\{1}\\{2}, Expected [{3}], but was [{4}].", root, key, name, expectedKinds.Join(", "), kind);
                    return null;
                }
                logger.Debug("Registry value: {0}\\{1}\\{2} = {3} [{4}]", root, key, name, value, actualKind);
                return value;
            }
        }
    }
}
