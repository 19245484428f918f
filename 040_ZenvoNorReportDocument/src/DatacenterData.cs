using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ReportDocument
{
    /// <summary>
    /// The datacenter (virtual physical group) of a virtual machine server, with the manager that
    /// serves it.
    /// </summary>
    internal class DatacenterData
    {
        public Model.PhysicalGroup Model { get; private set; }

        public Model.Manager Manager { get; private set; }

        public static DatacenterData New(Model.PhysicalGroup datacenter, Transaction session)
        {
            var dc = new DatacenterData { Model = datacenter };
            // The first manager of the datacenter serves it.
            foreach (var manager in session.GetDao<Dao.Manager>().Enumerate(datacenter))
            {
                dc.Manager = manager;
                break;
            }
            return dc;
        }
    }
}
