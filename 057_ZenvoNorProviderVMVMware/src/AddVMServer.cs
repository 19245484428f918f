/*
 * Registers a VMware host with the managing server and records it in the configuration database.
 * WorkerImpl picks the address to add: with EnableIPSetting nonzero the IP address comes first,
 * otherwise the host name. It then rejects a host that already exists and opens a direct
 * connection to the host to read its SSL thumbprint. Next it adds the host either to a cluster or
 * as a standalone host in a datacenter, and HandleFault may remove a half-added host before
 * throwing. Finally, under the machine and template locks, it scans switches and the host, stores
 * the server and manager entries, and sets the machine type flags.
 */
using System;
using System.Text;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using VimApi;


namespace ZenvoNor.Provider.VM.VMware
{
	public class AddVMServer : EntityOperation, IAddVMServer
	{
		/// <summary>
		/// Fallback value handed to VMwareOperation.GetTimeout together with the key "AddVMServer".
		/// </summary>
		private const int TIMEOUT = 380;

		/// <summary>
		/// Manager entry for the host being added; after success it is replaced by the stored
		/// manager model, so VMServerManager returns that stored entry.
		/// </summary>
		private Manager targetEsx;
		/// <summary>
		/// Machine entry for the host; after success it is replaced by the database record that has
		/// vmAvailable and UsageHost set.
		/// </summary>
		private Machine targetMachine;
		private PhysicalGroup datacenter;
		/// <summary>
		/// Direct connection to the host itself rather than to the managing server, used here only
		/// for its Thumbprint, which both add paths pass to the add call.
		/// </summary>
		private Connection EsxConn;

		public Manager VMServerManager
		{
			get { return targetEsx; }
		}

		public Machine VMServerMachine
		{
			get { return targetMachine; }
		}

		public PhysicalGroup Datacenter
		{
			get { return datacenter; }
		}

		public AddVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter)
			: base(manager, VMwareOperation.GetTimeout("AddVMServer", TIMEOUT))
		{
			this.targetEsx = vmServerManager;
			this.targetMachine = vmServerMachine;
			this.datacenter = datacenter;
		}

		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called");
			VMwareOperation.Trace.Log("Args Machine ID   = "+ targetMachine.Identifier);
			VMwareOperation.Trace.Log("Args Machine Uuid = "+ targetMachine.Uuid );
			VMwareOperation.Trace.Log("Args Machine Type = "+ targetMachine.Type );

			// Connection to the managing server; the existence check, the add, the switch lookup
			// and the scans all go through it.
			Connection conn = GetConnection(Manager);
			ProgressPercentage = 5;

			string addr = "";

			// In both orders the URL host is the last resort, and it is then copied into HostName.
			// An IP address counts as set only when it is not null and not IPAddress.None or
			// IPAddress.Any.
			int isIPSetting =(int) VMwareOperation.registry.GetRegistryValue( "EnableIPSetting" , 0 );
			if( isIPSetting != 0 )
			{
				if( targetEsx.IpAddress != null && targetEsx.IpAddress != System.Net.IPAddress.None && targetEsx.IpAddress != System.Net.IPAddress.Any )
				{
					addr = targetEsx.IpAddress.ToString();
				}
				else if ( targetEsx.HostName != null && targetEsx.HostName != "" )
				{
					addr = targetEsx.HostName;
				}
				else if ( targetEsx.Url != null && targetEsx.Url.Host != "" )
				{
					addr = targetEsx.Url.Host;
					targetEsx.HostName = addr;
				}
				else
				{
                    // No IP address, host name or URL host: the request is rejected before any
                    // call to a server.
                    VMwareOperation.Trace.Log(Resource.HostNameOrIpNotSpecified);
					throw new ArgumentException(Resource.HostNameOrIpNotSpecified);
				}
			}
			else//DNS
			{
				if( targetEsx.HostName != null && targetEsx.HostName != "" )
				{
					addr = targetEsx.HostName;
				}
				else if( targetEsx.IpAddress != null && targetEsx.IpAddress != System.Net.IPAddress.None && targetEsx.IpAddress != System.Net.IPAddress.Any )
				{
					addr = targetEsx.IpAddress.ToString();
				}
				else if ( targetEsx.Url != null && targetEsx.Url.Host != "" )
				{
					addr = targetEsx.Url.Host;
					targetEsx.HostName = addr;
				}
				else
				{
                    VMwareOperation.Trace.Log(Resource.HostNameOrIpNotSpecified);
					throw new ArgumentException(Resource.HostNameOrIpNotSpecified);
				}
			}

