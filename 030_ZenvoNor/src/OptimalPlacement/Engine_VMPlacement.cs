/*
 * Provides the shared groundwork for virtual machine placement engines. Placement objects are
 * built lazily and cached on first access: the source host, a restriction manager and a host
 * manager that reads the restriction manager's data collector. DescriptionManager writes readable
 * descriptions onto workflow activities and remembers which hosts were started and which VMs were
 * moved, so later descriptions depend on earlier calls. ScheduleMoveAfterStartup groups target VMs
 * by planned destination and schedules each destination's startup before its migrations.
 * PrepareForSearch mirrors strategy description changes into the engine and logs host and VM
 * performance.
 */
namespace ZenvoNor.OptimalPlacement
{
	// ZenvoNor.Resource of the one library would hide this part's resources otherwise.
	using Resource = ZenvoNor.ActionSequence.Resource;
	#region using directives

	using System;
	using System.Collections.Generic;
	using System.Text;
	using ZenvoNor.ActionSequence;
	using ZenvoNor.Model;

	#endregion

	/// <summary>
	/// This class is the base class to use the search algorithm of the 仮想マシンの配置最適化エンジン.
	/// </summary>
	/// <typeparam name="T">The type of the search algorithm.</typeparam>
	abstract internal partial class Engine_VMPlacement<T> : EngineBase<T> where T : StrategyBase, new()
	{
		/// <summary>
		/// Used when the registry value is absent; it is compared with CpuUsage multiplied by
		/// CpuCount, so a VM at 8% on 4 CPUs scores 32 and passes.
		/// </summary>
		private static readonly int defaultCpuUsageThreshold = 20;
		private static readonly string registryCpuUsageThreshold = "LoggingThreshold";

		/// <summary>
		/// Source host.
		/// </summary>
		private HostMachinePerformance sourceHost;

		/// <summary>
		/// The host registered through AddSource, taken from the strategy's hosts once they are
		/// known.
		/// </summary>
		public HostMachinePerformance SourceHost
		{
			get
			{
				// While no host is flagged as the source, the lookup is repeated on every access
				// rather than caching a result.
				if (sourceHost == null)
				{
					// Takes the first host whose IsSource flag is set.
					sourceHost = Strategy.AllHost(h => h.IsSource).Find(h => true);
				}
				return sourceHost;
			}
		}

		private ServerGroup ownerGroup;
		private ServerGroup runningGroup;

		public ServerGroup OwnerGroup
		{
			get { return ownerGroup; }
			set { ownerGroup = value; }
		}

		public ServerGroup RunningGroup
		{
			get { return runningGroup; }
			set { runningGroup = value; }
		}

		/// <summary>
		/// Read only when the restriction manager is first created, so later changes have no effect
		/// on it.
		/// </summary>
		public bool UseOwner
		{
			get;
			set;
		}

		private RestrictionManager restrictionManager;

		public RestrictionManager RestrictionManager
		{
			get
			{
				if (restrictionManager == null)
				{
					// Uses the group-based restrictions only when both groups are set; otherwise
					// it falls back to the source host. Groups must therefore be assigned before
					// the first access, because the result is cached.
					restrictionManager = (ownerGroup != null && runningGroup != null)
						? new RestrictionManager(ownerGroup, runningGroup, UseOwner)
						: new RestrictionManager((Machine)SourceHost, UseOwner);
					// Init runs before IncludeInvalid is read, and the conflict is reported only
					// once, at creation.
					restrictionManager.Init();
					if (restrictionManager.IncludeInvalid)
					{
						Trace1.Log("detect conflict in restrictions");
						NotifyMessageAndEvent(EventHistoryLevel.CommonItem, PlacementEventId.ConflictRestrictions,
							Resource.Restriction_Invalid);
					}
				}
				return restrictionManager;
			}
		}

		private VMPlacementHostManager hostManager;

		public VMPlacementHostManager HostManager
		{
			get
			{
				if (hostManager == null)
				{
					// Touching RestrictionManager here creates it if needed; the groups in place
					// at first access are kept.
					hostManager = new VMPlacementHostManager(ownerGroup, runningGroup, this.RestrictionManager.DataCollector);
				}
				return hostManager;
			}
		}

		protected class DescriptionManager
		{
			/// <summary>
			/// Host computers to do the startup (WOL).
			/// </summary>
			private List<Machine> startupHosts;

			/// <summary>
			/// Host computers to do migrations.
			/// </summary>
			private List<Machine> migrates;

			/// <summary>
			/// These flags are the defaults for the overloads that take no explicit method flags;
			/// only migration starts as true.
			/// </summary>
			private bool useQuick;
			private bool doMove;
			private bool useStorage;
			bool doFailover;

			/// <summary>
			/// Subclasses can change the defaults only through these write-only setters.
			/// </summary>
			protected bool DoMigrate { set { doMigrate = value; } }

			protected bool DoMove { set { doMove = value; } }

			protected bool DoFailover { set { doFailover = value; } }

