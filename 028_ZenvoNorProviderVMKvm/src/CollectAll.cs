using ZenvoNor.Model;
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.Kvm
{
	/// <summary>
	/// CollectAllを行うクラスです。
	/// </summary>
	internal class CollectAll : KvmCollectOperation, ICollectAll
	{
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public CollectAll()
		{
			// Do nothing.
		}

		/// <summary>
		/// CollectAllの実処理を行います。
		/// </summary>
		protected override void WorkerImpl()
		{
			List<Manager> managerlist = DaoUtility.GetAllManagers();
			// Fetching managers counts as 10%; the collection reports the remaining 90.
			ProgressPercentage = 10;
			
			// false, unlike RefreshAll which passes true for the same manager list.
			InvokeCollectManagers(managerlist, 90, false);
		}
	}
}