			// Runs before the direct host connection and the add, so an already registered host is
			// refused without touching it.
			CheckAlreadyExist(conn);
			// Opened with false as the second argument, the same form GetVMServerConnectionStatus
			// uses.
			EsxConn = GetConnection(VMServerManager, false);
			// An empty thumbprint gets one retry on a fresh connection after a 5-second pause; if
			// it is still empty, the add methods only send a notification and go on.
			if(string.IsNullOrEmpty(EsxConn.Thumbprint))
			{
				//Retry to connect and get thumbprint
				System.Threading.Thread.Sleep(5000);
				EsxConn.Disconnect();
				EsxConn = GetConnection(VMServerManager, false);
			}

			// Set before the add-task wait; progress reaches 90 and 100 only after the database
			// writes below.
			ProgressLimit = 80;
			// The decoded password goes only to the add call; the stored manager entry later
			// receives the still-encoded targetEsx.Password.
			string loginPass = Encoding.Decode(targetEsx.Password);
			HostSystem host = null;
			// The group passed in decides the path: a cluster gets AddHost, and any other group
			// gets a standalone host in its datacenter's host folder.
			if (IsClusterComputeResource(datacenter))
			{
				host = AddToCluster(conn, addr, loginPass);
			}
			else
			{
				host = AddToDatacenter(conn, addr, loginPass);
			}
			targetEsx.ConnectionStatus = ConnectionStatus.Connected;

			// Failures inside this call are caught and reported, so the database steps below still
			// run when the network check fails.
			WaitForRemoveGardgeDvs(host);

			// The start time is handed to ExtendTimeout once both locks are held, so time spent
			// waiting for them is reported to the base operation.
			DateTime baseInfoStart = DateTime.Now;
			
			// Locks are taken in the order Machine, then Template; other code that takes both
			// should keep this order to avoid deadlock.
			lock (VMwareMutex.Machine)
			{
				lock (VMwareMutex.Template)
				{
					ExtendTimeout(baseInfoStart);
                    
                    // Every distributed switch on the managing server is refreshed and scanned,
                    // and the array goes into the collect data used to convert the host.
                    DistributedVirtualSwitchBase[] dvs = DistributedVirtualSwitchBase.FindAll(conn);
                    foreach (DistributedVirtualSwitchBase que in dvs)
                    {
                        que.RefreshAll();
                        que.Scan();
                    }
					
					host.RefreshAll();
					host.Scan();
                    
                    VMwareHostMachine vmwareEsxMachine = VMwareHostMachine.Convert(host, targetEsx, new HostSystemCollectData(dvs));

					// The machine, and the manager when one was produced, start as Preparing
					// before they are written.
					vmwareEsxMachine.Model.ManagedStatus = ManagedStatus.Preparing;
					if (vmwareEsxMachine.VMServerManager != null)
					{
						vmwareEsxMachine.VMServerManager.Model.ManagedStatus = ManagedStatus.Preparing;
					}                

					CmdbUtility.CreateVMServer(vmwareEsxMachine, Manager, datacenter, NotifyMessage);
					VMwareOperation.Trace.Log("Created Manager ID = "+ vmwareEsxMachine.VMServerManager.Model.Identifier);
					VMwareOperation.Trace.Log("Manager Installed Machine = "+ vmwareEsxMachine.VMServerManager.Model.InstalledMachineId );
					VMwareOperation.Trace.Log("Structure Machine ID   = "+ vmwareEsxMachine.Model.Identifier);
					VMwareOperation.Trace.Log("Structure Machine Uuid = "+ vmwareEsxMachine.Model.Uuid );
					VMwareOperation.Trace.Log("Structure Machine Type = "+ vmwareEsxMachine.Model.Type );

					ProgressPercentage = 90;

					// The created manager is completed with the login data and port, and with the
					// chosen address as HostName even when that address is an IP. BuildUrl
					// receives the same EnableIPSetting value.
					Manager esxManager = vmwareEsxMachine.VMServerManager.Model;
					esxManager.Password = targetEsx.Password;
					esxManager.UserId = targetEsx.UserId;
					esxManager.HostName = addr;
					esxManager.PortNo = targetEsx.PortNo;
					esxManager.Url = VMwareOperation.BuildUrl(esxManager, isIPSetting);
					if(targetEsx.IpAddress != null && targetEsx.IpAddress != System.Net.IPAddress.None && targetEsx.IpAddress != System.Net.IPAddress.Any)
					{
						esxManager.IpAddress = targetEsx.IpAddress;
					}
					CmdbUtility.UpdateManager(esxManager, true);

					// The fields now point at the stored entries so the public properties return
					// them.
					targetEsx = vmwareEsxMachine.VMServerManager.Model;
					targetMachine = vmwareEsxMachine.Model;
					Machine machine= DbUtil.FindById<Machine, ConfigurationManagement.Dao.Machine>(targetMachine.Identifier);
					VMwareOperation.Trace.Log("Current Machine ID   = "+machine.Identifier);
					VMwareOperation.Trace.Log("Current Machine Uuid = "+machine.Uuid);
					VMwareOperation.Trace.Log("Current Machine Type = "+machine.Type);
					// The flags are ORed into the record re-read by identifier, so existing type
					// bits stay; a type holding only UsageHost gains vmAvailable and keeps
					// UsageHost.
					machine.Type |= MachineType.vmAvailable;
					machine.Type |= MachineType.UsageHost;
					CmdbUtility.UpdateMachine(machine);
					targetMachine = machine;

				}
			}

