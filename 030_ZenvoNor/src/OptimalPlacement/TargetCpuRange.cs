/*
 * Holds the CPU-usage target range for a resource group. Min and Max come from the group's
 * DesiredLoadLB and DesiredLoadUB parameters (defaults 10 and 50), and each is checked to lie
 * between 0 and 100. From them it derives the integer midpoint and a capacity-full value, which is
 * Max scaled by a registry percentage (default 80). The Default instance uses only the built-in
 * defaults and the registry. Every value is fixed when the object is constructed.
 */
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// OptimalPlacement の最適化目標値を示すクラス
    /// </summary>
    public class TargetCpuRange
    {
        /// <summary>
        /// グローバルなCpu使用率の閾値の設定
        /// </summary>
        public static TargetCpuRange Default
        {
            get { return defaultRange; }
        }

        /// <summary>
        /// 対象リソースグループのCpu使用率がこれ以下ならリソースが余っていると判定する基準のCpu使用率を返す
        /// </summary>
        public int Min
        {
            get { return min; }
        }

        /// <summary>
        /// 対象リソースグループのCpu使用率がこれ以上ならリソースが足りていないと判定する基準のCpu使用率を返す
        /// </summary>
        public int Max
        {
            get { return max; }
        }

        /// <summary>
        /// Min と Max の中間のCpu使用率を返す
        /// </summary>
        public int Middle
        {
            get { return middle; }
        }

        /// <summary>
        /// Max に容量満杯とみなす割合を掛けたCpu使用率を返す
        /// </summary>
        public int CapacityFull
        {
            get { return capacityFull; }
        }


        // TargetCpuRangeオブジェクトの設定に使うキーと, 初期値
        private const string keyTargetCpuRangeMin = "DesiredLoadLB";
        private const string keyTargetCpuRangeMax = "DesiredLoadUB";
        private const int defaultTargetCpuRangeMin = 10;
        private const int defaultTargetCpuRangeMax = 50;

        // CapacityFullの設定に使うレジストリキーと, 初期値
        private const string registryKeyCapacityFullPercentage = "StartupCapacityFullPercentage";
        private const int defaultCapacityFullPercentage = 80;

        /// <summary>
        /// Built once when the type is initialized, so the registry percentage is read at that
        /// point and later registry changes do not affect Default.
        /// </summary>
        private static TargetCpuRange defaultRange = new TargetCpuRange();

        private int min;
        private int max;
        private int middle;
        private int capacityFull;


        private TargetCpuRange()
        {
            min = defaultTargetCpuRangeMin;
            max = defaultTargetCpuRangeMax;

            // Integer division rounds down: (10 + 50) / 2 = 30, and (10 + 51) / 2 = 30 as well.
            middle = (min + max) / 2;
            // With the defaults, 50 * 80 / 100 = 40.
            capacityFull = max * RetrieveCapacityFullPercentage() / 100;
        }

        /// <summary>
        /// TargetCpuRangeオブジェクトを初期化する
        /// </summary>
        /// <param name="vmsGroup">リソースグループ</param>
        public TargetCpuRange(ServerGroup vmsGroup)
        {
            min = RetrievePercentageValue(vmsGroup, keyTargetCpuRangeMin, defaultTargetCpuRangeMin);
            max = RetrievePercentageValue(vmsGroup, keyTargetCpuRangeMax, defaultTargetCpuRangeMax);
            // An inverted pair resets Min to 0 instead of swapping the values. For example, LB 70
            // and UB 40 give the range [0, 40], Middle 20 and CapacityFull 32.
            if (min > max)
                min = 0;
            middle = (min + max) / 2;
            capacityFull = max * RetrieveCapacityFullPercentage() / 100;
            EngineLogger.Trace1.Log("{0} : range=[{1}%,{2}%], full={3}%", vmsGroup.Name, min, max, capacityFull);
        }

        /// <summary>
        /// 指定したキーに対するリソースグループの拡張パラメータから百分率の値を取得する
        /// </summary>
        /// <param name="vmsGroup">リソースグループ</param>
        /// <param name="key">キー</param>
        /// <param name="defaultValue">百分率の値が設定されていなかったとき，または設定されていた値が不正な場合に返す値</param>
        /// <returns>百分率の値</returns>
        private static int RetrievePercentageValue(ServerGroup vmsGroup, string key, int defaultValue)
        {
            try
            {
                if (vmsGroup.ExtendedParameters.ContainsKey(key))
                {
                    int temp = int.Parse(vmsGroup.ExtendedParameters[key]) ;
                    // Values outside 0 to 100 fall back to the default. For example, "150" yields
                    // the default, while "0" and "100" are kept.
                    return temp < 0 || temp > 100 ? defaultValue : temp;
                }
            }
            catch
            {
            }
            return defaultValue;
        }

        /// <summary>
        /// レジストリから容量満杯とみなす百分率の値を取得する
        /// </summary>
        /// <returns>百分率の値</returns>
        private static int RetrieveCapacityFullPercentage()
        {
            int capacityFull = EngineRegistry.GetValue(registryKeyCapacityFullPercentage, defaultCapacityFullPercentage);
            // Registry values outside 0 to 100 are replaced with 80. For example, 120 becomes 80,
            // while 0 is kept and makes CapacityFull 0.
            if (capacityFull >= 0 && capacityFull <= 100)
                return capacityFull;
            return defaultCapacityFullPercentage;
        }
    }

}