			protected bool UseQuickMigration { set { useQuick = value; } }
			protected bool UseStorageMigration { set { useStorage = value; } }

			private bool doMigrate = true;

			public DescriptionManager()
			{
				startupHosts = new List<Machine>();
				migrates = new List<Machine>();
			}

			/// <summary>
			/// Must be called before migrations to this host are described, so they get the
			/// after-startup wording.
			/// </summary>
			public void SetStartupDescription(Activity activity, Machine host)
			{
				string description = string.Format(Resource.VMPlacement_StartupVMServer, host.Name);
				activity.Description = description;
				// A host is recorded once even if several startup activities name it.
				if (!startupHosts.Contains(host))
				{
					startupHosts.Add(host);
				}
			}

			public void SetMigrateDescription(Activity activity, VirtualMachinePerformance vmPerf)
			{
				// The move runs from the VM's current parent to its simulated parent, using all
				// default method flags.
				SetMigrateDescription(activity, vmPerf.Machine, vmPerf.Parent.Machine, vmPerf.SimulatedParent.Machine);
			}

			public void SetMigrateDescription(Activity activity, VirtualMachinePerformance vmPerf, bool migration, bool move, bool failover)
			{
				// Migration, move and failover come from the caller, while quick and storage fall
				// back to this instance's settings.
				SetMigrateDescription(activity, vmPerf.Machine, vmPerf.Parent.Machine, vmPerf.SimulatedParent.Machine, migration, move, failover, useQuick, useStorage);
			}

			public void SetMigrateDescription(Activity activity, VirtualMachinePerformance vmPerf, bool migration, bool move, bool failover, bool quick, bool storage)
			{
				SetMigrateDescription(activity, vmPerf.Machine, vmPerf.Parent.Machine, vmPerf.SimulatedParent.Machine, migration, move, failover, quick, storage);
			}

			public void SetMigrateDescription(Activity activity, Machine vm, Machine from, Machine to)
			{
				SetMigrateDescription(activity, vm, from, to, doMigrate, doMove, doFailover, useQuick, useStorage);
			}

			public void SetMigrateDescription(Activity activity, Machine vm, Machine from, Machine to, bool migration, bool move, bool failover, bool quick, bool storage)
			{
				string migrationType = DescriptionManager.GetMoveMethodLabel(migration, move, failover, quick, storage);
				// True only if SetStartupDescription was called earlier for the destination.
				bool afterStartup = startupHosts.Contains(to);
				string template = afterStartup ? Resource.VMPlacement_MigrateAfterStartup : Resource.VMPlacement_MigrateWithoutStartup;
				activity.Description = string.Format(template, migrationType, vm.Name, from.Name, to.Name, to.Name);
				// Each VM is recorded once; the list feeds the shutdown description.
				if (!migrates.Contains(vm))
				{
					migrates.Add(vm);
				}
			}

			public void SetShutdownDescription(Activity activity, Machine host)
			{
				// Checks whether any migration has been described on this manager, whatever host
				// it went to.
				bool beforeMigrate = migrates.Count > 0;
				string template = beforeMigrate ? Resource.VMPlacement_ShutdownAfterMigrate : Resource.VMPlacement_ShutdownWithoutMigrate;
				activity.Description = string.Format(template, host.Name, GenerateMigrateList());
			}

			private string GenerateMigrateList()
			{
				// With nothing migrated, the shutdown template receives an empty list.
				if (migrates.Count == 0)
				{
					return string.Empty;
				}

				StringBuilder builder = new StringBuilder();
				foreach (Machine vm in migrates)
				{
					// Names are joined with a bare comma, for example "vm1,vm2".
					if (builder.Length != 0)
					{
						builder.Append(",");
					}
					builder.Append(vm.Name);
				}
				return builder.ToString();
			}

			/// <summary>
			/// Builds a label from the chosen methods in a fixed order. For example, migration and
			/// quick with move but no storage gives the quick-migration label, then ", ", then the
			/// move label. If all flags are false, it returns an empty string.
			/// </summary>
			public static string GetMoveMethodLabel(bool migration, bool move, bool failover, bool quick, bool storage)
			{
				List<string> methodList = new List<string>();
				if (migration)
				{
					methodList.Add(quick ? Resource.VMPlacement_QuickMigrationActivity : Resource.VMPlacement_MigrateActivity);
				}
				if (move)
				{
					methodList.Add(storage ? Resource.VMPlacement_StorageMigrationActivity : Resource.VMPlacement_MoveActivity);
				}
				if (failover)
				{
					methodList.Add(Resource.VMPlacement_FailoverActivity);
				}
				return string.Join(", ", methodList);
			}
		}

