using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 監視性能サンプリング間隔の列挙型。
    /// </summary>
	public enum PerfIntervalType
	{
        /// <summary>
        /// 不明な値。
        /// </summary>
        UnKnown = 0,
        /// <summary>
        /// リアルタイム。20s。
        /// </summary>
        RealTime = 20, 
        /// <summary>
        /// 直前の1日間。300s。
        /// </summary>
        PastDay= 300,
        /// <summary>
        /// 直前の1週間。1800s。
        /// </summary>
        PastWeek =1800, 
        /// <summary>
        /// 直前の1ヶ月間。7200s。
        /// </summary>
        PastMonth= 7200, 
        /// <summary>
        /// 直前の1年間。86400s。
        /// </summary>
        PastYear = 86400,
	}
}
