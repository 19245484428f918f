/*
 * Moves a Hyper-V virtual machine to another VM server and records the move in the configuration
 * database. A clustered VM goes through the failover cluster; any other VM goes through a direct
 * host-to-host migration. WorkerImpl runs CheckVM and then CheckTarget, which finds the VM,
 * resolves TargetScope and rejects unsupported setups. CheckTarget returns true when a clustered
 * VM is already on the target. SortScope then puts the source and target scopes into lock1 and
 * lock2, ordered by host name, and every later step takes their semaphores and monitors in that
 * order. Clustered VMs run MigrationInCluster and then UpdateCMDB; other VMs run
 * MigrationNoCluster, which calls UpdateCMDB itself.
 */
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using System.Management;
using System.Text.RegularExpressions;
using System.Threading;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;

namespace ZenvoNor.Provider.VM.HyperV
{
	public class MigrateVM : HyperVMachineOperation, IMigrateVM
	{
		/// <summary>
		/// The value read for this key, or the default, is multiplied by 1000 in the constructor,
		/// so the default of 300 reaches the base class as 300000.
		/// </summary>
		private static readonly string KEY_TIMEOUT = "MigrateTimeout";
		private static readonly int defaultTimeout = 300;

		private Manager vmServerManager;

		private Machine vmVMServer;

		private bool withSuspend;

		private HyperVCluster cluster;

		private HyperVVM hvvm;

		/// <summary>
		/// Filled only on the cluster path when the VM has to move; on the direct path it stays
		/// null, and UpdateCMDB checks for that.
		/// </summary>
		private List<DiskPartition> ClusterDiskList;

		/// <summary>
		/// Set by SortScope to whichever of the source and target scopes has the smaller host name,
		/// with lock2 holding the other one.
		/// </summary>
		private HyperVScope lock1;

		private HyperVScope lock2;

		public Machine VM
		{
			get
			{
				return base.Machine;
			}
		}

		public Manager VMServerManager
		{
			get
			{
				return this.vmServerManager;
			}
		}

		public Machine VMServerMachine
		{
			get
			{
				return this.vmVMServer;
			}
		}

		public bool WithSuspend
		{
			get
			{
				return this.withSuspend;
			}
		}

		public MigrateVM(Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine, bool withSuspend) : base(manager, vm, HyperVOperation.GetTimeout(MigrateVM.KEY_TIMEOUT, MigrateVM.defaultTimeout) * 1000)
		{
			this.vmServerManager = vmServerManager;
			this.vmVMServer = vmServerMachine;
			this.withSuspend = withSuspend;
		}

