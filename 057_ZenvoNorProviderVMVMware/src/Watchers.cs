/*
 * Supplies the polling conditions for long VMware operations. Each watcher forwards its Check to
 * an IWatcherHelper, which returns true once its condition holds: task finished, power or
 * heartbeat or guest state reached, NICs seen by the guest, host reachable, switches removed,
 * machine settled, or connection possible. Sub-watchers on one Connection share a single
 * super-watcher, which gathers their managed objects into one ManagedObjectPack and calls
 * RefreshTouched once per pass. Most helper constructors touch the properties that their Check
 * later reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PvmLogWrapper;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	public class VMwareSuperWatcher : SuperWatcherBase<VMwareSubWatcher>
	{
		private Connection conn;

		public VMwareSuperWatcher( Model.Manager manager, Connection conn ) : base( manager )
		{
			this.conn = conn;
		}

		/// <summary>
		/// Expired sub-watchers are skipped, and objects from another connection stay out of the
		/// pack. A refresh exception is logged and swallowed, so one failed pass does not escape
		/// the collection.
		/// </summary>
		protected override void CollectInformation()
		{
			VMwareLogger.Trace5.Log( "called : " + DateTime.Now );

			ManagedObjectPack moPack = new ManagedObjectPack( conn );

			foreach( VMwareSubWatcher sub in this.SubWatchers )
			{
				if( sub .IsExpired ) continue;

				ManagedObject obj = sub .ManagedObject;

				if( obj != null && obj.Conn == this.conn )
					moPack.Add( obj );
				else
					VMwareLogger.Trace1.Log( "can't add to moPack : " + obj .Self );
			}

			try
			{
				moPack.RefreshTouched();
			}
			catch( Exception ex2 )
			{
				VMwareLogger.Trace1.Log( "moPack.Reflesh() error : " + ex2 );
			}
		}
	}

	public class VMwareSubWatcher : SubWatcherBase
	{
		/// <summary>
		/// Static map shared by all sub-watchers that holds one super-watcher per connection. It is
		/// read and changed only under a lock on itself.
		/// </summary>
		static private Dictionary<Connection, VMwareSuperWatcher> superWatchers = new Dictionary<Connection, VMwareSuperWatcher>();
		private VMwareSuperWatcher superWatcher;
		private ManagedObject managedObject;
		private VMwareOperation op;
		private IWatcherHelper helper;
		public override ISuperWatcher SuperWatcher { get { return this.superWatcher; } }
		internal ManagedObject ManagedObject { get { return this.managedObject; } }
		public VMwareSubWatcher( VMwareOperation op, ManagedObject mo, IWatcherHelper helper, Model.Manager manager, int timeout ) : base( manager, timeout )
		{
			this.op = op;
			this.managedObject = mo;
			this.helper = helper;

			// The lock makes pruning and get-or-create one step, so two sub-watchers built at once
			// on the same connection cannot add duplicate keys.
			lock( superWatchers )
			{
				SuperWatchersGC();

				this.superWatcher = GetSuperWatcher( manager, mo.Conn );
			}
		}

		private static void SuperWatchersGC()
		{
			// Expired keys are gathered first and removed afterwards, because removing from a
			// Dictionary while enumerating its Keys throws InvalidOperationException.
			List<Connection> removeConnections = new List<Connection>();

			foreach( Connection conn in superWatchers.Keys )
			{
				if( conn.IsExpired )
					removeConnections.Add( conn );
			}

			foreach( Connection removeConn in removeConnections )
			{
				superWatchers.Remove( removeConn );
			}
		}

		/// <summary>
		/// Get-or-create; the caller must hold the lock. The manager argument is used only when a
		/// new entry is made, so later sub-watchers on the same connection reuse the first
		/// super-watcher.
		/// </summary>
		private static VMwareSuperWatcher GetSuperWatcher( Model.Manager manager, Connection conn )
		{
			VMwareSuperWatcher ret;

			if( superWatchers.ContainsKey( conn ) )
				ret = superWatchers[ conn ];
			else
			{
				ret = new VMwareSuperWatcher( manager, conn );
				superWatchers.Add( conn, ret );
			}

			return ret;
		}

		protected override bool Check()
		{
			return helper.Check( this.op );
		}
	}

	/// <summary>
	/// Same delegation to a helper, but without joining a shared super-watcher.
	/// </summary>
	public class VMwareWatcher : WatcherBase
	{
		private VMwareOperation op;
		private IWatcherHelper helper;

		public VMwareWatcher( VMwareOperation op, IWatcherHelper helper, Model.Manager manager, int timeout ) : base( manager, timeout )
		{
			this.op = op;
			this.helper = helper;
		}

		protected override bool Check()
		{
			return helper.Check( this.op );
		}
	}

	#region [ IWatcherHelper : Tasks ]

	public class TaskStatusChange : IWatcherHelper
	{
		private Task task;
		private string threadId = "No Thread ID";

		public TaskStatusChange( Task task )
		{
			this.task = task;

			// Just as dummy .
			task.TouchState();
			task.TouchProgress();

			threadId = "parent thread = " + System.Threading.Thread.CurrentThread.ManagedThreadId;
			VMwareLogger.Trace1.Log( threadId );
		}

		#region IWatcherHelper メンバ

		/// <summary>
		/// Queued and running report false; success, error and any other state report true. True
		/// therefore means finished, not succeeded, and the caller must read the task result
		/// itself.
		/// </summary>
		public bool Check( VMwareOperation op )
		{
			VMwareLogger.Trace5.Log( string.Format( "task.State = {0} [{1}]", task.State, threadId ) );
			VMwareLogger.Trace5.Log( string.Format( "task.Progress = {0} [{1}]", task.Progress, threadId ) );

			// Sync the cache to latest value.
			Task.GetCachedTaskInfo( task.EventChainId.ToString() );

			switch( task.State )
			{
				case TaskInfoState.queued: return false;
				case TaskInfoState.running: return false;
				case TaskInfoState.success: return true;
				case TaskInfoState.error: return true;
			}

			return true;
		}

		#endregion
	}

	#endregion

	#region [ GuestOs operation ]

	internal class GuestOsCommandCompleteWatcher : IWatcherHelper
	{
		GuestOsCommand Command;
		private string threadId = "No Thread ID";

		internal GuestOsCommandCompleteWatcher( GuestOsCommand command )
		{
			Command = command;

			threadId = "parent thread = " + System.Threading.Thread.CurrentThread.ManagedThreadId;

			VMwareLogger.Trace1.Log( threadId + " : " + command.Vm.Name );
		}
		#region IWatcherHelper メンバ

		public bool Check( VMwareOperation op )
		{
			return Command.CheckForProcess();
		}

		#endregion
	}

	#endregion

	#region [ IWatcherHelper : VirtualMachines ]

	public class VirtualMachinePowerStateMatch : IWatcherHelper
	{
		private VirtualMachine vm;
		private VirtualMachinePowerState goal;
		private string threadId = "No Thread ID";

		public VirtualMachinePowerStateMatch( VirtualMachine vm, VirtualMachinePowerState goal )
		{
			this.vm = vm;
			this.goal = goal;

			vm.TouchPowerState();

			threadId = "parent thread = " + System.Threading.Thread.CurrentThread.ManagedThreadId;
			VMwareLogger.Trace1.Log( threadId + " : " + vm.Name );
		}

		#region IWatcherHelper メンバ

		public bool Check( VMwareOperation op )
		{
			VMwareLogger.Trace5.Log( string.Format( "powerState = {0} [{1}] : {2}", vm.PowerState, threadId, vm.Name ) );
			VMwareLogger.Trace5.Log( string.Format( "goal = {0} [{1}] : {2}", goal, threadId, vm.Name ) );

			return vm.PowerState == this.goal;
		}

		#endregion
	}

	public class VirtualMachineHeartbeatStatusMatch : IWatcherHelper
	{
		private VirtualMachine vm;
		private ManagedEntityStatus goal;

		private bool afterInstallTools;

		private string threadId = "No Thread ID";
		private DateTime deadline = DateTime.MinValue;

		/// <summary>
		/// The deadline is the current time plus the ConfirmToolsStatus timeout, 60 by default, so
		/// a helper built at t has a cut-off at t+60 s.
		/// </summary>
		public VirtualMachineHeartbeatStatusMatch( VirtualMachine vm, ManagedEntityStatus goal , bool afterInstallTools )
		{
			int confirmToolsStatus = VMwareOperation.GetTimeout( "ConfirmToolsStatus", 60 );
			deadline = DateTime.UtcNow.AddSeconds( confirmToolsStatus );

			this.vm = vm;
			this.goal = goal;
			this.afterInstallTools = afterInstallTools;

			vm.TouchHeartbeatStatus();
			vm.TouchToolsStatus();

			threadId = "parent thread = " + System.Threading.Thread.CurrentThread.ManagedThreadId;
			VMwareLogger.Trace1.Log( threadId + " : " + vm.Name );
		}

		#region IWatcherHelper メンバ

		public bool Check( VMwareOperation op )
		{
			VMwareLogger.Trace5.Log( string.Format( "HeartbeatStatus = {0} ToolsStatus = {1} [{2}] : {3}", vm.HeartbeatStatus, vm.ToolsStatus, threadId, vm.Name ) );
			VMwareLogger.Trace5.Log( string.Format( "goal = {0} [{1}] : {2}", goal, threadId, vm.Name ) );

			// While green is awaited on a machine without tools, outside the after-install case,
			// true is returned once the deadline has passed instead of waiting on for the
			// heartbeat.
			if ( !afterInstallTools && this.goal == ManagedEntityStatus.green && this.vm.ToolsStatus == VirtualMachineToolsStatus.toolsNotInstalled )
			{
				if( ( deadline - DateTime.UtcNow ).TotalSeconds < 0 )
				{
					VMwareLogger.Trace1.Log( string.Format( "HeartbeatStatus = {0} ToolsStatus = {1} [{2}] : {3}", vm.HeartbeatStatus, vm.ToolsStatus, threadId, vm.Name ) );
					return true;
				}
			}

			return vm.HeartbeatStatus == this.goal;
		}

		#endregion
	}

	public class VirtualMachineGuestStateMatch : IWatcherHelper
	{
		private VirtualMachine vm;
		private string goal;

		private string threadId = "No Thread ID";
		private DateTime deadline = DateTime.MinValue;
		public VirtualMachineGuestStateMatch( VirtualMachine vm, string goal )
		{
			int confirmToolsStatus = VMwareOperation.GetTimeout( "ConfirmToolsStatus", 60 );
			deadline = DateTime.UtcNow.AddSeconds( confirmToolsStatus );

			this.vm = vm;
			this.goal = goal;

			vm.TouchGuestState();
			vm.TouchHeartbeatStatus();
			vm.TouchToolsStatus();

			threadId = "parent thread = " + System.Threading.Thread.CurrentThread.ManagedThreadId;
			VMwareLogger.Trace1.Log( threadId + " : " + vm.Name );
		}

		#region IWatcherHelper メンバ

		public bool Check( VMwareOperation op )
		{
			VMwareLogger.Trace5.Log( string.Format( "gueststate = {0} heartbeat = {1} toolsstatus = {2} [{3}] : {4}", vm.GuestState, vm.HeartbeatStatus, vm.ToolsStatus, threadId, vm.Name ) );
			VMwareLogger.Trace5.Log( string.Format( "goal = {0} [{1}] : {2}", goal, threadId, vm.Name ) );

			// Same fallback for the running state: with tools not installed, true comes once the
			// deadline passes.
			if ( this.goal == GuestState.running && this.vm.ToolsStatus == VirtualMachineToolsStatus.toolsNotInstalled )
			{
				if( ( deadline - DateTime.UtcNow ).TotalSeconds < 0 )
				{
					VMwareLogger.Trace1.Log( string.Format( "gueststate = {0} heartbeat = {1} toolsstatus = {2} [{3}] : {4}", vm.GuestState, vm.HeartbeatStatus, vm.ToolsStatus, threadId, vm.Name ) );
					return true;
				}
			}

			if ( this.vm.GuestState == this.goal )
			{
				return true;
			}

			return false;
		}

		#endregion
	}

	public class GuestOsRecognizeDeivces : IWatcherHelper
	{
		private VirtualMachine vm;
		private VirtualDevice[] hardwares;

		private string threadId = "No Thread ID";

		public GuestOsRecognizeDeivces( VirtualMachine vm )
		{
			this.vm = vm;

			// The device list is captured once here, and each Check compares it against the NICs
			// the guest currently reports.
			this.hardwares = this.vm.RefreshDevice();

			this.threadId = "parent thread = " + System.Threading.Thread.CurrentThread.ManagedThreadId;
			VMwareLogger.Trace1.Log( threadId + " : " + vm.Name );
		}

		#region IWatcherHelper メンバ

		public bool Check( VMwareOperation op )
		{
			Logger.Out.Trace5( "vm = {0}", vm.Name );

			GuestNicInfo[] nicInfo = vm.RefreshNicInfo();
			// A card counts as unrecognized when no guest NIC has its MAC, compared without regard
			// to case. Example: cards with MACs A and B while the guest reports only "a" leaves B,
			// so Check returns false.
			VirtualEthernetCard[] unrecognizedNics = hardwares.OfType<VirtualEthernetCard>().Where( n => nicInfo.All( i => string.Equals( i.macAddress, n.macAddress, StringComparison.InvariantCultureIgnoreCase ).Not() ) ).ToArray();

			if( unrecognizedNics.Count() == 0 )
				return true;

			// Only the first unrecognized MAC is logged.
			Logger.Out.Trace1( "macAddress = {0} [{1}] : {2}", unrecognizedNics[ 0 ].macAddress, threadId, vm.Name );
			return false;
		}

		#endregion
	}

	// VMwareのOS起動完了はGuestOsOperationReady.Check()でTrueを戻すとします
	public class GuestOsOperationReady : IWatcherHelper
	{
		private readonly VirtualMachine vm;
		private readonly string threadId = "No Thread ID";

		public GuestOsOperationReady( VirtualMachine vm )
		{
			this.vm = vm;

			this.threadId = "parent thread = " + System.Threading.Thread.CurrentThread.ManagedThreadId;
			VMwareLogger.Trace1.Log( threadId + " : " + vm.Name );
		}

		#region IWatcherHelper メンバ

		public bool Check( VMwareOperation op )
		{
			bool result = vm.OperationsReady;

			Logger.Out.Trace1( "state = {0} [{1}] : {2}", result, threadId, vm.Name );
			return result;
		}

		#endregion
	}

	public class VirtualMachineFound : IWatcherHelper
	{
		private Connection conn;
		private string name;
		private VirtualMachine found;
		public VirtualMachine Found { get { return found; } }

		private string threadId = "No Thread ID";

		public VirtualMachineFound( Connection conn, string name )
		{
			this.conn = conn;
			this.name = name;
			this.found = null;

			threadId = "parent thread = " + System.Threading.Thread.CurrentThread.ManagedThreadId;
			VMwareLogger.Trace1.Log( threadId );
		}

		#region IWatcherHelper メンバ

		public bool Check( VMwareOperation op )
		{
			VMwareLogger.Trace5.Log( threadId );

			// The lookup repeats on each call until a machine is found, then the result is kept
			// and served through Found.
			if( this.found == null )
				this.found = VirtualMachine.FindByName( this.conn, this.name );

			// Progress goes up by 2 on every poll, found or not.
			op.IncrementProgress( 2 );
			
			return this.found != null;
		}

		#endregion
	}

	#endregion

	#region [ IWatcherHelper : HostSystems ]

	public class HostAliveWatcher : IWatcherHelper
	{
		private Uri url;
		private string threadId = "No Thread ID";

		public HostAliveWatcher( Uri url )
		{
			this.url = url;

			threadId = "parent thread = " + System.Threading.Thread.CurrentThread.ManagedThreadId;
			VMwareLogger.Trace1.Log( threadId );
		}

		#region IWatcherHelper メンバ

		public bool Check( VMwareOperation op )
		{
			VMwareLogger.Trace5.Log( threadId );

			// The host counts as online when IsAlive succeeds for its URL string; the result is
			// not cached.
			bool isOnline = HostSystem.IsAlive( url.ToString() );

			return isOnline;
		}

		#endregion
	}

	public class HostRemoveDvsWatcher : IWatcherHelper
	{
		private HostSystem host;
		private string threadId = "No Thread ID";

		public HostRemoveDvsWatcher( HostSystem host )
		{
			this.host = host;

			threadId = "parent thread = " + System.Threading.Thread.CurrentThread.ManagedThreadId;
			VMwareLogger.Trace1.Log( threadId );
		}

		#region IWatcherHelper メンバ

		public bool Check( VMwareOperation op )
		{
			VMwareLogger.Trace5.Log( threadId );

			HostNetworkInfo netInfo = host.RefreshNetworkInfo();

			// True once the refreshed network info holds no proxy switch, whether null or empty.
			return HostProxySwitchObject.IsNullOrEmpty( netInfo );
		}

		#endregion
	}

	#endregion

	public class VirtualMachineStableWatcher : IWatcherHelper
	{
		private VirtualMachine vm;
		private string threadId = "No Thread ID";

		public VirtualMachineStableWatcher( VirtualMachine vm )
		{
			this.vm = vm;
			this.threadId = "parent thread = " + System.Threading.Thread.CurrentThread.ManagedThreadId;
			this.vm.TouchToolsStatus();
			this.vm.TouchGuestState();
			this.vm.TouchHostName();
			this.vm.TouchToolsRunningStatus();
			VMwareLogger.Trace1.Log( threadId );
		}

		#region IWatcherHelper メンバ

		public bool Check( VMwareOperation op )
		{
			VMwareLogger.Trace5.Log( threadId );

			// A machine that is not powered on, or has no tools, is treated as settled at once.
			if( this.vm.PowerState != VirtualMachinePowerState.poweredOn )		// VM not working. so OK
				return true;

			if( this.vm.ToolsStatus == VirtualMachineToolsStatus.toolsNotInstalled) // no Vm tools. OK.
				return true;

			Logger.Out.Trace1( "Tools = {0} State={1} HostName={2} ToolsRunning={3}", this.vm.ToolsStatus, vm.GuestState, vm.HostName, vm.ToolsRunningStatus );

			// Otherwise it needs the running guest state, a non-empty host name and tools not
			// executing scripts, with that last status compared as a string.
			return GuestState.running == vm.GuestState &&
				!string.IsNullOrEmpty( vm.HostName ) &&
				vm.ToolsRunningStatus != VirtualMachineToolsRunningStatusType.guestToolsExecutingScripts.ToString();
		}

		#endregion
	}

	public class ConnectionWatcher : IWatcherHelper
	{
		private Model.Manager manager;
		private string threadId = "No Thread ID";

		public ConnectionWatcher( Model.Manager manager )
		{
			this.manager = manager;

			this.threadId = "parent thread = " + System.Threading.Thread.CurrentThread.ManagedThreadId;
			VMwareLogger.Trace1.Log( threadId );
		}

		#region IWatcherHelper メンバ

		public bool Check( VMwareOperation op )
		{
			VMwareLogger.Trace5.Log( threadId );

			// Success means an unmanaged connection could be opened and closed again; any
			// exception counts as not yet available and returns false.
			try
			{
				Connection conn = DbUtil.GetConnection( this.manager, new DbUtil.GetConnectionMethod( Connection.GetUnmanagedConnection ), false );
				conn.Disconnect();
			}
			catch( Exception )
			{
				return false;
			}

			return true;
		}

		#endregion
	}
}
