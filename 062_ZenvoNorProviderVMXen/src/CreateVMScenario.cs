/*
 * Registers a scenario (template) in the database from an existing VM, without changing anything
 * on the Xen side. WorkerImpl rejects a name already used by a scenario in the database or by a
 * Xen template. It then confirms the source VM exists by uuid, forces the scenario's policy and
 * scope, and hands everything to CmdbUtility.CreateTemplate.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider;
using XenAPI;


namespace ZenvoNor.Provider.VM.Xen
{
	public class CreateVMScenario : XenMachineOperation, ICreateTemplate
	{
		/// <summary>
		/// Read with a default of 300 and multiplied by 1000, giving 300000 by default.
		/// </summary>
		private static readonly string KEY_TIMEOUT = "CreateVMScenarioTimeout";
		Scenario template;
		Machine sourceVM;
		Manager vmServerManager;
		Machine vmServerMachine;
		DiskPartition datastore;
		CustomProfile customProfile;

		public Scenario Template { get { return this.template; } }
		public Machine SourceVM { get { return this.sourceVM; } }
		public Manager VMServerManager { get { return this.vmServerManager; } }
		public Machine VMServerMachine { get { return this.vmServerMachine; } }
		public DiskPartition Datastore { get { return this.datastore; } }
		public CustomProfile CustomProfile { get { return this.customProfile; } }

		/// <summary>
		/// CreateVMScenarioを初期化します。
		/// </summary>
		/// <param name="manager">管理サーバ</param>
		/// <param name="template">シナリオ情報</param>
		/// <param name="customProfile">カスタマイズ情報</param>
		/// <param name="sourceVM">複製元の仮想マシン</param>
		/// <param name="vmServerManager">仮想化サーバ管理IPaddress</param>
		/// <param name="vmServerMachine">仮想サーバマシン情報</param>
		/// <param name="datastore">仮想化サーバデータストア名</param>
		public CreateVMScenario(Manager manager, Scenario template, CustomProfile customProfile, Machine sourceVM, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
			: base(manager, sourceVM, XenOperation.GetTimeout(KEY_TIMEOUT, 300) * 1000)
		{
			this.template = template;
			this.customProfile = customProfile;
			this.sourceVM = sourceVM;
			this.vmServerManager = vmServerManager;
			this.vmServerMachine = vmServerMachine;
			this.datastore = datastore;
		}

		protected override void WorkerImpl()
		{
			XenOperation.Debug.Log(string.Format("CreateVMScenario : start. -> NewTemplate:[{0}] SourceVM:[{1}]", this.template.Name, this.sourceVM.Name));

			ProgressPercentage = 0;
			GetSession();

			// A local factory is built from the session instead of calling GetFactory; it is used
			// only for the template-name and source-VM lookups.
			XenApiFactory factory = XenApiFactory.GetInstance(Session);

			// Either source of a clash is enough: the same name in the database or among Xen
			// templates stops the run before anything is written.
			if (DaoUtility.HasScenarioName(Manager, template.Name) ||
				factory.VM.HasTemplateName(template.Name))
			{
				throw new OperationException(string.Format(Resources.XEN_TEMPLATE_NAME_ALREADY_USED, template.Name));
			}

			// The source VM is looked up by its uuid in string form; a null result means it is not
			// in the pool.
			XenAPI.VM source = factory.VM.GetApi(sourceVM.Uuid.ToString());
			if (null == source)
			{
				throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VM, this.sourceVM.Name));
			}

			// Policy and scope are always overwritten here, whatever the caller set on the
			// scenario.
			this.template.ScenarioPolicy = ScenarioPolicy.ChangeToManagedAndReference;
			this.template.TargetScope = TargetScope.AllScopes;

			Logger.Debug.Log("Name:[" + template.Name + "]\n");
			Logger.TraceAll.Log("ScenarioPolicy:[" + this.template.ScenarioPolicy + "]\n");
			Logger.TraceAll.Log("TargetScope:[" + this.template.TargetScope + "]\n");

			// Progress jumps from 0 to 80 because all Xen-side checks are done; only the database
			// write remains.
			ProgressPercentage = 80;

			XenOperation.Debug.Log(string.Format("Creater Tamplate on DB. -> NewTemplate:[{0}]", this.template.Name));
			CmdbUtility.CreateTemplate(this.template, this.customProfile, this.sourceVM, this.vmServerManager, new NotifyMessageDelegate(NotifyMessage));

			ProgressPercentage = 100;
			XenOperation.Debug.Log("CreateVMScenario : end.");
		}
	}
}
