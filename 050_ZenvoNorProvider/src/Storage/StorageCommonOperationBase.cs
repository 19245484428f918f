using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.Storage
{
    /// <summary>
    /// Base class of ModifyDiskArray
    /// </summary>
    public abstract class StorageCommonOperationBase : OperationBase
    {
        /// <summary>
        /// May be null; every Logging overload then does nothing.
        /// </summary>
        private Action<string, DLevel, string, Exception> logAction;
        /// <summary>
        /// lock object
        /// </summary>
        protected object addDelLockObj, collectLockObj, opeLockObj;

        /// <summary>
        /// class name
        /// </summary>
        public string Name
        {
            get { return this.GetType().Name; }
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="manager">usage is fixed at null</param>
        /// <param name="logAct">Logger</param>
        public StorageCommonOperationBase(
            Manager manager,
            Action<string, DLevel, string, Exception> logAct)
            : base(manager, false)
        {
            this.logAction = logAct;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="manager">usage is fixed at null</param>
        /// <param name="opeLock">lock object for Operation</param>
        /// <param name="logAct">Logger</param>
        public StorageCommonOperationBase(
            Manager manager,
            object opeLock,
            Action<string, DLevel, string, Exception> logAct)
            : base(manager, false)
        {
            this.opeLockObj = opeLock;
            this.logAction = logAct;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="manager">usage is fixed at null</param>
        /// <param name="opeLock">lock object for Operation</param>
        /// <param name="addDel">lock object for RM/AddStorageObject</param>
        /// <param name="collect">lock object for CLARiXAggregator/collector</param>
        /// <param name="logAct">Logger</param>
        public StorageCommonOperationBase(
            Manager manager,
            object opeLock,
            object addDel,
            object collect,
            Action<string, DLevel, string, Exception> logAct)
            : base(manager, false)
        {
            this.opeLockObj = opeLock;
            this.addDelLockObj = addDel;
            this.collectLockObj = collect;
            this.logAction = logAct;
        }

        /// <summary>
        /// main process
        /// </summary>
        protected override void Worker()
        {
        }

        /// <summary>
        /// Log out caller
        /// </summary>
        /// <param name="methodName">Caller method name</param>
        /// <param name="lvl">Output log level</param>
        /// <param name="message">Message Define in Resources.resx</param>
        protected void Logging(string methodName, DLevel lvl, string message)
        {
            // A failing logger is swallowed so logging can never abort the operation.
            try
            {
                if (logAction != null)
                    logAction.Invoke(methodName, lvl, message, null);
            }
            catch
            {
                //Do not use because processing continues though logging.
            }
        }

        /// <summary>
        /// Log out caller
        /// </summary>
        /// <param name="methodName">Caller method name</param>
        /// <param name="lvl">Output log level</param>
        /// <param name="e">Exception</param>
        protected void Logging(string methodName, DLevel lvl, Exception e)
        {
            try
            {
                if (logAction != null)
                    logAction.Invoke(methodName, lvl, null, e);
            }
            catch
            {
                //Do not use because processing continues though logging.
            }
        }

        /// <summary>
        /// Log out caller
        /// </summary>
        /// <param name="methodName">Caller method name</param>
        /// <param name="lvl">Output log level</param>
        /// <param name="message">Message Define in Resources.resx</param>
        /// <param name="e">Exception</param>
        protected void Logging(string methodName, DLevel lvl, string message, Exception e)
        {
            try
            {
                if (logAction != null)
                    logAction.Invoke(methodName, lvl, message, e);
            }
            catch
            {
                //Do not use because processing continues though logging.
            }
        }

        /// <summary>
        /// Processing to change the processing to the exception
        /// (in addition to the one not exception natural to proper exception)of 
        /// NotSupportedException or TimeoutException or  ThreadAbortException 
        /// or OperationException of exceptions
        /// </summary>
        /// <param name="methodname">Name of the method in which PANIC was generated</param>
        /// <param name="e">Exception</param>
        /// <returns>Converted exception</returns>
        public Exception ParseException(string methodname, Exception e)
        {
            Exception ret = null;
            // These types are returned as they are, without logging, since they already carry
            // their meaning.
            if (e is NotSupportedException
                || e is TimeoutException
                || e is System.Threading.ThreadAbortException
                || e is OperationException)
            {
                return e;
            }
            // Only exceptions that reach here are logged, including those returned unchanged
            // below.
            Logging(methodname, DLevel.ERROR, e.Message, e);
            if (e is DataAccessException)
            {
                ret = new CmdbOperationException(e.Message, e);
            }
            else if (e is iSMCLIException)
            {
                ret = new OperationException(e.Message, e);
            }
            else
            {
                // Other exception types are logged but returned unconverted.
                return e;
            }
            return ret;
        }
    }
}
