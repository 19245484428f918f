namespace ZenvoNor
{
    /// <summary>
    /// Where a DebugLog reads its settings (log folder, level, size). The default, which every caller
    /// takes by passing null, is the registry key HKLM\SOFTWARE\CALTETIX\PVM\LOG (DLogPath,
    /// DLogLevel, DLogSize).
    /// </summary>
    public class PvmLog_RegInfo
    {
        public string RegistryKey = @"SOFTWARE\CALTETIX\PVM\LOG";
    }
}
