// The common frame of the operations that every signed-in user may call (TryInvokeUsers), which the server's
// pieces call beside TryInvokeAdministrators/TryInvokeOperators (38.cs) and no piece holds. Written from those
// two and its callers (the read operations): the caller must be signed in; no authority check and no job
// history; faults are handed back as those two hand them back.
using System;
using System.ServiceModel;

namespace ZenvoNor.UniversalConnector
{
    public partial class UniversalConnectorServer
    {
        /// <summary>
        /// ユーザAPI実行時の共通処理
        /// </summary>
        /// <param name="command">コマンド</param>
        /// <returns>オブジェクト</returns>
        protected object TryInvokeUsers(ModifyCommand command)
        {
            var methodname = Utility.GetMethodName(2);
            Logger.StartLogging(methodname);

            try
            {
                if (UserManagement.GetLogOnUser() == null)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessageAccountNotFound, "userAccount"));
                }

                return command.Invoke();
            }
            catch (ArgumentException ex)
            {
                Logger.DebugLogging(DLevel.FATAL, "--- MethodName : " + methodname);
                Logger.ExceptionLogging(ex);

                var fault = new ArgumentException(ex.Message);
                throw new FaultException<ArgumentException>(fault,
                                                             new FaultReason(fault.Message),
                                                             new FaultCode(ex.GetType().Name));
            }
            catch (Exception ex)
            {
                Logger.DebugLogging(DLevel.FATAL, "--- MethodName : " + methodname);
                Logger.ExceptionLogging(ex);

                var fault = new ExecuteException(ex.Message);
                throw new FaultException<ExecuteException>(fault,
                                                          new FaultReason(fault.Message),
                                                          new FaultCode(ex.GetType().Name));
            }
            finally
            {
                Logger.CompleteLogging(methodname);
            }
        }
    }
}
