/*
 * Base for helper units that delete replicas, VMs and templates on behalf of a Part, exposed to
 * subclasses as Caller for logging, locking and cancel checks. Each Delete overload asks
 * OperationFactory for an operation, stores it in the shared operation field and runs it with
 * TryOperation; the ScenarioImage overload deletes every replica VM of the image through the
 * Machine overload before removing the image record in one transaction. Because the field holds
 * only the latest operation, Cancel forwards a request only to that one, and only while it is busy
 * and supports cancelling. A second TryOperation runs a given operation directly and turns its
 * Canceled or Exception state into a thrown exception.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// template操作処理、vm操作処理の基本クラス。
    /// </summary>
    public abstract class ReplicaControlUnitBase
    {
        /// <summary>
        /// Operation
        /// </summary>
        protected IOperation operation;
        /// <summary>
        /// Part
        /// </summary>
        private PartBase caller;

        /// <summary>
        /// Part
        /// </summary>
        protected PartBase Caller
        {
            get { return caller; }
        }
        /// <summary>
        /// 情報ログ出力
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="args">設定文字列</param>
        public void Info(string message, params object[] args)
        {
            caller.Logger(DLevel.INFO, message, args);
        }
        /// <summary>
        /// 警告ログ出力
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="args">設定文字列</param>
        public void Warning(string message, params object[] args)
        {
            caller.Logger(DLevel.WARN, message, args);
        }
        /// <summary>
        /// エラーログ出力
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="args">設定文字列</param>
        public void Error(string message, params object[] args)
        {
            caller.Logger(DLevel.ERROR, message, args);
        }
        /// <summary>
        /// トレース情報ログ出力
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="args">設定文字列</param>
        public void Trace1(string message, params object[] args)
        {
            // Trace1 writes at DEBUG level, unlike Trace3 which writes at TRACE.
            caller.Logger(DLevel.DEBUG, message, args);
        }
        /// <summary>
        /// トレース情報ログ出力
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="args">設定文字列</param>
        public void Trace3(string message, params object[] args)
        {
            caller.Logger(DLevel.TRACE, message, args);
        }

        /// <summary>
        /// <see cref="ReplicaControlUnitBase"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="caller">Part</param>
        public ReplicaControlUnitBase(PartBase caller)
        {
            this.caller = caller;
        }

        /// <summary>
        /// Replicaを削除します。
        /// </summary>
        /// <param name="image">Replicaモデル</param>
        /// <exception cref="NotSupportedException">操作が未サポート</exception>
        protected virtual void Delete(ScenarioImage image)
        {
            // A null image or one whose Identifier is Guid.Empty counts as nothing to delete and
            // returns silently; the Machine and Scenario overloads follow the same rule.
            if ((image == null) || (image.Identifier == Guid.Empty))
            {
                return;
            }

            //ReplicaVMの取得・削除
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.Machine replicaVmDao = trans.GetDao<ConfigurationManagement.Dao.Machine>();
                // Each replica VM goes through the virtual Machine overload, so a subclass
                // override applies here too; an exception from any VM leaves the loop before the
                // image record is deleted or committed.
                foreach (Machine m in replicaVmDao.EnumerateReplicaVM(image))
                {
                    Delete(m);
                }
                //Replica情報削除
                trans.GetDao<ConfigurationManagement.Dao.ScenarioImage>().Delete(image);
                // Commit comes after all VM deletions and the image delete, so the commit is
                // reached only if none of them threw.
                trans.Commit();
            }
        }

        /// <summary>
        /// VMを削除します。
        /// </summary>
        /// <param name="machine">VMモデル</param>
        /// <exception cref="NotSupportedException">操作が未サポート</exception>
        protected virtual void Delete(Machine machine)
        {
            if ((machine == null) || (machine.Identifier == Guid.Empty))
            {
                return;
            }

            // A null result means no provider supports deleting this VM, which is reported as
            // NotSupportedException rather than skipped.
            operation = OperationFactory.ForceDeleteVM(machine, true);
            if (operation == null)
            {
                throw new NotSupportedException(Resource.DeleteVirtualMachine_NotSupport);
            }

            TryOperation();
        }

        /// <summary>
        /// Templateを削除します。
        /// </summary>
        /// <param name="template">Templateモデル</param>
        /// <exception cref="NotSupportedException">操作が未サポート</exception>
        protected virtual void Delete(Scenario template)
        {
            if ((template == null) || (template.Identifier == Guid.Empty))
            {
                return;
            }

            operation = OperationFactory.DeleteTemplate(template);
            if (operation == null)
            {
                throw new NotSupportedException(Resource.DeleteTemplate_NotSupport);
            }

            TryOperation();
        }

        /// <summary>
        /// Operationクラスを実行し、PartエラーやPart処理のキャンセルを制御します。
        /// </summary>
        protected void TryOperation()
        {
            try
            {
                ProviderOperation provider = new ProviderOperation(caller);
                provider.InvokeOperation(operation);
            }
            catch (Exception ex)
            {
                Trace3(ex.GetType().Name, ex.Message);
                // throw; rethrows the original exception unchanged after the trace line.
                throw;
            }
        }

        /// <summary>
        /// OperationをProgressしながら 実行します
        /// </summary>
        protected void TryOperation(IOperation op)
        {
            // This overload does not touch the operation field, so Cancel cannot reach an
            // operation run here.
            Info("Start provider operation. : {0}", op.ToString());
            op.Invoke();
            // Canceled is checked before Exception, so a cancelled operation surfaces as a
            // CancelException built from its exception's message.
            if (op.Canceled)
            {
                throw new CancelException(op.Exception.Message);
            }
            else if (op.Exception == null)
            {
                Info("Completed provider operation. : {0}", op.ToString());
            }
            else
            {
                Warning("Failed to operate. Operation is : {0} / Detail : {1}", op.ToString(), op.Exception.Message);
                if (op.Exception.StackTrace != null)
                {
                    // The stack trace is split on runs of three spaces, the indent before each
                    // frame; e.g. "   at A()\n   at B()" yields "at A()\n" and "at B()", each
                    // logged as its own error line.
                    string[] lines = op.Exception.StackTrace.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string line in lines)
                    {
                        Error("      stacktrace: " + line);
                    }
                }
                else
                {
                    Error("Couldn't get stack trace because of null.");
                }
                // The operation's own exception object is thrown after logging.
                throw op.Exception;

            }
        }

        /// <summary>
        /// キャンセル。
        /// </summary>
        public virtual void Cancel()
        {
            // All three conditions must hold; an idle, finished or non-cancellable operation is
            // left alone and nothing is logged.
            if (operation != null
                && operation.CancelSupported
                && operation.IsBusy)
            {
                Info("Requested cancel execution to provider.[{0}]", operation.ToString());
                operation.Cancel();
            }
        }


    }
}
