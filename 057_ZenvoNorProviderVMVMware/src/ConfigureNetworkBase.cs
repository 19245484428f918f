/*
 * Applies network profiles to a VMware host or distributed switch as a series of config specs,
 * while holding static datacenter and machine locks. WorkerImpl takes the locks and calls
 * WorkImplWithoutLock. That method connects through the subclass's GetConnection and resolves the
 * host, the distributed switch, the datacenter, and every distributed switch and portgroup. It
 * then turns each profile into NetworkDeviceConfigSpec objects held in configSpecList and applies
 * them in list order. Finally it removes switches left with no physical NICs, lets the subclass's
 * WriteCMDB record the refreshed state, and replaces the network device with the switch the specs
 * targeted.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// ネットワーク機器へのポートグループ作成やプライベートVLAN構成、ポートグループ
	/// 仮想スイッチ構成を行います。
	/// </summary>
	public abstract class ConfigureNetworkBase : EntityOperation, IConfigureNetwork
	{
		/// <summary>
		/// VM サーバマネージャを取得します。
		/// </summary>
		public Model.Manager VmServerManager { get { return vmServerManager; } }
		private Model.Manager vmServerManager;

		/// <summary>
		/// ターゲットとなるホストサーバの情報を取得します。
		/// </summary>
		public Model.Machine Machine { get { return vmServerMachine; } }
		private Model.Machine vmServerMachine;

		/// <summary>
		/// ネットワーク機器 の情報を取得します。
		/// </summary>
		public Model.NetworkDevice NetworkDevice { get { return networkDevice; } }
		private Model.NetworkDevice networkDevice;

		/// <summary>
		/// データセンターの情報を取得します。
		/// </summary>
		public Model.PhysicalGroup Datacenter { get { return datacenter; } }
		private Model.PhysicalGroup datacenter;

		/// <summary>
		/// ネットワーク機器へ適用する情報を取得します。
		/// </summary>
		public IList<Model.NetworkProfile> NetworkProfiles { get { return networkProfileList; } }
		/// <summary>
		/// Copy of the constructor's profiles. It stays null when none are passed;
		/// CreateNetworkConfigSpecList treats that as nothing to do, and NetworkProfiles then
		/// returns null.
		/// </summary>
		private List<Model.NetworkProfile> networkProfileList;

		protected Connection conn;
		/// <summary>
		/// Specs built from the profiles, in profile order. ConfigureNetworkDeviceSpec,
		/// CleanUpVirtualSwitch and CompleteNetworkDevice all walk this same list.
		/// </summary>
		private List<NetworkDeviceConfigSpec> configSpecList;
		protected HostSystem targetHost;
		/// <summary>
		/// Host network view built in UpdateManagedObjects from the refreshed host and the current
		/// switch and portgroup arrays. It is rebuilt on every refresh, so specs and cleanup see
		/// the current state.
		/// </summary>
		private HostNetworkInfoObject targetNetInfo;
		/// <summary>
		/// Set only when NetworkDevice is a distributed virtual switch. Without it, distributed
		/// portgroup, private VLAN and disconnect requests fail.
		/// </summary>
		private DistributedVirtualSwitchBase targetDvSwitch;
		private Datacenter targetDatacenter;
		protected DistributedVirtualSwitchBase[] dvSwitches;
		private DistributedVirtualPortgroup[] dvPortgroups;
		/// <summary>
		/// Holds the most recent task that was waited on; each spec step overwrites it.
		/// </summary>
		private Task task;
		/// <summary>
		/// Number of these operations currently running in the process. All instances share it, and
		/// only WorkerImpl changes it, always through Interlocked.
		/// </summary>
		internal static int OperationCount;

		/// <summary>
		/// ネットワーク機器へのポートグループ作成やプライベートVLAN構成、
		/// ポートグループ仮想スイッチ構成を行います。
		/// </summary>
		/// <param name="manager">マネージャ</param>
		/// <param name="networkDevice">ネットワーク機器</param>
		/// <param name="networkProfiles">ネットワーク機器へ適用する情報</param>
		/// <param name="datacenter">データセンター</param>
		/// <param name="vmServerManager">VM サーバマネージャ</param>
		/// <param name="vmServerMachine">ターゲットとなるホストサーバ</param>
		/// <param name="timeout">タイムアウト値</param>
		internal ConfigureNetworkBase(Model.Manager manager, Model.Manager vmServerManager, Model.Machine vmServerMachine,
			Model.NetworkDevice networkDevice, Model.PhysicalGroup datacenter, IList<Model.NetworkProfile> networkProfiles, 
			int timeout)
			: base(manager, timeout)
		{
			this.vmServerManager = vmServerManager;
			this.vmServerMachine = vmServerMachine;
			this.networkDevice = networkDevice;
			this.datacenter = datacenter;
			if (networkProfiles != null)
			{
				// The profiles are copied into a new list, so later adds or removes on the
				// caller's list do not change what this operation applies.
				this.networkProfileList = new List<Model.NetworkProfile>(networkProfiles);
			}
			this.configSpecList = new List<NetworkDeviceConfigSpec>();
		}

		/// <summary>
		/// Expected to set conn, which every later step uses.
		/// </summary>
		protected abstract void GetConnection();

		private void GetManagedObjects()
		{
			Logger.Out.Trace5("called");
			if (this.Machine != null)
				targetHost = this.FindHostSystem(conn, this.Machine);
			if (this.NetworkDevice != null && this.NetworkDevice.Type == NetworkDeviceType.DISTRIBUTED_VIRTUAL_SWITCH)
				targetDvSwitch = this.FindDistributedVirtualSwitch(conn, NetworkDevice);
			if (this.Datacenter != null)
			{
				// A cluster given as the datacenter is mapped to the datacenter that contains it.
				if (this.IsClusterComputeResource(this.Datacenter))
				{
					ClusterComputeResource cluster = FindClusterComputeResource(conn, this.Datacenter);
					targetDatacenter = global::ZenvoNor.Provider.VM.VMware.Datacenter.GetParentDatacenter(cluster);
				}
				else
				{
					targetDatacenter = this.FindDatacenter(conn, this.Datacenter);
				}
			}
			// All distributed switches and portgroups on the connection are loaded, not only the
			// target, because specs and the host network view take the full arrays.
			dvSwitches = DistributedVirtualSwitchBase.FindAll(conn);
			dvPortgroups = DistributedVirtualPortgroup.FindAll(conn);
			UpdateManagedObjects();
		}

		private void UpdateManagedObjects()
		{
			Logger.Out.Trace5("called");
			// Every tracked object goes into one pack, so that RefreshAll updates them together
			// before the network view is rebuilt.
			ManagedObjectPack pack = new ManagedObjectPack(conn);
			if (targetHost != null)
				pack.Add(targetHost);
			if (targetDvSwitch != null)
				pack.Add(targetDvSwitch);
			if (targetDatacenter != null)
				pack.Add(targetDatacenter);
			Array.ForEach(dvSwitches, pack.Add);
			Array.ForEach(dvPortgroups, pack.Add);
			pack.RefreshAll();

			// When the host has no network info, targetNetInfo keeps its previous value, which is
			// null on the first call.
			if (targetHost != null && targetHost.NetworkInfo != null)
				targetNetInfo = targetHost.GetHostNetworkInfoObject(dvSwitches, dvPortgroups);
		}

		private void CreateVirtualSwitchConfigSpec(Model.NetworkProfile profile)
		{
			Logger.Out.Trace5("called");
			if (targetHost == null || targetNetInfo == null)
				throw new OperationException(string.Format(Resource.FailedToConfigureVirtualSwitchWithReason, Resource.VmsNotSpecified));

			// Physical NIC profiles come from the whole profile list, not from this profile, and
			// are handed to the switch spec.
			List<Model.NetworkProfile> physicalNicProfiles = networkProfileList.FindAll(DbUtil.IsPhysicalNicType);
			// A standard virtual switch can only be added here. Any other switch profile is
			// handled as a distributed switch connect or disconnect.
			if (DbUtil.IsVirtualSwitchType(profile))
			{
				if (profile.Request == ProfileRequest.REGIST)
				{
					AddStandardVirtualSwitchConfigSpec spec = new AddStandardVirtualSwitchConfigSpec(
						Machine, profile, physicalNicProfiles.ToArray(), targetHost, targetNetInfo);
					configSpecList.Add(spec);
				}
				else
				{
					throw new NotSupportedException("Internal Error.");
				}
			}
			else
			{
				// Distributed switch work checks both the manager and the host. It throws
				// NotSupportedException with the offending version when
				// ValidateManagerVersion40Under returns true for either.
				if (conn.ValidateManagerVersion40Under(conn.ServiceContent.about) == true)
				{
					throw new NotSupportedException(string.Format(Resource.NotSuportVersion,
						conn.ServiceContent.about.version));
				}

				if (conn.ValidateManagerVersion40Under(targetHost.Product) == true)
				{
					throw new NotSupportedException(string.Format(Resource.NotSuportVersion,
						targetHost.Product.version));
				}

				if (profile.Request == ProfileRequest.REGIST)
				{
					ConnectDistributedVirtualSwitchConfigSpec spec = new ConnectDistributedVirtualSwitchConfigSpec(
						Machine, profile, physicalNicProfiles.ToArray(), targetHost, targetNetInfo, dvSwitches, dvPortgroups);
					configSpecList.Add(spec);
				}
				else if (profile.Request == ProfileRequest.UNREGIST)
				{
					// Disconnecting needs the switch resolved from NetworkDevice, while connecting
					// is given only the full switch and portgroup arrays.
					if (targetDvSwitch == null)
						throw new OperationException(Resource.DistributedSwitchNotSpecified);
					DisconnectDistributedVirtualSwitchConfigSpec spec = new DisconnectDistributedVirtualSwitchConfigSpec(
						Machine, profile, null, targetHost, targetNetInfo, targetDvSwitch, dvSwitches, dvPortgroups);
					configSpecList.Add(spec);
				}
				else
				{
					throw new NotSupportedException("Internal Error.");
				}
			}
		}

		private void CreateVirtualPortgroupConfigSpec(Model.NetworkProfile profile)
		{
			Logger.Out.Trace5("called");
			if (NetworkDevice == null)
				throw new OperationException(string.Format(Resource.FailedToConfigureVirtualPortgroupWithReason, Resource.SwitchNotSpecified));

			// The device type chooses the distributed or the standard path; only the distributed
			// path checks the manager version.
			if (NetworkDevice.Type == NetworkDeviceType.DISTRIBUTED_VIRTUAL_SWITCH)
			{
				if (conn.ValidateManagerVersion40Under(conn.ServiceContent.about) == true)
				{
					throw new NotSupportedException(string.Format(Resource.NotSuportVersion,
						conn.ServiceContent.about.version));
				}

				if (targetDvSwitch == null)
					throw new OperationException(string.Format(Resource.FailedToConfigureVirtualPortgroupWithReason,
						Resource.DistributedSwitchNotSpecified));
				if (profile.Request == ProfileRequest.REGIST)
				{
					AddDistributedVirtualPortgroupConfigSpec spec = new AddDistributedVirtualPortgroupConfigSpec(profile, targetDvSwitch, dvPortgroups);
					configSpecList.Add(spec);
				}
				else if (profile.Request == ProfileRequest.MODIFY)
				{
					ModifyDistributedVirtualPortgroupConfigSpec spec = new ModifyDistributedVirtualPortgroupConfigSpec(profile, targetDvSwitch, dvPortgroups);
					configSpecList.Add(spec);
				}
				else if (profile.Request == ProfileRequest.DELETE)
				{
					RemoveDistributedVirtualPortgroupConfigSpec spec = new RemoveDistributedVirtualPortgroupConfigSpec(profile, targetDvSwitch, dvPortgroups);
					configSpecList.Add(spec);
				}
				else
				{
					throw new NotSupportedException("Internal Error.");
				}
			}
			else
			{
				// Standard portgroups live on the host, so this path requires the host and its
				// network view instead of a distributed switch.
				if (targetHost == null || targetNetInfo == null)
					throw new OperationException(string.Format(Resource.FailedToConfigureVirtualPortgroupWithReason,
						Resource.VmsNotSpecified));

				if (profile.Request == ProfileRequest.REGIST)
				{
					AddStandardVirtualPortgroupConfigSpec spec = new AddStandardVirtualPortgroupConfigSpec(
						profile, NetworkDevice, targetHost, targetNetInfo);
					configSpecList.Add(spec);
				}
				else if (profile.Request == ProfileRequest.MODIFY)
				{
					ModifyStandardVirtualPortgroupConfigSpec spec = new ModifyStandardVirtualPortgroupConfigSpec(
						profile, NetworkDevice, targetHost, targetNetInfo);
					configSpecList.Add(spec);
				}
				else if (profile.Request == ProfileRequest.DELETE)
				{
					RemoveStandardVirtualPortgroupConfigSpec spec = new RemoveStandardVirtualPortgroupConfigSpec(
						profile, NetworkDevice, targetHost, targetNetInfo);
					configSpecList.Add(spec);
				}
				else
				{
					throw new NotSupportedException("Internal Error.");
				}
			}
		}

		private void CreatePrivateVlanConfigSpec(Model.NetworkProfile profile)
		{
			Logger.Out.Trace5("called");
			// The version is checked before the arguments, so an unsupported manager is reported
			// even when no switch is given.
			if (conn.ValidateManagerVersion40Under(conn.ServiceContent.about) == true)
			{
				throw new NotSupportedException(string.Format(Resource.NotSuportVersion,
					conn.ServiceContent.about.version));
			}

			if (NetworkDevice == null)
				throw new OperationException(string.Format(Resource.FailedToConfigurePrivateVlanWithReason,
						Resource.SwitchNotSpecified));
			// targetDvSwitch is set only for distributed switch devices, so a private VLAN request
			// on a standard switch fails here.
			if (targetDvSwitch == null)
				throw new OperationException(string.Format(Resource.FailedToConfigurePrivateVlanWithReason,
						Resource.DistributedSwitchNotSpecified));

			if (profile.Request == ProfileRequest.REGIST)
			{
				AddPrivateVlanConfigSpec spec = new AddPrivateVlanConfigSpec(profile, targetDvSwitch, dvPortgroups);
				configSpecList.Add(spec);
			}
			else if (profile.Request == ProfileRequest.MODIFY)
			{
				ModifyPrivateVlanConfigSpec spec = new ModifyPrivateVlanConfigSpec(profile, targetDvSwitch, dvPortgroups);
				configSpecList.Add(spec);
			}
			else if (profile.Request == ProfileRequest.DELETE)
			{
				RemovePrivateVlanConfigSpec spec = new RemovePrivateVlanConfigSpec(profile, targetDvSwitch, dvPortgroups);
				configSpecList.Add(spec);
			}
			else
			{
				throw new NotSupportedException("Internal Error.");
			}
		}

		private void CreateNetworkConfigSpecList()
		{
			// With no profiles the spec list stays empty, so the apply loop and the cleanup do
			// nothing.
			if (networkProfileList == null || networkProfileList.Count == 0)
				return;

			bool isConfigVSwitch = false;
			foreach (Model.NetworkProfile profile in networkProfileList)
			{
				try
				{

					// The three checks are independent, so one profile can add specs of more than
					// one kind, in switch, portgroup, VLAN order.
					if (DbUtil.IsConfigureVirtualSwitchProfile(profile))
					{
						// At most one virtual switch profile is allowed per run; a second one
						// fails with an internal error, which the catch below logs and rethrows.
						if (isConfigVSwitch)
							throw new NotSupportedException("Internal Error.");
						CreateVirtualSwitchConfigSpec(profile);
						isConfigVSwitch = true;
					}

					if (DbUtil.IsConfigureVirtualportgroupProfile(profile))
						CreateVirtualPortgroupConfigSpec(profile);

					if (DbUtil.IsConfigurePrivateVlanProfile(profile))
						CreatePrivateVlanConfigSpec(profile);
				}
				catch (Exception e)
				{
					// A profile whose spec cannot be built is logged and fails the operation
					// before any spec is applied.
					Logger.Out.Exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Applies one spec. It resolves the spec's model and managed object, lets
		/// CheckTargetObject decide whether to go on, then runs the optional pre-task and the main
		/// task, waiting on each.
		/// </summary>
		private void ConfigureNetworkDeviceSpec(NetworkDeviceConfigSpec spec)
		{
			Logger.Out.Trace1(Resource.Started, spec);
			NotifyMessage(Resource.Started, spec);

			try
			{
				spec.PrintProfile();
				spec.GetTargetModel();
				spec.GetTargetObject();
				// A false check skips both tasks and the Finished message, and the method returns
				// normally.
				if (spec.CheckTargetObject(new VMwareOperation.NotifyMessageMethod(base.NotifyMessage)) == false)
					return;
				task = spec.CreatePreTask();
				if (task != null)
					WaitFor(task);
			}
			catch (Exception e)
			{
				Logger.Out.Exception(e);
				throw;
			}

			// The main task runs outside the try, so its failures propagate without being logged
			// here.
			task = spec.CreateTask();
			if (task != null)
				WaitFor(task);

			NotifyMessage(Resource.Finished, spec);
			Logger.Out.Trace1(Resource.Finished, spec);
		}

		/// <summary>
		/// 仮想スイッチの削除
		/// </summary>
		private void CleanUpVirtualSwitch()
		{
			// Portgroups are reloaded because the applied specs may have added or removed them;
			// the switch array is not reloaded.
			dvPortgroups = DistributedVirtualPortgroup.FindAll(conn);
			UpdateManagedObjects();

			foreach (NetworkDeviceConfigSpec spec in configSpecList)
			{
				VirtualSwitchConfigSpec vsSpec = spec as VirtualSwitchConfigSpec;
				if (vsSpec == null)
					continue;

				// Only switches that a spec reports as removed are examined, and only those left
				// with no physical NICs in the refreshed view are cleaned up.
				foreach (VirtualSwitchInfo virtualSwitchInfo in vsSpec.RemovedVirtualSwitch)
				{
					VirtualSwitchInfo info = targetNetInfo.FindSwitchInfo(virtualSwitchInfo);
					if (info != null && info.Pnics.Length == 0)
					{
						CleanUpVirtualSwitch(info); 
					}
				}
			}
		}

		/// <summary>
		/// 仮想スイッチ削除の実処理
		/// </summary>
		/// <param name="swInfo">仮想スイッチ情報</param>
		private void CleanUpVirtualSwitch(VirtualSwitchInfo swInfo)
		{
			// A standard switch is removed and a distributed switch is disconnected from the host.
			// Any other info type leaves spec null, and nothing happens.
			VirtualSwitchConfigSpec spec = null;
			StandardVirtualSwitchInfo vsInfo = swInfo as StandardVirtualSwitchInfo;
			if (vsInfo != null)
			{
				spec = new RemoveStandardVirtualSwitchConfigSpec(Machine, null, 
					null, targetHost, targetNetInfo, vsInfo.VSwitch);
			}
			DvSwitchInfo dvSwInfo = swInfo as DvSwitchInfo;
			if (dvSwInfo != null)
			{
				spec = new DisconnectDistributedVirtualSwitchConfigSpec(Machine, null,
					null, targetHost, targetNetInfo, dvSwInfo.DvSwitch, dvSwitches, dvPortgroups);
			}

			if (spec == null)
				return;

			Logger.Out.Trace1(Resource.Started, spec);
			NotifyMessage(Resource.Started, spec);
			try
			{
				spec.PrintProfile();
				spec.GetTargetModel();
				spec.GetTargetObject();
				if (spec.CheckTargetObject(new VMwareOperation.NotifyMessageMethod(base.NotifyMessage)) == false)
					return;
				task = spec.CreateTask();
				if (task != null)
					WaitFor(task);
			}
			catch (Exception e)
			{
				// Unlike ConfigureNetworkDeviceSpec, failures here are logged and reported as an
				// error event but not rethrown. The remaining switches, the CMDB write and
				// CompleteNetworkDevice therefore still run.
				Logger.Out.Exception(e);
				NotifyMessage(EventHistoryLevel.Error, e.Message);
			}

			NotifyMessage(Resource.Finished, spec);
			Logger.Out.Trace1(Resource.Finished, spec);
		}

		private void WriteCMDBWithLock()
		{
			// Refreshes first, so the CMDB is written from the state after all tasks and cleanup.
			UpdateManagedObjects();
			WriteCMDB();
		}

		protected abstract void WriteCMDB();

		private void CompleteNetworkDevice()
		{
			Logger.Out.Trace5("called");
			// Looks up the CMDB device whose name and type match the switch a virtual switch spec
			// targeted, assigns it to networkDevice, and stops at the first match.
			foreach (NetworkDeviceConfigSpec spec in configSpecList)
			{
				VirtualSwitchConfigSpec vsSpec = spec as VirtualSwitchConfigSpec;
				if (vsSpec == null)
					continue;

				VirtualSwitchInfo swInfo = vsSpec.TargetSwitchInfo;

				StandardVirtualSwitchInfo stdSw = swInfo as StandardVirtualSwitchInfo;
				if (stdSw != null)
				{
					networkDevice = DbUtil.FindNetworkDeviceByName(
						this.VmServerManager, stdSw.VSwitch.name, NetworkDeviceType.VIRTUAL_SWITCH);
				}

				DvSwitchInfo dvSw = swInfo as DvSwitchInfo;
				if (dvSw != null)
				{
					networkDevice = DbUtil.FindNetworkDeviceByName(
						this.VmServerManager, dvSw.DvSwitch.Name, NetworkDeviceType.DISTRIBUTED_VIRTUAL_SWITCH);
				}

				// A failed lookup leaves networkDevice null, and the loop moves on to the next
				// spec.
				if (networkDevice != null)
				{

					Logger.Out.Trace1("Name[{0}] Id[{1}] Type[{2}]",
						networkDevice.Name, networkDevice.Identifier, networkDevice.Type);
					break;
				}
			}
		}

		/// <summary>
		/// 作業数を加算し、クラスに定義された操作を終え次第作業数を減算する
		/// </summary>
		protected override void WorkerImpl()
		{
			Interlocked.Increment(ref OperationCount);
			try
			{
				DateTime start = DateTime.Now;
				// Both locks are always taken in the same order, datacenter first and then
				// machine.
				lock (VMwareMutex.Datacenter)
				{
					lock (VMwareMutex.Machine)
					{
						// start is recorded before waiting for the locks, and ExtendTimeout
						// receives it once both are held.
						ExtendTimeout(start);
						WorkImplWithoutLock();
					}
				}
			}
			finally
			{
				// The decrement runs in finally, so the count drops even when the work throws.
				Interlocked.Decrement(ref OperationCount);
			}
		}

		private void WorkImplWithoutLock()
		{
			VMwareOperation.Trace.Log("called : ");

			GetConnection();
			ProgressPercentage = 5;

			GetManagedObjects();
			ProgressPercentage = 10;

			CreateNetworkConfigSpecList();
			ProgressPercentage = 15;

			foreach (NetworkDeviceConfigSpec spec in configSpecList)
			{
				ConfigureNetworkDeviceSpec(spec);
				// Each spec adds 65 / Count using integer division. With 3 specs each adds 21,
				// reaching 78 before the value is set to 80. With more than 65 specs each adds 0.
				ProgressPercentage += 65 / configSpecList.Count;
			}
			ProgressPercentage = 80;
			CleanUpVirtualSwitch();
			ProgressPercentage = 90;
			WriteCMDBWithLock();
			// Runs after WriteCMDB, so the device lookups see whatever it recorded.
			CompleteNetworkDevice();
			ProgressPercentage = 100;

			VMwareOperation.Trace.Log("ok : ");
		}
	}
}
