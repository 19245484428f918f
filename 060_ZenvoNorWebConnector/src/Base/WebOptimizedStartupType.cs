/*
 * Startup option where Enable is zero, so an unassigned value means Enable.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum WebOptimizedStartupType : int
    {
        Enable = 0,
        Disable = 1,
    }
}
