/*
 * Builds VNC console connection details for a running VM. WorkerImpl opens a session, resolves the
 * VM through PreCheck, and rejects any power state other than Running. It then reads the VM's
 * remote framebuffer URI and the host manager of the VM, and CreateConsoleInfo turns both into a
 * ConsoleInfo.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.Xen
{
	public class GetConsoleInfo : XenVMConsoleOperation, IGetConsoleInfo
	{
		public ConsoleInfo ConsoleInfo { get; private set; }
		public ConsoleInfo[] CandidateConsoleInfo { get; private set; }

		/// <summary>
		/// GetConsoleInfoを初期化する
		/// </summary>
		public GetConsoleInfo(Manager manager, Machine machine)
			: base(manager, machine, XenOperation.GetTimeout("GetConsoleInfo", 60) * 1000)
		{
		}

		protected override void WorkerImpl()
		{
			XenOperation.Debug.Log( "start." );

			ProgressPercentage = 0;

			GetSession();
			GetFactory();

			ProgressPercentage = 10;

			XenAPI.VM vm = PreCheck();

			ProgressPercentage = 20;

			// Halted, paused and suspended VMs all fail here with InvalidStateException.
			if( vm.power_state != XenAPI.vm_power_state.Running )
			{
				Logger.Debug.Log( string.Format( "Power Status : {0}", vm.power_state ) );
				string message = string.Format( Resources.XEN_VM_NOT_ON, Machine.Name );
				throw new InvalidStateException( message );
			}

			ProgressPercentage = 60;

			Uri rfbLocation = GetVmRfbLocation( vm );

			// The host manager supplies only the product name and version shown in the console
			// details.
			Manager hostmanager = DaoUtility.GetXenHostManagerByVM( Machine );

			ConsoleInfo = CreateConsoleInfo( hostmanager, rfbLocation );

			ProgressPercentage = 100;

			XenOperation.Debug.Log( "end." );
		}

		ConsoleInfo CreateConsoleInfo( Manager hostmanager, Uri rfbLocation )
		{
			ConsoleInfo consoleInfo = new ConsoleInfo();

			consoleInfo.Type = ConsoleType.VNC;
			// The URI scheme picks the console type: https gives VNCSSL, anything else stays VNC.
			if (rfbLocation.Scheme == "https")
			{
				consoleInfo.Type = ConsoleType.VNCSSL;
			}
			consoleInfo.HostName = rfbLocation.Host;
			consoleInfo.PortNo = rfbLocation.Port;
			// Path and query of the framebuffer URI become the connection target; host and port
			// come from the same URI.
			consoleInfo.Target = rfbLocation.PathAndQuery;
			consoleInfo.TargetId = null;
			consoleInfo.Account = Manager.UserId;
			// The manager's password is copied as stored, without the Encoding.Decode step used
			// before the pool join in AddVMServer.
			consoleInfo.Password = Manager.Password;
			consoleInfo.Version = string.Format( "{0} {1}", hostmanager.ProductName, hostmanager.Version );
			consoleInfo.IsGui = true;

			XenOperation.Trace.Log( string.Format( "Type    : {0}", consoleInfo.Type ) );
			XenOperation.Trace.Log( string.Format( "Connect : {0}:{1}", consoleInfo.HostName, consoleInfo.PortNo ) );
			XenOperation.Trace.Log( string.Format( "Target  : {0}", consoleInfo.Target ) );
			XenOperation.Trace.Log( string.Format( "User    : {0}", consoleInfo.Account ) );
			XenOperation.Trace.Log( string.Format( "Version : {0}", consoleInfo.Version ) );

			return consoleInfo;
		}
	}
}
