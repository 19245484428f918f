/*
 * Builds the traffic shaping policy to apply to a distributed switch port from a model setting,
 * and measures it against the port's current policy. ConvertForPort uses the band control mode to
 * choose one of three targets: enabled with bandwidth values, disabled, or inherited. It returns
 * null when the current policy already is that target. The other methods create a fresh policy
 * object for each target and fill only the fields that target needs.
 */
using ZenvoNor.Model;
using ZenvoNor;
namespace ZenvoNor.Provider.VM.VMware
{
    internal static class DVSTrafficShapingPolicyObject
    {
        internal static VimApi.DVSTrafficShapingPolicy ConvertForPort(VimApi.DVSTrafficShapingPolicy reference, TrafficShapingPolicy policy)
        {
            if (BandControlType.Check == policy.BandControl)
            {
                // Example: if the current policy is explicit and enabled with average 1000, peak
                // 2000 and burst 3000, asking for the same three values gives null. A peak of 2500
                // instead gives a new enabled policy, and so does an inherited current policy even
                // when its values are equal.
                if (!reference.inherited && reference.enabled.value && IsSame(reference, policy.AverageBandwidth, policy.PeakBandwidth, policy.BurstSize))
                {
                    return null;
                }
                else
                {
                    return ConvertEnableForPort(policy.AverageBandwidth, policy.PeakBandwidth, policy.BurstSize);
                }
            }
            else if (BandControlType.NotCheck == policy.BandControl)
            {
                if (!reference.inherited && !reference.enabled.value)
                {
                    return null;
                }
                else
                {
                    return CreateDisable();
                }

            }
            else
            {
                // Any band control value other than Check or NotCheck is handled as a request to
                // inherit.
                if (reference.inherited)
                {
                    return null;
                }
                else
                {
                    return CreateInherited();
                }
            }
        }

        /// <summary>
        /// Compares only the three bandwidth values; the inherited and enabled flags are tested by
        /// the caller before this runs.
        /// </summary>
        internal static bool IsSame(VimApi.DVSTrafficShapingPolicy reference, long average, long peak, long burst)
        {
            return reference.averageBandwidth.value == average
                && reference.peakBandwidth.value == peak
                && reference.burstSize.value == burst;
        }

        internal static VimApi.DVSTrafficShapingPolicy ConvertEnableForPort(long average, long peak, long burst)
        {
            VimApi.DVSTrafficShapingPolicy policy = new VimApi.DVSTrafficShapingPolicy();
            
            // Each value is set together with its valueSpecified flag, which marks the value as
            // present in the object.
            policy.enabled = new VimApi.BoolPolicy();
            policy.enabled.value = true;
            policy.enabled.valueSpecified = true;

            policy.averageBandwidth = new VimApi.LongPolicy();
            policy.averageBandwidth.value = average;
            policy.averageBandwidth.valueSpecified = true;

            policy.peakBandwidth = new VimApi.LongPolicy();
            policy.peakBandwidth.value = peak;
            policy.peakBandwidth.valueSpecified = true;

            policy.burstSize = new VimApi.LongPolicy();
            policy.burstSize.value = burst;
            policy.burstSize.valueSpecified = true;

            return policy;
        }

        internal static VimApi.DVSTrafficShapingPolicy CreateDisable()
        {
            // Only enabled is filled in, so the bandwidth fields stay null.
            VimApi.DVSTrafficShapingPolicy disable = new VimApi.DVSTrafficShapingPolicy();
            disable.enabled = new VimApi.BoolPolicy();
            disable.enabled.value = false;
            disable.enabled.valueSpecified = true;

            return disable;
        }

        internal static VimApi.DVSTrafficShapingPolicy CreateInherited()
        {
            VimApi.DVSTrafficShapingPolicy inherited = new VimApi.DVSTrafficShapingPolicy();
            // Only the inherited flag is set; enabled and the bandwidth fields stay null.
            inherited.inherited = true;
            return inherited;
        }
    }
}
