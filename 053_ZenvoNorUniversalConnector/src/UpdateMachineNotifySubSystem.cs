/*
 * Builds a synchronous job that reports a change to a machine's UUID or MAC address, from an old
 * value to a new one. The constructor puts the machine and both values in the shared parameter
 * list and keeps the UUID-or-MAC choice in a field. ValidateParameter checks both strings against
 * that choice before GetActionOrder reads the same entries back into a single update order.
 * GetResult rethrows the first recorded action error or returns the job ID.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// UpdateMachineNotifySubSystem API実装クラス
	/// </summary>
	internal class UpdateMachineNotifySubSystem : JobOperation<string>
	{
		/// <summary>装置情報のキー名</summary>
		private const string KEY_MACHINE = "machine";
		/// <summary>UUIDの更新と、MACアドレスの更新を区別する文字列のキー名</summary>
		private const string KEY_IS_UUID = "isuuid";
		/// <summary>変更前のMACアドレスまたはUUIDのキー名</summary>
		private const string KEY_OLD_VALUE = "oldvalue";
		/// <summary>変更後のMACアドレスまたはUUIDのキー名</summary>
		private const string KEY_NEW_VALUE = "newValue";

		/// <summary>
		/// UUID変更タイプ判定用フラグ
		/// </summary>
		private bool IsUuid;

		/// <summary>
		/// 実行ユーザの区分
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.MgrUserAuth; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public UpdateMachineNotifySubSystem(Model.Machine machine, bool isUuid, String oldValue, String newValue)
		{
			ParameterList[KEY_MACHINE] = machine;
			IsUuid = isUuid;
			ParameterList[KEY_OLD_VALUE] = oldValue;
			ParameterList[KEY_NEW_VALUE] = newValue;
			// Synchronous mode is what makes GetResult look at action errors and throw them to the
			// caller instead of only returning the job ID.
			IsSync = true;
		}

		/// <summary>
		/// 入力パラメータのチェック
		/// </summary>
		protected override void ValidateParameter()
		{
			// Base checks run first. Then both values must match the same format, old value before
			// new, and the first one that fails is quoted in the exception message.
			base.ValidateParameter();
			String oldValue = (String)ParameterList[KEY_OLD_VALUE];
			String newValue = (String)ParameterList[KEY_NEW_VALUE];
			if (IsUuid)
			{
				Guid id;
				if (!Utility.IsUuid(oldValue, out id))
				{
					throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, oldValue));
				}
				if (!Utility.IsUuid(newValue, out id))
				{
					throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, newValue));
				}
			}
			else
			{
				if (!Utility.IsMACAddress(oldValue))
				{
					throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, oldValue));
				}
				if (!Utility.IsMACAddress(newValue))
				{
					throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, newValue));
				}
			}
		}

		/// <summary>
		/// アクションオーダーリストを生成する
		/// </summary>
		/// <returns>アクションオーダーリスト</returns>
		protected override Core.ActionOrder[] GetActionOrder()
		{
			List<Core.ActionOrder> orderList = new List<Core.ActionOrder>();

			// The machine is read with an as-cast, so a non-machine entry reaches the order as
			// null. The job always gets this single order at index 0.
			Core.ActionOrder udOrder = Core.ActionOrder.UpdateMachineOrder(Guid.Empty, 0, ParameterList[KEY_MACHINE] as Model.Machine, IsUuid, (String)ParameterList[KEY_OLD_VALUE], (String)ParameterList[KEY_NEW_VALUE]);
			orderList.Add(udOrder);

			return orderList.ToArray();
		}

		/// <summary>
		/// Messageを生成する
		/// </summary>
		/// <param name="job">ジョブ情報</param>
		/// <returns>ジョブID</returns>
		protected override string GetResult(Core.Job job)
		{
			if (IsSync)
			{
				// Frames are scanned in order, and only the first exception found is rethrown.
				for (int i = 0; i < job.GetActionFrame().Length; i++)
				{
					Exception ex = job.GetActionFrame()[i].HappenedException;
					if (ex != null)
					{
						throw ex;
					}
				}
			}
			return job.JobId;
		}
	}
}
