/*
 * Runs one dedicated thread that repeatedly asks its manager for a unit, executes it, and always
 * raises the unit's completion afterwards. The thread registers itself with the manager when it
 * starts and unregisters when its loop ends. The loop ends after ShutdownRequest sets the flag, or
 * when WorkerLockException propagates because no slot came free within the keep-alive time, or
 * when PowerOff aborts the thread. Ordinary exceptions from a unit are logged, and the loop
 * continues.
 */
using System;
using System.Threading;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class SimpleActionWorker : IActionWorker
    {
        #region properties<IActionWorker>
        public IActionWorkerManager Manager
        {
            get
            {
                return manager;
            }
        }
        #endregion

        #region fields
        private IActionWorkerManager manager;
        private ILogManager logManager;
        private Thread worker;
        private bool shutdownRequest;
        #endregion

        #region methods
        internal SimpleActionWorker(IActionWorkerManager manager, ILogManager logManager)
        {
            this.manager = manager;
            this.logManager = logManager;
            // The thread is created here but started only by StartUp; a Thread object can be
            // started only once.
            worker = new Thread(new ThreadStart(Invoke));
        }
        #endregion

        #region methods<IActionWorker>
        public void StartUp()
        {
            worker.Start();
        }

        public void ShutdownRequest()
        {
            // The flag is checked only between units. A worker blocked inside WaitForActionRequest
            // needs the manager to signal it before it notices the flag.
            shutdownRequest = true;
        }

        public void PowerOff()
        {
            try
            {
                // Any exception from the check or the Abort is swallowed, so calling PowerOff on a
                // worker that has already ended is harmless.
                if(worker.IsAlive)
                {
                    worker.Abort();
                }
            }
            catch
            {
            }
        }
        #endregion

        #region methods
        private void Invoke()
        {
            Logger.Register(logManager.Logger);
            // The invocator also registers each worker right after StartUp; the worker list
            // ignores duplicates, so the second registration has no effect.
            Manager.RegisterWorker(this);
            try
            {
                while (shutdownRequest == false)
                {
                    Execute();
                }
            }
            catch(ThreadAbortException)
            {
                // ResetAbort cancels the automatic rethrow, so the unregistration below still runs
                // after PowerOff.
                Thread.ResetAbort();
            }
            catch (Exception exception)
            {
                // A WorkerLockException rethrown by Execute lands here; it is logged and ends the
                // loop, which retires this worker.
                Logger.Out.Exception(exception);
            }
            Manager.UnregisterWorker(this);
            Logger.Unregister();
        }

        private void Execute()
        {
            IActionUnit action = null;
            try
            {                
                action = manager.WaitForActionRequest();
                if (action != null)
                {
                    action.Execute();
                }
            }
            catch (WorkerLockException)
            {
                //workerセマフォの取得失敗した場合は、
                //Executeを抜ける
                throw;
            }
            catch (Exception exception)
            {
                Logger.Out.Exception(exception);
            }
            finally
            {
                if(action != null)
                {
                    // Runs even when Execute threw, so every unit taken from the manager gets its
                    // completion raised exactly once here.
                    action.RaiseCompleted();
                }
            }
        }
        #endregion
    }
}