		private bool CheckTarget()
		{
			try
			{
				this.hvvm = base.SearchVM(RequiredVMInfo.Migration);
			}
			catch (ConnectionException)
			{
				throw new InvalidVMException(string.Format(Resources.MSG_CONNECTION_ERROR_SERVER, DaoUtility.GetHostManagerByVM(this.VM).HostName));
			}
			catch (ManagementException managementException)
			{
				base.ManagementErrorException(string.Format(Resources.MSG_CONNECTION_ERROR_SERVER, DaoUtility.GetHostManagerByVM(this.VM).HostName), managementException);
			}
			catch (OperationException operationException)
			{
				throw new OperationException(string.Format(Resources.MSG_FORMAT_MESSAGE, operationException.Message, "Migration", base.Machine.Name), operationException);
			}
			// Without a cluster, the target must be powered on and both hosts must be Windows
			// Server 2012 or later. A 2012 R2 to 2012 move is refused, and both hosts must support
			// migration without a cluster.
			if (!this.hvvm.IsClustered)
			{
				this.TargetScope = HyperVOperation.GetScope(this.VMServerManager);
				if (this.TargetScope == null || this.TargetScope.GetPowerStatus() != ZenvoNor.PowerStatus.Power_On)
				{
					throw new OperationException(string.Format(Resources.MSG_CONNECTION_ERROR_SERVER, this.VMServerMachine.Name));
				}
				if (!base.Scope.IsLaterWS2012 || !this.TargetScope.IsLaterWS2012)
				{
					throw new OperationException(Resources.MSG_MIGRATION_INVALID_WINDOWS_VERSION);
				}
				if (base.Scope.CurrentOSVersion == WindowsOSVersion.Windows2012R2 && this.TargetScope.CurrentOSVersion == WindowsOSVersion.Windows2012)
				{
					throw new OperationException(string.Format(Resources.MSG_MIGRATION_INVALID_VERSION, WindowsOSVersion.Windows2012R2.ToString(), WindowsOSVersion.Windows2012.ToString()));
				}
				if (!base.Scope.IsSupportMigrationNoCluster(true) || !this.TargetScope.IsSupportMigrationNoCluster(true))
				{
					throw new OperationException(Resources.MSG_MIGRATION_NOT_SUPPORT);
				}
				foreach (VMDisk vMDisk in this.hvvm.VMDiskList)
				{
					// Every disk must sit on a UNC share, that is a path starting with two
					// backslashes; a local path fails with the live-migration message.
					if (!vMDisk.info.DataStore.StartsWith("\\\\"))
					{
						throw new OperationException(Resources.MSG_LIVE_MIGRATION_NOT_SUPPORT);
					}
					// A disk stored on a share hosted by the target itself is refused.
					if (this.TargetScope.Hostname.Equals(this.GetHostInDatastoreName(vMDisk.info.DataStore), StringComparison.OrdinalIgnoreCase))
					{
						throw new OperationException(Resources.MSG_MIGRATION_NOT_SUPPORT);
					}
					if (vMDisk.info.VolumeInfo.isRawDeviceMapping)
					{
						throw new OperationException(Resources.MSG_MIGRATION_INVALID_VM_HAS_RDM);
					}
				}
			}
			else
			{
				this.cluster = base.GetCluster(base.Manager);
				this.TargetScope = this.cluster.GetNodeScope(this.vmVMServer);
				if (this.TargetScope == null)
				{
					throw new OperationException(string.Format(Resources.MSG_CONNECTION_ERROR_SERVER, this.VMServerMachine.Name));
				}
				this.TargetScope.CheckClusterServiceStatus();
				// When the VM's current owner node is already the target, the method returns true
				// and WorkerImpl ends without migrating or touching the database.
				if (this.TargetScope.Uuid.Equals(this.cluster.GetNodesScope(this.hvvm).Uuid))
				{
					HyperVOperation.Debug.Log(string.Concat(this.hvvm.ElementName, " is already on ", this.TargetScope.Hostname), new object[0]);
					return true;
				}
				this.SaveClusterDisk();
			}
			return false;
		}

		/// <summary>
		/// Keeps only the VM's datastores whose names match a cluster partition of the source host;
		/// if the datastore lookup returns null, the list stays empty.
		/// </summary>
		private void SaveClusterDisk()
		{
			this.ClusterDiskList = new List<DiskPartition>();
			List<DiskPartition> dataStore = DaoUtility.GetDataStore(base.Machine);
			if (dataStore == null)
			{
				HyperVOperation.Trace.Log("Can not get dispartitions of machine:{0}", new object[] { base.Machine.Name });
				return;
			}
			foreach (DiskPartition diskPartition in dataStore)
			{
				if (this.isClusterDisk(diskPartition.Name))
				{
					this.ClusterDiskList.Add(diskPartition);
				}
			}
		}

