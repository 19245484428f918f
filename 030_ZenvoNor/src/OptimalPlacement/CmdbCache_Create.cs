/*
 * Caches, per key, the configuration data that placing a newly created VM needs: the server group
 * of a resource pool, the host of a template or image, the manager of a datacenter, a host's
 * VLANs, its datastore settings and candidate storages, and the file IDs held on each storage.
 * Each public getter returns null or an empty result for null input. Otherwise it hands GetValue a
 * keyed dictionary and a delegate that runs the query inside its own MyTransaction. Candidate
 * storages depend on the datastore settings and on VirtualDiskProfile.IsAcceptable, which ties the
 * placement filter to this cache.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	public class CmdbCache_Create : CmdbCache
	{
		private Dictionary<Guid, ServerGroup> rpcToVmsGroup = new Dictionary<Guid, ServerGroup>();
		/// <summary>
		/// Shared by templates and images, so both kinds of host lookup go through one dictionary
		/// keyed by their Identifier.
		/// </summary>
		private Dictionary<Guid, Machine> sourceHosts = new Dictionary<Guid, Machine>();
		private Dictionary<Guid, Manager> datacenterToManager = new Dictionary<Guid, Manager>();
		private Dictionary<Guid, Dictionary<string, DeviceVlan>> hostToNetworks = new Dictionary<Guid, Dictionary<string, DeviceVlan>>();

		private Dictionary<Guid, Dictionary<Guid, DatastoreSetting>> hostToDatastoreSettings = new Dictionary<Guid, Dictionary<Guid, DatastoreSetting>>();
		/// <summary>
		/// Default settings are created on first use and then reused for every datastore that has
		/// no configured setting. The exclusive one is for system disks and the welcome one is for
		/// all other disks.
		/// </summary>
		private DatastoreSetting dsSettingWelcome;
		private DatastoreSetting dsSettingExclusive;

		/// <summary>
		/// Two levels: host MachineId, then virtual disk profile Id, then the filtered storage
		/// list.
		/// </summary>
		private Dictionary<Guid, Dictionary<Guid, List<StoragePerformance>>> hostToCandidateStorages = new Dictionary<Guid, Dictionary<Guid, List<StoragePerformance>>>();
		/// <summary>
		/// Supplies an empty inner dictionary for a host whose entry GetValue has to retrieve, so
		/// each host gets its own profile-to-storages map.
		/// </summary>
		private static RetrieveValue<Dictionary<Guid, List<StoragePerformance>>> hv = delegate
		{
			return new Dictionary<Guid, List<StoragePerformance>>();
		};
		private Dictionary<Guid, HashSet<Guid>> storageToFiles = new Dictionary<Guid, HashSet<Guid>>();

		public ServerGroup GetVMServerGroup(ResourcePoolCompound rpc)
		{
			if (rpc == null) return null;

			return GetValue(rpcToVmsGroup, rpc.Identifier,
				delegate { return RetrieveVMServerGroup(rpc); });
		}
		private ServerGroup RetrieveVMServerGroup(ResourcePoolCompound rpc)
		{
			using (MyTransaction myTr = MyTransaction.Begin())
			{
				ServerGroup vmsGroup = myTr.GetVMServerGroup(rpc);
				if (vmsGroup == null) return null;
				Trace1.Log("{0} : {1}({2})", rpc.Name, vmsGroup.Name, vmsGroup.Type);
				return vmsGroup;
			}
		}

		public bool Contains(Provider.ResourcePoolSummary resourcePool, Machine vmServer)
		{
			return Contains(GetVMServerGroup(resourcePool.Model), vmServer);
		}

		public Machine GetTemplateHost(Scenario template)
		{
			if (template == null) return null;

			return GetValue(sourceHosts, template.Identifier,
				delegate { return RetrieveTemplateHost(template); });
		}
		private Machine RetrieveTemplateHost(Scenario template)
		{
			using (MyTransaction myTr = MyTransaction.Begin())
			{
				Machine host = myTr.GetHostVMServer(template);
				if (host == null) return null;
				Trace1.Log("{0} : host={1}", template.Name, host.Name);
				return host;
			}
		}

		public Machine GetImageHost(ScenarioImage image)
		{
			if (image == null) return null;

			return GetValue(sourceHosts, image.Identifier,
				delegate { return RetrieveImageHost(image); });
		}
		/// <summary>
		/// Follows two links, image to master replica VM and then VM to its host. A null at either
		/// step yields null.
		/// </summary>
		private Machine RetrieveImageHost(ScenarioImage image)
		{
			using (MyTransaction myTr = MyTransaction.Begin())
			{
				Machine master = myTr.GetMasterReplicaVM(image);
				if (master == null) return null;
				Machine host = myTr.GetHostVMServer(master);
				if (host == null) return null;
				Trace1.Log("{0} : host={1}", image.Name, host.Name);
				return host;
			}
		}

		/// <summary>
		/// Chains GetDatacenter and GetHosts, so a null host flows into those calls unchanged.
		/// </summary>
		public Machine[] GetHostsFromDatacenter(Machine host)
		{
			return GetHosts(GetDatacenter(host));
		}
		public Machine[] GetHostsFromDatacenter(Scenario template)
		{
			return GetHostsFromDatacenter(GetTemplateHost(template));
		}

		public Manager GetManager(PhysicalGroup datacenter)
		{
			if (datacenter == null) return null;

			return GetValue(datacenterToManager, datacenter.Identifier,
				delegate { return RetrieveManager(datacenter); });
		}
		private Manager RetrieveManager(PhysicalGroup datacenter)
		{
			using (MyTransaction myTr = MyTransaction.Begin())
			{
				Manager mgr = myTr.GetManager(datacenter);
				if (mgr == null) return null;
				Trace1.Log("{0} : manager={1}", datacenter.Name, mgr.HostName);
				return mgr;
			}
		}
		public Manager GetManager(Machine host)
		{
			return GetManager(GetDatacenter(host));
		}

		public Dictionary<string, DeviceVlan> GetNetworks(Machine host)
		{
			if (host == null) return null;

			return GetValue(hostToNetworks, host.Identifier,
				delegate { return RetrieveNetworks(host); });
		}
		private Dictionary<string, DeviceVlan> RetrieveNetworks(Machine host)
		{
			using (MyTransaction myTr = MyTransaction.Begin())
			{
				return myTr.GetDeviceVlans(host);
			}
		}

		/// <summary>
		/// Keyed by the host's MachineId, but the query uses host.Machine.
		/// </summary>
		private Dictionary<Guid, DatastoreSetting> GetDatastoreSettings(HostMachinePerformance host)
		{
			if (host == null) return null;

			return GetValue(hostToDatastoreSettings, host.MachineId,
				delegate { return RetrieveDatastoreSettings(host); });
		}
		private Dictionary<Guid, DatastoreSetting> RetrieveDatastoreSettings(HostMachinePerformance host)
		{
			using (MyTransaction myTr = MyTransaction.Begin())
			{
				return myTr.GetDatastoreSettings(host.Machine);
			}
		}

		/// <summary>
		/// Falls back to a default when the host has no settings at all, including a null host, or
		/// when this datastore's Id is not among them.
		/// </summary>
		public DatastoreSetting GetDatastoreSetting(StoragePerformance datastore, HostMachinePerformance host)
		{
			Dictionary<Guid, DatastoreSetting> dss = GetDatastoreSettings(host);
			if (dss != null)
			{
				if (!dss.ContainsKey(datastore.Id)) return DefaultDatastoreSetting(datastore);
				return dss[datastore.Id];
			}
			else return DefaultDatastoreSetting(datastore);
		}
		private DatastoreSetting DefaultDatastoreSetting(StoragePerformance datastore)
		{
			// System disks default to priority 10 and are not candidates. Other disks default to
			// priority 1 and are candidates.
			if (datastore.IsSystemDisk)
			{
				if (dsSettingExclusive != null) return dsSettingExclusive;
				dsSettingExclusive = GenerateDatastoreSetting(10, false);
				return dsSettingExclusive;
			}
			else
			{
				if (dsSettingWelcome != null) return dsSettingWelcome;
				dsSettingWelcome = GenerateDatastoreSetting(1, true);
				return dsSettingWelcome;
			}
		}
		private DatastoreSetting GenerateDatastoreSetting(int priority, bool isCandidate)
		{
			DatastoreSetting ds = new DatastoreSetting();
			ds.Priority = priority;
			ds.CandidateFlag = isCandidate;
			return ds;
		}

		/// <summary>
		/// Non-datastore storages always pass. A system-disk datastore with no configured setting
		/// gets the exclusive default, whose CandidateFlag is false, so it is refused.
		/// </summary>
		public bool IsPermitted(StoragePerformance storage, HostMachinePerformance host)
		{
			if (!storage.IsDatastore) return true;
			return GetDatastoreSetting(storage, host).CandidateFlag;
		}

		/// <summary>
		/// A null host or profile returns a new empty list each time, and nothing is stored for it.
		/// </summary>
		public List<StoragePerformance> GetCandidateStorages(HostMachinePerformance host, VirtualDiskProfile vdProfile)
		{
			if (host == null) return new List<StoragePerformance>();
			if (vdProfile == null) return new List<StoragePerformance>();

			Dictionary<Guid, List<StoragePerformance>> diskToStorages =
				GetValue(hostToCandidateStorages, host.MachineId, hv);
			return GetValue(diskToStorages, vdProfile.Id,
				delegate { return RetrieveCandidateStorages(host, vdProfile); });
		}
		/// <summary>
		/// Keeps host.Storages order and drops a storage that is not permitted, is reserved, or is
		/// rejected by the profile. Only the not-permitted case is logged.
		/// </summary>
		private List<StoragePerformance> RetrieveCandidateStorages(HostMachinePerformance host,
			VirtualDiskProfile vdProfile)
		{
			List<StoragePerformance> storages = new List<StoragePerformance>();
			foreach (StoragePerformance storage in host.Storages)
			{
				if (!IsPermitted(storage, host))
				{
					Trace1.Log("{0} : {1} : not permitted", host.Name, storage.Name);
					continue;
				}
				if (storage.IsReserved) continue;
				if (!vdProfile.IsAcceptable(storage)) continue;
				storages.Add(storage);
			}
			return storages;
		}

		private HashSet<Guid> GetFileIds(StoragePerformance storage)
		{
			if (storage == null) return new HashSet<Guid>();
			return GetValue(storageToFiles, storage.Id,
				delegate { return RetrieveFileIds(storage); });
		}
		private HashSet<Guid> RetrieveFileIds(StoragePerformance storage)
		{
			using (MyTransaction myTr = MyTransaction.Begin())
			{
				return myTr.GetFileIds(storage.DiskPartition);
			}
		}
		/// <summary>
		/// Checks every storage on the host, loading each storage's file-ID set on demand, and
		/// stops at the first storage that holds the file's Identifier.
		/// </summary>
		public bool FileExists(HostMachinePerformance host, DatastoreFile file)
		{
			foreach (StoragePerformance storage in host.Storages)
			{
				if (GetFileIds(storage).Contains(file.Identifier)) return true;
			}
			return false;
		}
	}
}
