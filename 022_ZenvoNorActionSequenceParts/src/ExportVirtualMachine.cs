/*
 * Exports a virtual machine through a provider operation into the given directory contents, and
 * forwards progress and cancellation when a transfer ticket is given. Invoke wraps InvokeImpl, and
 * any failure there cancels the transfer request and reports the cancel before rethrowing.
 * InvokeImpl loads the ticket if there is one, checks the parameters, and reloads the machine. It
 * then marks the machine Running, runs the export, and marks the machine Normal on success or
 * Error on failure. The export builds the operation, links client cancels and operation progress
 * to the transfer info, runs it, and returns the resulting contents as the part's return value.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.FileTransfer;
using DataAccess = ZenvoNor.DataAccess;
using FileTransferService = ZenvoNor.FileTransferService;

namespace ZenvoNor.ActionSequence.Parts
{
    /*
	 * 名称：VM移行
	 *
	 * 概要：
	 * VMをstreamingサーバに移行します。
	 * 
	 */

    [Accessible]
    public class ExportVirtualMachine : FileTransferBase
    {

        #region param key

        /// <summary>
        /// Keys of the part parameters. TICKET comes from the base class and is optional for this
        /// part.
        /// </summary>
        public const string VM = "vm";
        public const string FORMAT = "format";
        public const string CONTENTS = "contents";

        #endregion param key

        #region グルーパティ

        private Machine vm
        {
            get
            {
                return PartsParams[VM] as Machine;
            }
        }

        private VirtualMachineFormat format
        {
            get
            {
                // Null when the value is missing or of another type, which ValidateParameter
                // rejects.
                return PartsParams[FORMAT] as VirtualMachineFormat;
            }
        }

        private DirectoryContents contents
        {
            get
            {
                return PartsParams[CONTENTS] as DirectoryContents;
            }
        }

        #endregion グルーパティ

        #region コンストラクター
        /// <summary>
        /// VM移行
        /// </summary>
        public ExportVirtualMachine()
        {
            ParamKeyList.Add(new KeyValuePair<string, Type>(VM, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(FORMAT, typeof(VirtualMachineFormat)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(CONTENTS, typeof(DirectoryContents)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(TICKET, typeof(string)));

            PartsDescription = Resource.ExportVirtualMachine_PartsDescription;
            PartsParamsDescription.Add(VM, new ParamsDescription(Resource.ExportVirtualMachine_Param_Vm, true));
            PartsParamsDescription.Add(FORMAT, new ParamsDescription(Resource.ExportVirtualMachine_Param_Format));
            PartsParamsDescription.Add(CONTENTS, new ParamsDescription(Resource.ExportVirtualMachine_Param_Contents));
            PartsParamsDescription.Add(TICKET, new ParamsDescription(Resource.ExportVirtualMachine_Param_Ticket, true));

            EventStart = 3340;
            EventEnd = 3341;
            EventCancel = 3342;
            EventError = 3343;

            // The machine passed under the vm key is locked for Use for the whole run.
            LockTarget.AddLockTargetKey(VM, ASLockManager.LockAction.Use);
        }
        #endregion コンストラクター

        #region Invoke

        /// <summary>
        /// 処理の実行を行います。
        /// </summary>
        public override void Invoke()
        {
            // Any exception from InvokeImpl, including a failed parameter check, goes through the
            // cancel path below.
            try
            {
                InvokeImpl();
            }
            catch
            {
                // チケットがある場合、ストリーミングを中止する
                CancelRequestFromServer();

                CanceledFromServer();
                throw;
            }
        }

        /// <summary>
        /// 処理の実体部。
        /// </summary>
        public void InvokeImpl()
        {
            #region チケット情報を読む
            // Runs before validation. A null, empty or whitespace ticket skips the repository
            // lookup and leaves transferInfo untouched.
            GetFileTransferInfo();
            #endregion


            #region パラメータをチェック
            ValidateParameter();
            #endregion

            // Refreshes the vm object from the data store before the status updates and the export
            // use it.
            Reload();

            try
            {
                #region 実行中に設定
                SetExecuteStatus(vm, ExecuteStatus.Running);
                #endregion

                #region VM移行
                ExportVirtualMachineImpl();
                #endregion

                #region 正常終了
                SetExecuteStatus(vm, ExecuteStatus.Normal);
                #endregion
            }
            catch (Exception)
            {
                #region 異常終了
                // If writing the Error status fails, the exception thrown by SetExecuteStatus
                // replaces the export failure.
                SetExecuteStatus(vm, ExecuteStatus.Error);
                #endregion

                throw;
            }
        }

        #endregion Invoke

        #region ParameterValidate

        /// <summary>
        /// パラメータのチェックを行います。
        /// </summary>
        private void ValidateParameter()
        {
            // Vmがnullでないのをチェック
            CheckParameterIsNotNull(vm, Resource.Part_MachineInfo);

            // VM formatがnullでないのをチェック
            CheckParameterIsNotNull(format, Resource.Part_VmFormat);

            // Contentsがnullでないのをチェック
            CheckParameterIsNotNull(contents, Resource.Part_Contents);
            // Safe to read only because the line above has already rejected null contents.
            CheckParameterIsNotNull(contents.BaseFullPath, Resource.Part_Contents);
        }
        #endregion ParameterValidate

        #region private

        private void GetFileTransferInfo()
        {
            if (string.IsNullOrWhiteSpace(ticket))
            {
                return;
            }

            FindTransferInfoFromRepository();
        }

        private void Reload()
        {
            DataAccess.Machine.Reload(vm);
        }

        /// <summary>
        /// Reads a fresh copy of the machine by identifier, sets its execute status, saves it and
        /// raises a property-update log event. Any failure while saving or raising the event is
        /// logged and turned into a FailOperationException that names the machine.
        /// </summary>
        private Machine SetExecuteStatus(Machine vm, ExecuteStatus status)
        {
            Machine machine = DataAccess.Machine.Read(vm.Identifier);
            machine.ExecuteStatus = status;

            try
            {
                DataAccess.Machine.Update(machine);

                #region イベントを送信
                MachineLogTargetEventArgs args = new MachineLogTargetEventArgs(machine, StatusType.PropertyUpdate_ExecuteStatus);
                CreateDescriptionLogTarget(this, args);
                #endregion
            }
            catch (Exception ex)
            {
                Logger(DLevel.ERROR, "{0} : {1}", ex.GetType().Name, ex.Message);
                base.ThrowFailOperationException(string.Format(Resource.VirtualMachine_CannotSetExecute, machine.Name));

            }

            return machine;
        }

        /// <summary>
        /// サーバからVMをダウンロードします。
        /// </summary>
        private void ExportVirtualMachineImpl()
        {
            try
            {
                // Stored in base.Operation because the progress and cancel handlers read it from
                // there.
                base.Operation = OperationFactory.ExportVM(vm, this.format, this.contents, null);



                // Operationがnullはありえないけど、チェック
                if (base.Operation == null)
                {
                    base.ThrowNotSupportedException(Resource.ExportVirtualMachine_NotSupport);
                }

                // Must come after Operation is assigned, because it subscribes to
                // Operation.ProgressChanged.
                SetupFileTransferInfo();

                ProviderOperation po = new ProviderOperation(this);

                po.InvokeOperation(base.Operation);

            }
            catch (Exception ex)
            {
                base.Logger(DLevel.ERROR, ex.GetType().Name);
                base.Logger(DLevel.ERROR, ex.Message);

                // Gives the failure a status message that names the machine before rethrowing.
                StatusDescription = string.Format(Resource.ExportVirtualMachine_Fail, vm.Name);
                throw;
            }

            // Reached only on success. The contents returned by the export operation become the
            // part's return value under the contents key.
            base.SetReturnValue(CONTENTS, ((IExportVM)Operation).Contents);
        }

        #region private

        private void SetupFileTransferInfo()
        {
            // Without a ticket no handlers are wired, so the export runs without progress
            // forwarding or client cancel.
            if (transferInfo == null)
            {
                return;
            }

            // コールバックメソッドを登録
            transferInfo.OnCancelRequestFromClient +=
                (object o, FileTransferService.FileTransferEventArgs e) =>
                {
                    CancelOperation();
                };

            // 経過率のコールバック
            base.Operation.ProgressChanged +=
                (object o, EventArgs e) =>
                {
                    UpdateProgress(Operation.ProgressPercentage);
                };

        }

        private void CancelOperation()
        {
            try
            {
                base.Operation.Cancel();
            }
            catch
            {
                // 先行して終了しちゃうとここに来る。無視する。
            }

        }

        private void UpdateProgress(int progress)
        {
            try
            {
                // The fragment carries only the progress value; no file name is set.
                FileTransferFragment f = new FileTransferFragment();
                f.Progress = progress;
                transferInfo.ProgressChanged(f);
            }
            catch
            {
                // 先行して終了しちゃうとここに来る。無視する。
            }
        }

        #endregion

        #endregion private
    }
}