		protected override void CancelProcessImpl()
		{
			// Only the cluster path sets cluster, so a cancel during a direct migration does
			// nothing here.
			if (this.cluster == null || this.hvvm == null)
			{
				return;
			}
			this.cluster.CancelMigration(this.hvvm);
			// If the VM reached the target before the cancel took effect, the move is still
			// recorded and registered; any exception is only logged.
			if (this.TargetScope.Uuid.Equals(this.cluster.GetNodesScope(this.hvvm).Uuid))
			{
				try
				{
					HyperVOperation.Debug.Log("Already migrated.", new object[0]);
					CmdbUtility.MoveVM(this.VM, this.VMServerManager, this.VMServerManager.Type);
					this.TargetScope.RegisterVM(this.hvvm);
					base.Scope.UnregisterVM(this.hvvm.Uuid);
				}
				catch (Exception exception)
				{
					HyperVOperation.Debug.Log(string.Concat("Exception occurred while canceling migration. ", exception.ToString()), new object[0]);
				}
			}
		}

		private string GetHostInDatastoreName(string DataStore)
		{
			// Accepts only the form \\host\share\ with a trailing backslash. For example,
			// \\srv01\vms\ yields srv01, while \\srv01\vms without the trailing backslash throws.
			Match match = Regex.Match(DataStore, "^\\\\\\\\([^\\\\]+)\\\\([^\\\\]+)\\\\$");
			if (match.Success)
			{
				return match.Groups[1].Value;
			}
			throw new OperationException(string.Format(Resources.MSG_INVALID_DATASTORE_NAME, DataStore));
		}

		/// <summary>
		/// Polled by MigrationInCluster. Returns true only when the state is Success and the owner
		/// node is the target. Failure throws, with a separate message for E_BUSY, and Canceled
		/// throws. If no time is left it throws TimeoutException; otherwise it returns false and
		/// polling goes on.
		/// </summary>
		private bool IsMigrated()
		{
			MigrationFailureReason migrationFailureReason = MigrationFailureReason.S_OK;
			uint progress = 0;
			MigrationState migrationState = this.cluster.GetMigrationState(this.hvvm, out migrationFailureReason, out progress);
			HyperVOperation.Debug.Log(string.Concat(new object[] { "state:", migrationState.ToString(), " progress:", progress }), new object[0]);
			if (migrationState == MigrationState.Success && this.TargetScope.Uuid.Equals(this.cluster.GetNodesScope(this.hvvm).Uuid))
			{
				return true;
			}
			if (migrationState == MigrationState.Failure)
			{
				if (migrationFailureReason == MigrationFailureReason.E_BUSY)
				{
					throw new OperationException(string.Format(Resources.MSG_MIGRATION_BUSY_ERROR, this.VM.Name));
				}
				throw new OperationException(string.Format(Resources.MSG_MIGRATION_ERROR, this.VM.Name));
			}
			if (migrationState == MigrationState.Canceled)
			{
				throw new OperationException(string.Format(Resources.MSG_CANCELED_MIGRATION, this.VM.Name));
			}
			if (base.TimeLeft == 0)
			{
				throw new TimeoutException(Resources.MSG_TIMEOUT);
			}
			return false;
		}

		private bool isClusterDisk(string partitionName)
		{
			// Datastore names have the form "[host] partition", compared without case: host NODE1
			// and partition Volume1 match "[NODE1] Volume1".
			return base.Scope.Cluster.ClusterPartitionList.Exists((string param) => partitionName.Equals(string.Format("[{0}] {1}", base.Scope.Hostname, param), StringComparison.OrdinalIgnoreCase));
		}

