/*
 * Builds the API detail of a host system from a HostModels pair: Machine, the live machine, and
 * ServerDefinition, its deployment definition. CreateHostSystemDetailFromCmdbModel fetches its
 * helper logics from LogicFactory, fills the fields common to all versions, then calls the virtual
 * SetNetworkProfiles, SetPath, SetDatastore and SetPortGroups hooks. The base hooks cast the
 * result to the v20121020 HostSystemDetail. A subclass whose CreateHostSystemDetail returns
 * another type must therefore override every hook that casts, as the v20131013 subclass does, or
 * the cast throws InvalidCastException.
 */
using System.Collections.Generic;

using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using ZenvoNor.WebConnector.Models.Common.v20120304;
using ZenvoNor.WebConnector.Models.Common.v20121020;
using ZenvoNor.WebConnector.Models.Responses.v20121020;

namespace ZenvoNor.WebConnector.Logics.Impl.v20121020
{
	/// <summary>
	/// /vms/{vms}に使用するビジネスロジック
	/// </summary>
	internal class HostSystemDetailLogic : LogicBase, ILogic
	{
		/// <summary>
		/// HostSystemDetailを作成する
		/// </summary>
		/// <param name="vms"></param>
		/// <returns></returns>
		public HostSystemDetailBase CreateHostSystemDetailFromCmdbModel( HostModels vms )
		{
			IHostLogic gh = LogicFactory.Get<IHostLogic>();
			ISoftwareLogic softwareLogic = LogicFactory.Get<ISoftwareLogic>();
			IProfileLogic p = LogicFactory.Get<IProfileLogic>();
			IDatastoreLogic dsLogic = LogicFactory.Get<IDatastoreLogic>();
			INetworkLogic netLogic = LogicFactory.Get<INetworkLogic>();

			var vm = vms.Machine;
			var sd = vms.ServerDefinition;

			// May be null when the machine has no settings; the VendorId line below handles that
			// case.
			var machineSettings = gh.GetMachineSettings( vm );
			// The live machine's profile feeds the response's MachineProfile, while the deployment
			// definition's profile on the next line feeds the network profiles.
			var liveMachineProfile = gh.GetMachineProfile( vm );
			var deployMachineProfile = gh.GetMachineProfile( sd );
			var hostProfile = gh.GetHostProfile( sd );
			var ads = gh.GetIPAddressDefinitions( sd );

			var machineProfile = p.CreateMachineProfileFromCmdbModel( liveMachineProfile );
			var hostprofile = p.CreateHostProfileFromCmdbModel( hostProfile );
			// The result is a key/value pair: the key becomes OperatingSystem and the value
			// InstalledSoftware.
			var os = softwareLogic.GetInstalledSoftware( vm );

			// Created before any field is set, so the object the hooks receive is the one this
			// method returns.
			var r = CreateHostSystemDetail();
			r.UUID = vm.Uuid.ToString();
			r.Status = gh.GetHostStatus( vm );
			// The execute status is sent as a lowercase string through the ToLowerString
			// extension.
			r.ExecuteStatus = vm.ExecuteStatus.ToLowerString();
			r.OperatingSystem = os.Key;
			r.InstalledSoftware = os.Value;
			r.MachineProfile = machineProfile;
			r.HostProfile = hostprofile;
			r.Model = vm.ProductName;
			// The stored manufacturer id is returned as its enum member name rather than as a
			// number; a machine without settings has none (empty, as the console reads it).
			r.VendorId = machineSettings == null ? string.Empty : machineSettings.ManufacturerId.ToEnumName<ManufacturerId>();
			// LUNs and virtual switches are enumerated from the live machine, not from the
			// deployment definition.
			r.LUNs = dsLogic.EnumerateLUNs( vm );
			r.VirtualSwitches = netLogic.EnumerateVirtualSwitches( vm );

			// The network profiles are built from the deployment definition's machine profile, its
			// host profile and its IP address definitions.
			SetNetworkProfiles( r, deployMachineProfile, liveMachineProfile, hostProfile, ads );
			// These hooks run last, after every common field is set, so an override can read or
			// replace those fields.
			SetPath( r, vms );
			SetDatastore( r, vms );
			SetPortGroups( r, vms );

			return r;
		}

