/*
 * Stores and loads the hypervisor performance catalogue through SettingFile under one fixed file
 * name; the catalogue is an array of entries, each pairing a metric counter, a counter key and an
 * instance string.
 */
using System;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// ハイパーバイザ性能情報ファクトリ
    /// </summary>
    public class EsxPerformanceIndicatorDataManagerFactory
    {
        private System.Type[] ExtraType;
        private System.Type Type;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EsxPerformanceIndicatorDataManagerFactory()
        {
            // Both Save and Load pass this two-entry type list together with the root type;
            // storing a further type needs a larger array.
            ExtraType = new System.Type[2];
            ExtraType[0] = typeof(EsxPerformanceInformationData);
            ExtraType[1] = typeof(EsxCounterKey);
            Type = typeof(EsxPerformanceIndicatorDataManager);
        }

        /// <summary>
        /// ハイパーバイザ性能情報を保存する
        /// </summary>
        public void Save(EsxPerformanceIndicatorDataManager data)
        {
            SettingFile file = new SettingFile("rm_esxpfm.xml", this.Type, this.ExtraType);
            file.Save(data);
        }

        /// <summary>
        /// ハイパーバイザ性能情報を読み込む
        /// </summary>
        /// <returns>ハイパーバイザ性能情報</returns>
        public EsxPerformanceIndicatorDataManager Load()
        {
            SettingFile file = new SettingFile("rm_esxpfm.xml", this.Type, this.ExtraType);
            // The cast throws InvalidCastException if the loaded object is of another type.
            return (EsxPerformanceIndicatorDataManager)file.Load();
        }
    }

    /// <summary>
    /// ハイパーバイザ性能情報クラス。
    /// </summary>
    [Serializable]
    public class EsxPerformanceIndicatorDataManager
    {
        /// <summary>ハイパーバイザ性能情報情報</summary>
        public EsxPerformanceInformationData[] EsxPerformanceInformationDatas;
    }

    /// <summary>
    /// ハイパーバイザ性能情報アイテム
    /// </summary>
    [Serializable]
    public class EsxPerformanceInformationData
    {

        /// <summary>物理サーバのPerformanceMetricCounter</summary>
        public PerfMetricCounter PerfMetricCounter;

        /// <summary>物理サーバのCounterKey</summary>
        public EsxCounterKey CounterKey;

        /// <summary>物理サーバのperformanceMetric</summary>
        public string PerfMetricInstance;
    }
}
