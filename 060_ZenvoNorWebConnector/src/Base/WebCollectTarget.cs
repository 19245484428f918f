/*
 * Collection target masks: Basic, Sensor and Software use non-overlapping bits, all inside All
 * (0x7F).
 */
namespace ZenvoNor.WebConnector.Base
{
    public enum WebCollectTarget
    {
        All       = 0x007F,
        Basic     = 0x0063,
        Sensor    = 0x0008,
        Software  = 0x0010,
    }
}
