/*
 * Persists bandwidth shaping policy structures through Cmdb. The base class holds the common
 * create, delete, update and read steps. Two subclasses differ only in the upper model type,
 * linking each policy to either a DeviceVlan or a Parts by its identifier.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM
{
    /// <summary>
    /// 帯域制御ポリシのビルダの共通実装です。
    /// </summary>
    internal abstract class TrafficShapingPolicyBuilderBase<TUpperModel>
        : StructureBuilderBase<TrafficShapingPolicy, TrafficShapingPolicyStructure, TUpperModel>
        where TUpperModel : ModelBase, new()
    {
        #region StructureBuilderBase<> members

        protected sealed override void CreateEntity(TrafficShapingPolicy model)
        {
            Cmdb.Dao.TrafficShapingPolicy.Create(model);
        }

        protected sealed override void DeleteEntity(TrafficShapingPolicy model)
        {
            Cmdb.Dao.TrafficShapingPolicy.Delete(model);
        }

        protected sealed override bool UpdateEntity(TrafficShapingPolicy target, TrafficShapingPolicy update)
        {
            // The stored record is reloaded, and a missing one reports no update.
            TrafficShapingPolicy entity = Cmdb.Dao.TrafficShapingPolicy.Read(target.Identifier);
            if (entity == null)
            {
                return false;
            }


            bool updated = false;
            // Extended parameters are refreshed only when the stored ones still match target.
            if (IsSameExtendedParameters(entity, target))
            {
                updated = RefreshExtendedParameters(entity, update);
            }

            // Each bandwidth field follows one rule: overwrite when the stored value still equals
            // target's, the new value is zero or more, and it differs. Example: stored 100, target
            // 100 and update 200 give 200; an update of -1 keeps 100; stored 150 against target
            // 100 keeps 150.
            if (entity.AverageBandwidth == target.AverageBandwidth &&
                update.AverageBandwidth >= 0 && entity.AverageBandwidth != update.AverageBandwidth)
            {
                entity.AverageBandwidth = update.AverageBandwidth;
                updated = true;
            }
            if (entity.PeakBandwidth == target.PeakBandwidth &&
                update.PeakBandwidth >= 0 && entity.PeakBandwidth != update.PeakBandwidth)
            {
                entity.PeakBandwidth = update.PeakBandwidth;
                updated = true;
            }
            if (entity.BurstSize == target.BurstSize &&
                update.BurstSize >= 0 && entity.BurstSize != update.BurstSize)
            {
                entity.BurstSize = update.BurstSize;
                updated = true;
            }
            // One write covers all changed fields.
            if (updated)
            {
                Cmdb.Dao.TrafficShapingPolicy.Update(entity);
            }

            return updated;
        }

        protected sealed override bool ExistsEntity(TrafficShapingPolicy model)
        {
            return (Cmdb.Dao.TrafficShapingPolicy.Read(model.Identifier) != null);
        }

        public sealed override TrafficShapingPolicyStructure ReadStructure(TrafficShapingPolicy model)
        {
            if (model == null)
            {
                return null;
            }
            return new TrafficShapingPolicyStructure(model);
        }

        public sealed override bool IsSameForUpdate(TrafficShapingPolicyStructure s1, TrafficShapingPolicyStructure s2)
        {
            if (s1 == null)
            {
                throw new ArgumentNullException("s1");
            }
            if (s2 == null)
            {
                throw new ArgumentNullException("s2");
            }

            // Only the type is compared; the bandwidth values play no part in pairing.
            return (s1.Model.Type == s2.Model.Type);
        }

        #endregion
    }

    /// <summary>
    /// DeviceVlan の配下の帯域制御ポリシのビルダです。
    /// </summary>
    internal sealed class TrafficShapingPolicyBuilder : TrafficShapingPolicyBuilderBase<DeviceVlan>
    {
        #region TrafficShapingPolicyBuilderBase<> members

        protected sealed override void ConnectToUpper(TrafficShapingPolicyStructure target, DeviceVlan upper)
        {
            // TargetId holds the VLAN's identifier, and the change is saved immediately.
            target.Model.TargetId = upper.Identifier;
            Cmdb.Dao.TrafficShapingPolicy.Update(target.Model);
        }

        #endregion
    }

    /// <summary>
    /// Parts の配下の帯域制御ポリシのビルダです。
    /// </summary>
    internal sealed class PartsTrafficShapingPolicyBuilder : TrafficShapingPolicyBuilderBase<Parts>
    {
        #region TrafficShapingPolicyBuilderBase<> members

        protected sealed override void ConnectToUpper(TrafficShapingPolicyStructure target, Parts upper)
        {
            // Same field as in the VLAN builder, here holding the Parts identifier.
            target.Model.TargetId = upper.Identifier;
            Cmdb.Dao.TrafficShapingPolicy.Update(target.Model);
        }

        #endregion
    }
}
