using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Net;
using System.Threading;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.VMware;

namespace ZenvoNor.Provider.VM.VMware
{
	using Logger = ZenvoNor.Provider.VM.VMware.Logger;

	/// <summary>
	/// Prepares one host: optional license, VMkernel ports, migration NIC selection, optional VM
	/// port groups, then refreshes the CMDB record from the live host.
	/// </summary>
	public class InitializeVMServer : EntityOperation, IInitializeVMServer
	{
		// The types of a generated VMkernel and a portgroup
		private const string VMKERNEL_PREFIX = "VMkernel";
		private const string VM_PORTGROUP_PREFIX_COMPAT = "VM Network";
		private const string VM_PORTGROUP_PREFIX = "Virtual Machine Network";

		/// <summary>
		/// Operation timeout passed to the base operation; unlike ModifyDatacenter it is not read
		/// through VMwareOperation.GetTimeout.
		/// </summary>
		private const int TIMEOUT = 1200;

		// These OUIs are VMware OUI
		internal static string[] OuiList = { "00:50:56", "00:0c:29" };

		// These members will be set from registory
		private readonly string VmkernelPrefix;
		/// <summary>
		/// Registry values override the constant prefixes; the prefixes seed
		/// GetRecommendPortgroupName when naming new port groups.
		/// </summary>
		private readonly string VmPortgroupPrefixCompat;
		private readonly string VmPortgroupPrefix;

		// The configurations before executing this operation.
		private Manager targetEsx;
		private Machine targetEsxMachine;
		private ServerDefinition definition;
		private CustomProfile customProfile;

		// These are generated from cmbd or built-in ServerDefinition.
		private List<VmkDefinition> vmkernelDefList;
		/// <summary>
		/// Built once in the constructor from vmkernelDefList, grouped by NicNumber; an empty array
		/// means no VMkernel ports are configured here.
		/// </summary>
		private VmkDefinitionCollection[] vmkernelDefCol;

		// These are generated from connection server.
		private HostSystem targetHost;
		private HostNetworkInfoObject netInfo;
		/// <summary>
		/// Shared across every port group created in this run and passed to
		/// GetRecommendPortgroupName with each prefix.
		/// </summary>
		private List<string> portgroupNameList;

		/// <summary>
		/// A constructor.
		/// </summary>
		/// <param name="manager">A scope manager model of this operation.</param>
		/// <param name="vmServerManager">A ESXi manager model.</param>
		/// <param name="vmServerMachine">A ESXi machine model.</param>
		/// <param name="serverDefinition">The configurations of ESXi.</param>
		public InitializeVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine,
			ServerDefinition serverDefinition, CustomProfile customProfile)
			: base(manager, TIMEOUT)
		{
			this.targetEsx = vmServerManager;
			this.targetEsxMachine = vmServerMachine;
			this.definition = serverDefinition;
			this.customProfile = customProfile;
			this.portgroupNameList = new List<string>();
			// Runs before the registry prefixes are read; it only reads the definition, so the
			// order between the two does not matter.
			this.InitNetworkSettings(this.definition);

			this.VmkernelPrefix = RegistryUtility.TryGetSz("VmkernelPrefix", VMKERNEL_PREFIX);
			this.VmPortgroupPrefixCompat = RegistryUtility.TryGetSz("VmPortgroupPrefixCompat", VM_PORTGROUP_PREFIX_COMPAT);
			this.VmPortgroupPrefix = RegistryUtility.TryGetSz("VmPortgroupPrefix", VM_PORTGROUP_PREFIX);
		}

		public Manager VMServerManager
		{
			get { return this.targetEsx; }
		}

		public Machine VMServerMachine
		{
			get { return this.targetEsxMachine; }
		}

		public ServerDefinition ServerDefinition
		{
			get { return this.definition; }
		}

		public CustomProfile CustomProfile
		{
			get { return this.customProfile; }
		}

		private string licenseKey
		{
			get
			{
				// A null profile or organized definition yields null, which WorkerImpl treats as
				// no license to apply.
				if (customProfile == null || customProfile.OrganizedDefinition == null)
				{
					return null;
				}

				return customProfile.OrganizedDefinition.ProductId;
			}
		}

		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called");

			// Wait for completing reboot after setting small pages to memory.reservattion.maxSize.
			int waitInterval = RegistryUtility.TryGetDword("WaitBeforeInit", 0);
			// Registry value is in seconds; for example 30 sleeps 30000 ms. Zero or a negative
			// value skips the wait.
			if (waitInterval > 0)
				Thread.Sleep(waitInterval * 1000);

