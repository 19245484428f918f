using ZenvoNor;
using ZenvoNor.Model;
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.Kvm
{
	/// <summary>
	/// Kvmプロバイダに対しRefreshAllを行うクラスです。
	/// </summary>
	internal class RefreshAll : KvmCollectOperation, IRefreshAll
	{
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public RefreshAll()
		{
			// Do nothing.
		}
		
		/// <summary>
		///  RefreshAllの実処理を行います。
		/// </summary>
		protected override void WorkerImpl()
		{
			// Same flow as CollectAll, except true is passed to InvokeCollectManagers.
			List<Manager> managerList = DaoUtility.GetAllManagers();
			ProgressPercentage = 10;

			InvokeCollectManagers(managerList, 90, true);
		}
	}
}
