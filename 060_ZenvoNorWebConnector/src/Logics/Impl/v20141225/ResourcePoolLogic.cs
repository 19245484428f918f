/*
 * After the base properties are set, adds a vCPU allocation to a resource pool response. This
 * happens only for the root pool when it has a ResourcePoolSetting. The allocation type is the
 * setting's Type cast to WebVcpuAllocationType and turned into its name, and the value is copied
 * unchanged. The vCPU is assigned to whichever of the two response types r is; if it is neither,
 * the vCPU is discarded.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Common.v20141225;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using vCPU = ZenvoNor.WebConnector.Models.Common.v20141225.vCPU;

namespace ZenvoNor.WebConnector.Logics.Impl.v20141225
{
    internal class ResourcePoolLogic : v20140410.ResourcePoolLogic
    {
        internal override void SetProperties(Models.Responses.v20110902.ResourcePoolCompound r, Model.ResourcePoolCompound pool, IEnumerable<Model.ResourcePoolCompound> subs, bool includeResourcePool)
        {
            base.SetProperties(r, pool, subs, includeResourcePool);
            // A non-root pool, or a root pool with no setting, gets no vCPU.
            if (pool.IsRootResourcePool() && pool.ResourcePoolSetting != null)
            {
                // If Type matches no defined WebVcpuAllocationType member, the enum's ToString
                // gives its number as digits, for example "7".
                var vCPU = new vCPU()
                           {
                               Type = ((Base.WebVcpuAllocationType)pool.ResourcePoolSetting.Type).ToString(),
                               Value = pool.ResourcePoolSetting.VcpuAllocationValue
                           };
                // The two type checks are separate, so a response that is both types gets the vCPU
                // on each.
                if (r is Models.Responses.v20141225.ResourcePoolCompound)
                {
                    ((Models.Responses.v20141225.ResourcePoolCompound) r).vCPU = vCPU;
                }
                if (r is Models.Responses.v20141225.ResourcePoolCompoundDetail)
                {
                    ((Models.Responses.v20141225.ResourcePoolCompoundDetail) r).vCPU = vCPU;
                }
            }
        }
    }
}
