/*
 * Powers a machine on after checking the manager connection and host state, logging tools, power,
 * heartbeat, guest state and IP first. When it is already on, only POWER_ON is written and the OS
 * status is left as it was. Otherwise an extra-config value is set, waiting on its task when one
 * comes back, then the power-on task is awaited and checked for use by another host before
 * POWER_ON with NORMAL OS status is stored.
 */
namespace ZenvoNor.Provider.VM.VMware
{
	public class PowerOn : PowerOperation, IPowerOn
	{
		public PowerOn( Model.Manager manager, Model.Machine machine ) : base( manager, machine, VMwareOperation.GetTimeout( "PowerOn", 320 ) )
		{
		}

		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log( "called : " + this.Machine.Name );

			CheckManagerConnectionStatus();

			Connection conn = GetConnection( this.Manager );
			VirtualMachine vm = FindVirtualMachine( conn, this.Machine );

			vm.RefreshAll();
			VMwareOperation.Trace.Log( string.Format( "Tools = [{0}] Power = [{1}] HeartBeat = [{2}] State = [{3}]", vm.ToolsStatus, vm.PowerState, vm.HeartbeatStatus, vm.GuestState ) );
			VMwareOperation.Trace.Log( "IpAddress = " + vm.IPAddress );

			CheckAssociatedEsxState( vm );

			if( vm.PowerState != VimApi.VirtualMachinePowerState.poweredOn )
			{
				CheckNoActiveTask( vm );

				Task task = vm.SetExtraConfig( "uuid.action", "keep" );
				if( task != null )
					this.WaitFor( task );

				Task powerOnTask = this.WaitForTask( vm.PowerOn() );
				CheckIsVmUsedByAnotherEsx( powerOnTask );

				UpdateCmdbMachineStatus( PowerStatus.POWER_ON, OperatingSystemStatus.NORMAL );
			}
			else
			{
				UpdateCmdbMachineStatus( PowerStatus.POWER_ON );
			}

			this.ProgressPercentage = 100;

			VMwareOperation.Trace.Log( "ok : " + this.Machine.Name );
		}
	}
}
