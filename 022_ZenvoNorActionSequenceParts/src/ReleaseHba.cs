/*
 * Releases an HBA from a disk controller. It validates both parameters into fields, gets a
 * ReleaseHba operation from OperationFactory and runs it through ProviderOperation. Failures in
 * creating or running the operation are logged as type and message, then rethrown.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Provider;
using L = ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts
{
	/// <summary>
	/// HBA解放パーツ
	/// </summary>
	[Accessible]
	public class ReleaseHba : PartBase
	{
		private const string HBA = "hba";
		private const string DISKCONTROLLER = "diskController";

		private Model.Parts hba;
		private Model.DiskController diskController;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ReleaseHba()
		{
			this.PartsDescription = Resource.ReleaseHba_PartsDescription;

			this.PartsParamsDescription.Add(HBA, new ParamsDescription(Resource.ReleaseHba_ParamDescription_Hba));
			this.PartsParamsDescription.Add(DISKCONTROLLER, new ParamsDescription(Resource.ReleaseHba_ParamDescription_DiskController));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(HBA, typeof(Model.Parts)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(DISKCONTROLLER, typeof(Model.DiskController)));

			// The disk controller is locked for Write and the HBA only for Read.
			base.LockTarget.AddLockTargetKey(DISKCONTROLLER, L.ASLockManager.LockAction.Write, true);
			base.LockTarget.AddLockTargetKey(HBA, L.ASLockManager.LockAction.Read, true);

			this.EventStart = 3236;
			this.EventEnd = 3237;
			this.EventCancel = 3238;
			this.EventError = 3239;
		}

        /// <summary>
        /// 処理を実行します
        /// </summary>
        public override void Invoke()
        {
			ValidateParameter();

			// The exception type and message are logged, then `throw;` rethrows the same exception
			// with its stack unchanged.
			try
			{
				Operation = OperationFactory.ReleaseHba(hba, diskController);
			}
			catch (Exception ex)
			{
				Logger(DLevel.ERROR, ex.GetType().Name);
				Logger(DLevel.ERROR, ex.Message); 
				throw;
			}

			// A null result means no provider handles the release, which throws NotSupported.
			if (Operation == null)
			{
				ThrowNotSupportedException(Resource.ReleaseHba_NotSupport);
			}

			try
			{
				// Errors from running the operation get the same logging and rethrow as creation
				// errors.
				ProviderOperation progress = new ProviderOperation(this);
				progress.InvokeOperation<IOperation>(base.Operation);
			}
			catch (Exception ex)
			{
				Logger(DLevel.ERROR, ex.GetType().Name);
				Logger(DLevel.ERROR, ex.Message);
				throw;
			}
        }

        /// <summary>
        /// メンバ変数を初期化します。
        /// </summary>
        private void ValidateParameter()
        {
			// Stores both parameters in fields; a missing or wrongly typed value throws
			// ArgumentNull.
			hba = PartsParams[HBA] as Model.Parts;
            if (hba == null)
            {
                ThrowArgumentNullException(HBA);
            }

			diskController = PartsParams[DISKCONTROLLER] as Model.DiskController;
            if (diskController == null)
            {
				ThrowArgumentNullException(DISKCONTROLLER);
            }
        }
    }
}