			ProgressPercentage = 100;
			VMwareOperation.Trace.Log("Result Machine ID   = "+ targetMachine.Identifier);
			VMwareOperation.Trace.Log("Result Machine Uuid = "+ targetMachine.Uuid );
			VMwareOperation.Trace.Log("Result Machine Type = "+ targetMachine.Type );

			VMwareOperation.Trace.Log("ok");
		}

		/// <summary>
		/// Returns at once for a successful task. Otherwise it always throws an OperationException
		/// built from the fault's localized message and the target address. A null fault skips the
		/// removal step.
		/// </summary>
		private void HandleFault(Task task, string targetname)
		{
			if (task.State == TaskInfoState.success)
			{
				return;
			}

			/*
			 * AlreadyConnected and DuplicateName - not remove
			 * other - remove
			 */
			if (task.Fault.fault != null &&
				!(task.Fault.fault is AlreadyConnected) &&
				!(task.Fault.fault is DuplicateName))
			{
				RemoveHalfwayEsx(task);
			}

			string message = string.Format(Resource.AddVMServerFailed, task.Fault.localizedMessage, targetname);
			VMwareOperation.Trace.Log(message);

			throw new OperationException(message);
		}

		/// <summary>
		/// Finds the host again through targetEsx. Inside a cluster only the host is destroyed; a
		/// standalone host is removed by destroying its parent compute resource. Any failure,
		/// including the lookup, is only logged and notified, so HandleFault still throws its own
		/// exception.
		/// </summary>
		private void RemoveHalfwayEsx(Task task)
		{
			try
			{
				Connection conn = task.Conn;
				HostSystem host = FindHostSystem(conn, targetEsx);

				ComputeResource computeResource = host.GetParentComputeResource();
				if (computeResource.IsClusterComputeResource)
				{
					host.Destroy();
				}
				else
				{
					computeResource.Destroy();
				}
			}
			catch (Exception)
			{
				VMwareOperation.Trace.Log(Resource.CannotRemoveHalfway);
				NotifyMessage(Resource.CannotRemoveHalfway);
			}
		}

		/// <summary>
		/// An exception from FindHostSystem is treated as not found; only a host that is actually
		/// returned raises VMServerAlreadyExists.
		/// </summary>
		private void CheckAlreadyExist(Connection conn)
		{
			HostSystem host = null;

			try
			{
				host = FindHostSystem(conn, targetEsx);
			}
			catch (Exception)
			{
			}

			if (host != null)
			{
				throw new OperationException(Resource.VMServerAlreadyExists);
			}
		}

		/// <summary>
		/// Any failure in the cluster lookup is reported as DatacenterNotFound for the group's
		/// name. A non-success add task always ends in an exception from HandleFault, so the host
		/// is read only after success.
		/// </summary>
		private HostSystem AddToCluster(Connection conn, string ipAddrOrHost, string loginPass)
		{
		    ClusterComputeResource cluster = null;

			try
			{
				cluster = FindClusterComputeResource(conn, datacenter);
			}
			catch
			{
				string message = string.Format(Resource.DatacenterNotFound, datacenter.Name);
				VMwareOperation.Trace.Log(message);

				throw new OperationException(message);
			}

			// Taken from the direct host connection opened in WorkerImpl; an empty value is still
			// passed to AddHost after a notification.
			string sslThumbPrint = EsxConn.Thumbprint;

			if(string.IsNullOrEmpty(sslThumbPrint))
			{
				NotifyMessage(Resource.SslThumbprintNotFound, ipAddrOrHost);
			}
			else
			{
				VMwareOperation.Trace.Log("Thumbprint : " + sslThumbPrint);
			}
			Task task = cluster.AddHost(ipAddrOrHost, targetEsx.UserId, loginPass, sslThumbPrint);

			Task result = WaitForTask(task);

			if (result.State != TaskInfoState.success)
			{
				HandleFault(result, ipAddrOrHost);
			}

			HostSystem host = task.GetHostSystemResult();

			return host;
		}

		/// <summary>
		/// Same flow as AddToCluster, except that a datacenter missing by name raises
		/// DatacenterNotFound and the host is added as standalone into the datacenter's host
		/// folder.
		/// </summary>
		private HostSystem AddToDatacenter(Connection conn, string ipAddrOrHost, string loginPass)
		{
			Datacenter dc = VMware.Datacenter.FindByName(conn, datacenter.Name);
			if(dc == null)
			{
				string message = string.Format(Resource.DatacenterNotFound, datacenter.Name);
				VMwareOperation.Trace.Log(message);
				throw new OperationException(message);
			}

			// The host folder reference is refreshed from the datacenter and wrapped on the
			// managing-server connection for AddStandaloneHost.
			Folder hostFolder = new Folder(conn, dc.RefreshHostFolder());

			string sslThumbPrint = EsxConn.Thumbprint;

			if(string.IsNullOrEmpty(sslThumbPrint))
			{
				NotifyMessage(Resource.SslThumbprintNotFound, ipAddrOrHost);
			}
			else
			{
				VMwareOperation.Trace.Log("Thumbprint : " + sslThumbPrint);
			}
			Task task = hostFolder.AddStandaloneHost(ipAddrOrHost, targetEsx.UserId, loginPass, sslThumbPrint);

			Task result = WaitForTask(task);

			if (result.State != TaskInfoState.success)
			{
				HandleFault(result, ipAddrOrHost);
			}

			HostSystem host = task.GetHostSystemResult();

			return host;
		}

		/// <summary>
		/// Returns early when the refreshed network info has no proxy switch; otherwise
		/// HostRemoveDvsWatcher is waited on up to the RemoveDvsTimeout registry value.
		/// </summary>
		private void WaitForRemoveGardgeDvs(HostSystem host)
		{
			//
			// AddHost完了後、host.NetworkInfo.Switchの取得を試みると
			// 不定期に"The operation is not allowed in the current state"例外が発生する
			// OpaqueNetworkの数が多い場合に確認され、OpaqueNetwork追加には関係ないため無視することとした
			//
			DateTime start = DateTime.Now;
			// Any exception, including one from a failed wait in WaitFor, is caught below and only
			// reported, so the caller continues.
			try
			{
				HostNetworkInfo network = host.RefreshNetworkInfo();

				// Proxyswitch is empty.
				if (HostProxySwitchObject.IsNullOrEmpty(network))
				{
					return;
				}

				// The registry value is multiplied by 1000 before WaitFor; with the default of 300
				// the wait is 300000.
				int timeout = RegistryUtility.TryGetDword("RemoveDvsTimeout", 300) * 1000;
				WaitFor(new HostRemoveDvsWatcher(host), timeout);
			}
			catch (Exception e)
			{
				// ここで落としてしまうと追加された一部のオブジェクトが削除されない
				// そのため例外を握り潰す
				NotifyMessage(EventHistoryLevel.Exception, Resource.VMServerNetworkNotMatch);
				Logger.Out.Trace1(Resource.VMServerNetworkNotMatch);
				Logger.Out.Exception(e);
			}

			// 該当フェーズの進捗状況を通知する。
			ExtendTimeout(start);
		}
	}
}
