/*
 * Reconfigures an existing virtual machine from a machine profile, runs a sysprep customization on
 * it and records the result in the configuration database. The constructor builds the profile
 * models, the config spec builder and the CustomizationSpecBuilder. WorkerImpl validates them,
 * applies the config spec, inflates extended disks and sets distributed-port traffic shaping. It
 * then customizes and powers on the machine and waits for the hostname, the IP address, sysprep
 * completion and a fixed wait. builder holds model data from construction and receives its spec
 * data only when MakeConfigSpec runs against the live host and VM.
 */
using System;
using System.Linq;

namespace ZenvoNor.Provider.VM.VMware {
	public class SysprepVM : EntityOperation, ISysprepVM {

		private const int TIMEOUT = 1800;

		private Model.Machine target;
		public Model.Machine VM {
			get { return target; }
		}

		/// <summary>
		/// Set by WaitForIpAddressConfigured and passed on to WaitForSysprepCompletion.
		/// </summary>
		private bool isDHCP;

		private Model.CustomProfile customProfile;
		public Model.CustomProfile CustomProfile {
			get { return customProfile; }
		}

		private Model.MachineProfile machineProfile;
		public Model.MachineProfile MachineProfile {
			get { return machineProfile; }
		}

		/// <summary>
		/// Created from the profile models in the constructor; ValidateArguments, MakeConfigSpec,
		/// InflateVirtualDisk and the traffic-shaping step all read it.
		/// </summary>
		internal VirtualMachineConfigSpecBuilder builder;
		internal ConfigSpecBuilderModel[] macheneProfileModels;
		internal ConfigSpecBuilderSpec[] macheneProfileSpecs;
		private CustomizationSpecBuilder csMaker;


		public SysprepVM(Model.Manager manager,
			Model.Machine vm,
			Model.CustomProfile customProfile,
			Model.MachineProfile machineProfile)
			: base(manager, VMwareOperation.GetTimeout("Sysprep", TIMEOUT))
		{
			this.target = vm;
			this.customProfile = customProfile;
			this.machineProfile = machineProfile;

			//VirtualMachineConfigSpec作成に利用するBuilderModel、SpecクラスにProfileのデータ情報を代入
			//afterCreateは、Reconfigの後にCustomizeを行わないためfalseに設定
			macheneProfileModels = CreateBuilderModelByMachineProfile(this.target, null, this.machineProfile, false);
			//VirtualMachineConfigSpecBuilderは、Modelクラスの詳細な出力方法に関する情報を詰め込んでいる
			builder = new VirtualMachineConfigSpecBuilder(macheneProfileModels);

			csMaker = new CustomizationSpecBuilder(this.customProfile, "changeSIDforAllocate");
		}

		/// <summary>
		/// Empty until MakeCustomizationSpec fills it, which happens before
		/// WaitForIpAddressConfigured reads it.
		/// </summary>
		private int[] invalidNics = new int[] { };

		protected override void WorkerImpl()
		{
			var id = target.Name;
			VMwareOperation.Trace.Log("called : " + id);

			var conn = GetConnection(Manager);
			base.ProgressPercentage = 5;
			// Arguments are validated after connecting, but before the machine is looked up or
			// changed.
			ValidateArguments();

			var vm = FindVirtualMachine(conn, this.target);
			vm.RefreshAll();
			CheckNoActiveTask(vm);

			var host = new HostSystem(conn, vm.Host);

			// replace nic
			string message = string.Format(Resource.NicConfigStartMessage, target.Name);
			NotifyMessage(message);
			VMwareOperation.Trace.Log(message);
			ProgressLimit = 40;

			var config = MakeConfigSpec(host, vm);
			Task task;
			// When no spec is produced, the reconfigure step is skipped.
			if (config != null)
			{
				task = vm.Reconfig(config);
				WaitFor(task);
			}

			// 拡張ディスクのサイズが0の場合は、ゲストOSのパーティション拡張とボリューム拡張に失敗するため、対策のために拡張ディスクに1GB加算する

			InflateVirtualDisk(builder);

			var networkBuilderModel = builder.ModelSpecs.FirstOrDefault(s => s is NetworkDeviceConfigBuilderModel)
				as NetworkDeviceConfigBuilderModel;
			// Traffic shaping is applied only when a network model exists and passed its
			// validation.
			if (networkBuilderModel != null && networkBuilderModel.SuccessValidate)
			{
				var trafficShapingSettingMapping = CreateTrafficShapingMapping(vm, networkBuilderModel);
				UpdateDvPortTrafficShaping(conn, trafficShapingSettingMapping);
			}

			vm.RefreshAll();
			WaitForPreBootBeforeSysprep(vm, this.MachineProfile, this.CustomProfile);

			// sysprep
			message = string.Format(Resource.SysprepStartMessage, target.Name);
			NotifyMessage(message);
			VMwareOperation.Trace.Log(message);
			ProgressLimit = 50;

			var csm = MakeCustomizationSpec(vm);

			// A missing product key is only reported and does not stop the customization.
			if (csMaker.HasProductKey == false)
			{
				NotifyMessage(
					string.Format(Resource.NotSpecifiedProductKey, target.Name));
			}

			task = vm.Customize(csm);
			WaitFor(task);

			// wait for done -> power on
			message = string.Format(Resource.SysprepWaitMessage, target.Name);
			NotifyMessage(message);
			VMwareOperation.Trace.Log(message);
			ProgressLimit = 60;   // ->30% +10%

			WaitFor(vm.PowerOn(), ExpectedPowerOn);

			ProgressLimit = 70;   // ->50% +10%

			WaitFor(vm, VimApi.ManagedEntityStatus.green, true);

			ProgressLimit = 90;

			WaitForHostNameConfigured(vm, this.CustomProfile);
			WaitForIpAddressConfigured(vm, this.CustomProfile, this.invalidNics, out isDHCP);
			WaitForSysprepCompletion(vm, this.isDHCP);
			WaitForFixedTime(this.CustomProfile);

			base.ProgressPercentage = 90;
			vm.RefreshAll();
			vm.Scan();

			var m = VMwareVirtualMachine.Convert(vm, true);

			// The stored machine is re-read by identifier, so the update applies to the current
			// database record rather than the instance passed in.
			var mc = DbUtil.FindById<Model.Machine, ConfigurationManagement.Dao.Machine>(target.Identifier);
			CmdbUtility.UpdateVM(mc, m, ManagerType.VMServer, NotifyMessage);
			FinalizeCPList(mc.Identifier);
			DbUtil.UpdateVmCPList(mc.Identifier, DetectedCPList);

			base.ProgressPercentage = 100;
			VMwareOperation.Trace.Log("ok : " + id);
		}

