/*
 * Wraps the traffic shaping policy of a synthetic NIC. When the converter finds no policy, it
 * returns null instead of a wrapper, and HyperVNic checks for that before adding it.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.HyperV;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVTrafficShapingPolicy: TrafficShapingPolicyStructure
    {
        private HyperVTrafficShapingPolicy(TrafficShapingPolicy model)
            : base(model)
        { }
        internal static HyperVTrafficShapingPolicy Convert(SyntheticNIC nic)
        {
            TrafficShapingPolicy policy = Converter.ToTrafficShapingPolicy(nic);
            if (policy != null)
            {
                return new HyperVTrafficShapingPolicy(policy);
            }
            return null;
        }
    }
}
