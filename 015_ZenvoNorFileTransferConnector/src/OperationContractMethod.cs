/*
 * Runs an operation object, logs anything it throws and rethrows it as a WCF FaultException, so
 * every service call in this connector reports errors the same way.
 */
using System;
using System.ServiceModel;           // FaultException
using ZenvoNor.FileTransfer;

namespace ZenvoNor.FileTransferConnector
{
    internal class OperationContractMethod<ResultType, MethodType>
        where MethodType : OperationContractBase<ResultType>
    {
        public MethodType InvokeMethod { get; set; }

        public ResultType Invoke()
        {
            try
            {
                return InvokeMethod.Invoke();
            }
            catch (ArgumentNullException e)
            {
                // This catch must stay ahead of the ArgumentException one, because
                // ArgumentNullException derives from it and would otherwise be reported as
                // FaultException<ArgumentException>.
                Logger.Out.Exception(e);
                var ex = new ArgumentNullException(e.Message);
                throw new FaultException<ArgumentNullException>(ex,
                    new FaultReason(e.Message), new FaultCode(e.GetType().Name));
            }
            catch (ArgumentException e)
            {
                Logger.Out.Exception(e);
                var ex = new ArgumentException(e.Message);
                throw new FaultException<ArgumentException>(ex,
                    new FaultReason(e.Message), new FaultCode(e.GetType().Name));
            }
            catch (Exception e)
            {
                // Any other exception becomes a FileTransferException that carries only the
                // message, while the fault code keeps the original type name, for example
                // "DirectoryNotFoundException".
                Logger.Out.Exception(e);
                var ex = new FileTransferException(e.Message);
                throw new FaultException<FileTransferException>(ex,
                    new FaultReason(e.Message), new FaultCode(e.GetType().Name));
            }
        }
    }
}