			Connection connection = GetConnection(this.Manager);

			this.ProgressPercentage = 5;

			// get target host
			this.targetHost = this.FindHostSystem(connection, this.targetEsx);
			HostNetworkSystem hostNetSys = this.targetHost.GetHostNetworkSystem();
			hostNetSys.RefreshNetworkSystem();

			// Product and Config are read later by the version check; NetworkInfo must be current
			// before netInfo is captured below.
			this.targetHost.Refresh(HostSystem.PROP_Product, HostSystem.PROP_Config,
				HostSystem.PROP_NetworkSystem, HostSystem.PROP_NetworkInfo);

			// update license key
			LicenseManager licenseMgr = connection.LicenseManager;

			this.netInfo = this.targetHost.GetHostNetworkInfoObject();

			if (!string.IsNullOrEmpty(this.licenseKey))
			{
				try
				{
					// A license failure is reported but does not stop network setup.
					this.targetHost.UpdateAssignedLicense(licenseMgr, this.licenseKey);
				}
				catch (Exception e)
				{
					string msg = string.Format(Resource.ConfigureEsxLicenseFailed, e.Message);
					NotifyMessage(EventHistoryLevel.ALWAYS, msg);
					VMwareOperation.Trace.Log(msg);
				}
			}

			// create VMkernel portgroup
			this.ProgressPercentage = 10;
			VMwareOperation.Trace.Log("Starting VMkernel portgroup configuration.");
			// Must run before SetVMotion, which picks the primary definition by the Vnic this step
			// assigns.
			this.CreateVMKernelPortgroup();

			// enable vmotion by teaming vmotion
			this.SetVMotion(licenseMgr);

			// create Virtual Machine portgroup
			this.ProgressPercentage = 30;
			this.CreateVirtualMachinePortgroup();

			// enable VMotion
			this.ProgressPercentage = 60;
			VMwareOperation.Trace.Log("Startign VMotion license configuration.");
			// The license-based migration enable runs only when the version check on the host's
			// product returns true.
			if (targetHost.Conn.ValidateManagerVersion40Under(this.targetHost.Config.product))
			{
				if (this.targetHost.EnableVMotionLicense(licenseMgr))
				{
					NotifyMessage(Resource.ConfigureVMotion);
					VMwareOperation.Trace.Log("Enabling VMotion license.");
				}
				else
				{
					NotifyMessage(Resource.ConfigureVMotionFailed);
					VMwareOperation.Trace.Log(Resource.ConfigureVMotionFailed);
				}
			}

			// update CMDB
			this.ProgressPercentage = 80;
			this.UpdateCmdb(connection);

			this.ProgressPercentage = 100;

