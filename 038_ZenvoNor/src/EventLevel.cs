/*
 * Declares three event severity levels with fixed integer values.
 */
namespace ZenvoNor
{
    public enum EventLevel
    {
        /// <summary>
        /// Severity falls as the value rises, so ERROR is numerically lowest.
        /// </summary>
        ERROR = 0,
        WARNING = 1,
        INFORMATION = 2
    }
}
