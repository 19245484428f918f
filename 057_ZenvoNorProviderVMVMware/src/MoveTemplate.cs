using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// VmServer move operation of VMware scenario provider.
	/// </summary>
	/* 順序
	 * 1. 移動対象テンプレートを、仮想マシンサーバから登録解除する
	 * 2. 移動先仮想マシンサーバに対してテンプレートの登録を行う
	 * 3. DB上の仮想マシンサーバを移動先に変更する
	 */
	public class MoveTemplate : EntityOperation, IMoveTemplate, IOperation
	{

		private const int TIMEOUT = 1800; // 30分

		/// <summary>
		/// Target template.
		/// </summary>
		private Scenario scenario;

		/// <summary>
		/// Regist destination VM server manager.
		/// </summary>
		private Manager esxManager;

		/// <summary>
		/// Machine of esxManager.
		/// </summary>
		private Machine esxMachine;

		/// <summary>
		/// Regist destination datastore.
		/// </summary>
		private DiskPartition datastore;

		public Scenario Template
		{
			get { return this.scenario; }
		}
		/// <summary>
		/// Provides management interface of VM server to regist.
		/// </summary>
		public Manager VMServerManager
		{
			get { return this.esxManager; }
		}

		/// <summary>
		/// Provides hardware of VM server to regist.
		/// </summary>
		public Machine VMServerMachine
		{
			get { return this.esxMachine; }
		}

		/// <summary>
		/// Provides datastore to regist.
		/// </summary>
		public DiskPartition Datastore
		{
			get { return this.datastore; }
		}

		public MoveTemplate(Manager manager, Scenario scenario, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
			: base(manager, VMwareOperation.GetTimeout("Move", TIMEOUT))
		{
			this.scenario = scenario;
			this.esxManager = vmServerManager;
			this.esxMachine = vmServerMachine;
			this.datastore = datastore;
		}

		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called : " + this.Template.Name);

			Connection conn = GetConnection(base.Manager);
			base.ProgressPercentage = 5;

			VirtualMachine vm = FindTemplate(conn, this.scenario);
			CheckNoActiveTask(vm);
			// The destination host and its folder are found before the template is unregistered.
			HostSystem esxHost = FindHostSystem(conn, this.esxManager);
			Datacenter dc = Datacenter.GetParentDatacenter(esxHost);
			Folder vmFolder = dc.GetVmRootFolder();

			//
			// 1. 移動対象テンプレートを、仮想マシンサーバから登録解除する
			//
			string vmxFilePath = vm.RefreshConfigFile();
			// The path must be read before Unregister, because after that the template can no
			// longer be queried for it.
			VMwareOperation.Trace.AssertNotNull(vmxFilePath, "VM configuration file path");
			// Once this is done the template exists on no host until RegisterVM completes, so a
			// failed register leaves it unregistered.
			vm.Unregister();
			base.ProgressPercentage = 50;

			//
			// 2. 移動先仮想マシンサーバに対してテンプレートの登録を行う
			//

			ProgressLimit = 90;
			// A null pool is passed because templates are registered without a resource pool.
			Task task = vmFolder.RegisterVM(null, esxHost, vmxFilePath);
			WaitFor(task);

			//
			// 3. DB上の仮想マシンサーバを移動先に変更する
			//
			DbUtil.ExchangeScenarioRelatedManager(this.scenario, this.esxManager);

			base.ProgressPercentage = 100;
			VMwareOperation.Trace.Log("ok : " + this.Template.Name);
		}
	}
}
