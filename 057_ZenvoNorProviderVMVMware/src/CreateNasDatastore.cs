/*
 * Creates an NFS datastore on one host. CreateCreateDatastoreSpec copies the name, remote host,
 * mount point and an IORM spec from DatastoreInfo into the inherited spec field.
 * CreateDatastoreImpl reads that field, so the spec must be built first. It refuses a spec the
 * host already matches and converts the spec to a HostNasVolumeSpec through the host datastore
 * system. It then waits for pending host tasks and issues the create call.
 */
namespace ZenvoNor.Provider.VM.VMware
{
	using System;
	using ZenvoNor.Model;
	using ZenvoNor.Provider;
	using VimApi;

	/// <summary>
	/// NFSデータストアを作成するオブジェクトをアクセスするクラス。
	/// </summary>
	internal class CreateNasDatastore : CreateDatastore<CreateNasDatastoreSpec>
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="manager">操作を行う VMware vCenter Server の管理情報</param>
		/// <param name="vmServerManager">操作を実行するサーバ仮想化を収容するサーバ仮想化管理情報</param>
		/// <param name="vmServerMachine">操作を実行するサーバ仮想化を提供するサーバ仮想化情報</param>
		/// <param name="datastoreInfo">データストアの情報</param>
		/// <param name="properties">独自オペレーション属性の配列</param>
		public CreateNasDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine,
			StorageProfile datastoreInfo, CustomProperty[] properties)
			: base(manager, vmServerManager, vmServerMachine, datastoreInfo, properties)
		{
		}

		/// <summary>
		/// DatastoreSpec を生成する。
		/// </summary>
		protected override void CreateCreateDatastoreSpec()
		{
			this.spec = new CreateNasDatastoreSpec();
			this.spec.DatastoreName = this.DatastoreInfo.Name;
			this.spec.RemoteHost = this.DatastoreInfo.RemoteHostName;
            this.spec.RemotePath = this.DatastoreInfo.MountPoint;
            this.spec.IormSpec = this.CreateStorageIORMConfigSpec();
		}

		/// <summary>
		/// NFSデータストア作成メソッドをコールする
		/// </summary>
		protected override void CreateDatastoreImpl()
		{
			// The duplicate check matches on the whole spec, not just the name, and the error
			// message formats the spec itself.
			var existsDatastore = this.targetHost.FindDatastoreBySpec(this.spec);
			if (existsDatastore != null)
			{
				throw new OperationException(String.Format(Resource.NasAlreadyRegistered, this.spec));
			}

			var createSpec = this.targetDatastoreSystem.CreateHostNasVolumeSpec(this.spec);
			this.ProgressPercentage = 50;
			WaitForTaskCompletion(this.targetHost, this.TimeLeft);
			this.CreateDatastore(createSpec);
		}
		/// <summary>
		/// CreateNasDatastore() で取得した情報を基に、NFSデータストアを作成する。
		/// </summary>
		/// <param name="createSpec">HostNasVolumeSpec</param>
		private void CreateDatastore(HostNasVolumeSpec createSpec)
		{
			// A timeout from the create call is not treated as failure: WaitForCreateNasDatastore
			// on the host takes over, and every other exception is rethrown unchanged.
			try
			{
				this.targetDatastoreSystem.CreateNasDatastore(createSpec);
			}
			catch (VMwareDotNetTimeoutException)
			{
				WaitForCreateNasDatastore(this.targetHost);
			}
			catch (Exception e)
			{
				throw;
			}
		}
	}
}
