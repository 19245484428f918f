/*
 * Deletes a datastore from one host after checking that nothing still lives on it. WorkerImpl
 * connects, finds the host and its datastore system, and looks the datastore up by name.
 * CheckManagedObject then refuses deletion if any virtual machine or template is registered on it,
 * and, through CheckFileInfo, if a datastore search finds disk or configuration files. After
 * waiting for pending host tasks it removes the datastore and updates the CMDB under lock, with
 * progress moving through 10, 20, 30, 80 and 100.
 */
namespace ZenvoNor.Provider.VM.VMware
{
	using System;
	using System.Collections.Generic;

	using ZenvoNor.Model;
	using ZenvoNor.Provider;
	using VimApi;

	/// <summary>
	/// データストアを削除するオブジェクトをアクセスするクラス。
	/// </summary>
	public class DeleteDatastore : EntityOperation, IDeleteDatastore
	{
		/// <summary>
		/// ESXサーバを含むサーバ仮想化管理を取得する。
		/// </summary>
		public Manager VMServerManager { get { return this.vmServerManager; } }

		/// <summary>
		/// 作業対象の ESXサーバのサーバ仮想化情報を取得する。
		/// </summary>
		public Machine VMServerMachine { get { return this.vmServerMachine; } }

		/// <summary>
		/// データストア情報を取得する。
		/// </summary>
		public DiskPartition Datastore { get { return this.datastore; } }

		/// <summary>
		/// ESXサーバを含むサーバ仮想化管理を格納する変数。
		/// </summary>
		private Manager vmServerManager;
		/// <summary>
		/// 作業対象の ESXサーバのサーバ仮想化情報を格納する変数。
		/// </summary>
		private Machine vmServerMachine;
		/// <summary>
		/// データストア情報を格納する変数。
		/// </summary>
		private DiskPartition datastore;

		/// <summary>
		/// データストア削除時に必要なパラメータ情報を文字列化したもの
		/// </summary>
		private string paramString;

		/// <summary>
		/// VMware vCenter Server との接続を格納する値
		/// </summary>
		private Connection conn;

		/// <summary>
		/// 作業対象の HostSystem オブジェクト
		/// </summary>
		private HostSystem targetHost;

		/// <summary>
		/// 作業対象の HostDatastoreSystem オブジェクト
		/// </summary>
		private HostDatastoreSystem targetDatastoreSystem;

		/// <summary>
		/// 作業対象の Datastore オブジェクト
		/// </summary>
		private Datastore targetDatastore;

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="manager">操作を行う VMware vCenter Server の管理情報</param>
		/// <param name="vmServerManager">ESXサーバを含むサーバ仮想化管理情報</param>
		/// <param name="vmServerMachine">作業対象の ESXサーバのサーバ仮想化情報</param>
		/// <param name="datastore">データストア情報</param>
		public DeleteDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
			: base(manager, VMwareOperation.GetTimeout("DeleteDatastore", 600))
		{
			this.vmServerManager = vmServerManager;
			this.vmServerMachine = vmServerMachine;
			this.datastore = datastore;
			// Built once for the start and success trace lines; it dereferences both the machine
			// and the datastore, so null arguments fail here in the constructor.
			this.paramString = this.vmServerMachine.Name + "  --> " + this.datastore.Name;
		}

		/// <summary>
		/// データストアを削除する。
		/// </summary>
		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called : " + this.paramString);

			this.conn = GetConnection(base.Manager);
			base.ProgressPercentage = 10;

			this.targetHost = FindHostSystem(this.conn, this.VMServerMachine);
			this.targetDatastoreSystem = this.targetHost.GetHostDatastoreSystem();
			base.ProgressPercentage = 20;

			// 指定したデータストア情報が存在するかの判定で、存在しない場合は
			// OperationException をスローして終了する。
			try
			{
				// A lookup failure surfaces as OperationException and is replaced by one whose
				// message names the requested datastore.
				this.targetDatastore = this.targetHost.FindDatastoreByName(this.Datastore.Name);
			}
			catch (OperationException)
			{
				throw new OperationException(String.Format(Resource.DatacenterNotFoundWithName, this.Datastore.Name));
			}

