/*
 * Collects console connection details for a running virtual machine. WorkerImpl finds the VM's
 * host through the database, requires that the host is connected and the VM is powered on, and
 * then picks a method by the host product version and a registry switch. Some branches use the
 * managing connection, and others open a direct connection to the host with default credentials.
 * The final branch gathers both webmks and mks details, with the preferred one first. Results go
 * into ConsoleInfoList: ConsoleInfo returns the first entry and CandidateConsoleInfo returns them
 * all.
 */
using System.Collections.Generic;
using System.Linq;
using VimApi;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
    public class GetConsoleInfo : EntityOperation, IGetConsoleInfo, IOperation
	{
		protected ZenvoNor.Model.Machine machine;
		public ZenvoNor.Model.Machine Machine {
			get { return machine; }
		}

		private Manager esxManager;
		private HostSystem host;
		private VirtualMachine vmFromEsx;

		/// <summary>
		/// Filled only by WorkerImpl, so it is empty until the operation has run.
		/// </summary>
		private readonly List<ConsoleInfo> ConsoleInfoList;

		/// <summary>
		/// previously data.
		/// </summary>
		public ConsoleInfo ConsoleInfo {
			get {
				// Index 0 holds the only or the preferred result; reading it while the list is
				// empty throws.
				return ConsoleInfoList[0];
			}
		}
		public ConsoleInfo[] CandidateConsoleInfo {
			get {
				return ConsoleInfoList.ToArray();
			}
		}

		public GetConsoleInfo(Manager manager, Machine machine)
			: base(manager, VMwareOperation.GetTimeout("GetConsoleInfo", 60))
		{
			Logger = ZenvoNor.Provider.VM.VMware.Logger.Information;
			this.machine = machine;
			// Used with DEFAULT_USER for every direct connection to the host.
			DEFAULT_PASSWD = DbUtil.GetEnvironmentValiable(PASSWORD_ENV_KEY, "");
			ConsoleInfoList = new List<ConsoleInfo>();
		}

		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called : vm = " + this.machine.Name);
			var conn = GetConnection(base.Manager);

			esxManager = DbUtil.FindManagerByVirtualMachine(machine);
			host = FindHostSystem(conn, esxManager);

			if (host.RefreshConnectionState() != HostSystemConnectionState.connected)
			{
				VMwareOperation.Trace.Log(string.Format("Connection Status : {0}", System.Enum.GetName(typeof(HostSystemConnectionState), host.ConnectionState)));
				var message = string.Format(Resource.EsxConnectionFailed, System.Enum.GetName(typeof(HostSystemConnectionState), host.ConnectionState));
				throw new InvalidStateException(message);
			}

			VirtualMachine vm = FindVirtualMachine(conn, machine);
			vm.RefreshPowerState();

			if (vm.PowerState != VirtualMachinePowerState.poweredOn)
			{
				VMwareOperation.Trace.Log(string.Format("Power Status : {0}", System.Enum.GetName(typeof(VirtualMachinePowerState), vm.PowerState)));
				var message = string.Format(Resource.PowerStatusNotOn, this.Machine.Name);
				throw new InvalidStateException(message);
			}

			host.RefreshConfig();

			try
			{
				// The version checks run in order, and the first match wins; hosts that pass none
				// reach the registry switch and the later branches.
				if(conn.ValidateManagerVersion40Under(host.Config.product))
				{
					var conSSL = ConsoleUtil.ConvertInfo(host.Config.product.version, vm.AcquireMksTicket());
					ConsoleInfoList.Add(conSSL);
				}
				else if(conn.ValidateManagerVersion50Under(host.Config.product))
				{
					var vmConnection = TryGetConnection(esxManager, null, DEFAULT_USER, DEFAULT_PASSWD);
					vmFromEsx = FindVirtualMachine(vmConnection, machine);
					vmFromEsx.RefreshAll();

					var cinfoVM = ConsoleUtil.ConvertInfo(host.Config.product.version, esxManager, vmFromEsx, new SessionManager(vmConnection, vmConnection.ServiceContent.sessionManager));
					ConsoleInfoList.Add(cinfoVM);
				}
				else if(RegistryUtility.TryGetDword("DirectConnectForVmConsole", 1) == 0)
				{
					vm.RefreshAll();
					//afterward, the version nedds to be separated.
					var cinfoVM = ConsoleUtil.ConvertInfo(host.Config.product.version, this.Manager, vm, new SessionManager(conn, conn.ServiceContent.sessionManager));
					ConsoleInfoList.Add(cinfoVM);
				}
				else if(conn.ValidateManagerVersion60Under(host.Config.product))
				{
					var vmConnection = TryGetConnection(esxManager, null, DEFAULT_USER, DEFAULT_PASSWD);
					vmFromEsx = FindVirtualMachine(vmConnection, machine);
					vmFromEsx.RefreshAll();

					var cinfoVM = ConsoleUtil.ConvertInfo(host.Config.product.version, esxManager, vmFromEsx, new SessionManager(vmConnection, vmConnection.ServiceContent.sessionManager));
					ConsoleInfoList.Add(cinfoVM);
				}
				else
				{
					// One getter per console type; each appends its result to ConsoleInfoList.
					var getAction = new Dictionary<string, System.Action>();
					getAction.Add("webmks", () =>
					{
						vm.RefreshAll();
						var cinfo = ConsoleUtil.ConvertInfo(conn.ServiceContent.about.version, esxManager, vm, vm.AcquireTicket("webmks"));
						ConsoleInfoList.Add(cinfo);
					});
					getAction.Add("mks", () =>
					{
						var vmConnection = TryGetConnection(esxManager, null, DEFAULT_USER, DEFAULT_PASSWD);
						vmFromEsx = FindVirtualMachine(vmConnection, machine);
						vmFromEsx.RefreshAll();

						var cinfo = ConsoleUtil.ConvertInfo(host.Config.product.version, esxManager, vmFromEsx, new SessionManager(vmConnection, vmConnection.ServiceContent.sessionManager));
						ConsoleInfoList.Add(cinfo);
					});

					// The preferred type runs first, so its result sits at index 0, and the other
					// runs after it. A preference that is not a key makes the lookup throw. If the
					// preferred getter fails, the other is not tried.
					var demand = RegistryUtility.ConsolePreference;
					getAction[demand].Invoke();
					getAction.Remove(demand);
					foreach(var action in getAction.Values)
					{
						action.Invoke();
					}
				}
			}
			catch (System.Exception ex)
			{
				VMwareOperation.Trace.Log(ex.Message);
				throw new OperationException(string.Format(Resource.OperationReason, ex.Message),ex);
			}

			VMwareOperation.Trace.Log("ok");
			return;
		}
	}
}
