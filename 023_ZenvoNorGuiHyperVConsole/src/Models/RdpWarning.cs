/*
 * Names the single Remote Desktop warning code, 1 for a corrupt bitmap cache, with its message.
 */
using ZenvoNor.Gui.Models;

namespace ZenvoNor.Gui.HyperVConsole.Models
{
    /// <summary>
    /// 警告
    /// イベント用引数
    /// </summary>
    public enum RdpWarning : int
    {
        [Description("Bitmap cache is corrupt.")]
        BitmapCacheCorrupt = 0x00000001,
    }
}
