/*
 * Fails a virtual machine over from its current host to a chosen destination host, and records the
 * move in the management database. WorkerImpl finds the VM and the destination host and requires
 * that both are in the same datacenter and that the destination sees every datastore of the VM. It
 * saves the VM's autostart entry from the source host and confirms that the source host is down.
 * It then migrates or re-registers the VM, waits for it to connect, copies the autostart entry to
 * the destination, resets the network cards and applies traffic shaping. The static semaphore and
 * its timeout are set once per process and shared by every instance, which limits how many migrate
 * or register tasks run at the same time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using VimApi;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// Provides vm fail over function for VMware.
	/// </summary>
	public class FailoverVM : EntityOperation, IFailoverVM, IOperation
	{
		/// <summary>
		/// Recommended timeout value of VMware: WaitFor().
		/// </summary>
		private const int TIMEOUT = 300; // (sec)

		/// <summary>
		/// Given in seconds; the static constructor multiplies it by 1000, so the default 1800
		/// becomes 1,800,000 ms.
		/// </summary>
		private const int semaphoreDefaultTimeout = 1800; // time to wait for entrance of semaphore. (sec)
		/// <summary>
		/// Fallback passed to GetMaxParallelFailover, which sizes the shared semaphore.
		/// </summary>
		private const int maxParallelDefault = 5;

		/// <summary>
		/// Target vm.
		/// </summary>
		private Machine targetVm;
		
		/// <summary>
		/// To esx to failover "this.VM".
		/// </summary>
		private Manager toEsx;
		
		/// <summary>
		/// Machine object of "this.ToVMServerManager".
		/// </summary>
		private Machine toEsxMachine;

		/// <summary>
		/// Read in the constructor; InvokeRegisterVM uses it with DEFAULT_USER to connect directly
		/// to the destination manager.
		/// </summary>
		private string defaultPassword;

		// to suppress parallel execution of Failover task.
		private static Semaphore semaphore = null;

		// maximal time (msec) for waiting for entering of semaphore.
		private static int semaphoreTimeout = 0;

		/// <summary>
		/// Provides target VM.
		/// </summary>
		public Machine VM
		{
			get { return targetVm; }
		}

		/// <summary>
		/// Provides failover destination vm server Manager.
		/// </summary>
		public Manager VMServerManager
		{
			get { return toEsx; }
		}
		
		/// <summary>
		/// Provides vm server Machine.
		/// </summary>
		public Machine VMServerMachine
		{
			get { return toEsxMachine; }
		}
		
		/// <summary>
		/// Constructor.
		/// Valid values for the parameters are already checked by nem.
		/// The Operation constructor does not throw nem's exceptions. 
		/// </summary>
		/// <param name="manager">Vm that's connected to ("from") this vm server.</param>
		/// <param name="vm">Target vm.</param>
		/// <param name="esx">Vm server to connect target vm. ("to")</param>
		/// <param name="esxMachine">The Machine object which is draped by "esx".</param>
		public FailoverVM(Manager manager, Machine vm, Manager esx, Machine esxMachine)
			: base(manager, VMwareOperation.GetTimeout("Failover", TIMEOUT))
		{
			this.targetVm = vm;
			this.toEsx = esx;
			this.toEsxMachine = esxMachine;
			InitDefaultLoginInfomation();
		}

		/// <summary>
		/// Serializes SetAutoStartPowerInfo across all instances, because it reads the host's
		/// autostart list, appends an entry and writes the whole list back; two concurrent writes
		/// to one host could otherwise replace each other's entries.
		/// </summary>
		private static object lockAutoStartManager = new object();

		/// <summary>
		/// Runs once per process before first use, so every FailoverVM shares one semaphore and one
		/// timeout.
		/// </summary>
		static FailoverVM()
		{
			int maxParallelFailover = VMwareOperation.GetMaxParallelFailover(maxParallelDefault);
			// Initial and maximum counts are equal, so all slots start free; with the default 5, a
			// sixth concurrent failover waits in InvokeTaskWithSemaphore.
			semaphore = new Semaphore(maxParallelFailover, maxParallelFailover);
			semaphoreTimeout = RegistryUtility.TryGetDword("FailoverSemaphoreTimeout", semaphoreDefaultTimeout) * 1000; // (sec) -> (msec)
		}

		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called : vm = " + this.VM.Name);
			VMwareOperation.Trace.Log("called : esx = " + this.VMServerMachine.Name);
			VMwareOperation.Trace.Log("called : Semaphore = " + semaphoreTimeout.ToString());

			Connection conn = GetConnection(this.Manager);
			base.ProgressPercentage = 5;

			VirtualMachine vm = null;
			// A lookup failure surfaces as InvalidVMException, so callers can tell a missing VM
			// apart from the host errors that follow.
			try {
				// find target vm.
				vm = FindVirtualMachine(conn, this.targetVm);
				vm.RefreshAll();
			} catch (OperationException ex) {
				string message = string.Format(Resource.VMNotFoundWithName, this.VM.Name);
				VMwareOperation.Trace.Log(message);
				throw new InvalidVMException(message, ex);
			}
			// The source resource pool path is captured before the move, so GetDstResourcePool can
			// look for pools with the same names on the destination.
			var pools = vm.GetResourcePoolStack();
			base.ProgressPercentage = 10;

			// find to-esx.
			HostSystem toHost = null;
			try {
				toHost = FindHostSystem(conn, toEsx);
			} catch {
				throw new OperationException(string.Format(Resource.VMServerNotFoundWithName, VMServerMachine.Name));
			}
			if (!toHost.InSameDatacenter(vm)) {
				string message = string.Format(Resource.DifferentDatacenter, VMServerMachine.Name, this.VM.Name);
				throw new OperationException(message);
			}
			// The VM files are moved or re-registered in place, so the destination must see every
			// datastore the VM uses.
			if (!toHost.HasAllVmDatastores(vm)) {
				string message = string.Format(Resource.DifferentDatastore, VMServerMachine.Name, this.VM.Name);
				throw new OperationException(message);
			}

			// Stays null when the destination exposes no autostart manager; the autostart copy
			// near the end is then skipped.
			HostAutoStartManager toHostAutoStartManager = null;
			var toHostConfigManager = toHost.RefreshConfigManager();
			if (toHostConfigManager.IsNotNull() && toHostConfigManager.autoStartManager.IsNotNull()) {
				toHostAutoStartManager = new HostAutoStartManager(conn, toHostConfigManager.autoStartManager);
			}
			base.ProgressPercentage = 20;

			// find current esx.
			var fromHost = vm.GetAssociatedHost();
			if (fromHost == null) {
				throw new OperationException(Resource.VMServerNotFound);
			}
			AutoStartPowerInfo autostartInfo = null;
			var fromHostConfigManager = fromHost.RefreshConfigManager();
			if (fromHostConfigManager.IsNotNull() && fromHostConfigManager.autoStartManager.IsNotNull()) {
				var fromHostAutoStartManager = new HostAutoStartManager(conn, fromHostConfigManager.autoStartManager);
				fromHostAutoStartManager.RefreshAll();
				if (fromHostAutoStartManager.Config.IsNotNull()) {
					// The source host's autostart entry for this VM is matched by managed object
					// reference; it stays null if there is none.
					autostartInfo = fromHostAutoStartManager.Config.powerInfo.OrEmpty().FirstOrDefault(i => vm.MorEquals(i.key));
				}
			}
			base.ProgressPercentage = 50;

			// check [source ESX alive].
			var fromEsx = DbUtil.FindManagerByHostSystem(fromHost);
			// Set when the source host answers but is also the destination; the move is then
			// skipped, and only the waiting, reconfiguration and database update run.
			bool isSame = false;
			try {
				// Throws InvalidVMServerException when the source host still answers at its URL.
				CheckSourceHostConnectivity(fromHost, fromEsx);
			} catch (InvalidVMServerException) {
				VMwareOperation.Trace.Log(string.Format("Host is alive(tohost = [{0}] fromHost = [{1}])", toHost.Self.Value, fromHost.Self.Value));

				// ESXi6.0
				if (!toHost.MorEquals(fromHost.Self)) {
					if (EnableVMwareHaHostMonitoring(conn, fromHost)) {
						// switching management DB is forcibly.
						var message = string.Format(Resource.StartOnAnotherEsx, this.targetVm.Name, fromEsx.HostName);
						VMwareOperation.Trace.Log(message);
						base.NotifyMessage(message);

						var timeOfBeginning = DateTime.Now;
						lock (VMwareMutex.Machine)
						{
							// Receives the time stamp taken before the lock was requested, so the
							// wait for the shared machine lock is measured from that moment.
							ExtendTimeout(timeOfBeginning);

							CmdbUtility.MoveVM(this.targetVm, fromEsx, ManagerType.VM); // must be ManagerType.VM for operation's providers
							// important: status correction for dashborad list
							this.targetVm.PowerStatus = PowerStatus.Unknown;
							this.targetVm.OperatingSystemStatus = OperatingSystemStatus.Unknown;
							CmdbUtility.UpdateMachine(this.targetVm);
						}

						base.ProgressPercentage = 100;
						VMwareOperation.Trace.Log("ok");
						return;
					} else if (vm.IsValid) {
						// HA monitoring is off and the VM is still valid on a live source, so the
						// failover is refused with the source's "not down" error. An invalid VM
						// falls through and is moved.
						throw;
					}
				} else {
					isSame = true;
				}
			}
			if (!isSame) {
				// check [destination ESX expired].
				ProgressLimit = 60;
				// Throws unless the destination reports runtime data, is out of maintenance mode
				// and is connected.
				CheckDestinationHostConnectivity(toHost, vm);
				base.ProgressPercentage = 60;
				// Any task still running on the VM would conflict with the migrate or register
				// step.
				CheckNoActiveTask(vm);

				// invoke the process.
				if (EnableMigrateVM(vm))
				{
					// relocate
					InvokeRelocateVM(conn, vm, toHost, pools);
				}
				else
				{
					// register
					InvokeRegisterVM(vm, toHost, pools);
				}
			}

			// wait for connect.
			vm.RefreshConnectionState();
			// After a register, the VM can take a while to show as connected; WaitForVmConnected
			// polls until it does or its timeout ends.
			if (!vm.IsValid) {
				WaitForVmConnected(vm);
			}


			// reconfigure
			if (autostartInfo.IsNotNull() && toHostAutoStartManager.IsNotNull()) {
				lock (lockAutoStartManager) {
					SetAutoStartPowerInfo(toHostAutoStartManager, autostartInfo, vm);
				}
			}
			// The VM is still not valid after waiting: its record is moved to the destination
			// anyway, and the failure is reported as another host holding the VM.
			if (!vm.IsValid) {
				var timeOfBeginning = DateTime.Now;
				lock (VMwareMutex.Machine) {
					ExtendTimeout(timeOfBeginning);

					CmdbUtility.MoveVM(this.targetVm, toEsx, ManagerType.VM); // must be ManagerType.VM for operation's providers
				}

				throw new OperationException(string.Format(Resource.AnotherEsxHasVm, this.targetVm.Name));
			}

			ProgressLimit = 80;
			// A task is awaited only when SetExtraConfig returns one.
			Task task = vm.SetExtraConfig("uuid.action", "keep");
			if (task != null) {
				WaitFor(task);
			}

			var profile = DbUtil.GetMachineProfile(VM);
			var build = new NetworkDeviceConfigBuilderModel(profile.NetworkProfiles.ToArray(), false, base.NotifyMessage);
			build.PrepareObject();
			// The network cards are reset before traffic shaping, so the shaping targets the ports
			// as they stand after the reset.
			RevertDVSConnection(vm);

			// Traffic shaping is applied only when the network profile built from the database
			// passed validation; otherwise this step is skipped without error.
			if (build.SuccessValidate)
			{
				var notifyList = CreateTrafficShapingMapping(vm, build);
				UpdateDvPortTrafficShaping(conn, notifyList);
			}

			var timeOfMoving = DateTime.Now;
			// Final reassignment to the destination, made under the same shared machine lock as
			// the other database moves.
			lock (VMwareMutex.Machine)
			{
				ExtendTimeout(timeOfMoving);

				CmdbUtility.MoveVM(this.targetVm, toEsx, ManagerType.VM); // must be ManagerType.VM for operation's providers
				this.targetVm.PowerStatus = PowerStatus.Unknown;
				this.targetVm.OperatingSystemStatus = OperatingSystemStatus.Unknown;
				CmdbUtility.UpdateMachine(this.targetVm);
			}

			base.ProgressPercentage = 100;
			VMwareOperation.Trace.Log("ok");
		}
		// B notify key always changed bug workaround
		private void RevertDVSConnection(VirtualMachine vm)
		{
			// Registry switch: the default 1 resets the cards, and 0 skips the reset.
			if (RegistryUtility.TryGetDword("ResetDVSConnection", 1) == 0) {
				return;
			}
			// One reset spec per virtual Ethernet card; OfType drops any null that
			// CreateResetConfigSpec returns.
			var setting = vm.GetVirtualDevicesWithoutSnapshot<VirtualEthernetCard>()
				.Select(n => VirtualEthernetCardObject.CreateResetConfigSpec(n))
				.OfType<VirtualDeviceConfigSpec>().ToArray();
			// With no cards to reset, no reconfigure task is started.
			if (setting.Length == 0) { return; }
			VirtualMachineConfigSpec config = new VirtualMachineConfigSpec();
			config.deviceChange = setting;
			WaitFor(vm.Reconfig(config));
			// Refreshed so that later steps read the reconfigured device list.
			vm.RefreshAll();
		}



		private void CheckDestinationHostConnectivity(HostSystem host, VirtualMachine vm)
		{
			VMwareOperation.Trace.Log("called : destination check");

			// check [status of the destination esx].
			var info = host.GetHostConnectionInfo();
			// Missing host data is an error here, while the source check treats it as reason to
			// probe the host.
			if (info == null || info.host == null || info.host.runtime == null) {
				throw new OperationException(Resource.VimApiUnexpectedNullError);
			}
			if (info.host.runtime.inMaintenanceMode) {
				VMwareOperation.Trace.Log("Host is in maintenance mode");
				var message = string.Format(Resource.InMaintenanceMode, VMServerMachine.Name);
				throw new OperationException(message);
			}
			if (info.host.runtime.connectionState != HostSystemConnectionState.connected) {
				var message = string.Format(Resource.FailoverDstDown, VMServerMachine.Name);
				throw new OperationException(message);
			}

			VMwareOperation.Trace.Log("ok : destination check");
			return;
		}

		/// <summary>
		/// Returns quietly if the server already reports the source as not connected. Otherwise it
		/// probes the host's URL: a reply throws InvalidVMServerException, and no reply means it
		/// waits for disconnection within TimeLeft or throws TimeoutException.
		/// </summary>
		private void CheckSourceHostConnectivity(HostSystem host, Manager esx)
		{
			VMwareOperation.Trace.Log("called : source check");

			// ignore if the current esx is already disconnected.
			var info = host.GetHostConnectionInfo();
			// Logging is wrapped because info or its nested fields may be null; a failure here
			// must not stop the check.
			try {
				VMwareOperation.Trace.Log("Source host = " + info.host.config.name);
			} catch {
				VMwareOperation.Trace.Log("Source host logging failed");
			}
			// If any part of the host data is null, this early return is skipped and the URL probe
			// decides.
			if (info != null && info.host != null && info.host.runtime != null &&
				info.host.runtime.connectionState != HostSystemConnectionState.connected) {
				VMwareOperation.Trace.Log("Host is already disconnected");
				return;
			}

			var targetUrl = VMwareOperation.BuildUrl(esx).ToString();
			if (HostSystem.IsAlive(targetUrl)) {
				VMwareOperation.Trace.Log("Host is alive");
				var messageAlive = string.Format(Resource.FailoverSrcNotDown, targetUrl);
				throw new InvalidVMServerException(messageAlive);
			}
			VMwareOperation.Trace.Log("Waiting for disconnection");
			var watcher = new VMwareWatcher(this, new HostConnectionWatcher(host, true), this.Manager, TimeLeft);
			OperationWait(watcher);

			// A non-positive TimeLeft means the watcher used up the remaining time.
			if (TimeLeft <= 0) {
				var message = string.Format(Resource.FailoverTimeout, targetUrl);
				VMwareOperation.Trace.Log(message);
				throw new TimeoutException(message);
			}

			VMwareOperation.Trace.Log("ok : source check");
			return;
		}
		private void InitDefaultLoginInfomation()
		{
			defaultPassword = DbUtil.GetEnvironmentValiable(PASSWORD_ENV_KEY, "");
		}
		/// <summary>
		/// Returns true only when the host belongs to a cluster whose HA configuration is enabled
		/// and has host monitoring enabled. A standalone host or a missing configuration gives
		/// false.
		/// </summary>
		private bool EnableVMwareHaHostMonitoring(Connection conn,HostSystem host)
		{
			var computeResource = FindComputeResource(conn, host);
			if (!computeResource.IsClusterComputeResource) { return false; }
			var config = computeResource.RefreshConfigurationEx() as ClusterConfigInfoEx;
			if (config == null || config.dasConfig == null) { return false; }
			// hostMonitoring is held as a string, so it is compared with the enum's name.
			return config.dasConfig.enabled
				&& config.dasConfig.hostMonitoring == ClusterDasConfigInfoServiceStateType.enabled.ToString();
		}

		private bool EnableMigrateVM(VirtualMachine vm)
		{
			// Refreshed first so IsDisabled checks the VM's current disabled-method list.
			vm.RefreshDisabledMethod();

			// Registry switch, default 1. Migration is used unless this is 0 or the VM has
			// MigrateVM_Task disabled.
			var enableMigration = RegistryUtility.TryGetDword("EnableRelocateVMForFailver", 1) != 0;
			var isDisabled = vm.IsDisabled("MigrateVM_Task");

			return enableMigration && !isDisabled;
		}

		private ResourcePool GetDstResourcePool(Connection conn, HostSystem dstHost, Stack<ResourcePoolTreeElement> srcResourcePoolStack)
		{

			var computeResource = FindComputeResource(conn, dstHost);
			computeResource.RefreshRootPool();

			try {
				// An OperationException from the name match makes the VM land in the destination's
				// root pool.
				return FindCorrespondByName(conn, computeResource, srcResourcePoolStack);
			} catch (OperationException) {
				return new ResourcePool(conn, computeResource.RootPool);
			}

		}
		
		private void InvokeRegisterVM(VirtualMachine vm, HostSystem toHost, Stack<ResourcePoolTreeElement> srcResourcePoolStack)
		{
			// Registration goes over a direct connection to the destination manager with default
			// credentials, not through the managing connection.
			var conn = TryGetConnection(toEsx, VMServerMachine, DEFAULT_USER, defaultPassword);

			HostSystem operatingHost = null;
			var hosts = HostSystem.FindAll(conn);
			// If that connection sees exactly one host, it is used; otherwise the destination is
			// looked up by its manager.
			if (hosts == null || hosts.Length != 1)
			{
				try
				{ 
					operatingHost = FindHostSystem(conn, toEsx);
				}
				catch (OperationException ex)
				{
					VMwareOperation.Error.Log(string.Format("Not Found VMserver.Detail:{0}", ex.Message));
					throw new OperationException(string.Format(Resource.VMServerNotFoundWithNameNotMatch, VMServerMachine.Name));
				}
			} else {
				operatingHost = hosts[0];
			}

			Folder vmFolder = Datacenter.GetParentDatacenter(operatingHost).GetVmRootFolder();
			var pool = GetDstResourcePool(conn, operatingHost, srcResourcePoolStack);
			InvokeTaskWithSemaphore(() => {
				// The .vmx path is read inside the guarded lambda, just before registering.
				var vmxFilePath = vm.RefreshConfigFile();
				return vmFolder.RegisterVM(pool, operatingHost, vmxFilePath);
			});
			ProgressLimit = 75;

			// Registration can finish before the VM is usable, so this waits for the completion
			// watcher within the remaining time.
			IWatcherHelper watcher = new FailoverCompletionWatcher(toHost, vm);
			WaitFor(watcher, TimeLeft);
		}

		private void InvokeRelocateVM(Connection conn, VirtualMachine vm, HostSystem toHost, Stack<ResourcePoolTreeElement> srcResourcePoolStack)
		{
			var pool = GetDstResourcePool(conn, toHost, srcResourcePoolStack);

			InvokeTaskWithSemaphore(() => vm.Migrate(pool, toHost));
			ProgressLimit = 75;
		}

		/// <summary>
		/// Waits up to semaphoreTimeout for a free slot; a timeout throws before any task starts.
		/// The slot is released in finally, even if creating the task or waiting for it fails. With
		/// the defaults, a sixth caller waits up to 1800 s.
		/// </summary>
		private void InvokeTaskWithSemaphore(Func<Task> createTask)
		{
			DateTime timeOfBeginning = DateTime.Now;
			if (!semaphore.WaitOne(semaphoreTimeout, false)) {
				VMwareOperation.Error.Log("Semaphore timeout.");
				throw new TimeoutException(Resource.SemaphoreTimeout);
			}
			try {
				ExtendTimeout(timeOfBeginning);
				ProgressLimit = 70;

				Task task = createTask();
				WaitFor(task);

			} finally {
				semaphore.Release();
			}
		}

		/// <summary>
		/// Polls every 3 s, reloading the VM, until it is valid or the registry
		/// WaitForVmConnectedTimeout (default 300 s) has passed. It does not throw; the caller
		/// checks IsValid afterwards.
		/// </summary>
		private void WaitForVmConnected(VirtualMachine vm)
		{
			var registration = RegistryUtility.TryGetDword("WaitForVmConnectedTimeout", TIMEOUT);
			var start = DateTime.UtcNow;
			var timeout = start.AddSeconds(registration);
			while (!vm.IsValid && timeout > DateTime.UtcNow) {
				Thread.Sleep(3 * 1000);
				vm.Reload();
				vm.RefreshConnectionState();
			}

			var elapsed = DateTime.UtcNow - start;
			// The elapsed time is truncated to whole seconds, so 7.9 s extends the timeout by 7.
			ExtendTimeout((int)elapsed.TotalSeconds);
			ZenvoNor.Provider.VM.VMware.Logger.Out.Trace1("Wait for connected {0} [s]", elapsed.TotalSeconds);
		}

		/// <summary>
		/// Sets startOrder to -1 on the saved entry and adds it only if the destination has no
		/// entry for this VM yet, creating the list when it is empty. A failed reconfigure is
		/// logged and reported but does not fail the failover.
		/// </summary>
		private void SetAutoStartPowerInfo(HostAutoStartManager manager, AutoStartPowerInfo info, VirtualMachine vm)
		{
			info.startOrder = -1;
			var autoStartConfig = manager.RefreshConfig();
			if (autoStartConfig.powerInfo.IsNotNull()) {
				var paramInfo = autoStartConfig.powerInfo.OrEmpty().FirstOrDefault(i => vm.MorEquals(i.key));
				if (paramInfo.IsNull()) {
					autoStartConfig.powerInfo = autoStartConfig.powerInfo.Append(info).ToArray();
				}
			} else {
				autoStartConfig.powerInfo = new AutoStartPowerInfo[] { info };
			}
			try {
				manager.ReconfigureAutostart(autoStartConfig);
			} catch (Exception ex) {
				ZenvoNor.Provider.VM.VMware.Logger.Out.Exception(ex);
				base.NotifyMessage(EventHistoryLevel.SystemProvider, ex.Message);
			}
		}
	}
}