			VMwareOperation.Trace.Log("ok");
		}

		private class VmkDefinition
		{
			private IpAddressDefinition ipdef;
			/// <summary>
			/// Index 1 of NIC 1 is the management interface and never reaches this class;
			/// InitNetworkSettings drops it.
			/// </summary>
			internal int NicNumber { get { return ipdef.NicNumber; } }
			internal int NicIndex { get { return ipdef.NicIndex; } }
			internal VimApi.HostVirtualNic Vnic { get; set; }
			internal IPAddress IpAddress { get { return ipdef.IpAddress; } }
			internal IPAddress NetMask { get { return ipdef.NetMask; } }
			internal IPAddress Gateway { get { return ipdef.Gateway; } }

			internal VmkDefinition(IpAddressDefinition ipdef)
			{
				this.ipdef = ipdef;
			}

			/// <summary>
			/// Orders by NicNumber, then NicIndex, ascending. Subtraction is used, so the values
			/// are expected to stay small enough not to overflow.
			/// </summary>
			internal static int Compare(VmkDefinition a, VmkDefinition b)
			{
				if (a.NicNumber == b.NicNumber)
				{
					return (a.NicIndex - b.NicIndex);
				}
				else
				{
					return (a.NicNumber - b.NicNumber);
				}
			}

			// The primary VMkernel nic uses vMotion and IP gateway.
			// The first enable vmotionStackSelect nic is a primary definition.
			internal static VmkDefinition GetPrimaryVMKernelNic(VmkDefinition[] vmkdefs)
			{
				// Walks the array in its given order and returns the first definition with a Vnic,
				// i.e. one whose port was created or updated; null when none was.
				foreach (VmkDefinition def in vmkdefs)
				{
					if (def.Vnic != null)
					{
						return def;
					}
				}

				return null;
			}
		}

		// This structure is a collection of a same physical nic item
		private class VmkDefinitionCollection
		{
			private VmkDefinition[] vmkDefinitions;

			internal int NicNumber
			{
				// An empty collection reports NIC 0.
				get { return (VmkDefinitions.Length == 0) ? 0 : VmkDefinitions[0].NicNumber; }
			}

			internal VmkDefinition[] VmkDefinitions
			{
				get { return (this.vmkDefinitions == null) ? new VmkDefinition[0] : this.vmkDefinitions; }
			}

			internal VmkDefinitionCollection(VmkDefinition[] vmkDefinitions)
			{
				this.vmkDefinitions = vmkDefinitions;
				if (this.vmkDefinitions != null)
				{
					// Sorts the caller's array in place.
					Array.Sort<VmkDefinition>(this.vmkDefinitions, VmkDefinition.Compare);
				}
			}

			internal static VmkDefinitionCollection[] Create(VmkDefinition[] vmkDefinitions)
			{
				var vmkdefcols = new List<VmkDefinitionCollection>();
				var nicnumDic = new Dictionary<int, List<VmkDefinition>>();
				foreach (VmkDefinition vmkdef in vmkDefinitions)
				{
					if (!nicnumDic.ContainsKey(vmkdef.NicNumber))
					{
						nicnumDic[vmkdef.NicNumber] = new List<VmkDefinition>();
					}

					// Contains uses reference equality here, so only the same instance is dropped,
					// not an equal IP definition.
					if (!nicnumDic[vmkdef.NicNumber].Contains(vmkdef))
					{
						nicnumDic[vmkdef.NicNumber].Add(vmkdef);
					}
				}

				// Dictionary enumeration order is not guaranteed, so the collections' order need
				// not follow NicNumber.
				foreach (KeyValuePair<int, List<VmkDefinition>> pair in nicnumDic)
				{
					vmkdefcols.Add(new VmkDefinitionCollection(pair.Value.ToArray()));
				}

				return vmkdefcols.ToArray();
			}

			// NicNumber - NetworkProfile Pair
			internal static Dictionary<int, NetworkProfile> GetPhysicalNicProfileList(VmkDefinitionCollection[] vmkdefs)
			{
				var dic = new Dictionary<int, NetworkProfile>();
				foreach (VmkDefinitionCollection col in vmkdefs)
				{
					var target = new NetworkProfile();
					target.Type = NetworkType.PHYSICAL;
					target.IndexId = col.NicNumber;
					// NicNumber keys are unique because Create grouped by them, so Add cannot
					// throw for collections built there.
					dic.Add(col.NicNumber, target);
				}

				return dic;
			}
		}

		private void CreateVMKernelPortgroup()
		{
			// No VMkernel definitions besides the management one: nothing to create or update.
			if (this.vmkernelDefCol.Length == 0)
				return;
			
			// This command failed under the embedded version of ESXi referring the catalog of each product.
			if (DbUtil.IsSetVMkernelNetwork(this.ServerDefinition))
				return;

			VimApi.HostVirtualNic[] vmnics = this.netInfo.FindAllHostVirtualNicByVnic();
			NotifyMessage(Resource.ConfigureVMkernel);
			VMwareOperation.Trace.Log(Resource.ConfigureVMkernel);

			// Creates new ports when the host has fewer VMkernel vnics than the threshold;
			// otherwise it re-addresses the existing ones.
			if (this.CanCreateVMKernel(vmnics))
				this.CreateVMkernelPort();
			else
				this.UpdateVMkernelPortgroup();
		}

		// Because one chart items or more appear, one IP address sets it up at a time
		private void UpdateVMkernelPortgroup()
		{
			HostNetworkSystem netsysMor = this.targetHost.GetHostNetworkSystem();

			// create mapping vmkdef and portgroupkey
			// { { query, result }, { query, result }, { query, result }, ...}
			Dictionary<int, NetworkProfile> nicNumProfileDic = VmkDefinitionCollection.GetPhysicalNicProfileList(this.vmkernelDefCol);
			var pnicPortgroupDic = new Dictionary<NetworkProfile, VimApi.PhysicalNic>();

			try
			{
				// extract nic mapping from NetworkInterfaceCard
				VirtualSwitchConfigSpec.CreateNicProfileAndNicMapping(this.targetEsxMachine, new List<NetworkProfile>(nicNumProfileDic.Values).ToArray(), this.netInfo, pnicPortgroupDic);
			}
			catch (Exception e)
			{
				// A mapping failure is only reported; the loop below then finds no entry and
				// reports each NIC as not found.
				ZenvoNor.Provider.VM.VMware.Logger.Out.Exception(e);
				NotifyMessage(EventHistoryLevel.ALWAYS, Resource.ConfigureVMkernelFailed);
				VMwareOperation.Trace.Log(Resource.ConfigureVMkernelFailed);
			}

			foreach (VmkDefinitionCollection vmkdefs in this.vmkernelDefCol)
			{
				// extract all vnics of query profile.
				VimApi.HostVirtualNic[] hostVnics = GetVMkernelVnic(nicNumProfileDic[vmkdefs.NicNumber], pnicPortgroupDic);

				if (hostVnics.Length == 0)
					continue;

				foreach (var def in vmkdefs.VmkDefinitions)
				{
					// NIC 1 index 1 is management and is skipped, so its VMkernel definitions are
					// shifted down by one; for example NIC 1 index 2 maps to the first vnic.
					int index = (def.NicNumber != 1) ? def.NicIndex : def.NicIndex - 1;

					// Index equal to Length still passes and reads the last element; an index of 0
					// would make index - 1 negative.
					if (index > hostVnics.Length)
					{
						var errmsg = string.Format(Resource.NotFoundVMkernelByIpaddress,
							def.NicNumber, def.NicIndex);
						NotifyMessage(EventHistoryLevel.ALWAYS, errmsg);
						VMwareOperation.Trace.Log(errmsg);
						continue;
					}

					var curr = hostVnics[index - 1];
					if (!string.IsNullOrEmpty(curr.device) &&
						IsVaildIPAddress(def.IpAddress) && IsVaildIPAddress(def.NetMask))
					{
						VMwareOperation.Trace.Log(string.Format("Update {0} IP address {1}/{2}", curr.device, def.IpAddress, def.NetMask));
						netsysMor.UpdateVirtualNic(curr.device, def.IpAddress.ToString(), def.NetMask.ToString());
						// Only updated definitions get a Vnic, so GetPrimaryVMKernelNic ignores
						// those left alone.
						def.Vnic = curr;
					}
				}
			}
		}

		private VimApi.HostVirtualNic[] GetVMkernelVnic(NetworkProfile profile, Dictionary<NetworkProfile, VimApi.PhysicalNic> mapping)
		{
			if (!mapping.ContainsKey(profile))
			{
				string errmsg = string.Format(Resource.NotFoundPhysicalNicById, profile.IndexId);
				NotifyMessage(EventHistoryLevel.ALWAYS, errmsg);
				VMwareOperation.Trace.Log(errmsg);
				return new VimApi.HostVirtualNic[0];
			}

			// Keeps only vnics whose MAC starts with a VMware OUI, then sorts them so positions
			// line up with NicIndex order.
			VimApi.HostVirtualNic[] vmkHostVnics = HostVirtualNicObject.FindHostVirtualNicByOui(
				this.netInfo.FindAllHostVirtualNicByVnic(mapping[profile]), OuiList);

			if (vmkHostVnics.Length == 0)
			{
				string warnmsg = string.Format(Resource.VMkernelNotExists, profile.IndexId);
				NotifyMessage(EventHistoryLevel.ALWAYS, warnmsg);
				VMwareOperation.Trace.Log(warnmsg);
				return new VimApi.HostVirtualNic[0];
			}

			Array.Sort(vmkHostVnics, HostVirtualNicObject.Compare);

			string message = string.Format(Resource.VMkernelAlreadyExists, profile.IndexId);
			VMwareOperation.Trace.Log(message);
			NotifyMessage(message);
			return vmkHostVnics;
		}

		// The vmotion is an abbreviated term which means a Server Migration
		// Set the vmotion stack to be activated, and this stack satisfies as the primary VMkernel.
		// Set the default gateway to VMkernel only if the primary VMkernel is found.
		private void SetVMotion(LicenseManager licMgr)
		{
			HostNetworkSystem netsysMor = this.targetHost.GetHostNetworkSystem();
			HostVMotionSystem motionMor = this.targetHost.GetHostVMotionSystem();

			// do not use LAZY load
			motionMor.RefreshAll();

			// check the number of VMkernel network interfaces
			VimApi.HostVirtualNic[] vmkernelVnics = this.netInfo.FindAllHostVirtualNicByVnic();

			if (this.vmkernelDefCol.Length != 0)
			{
				// Find the primary definitions. Binding the IP address and gateway to VMkernel
				VmkDefinition primaryVmkDef = VmkDefinition.GetPrimaryVMKernelNic(this.vmkernelDefList.ToArray());
				// Vnic is non-null whenever primaryVmkDef is non-null, by how
				// GetPrimaryVMKernelNic selects.
				if (primaryVmkDef == null || string.IsNullOrEmpty(primaryVmkDef.Vnic.device) ||
					!this.targetHost.IsPossibleToVMotionEnabling(licMgr))
				{
					return;
				}

				VMwareOperation.Trace.Log(string.Format("Configuring VMkernel {0}", primaryVmkDef.Vnic.device));
				// Migration is bound to the primary vnic before the gateway, so a definition
				// without a valid gateway still gets migration.
				motionMor.SelectVnic(primaryVmkDef.Vnic.device);

				if (!IsVaildIPAddress(primaryVmkDef.Gateway))
					return;

				VMwareOperation.Trace.Log(string.Format("Configuring VMkernel default gateway {0}", primaryVmkDef.Gateway));
				netsysMor.UpdateIpRouteConfig(primaryVmkDef.Gateway.ToString());
			}
			// embedded case.
			// vmkdefs.Length == 0 means that this command does not configure VMkernel port. But a physical server already has one VMkernel.
			else
			{
				if (!this.targetHost.IsEmbeddedEsx)
				{
					VMwareOperation.Trace.Log(Resource.VMkernelIpAddressNotSet);
					NotifyMessage(EventHistoryLevel.ALWAYS, Resource.VMkernelIpAddressNotSet);
					return;
				}
				else if (!this.targetHost.IsPossibleToVMotionEnabling(licMgr))
				{
					// The embedded server requires the management interface to be able to VMotion
					// for accordance of a management interface and the first VMkernel interface.
					return;
				}

				// An embedded host is expected to have exactly one VMkernel vnic, which is also
				// the management one; any other count is reported and skipped.
				if (vmkernelVnics.Length != 1)
				{
					// embedded server has only one VMkernel.
					VMwareOperation.Trace.Log(Resource.VMkernelIpAddressNotSet);
					NotifyMessage(EventHistoryLevel.ALWAYS, Resource.VMkernelIpAddressNotSet);
					return;
				}

				// choice VMkernel candidates sa vMotion
				foreach (VimApi.HostVirtualNic vmnic in motionMor.NetConfig.candidateVnic)
				{
					// Selects every named candidate in turn, so the last one listed ends up as the
					// final selection.
					if (!string.IsNullOrEmpty(vmnic.device))
						motionMor.SelectVnic(vmnic.device);
				}
			}
		}

		// create the type of Virtual Machine Port Group
		private void CreateVirtualMachinePortgroup()
		{
			// This command failed under the embedded version of ESXi referring the catalog of each product.
			if (DbUtil.IsSetVirtualNetwork(this.ServerDefinition))
				return;

			// create the Virtual Machine Network or not
			if (RegistryUtility.TryGetDword("EnableDefaultVmPortgroup", 0) == 0)
				return;

			VMwareOperation.Trace.Log("Starting virtual switch configuration.");
			// 選択したNIC決定、VM用VirtualSwitch作成、VM用ポートグループ作成
			NotifyMessage(Resource.ConfigureVirtualSwitch);

			try
			{
				// VirtualSwitchをVMNetwork用に作る。既存の物が使える場合、それを使う
				this.CreateVirtualSwitchForVM(1, true, this.VmPortgroupPrefixCompat);
			}
			catch (OperationException e)
			{
				NotifyMessage(Resource.ConfigureVirtualSwitchFailed);
				NotifyMessage(e.Message);
				VMwareOperation.Trace.Log(e.Message);
			}

			try
			{
				// VM Network portgroup is generated.
				this.CreateVirtualSwitchForVM(2, false, this.VmPortgroupPrefix);
			}
			catch (OperationException e)
			{
				NotifyMessage(Resource.ConfigureVirtualSwitchFailed);
				NotifyMessage(e.Message);
				VMwareOperation.Trace.Log(e.Message);
			}
		}

		// update model from hypervisor.
		private void UpdateCmdb(Connection conn)
		{
			Machine esxMachine = DbUtil.FindById<Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(this.targetEsxMachine.Identifier);
			PhysicalGroup targetCluster = DbUtil.GetDatacenterByMachine(esxMachine);

			DistributedVirtualSwitchBase[] portgroups = DistributedVirtualSwitchBase.FindAll(conn);
			foreach (DistributedVirtualSwitchBase portgroup in portgroups)
			{
				portgroup.RefreshAll();

				// Take Portgroup key
				portgroup.Scan();
			}

			this.targetHost.RefreshAll();
			this.targetHost.Scan();
			// Port groups are scanned first so their keys are available when the host is
			// converted.
			var target = VMwareHostMachine.Convert(this.targetHost, new HostSystemCollectData(portgroups));
			CmdbUtility.UpdateVMServer(esxMachine, target, targetCluster, NotifyMessage);

			this.ProgressPercentage = 90;

			// delete VMware VirtualNics if updated vmkernel
			// These VirtualNics are the same MAC address with managementservice.
			lock (VMwareMutex.Machine)
			{
				try
				{
					NotifyMessage(Resource.DeleteAllVirtualNic);
					VMwareOperation.Trace.Log(Resource.DeleteAllVirtualNic);
					DeleteAllVMwareVirtualNic(target.Model);
				}
				catch (Exception e)
				{
					NotifyMessage(Resource.FailedDeleteAllVirtualNic);
					VMwareOperation.Trace.Log(Resource.FailedDeleteAllVirtualNic);
					VMwareOperation.Trace.Log(e.Message);
				}
			}
		}

		private void CreateVirtualSwitchForVM(int index, bool canSwitchReuse, string prefix)
		{
			StandardVirtualSwitchInfo svsi = this.ConfigureSwitch(index, canSwitchReuse);

			NetworkProfile profile = new NetworkProfile();
			// Name is chosen against the current netInfo, which is refreshed after each switch or
			// port group.
			profile.Name = this.netInfo.GetRecommendPortgroupName(this.portgroupNameList, prefix);

			NetworkDevice device = new NetworkDevice();
			device.Name = svsi.VSwitch.name;

			var padc = new AddStandardVirtualPortgroupConfigSpec(profile, device, this.targetHost, this.netInfo);
			this.ConfigureNetworkDeviceSpec(padc);

			// netInfo is refreshed so the next name lookup and spec see the new port group.
			this.targetHost.RefreshNetworkInfo();
			this.netInfo = this.targetHost.GetHostNetworkInfoObject();
		}

		private void CreateVMkernelPort()
		{
			foreach (var vmkdef in vmkernelDefCol)
			{
				StandardVirtualSwitchInfo svsi = null;
				try
				{
					// search a switch or create a switch.
					svsi = this.ConfigureSwitch(vmkdef.NicNumber, true);
				}
				catch (Exception e)
				{
					ZenvoNor.Provider.VM.VMware.Logger.Out.Exception(e);
					NotifyMessage(EventHistoryLevel.ALWAYS, e.Message);
					// The switch creation failed. Process the next IP address.
					continue;
				}

				if (svsi == null)
					continue;

				foreach (var def in vmkdef.VmkDefinitions)
				{
					NetworkProfile profile = new NetworkProfile();
					profile.Name = this.netInfo.GetRecommendPortgroupName(this.portgroupNameList, this.VmkernelPrefix);
					profile.IpAddress = def.IpAddress;

					NetworkDevice device = new NetworkDevice();
					device.Name = svsi.VSwitch.name;

					var avpag = new AddStandardVMkernelPortgroupConfigSpec(profile, device, this.targetHost, this.netInfo, def.NetMask);
					this.ConfigureNetworkDeviceSpec(avpag);
					// Records the created vnic so SetVMotion can choose the primary definition.
					def.Vnic = avpag.Vnic;
				}

				// Refreshed once per physical NIC, after all its ports are added.
				this.targetHost.RefreshNetworkInfo();
				this.netInfo = this.targetHost.GetHostNetworkInfoObject();
			}
		}

		private void InitNetworkSettings(ServerDefinition srvDef)
		{
			// create VMKernel IPv4 List
			vmkernelDefList = new List<VmkDefinition>();
			var ipdefs = DbUtil.GetIpAddressDefinition(this.definition).ToArray();
			foreach (IpAddressDefinition def in ipdefs)
			{
				// The management interface already exists on the host and must never be recreated
				// as a VMkernel port.
				if (def.NicNumber == 1 && def.NicIndex == 1)
				{
					// first NIC is management interface. We do not create this interface.
					VMwareOperation.Trace.Log("Skip first NIC definition");
					continue;
				}

				this.vmkernelDefList.Add(new VmkDefinition(def));
			}

			vmkernelDefList.Sort(VmkDefinition.Compare);
			vmkernelDefCol = VmkDefinitionCollection.Create(vmkernelDefList.ToArray());
		}

		private void ConfigureNetworkDeviceSpec(NetworkDeviceConfigSpec spec)
		{
			ZenvoNor.Provider.VM.VMware.Logger.Out.Trace1(Resource.Started, spec);
			NotifyMessage(Resource.Started, spec);
			spec.PrintProfile();

			spec.GetTargetModel();
			spec.GetTargetObject();
			// A failing target check ends this spec quietly; callers then continue with a possibly
			// stale Vnic or switch.
			if (!spec.CheckTargetObject(new VMwareOperation.NotifyMessageMethod(NotifyMessage)))
				return;

			// taking porgroup key if preTask is not null.
			Task task = spec.CreatePreTask();
			// The pre-task, when present, must complete first because the main task depends on the
			// port group key it yields.
			if (task != null)
				this.WaitFor(task);

			task = spec.CreateTask();
			if (task != null)
				this.WaitFor(task);

			NotifyMessage(Resource.Finished, spec);
			ZenvoNor.Provider.VM.VMware.Logger.Out.Trace1(Resource.Finished, spec);
		}

		// This vnic is the same mac address with management nic.
		// When can not manage host by IPAddress after updating the endpoint, the cause is an existence of this VNIC.
		// The NIC configuration is updated, and this virtual nic is the old remains.
		// This operation deletes this virtual nic from CMDB if this virtual nic matches the device of VMware.
		private void DeleteAllVMwareVirtualNic(Machine machine)
		{
			// VMKernel is VirtualMachine type
			var pnics = DbUtil.GetPartsByType(machine, PartsType.VIRTUAL_MACHINE);
			// Location "1" marks the first NIC, which is kept; only other parts whose MAC starts
			// with a VMware OUI, compared case-insensitively, are deleted.
			var targets = pnics.FindAll((target) =>
			{
				if (string.IsNullOrEmpty(target.Address) ||
					(!string.IsNullOrEmpty(target.Location) && target.Location == "1"))
				{
					return false;
				}

				foreach (string oui in OuiList)
				{
					if (target.Address.StartsWith(oui, true, null))
					{
						return true;
					}
				}

				return false;
			});

			DbUtil.DeleteAll(targets);
		}

		private bool CanCreateVMKernel(VimApi.HostVirtualNic[] vnics)
		{
			// A non-embedded host gets new ports only with no vnic; an embedded host, whose
			// management port is a vnic, gets them with at most one.
			return !this.targetHost.IsEmbeddedEsx && vnics.Length < 1 || // Management + 0 > VMkernel(s)
				this.targetHost.IsEmbeddedEsx && vnics.Length < 2; // Management + 1 < VMkernel(s)
		}

		private bool IsVaildIPAddress(IPAddress ipaddress)
		{
			return ipaddress != null && !ipaddress.Equals(IPAddress.Any) && !ipaddress.Equals(IPAddress.None);
		}

		private StandardVirtualSwitchInfo ConfigureSwitch(int index, bool canSwitchReuse)
		{
			NetworkProfile outside = new NetworkProfile();
			outside.Type = NetworkType.EXTERNAL;
			NetworkProfile inside = new NetworkProfile();
			inside.Type = NetworkType.PHYSICAL;
			inside.IndexId = index;

			var vsa = new AddStandardVirtualSwitchConfigSpec(this.targetEsxMachine, outside, new[] { inside }, this.targetHost, this.netInfo, canSwitchReuse);
			this.ConfigureNetworkDeviceSpec(vsa);

			// Null if the spec produced another switch type or was skipped; callers dereference
			// VSwitch without checking.
			var svsi = vsa.TargetSwitchInfo as StandardVirtualSwitchInfo;

			// renew necessary
			this.targetHost.RefreshNetworkInfo();
			this.netInfo = this.targetHost.GetHostNetworkInfoObject();

			return svsi;
		}
	}
}
