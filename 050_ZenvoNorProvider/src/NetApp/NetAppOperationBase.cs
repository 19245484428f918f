/*
 * Shared base for NetApp operations: it gives each operation a log name taken from its runtime
 * type and maps caught exceptions to the ones operations rethrow.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.NetApp
{
    public abstract class NetAppOperationBase : OperationBase
    {
        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            // Gives the concrete subclass name, e.g. AddManager, so logs name the running
            // operation.
            get { return GetType().Name; }
        }

        protected NetAppOperationBase(Manager manager, bool cancelSupported) : base(manager, cancelSupported)
        {
        }

        public static Exception ParseException(String methodname, Exception e)
        {
            Exception ex = null;

            // These types are returned unchanged and not logged.
            if (e is NotSupportedException || e is TimeoutException
                || e is System.Threading.ThreadAbortException || e is OperationException)
            {
                return e;
            }

            NetAppProviderLog.DebugLog(methodname, DLevel.DEBUG, e.ToString());
            // Only DataAccessException is wrapped, as CmdbOperationException with the original as
            // inner exception; any other type is logged and returned unchanged.
            if (e is DataAccessException)
            {
                ex = new CmdbOperationException(e.Message, e);
            }
            else
            {
                return e;
            }
            return ex;
        }
    }
}
