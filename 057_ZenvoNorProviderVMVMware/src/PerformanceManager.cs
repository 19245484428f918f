/*
 * Wraps the vSphere performance manager: it runs performance queries and translates between the
 * local PerfCounterSpec description of a counter and the server's PerfCounterInfo entries. A
 * PerfCounterSpec describes a counter by name, group and rollup type. Both translations scan the
 * array returned by the PerfCounter accessor, so that property must hold the server's counter list
 * before either is called. Query failures are logged and rethrown as OperationException.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using VimApi;

    public class PerformanceManager : ManagedObject
    {
        internal PerfEntityMetricBase[] QueryPerf(PerfQuerySpec[] specs)
        {
            ManagedClass.Info.Log("called");
            try
            {
                // The target is Conn.ServiceContent.perfManager, not Self, so the query always
                // goes to the service's performance manager whatever reference this wrapper was
                // built from.
                return Conn.VimService.QueryPerf(Conn.ServiceContent.perfManager, specs);
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log("VMware QueryPerf API failed. Reason : " + e.Message);
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
        }

        /// <summary>
        /// A counter matches only when its name key, rollup type and group key all equal the
        /// spec's, and the first match in array order is returned. VMwareEnum.ToString turns the
        /// name and group enums into server keys, so two counters that share a name are told apart
        /// by group and rollup. When no counter matches, a plain Exception is thrown rather than
        /// OperationException.
        /// </summary>
        internal PerfCounterInfo GetPerfCounterInfo(PerfCounterSpec spec)
        {
            ManagedClass.Info.Log("called");
            var nameString = VMwareEnum.ToString(spec.Name);
            var groupString = VMwareEnum.ToString(spec.Group);
            // PerfCounter is read on each call, and a null array makes the foreach throw
            // NullReferenceException.
            foreach (var counter in PerfCounter)
            {
                if (counter.nameInfo.key == nameString)
                {
                    if (counter.rollupType == spec.Type && counter.groupInfo.key == groupString)
                    {
                        ManagedClass.Info.Log("Find PerfCounter Key : " + counter.key);
                        return counter;
                    }
                }
            }
            throw new Exception("Cannot found counter");
        }

        /// <summary>
        /// Performs the reverse lookup, from a counter key back to a spec. Array.Find returns null
        /// when no counter has the key, and the next line then throws NullReferenceException.
        /// VMwareEnum converts the key strings back into enums.
        /// </summary>
        internal PerfCounterSpec GetPerfCounterSpecByKey(int key)
        {
            var info = Array.Find(PerfCounter, target => target.key == key);
            var counterNameType = VMwareEnum.ConvertToPerfCounterNameType(info.nameInfo.key);
            var counterGroupType = VMwareEnum.ConvertToPerfCounterGroupType(info.groupInfo.key);
            var rollupType = info.rollupType;
            return new PerfCounterSpec(counterNameType, counterGroupType, rollupType);
        }

        public static string CLASS
        {
            get { return "PerformanceManager"; }
        }

        public PerformanceManager(Connection conn, ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        public PerformanceManager(Connection conn, ObjectContent oc)
            : base(conn, oc.obj)
        {
            UpdateProperties(oc.propSet);
        }

        /// <summary>
        /// Registers description, historicalInterval and perfCounter with the types their accessors
        /// cast to.
        /// </summary>
        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> table = base.CreatePropertyTable();
            table.Add("description", typeof(PerformanceDescription));
            table.Add("historicalInterval", typeof(PerfInterval[]));
            table.Add("perfCounter", typeof(PerfCounterInfo[]));
            return table;
        }

        public static PerformanceManager[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            return Array.ConvertAll<ManagedObjectReference, PerformanceManager>(mors, conn.CreatePerformanceManager);
        }

        public static PerformanceManager[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            return Array.ConvertAll<ObjectContent, PerformanceManager>(ocs, conn.CreatePerformanceManager);
        }

        public static string PROP_Description
        {
            get { return "description"; }
        }

        public PerformanceDescription Description
        {
            get { return (PerformanceDescription)GetProperty("description"); }
        }

        public PerformanceDescription RefreshDescription()
        {
            return (PerformanceDescription)Refresh("description");
        }

        public void TouchDescription()
        {
            Touch("description");
        }

        public static string PROP_HistoricalInterval
        {
            get { return "historicalInterval"; }
        }

        public PerfInterval[] HistoricalInterval
        {
            get { return (PerfInterval[])GetProperty("historicalInterval"); }
        }

        public PerfInterval[] RefreshHistoricalInterval()
        {
            return (PerfInterval[])Refresh("historicalInterval");
        }

        public void TouchHistoricalInterval()
        {
            Touch("historicalInterval");
        }

        public static string PROP_PerfCounter
        {
            get { return "perfCounter"; }
        }

        public PerfCounterInfo[] PerfCounter
        {
            get { return (PerfCounterInfo[])GetProperty("perfCounter"); }
        }

        public PerfCounterInfo[] RefreshPerfCounter()
        {
            return (PerfCounterInfo[])Refresh("perfCounter");
        }

        public void TouchPerfCounter()
        {
            Touch("perfCounter");
        }
    }
}
