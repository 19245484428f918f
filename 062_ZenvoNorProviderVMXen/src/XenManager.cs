/*
 * Turns a Manager record into the provider's VM manager view: one datacenter for the pool and one
 * VM entry per guest VM. A session comes from the shared SessionManager, or a factory comes from
 * an ApiCache that is released afterwards even on failure. Both paths meet in the private factory
 * overload, which also sets fields on the passed Manager.
 */
using ZenvoNor.Model;
using XenAPI;
using ZenvoNor.Provider.VM.Xen;
using ZenvoNor;

namespace ZenvoNor.Provider.VM.Xen
{
    public class XenManager : VMManagerStructure
    {
        private XenManager(Manager manager)
            : base(manager)
        {
        }

        internal static XenManager Convert(Manager manager, object cancelLock)
        {
            Logger.TraceAll.Log("start");

            // Gets XenServer's session.
            Session session = SessionManager.Instance.GetSession(manager, cancelLock);
            // The session was obtained with cancelLock passed to SessionManager; the factory is
            // then built from it.
            XenApiFactory factory = XenApiFactory.GetInstance(session);

            return XenManager.Convert(manager, factory);
        }

        internal static XenManager Convert(Manager manager, ApiCache cache)
        {
            Logger.TraceAll.Log("start");

            try
            {
                XenApiFactory factory = XenApiFactory.GetInstance(cache);
                return XenManager.Convert(manager, factory);
            }
            finally
            {
                XenApiFactory.Releace(cache);
            }
        }

        private static XenManager Convert(Manager manager, XenApiFactory factory)
        {
            // Product name and a Manageable connection status are set on the given manager before
            // it is wrapped.
            manager.ProductName = Converter.MANAGER_PRODUCT_NAME;
            manager.ConnectionStatus = ConnectionStatus.Manageable;

            XenManager manage = new XenManager(manager);

            manage.DatacenterCollection.Add(XenDatacenter.Convert(factory));

            // VMServerManager
            foreach (XenAPI.VM vm in factory.VM.GetApiListOnlyVM())
            {
                // Null entries and the control domain are skipped, so only guest VMs are added.
                if (vm != null && !vm.is_control_domain)
                {
                    manage.VMCollection.Add(XenVMMachine.Convert(factory, vm));
                }
            }

            Logger.Debug.Log("Hostname [" + manage.Model.HostName + "]\n");
            Logger.Debug.Log("IpAddress [" + manage.Model.IpAddress + "]\n");
            Logger.Debug.Log("Version [" + manage.Model.Version + "]\n");

            return manage;
        }
    }
}
