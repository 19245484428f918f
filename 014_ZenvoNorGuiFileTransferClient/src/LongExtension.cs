/*
 * Small readability helpers for long values: IsZero tests for equality with 0, and IsPositive
 * tests for strictly greater than 0.
 */
namespace ZenvoNor.Gui.FileTransferClient
{
    static class LongExtension
    {
        public static bool IsZero(this long value)
        {
            return value == 0;
        }
        public static bool IsPositive(this long value)
        {
            return value > 0;
        }
    }
}
