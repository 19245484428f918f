/*
 * Clones a source virtual machine into a VMware template and records that template in the
 * configuration database, in two phases. Phase 1 connects and unmounts ISO images from the source;
 * when any were unmounted it refreshes the source's database record. It then picks the destination
 * compute resource, builds a clone spec marked as a template and starts the clone task, suspending
 * until the task ends. Phase 2 checks the task, loads the created VM and writes it as a template,
 * copying description, cost and identifier from the input scenario. The task and createdVM fields
 * carry state from phase 1 into phase 2 and into CleanUpOperation, which cancels a still-pending
 * task and destroys the VM it produced.
 */
using System;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.VM.VMware {
	public class CreateTemplate : EntityOperation, ICreateTemplate {
		/// <summary>
		/// On input this supplies the managed name and the description, cost and identifier to
		/// copy; phase 2 replaces it with the model that was written, which the Template property
		/// then returns.
		/// </summary>
		protected Scenario template;            // out
		protected CustomProfile customProfile;
		protected Machine sourceVM;
		protected DiskPartition datastore;
		protected Manager vmServerManager;
		protected Machine vmServerMachine;

		/// <summary>
		/// These fields are filled in phase 1 and read in phase 2 and in cleanup, so phase 2
		/// depends on phase 1 having run in the same instance.
		/// </summary>
		string paramString;
		Connection conn;
		VirtualMachine srcVM;
		ComputeResource dstCR;
		Task task;
		VirtualMachine createdVM;

		public Scenario Template {
			get { return this.template; }
		}
		public CustomProfile CustomProfile {
			get { return customProfile; }
		}
		public Machine SourceVM {
			get { return sourceVM; }
		}
		public DiskPartition Datastore {
			get { return this.datastore; }
		}
		public Manager VMServerManager {
			get { return this.vmServerManager; }
		}
		public Machine VMServerMachine {
			get { return this.vmServerMachine; }
		}

		/// ctor
		public CreateTemplate(Manager manager, Scenario template, CustomProfile customProfile, Machine sourceVM,
			Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
			: base(manager, VMwareOperation.GetTimeout("Clone", 1800)) {

			this.template = template;
			this.customProfile = customProfile;
			this.sourceVM = sourceVM;
			this.vmServerManager = vmServerManager;
			this.vmServerMachine = vmServerMachine;
			this.datastore = datastore;
			// Used only in trace lines, for example "srcVM --> tmpl01".
			this.paramString = sourceVM.Name + " --> " + template.ManagedName;
		}

		/// <summary>
		/// Needs dstCR, conn and srcVM from phase 1; template = true makes the clone a template
		/// rather than an ordinary VM.
		/// </summary>
		private VimApi.VirtualMachineCloneSpec MakeCloneSpec() {
			VMwareOperation.Verbose.Log("called");

			VimApi.VirtualMachineCloneSpec cloneSpec = new VimApi.VirtualMachineCloneSpec();
			cloneSpec.template = true;
			cloneSpec.location = this.MakeRelocateSpec();

			return cloneSpec;
		}

		/// <summary>
		/// If the destination compute resource has exactly one host, that host is used; with none
		/// or several, the host is looked up through VMServerManager instead.
		/// </summary>
		private VimApi.VirtualMachineRelocateSpec MakeRelocateSpec() {
			VimApi.VirtualMachineRelocateSpec rspec = new VimApi.VirtualMachineRelocateSpec();
			VimApi.ManagedObjectReference[] dstHost = this.dstCR.Host;
			HostSystem host = null;

			if (dstHost != null && dstHost.Length == 1) {
				host = new HostSystem(conn, dstHost[0]);
				rspec.host = dstHost[0];

			} else {
				host = FindHostSystem(conn, this.VMServerManager);
				rspec.host = host.Self;
			}
			rspec.host = host.Self;

			// The datastore is chosen by the recommender from the destination, server machine,
			// host, source VM and requested datastore.
			rspec.datastore = DatastoreRecommender.FindAdequateDatastore(this.dstCR, this.vmServerMachine, host, this.srcVM, this.datastore, true);

			return rspec;
		}

		/// <summary>
		/// Any phase number other than 1 or 2 does nothing.
		/// </summary>
		protected override void WorkerImpl(int phase) {
			switch (phase) {
				case 1: this.WorkerPhase1(); break;
				case 2: this.WorkerPhase2(); break;
			}
		}

		private void WorkerPhase1() {
			VMwareOperation.Trace.Log("called : " + paramString);

			this.conn = GetConnection(Manager);

			ProgressPercentage = 5;

			this.srcVM = FindVirtualMachine(conn, this.SourceVM);
			srcVM.RefreshAll();

			// Only when UnmountAllIso returns true is the source rescanned and its CMDB record
			// rewritten; the machine mutex serialises that write with other machine updates.
			if (UnmountAllIso(srcVM)) {
				lock (VMwareMutex.Machine) {
					this.srcVM.RefreshAll();
					this.srcVM.Scan();
					VMStructure machine = VMwareVirtualMachine.Convert(srcVM, true);
					CmdbUtility.UpdateVM(this.SourceVM, machine, ManagerType.VMwareVMServer, false, new NotifyMessageDelegate(NotifyMessage));
				}
			}

			ProgressPercentage = 10;

			// With a server machine given, its compute resource is the destination; otherwise the
			// destination is the owner of the source VM's resource pool, and either missing value
			// fails the assertion.
			if (this.vmServerMachine != null) {
				this.dstCR = FindComputeResource(this.conn, this.vmServerMachine);

			} else {
				VMwareOperation.Trace.AssertNotNull(srcVM.Pool, "srcVM.pool");
				ResourcePool pool = new ResourcePool(conn, srcVM.Pool);
				pool.RefreshOwner();
				VMwareOperation.Trace.AssertNotNull(pool.Owner, "pool.Owner");
				this.dstCR = new ComputeResource(conn, pool.Owner);
			}
			dstCR.RefreshAll();

			ProgressPercentage = 20;

			VimApi.VirtualMachineCloneSpec spec = MakeCloneSpec();
			ProgressPercentage = 25;

			Datacenter dc = Datacenter.GetParentDatacenter(dstCR);
			Folder rootFolder = dc.GetVmRootFolder();
			ProgressPercentage = 30;

			ProgressLimit = 90;
			this.task = this.srcVM.Clone(Template.ManagedName, rootFolder.Self, spec);
			// The worker is suspended on the task; phase 2 later reads the same task from the
			// field.
			SuspendUntil(this.task);

			VMwareOperation.Trace.Log("ok : " + paramString);
		}

		private void WorkerPhase2() {
			VMwareOperation.Trace.Log("called : " + paramString);

			// The task result is checked before the created VM is read from it.
			CheckTaskResult(this.task);
			ProgressPercentage = 90;

			this.createdVM = GetResultVirtualMachine(this.task, this.Template.ManagedName);
			ProgressPercentage = 95;

			this.template = CreateCmdbTemplateData();
			ProgressPercentage = 100;

			VMwareOperation.Trace.Log("ok : " + paramString);
		}

		protected override void ResumeWorkerLog() {
			base.ResumeWorkerLog();
			VMwareOperation.Trace.Log(OperationName + " : " + paramString);
		}

		/// <summary>
		/// start is taken before the lock, so ExtendTimeout receives the moment that waiting on the
		/// template mutex began.
		/// </summary>
		private Scenario CreateCmdbTemplateData() {
			DateTime start = DateTime.Now;

			lock (VMwareMutex.Template) {
				ExtendTimeout(start);

				this.createdVM.RefreshAll();
				this.createdVM.Scan();

				VMwareTemplate template = VMwareTemplate.Convert(this.createdVM);

				// The converted model comes from VMware data, so these values must be copied over
				// from the input scenario.
				template.Model.Description = this.template.Description;
				template.Model.Cost = this.template.Cost;
				template.Model.UniversalIdentifier = this.template.UniversalIdentifier;

				// Without a given server manager, the manager is found from the UUID of the
				// created VM's host.
				if (this.vmServerManager != null) {
					CmdbUtility.CreateTemplate(template.Model, this.CustomProfile, this.VMServerManager, new NotifyMessageDelegate(NotifyMessage));

				} else {
					Manager vmsMgr = FindVMServerManager();
					CmdbUtility.CreateTemplate(template.Model, this.CustomProfile, vmsMgr, new NotifyMessageDelegate(NotifyMessage));
				}
				return template.Model;
			}
		}

		/// <summary>
		/// Any failure while reading the host UUID leaves it as Guid.Empty and ends in "uuid is not
		/// found". The code then returns the first VMwareVMServer manager whose installed machine
		/// has a matching UUID, and throws if none matches.
		/// </summary>
		private Manager FindVMServerManager() {
			Guid uuid = Guid.Empty;
			try {
				HostSystem host = new HostSystem(this.conn, this.createdVM.Host);
				host.RefreshHardware();
				uuid = host.GetUuid();
			} catch (Exception) {
			}
			if (uuid == Guid.Empty) {
				throw new OperationException("uuid is not found");
			}

			using (Transaction tran = Cmdb.Default.GetTransaction()) {
				Dao.Machine machine = tran.GetDao<Dao.Machine>();
				Dao.Manager manager = tran.GetDao<Dao.Manager>();

				foreach (Manager mgr in manager.Enumerate()) {
					if (mgr.Type == ManagerType.VMwareVMServer) {
						Machine vms = machine.Read(mgr.InstalledMachineId);
						if (Utility.EqualsUuid(vms.Uuid, uuid)) {
							return mgr;
						}
					}
				}
			}
			throw new OperationException("VMServerManager not found");
		}

		/// <summary>
		/// The timeout is extended by 5 * 60 before rollback. Errors in either step are reported
		/// and logged, not rethrown, so the second step still runs after the first fails.
		/// </summary>
		protected override void CleanUpOperation() {
			ExtendTimeout(5 * 60);

			if (this.task != null) {
				try {
					VimApi.TaskInfoState sts = task.RefreshState();
					if (task.RefreshCancelable()) {
						if (sts == VimApi.TaskInfoState.queued || sts == VimApi.TaskInfoState.running) {
							task.Cancel();
						}
					}
					// sts is the state read before any cancel, so a task that had already
					// succeeded hands over its VM for destruction.
					if (sts == VimApi.TaskInfoState.success) {
						this.createdVM = task.GetVirtualMachineResult();
					}
				} catch (Exception ex) {
					string message = string.Format(ZenvoNor.Provider.VM.VMware.Resource.RollbackFailed, ex.Message);
					NotifyMessage(message);
					VMwareOperation.Trace.Log(message);
				}
			}

			if (this.createdVM != null) {
				try {
					// A powered-on VM is powered off first, then destroyed; the field is cleared
					// only after the destroy succeeds.
					if (this.createdVM.RefreshPowerState() == VimApi.VirtualMachinePowerState.poweredOn) {
						WaitFor(this.createdVM.PowerOff(), this.ExpectedPowerOff);
					}
					WaitFor(this.createdVM.Destroy());
					this.createdVM = null;

				} catch (Exception ex) {
					string message = string.Format(ZenvoNor.Provider.VM.VMware.Resource.RollbackFailed, ex.Message);
					NotifyMessage(message);
					VMwareOperation.Trace.Log(message);
				}
			}
		}
	}
}
