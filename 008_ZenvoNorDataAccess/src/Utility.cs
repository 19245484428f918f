namespace ZenvoNor.DataAccess
{
    using System.Diagnostics;
    using System.Reflection;

    /// <summary>
    /// Helpers of the data access layer (written from its callers: DataAccessBase names the public
    /// operation in its start and end log lines).
    /// </summary>
    internal static class Utility
    {
        /// <summary>
        /// Name of the method depth frames up from the caller: 1 is the method calling GetMethodName.
        /// </summary>
        internal static string GetMethodName(int depth = 1)
        {
            MethodBase method = new StackFrame(depth).GetMethod();
            return method == null ? string.Empty : method.Name;
        }
    }
}
