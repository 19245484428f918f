/*
 * Connects the host to a distributed switch named in the profile. If the host is already a member,
 * it adds the requested physical NICs to the switch's uplinks instead. GetTargetObject must run
 * first, because it sets dvSwInfo and IsConnectedDistributedVirtualSwitch, which the check and
 * both task steps read. CheckTargetObject requires a switch that was found, in the same datacenter
 * as the host, with at least one uplink portgroup. CreatePreTask lengthens the switch's uplink
 * name list when the host's NICs would outnumber it. CreateTask then either joins the host or
 * edits its proxy switch.
 */
using System;
using System.Collections.Generic;
using VimApi;
using ZenvoNor;
using ZenvoNor;
using ZenvoNor.Model;
using System.Linq;
using ZenvoNor.Provider;
using System.Web;
namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// 分散スイッチに接続します。 
	/// </summary>
	internal class ConnectDistributedVirtualSwitchConfigSpec : DistributedVirtualSwitchConfigSpec
	{
		/// <summary>
		/// 既に分散スイッチに接続済みかどうか
		/// </summary>
		private bool IsConnectedDistributedVirtualSwitch;

		internal ConnectDistributedVirtualSwitchConfigSpec(
			Machine machineModel, NetworkProfile switchProfile, 
			NetworkProfile[] physicalNicProfiles, HostSystem host, 
			HostNetworkInfoObject netInfo,
			DistributedVirtualSwitchBase[] dvSwitches, 
			DistributedVirtualPortgroup[] dvPortgroups)
			: base(machineModel, switchProfile, physicalNicProfiles, host, netInfo, dvSwitches, dvPortgroups)
		{
		}

		internal override void GetTargetModel()
		{
			base.GetTargetModel();
		}

		internal override void GetTargetObject()
		{
			base.GetTargetObject();

			// Set before the search so that a hit from the host's own switch list marks the host
			// as already connected.
			IsConnectedDistributedVirtualSwitch = true;
			List<VirtualSwitchInfo> candidate = null;
			GetCandicateSwitch<DvSwitchInfo>(out dvSwInfo, out candidate);
			if ( dvSwInfo != null )
			{
				return;
			}

			IsConnectedDistributedVirtualSwitch = false;
			foreach ( DistributedVirtualSwitchBase dvSw in dvSwitches )
			{
				// Case-insensitive name match; the first matching switch wins.
				if ( string.Compare(dvSw.Name, profile.Name, true) == 0 )
				{
					DistributedVirtualPortgroup[] upingPgArray = DistributedVirtualPortgroup.FindDvPortgroupByDvSwitch(dvPortgroups, new DistributedVirtualSwitchBase[] {dvSw});
					// The host is not yet a member here, so only the switch and its portgroups are
					// known.
					dvSwInfo = new DvSwitchInfo(dvSw, null, null, null, upingPgArray);
					return;
				}
			}

			// No switch with that name leaves dvSwInfo null, which CheckTargetObject reports as
			// "not found".
			dvSwInfo = null;
		}


		internal override bool CheckTargetObject(VMwareOperation.NotifyMessageMethod notifyMessage)
		{
			if ( dvSwInfo == null )
			{
				throw new OperationException(string.Format(Resource.DvSwitchNotFoundWithName, string.IsNullOrEmpty(profile.Name) ? "" : profile.Name));
			}
			Datacenter hostDc = Datacenter.GetParentDatacenter(host);
			Datacenter dvSwitchDc = Datacenter.GetParentDatacenter(dvSwInfo.DvSwitch);
			// Compares managed object references, so two datacenters with the same name still
			// differ.
			if ( !hostDc.MorEquals(dvSwitchDc.Self) )
			{
				throw new OperationException(string.Format(Resource.VMServerAndSwitchIsNotUnderSameDCWithName, host.Name, dvSwInfo.DvSwitch.Name));
			}
			// Both task steps use UplinkPortgroups[0], so at least one uplink portgroup must
			// exist.
			if ( dvSwInfo.UplinkPortgroups.Length == 0 )
			{
				throw new OperationException(string.Format(Resource.NotFoundUplinkPortgroup, dvSwInfo.DvSwitch.Name));
			}
			return true;
		}

		internal override Task CreatePreTask()
		{
			DVSConfigInfo conf = dvSwInfo.DvSwitch.Config;
			// The cast yields null when the policy has another type; such a policy is treated like
			// an empty name list.
			DVSNameArrayUplinkPortPolicy policy = conf.uplinkPortPolicy as DVSNameArrayUplinkPortPolicy;
			List<string> newPortNames = (
				!DVSNameArrayUplinkPortPolicyObject.IsNullOrEmpry(policy)
				? new List<string>(policy.uplinkPortName)
				: new List<string>()
				);

			List<PhysicalNic> newPnics = new List<PhysicalNic>(GetPhysicalNic());
			// Keeps only the requested NICs that are not already on the switch.
			newPnics.RemoveAll(delegate(PhysicalNic target)
			{
				return Array.Exists(dvSwInfo.Pnics, delegate(PhysicalNic existPnic)
				{
					return PhysicalNicObject.IsEqual(target, existPnic);
				});
			});

			// Example: 2 NICs already on the switch plus 1 new one needs 3 names. A policy with 4
			// names returns no task; one with 2 names asks for 1 more.
			int newPortNamesLength = dvSwInfo.Pnics.Length + newPnics.Count;
			if ( newPortNames.Count >= newPortNamesLength )
			{
				return null;
			}

			DistributedVirtualPortgroup pg = dvSwInfo.UplinkPortgroups[0];
			// Names are generated from the first uplink portgroup's name format, exactly as many
			// as are missing, and appended after the existing ones.
			string[] newCreatedPortNames = DistributedVirtualPortgroup.CreateNewUplinkPortNames(dvSwInfo.DvSwitch.Name, pg.Name, pg.Config.portNameFormat, newPortNames.ToArray(), newPortNamesLength - newPortNames.Count);
			newPortNames.AddRange(newCreatedPortNames);

			DVSNameArrayUplinkPortPolicy newPolicy = new DVSNameArrayUplinkPortPolicy();
			newPolicy.uplinkPortName = newPortNames.ToArray();

			VMwareDVSConfigSpec newSpec = new VMwareDVSConfigSpec();
			// The switch reconfiguration is given the config version read just now.
			newSpec.configVersion = dvSwInfo.DvSwitch.RefreshConfig().configVersion;
			newSpec.uplinkPortPolicy = newPolicy;

			return dvSwInfo.DvSwitch.ReconfigureDvs(newSpec);
		}

		internal override Task CreateTask()
		{
			// Spec that releases the requested NICs from where they are currently connected; it
			// may be null, which the code below handles.
			HostNetworkConfig netConf = CreateDisconnectAllConnctedPhysicalNicSpec(dvSwInfo);
			if ( !IsConnectedDistributedVirtualSwitch )
			{
				if ( netConf != null )
				{
					// Applied before the join so that the NICs are free when the host is added
					// with them.
					hostNetSystem.UpdateNetworkConfig(netConf, HostNetworkChangeMode.modify);
				}

				// A null spec means there is nothing to add, so no task is created.
				DistributedVirtualSwitchHostMemberConfigSpec addHostSpec = host.CreateAddDistributedVirtualSwitchSpec(dvSwInfo.UplinkPortgroups[0], GetPhysicalNic());
				if ( addHostSpec == null )
				{
					return null;
				}

				VMwareDVSConfigSpec newSpec = new VMwareDVSConfigSpec();
				newSpec.configVersion = dvSwInfo.DvSwitch.RefreshConfig().configVersion;
				newSpec.host = new DistributedVirtualSwitchHostMemberConfigSpec[] { addHostSpec };

				return dvSwInfo.DvSwitch.ReconfigureDvs(newSpec);
			}

			if ( netConf == null )
			{
				// On the already-connected path, the proxy switch edit is added to the same
				// network config that carries any disconnect changes.
				netConf = new HostNetworkConfig();
			}
			List<HostProxySwitchConfig> newProxySwitchConfigList = (
				netConf.proxySwitch != null
				? new List<HostProxySwitchConfig>(netConf.proxySwitch)
				: new List<HostProxySwitchConfig>()
				);

			HostProxySwitch curHostProxySwitch = HostProxySwitchObject.GetHostProxySwitch(netInfo.NetworkInfo, dvSwInfo.DvSwitch);
			if ( curHostProxySwitch == null )
			{
				// Without the host's proxy switch for this switch, nothing is applied, including
				// the disconnect changes.
				return null;
			}
			HostProxySwitchConfig proxySwitchConfig = HostProxySwitchObject.CreateEditConfigSpec(curHostProxySwitch, dvSwInfo.UplinkPortgroups[0], GetPhysicalNic(), null);
			if ( proxySwitchConfig == null )
			{
				return null;
			}
			newProxySwitchConfigList.Add(proxySwitchConfig);
			// One entry was just added, so the array is always set here.
			netConf.proxySwitch = (newProxySwitchConfigList.Count != 0 ? newProxySwitchConfigList.ToArray() : null);
			hostNetSystem.UpdateNetworkConfig(netConf, HostNetworkChangeMode.modify);

			return null;
		}

		public override string ToString()
		{
			return Resource.ConnectToDistributedVirtualSwitch;
		}
	}
}
