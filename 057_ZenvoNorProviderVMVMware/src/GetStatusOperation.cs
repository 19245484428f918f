/*
 * Reads the state of one machine, either a virtual machine or a VM server host, and hands it to
 * the subclass ConvertStatus overloads. WorkerImpl connects through the manager, picks the VM or
 * host path by the machine's kind, then refreshes the found object and converts it. If connecting
 * fails with ConnectionException and the manager is not of type VMServer, SetUnknownStatus is
 * called and the run ends at 100 percent instead of failing. For a VMServer manager the exception
 * is rethrown.
 */
using System;

namespace ZenvoNor.Provider.VM.VMware
{
    public abstract class GetStatusOperation : EntityOperation
    {
        protected Model.Machine machine;

        protected abstract void ConvertStatus( VirtualMachine vm );
        protected abstract void ConvertStatus( HostSystem host );
        protected abstract void SetUnknownStatus();

        public Model.Machine Machine
        {
            get { return machine; }
        }

        /// <summary>
        /// 60 is passed to the base constructor as the timeout, fixed for every status read.
        /// </summary>
        public GetStatusOperation( Model.Manager manager, Model.Machine machine )
            : base( manager, 60 )
        {
            this.machine = machine;
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log( "called : " + machine.Name );

            Connection connection = null;
            try
            {
                connection = GetConnection( this.Manager );
            }
            catch ( ConnectionException e )
            {
                if ( Manager.Type == ZenvoNor.ManagerType.VMServer )
                {
                    throw;
                }
                VMwareOperation.Trace.Log( e.Message );
                SetUnknownStatus();
                ProgressPercentage = 100;
                VMwareOperation.Trace.Log( "ok : " + machine.Name );
                return;
            }

            ProgressPercentage = 5;
            if ( IsVMwareVirtualMachine( machine ) )
            {
                WorkerImplForVM( connection );
            }
            else if ( IsVMwareVMServer( machine ) )
            {
                WorkerImplForESX( connection );
            }
            else
            {
                // A machine that is neither a VMware virtual machine nor a VMware VM server is
                // rejected with an ArgumentException, after the connection has already been made.
                throw new ArgumentException( Resource.InternalError );
            }
            
            ProgressPercentage = 100;

            VMwareOperation.Trace.Log( "ok : " + machine.Name );

        }

        private void WorkerImplForVM( Connection connection )
        {
            VirtualMachine vm = this.FindVirtualMachine( connection, machine );

            vm.RefreshAll();

            this.ProgressPercentage = 10;

            this.ConvertStatus( vm );
        }

        private void WorkerImplForESX( Connection connection )
        {
            HostSystem host = this.FindHostSystem( connection, machine );

            host.RefreshAll();

            this.ProgressPercentage = 10;

            this.ConvertStatus( host );

        }
    }
}
