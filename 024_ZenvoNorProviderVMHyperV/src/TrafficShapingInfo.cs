/*
 * Plain holder for average bandwidth, peak bandwidth and burst size, each zero until set.
 */
namespace ZenvoNor.Provider.VM.HyperV
{
    internal class TrafficShapingInfo
    {
        internal long AverageBandwidth;
        internal long PeakBandwidth;
        internal long BurstSize;

        public TrafficShapingInfo()
        {
        }
    }	
}