		/// <summary>
		/// HostSystemDetailを生成する
		/// </summary>
		/// <returns></returns>
		internal virtual HostSystemDetailBase CreateHostSystemDetail()
		{
			// The base Set* hooks below cast to this exact type.
			return new HostSystemDetail();
		}

		/// <summary>
		/// ネットワークプロファイルを設定する
		/// </summary>
		/// <param name="r"></param>
		/// <param name="machineProfile"></param>
		/// <param name="hostProfile"></param>
		/// <param name="addressDefinitions"></param>
		internal virtual void SetNetworkProfiles( HostSystemDetailBase r, Model.MachineProfile machineProfile, Model.MachineProfile dummy, Model.CustomProfile hostProfile, IEnumerable<Model.IpAddressDefinition> addressDefinitions )
		{
			( (HostSystemDetail)r ).NetworkProfiles = CreateNetworkProfiles( machineProfile, hostProfile, addressDefinitions );
		}

		/// <summary>
		/// ネットワークプロファイルを生成する
		/// </summary>
		/// <param name="machineProfile"></param>
		/// <param name="hostProfile"></param>
		/// <param name="addressDefinitions"></param>
		/// <returns></returns>
		internal NetworkProfiles CreateNetworkProfiles( Model.MachineProfile machineProfile, Model.CustomProfile hostProfile, IEnumerable<Model.IpAddressDefinition> addressDefinitions )
		{
			// The combining logic lives entirely in the profile logic; this method only forwards
			// the three inputs.
			IProfileLogic p = LogicFactory.Get<IProfileLogic>();
			return p.CreateNetworkProfilesFromCmdbModel( machineProfile, hostProfile, addressDefinitions );
		}

		/// <summary>
		/// 現在稼働中のホストのパスを設定する
		/// </summary>
		/// <param name="r"></param>
		/// <param name="vms"></param>
		internal virtual void SetPath( HostSystemDetailBase r, HostModels vms )
		{
			IHostLogic h = LogicFactory.Get<IHostLogic>();
			// The full path comes from the server definition rather than the live machine.
			r.Path = h.GetHostFullPath( vms.ServerDefinition );
		}

		/// <summary>
		/// 現在稼働中のホストのデータストアを設定する
		/// </summary>
		/// <param name="r"></param>
		/// <param name="vms"></param>
		internal virtual void SetDatastore( HostSystemDetailBase r, HostModels vms )
		{
			( (HostSystemDetail)r ).Datastores = EnumerateDatastores( vms );
		}

		/// <summary>
		/// 現在稼働中のホストのポートグループを設定する
		/// </summary>
		/// <param name="r"></param>
		/// <param name="vms"></param>
		internal virtual void SetPortGroups( HostSystemDetailBase r, HostModels vms )
		{
			( (HostSystemDetail)r ).PortGroups = EnumeratePortGroups( vms );
		}

		/// <summary>
		/// データストアを列挙する
		/// </summary>
		/// <param name="vms"></param>
		/// <returns></returns>
		internal DatastoreDetails EnumerateDatastores( HostModels vms )
		{
			IDatastoreLogic datastoreLogic = LogicFactory.Get<IDatastoreLogic>();
			// Datastores are listed for the live machine.
			return datastoreLogic.EnumerateDatastores( vms.Machine );
		}

		/// <summary>
		/// ポートグループを列挙する
		/// </summary>
		/// <param name="vms"></param>
		/// <returns></returns>
		internal PortGroupDetails EnumeratePortGroups( HostModels vms )
		{
			INetworkLogic networkLogic = LogicFactory.Get<INetworkLogic>();
			// Port groups are listed for the live machine.
			return networkLogic.EnumeratePortGroups( vms.Machine );
		}
	}
}