		private void MigrationInCluster()
		{
			// Live migration is used only for a running VM without the suspend option; otherwise
			// the cluster moves it within the remaining time.
			if (this.hvvm.GetPowerStatus() == ZenvoNor.PowerStatus.Power_On && !this.withSuspend)
			{
				SemaphoreSlim liveMigrationSemaphore = this.lock1.LiveMigrationSemaphore;
				SemaphoreSlim semaphoreSlim = this.lock2.LiveMigrationSemaphore;
				// The semaphores are taken lock1 then lock2 and released in reverse by the nested
				// finally blocks, so two operations between the same pair of hosts wait in the
				// same order.
				HyperVUtility.WaitForSemaphore(liveMigrationSemaphore, this.lock1);
				try
				{
					HyperVUtility.WaitForSemaphore(semaphoreSlim, this.lock2);
					try
					{
						HyperVOperation.Debug.Log(string.Concat("Migrating ", this.VM.Name, " to ", this.TargetScope.Hostname), new object[0]);
						if (!this.cluster.StartMigration(this.hvvm, this.TargetScope))
						{
							throw new OperationException(string.Format(Resources.MSG_MIGRATION_ERROR, this.VM.Name));
						}
						// Checks every five seconds until IsMigrated returns true or throws.
						do
						{
							HyperVOperation.Debug.Log(string.Concat(this.VM.Name, " is not yet on ", this.TargetScope.Hostname), new object[0]);
							Thread.Sleep(5000);
						}
						while (!this.IsMigrated());
					}
					finally
					{
						semaphoreSlim.Release();
					}
				}
				finally
				{
					liveMigrationSemaphore.Release();
				}
			}
			else
			{
				HyperVOperation.Debug.Log(string.Concat("Moving ", this.VM.Name, " to ", this.TargetScope.Hostname), new object[0]);
				this.cluster.MoveVM(this.hvvm, this.TargetScope, base.TimeLeft);
			}
		}

		private void MigrationNoCluster()
		{
			// The target host must allow at least as many virtual processors as the VM has.
			if (this.hvvm.ProcessorVirtualQuantity > this.TargetScope.ProcessorData.QuantityMax)
			{
				throw new NotSupportedException(string.Format(Resources.MSG_MOVE_VM_NOT_SUPPORTED, this.hvvm.ProcessorVirtualQuantity, this.TargetScope.ProcessorData.QuantityMax));
			}
			ulong limit = 0;
			ulong reservation = 0;
			// The limit and reservation for the target are worked out before the move and applied
			// later by UpdateCMDB.
			this.TargetScope.GetNewProcessorSettingInfo(this.hvvm, out limit, out reservation);
			// With suspend on a running VM, the steps are suspend, migrate, update the database,
			// read the VM again, then power it on and wait for that job.
			if (this.withSuspend && this.hvvm.GetPowerStatus() == ZenvoNor.PowerStatus.Power_On)
			{
				uint result = this.hvvm.Suspend(out this.job);
				base.WaitForJobCompleted(result);
				HyperVOperation.Debug.Log("Virtual machine has been suspended.", new object[0]);
				Thread.Sleep(1000);
				this.VirtualSystemMigrate();
				this.UpdateCMDB(limit, reservation);
				Thread.Sleep(1000);
				this.hvvm = base.SearchVM(RequiredVMInfo.Migration);
				result = this.hvvm.PowerOn(out this.job);
				base.WaitForJobCompleted(result);
				return;
			}
			this.VirtualSystemMigrate();
			this.UpdateCMDB(limit, reservation);
		}

		protected override void WorkerImpl()
		{
			this.CheckVM();
			if (this.CheckTarget())
			{
				return;
			}
			base.ProgressPercentage = 10;
			HyperVOperation.Debug.Log(string.Concat("Power status:", this.hvvm.PowerStatus), new object[0]);
			// Has to run before either migration path, because those paths read lock1 and lock2.
			this.SortScope();
			if (this.hvvm.IsClustered)
			{
				this.MigrationInCluster();
				// The VM's current processor limit and reservation are passed in, so UpdateCMDB
				// changes processor settings only if they differ after the refresh from the
				// target.
				this.UpdateCMDB(this.hvvm.ProcessorLimit, this.hvvm.ProcessorReservation);
				return;
			}
			this.MigrationNoCluster();
		}

		private void SortScope()
		{
			this.lock1 = base.Scope;
			this.lock2 = this.TargetScope;
			// For example, source HOSTB and target HOSTA give lock1 = HOSTA, so both directions of
			// a move between these hosts lock HOSTA first.
			if (string.Compare(base.Scope.Hostname, this.TargetScope.Hostname) > 0)
			{
				this.lock1 = this.TargetScope;
				this.lock2 = base.Scope;
			}
		}

