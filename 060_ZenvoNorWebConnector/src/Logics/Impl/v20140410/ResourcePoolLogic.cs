/*
 * After the base properties are set, adds host systems, datastores, LUNs and port groups to a
 * resource pool response. This happens only when the pool is the root resource pool and the
 * response is this version's ResourcePoolCompound. Other pools and other response types keep only
 * what the base sets.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Logics.Impl.v20121020;
using ZenvoNor.WebConnector.Logics.Impl.v20130406;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using PortGroupDetail2 = ZenvoNor.WebConnector.Models.Common.v20140410.PortGroupDetail2;
using ResourcePoolCompound = ZenvoNor.WebConnector.Models.Responses.v20140410.ResourcePoolCompound;
using v20140410 = ZenvoNor.WebConnector.Models.Responses.v20140410;

namespace ZenvoNor.WebConnector.Logics.Impl.v20140410
{
    internal class ResourcePoolLogic : v20121020.ResourcePoolLogic
    {
        internal override void SetProperties(Models.Responses.v20110902.ResourcePoolCompound r, Model.ResourcePoolCompound pool, IEnumerable<Model.ResourcePoolCompound> subs, bool includeResourcePool)
        {
            // The base sets its properties first, so the extra lists below are added on top of
            // them.
            base.SetProperties(r, pool, subs, includeResourcePool);
            // An "as" cast is used, so a response of another type becomes null and is skipped
            // instead of throwing.
            var compound = r as ResourcePoolCompound;
            // All four lists are enumerated for the same root pool.
            if (pool.IsRootResourcePool() && compound != null)
            {
                var datastoreLogic = LogicFactory.Get<IDatastoreLogic>();
                var networkLogic = LogicFactory.Get<INetworkLogic>();
                var vmsLogic = LogicFactory.Get<IVmsLogic>();
                compound.HostSystems = vmsLogic.EnumerateHostSystemSimples(pool);
                compound.Datastores = datastoreLogic.EnumerateDatastores(pool);
                compound.LUNs = datastoreLogic.EnumerateLUNs(pool);
                compound.PortGroups = networkLogic.EnumeratePortGroups2(pool);
            }
        }
    }
}
