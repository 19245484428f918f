/*
 * Collects per-machine summaries for VMware virtual machines and ESX hosts, grouped by managing
 * manager and stored by machine Identifier. WorkerImpl returns at once for an empty scope;
 * otherwise it calls the subclass's CreateMachineList and then queries each manager in
 * TargetManagerList. For one manager it creates a builder per machine it can locate, then batches
 * VM, host system and datastore property fetches through ManagedObjectPack and optionally adds
 * performance counters. Finally each builder produces a summary. When a manager query fails,
 * summaries fall back to CMDB data, and CmdbUtility.ComplementMachineSummary finally receives the
 * whole machine collection.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using VimApi;


namespace ZenvoNor.Provider.VM.VMware {
	/// <summary>
	/// <para>Get the specified machine information.</para>
	/// </summary>
	public abstract class GetMachineSummaryBase : EntityOperation, ZenvoNor.Provider.IGetMachineSummary {

        #region protected member 
        /// <summary>
        /// All three dictionaries are keyed by manager Identifier; AddMachineList indexes the two
        /// machine-list dictionaries by that key without creating entries, so each manager's list
        /// must already exist there.
        /// </summary>
        protected Dictionary<Guid, Manager> TargetManagerList;
        protected Dictionary<Guid, List<Machine>> TargetVirtualMachineList;
        protected Dictionary<Guid, List<Machine>> TargetEsxMachineList;
        #endregion

        /// <summary>
        /// Get the VMwareManagedManager target list.
        /// </summary>
        protected abstract void CreateMachineList ();

		#region IGetMachineSummary implementation.
		/// <summary>
		/// <para>Gets target machine.</para>
		/// </summary>
		/// <value>Operation target machine.</value>
		public ICollection<Machine> Machines {
			get { return machines; }
		}

		/// <summary>
		/// <para>Gets the machine summary scope.</para>
		/// </summary>
		/// <value>The machine summary scope.</value>
		public MachineSummaryScope SummaryScope {
			get { return scope.Scope; }
		}

		/// <summary>
		/// <para>Gets Machine summary information.</para>
		/// </summary>
		/// <value>Machine summary information.</value>
		public Dictionary<Guid, MachineSummary> MachineSummary {
			get { return this.machineSummary; }
		}
		#endregion

		#region Private member
		private ICollection<Machine> machines;
		private MachineSummaryScopeUtils scope;
		private Dictionary<Guid, MachineSummary> machineSummary;
		#endregion

		#region Constructor
		/// <summary>
		/// <para>Initializes a new instance of the <see cref="GetMachineSummaryBase"/> class.</para>
		/// <para>Initializes GetMachineSummaryBase class with machine target, collection scope, timeout.</para>
		/// </summary>
		/// <param name="manager">The manager.</param>
		/// <param name="machines">The machine collection.</param>
		/// <param name="scope">The machine summary scope.</param>
		public GetMachineSummaryBase(Manager manager, ICollection<Machine> machines, MachineSummaryScope scope) : base(manager, VMwareOperation.GetTimeout("GetMachineSummary",3600)) {
			this.Logger = ZenvoNor.Provider.VM.VMware.Logger.Information;
			this.machines = machines;
			// The scope is wrapped once here; the wrapper supplies the Is* flags and the
			// property-name lists that every refresh step below requests.
			this.scope = new MachineSummaryScopeUtils(scope);
			this.machineSummary = new Dictionary<Guid, MachineSummary>();
            // These start empty here; WorkerImpl reads them only after CreateMachineList has run.
            this.TargetManagerList = new Dictionary<Guid, Manager>();
            this.TargetVirtualMachineList = new Dictionary<Guid, List<Machine>>();
            this.TargetEsxMachineList = new Dictionary<Guid, List<Machine>>();
		}

		#endregion

		#region EntityOperation implementation
		/// <summary>
		/// <para>Getting the machine summary at worker implementation.</para>
		/// </summary>
		protected override void WorkerImpl() {
			VMwareOperation.Trace.Log ("called");
            // With nothing to collect, progress is set to 100 and MachineSummary stays empty.
            if (scope.IsNone == true) {
				this.ProgressPercentage = 100;
				VMwareOperation.Trace.Log("end");
				return;
			}
            
			// This base class never adds to TargetManagerList, so unless this call adds entries,
			// the loop below does nothing.
			CreateMachineList();

			foreach (KeyValuePair<Guid, Manager> item in this.TargetManagerList) {
                List<Machine> targetVirtualMachine = null;
                List<Machine> targetEsxMachine = null;

                // A manager may have only VMs or only hosts; the missing list stays null, which
                // GetMachineSummaryByManger and the Create*List helpers treat as empty.
                if (TargetVirtualMachineList.ContainsKey (item.Key)) {
                    targetVirtualMachine = TargetVirtualMachineList[item.Key];
                }
                if (TargetEsxMachineList.ContainsKey (item.Key)) {
                    targetEsxMachine = TargetEsxMachineList[item.Key];
                }

                Dictionary<Machine, MachineSummary> output = this.GetMachineSummaryByManger(item.Value, targetVirtualMachine, targetEsxMachine);

				// Append summary.
				if (output != null && output.Count != 0) {
					foreach (KeyValuePair<Machine, MachineSummary> e in output) {
						// The indexer overwrites, so a machine returned by two managers keeps the
						// summary from the later one in enumeration order.
						this.machineSummary[e.Key.Identifier] = e.Value;
					}
				}
			}

            //Check Machines not included in TargetManagerList.
            try {
                // A failure here is only traced, so the summaries already gathered are kept and
                // progress still reaches 100.
                CmdbUtility.ComplementMachineSummary(machines, machineSummary);
            }
            catch (Exception ex) {
                VMwareOperation.Trace.Log(ex.Message);
            }

			this.ProgressPercentage = 100;
			VMwareOperation.Trace.Log("end");
		}
		#endregion

        /// <summary>
        /// Sorts a machine into its manager's VM list or ESX list using the DbUtil type checks; a
        /// machine matching neither is only traced. A missing manager key makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        protected void AddMachineList (Manager manager, Machine machine) {
            if (DbUtil.IsVMwareVirtualMachine(machine) == true) {
                TargetVirtualMachineList[manager.Identifier].Add(machine);
            }
            else if (DbUtil.IsVMwareVMServer(machine) == true) {
                TargetEsxMachineList[manager.Identifier].Add(machine);
            }
            else {
                VMwareOperation.Trace.Log("Invalid type : " + machine.Name);
            }
        }

        /// <summary>
        /// Returns null only when both lists are null or empty; otherwise returns a dictionary
        /// keyed by Machine, which can be empty, partial, or filled from CMDB after a failure.
        /// </summary>
        protected Dictionary<Machine, MachineSummary> GetMachineSummaryByManger(Manager manager, List<Machine> vmMachineList, List<Machine> esxMachineList) {
            //  Return if there is not the specified machine.
            if (vmMachineList == null || vmMachineList.Count == 0)
                if (esxMachineList == null || esxMachineList.Count == 0)
                    return null;

            Dictionary<Machine, MachineSummary> output = new Dictionary<Machine, MachineSummary>();

            try {
                Connection conn = GetConnection(manager);

                // Machines that can't be found on this connection are traced and get no builder,
                // so this path produces no summary for them.
                VirtualMachineSummaryBuilder[] virtualMachineBuilders = this.CreateVirtualMachineList(conn, vmMachineList);
                HostSystemSummaryBuilder[] hostBuilders = this.CreateHostSystemList(conn, esxMachineList);

                // RefreshHostSystem also receives the VM builders and merges their host lookups
                // into the same batch; RefreshDatastore works only from the host builders.
                RefreshVirtualMachine(conn, virtualMachineBuilders);

                RefreshHostSystem(conn, virtualMachineBuilders, hostBuilders);

                RefreshDatastore(conn, hostBuilders);

                // VM builders come first, then host builders; both share one performance query and
                // become summaries in this order.
                List<MachineSummaryBuilder> builders = new List<MachineSummaryBuilder>(virtualMachineBuilders);
                builders.AddRange(hostBuilders);
                GetPerformanceInfo(conn, builders.ToArray());

                foreach (MachineSummaryBuilder builder in builders) {
                    MachineSummary machineSummary = builder.Create();
                    output[builder.TargetMachine] = machineSummary;
                }
            }
            catch (ConnectionException ex) {
                VMwareOperation.Trace.Log(ex.Message);
                this.MachineSummaryFromCmdbByConnectionException(vmMachineList, esxMachineList, output);
            }
            catch (Exception ex) {
                VMwareOperation.Trace.Log(ex.Message);
                this.MachineSummaryFromCmdbByException(vmMachineList, esxMachineList, output);
            }

            return output;
        }

		/// <summary>
		/// An empty array is returned for null or empty input; otherwise a lookup failure is traced
		/// and skipped, so the array can be shorter than the list.
		/// </summary>
		private VirtualMachineSummaryBuilder[] CreateVirtualMachineList(Connection conn, List<Machine> vmMachineList) {
			List<VirtualMachineSummaryBuilder> builder = new List<VirtualMachineSummaryBuilder>();

			if (vmMachineList == null || vmMachineList.Count == 0)
				return builder.ToArray();

			foreach (Machine machine in vmMachineList) {
				try {
					ZenvoNor.Provider.VM.VMware.VirtualMachine vm = FindVirtualMachine(conn, machine);
					VirtualMachineSummaryBuilder b = new VirtualMachineSummaryBuilder(machine, this.scope, vm);
					builder.Add(b);
				} catch (Exception ex) {
					VMwareOperation.Trace.Log(ex.Message);
				}
			}
			return builder.ToArray();
		}

		/// <summary>
		/// Same pattern as CreateVirtualMachineList: hosts that FindHostSystem can't resolve are
		/// traced and left out.
		/// </summary>
		private HostSystemSummaryBuilder[] CreateHostSystemList(Connection conn, List<Machine> esxMachineList) {
			List<HostSystemSummaryBuilder> builder = new List<HostSystemSummaryBuilder>();

			if(esxMachineList == null || esxMachineList.Count == 0)
				return builder.ToArray();

			foreach (Machine machine in esxMachineList) {
				try {
					ZenvoNor.Provider.VM.VMware.HostSystem hs = FindHostSystem(conn, machine);
					HostSystemSummaryBuilder b = new HostSystemSummaryBuilder(machine, this.scope, hs);
					builder.Add(b);
				} catch (Exception ex) {
					VMwareOperation.Trace.Log(ex.Message);
				}
			}
			return builder.ToArray();
		}

        /// <summary>
        /// Every builder scans into one shared ManagedObjectPack, so a single Refresh fetches the
        /// scope's VM properties for all of them.
        /// </summary>
        private void RefreshVirtualMachine(Connection conn, VirtualMachineSummaryBuilder[] vmBuilders) {
			// Did not generated builder.
			if (vmBuilders.Length == 0) {
				return;
			}

			string[] param = this.scope.GetVirtualMachinePropertiesParam();
			// There is nothing to acquire.
            if (param.Length == 0) {
                return;
            }

            ManagedObjectPack mcp = new ManagedObjectPack(conn);
			foreach (VirtualMachineSummaryBuilder builder in vmBuilders) {
				builder.ScanVirtualMachines(mcp);
			}

            // For a storage scope where ValidateManagerVersion40Under is false, LayoutEx is
            // appended once; a list that already holds it is left as is.
            if (scope.IsStorage == true && conn.ValidateManagerVersion40Under(conn.ServiceContent.about) == false) {
                List<string> listParam = new List<string>(param);
                if(!listParam.Contains(VirtualMachine.PROP_LayoutEx)){
					listParam.Add(VirtualMachine.PROP_LayoutEx);
				}
				param = listParam.ToArray();
			}
                
			mcp.Refresh(VirtualMachine.CLASS, param);

			// Get snapshot information.
			if (scope.IsStorage) {
				string[] snapshotParam = this.scope.GetSnapshotPropertiesParam();
				// There is nothing to acquire.
				if (snapshotParam.Length == 0) {
					return;
				}

				ManagedObjectPack mp = new ManagedObjectPack(conn);
				foreach (VirtualMachineSummaryBuilder builder in vmBuilders) {
					builder.ScanSnapshots(mp);
				}
				mp.Refresh(VirtualMachineSnapshot.CLASS, snapshotParam);
			}
		}

        private void RefreshHostSystem(Connection conn, VirtualMachineSummaryBuilder[] vmBuilders, HostSystemSummaryBuilder[] hostBuilders) {
			// Did not generated builder.
			if (vmBuilders.Length == 0 && hostBuilders.Length == 0) {
				return;
			}

			// With VM builders present, the merge flag is passed and the VM builders scan into the
			// same pack. For example, 3 VM builders and 0 host builders still run a host query.
			bool mergePropertyFlag = vmBuilders.Length != 0;

			string[] param = this.scope.GetHostSystemPropertiesParam(mergePropertyFlag);
			// There is nothing to acquire.
            if (param.Length == 0) {
                return;
            }

            ManagedObjectPack mcp = new ManagedObjectPack(conn);
			foreach (HostSystemSummaryBuilder builder in hostBuilders) {
				builder.ScanHostSystems(mcp);
			}
			if (mergePropertyFlag == true) {
				foreach (VirtualMachineSummaryBuilder builder in vmBuilders) {
					builder.ScanHostSystems(mcp);
				}
			}

			mcp.Refresh(HostSystem.CLASS, param);
		}

        private void RefreshDatastore(Connection conn, HostSystemSummaryBuilder[] hostBuilders) {
			// Did not generated builder.
			if (hostBuilders.Length == 0)
				return;

			// The datastore properties are always requested with true; datastores are reached only
			// through host builders, so managers with only VMs skip this step.
			string[] param = this.scope.GetDatastorePropertiesParam(true);

			// There is nothing to acquire.
			if (param.Length == 0) {
				return;
			}

			ManagedObjectPack mp = new ManagedObjectPack(conn);

			foreach (HostSystemSummaryBuilder builder in hostBuilders) {
				builder.ScanDatastores(mp);
			}

			mp.Refresh(Datastore.CLASS, param);
		}

        private void GetPerformanceInfo(Connection conn, MachineSummaryBuilder[] builders) {
            // Runs only when the scope asks for advanced quick stats.
            if (this.scope.IsQuickStatsAdvanced == false) {
                return;
            }

            // Did not generated builder.
			if (builders == null || builders.Length ==0) {
				return;
			}
            PerformanceManager manager = new PerformanceManager(conn, conn.ServiceContent.perfManager);
            manager.RefreshAll();

            // Disk and network usage counters are resolved once and shared by every builder's
            // query spec; each spec asks for one sample with interval ID 20.
            PerfMetricId diskUsage = PerformanceManagerUtils.CreatePerfMetricId("", manager.GetPerfCounterInfo(PerformanceManagerUtils.DiskUsageSpec));
            PerfMetricId netUsage = PerformanceManagerUtils.CreatePerfMetricId("", manager.GetPerfCounterInfo(PerformanceManagerUtils.NetUsageSpec));
            CreatePerfQuerySpecParams param = new CreatePerfQuerySpecParams();
            param.MaxSample = 1;
            param.IntervalId = 20;

            List<PerfQuerySpec> specList = new List<PerfQuerySpec>();
            foreach (MachineSummaryBuilder builder in builders) {
                PerfQuerySpec spec = builder.Self.CreatePerfQuerySpec(param, new PerfMetricId[] { diskUsage, netUsage });
                // A builder that yields no spec is left out of the query, but results are still
                // looked up for every builder below; when the lookup returns null, nothing is set.
                if (spec != null) {
                    specList.Add(spec);
                }
            }

            PerfEntityMetricBase[] results = manager.QueryPerf(specList.ToArray());
            foreach (MachineSummaryBuilder builder in builders) {
                PerformanceInformation[] performanceInfo = PerformanceManagerUtils.GetPerfEntityMetric(builder.Self, results, manager);
                if (performanceInfo != null) {
                    builder.Self.SetPerformaceInformation(performanceInfo);
                }
            }
        }

        /// <summary>
        /// Default handling for a connection failure: the same CMDB fallback as
        /// MachineSummaryFromCmdbByException.
        /// </summary>
        protected virtual void MachineSummaryFromCmdbByConnectionException(List<Machine> vmMachineList, List<Machine> esxMachineList, Dictionary<Machine, MachineSummary> output) {
            MachineSummaryFromCmdb(vmMachineList, esxMachineList, output);
        }

        protected virtual void MachineSummaryFromCmdbByException(List<Machine> vmMachineList, List<Machine> esxMachineList, Dictionary<Machine, MachineSummary> output) {
            MachineSummaryFromCmdb(vmMachineList, esxMachineList, output);
        }

        /// <summary>
        /// Joins both lists, skipping null ones, and completes each machine's entry from CMDB in
        /// turn.
        /// </summary>
        protected virtual void MachineSummaryFromCmdb (List<Machine> vmMachineList, List<Machine> esxMachineList, Dictionary<Machine, MachineSummary> output) {
			List<Machine> machineList = new List<Machine>();
            if (vmMachineList != null) {
                machineList.AddRange(vmMachineList);
            }
			if (esxMachineList != null) {
				machineList.AddRange(esxMachineList);
			}

			foreach (Machine machine in machineList) {
				this.ComplementMachineSummary(machine, output);
			}
        }

        private void ComplementMachineSummary(Machine machine, Dictionary<Machine, MachineSummary> output) {
			// An entry that already has MachineBasic is left alone; an entry without it gains only
			// MachineBasic from CMDB, and a missing entry gets the whole CMDB summary.
			if (output.ContainsKey(machine) && output[machine].MachineBasic != null) {
                return;
            }

            try {
                CmdbMachineSummaryBuilder builder = new CmdbMachineSummaryBuilder(machine, this.scope);
                MachineSummary outputWork = builder.Create();

                if (output.ContainsKey(machine)) {
                    output[machine].MachineBasic = outputWork.MachineBasic;
                }
                else {
                    output[builder.TargetMachine] = outputWork;
                }
            }
            catch (Exception ex) {
				// A failure for one machine is traced, and the loop in MachineSummaryFromCmdb
				// moves on to the next.
				VMwareOperation.Trace.Log(ex.Message);
            }
        }
	}
}
