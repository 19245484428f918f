/*
 * Shared base for standard-switch portgroup specs. It holds the host, the switch model and the
 * host network info given at construction. GetTargetObject must run before the subclass steps: it
 * creates the host network system, loads the host's networks, finds the standard switch by name
 * into swInfo, and records any existing portgroup with the profile's name. CheckNameLength and
 * SetTrafficShapingPolicy are helpers for subclasses that read that state.
 */
using System;
using VimApi;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using System.Web;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// 標準スイッチのポートグループの構成仕様。
	/// </summary>
	internal abstract class StandardVirtualPortgroupConfigSpec : VirtualPortgroupConfigSpec
	{

		protected HostSystem host;
		protected Network[] networks;
		protected NetworkDevice switchModel;

		protected HostNetworkSystem hostNetSystem;
		protected HostNetworkInfoObject netInfo;
		protected StandardVirtualSwitchInfo swInfo;

		protected HostPortGroup hostPortgroup;
		protected HostPortGroup duplicateHostPortgroup;

		internal StandardVirtualPortgroupConfigSpec(NetworkProfile profile, NetworkDevice switchModel, HostSystem host, HostNetworkInfoObject netInfo)
			: base(profile)
		{
			this.switchModel = switchModel;
			this.host = host;
			this.netInfo = netInfo;
		}

		internal override void GetTargetObject()
		{
			hostNetSystem = new HostNetworkSystem(host.Conn, host.NetworkSystem);
			networks = host.GetNetworks();
			// Case-insensitive match on the switch name; swInfo stays null if the host has no such
			// switch.
			swInfo = Array.Find(netInfo.HostSvSwitches, target => string.Compare(target.VSwitch.name, switchModel.Name, true) == 0);

			// A portgroup that already uses the profile's name, kept for subclasses to test.
			duplicateHostPortgroup = netInfo.FindPortgroupByName(profile.Name);
		}

		/// <summary>
		/// ネットワーク名の文字列長を検証します。 
		/// </summary>
		protected void CheckNameLength()
		{
			// An empty name passes this check.
			if ( string.IsNullOrEmpty(profile.Name) )
			{
				return;
			}

			int maxNameLength = GetMaxSuppotedNameLength();
			if ( maxNameLength < profile.Name.Length )
			{
				throw new OperationException(string.Format(Resource.VssPortgroupNameTooLong, profile.Name));
			}
		}

		/// <summary>
		/// The first matching version test picks the default limit: 63, then 49, otherwise 127. A
		/// registry value overrides each default. Example: a 60-character name passes under the
		/// first branch's default but fails under the second.
		/// </summary>
		private int GetMaxSuppotedNameLength()
		{
			if ( host.Conn.ValidateManagerVersion40Under(host.Product) )
			{
				return RegistryUtility.TryGetDword("vssPortgroupNameLength", 63);
			}
			else if ( host.Conn.ValidateManagerVersion50Under(host.Product) )
			{
				return RegistryUtility.TryGetDword("vssPortgroupNameLength", 49);
			}

			return RegistryUtility.TryGetDword("vssPortgroupNameLength", 127);
		}

		protected void SetTrafficShapingPolicy(HostPortGroupSpec spec)
		{
			if ( object.Equals(profile.BandControl, BandControlType.ParentSetting) )
			{
				// ParentSetting leaves the spec untouched.
				return;
			}
			else if ( object.Equals(profile.BandControl, BandControlType.Disabled) )
			{
				// Writes "disabled" only when shaping is enabled on the portgroup or on the
				// switch; otherwise there is nothing to turn off. This reads swInfo, so it must
				// have been found.
				if ( !HostPortGroupObject.IsEnableTrafficShaping(spec.policy) && !HostPortGroupObject.IsEnableTrafficShaping(swInfo.VSwitch.spec.policy) )
				{
					return;
				}
				if ( spec.policy == null )
				{
					spec.policy = new HostNetworkPolicy();
				}
				spec.policy.shapingPolicy = new HostNetworkTrafficShapingPolicy();
				spec.policy.shapingPolicy.enabled = false;
				spec.policy.shapingPolicy.enabledSpecified = true;
			}
			else
			{
				// 平均バンド幅の検証
				CheckAverageBandwidth(profile.AverageBandwidth);
				// ピーク帯域幅の検証
				CheckPeakBandwidth(profile.PeakBandwidth);
				// バースト限界バイト数の検証
				CheckBurstSize(profile.BurstSize);

				if ( spec.policy == null )
				{
					spec.policy = new HostNetworkPolicy();
				}
				// Replaces the whole shaping policy. Every value is set together with its
				// Specified flag so that it is sent.
				spec.policy.shapingPolicy = new HostNetworkTrafficShapingPolicy();
				spec.policy.shapingPolicy.averageBandwidth = profile.AverageBandwidth;
				spec.policy.shapingPolicy.averageBandwidthSpecified = true;
				spec.policy.shapingPolicy.burstSize = profile.BurstSize;
				spec.policy.shapingPolicy.burstSizeSpecified = true;
				spec.policy.shapingPolicy.peakBandwidth = profile.PeakBandwidth;
				spec.policy.shapingPolicy.peakBandwidthSpecified = true;
				spec.policy.shapingPolicy.enabled = true;
				spec.policy.shapingPolicy.enabledSpecified = true;
			}
		}
	}
}
