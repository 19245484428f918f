/*
 * Adds a VMkernel virtual NIC to a standard-switch portgroup named by the profile, using the
 * profile's IP address and the netmask given to the constructor. CheckTargetObject rejects a
 * missing address or netmask before running the base checks. CreateTask runs the base step, adds
 * the NIC through the host network system, and then re-reads the host's network info to find the
 * new NIC by its device name, which Vnic exposes. It returns null rather than a task.
 */
using VimApi;
using ZenvoNor;
using ZenvoNor.Model;
using System.Net;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// VMkernel ポートの構成仕様
	/// </summary>
	internal class AddStandardVMkernelPortgroupConfigSpec : AddStandardVirtualPortgroupConfigSpec
	{
		private VimApi.HostVirtualNic vnic = null;

		internal VimApi.HostVirtualNic Vnic
		{
			get { return vnic; }
		}

		/// <summary>
		/// Starts as IPAddress.None, but the constructor always overwrites it, so a null argument
		/// is stored as null and then rejected by CheckTargetObject.
		/// </summary>
		IPAddress netmask = IPAddress.None;
		
		internal AddStandardVMkernelPortgroupConfigSpec(NetworkProfile profile, NetworkDevice switchModel, HostSystem host, HostNetworkInfoObject netInfo, IPAddress netmask)
			: base(profile, switchModel, host, netInfo)
		{
			this.netmask = netmask;
		}

		protected override void PrintProfileImpl()
		{
			base.PrintProfileImpl();
			Logger.Out.Trace1("IPAddress[{0}] NetMask[{1}]", profile.IpAddress, netmask);
		}

		/// <summary>
		/// Empty override, so this spec loads no target model.
		/// </summary>
		internal override void GetTargetModel()
		{
		}

		internal override void GetTargetObject()
		{
			base.GetTargetObject();
		}

		internal override bool CheckTargetObject(VMwareOperation.NotifyMessageMethod notifyMessage)
		{
			if ( profile.IpAddress == null )
			{
				throw new OperationException(Resource.IpAddressNotSpecified);
			}
			if ( netmask == null )
			{
				throw new OperationException(Resource.NetMaskNotSpecified);
			}
			return base.CheckTargetObject(notifyMessage);
		}

		internal override Task CreateTask()
		{
			base.CreateTask();

			// Returns the device name of the new NIC, which is the only key used below to find it.
			string deviceName = hostNetSystem.AddVirtualNic(profile.Name, profile.IpAddress.ToString(), netmask.ToString());

			if ( vnic == null )
			{
				// The stored netInfo was read before the NIC existed, so it is refreshed and
				// replaced here; otherwise FindHostVirtualNic could not see the new device.
				host.RefreshNetworkInfo();
				netInfo = host.GetHostNetworkInfoObject(null, null);
				vnic = netInfo.FindHostVirtualNic(deviceName);
			}

			return null;
		}

		public override string ToString()
		{
			return Resource.AddStandardVMkernelPortgroup;
		}
	}
}
