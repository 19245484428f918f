using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{

	/// <summary>
	/// VM使用削除※関連しない削除処理※
	/// </summary>
	public class DeleteNoRelationVM : EntityOperation, IDeleteVM
	{
		/// <summary>
		/// 削除VM
		/// </summary>
		private Machine vm;

		/// <summary>
		/// VM使用のパラメータを取得します。
		/// </summary>
		public Machine VM
		{ 
			get { return vm; }
		}

		/// <summary>
		/// VM使用のパラメータを取得します。
		/// </summary>
		public bool DeleteVirtualDisk
		{
			// This operation always reports that disks are deleted, although it removes only the
			// stored records.
			get { return true; }
		}

		/// <summary>
		/// オブジェクトの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="manager">削除VMのサーバ管理のパラメータ</param>
		/// <param name="vm">削除VM</param>
		public DeleteNoRelationVM(Manager manager, Machine vm) :
			base(manager, VMwareOperation.GetTimeout("Delete", 380))
		{
			this.vm = vm;
		}

		/// <summary>
		/// 削除ワーカ
		/// </summary>
		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called : " + VM.Name);

			// IaaSと連携しない場合、サーバ管理に紐づいているかを確認する処理は不要

			ProgressPercentage = 5;

			// vSphereに接続しない

			// vSphereに接続せずに、CMDB情報、物理インベントリを削除
			DateTime now = DateTime.Now;
			// The stored records are removed under the same machine lock as the other delete
			// paths, and the timeout is extended by the time spent waiting for it.
			lock (VMwareMutex.Machine)
			{
				ExtendTimeout(now);
				CmdbUtility.DeleteVM(
					this.VM, new NotifyMessageDelegate(this.NotifyMessage));
			}

			ProgressPercentage = 100;
			
			VMwareOperation.Trace.Log("ok : " + VM.Name);
		}

	}
}
