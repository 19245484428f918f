/*
 * Wraps a XenServer pool as a datacenter model holding one server-machine entry per host. The
 * session and ApiCache overloads obtain a XenApiFactory and all paths end in the factory overload,
 * which does the conversion.
 */
using ZenvoNor.Model;
using XenAPI;
using ZenvoNor.Provider.VM.Xen;

namespace ZenvoNor.Provider.VM.Xen
{
    public class XenDatacenter : DatacenterStructure
    {
        private XenDatacenter(PhysicalGroup model)
            : base(model)
        {
        }

        internal static XenDatacenter Convert(XenAPI.Session session)
        {
            Logger.TraceAll.Log("start");

            XenApiFactory factory = XenApiFactory.GetInstance(session);

            return XenDatacenter.Convert(factory);
        }

        internal static XenDatacenter Convert(ApiCache cache)
        {
            Logger.TraceAll.Log("start");

            // The cache-bound factory is released in finally, so it is freed even when conversion
            // throws.
            try
            {
                XenApiFactory factory = XenApiFactory.GetInstance(cache);
                return XenDatacenter.Convert(factory);
            }
            finally
            {
                XenApiFactory.Releace(cache);
            }
        }

        internal static XenDatacenter Convert(XenApiFactory factory)
        {
            // The pool record becomes the datacenter's PhysicalGroup model.
            XenDatacenter datacenter = new XenDatacenter(Converter.ToPhysicalGroup(factory.Pool.GetApi()));

            // VMMachine
            factory.VM.GetApiListOnlyVM();

            // VMServerMachine
            foreach (Host host in factory.Host.GetApiList())
            {
                // Null hosts in the list are skipped; every other host is converted in full,
                // including its VMs.
                if (host != null)
                {
                    datacenter.VMServerMachineCollection.Add(XenHostMachine.Convert(factory, host));
                }
            }

            Logger.TraceAll.Log("Uuid [" + datacenter.Model.Uuid + "]\n");
            Logger.TraceAll.Log("Name [" + datacenter.Model.Name + "]\n");
            return datacenter;
        }
    }
}