		private VimApi.VirtualMachineConfigSpec MakeConfigSpec(HostSystem host, VirtualMachine vm)
		{
			// vmxが配置されているデータストアを取得する。
			var path = vm.GetVmPathName();
			var dataStores = vm.GetAssociatedDatastores();
			// Picks the associated datastore whose name equals the first element of the vmx path,
			// refreshing each datastore it examines. Array.Find returns null when none matches.
			var dataStore = Array.Find(dataStores,
				delegate(Datastore target)
				{
					target.RefreshAll();
					return (string.Compare(path[0], target.DatastoreInfo.name) == 0);
				});

			var environment = vm.GetRecommendedGuestConfigOption(host);

			// モデルからConfigSpecを作成します
			macheneProfileSpecs = CreateBuilderSpecByMachineProfile(this.machineProfile, host, vm, dataStore, environment);

			builder.SetConfigSpec(macheneProfileSpecs);
			// Spec problems are only warnings here, whereas ValidateArguments makes model problems
			// throw.
			builder.ValidateSpecParams(ErrorProcessType.Warning);

			var spec = builder.CreateVmConfigSpec();

			// モデルセットパターンごとに追加作成プロセス
			SetCustomHwFirmware(ref spec, this.machineProfile, vm, environment);
			// モデルセットパターンごとにコア情報作成プロセス
			SetCustomVcpuCoresPerSocket(ref spec, this.machineProfile, vm, environment);
			// モデルセットパターンごとにNIC情報作成プロセス
			SetCustomVnicDevice(ref spec, this.machineProfile, vm, environment, false);
			// モデルセットパターンごとにSCSIデバイス追加プロセス
			SetCustomVscsiDevice(ref spec, this.machineProfile, vm, environment);

			
			// PortKeyを引き継ぐのに必要なnicモデルの情報を取得
			InheritOneTimeCustomProperty(this.machineProfile);

			return spec;
		}

		/// <summary>
		/// Sysprepを行うためのCustomizationSpecを生成。
		/// </summary>
		/// <param name="vm">VirtualMachine</param>
		/// <returns>CustomizationSpec</returns>
		private VimApi.CustomizationSpec MakeCustomizationSpec(VirtualMachine vm)
		{
			// メモ：ValidateParameters実行時に入力値チェックをしているので、
			//		入力値チェックはしていない。
			invalidNics = this.NetworkProfileModel.GetInvalidNicIndexes();
			// The invalid NIC indexes stored just above are reused later by the IP-address wait.
			return csMaker.Output(vm, this.invalidNics);
		}

		private void ValidateArguments()
		{
			if (string.IsNullOrEmpty(VM.Name))
			{
				VMwareOperation.Trace.Log(Resource.VMNameNotPresent);
				throw new ArgumentException(Resource.VMNameNotPresent);
			}

			// Names longer than 80 characters are rejected; exactly 80 is allowed.
			if (VM.Name.Length > 80)
			{
				var message = string.Format(Resource.VMNameTooLong, VM.Name);
				VMwareOperation.Trace.Log(message);
				throw new ArgumentException(message);
			}

			builder.ValidateModelParams(ErrorProcessType.Exception);

			// Checked after the model validation, since NetworkProfileModel is read later by
			// MakeCustomizationSpec.
			if (this.NetworkProfileModel == null)
			{
				throw new OperationException(Resource.VNetDefNoSpecified);
			}

			csMaker.ValidateParameters();
		}

	}
}
