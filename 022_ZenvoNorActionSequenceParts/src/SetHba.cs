/*
 * Registers mezzanine-board part (HBA) information for a disk controller through a provider
 * obtained from OperationFactory. Lock requires the hba parameter and, when its ElementId is set,
 * locks that element for update. Invoke validates both hba and diskController, obtains the
 * provider and fails with not-supported when the factory returns null. Otherwise it runs the
 * provider through ProviderOperation. Exceptions from the factory and the provider are logged at
 * ERROR level by type name and message, then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZenvoNor;
using ZenvoNor.ActionSequence;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// メザニンボードのパーツの情報を登録する部品
    /// </summary>
    [Accessible]
    public class SetHba : PartBase
    {
        /// <summary>
        /// メザニンボードのパーツ
        /// </summary>
        private const string HBA = "hba";

        /// <summary>
        /// DiskController
        /// </summary>
        private const string DISKCONTROLLER = "diskController";

        /// <summary>
        /// HBAプロバイダから作られるメザニンボードのパーツインスタンス
        /// </summary>
        private Model.Parts hba;

        /// <summary>
        /// ディスクコントローラ
        /// </summary>
        private DiskController diskController;

        /// <summary>
        /// Constructor
        /// </summary>
        public SetHba()
        {
            // 部品説明文をセット
            PartsDescription = Resource.SetHba_PartsDescription;

            // 部品で使われるパラメータ説明をセット
            PartsParamsDescription.Add(SetHba.HBA, new PartBase.ParamsDescription(Resource.SetHba_ParamDescription_Hba));
            PartsParamsDescription.Add(SetHba.DISKCONTROLLER, new PartBase.ParamsDescription(Resource.SetHba_ParamDescription_DiskController));

            ParamKeyList.Add(new KeyValuePair<string, Type>(SetHba.HBA, typeof(Model.Parts)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(SetHba.DISKCONTROLLER, typeof(DiskController)));
            // Only the diskController key is locked up front, for read and update; the hba's
            // element is added in Lock.
            LockTarget.AddLockTargetKey(SetHba.DISKCONTROLLER, LockAction.ReadAndUpdate, true);
            EventStart = 3264;
            EventEnd = 3265;
            EventCancel = 3266;
            EventError = 3267;
        }

        /// <summary>
        /// Lock用処理。
        /// </summary>
        public override void Lock()
        {
            // Lock needs only hba to choose its locks; diskController is checked later in Invoke.
            hba = PartsParams[HBA] as Model.Parts;
            if (hba == null)
            {
                ThrowArgumentNullException(HBA);
            }

            // 差分コミット用の更新対象の物理HW装置部品のロック
            if (hba.ElementId != Guid.Empty)
            {
                // The element is locked for Update only, and with an empty ElementId no element
                // lock is added.
                LockTarget.AddLockTargetId(hba.ElementId, LockAction.Update, true);
            }

            // アクションの登録
            base.Lock();
        }

        /// <summary>
        /// Invoke用処理。
        /// </summary>
        public override void Invoke()
        {
            // Both parameters are read again here, so Invoke does not rely on the hba value kept
            // from Lock.
            ValidateParameter();

            try
            {
                // Operationプロバイダを取得
                Operation = OperationFactory.SetHba(hba, diskController);
            }
            catch (Exception ex)
            {
                // The bare throw rethrows the same exception with its original stack trace after
                // the two log lines.
                Logger(DLevel.ERROR, ex.GetType().Name);
                Logger(DLevel.ERROR, ex.Message);
                throw;
            }

            // A null provider from the factory is treated as an unsupported HBA and controller
            // pair.
            if (Operation == null)
            {
                ThrowNotSupportedException(Resource.SetHba_NotSupport);
            }

            try
            {
                // プロバイダの呼出し
                ProviderOperation operation = new ProviderOperation(this);
                operation.InvokeOperation(Operation);
            }
            catch (Exception ex)
            {
                Logger(DLevel.ERROR, ex.GetType().Name);
                Logger(DLevel.ERROR, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// 変数検査
        /// </summary>
        private void ValidateParameter()
        {
            // パラメータを取得する
            hba = PartsParams[SetHba.HBA] as Model.Parts;
            if (hba == null)
            {
                ThrowArgumentNullException(SetHba.HBA);
            }

            diskController = PartsParams[SetHba.DISKCONTROLLER] as DiskController;
            if (diskController == null)
            {
                ThrowArgumentNullException(SetHba.DISKCONTROLLER);
            }
        }
    }
}
