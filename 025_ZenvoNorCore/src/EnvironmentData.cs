/*
 * Reads the AliveTime period once, in the static constructor, from a subkey under
 * HKEY_LOCAL_MACHINE, and uses 35 when the subkey is absent or reading fails.
 */
using Microsoft.Win32;

namespace ZenvoNor.Core
{
  /// <summary>
  /// 設定値を取得する
  /// </summary>
  internal static class EnvironmentData
  {
    /// <summary>
    /// レジストリ
    /// </summary>
    private const string REGISTRY_PATH = @"Software\CALTETIX\PVM\Indication";
    /// <summary>
    /// レジストリキー 
    /// IndicationReceiverの起動中に確認する周期（分）
    /// </summary>
    private const string KEY_ALIVE_TIME = "AliveTime";

    /// <summary>
    /// IndicationReceiverの起動中に確認する秒数（分）
    /// </summary>
    public static readonly int AliveTime;

    /// <summary>
    /// Constructor 
    /// </summary>
    static EnvironmentData() {
      // Set before the try, so a missing subkey or a swallowed exception still leaves 35.
      AliveTime = 35;
      try {
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH)) {
          if (key != null) {
            IndicationUtility.TryGetValue(key, KEY_ALIVE_TIME, 35, out AliveTime);
          }
        }
      }
      catch { }
    }
  }
}
