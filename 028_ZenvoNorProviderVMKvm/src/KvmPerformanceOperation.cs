/*
 * Shared base for KVM performance collection, giving subclasses a pause between samples. Each call
 * reads the interval in milliseconds from the registry, so a changed value applies on the next
 * pause.
 */
using System.Threading;
using Datastore = ZenvoNor.Model.DiskPartition;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// 性能情報収集を共通化する。
    /// </summary>
    public abstract class KvmPerformanceOperation : KvmOperation
    {
        private const string KEY_PERFORMANCE_INTERVAL = "PerformanceInterval";
        private const int defaultPerformanceInterval = 1000;
        private int performanceInterval;

        public KvmPerformanceOperation(Model.Manager manager) : base(manager)
        {
        }

        protected void Sleep()
        {
            performanceInterval = GetRegistryInt(KEY_PERFORMANCE_INTERVAL, defaultPerformanceInterval);
            // A negative value falls back to 1000 ms. Zero is kept and yields the thread without
            // waiting.
            if (performanceInterval < 0)
            {
                performanceInterval = defaultPerformanceInterval;
            }
            TraceAll.Log("PerformanceInterval:{0}msec", performanceInterval);
            Thread.Sleep(performanceInterval);
        }
    }
}