		protected void ScheduleMoveAfterStartup(Workflow wf, DescriptionManager descManager,
			ICollection<VirtualMachinePerformance> targets)
		{
			var startupMigrateSet = MakeDestinationInfo(targets);
			foreach (HostMachinePerformance host in startupMigrateSet.Keys)
			{
				// Create the activity to startup (WOL) the destination computer of migration.
				StartupOrWaitActivity startupActivity = ActivityMaker.StartupOrWait(false, host.Machine);
				// Described before its migrations, so they choose the after-startup template.
				descManager.SetStartupDescription(startupActivity, host.Machine);
				wf.Schedule(startupActivity);

				foreach (VirtualMachinePerformance vmPerf in startupMigrateSet[host])
				{
					MigrateVMActivity activity = ActivityMaker.Migrate(vmPerf.Machine,
						new Manager[] { host.Manager });
					// Each migration waits for its destination host's startup activity.
					activity.ScheduleAfter(startupActivity);
					descManager.SetMigrateDescription(activity, vmPerf);
					wf.Schedule(activity);
				}
			}
		}

		/// <summary>
		/// Groups VMs by simulated parent. For example, A and C going to H1 and B going to H2 gives
		/// H1 mapped to [A, C] and H2 mapped to [B].
		/// </summary>
		protected Dictionary<HostMachinePerformance, ICollection<VirtualMachinePerformance>> MakeDestinationInfo(
			ICollection<VirtualMachinePerformance> vmPerfs)
		{
			var startupMigrateSet = new Dictionary<HostMachinePerformance, ICollection<VirtualMachinePerformance>>();
			foreach (var vmInfo in vmPerfs)
			{
				if (!startupMigrateSet.ContainsKey(vmInfo.SimulatedParent))
				{
					startupMigrateSet.Add(vmInfo.SimulatedParent, new List<VirtualMachinePerformance>());
				}
				startupMigrateSet[vmInfo.SimulatedParent].Add(vmInfo);
			}
			return startupMigrateSet;
		}

		/// <summary>
		/// This method is called once before a search.
		/// </summary>
		protected override void PrepareForSearch()
		{
			// Listens to the DescriptionChanged event of the strategy.
			Strategy.DescriptionChanged += (sender, args) =>
			{
				// Events from senders that are not strategies are ignored.
				StrategyBase strategy = sender as StrategyBase;
				if (strategy == null)
				{
					return;
				}
				// Keeps the engine's description in step with the strategy while the search runs.
				Description = strategy.Description;
			};

			int cpuUsageThreshold;

			// Dumps performance infomation of all hosts to the message log.
			foreach (HostMachinePerformance hostPerf in Strategy.AllHost())
			{
				NotifyMessage(EventHistoryLevel.Informational, "Machine={0} : CPU={1}% (x{2}) Memory={3}MB/{4}MB Capacity={5}/{6} Power={7} Locked={8} Faulted={9}",
					hostPerf.Machine.Name, hostPerf.CpuUsage, hostPerf.CpuCount, hostPerf.MemoryUsage, hostPerf.MemorySize, hostPerf.EstimatedCost, hostPerf.Machine.Capacity,
					hostPerf.PowerStatus, hostPerf.IsReserved, hostPerf.IsFaulted);
			}

			// Dumps performance infomation of targets to the message log.
			foreach (VirtualMachinePerformance vmPerf in SourceHost.Children)
			{
				// The threshold is read again for each VM. A VM is logged if its weighted CPU
				// reaches the threshold, or if it is active while in maintenance, unmanaged,
				// faulted or reserved.
				cpuUsageThreshold = EngineRegistry.GetValue<int>(registryCpuUsageThreshold, defaultCpuUsageThreshold);
				// based on EngineRegistry
				if (vmPerf.CpuUsage * vmPerf.CpuCount >= cpuUsageThreshold ||
					(!vmPerf.IsNotActive && !(vmPerf.IsNotMaintenance && vmPerf.IsManaged && vmPerf.IsNotFaulted && vmPerf.IsNotReserved)))
				{
					NotifyMessage(EventHistoryLevel.Informational, "Machine={0}/{1} : CPU={2}% (x{3}) Memory={4}MB/{5}MB Cost={6} Power={7} Managed={8} Maintenance={9} Locked={10} Faulted={11}",
						SourceHost.Machine.Name, vmPerf.Machine.Name, vmPerf.CpuUsage, vmPerf.CpuCount, vmPerf.MemoryUsage, vmPerf.MemorySize, vmPerf.Machine.Capacity,
						vmPerf.PowerStatus, vmPerf.IsManaged, vmPerf.IsMaintenance, vmPerf.IsReserved, vmPerf.IsFaulted);
				}
			}
		}

		/// <summary>
		/// Schedule a "notify message" activity
		/// </summary>
		/// <param name="wf"></param>
		/// <param name="level"></param>
		/// <param name="message"></param>
		/// <param name="isError"></param>
		protected void ScheduleNotify(Workflow wf, EventHistoryLevel level, string message, bool isError)
		{
			// The notification is only added to the workflow here; it is issued when the workflow
			// runs it.
			Activity notifyActivity = new NotifyActivity(level, message, isError);
			notifyActivity.Description = Resource.VMPlacement_NotifyMessage;
			wf.Schedule(notifyActivity);
		}

		private List<Machine> startupHostList = new List<Machine>();
	}
}
