/*
 * Stores and reads named home positions for VMs: each one is a tag on the VM whose name is "pl:"
 * plus a checked keyword and whose value is a host name. Saving either looks up each VM's current
 * host in a transaction or writes a given host, then commits through the HostTagManager. Reading
 * maps stored host names back to host definitions that share the VM's running group, caching them
 * per group. Deleting removes the tags and commits, and GetKeys lists the keywords found on the
 * target hosts.
 */
using System.Collections.Generic;
using System;
using ZenvoNor.Model;
using System.Text.RegularExpressions;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.OptimalPlacement {
	// ZenvoNor.Resource of the one library would hide this part's resources otherwise.
	using Resource = ZenvoNor.ActionSequence.Resource;
	public class HomePositionUtil {
		public static int MaxKeywordLength {
			get {
				return maxKeywordLength;
			}
		}

		/// <summary>
		/// The whole keyword must be word characters, hyphens or colons, so "night-1:a" passes and
		/// "a b" or "" fails.
		/// </summary>
		private const string validKeyword = "^[\\w\\-:]+$";
		private const int maxKeywordLength = 32;
		private HostTagManager manager;
		/// <summary>
		/// When false, GetPositions gives VMs with no stored position a null entry; when true they
		/// are left out. The one-argument constructor passes true, while the collection constructor
		/// leaves it false.
		/// </summary>
		private bool commandMode;

		public HomePositionUtil(ServerGroup vmGroup) : this(vmGroup, true) {
		}

		/// <summary>
		/// The prefix keeps placement tags apart from other tags on the same VM; GetKeys strips it
		/// off again.
		/// </summary>
		private string placementKeyHeader = "pl:";

		public HomePositionUtil(ServerGroup vmGroup, bool commandMode) {
			manager = new HostTagManager(vmGroup);
			if (manager.ModelType != ServerGroupType.VM) throw new System.ArgumentException("model type is not vm");
			this.commandMode = commandMode;
		}

		public HomePositionUtil(ICollection<ServerDefinition> vmDefs) {
			manager = new HostTagManager(vmDefs);
		}

		public void SaveCurrentPosition(string key) {
			SaveCurrentPosition(key, manager.TargetHosts);
		}

		public void SaveCurrentPosition(string key, ICollection<ServerDefinition> vmDefSet) {
			string plKey = GetPlacementKey(key);

			Dictionary<ServerDefinition, string> vm_hostname = new Dictionary<ServerDefinition, string>();

			// The session is only read from; tags are written after it is disposed. A VM whose
			// machine is not a VM, or whose host or host definition cannot be found, is skipped
			// and keeps any tag it had.
			using (MyTransaction session = MyTransaction.Begin()) {
				foreach (ServerDefinition vmDef in vmDefSet) {
					Machine vmMachine = session.GetMachine(vmDef);
					if (null == vmMachine || !IsVM(vmMachine)) continue;
					Machine hostMachine = session.GetHostVMServer(vmMachine);
					if (null == hostMachine) continue;
					ServerDefinition hostDef = session.GetServerDefinition(hostMachine);
					if (null == hostDef) continue;
					vm_hostname[vmDef] = hostDef.HostName;
				}
			}

			foreach (ServerDefinition vmDef in vm_hostname.Keys) {
				manager.SetValue(vmDef, plKey, vm_hostname[vmDef]);
			}
			manager.Commit();
		}

		public void SaveCurrentPosition(string key, ServerDefinition vmDef) {
			SaveCurrentPosition(key, new ServerDefinition[] { vmDef });
		}

		public void SavePosition(string key, ServerDefinition vmDef, ServerDefinition host) {
			SavePosition(key, new ServerDefinition[] { vmDef }, host);
		}

		public void SavePosition(string key, ICollection<ServerDefinition> vmDefSet, ServerDefinition host) {
			string plKey = GetPlacementKey(key);

			foreach (ServerDefinition vmDef in vmDefSet) {
				// The host name is written as given, without checking where the VM runs now.
				manager.SetValue(vmDef.Identifier, plKey, host.HostName);
			}
			manager.Commit();
		}

		public void DeletePositions(string key) {
			DeletePositions(key, manager.TargetHosts);
		}

		public void DeletePositions(string key, ICollection<ServerDefinition> vmDefSet) {
			string plKey = GetPlacementKey(key);

			foreach (ServerDefinition vmDef in vmDefSet) {
				// Only keys that exist are deleted, but Commit runs in every case.
				if (manager.GetKeys(vmDef).Contains(plKey)) {
					manager.Delete(vmDef, plKey);
				}
			}
			manager.Commit();
		}

		public bool DeletePosition(string key, ServerDefinition vmDef) {
			string plKey = GetPlacementKey(key);

			bool flg = manager.Delete(vmDef, plKey);

			// Nothing is committed when Delete reports that no tag was removed.
			if (flg) manager.Commit();

			return flg;
		}

		public ServerDefinition GetPosition(string key, ServerDefinition vmDef) {
			Dictionary<ServerDefinition, ServerDefinition> map = GetPositions(key, new ServerDefinition[] { vmDef });
			// The key can be missing when commandMode is true and the VM has no stored position.
			if (!map.ContainsKey(vmDef)) return null;
			return map[vmDef];
		}

		public ICollection<string> GetKeys() {
			HashSet<string> tmp_keys = new HashSet<string>();
			foreach (ServerDefinition vmDef in manager. TargetHosts) {
				ICollection<string> keys = manager.GetKeys(vmDef);
				foreach (string key in keys) {
					tmp_keys.Add(key);
				}
			}
			List<string> results = new List<string>();
			foreach (string key in tmp_keys) {
				// A bare "pl:" is skipped by the length check, and "pl:night" yields "night". The
				// HashSet merges keywords shared by several VMs before sorting.
				if (key.IndexOf(placementKeyHeader) == 0 && key.Length > placementKeyHeader.Length) {
					results.Add(key.Substring(placementKeyHeader.Length));
				}
			}
			results.Sort();
			return results;
		}

		public Dictionary<ServerDefinition, ServerDefinition> GetPositions(string key) {
			return GetPositions(key, manager.TargetHosts);
		}

		public Dictionary<ServerDefinition, ServerDefinition> GetPositions(string key , ICollection<ServerDefinition> vmDefs) {
			string plKey = GetPlacementKey(key);

			Dictionary<ServerDefinition, ServerDefinition> vm_host = new Dictionary<ServerDefinition, ServerDefinition>();

			// Caches host name to definition per running group, so the lookup transaction runs
			// only when a name is not yet in that group's map.
			Dictionary<Guid, Dictionary<string, ServerDefinition>> hostMaps = new Dictionary<Guid, Dictionary<string, ServerDefinition>>();

			Dictionary<Guid, string> vm_hostname = manager.GetValues(plKey);

			foreach (ServerDefinition vmDef in vmDefs) {
				if (!vm_hostname.ContainsKey(vmDef.Identifier)) {
					if (!commandMode) vm_host[vmDef] = null;
					continue;
				}
				if (!hostMaps.ContainsKey(vmDef.RunningGroupId)) {
					hostMaps[vmDef.RunningGroupId] = new Dictionary<string, ServerDefinition>();
				}
				Dictionary<string, ServerDefinition> hostMap = hostMaps[vmDef.RunningGroupId];

				string hostName = vm_hostname[vmDef.Identifier];
				if (hostMap.ContainsKey(hostName)) {
					vm_host[vmDef] = hostMap[hostName];
					continue;
				}
				using (MyTransaction session = MyTransaction.Begin()) {
					List<ServerDefinition> hostDefs = GetAvailableHosts(session, vmDef);
					// A VM whose current host cannot be resolved gets null, even in command mode.
					if (null == hostDefs) {
						vm_host[vmDef] = null;
						continue;
					}
					hostDefs.ForEach(hostDef => {
						hostMap[hostDef.HostName] = hostDef;
					});
				}

				// A stored name that is not among the candidate hosts yields null.
				ServerDefinition host = hostMap.ContainsKey(hostName) ? hostMap[hostName] : null;
				vm_host[vmDef] = host;
			}
			return vm_host;
		}

		private bool IsVM(Machine machine) {
			// Type is tested as a bit flag, so a value that has the VM bit together with others
			// still counts.
			return ((int)machine.Type & (int)MachineType.VM) == (int)MachineType.VM;
		}

		private ServerDefinition GetHostDefinition(MyTransaction session, ServerDefinition vmDef) {
			Machine vmMachine = session.GetMachine(vmDef);
			if (null == vmMachine) return null;
			Machine hostMachine = session.GetHostVMServer(vmMachine);
			if (null == hostMachine) return null;
			ServerDefinition hostDef = session.GetServerDefinition(hostMachine);
			return hostDef;
		}

		/// <summary>
		/// Candidates are the hosts in the current host's owner group whose running group matches
		/// the current host's. Returns null rather than an empty list when any lookup fails.
		/// </summary>
		private List<ServerDefinition> GetAvailableHosts(MyTransaction session, ServerDefinition vmDef) {
			List<ServerDefinition> result = new List<ServerDefinition>();

			ServerDefinition hostDef = GetHostDefinition(session, vmDef);
			if (null == hostDef) return null;
			ServerGroup ownerGroup = session.GetOwnerGroup(hostDef);
			ServerGroup runningGroup = session.GetRunningGroup(hostDef);
			if (null == ownerGroup || null == runningGroup) return null;

			foreach (ServerDefinition host in session.GetServerDefinitions(ownerGroup)) {
				if (host.RunningGroupId != runningGroup.Identifier) continue;
				result.Add(host);
			}
			return result;
		}

		private string GetPlacementKey(string rawKey) {
			// Checked before the regex: a 33-character keyword throws here.
			if (rawKey.Length > maxKeywordLength) throw new ArgumentException("keyword is too long");

			Regex re = new Regex(validKeyword);
			if (!re.IsMatch(rawKey)) throw new ArgumentException(
				string.Format(Resource.ApplyHomePosition_InvalidKeyword, rawKey));

			return placementKeyHeader + rawKey;
		}
	}
}
