/*
 * Fetches the storage-area information a datastore assigns to a virtualization server and
 * publishes it as the part's return value. The constructor declares the inputs (machine and skip
 * flag) and the StorageProfile array output, registers the machine key as a read lock target, and
 * sets the event numbers. Invoke runs in a fixed order: read the parameters, check the machine
 * type, look up its manager, get a scan operation for that manager, run it through
 * ProviderOperation and publish its DatastoreInfo. The skip flag decides whether unsupported cases
 * return quietly or throw.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Provider;
using ZenvoNor.DataAccess;
using M = ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// データストアから機器に割り当てられるストレージ領域情報を取得します。
    /// </summary>
    [AccessibleAttribute]
    public class ScanDatastore : PartBase
    {
        /// <summary>対象機器キー</summary>
        public const string VMSERVERMACHINE = "vmServerMachine";
        /// <summary>サポート外スキップキー</summary>
        public const string ISIGNORENOTSUPPORTED = "isIgnoreNotSupported";
        /// <summary>データストア情報返却キー</summary>
        public const string DATASTOREINFO = "datastoreInfo";

        /// <summary>
        /// 処理対象となる仮想サーバ機器のモデルオブジェクト
        /// </summary>
        private M.Machine vmServerMachine;
        /// <summary>
        /// 処理対象となる仮想化技術マネージャのモデルオブジェクト
        /// </summary>
        private M.Manager vmServerManager;
        /// <summary>サポート対象外時にスキップする</summary>
        private bool isIgnoreNotSupported;

        /// <summary>
        /// データストアから機器に割り当てられるストレージ領域情報を取得します。
        /// </summary>
        public ScanDatastore()
        {
            // Description
            PartsParamsDescription.Add(VMSERVERMACHINE,
                new PartBase.ParamsDescription(Resource.ScanDatastore_Param_VMSERVERMACHINE, true));
            PartsParamsDescription.Add(ISIGNORENOTSUPPORTED,
                new PartBase.ParamsDescription(Resource.ScanDatastore_Param_ISIGNORENOTSUPPORTED, true));
            PartsParamsDescription.Add(DATASTOREINFO,
                new PartBase.ParamsDescription(Resource.ScanDatastore_Param_DATASTOREINFO, true));

            // キーのみ対応
            ParamKeyList.Add(new KeyValuePair<string, Type>(VMSERVERMACHINE, typeof(M.Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ISIGNORENOTSUPPORTED, typeof(Boolean)));

            // 戻り値
            ParamKeyList.Add(new KeyValuePair<string, Type>(DATASTOREINFO, typeof(M.StorageProfile[])));

            // ロック対象
            LockTarget.AddLockTargetKey(VMSERVERMACHINE, ASLockManager.LockAction.Read, true);

            PartsDescription = Resource.ScanDatastore_PartsDescription;

            // Event
            EventStart = 3244;
            EventEnd = 3245;
            EventCancel = 3246;
            EventError = 3247;
        }

        /// <summary>
        /// データストアから機器に割り当てられるストレージ領域情報を取得します。
        /// </summary>
        public override void Invoke()
        {
            // パラメータの取得
            GetParameter();

            // This is a flag test: the machine passes only if every bit of VMServer is set in
            // Type, so a Type of VMServer combined with other flags still passes. It runs before
            // ValidateParameter, so a non-server machine never reaches the manager lookup.
            if ((vmServerMachine.Type & MachineType.VMServer) != MachineType.VMServer)
            {
                Logger(DLevel.ERROR, "Machine({0}) is not vmserver.", vmServerMachine.Name);

                // With the skip flag set, the mismatch is still logged at error level, but the
                // part ends normally without setting DATASTOREINFO.
                if (isIgnoreNotSupported == true)
                {
                    return;
                }

                ThrowNotSupportedException(Resource.ScanDatastore_PartsDescription);
            }

            // This must come before the factory call because it fills vmServerManager, which the
            // factory receives.
            ValidateParameter();

            Operation = OperationFactory.ScanDatastore(vmServerManager);

            // A null operation means no datastore scan is offered for this manager. The skip flag
            // again chooses between a debug log with an early return and a not-supported error.
            if (Operation == null)
            {
                if (isIgnoreNotSupported == true)
                {
                    Logger(DLevel.DEBUG, "ScanDatastore is not supported.");
                    return;
                }

                ThrowNotSupportedException(Resource.ScanDatastore_PartsDescription);
            }

            try
            {
                ProviderOperation operation = new ProviderOperation(this);
                operation.InvokeOperation(Operation);

                // The result is read from the operation only after InvokeOperation has run, and it
                // is exposed under the DATASTOREINFO key.
                SetReturnValue(DATASTOREINFO, ((IScanDatastore)Operation).DatastoreInfo);
            }
            catch (Exception e)
            {
                // Only failures inside the try reach this handler. The handler logs the error,
                // sets StatusDescription to the failure text with the machine name, and the bare
                // throw rethrows the original exception with its stack trace.
                Logger(DLevel.ERROR, "{0} : {1}", new object[] { e.GetType().Name, e.Message });
                string errorMessage = string.Format(Resource.ScanDatastore_Fail, vmServerMachine.Name);
                StatusDescription = errorMessage;
                throw;
            }

        }

        /// <summary>
        /// パラメータの取得を行います。
        /// </summary>
        private void GetParameter()
        {
            // The as cast gives null both for a null value and for a value that is not a Machine,
            // so either case leads to the argument error below.
            vmServerMachine = PartsParams[ScanDatastore.VMSERVERMACHINE] as M.Machine;

            if (vmServerMachine == null)
            {
                ThrowArgumentException(Resource.Part_MachineInfo);
            }

            // The flag must be a boxed bool: unboxing null throws NullReferenceException, and any
            // other type throws InvalidCastException.
            isIgnoreNotSupported = (bool)PartsParams[ScanDatastore.ISIGNORENOTSUPPORTED];
        }

        /// <summary>
        /// パラメータの虚偽値チェックを行います。
        /// </summary>
        private void ValidateParameter()
        {
            // 仮想化技術管理情報を取得する
            vmServerManager = Manager.Find(vmServerMachine);

            // No manager found for the machine means the part fails before any provider operation
            // is created.
            if (vmServerManager == null)
            {
                ThrowFailOperationException(Resource.Part_ManagerInfo);
            }
        }
    }
}
