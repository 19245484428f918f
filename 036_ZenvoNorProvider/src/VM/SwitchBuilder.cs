/*
 * Syncs virtual switch network devices and their VLANs between scanned structures and the CMDB. A
 * shared generic base does this, and two subclasses differ only in the upper model a switch is
 * connected to: a Manager or a PhysicalGroup. The base reads and writes the device through
 * Cmdb.Dao.NetworkDevice. For each lower-structure step it hands the device VLANs to
 * Cmdb.Builder.DeviceVlan first and then the private VLANs to Cmdb.Builder.PrivateVlan. The shared
 * set Cmdb.Builder.UpdatedDSwitches records VM_SERVER_3RD_PARTY switches whose lower structures
 * were already updated, so later updates for them are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM
{
	internal abstract class SwitchBuilderBase<TUpperModel> : StructureBuilderBase<NetworkDevice, VirtualSwitchStructure, TUpperModel> where TUpperModel : ModelBase, new()
	{
		protected sealed override void CreateEntity(NetworkDevice model)
		{
			Cmdb.Dao.NetworkDevice.Create(model);
		}

		protected sealed override void DeleteEntity(NetworkDevice model)
		{
			Cmdb.Dao.NetworkDevice.Delete(model);
		}

		/// <summary>
		/// Re-reads the stored device and copies a field from update only when the stored value
		/// still equals target's, the update value is present, and it differs. Example: stored Name
		/// "a", target "a", update "b" gives "b"; a stored "c" is kept. Returns false without
		/// writing when the identifier is already in UpdatedDSwitches or the device no longer
		/// exists.
		/// </summary>
		protected sealed override bool UpdateEntity(NetworkDevice target, NetworkDevice update)
		{
			if (Cmdb.Builder.UpdatedDSwitches.Contains(target.Identifier))
			{
				return false;
			}

			NetworkDevice network = Cmdb.Dao.NetworkDevice.Read(target.Identifier);
			if (network == null)
			{
				return false;
			}

			bool isChanged = false;
			// Extended parameters are refreshed only when the stored and target sets match, and
			// that result seeds isChanged.
			if (IsSameExtendedParameters(network, target))
			{
				isChanged = RefreshExtendedParameters(network, update);
			}

			if (network.Name == target.Name && !IsEmpty(update.Name) && network.Name != update.Name)
			{
				network.Name = update.Name;
				isChanged = true;
			}

			if (network.ModelName == target.ModelName && !IsEmpty(update.ModelName) && network.ModelName != update.ModelName)
			{
				network.ModelName = update.ModelName;
				isChanged = true;
			}

			if (object.Equals(network.IpAddress, target.IpAddress) && update.IpAddress != null && !object.Equals(network.IpAddress, update.IpAddress))
			{
				network.IpAddress = update.IpAddress;
				isChanged = true;
			}

			if (network.MacAddress == target.MacAddress && !IsEmpty(update.MacAddress) && network.MacAddress != update.MacAddress)
			{
				network.MacAddress = update.MacAddress;
				isChanged = true;
			}

			if (network.ConnectedAddress == target.ConnectedAddress && update.ConnectedAddress != null && network.ConnectedAddress != update.ConnectedAddress)
			{
				network.ConnectedAddress = update.ConnectedAddress;
				isChanged = true;
			}

			// A negative update.Number counts as no value, so the stored number is left as it is.
			if (network.Number == target.Number && update.Number >= 0 && network.Number != update.Number)
			{
				network.Number = update.Number;
				isChanged = true;
			}

			if (network.OsVersion == target.OsVersion && !IsEmpty(update.OsVersion) && network.OsVersion != update.OsVersion)
			{
				network.OsVersion = update.OsVersion;
				isChanged = true;
			}

			// The device is written at most once per call, after every field has been compared.
			if (isChanged)
			{
				Cmdb.Dao.NetworkDevice.Update(network, false);
			}

			return isChanged;
		}

		protected sealed override bool ExistsEntity(NetworkDevice model)
		{
			return Cmdb.Dao.NetworkDevice.Read(model.Identifier) != null;
		}

		/// <summary>
		/// A null model yields null. Child VLANs whose builder returns null are left out of the
		/// structure.
		/// </summary>
		public sealed override VirtualSwitchStructure ReadStructure(NetworkDevice model)
		{
			if (model == null)
			{
				return null;
			}

			var switchStructure = new VirtualSwitchStructure(model);

			foreach (var vlan in Cmdb.Dao.DeviceVlan.Enumerate(model))
			{
				var vlanStructure = Cmdb.Builder.DeviceVlan.ReadStructure(vlan);
				if (vlanStructure != null)
				{
					switchStructure.DeviceVlanCollection.Add(vlanStructure);
				}
			}

			foreach (var privateVlan in Cmdb.Dao.PrivateVlan.Enumerate(model))
			{
				var privateStructure = Cmdb.Builder.PrivateVlan.ReadStructure(privateVlan);
				if (privateStructure != null)
				{
					switchStructure.PrivateVlanCollection.Add(privateStructure);
				}
			}

			return switchStructure;
		}

		protected sealed override void ScanCreateLowerStructures(VirtualSwitchStructure create)
		{
			Cmdb.Builder.DeviceVlan.ScanCreateStructures(create.DeviceVlanCollection);
			Cmdb.Builder.PrivateVlan.ScanCreateStructures(create.PrivateVlanCollection);
		}

		protected sealed override void ScanUpdateLowerStructures(VirtualSwitchStructure target, VirtualSwitchStructure update)
		{
			Cmdb.Builder.DeviceVlan.ScanUpdateStructures(target.DeviceVlanCollection, update.DeviceVlanCollection, target.Model);
			Cmdb.Builder.PrivateVlan.ScanUpdateStructures(target.PrivateVlanCollection, update.PrivateVlanCollection, target.Model);
		}

		protected sealed override void CreateLowerStructures(VirtualSwitchStructure create, TUpperModel upper)
		{
			Cmdb.Builder.DeviceVlan.CreateStructures(create.DeviceVlanCollection, create.Model);
			Cmdb.Builder.PrivateVlan.CreateStructures(create.PrivateVlanCollection, create.Model);
		}

		/// <summary>
		/// Null is passed as the parent for both VLAN kinds.
		/// </summary>
		protected sealed override void DeleteLowerStructures(VirtualSwitchStructure target)
		{
			// DeviceVlan の関連先は関連元に依存していないため

			Cmdb.Builder.DeviceVlan.DeleteStructures(target.DeviceVlanCollection, null);
			Cmdb.Builder.PrivateVlan.DeleteStructures(target.PrivateVlanCollection, null);
		}

		/// <summary>
		/// This check uses ElementId, whereas UpdateEntity checks Identifier.
		/// </summary>
		protected sealed override void UpdateLowerStructures(VirtualSwitchStructure target, VirtualSwitchStructure update, TUpperModel upper)
		{
			if (Cmdb.Builder.UpdatedDSwitches.Contains(target.ElementId))
			{
				return;
			}

			// DeviceVlan の関連先は関連元に依存していないため

			Cmdb.Builder.DeviceVlan.UpdateStructures(target.DeviceVlanCollection, update.DeviceVlanCollection, target.Model, true);
			Cmdb.Builder.PrivateVlan.UpdateStructures(target.PrivateVlanCollection, update.PrivateVlanCollection, target.Model, true);

			// Only third-party switches are recorded, so the VLANs of other switch types are
			// updated on every call.
			if (target.Model.Type == NetworkDeviceType.VM_SERVER_3RD_PARTY)
			{
				Cmdb.Builder.UpdatedDSwitches.Add(target.ElementId);
			}
		}

		/// <summary>
		/// Non-third-party switches can always be deleted. A third-party switch can be deleted only
		/// when no physical group is enumerated for it.
		/// </summary>
		protected sealed override bool IsDeletable(NetworkDevice target)
		{
			if (target.Type != NetworkDeviceType.VM_SERVER_3RD_PARTY)
			{
				return true;
			}

			// 正常なサーバの削除では起こりえないはず
			return !HasElements(Cmdb.Dao.PhysicalGroup.Enumerate(target));
		}

		protected sealed override IEnumerable<NetworkDevice> EnumerateExisting()
		{
			return Cmdb.Dao.NetworkDevice.Enumerate();
		}

		/// <summary>
		/// Wraps the bare model in a structure with no VLANs. For create, a match is possible only
		/// when both sides are VM_SERVER_3RD_PARTY, and a null argument throws.
		/// </summary>
		public sealed override bool IsSameForCreate(NetworkDevice m, VirtualSwitchStructure s)
		{
			if (m == null)
			{
				throw new ArgumentNullException("m");
			}
			if (s == null)
			{
				throw new ArgumentNullException("s");
			}

			if (m.Type != NetworkDeviceType.VM_SERVER_3RD_PARTY || s.Model.Type != NetworkDeviceType.VM_SERVER_3RD_PARTY)
			{
				return false;
			}

			var ms = new VirtualSwitchStructure(m);
			return IsSame(ms, s);
		}

		public sealed override bool IsSameForCreate(VirtualSwitchStructure s1, VirtualSwitchStructure s2)
		{
			if (s1 == null)
			{
				throw new ArgumentNullException("s1");
			}
			if (s2 == null)
			{
				throw new ArgumentNullException("s2");
			}

			if (s1.Model.Type != NetworkDeviceType.VM_SERVER_3RD_PARTY || s2.Model.Type != NetworkDeviceType.VM_SERVER_3RD_PARTY)
			{
				return false;
			}

			return IsSame(s1, s2);
		}

		/// <summary>
		/// Unlike the create checks, this one does not restrict the device type.
		/// </summary>
		public sealed override bool IsSameForUpdate(VirtualSwitchStructure s1, VirtualSwitchStructure s2)
		{
			if (s1 == null)
			{
				throw new ArgumentNullException("s1");
			}
			if (s2 == null)
			{
				throw new ArgumentNullException("s2");
			}

			return IsSame(s1, s2);
		}

		/// <summary>
		/// The checks run in order: types must be equal, and two non-empty Uuids decide on their
		/// own. Otherwise third-party switches need equal, non-empty DatacenterIds, and then names
		/// are compared, with two empty names counting as equal. Example: one Uuid empty, both
		/// DatacenterIds "dc1", both names "vs" gives true; null DatacenterIds on both sides give
		/// false.
		/// </summary>
		private bool IsSame(VirtualSwitchStructure s1, VirtualSwitchStructure s2)
		{
			if (s1.Model.Type != s2.Model.Type)
			{
				return false;
			}

			if (s1.Model.Uuid != Guid.Empty && s2.Model.Uuid != Guid.Empty)
			{
				return s1.Model.Uuid == s2.Model.Uuid;
			}

			if (s1.Model.Type == NetworkDeviceType.VM_SERVER_3RD_PARTY)
			{
				if (s1.DatacenterId != s2.DatacenterId)
				{
					return false;
				}

				if (String.IsNullOrEmpty(s1.DatacenterId))
				{
					return false;
				}
			}

			if (IsEmpty(s1.Model.Name) && IsEmpty(s2.Model.Name))
			{
				return true;
			}

			return s1.Model.Name == s2.Model.Name;
		}
	}

	/// <summary>
	/// Links and unlinks the switch device to a Manager upper model.
	/// </summary>
	internal sealed class VMServerSwitchBuilder : SwitchBuilderBase<Manager>
	{
		protected sealed override void ConnectToUpper(VirtualSwitchStructure target, Manager upper)
		{
			Cmdb.Dao.Connect(target.Model, upper);
		}

		protected sealed override void DisconnectFromUpper(VirtualSwitchStructure target, Manager upper)
		{
			Cmdb.Dao.Disconnect(target.Model, upper);
		}
	}

	/// <summary>
	/// Links and unlinks the switch device to a PhysicalGroup upper model.
	/// </summary>
	internal sealed class DatacenterSwitchBuilder : SwitchBuilderBase<PhysicalGroup>
	{
		protected sealed override void ConnectToUpper(VirtualSwitchStructure target, PhysicalGroup upper)
		{
			Cmdb.Dao.Connect(target.Model, upper);
		}

		protected sealed override void DisconnectFromUpper(VirtualSwitchStructure target, PhysicalGroup upper)
		{
			Cmdb.Dao.Disconnect(target.Model, upper);
		}
	}
}