		private void UpdateCMDB(ulong NewLimit, ulong NewReservation)
		{
			// PreLock runs before the two monitors are taken and PostLock runs once both are held.
			this.PreLock();
			lock (this.lock1)
			{
				lock (this.lock2)
				{
					this.PostLock();
					CmdbUtility.MoveVM(this.VM, this.VMServerManager, this.VMServerManager.Type);
					if (this.ClusterDiskList != null && this.ClusterDiskList.Count != 0)
					{
						// Rewrites the leading "[source host]" of each cluster datastore to the
						// target machine's name, e.g. "[NODE1] Volume1" becomes "[NODE2] Volume1".
						string str = string.Concat("^\\[", base.Scope.Hostname, "]");
						Regex regex = new Regex(str);
						foreach (DiskPartition clusterDiskList in this.ClusterDiskList)
						{
							string name = clusterDiskList.Name;
							clusterDiskList.Name = regex.Replace(clusterDiskList.Name, string.Concat("[", this.vmVMServer.Name, "]"));
							HyperVOperation.Debug.Log("Datastore changed: {0} -> {1}", new object[] { name, clusterDiskList.Name });
							CmdbUtility.SwitchVMServerStorage(clusterDiskList, this.vmVMServer);
						}
					}
					this.hvvm.Update(this.TargetScope);
					// Processor settings are written on the target through ModifyResources only
					// when they differ from the refreshed VM values; after the job finishes, the
					// CPU data is read again.
					if (NewLimit != this.hvvm.ProcessorLimit || NewReservation != this.hvvm.ProcessorReservation)
					{
						using (ManagementObject managementObject = this.hvvm.GetProcessorSettingData())
						{
							managementObject["Limit"] = NewLimit;
							managementObject["Reservation"] = NewReservation;
							uint result = 0;
							result = this.hvvm.ModifyResources(new string[] { managementObject.GetText(TextFormat.CimDtd20) }, this.TargetScope, out this.job);
							base.WaitForJobCompleted(result);
						}
						this.hvvm.Update(RequiredVMInfo.CPU);
					}
					// Reloads the machine record and updates it from the migrated VM. The VM is
					// then registered with the target scope and unregistered from the source.
					Machine machineById = DaoUtility.FindById<Machine, MachineDao>(this.VM.Identifier);
					HyperVVMMachine hyperVVMMachine = HyperVVMMachine.Convert(this.hvvm);
					CmdbUtility.UpdateVM(machineById, hyperVVMMachine, ManagerType.VMServer, new NotifyMessageDelegate(base.NotifyMessage));
					this.TargetScope.RegisterVM(this.hvvm);
					base.Scope.UnregisterVM(this.hvvm.Uuid);
				}
			}
		}

		/// <summary>
		/// Runs the direct migration from the source scope under both hosts' semaphores, taken in
		/// lock order, and waits for the resulting job.
		/// </summary>
		private void VirtualSystemMigrate()
		{
			SemaphoreSlim liveMigrationSemaphore = this.lock1.LiveMigrationSemaphore;
			SemaphoreSlim semaphoreSlim = this.lock2.LiveMigrationSemaphore;
			HyperVUtility.WaitForSemaphore(liveMigrationSemaphore, this.lock1);
			try
			{
				HyperVUtility.WaitForSemaphore(semaphoreSlim, this.lock2);
				try
				{
					HyperVOperation.Debug.Log(string.Format("Migrating virtual machine {0} from {1} to {2}", this.VM.Name, base.Scope.Hostname, this.TargetScope.Hostname), new object[0]);
					uint result = base.Scope.VirtualSystemMigrate(this.TargetScope, this.hvvm.Name, out this.job);
					base.WaitForJobCompleted(result);
					HyperVOperation.Debug.Log("Migration completed.", new object[0]);
				}
				finally
				{
					semaphoreSlim.Release();
				}
			}
			finally
			{
				liveMigrationSemaphore.Release();
			}
		}
	}
}