			// Runs before the task wait and the removal, so a refused check leaves the datastore
			// untouched.
			this.CheckManagedObject();
			base.ProgressPercentage = 30;

			// 処理中の Task が存在する場合はここで終了を待つ。
			WaitForTaskCompletion(this.targetHost, this.TimeLeft);
			this.RemoveDatastore(this.targetDatastore);
			base.ProgressPercentage = 80;

			UpdateCmdbWithLock(this.conn, this.VMServerManager, this.VMServerMachine, this.targetHost, false);
			base.ProgressPercentage = 100;
			VMwareOperation.Trace.Log("ok : " + this.paramString);
		}

		/// <summary>
		/// ManagedObject のチェックを行う。
		/// </summary>
		private void CheckManagedObject()
		{
			// 指定したデータストア上の仮想マシンの有無チェック
			this.targetDatastore.RefreshVm();
			var vmList = this.targetDatastore.GetVirtualMachines();
			// Only the first VM is named in the error; its Template flag chooses between the
			// template message and the VM message.
			if (vmList.Length != 0)
			{
				if (vmList[0].Template)
					throw new OperationException(String.Format(Resource.CanNotRemoveDatastoreWithTemplate, this.Datastore.Name, vmList[0].Name));
				else
					throw new OperationException(String.Format(Resource.CanNotRemoveDatastoreWithVm, this.Datastore.Name, vmList[0].Name));
			}
			this.CheckFileInfo();
		}

		/// <summary>
		/// 指定したデータストア上にファイルがあるかどうかの判定
		/// </summary>
		private void CheckFileInfo()
		{
			// Any non-zero result from the ForceDeleteDatastore lookup, called with 1, skips the
			// file scan entirely, so deletion then depends only on the VM check.
			if (RegistryUtility.TryGetDword("ForceDeleteDatastore", 1) != 0) return;

			// In datastore path notation the bracketed name alone addresses the datastore root, so
			// the search starts there.
			var path = string.Format("[{0}]", this.Datastore.Name);
			this.targetHost.RefreshDatastoreBrowser();
			var browserUtils = new HostDatastoreBrowserUtils(new HostDatastoreBrowser(conn, this.targetHost.DatastoreBrowser));
			var q = new List<FileQuery>();
			// Three queries are combined: virtual disk files, template configuration files and VM
			// configuration files; the results of all three feed the check below.
			q.Add(browserUtils.CreateVmDiskFileQuery(browserUtils.CreateVmDiskFileQueryFlags(true, true, false, true, false)));
			q.Add(browserUtils.CreateTemplateConfigFileQuery(browserUtils.CreateVmConfigFileQueryFlags(true)));
			q.Add(browserUtils.CreateVmConfigFileQuery(browserUtils.CreateVmConfigFileQueryFlags(true)));

			var task = browserUtils.SearchDatastore(path, q.ToArray(), true);
			this.WaitFor(task);
			// A null result list means the search returned nothing, which counts as an empty
			// datastore.
			var resultList = task.GetDataObjectResults<HostDatastoreBrowserSearchResults[]>();
			if (resultList == null)
				return;

			// targetDatastore で指定したデータストアのみに絞る
			var searchResult = Array.Find<HostDatastoreBrowserSearchResults>(resultList, target => this.targetDatastore.MorEquals(target.datastore));

			FileInfoObject[] infos = FileInfoObject.CreateFileInfoObject(searchResult, true);
			if (infos != null && infos.Length != 0)
			{
				// Only the first file's path is reported.
				throw new OperationException(String.Format(Resource.CanNotDeleteDatastoreExistFile, infos[0].Path, this.Datastore.Name));
			}
		}

		/// <summary>
		/// データストアを削除するメソッドをコールする
		/// </summary>
		/// <param name="datastore">Datastore 情報</param>
		private void RemoveDatastore(Datastore datastore)
		{
			try
			{
				this.targetDatastoreSystem.RemoveDatastore(datastore);
			}
			catch (VMwareDotNetTimeoutException)
			{
				// A timeout hands over to WaitForRemoveDatastore instead of failing; other
				// exceptions are rethrown.
				WaitForRemoveDatastore(this.targetHost);
			}
			catch (Exception e)
			{
				throw;
			}
		}
	}
}
