/*
 * Converts VMware traffic shaping settings into TrafficShapingPolicyStructure models, from
 * standard-switch HostNetworkPolicy objects or from distributed port DVPortSetting objects.
 * Standard-switch policies become one model that covers both directions. Distributed port settings
 * give up to one ingress and one egress model, each built from its own direction's policy.
 * Inherited distributed policies are dropped, and disabled ones become models with only a type
 * when disableModel is set.
 */
using ZenvoNor.Model;
using VimApi;
using ZenvoNor;
using System.Collections.Generic;
using System;
using System.Linq;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// ネットワークアダプタのトラフィックシェーピングポリシー情報
    /// </summary>
    public class VMwareTrafficShapingPolicy : TrafficShapingPolicyStructure
    {
        #region コンストラクタ

        private VMwareTrafficShapingPolicy(
            HostNetworkTrafficShapingPolicy policy)
        {
            // A standard-switch policy has no direction, so one model carries both flags, and its
            // values are copied without null checks.
            Model.Type = TrafficShapingType.IngressTraffic | TrafficShapingType.EgressTraffic;
            Model.AverageBandwidth = policy.averageBandwidth;
            Model.PeakBandwidth = policy.peakBandwidth;
            Model.BurstSize = policy.burstSize;
        }

        private VMwareTrafficShapingPolicy(
            DVSTrafficShapingPolicy policy, TrafficShapingType type)
        {
            // The distributed-switch values are wrapped and may be absent; each null value leaves
            // the model's existing value untouched.
            Model.Type = type;
            if (policy.averageBandwidth != null)
            {
                Model.AverageBandwidth = policy.averageBandwidth.value;
            }
            if (policy.peakBandwidth != null)
            {
                Model.PeakBandwidth = policy.peakBandwidth.value;
            }
            if (policy.burstSize != null)
            {
                Model.BurstSize = policy.burstSize.value;
            }
        }

        #endregion

        #region 内部向けメソッド


        private static VMwareTrafficShapingPolicy Convert(
            HostNetworkPolicy policy)
        {
            // Returns null when IsEnableTrafficShaping rejects the policy.
            if (!HostPortGroupObject.IsEnableTrafficShaping(policy))
            {
                return null;
            }
            else
            {
                return new VMwareTrafficShapingPolicy(policy.shapingPolicy);
            }
        }

        internal static VMwareTrafficShapingPolicy[] Convert(
            HostNetworkPolicy switchPolicy, HostNetworkPolicy groupPolicy)
        {
            List<VMwareTrafficShapingPolicy> list =
                new List<VMwareTrafficShapingPolicy>();

            if (!HostPortGroupObject.HasTrafficShaping(groupPolicy))
            {
                if (!HostPortGroupObject.HasTrafficShaping(switchPolicy))
                {
                    return list.ToArray();
                }

                return Convert(null, switchPolicy);
            }

            // When the port group has shaping, only the group policy is converted, and the switch
            // policy is not read.
            VMwareTrafficShapingPolicy policy = Convert(groupPolicy);
            if (policy != null)
            {
                list.Add(policy);
            }

            return list.ToArray();
        }

        private static VMwareTrafficShapingPolicy Convert(
         DVSTrafficShapingPolicy policy, bool disableModel, TrafficShapingType type)
        {
            // An inherited policy yields nothing, even when disableModel is set.
            if (policy != null && policy.inherited)
            {
                return null;
            }

            if (policy == null || policy.enabled == null || !policy.enabled.value)
            {
                if (disableModel)
                {
                    // The new policy has every value null, so the resulting model gets only its
                    // direction type.
                    DVSTrafficShapingPolicy disablePolicy =
                        new DVSTrafficShapingPolicy();
                    return new VMwareTrafficShapingPolicy(disablePolicy, type);
                }
                return null;
            }
            else
            {
                return new VMwareTrafficShapingPolicy(policy, type);
            }
        }

        internal static VMwareTrafficShapingPolicy[] Convert(
            DVPortSetting setting, bool disableModel)
        {
            List<VMwareTrafficShapingPolicy> list =
                new List<VMwareTrafficShapingPolicy>();

            // A null setting gives an empty array, not null.
            if (setting == null)
            {
                return list.ToArray();
            }

            // The array holds 0 to 2 entries, ingress before egress; for example, an enabled
            // ingress policy with an inherited egress policy yields one ingress entry.
            VMwareTrafficShapingPolicy inPolicy = Convert(
                setting.inShapingPolicy, disableModel, TrafficShapingType.IngressTraffic);
            if (inPolicy != null)
            {
                list.Add(inPolicy);
            }

            VMwareTrafficShapingPolicy outPolicy = Convert(
                setting.outShapingPolicy, disableModel, TrafficShapingType.EgressTraffic);
            if (outPolicy != null)
            {
                list.Add(outPolicy);
            }

            return list.ToArray();
        }
        #endregion
    }
}
