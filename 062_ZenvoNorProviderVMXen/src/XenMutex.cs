/*
 * Three process-wide static lock objects, one for each named area.
 */
namespace ZenvoNor.Provider.VM.Xen
{
    class XenMutex
    {
        internal static object XenManager = new object();
        internal static object Machine = new object();
        internal static object Template = new object();
    }
}
