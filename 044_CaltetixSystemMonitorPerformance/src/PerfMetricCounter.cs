/*
 * Numbers ten CPU, disk, network and memory metrics from 0 to 9 with no gaps; each member's
 * summary names the GET_PerfMetricId key it corresponds to.
 */
namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// Values are explicit, so reordering the members does not renumber them.
	/// </summary>
	public enum PerfMetricCounter
	{
        /// <summary>GET_PerfMetricId("CPU_USAGE_P")</summary>
		CPU_USAGE = 0,       // 0
        /// <summary>GET_PerfMetricId("CPU_USAGE_T")</summary>
		CPU_USAGEMHZ = 1,    // 1
        /// <summary>GET_PerfMetricId("DISK_READIO")</summary>
		DISK_NUMBERREAD = 2, // 2
        /// <summary>GET_PerfMetricId("DISK_WRITEIO")</summary>
		DISK_NUMBERWRITE = 3,// 3
        /// <summary>GET_PerfMetricId("DISK_READ")</summary>
		DISK_READ = 4,       // 4
        /// <summary>GET_PerfMetricId("DISK_WRITE")</summary>
		DISK_WRITE = 5,      // 5
        /// <summary>GET_PerfMetricId("NETWORK_IN")</summary>
		NETWORK_RECEIVED = 6,// 6
        /// <summary>GET_PerfMetricId("NETWORK_OUT")</summary>
		NETWORK_TRANSMITTED = 7,// 7
        /// <summary>GET_PerfMetricId("MEMORY_USAGE_P")</summary>
		MEMORY_USAGE = 8,    // 8
        /// <summary>GET_PerfMetricId("MEMORY_USAGE_T")</summary>
		MEMORY_USAGEKB = 9,  // 9
	}
}
