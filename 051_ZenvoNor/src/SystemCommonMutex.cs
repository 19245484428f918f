/*
 * Provides four distinct process-wide static objects, one per created item kind, usable as lock
 * targets; instances carry no state.
 */
namespace ZenvoNor
{
    public class SystemCommonMutex
    {
        public SystemCommonMutex()
        {
        }

        public static object CreateMachine    = new object();
        public static object CreateChassis    = new object();
        public static object CreateNIC        = new object();
        public static object CreateHBA        = new object();
    }
}
