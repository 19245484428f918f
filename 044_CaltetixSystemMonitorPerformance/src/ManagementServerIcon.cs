/*
 * Management server states mapped to fixed positions 22 to 29 in an icon image list, which must
 * keep those slots.
 */
namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// アイコンのイメージリストの中から使用するアイコンを示す。
    /// </summary>
    public enum ManagementServerIcon
    {
        NormalConnect = 22,
        ErrorConnect = 23,
        Disconnect = 24,
        NormalConnect_Error = 25,
        NormalConnect_Stop = 26,
        NormalConnect_Threshold = 27,
        NormalConnect_ErrorThreshold = 28,
        NormalConnect_StopThreshold = 29
    }
}
