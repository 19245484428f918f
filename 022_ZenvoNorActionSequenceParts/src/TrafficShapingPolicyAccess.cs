using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// Fills a network profile's traffic shaping policies from its own bandwidth settings
    /// (BandControl, AverageBandwidth, PeakBandwidth, BurstSize, TrafficShaping), the two forms the
    /// profile carries for the same setting. Written from the parts that call it: a change request
    /// with an empty policy list changes nothing, so each profile gets one policy per direction.
    /// </summary>
    public static class TrafficShapingPolicyAccess
    {
        /// <summary>Fills the policies of every network profile of a machine profile.</summary>
        public static void UpdateTrafficShapingPolicy(MachineProfile machineProfile)
        {
            if (machineProfile == null || machineProfile.NetworkProfiles == null)
            {
                return;
            }
            foreach (NetworkProfile profile in machineProfile.NetworkProfiles)
            {
                UpdateTrafficShapingPolicy(profile);
            }
        }

        /// <summary>
        /// Gives a network profile without policies an inbound and an outbound policy built from its
        /// bandwidth settings; a direction its TrafficShaping does not name gets no band control.
        /// Policies the profile already holds are kept.
        /// </summary>
        public static void UpdateTrafficShapingPolicy(NetworkProfile profile)
        {
            if (profile == null || profile.TrafficShapingPolicies.Count != 0)
            {
                return;
            }
            foreach (TrafficShapingType direction in new[] { TrafficShapingType.Inbound, TrafficShapingType.Outbound })
            {
                TrafficShapingPolicy policy = new TrafficShapingPolicy();
                policy.TargetId = profile.Identifier;
                policy.Type = direction;
                policy.BandControl = (profile.TrafficShaping & direction) == direction ? profile.BandControl : BandControlType.None;
                policy.AverageBandwidth = profile.AverageBandwidth;
                policy.PeakBandwidth = profile.PeakBandwidth;
                policy.BurstSize = profile.BurstSize;
                profile.TrafficShapingPolicies.Add(policy);
            }
        }
    }
}
