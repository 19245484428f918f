using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Kvm
{
	/// <summary>
	/// グループ配下のマネージャ収集を行うクラスです。
	/// </summary>
	internal class CollectGroup : KvmCollectOperation, ICollectGroup
	{
		/// <summary>
		/// 操作対象のグループです。
		/// </summary>
		private PhysicalGroup group;

		/// <summary>
		/// 操作対象のグループを取得します。
		/// </summary>
		public PhysicalGroup Group
		{
			get { return group; }
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="manager">操作対象のマネージャ</param>
		/// <param name="group">操作対象のグループ</param>
		public CollectGroup(Manager manager, PhysicalGroup group)
			: base(manager)
		{
			this.group = group;
		}
		
		/// <summary>
		/// 操作処理を行います。
		/// </summary>
		protected override void WorkerImpl()
		{
			// The lock covers reading the group's managers and the whole collection, so no other
			// CMDB-locked work runs in between.
			lock(KvmMutex.Cmdb)
			{
				// Progress is 10% after the read, with 90 left for the collection.
				List<Manager> managerlist = DaoUtility.GetHostManagers(group);
				ProgressPercentage = 10;
				InvokeCollectManagers(managerlist, 90, false);
			}
		}
      
       }
}
