/*
 * Powers a machine off after checking the manager connection and the state of its host. Power-off
 * is issued only when the machine is not already off, after confirming it has no active task, then
 * waiting for the expected state and a post-shutdown delay. The CMDB gets SWITCH_OFF with NORMAL
 * OS status in both cases.
 */
namespace ZenvoNor.Provider.VM.VMware
{
	public class PowerOff : PowerOperation, IPowerOff
	{
		public PowerOff( Model.Manager manager, Model.Machine machine ) : base( manager, machine, VMwareOperation.GetTimeout( "PowerOff", 260 ) )
		{
		}

		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log( "called : " + this.Machine.Name );

			CheckManagerConnectionStatus();

			Connection conn = GetConnection( this.Manager );
			VirtualMachine vm = FindVirtualMachine( conn, this.Machine );

			vm.RefreshAll();

			CheckAssociatedEsxState( vm );

			if( vm.PowerState != VimApi.VirtualMachinePowerState.poweredOff )
			{
				CheckNoActiveTask( vm );

				this.WaitFor( vm.PowerOff(), ExpectedPowerOff );
				WaitForTimeAfterShutdown();
			}

			UpdateCmdbMachineStatus( PowerStatus.SWITCH_OFF, OperatingSystemStatus.NORMAL );

			this.ProgressPercentage = 100;

			VMwareOperation.Trace.Log( "ok : " + this.Machine.Name );
		}
	}
}
