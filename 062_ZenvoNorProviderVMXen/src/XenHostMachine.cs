/*
 * Builds the server-machine view of a XenServer host: the host's Machine model plus its VM server
 * manager, parts group and installed software. Overloads taking a session, an ApiCache or a
 * factory all end in the four-argument factory overload, with hostonly defaulting to false and the
 * existing machine to null. Overloads that take an ApiCache get a factory from it and release the
 * cache in a finally block, so it is freed even on failure. The hostonly flag decides whether the
 * host's VMs are fetched and handed to the manager conversion.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvoNor.Model;
using XenAPI;
using ZenvoNor.Provider.VM.Xen;

namespace ZenvoNor.Provider.VM.Xen
{
    public class XenHostMachine : VMServerMachineStructure
    {
        private XenHostMachine(Machine model)
            : base(model)
        {
        }

        internal static XenHostMachine Convert(XenAPI.Session session, Host host)
        {
            Logger.TraceAll.Log("start");

            XenApiFactory factory = XenApiFactory.GetInstance(session);

            return Convert(factory, host, false);
        }

        internal static XenHostMachine Convert(ApiCache cache, Host host)
        {
            Logger.TraceAll.Log("start");

            try
            {
                XenApiFactory factory = XenApiFactory.GetInstance(cache);
                return Convert(factory, host, false);
            }
            finally
            {
                XenApiFactory.Releace(cache);
            }

        }

        internal static XenHostMachine Convert(ApiCache cache, Host host, bool hostonly)
        {
            Logger.TraceAll.Log("start");

            try
            {
                XenApiFactory factory = XenApiFactory.GetInstance(cache);
                return Convert(factory, host, hostonly);
            }
            finally
            {
                XenApiFactory.Releace(cache);
            }
        }

        internal static XenHostMachine Convert(ApiCache cache, Host host, Machine VmsMachine, bool hostonly)
        {
            Logger.TraceAll.Log("start");

            try
            {
                XenApiFactory factory = XenApiFactory.GetInstance(cache);
                return Convert(factory, host, VmsMachine, hostonly);
            }
            finally
            {
                XenApiFactory.Releace(cache);
            }
        }

        internal static XenHostMachine Convert(XenApiFactory factory, Host host)
        {
            Logger.TraceAll.Log("start");
            return Convert(factory, host, false);
        }

        internal static XenHostMachine Convert(XenApiFactory factory, Host host, bool hostonly)
        {
            Logger.TraceAll.Log("start");
            return Convert(factory, host, null, hostonly);
        }

        internal static XenHostMachine Convert(XenApiFactory factory, Host host, Machine VmsMachine, bool hostonly)
        {

            XenHostMachine machine = null;
            //Model.Machine
            if (VmsMachine == null)
            {
                // With no existing model, a fresh Machine is built from the host, its metrics and
                // whether it is the pool master.
                machine = new XenHostMachine(Converter.ToMachine(host, factory.HostMetrics.GetApi(host), factory.Host.IsMaster(host)));
            }
            else
            {
                // An existing Machine is reused as the model; only name, power status and OS
                // status are copied from a freshly converted host Machine.
                machine = new XenHostMachine(VmsMachine);
                Machine hostMachine = Converter.ToMachine(host, factory.HostMetrics.GetApi(host), factory.Host.IsMaster(host));
                machine.Model.Name = hostMachine.Name;
                machine.Model.PowerStatus = hostMachine.PowerStatus;
                machine.Model.OperatingSystemStatus = hostMachine.OperatingSystemStatus;
                // The server type flags are OR-ed in, so any type flags the reused model already
                // had are kept.
                machine.Model.Type |= MachineType.VMServerMachine;
                machine.Model.Type |= MachineType.VMServer;
            }

            if (hostonly == false)
            {
                // The factory's VM list goes to the manager conversion; with hostonly set the list
                // is not fetched and the manager is converted without VMs.
                System.Collections.Generic.List<XenAPI.VM> VMs = factory.VM.GetApiListOnlyVM();

                //VMServerManager
                machine.VMServerManager = XenHostManager.Convert(factory, host, VMs);
            }
            else
            {
                //VMServerManager
                machine.VMServerManager = XenHostManager.Convert(factory, host);
            }


            // PartsGroup
            machine.PartsGroup = XenPartsGroup.Convert(factory, host);

            // InstalledSoftware
            machine.InstalledSoftware = XenInstaledSoftware.Convert(host);

            Logger.TraceAll.Log("Uuid [" + machine.Model.Uuid + "]\n");
            Logger.Debug.Log("Name [" + machine.Model.Name + "]\n");
            Logger.Debug.Log("PowerStatus [" + machine.Model.PowerStatus + "]\n");
            // Reads the host UUID from the model's extended parameters, which the conversion above
            // is expected to have filled.
            Logger.Debug.Log("XEN_EXTENDED_HOST_UUID [" + machine.Model.ExtendedParameters[Converter.EXTENDED_HOST_UUID] + "]\n");

            return machine;
        }
    }
}
