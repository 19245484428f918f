/*
 * Base for portgroup specs. It holds the target portgroup model and range checks for the
 * traffic-shaping values. Each check divides the input, compares it against a limit that can be
 * read from the registry, and throws OperationException with the allowed range.
 */
using VimApi;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using System.Web;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// 仮想スイッチのポートグループの構成仕様。
	/// </summary>
	internal abstract class VirtualPortgroupConfigSpec : NetworkDeviceConfigSpec
	{
		/// <summary>
		/// 作成対象のポートグループモデル。 
		/// </summary>
		protected DeviceVlan targetModel;

		internal VirtualPortgroupConfigSpec(NetworkProfile profile)
			: base(profile)
		{
		}

		/// <summary>
		/// 平均バンド幅を 1000 単位に変換して範囲チェックします。<br/>
		/// </summary>
		/// <param name="averageBandwidth"></param>
		protected void CheckAverageBandwidth(long averageBandwidth)
		{
			// Example: 999 becomes 0 and is rejected, while 1000 becomes 1 and passes.
			long localAverageBandwidth = averageBandwidth / 1000;
			long min = 0;
			// The 1000L factor makes the product long, so the default 9000 gives 9×10^15 without
			// int overflow.
			long max = RegistryUtility.TryGetDword("AverageBandwidthPbps", 9000) * 1000L * 1000 * 1000 * 1000;
			if (localAverageBandwidth <= min || max < localAverageBandwidth)
			{
				throw new OperationException(string.Format(Resource.RangeIsNotMatch, Resource.AverageBandwidth, (min + 1), max));
			}
		}

		/// <summary>
		/// ピーク帯域幅を 1000 単位に変換して範囲チェックします。<br/>
		/// </summary>
		/// <param name="peakBandwidth"></param>
		protected void CheckPeakBandwidth(long peakBandwidth)
		{
			long localPeakBandwidth = peakBandwidth / 1000;
			long min = 0;
			long max = RegistryUtility.TryGetDword("PeakBandwidthPbps", 9000) * 1000L * 1000 * 1000 * 1000;
			if (localPeakBandwidth <= min || max < localPeakBandwidth)
			{
				throw new OperationException(string.Format(Resource.RangeIsNotMatch, Resource.PeakBandwidth, (min + 1), max));
			}
		}

		/// <summary>
		/// バースト限界バイト数を 1024 単位に変換して範囲チェックします。<br/>
		/// </summary>
		/// <param name="burstSize"></param>
		protected void CheckBurstSize(long burstSize)
		{
			// Here the upper bound is exclusive, unlike the bandwidth checks, and the message
			// shows max - 1. For example, 1023 becomes 0 and is rejected.
			long localBurstSize = burstSize / 1024;
			long min = 0;
			// Default 8192 × 1024^4, computed in long because of 1024L.
			long max = RegistryUtility.TryGetDword("BurstSizePB", 8192) * 1024L * 1024 * 1024 * 1024;
			if (localBurstSize <= min || max <= localBurstSize)
			{
				throw new OperationException(string.Format(Resource.RangeIsNotMatch, Resource.BurstSize, (min + 1), (max - 1)));
			}
		}
	}
}
