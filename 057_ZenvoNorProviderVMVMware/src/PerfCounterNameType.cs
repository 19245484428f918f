/*
 * Counter names as enum members, numbered by position from UnKnown at 0 up; several names differ
 * only by letter case, so name matching must be case-sensitive to tell them apart.
 */
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 監視性能統計名の列挙型。列挙していないものは UnKnown が設定される。
    /// </summary>
    public enum PerfCounterNameType
    {
        /// <summary>
        /// 不明な値。
        /// </summary>
        UnKnown,
        /// <summary>
        /// CPU使用率。
        /// </summary>
        usage, //%
        /// <summary>
        /// CPU使用率Mhz。
        /// </summary>
        usagemhz, //Mhz
        /// <summary>
        /// 確保済みリソース。
        /// </summary>
        reservedcapacity,
        /// <summary>
        /// system, wait, ready and extra have no summaries; usage is 1 and usagemhz 2, so system
        /// lands on 4.
        /// </summary>
        system, 
        wait,
        ready,
        extra,
        /// <summary>
        /// used
        /// </summary>
        used, //KB
        /// <summary>
        /// ゲストOSメモリ量。
        /// </summary>
        granted, //KB
        /// <summary>
        /// These follow granted (9), so active is 10 and unreserved 13.
        /// </summary>
        active,
        shared,
        zero,
        unreserved,
        /// <summary>
        /// スワップ領域使用量。
        /// </summary>
        swapused,
        swapunreserved,
        sharedcommon,
        heap,
        heapfree,
        state,
        swapped,
        swaptarget,
        /// <summary>
        /// swapin and swapout are separate members from swapIn and swapOut further down; only case
        /// tells them apart, so a case-insensitive name match cannot distinguish them.
        /// </summary>
        swapin,
        swapout,
        swapinRate,
        swapoutRate,
        vmmemctl,
        vmmemctltarget,
        consumed,
        overhead,
        numberRead,
        numberWrite,
        read,
        write,
        totalLatency,
        maxTotalLatency,
        commandsAborted,
        busResets,
        packetsRx,
        packetsTx,
        received,
        transmitted,
        uptime,
        heartbeat,
        /// <summary>
        /// CPUリソースの最大割り当て数。
        /// </summary>
        cpuentitlement,
        /// <summary>
        /// メモリリソースの最大割り当て数。
        /// </summary>
        mementitlement,
        /// <summary>
        /// CPUリソースの使用率。
        /// </summary>
        cpufairness,
        /// <summary>
        /// メモリリソースの使用率。
        /// </summary>
        memfairness,
        /// <summary>
        /// Counters from numPoweron to numSVMotion share the num prefix; they sit after
        /// memfairness, so inserting any member above shifts all their values.
        /// </summary>
        numPoweron,
        numPoweroff,
        numSuspend,
        numReset,
        numRebootGuest,
        numStandbyGuest,
        numShutdownGuest,
        numCreate,
        numDestroy,
        numRegister,
        numUnregister,
        numReconfigure,
        numClone,
        numDeploy,
        numChangeHost,
        numChangeDS,
        numChangeHostDS,
        numVMotion,
        numSVMotion,
        effectivecpu,
        effectivemem,
        totalmhz,
        totalmb,
        failover,
        provisioned,
        capacity,
        unshared,
        deltaused,
        activationlatencystats,
        activationstats,
        ctxswitchesrate,
        cpuqueuelength,
        diskqueuelength,
        diskreadbytesrate,
        diskreadsrate,
        diskwritebytesrate,
        diskwritesrate,
        hostsynclatencystats,
        hostsyncstats,
        inventorystats,
        lockstats,
        lrostats,
        miscstats,
        morefregstats,
        packetrate,
        packetrecvrate,
        packetsentrate,
        netqueuelength,
        systemnetusage,
        systemcpuusage,
        systemthreads,
        pagefaultrate,
        physicalmemusage,
        poolnonpagedbytes,
        poolpagedbytes,
        priviledgedcpuusage,
        processhandles,
        processthreads,
        processcpuusage,
        scoreboard,
        sessionstats,
        syscallsrate,
        systemstats,
        usercpuusage,
        vcservicestats,
        virtualmemusage,
        idle,
        swapwait,
        commands,
        /// <summary>
        /// Latency counters come in device, kernel, total and queue forms, split by read and write
        /// and then unsplit.
        /// </summary>
        deviceReadLatency,
        kernelReadLatency,
        totalReadLatency,
        queueReadLatency,
        deviceWriteLatency,
        kernelWriteLatency,
        totalWriteLatency,
        queueWriteLatency,
        deviceLatency,
        kernelLatency,
        queueLatency,
        cosDiskUsage,
        resourceCpuUsage,
        resourceMemTouched,
        resourceMemMapped,
        resourceMemShared,
        resourceMemSwapped,
        resourceMemOverhead,
        resourceMemCow,
        resourceMemZero,
        resourceCpuRun1,
        resourceCpuAct1,
        resourceCpuMaxLimited1,
        resourceCpuRun5,
        resourceCpuAct5,
        resourceCpuMaxLimited5,
        resourceCpuAllocMin,
        resourceCpuAllocMax,
        resourceCpuAllocShares,
        resourceMemAllocMin,
        resourceMemAllocMax,
        /// <summary>
        /// memUsed sits between resourceMemAllocMax and resourceMemAllocShares rather than with
        /// used; both used and memUsed exist as distinct members.
        /// </summary>
        memUsed,
        resourceMemAllocShares,
        /// <summary>
        /// swapUsed, swapIn and swapOut repeat earlier names with capitals, giving each case form
        /// its own value.
        /// </summary>
        swapUsed,
        swapIn,
        swapOut,
        droppedRx,
        droppedTx,
        /// <summary>
        /// These short names end in 1, 5 or 15 and are listed as spelled; their order, not their
        /// suffix, sets their values.
        /// </summary>
        actav1,
        actpk1,
        runav1,
        actav5,
        actpk5,
        runav5,
        actav15,
        actpk15,
        runav15,
        runpk1,
        maxLimited1,
        runpk5,
        maxLimited5,
        runpk15,
        maxLimited15,
        /// <summary>
        /// sysUsage is the last member, so it holds the highest value, and appending new members
        /// after it keeps all earlier values unchanged.
        /// </summary>
        sampleCount,
        samplePeriod,
        sysUsage,
    }
}
