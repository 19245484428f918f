/*
 * Wraps one cache and three adapters behind a small API. Logon goes to the connection adapter,
 * indicator listing and data queries go to the performance-state adapter, and End shuts the cache
 * down. Every public method locks on the instance, so calls from different threads run one at a
 * time.
 */
using System;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// AdapterManager class.
    /// </summary>
    internal class AdapterManager
    {
        /// <summary>
        /// AdapterManager Constructor.
        /// </summary>
        public AdapterManager()
        {
            // Init must run before the connection adapter is built, because that adapter keeps the
            // cache's Configure reference, and the cache constructor leaves it null until Init
            // loads it.
            this.cache = new CacheManager();
            this.cache.Init();

            this.connAdapter = new ConnectionAdapter(cache.Configure, cache);

            this.resAdapter = new ResourceAdapter();
            this.resAdapter.Init(this.cache);

            // The performance-state adapter receives the resource adapter initialised on the line
            // above, so these steps keep their order.
            this.pfmAdapter = new PfmStateAdapter();
            this.pfmAdapter.Init(this.cache, this.resAdapter);
        }

        /// <summary>
        /// Login to SystemProvisioning Service.
        /// </summary>
        public void Logon(string server, string userName, string pwd, int port)
        {
            // The entry trace is written before the lock, so it appears even while the caller
            // waits; the exit trace is written in finally while the lock is held.
            APILogger.Info.WriteTrace("AdapterManager.Logon", true);
            // A logon can hold this lock for up to the configured TimeOut in minutes (3 by
            // default, or 180000 ms), and queries wait behind it.
            lock (this)
            {
                try
                {
                    connAdapter.Logon(server, userName, pwd, port);
                }
                catch ( System.Exception err )
                {
                    APILogger.Error.WriteLine(err, "AdapterManager.Logon,Message:{0},Detail:{1}");
                    throw;
                }
                finally
                {
                    APILogger.Info.WriteTrace("AdapterManager.Logon", false);
                }
            }
        }

        /// <summary>
        /// Enumerate performance indicators.
        /// </summary>
        public PerformanceIndicator[] EnumeratePerformanceIndicator( string server )
        {
            APILogger.Info.WriteTrace("AdapterManager.EnumeratePerformanceIndicator", true);
            lock (this)
            {
                try
                {
                    // Exceptions pass through here without being logged; only the entry and exit
                    // traces are written.
                    return pfmAdapter.EnumeratePerformanceIndicator( server );
                }
                finally
                {
                    APILogger.Info.WriteTrace("AdapterManager.EnumeratePerformanceIndicator", false);
                }
            }
        }

        /// <summary>
        /// Get Performance Data.
        /// </summary>
        public PerformanceDataSeries[] GetPerformanceData(QuerySpec[] spec)
        {
            APILogger.Info.WriteTrace("AdapterManager.GetPerformanceData", true);

            PerformanceDataSeries[] perdata = null;

            lock (this)
            {
                try
                {
                    perdata = pfmAdapter.GetPerformanceData(spec);
                }
                catch (System.Exception err)
                {
                    APILogger.Error.WriteLine(err, "Message:{0},Detail:{1}");
                    // The error is logged and rethrown, so perdata is returned only after a
                    // successful query.
                    throw;
                }
                finally
                {
                    APILogger.Info.WriteTrace("AdapterManager.GetPerformanceData", false);
                }
            }

            return perdata;
        }

        /// <summary>
        /// Terminate All Activity.
        /// </summary>
        public void End()
        {
            lock (this)
            {
                try
                {
                    // Errors from shutting down the cache are logged and not rethrown, so End
                    // returns normally.
                    this.cache.End();
                }
                catch (System.Exception err)
                {
                    APILogger.Error.WriteLine(err, ",AdapterManager.End,Message:{0},Detail:{1}");
                }
            }
        }

        #region Fields

        /// <summary>
        /// Object of cache.
        /// </summary>
        private CacheManager cache;

        /// <summary>
        /// Object of resource adapter.
        /// </summary>
        private ResourceAdapter resAdapter;

        /// <summary>
        /// Object of connection adapter.
        /// </summary>
        private ConnectionAdapter connAdapter;

        /// <summary>
        /// Object of performance state adapter.
        /// </summary>
        private PfmStateAdapter pfmAdapter;
        #endregion
    }
}
