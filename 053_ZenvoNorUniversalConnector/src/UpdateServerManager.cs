/*
 * Builds a synchronous job that replaces a server manager's old UUID with a new one through a
 * single update order. The job then rethrows the first action error or returns the job ID.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// UpdateServerManager API実装クラス
	/// </summary>
	internal class UpdateServerManager : JobOperation<string>
	{
		/// <summary>古いUUIDのキー名</summary>
		private const string KEY_OLD_UUID = "OLD_UUID";
		/// <summary>新しいUUIDのキー名</summary>
		private const string KEY_NEW_UUID = "NEW_UUID";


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
		public UpdateServerManager(Guid oldId, Guid newId)
		{
			// Both IDs are stored as Guid values, which the unboxing casts in GetActionOrder
			// depend on.
			ParameterList[KEY_OLD_UUID] = oldId;
			ParameterList[KEY_NEW_UUID] = newId;
			IsSync = true;
		}

		/// <summary>
		/// アクションオーダーリストを生成する
		/// </summary>
		/// <returns>アクションオーダーリスト</returns>
		protected override Core.ActionOrder[] GetActionOrder()
		{
			List<Core.ActionOrder> orderList = new List<Core.ActionOrder>();

			// A single order at index 0 carries both IDs, old before new.
			Core.ActionOrder rdOrder = Core.ActionOrder.UpdateServerManagerOrder(Guid.Empty, 0, (Guid)ParameterList[KEY_OLD_UUID], (Guid)ParameterList[KEY_NEW_UUID]);
			orderList.Add(rdOrder);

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
				// Every frame is checked in turn, so an error from any action, not just the first,
				// is thrown to the caller.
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
