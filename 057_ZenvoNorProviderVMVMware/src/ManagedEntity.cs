/*
 * Base for named inventory entities. It registers the shared name, parent, disabledMethod,
 * recentTask and triggeredAlarmState properties, and builds checks on them: whether any recent
 * task is running or queued, and whether a given method is disabled. Destroy and Rename start
 * server tasks and wrap the returned reference in a Task, while Reload asks the server to reload
 * the entity. The static FindByName and FindDynamicProperty let subclasses search
 * property-collector results. CreatePerfQuerySpec builds performance queries aimed at this entity,
 * and their results are stored per counter by SetPerformaceInformation and read back by
 * GetPerformaceInformation.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
    /// ---------------------------------------------------------------------------
    /// <summary>
    /// 抽象クラス
    /// </summary>
    /// ---------------------------------------------------------------------------
    public abstract class ManagedEntity : ManagedObject
    {
        /// <summary>
        /// Per-entity store of performance points keyed by counter spec. Lookups rely on
        /// PerfCounterSpec's equality, and an entry stays until a later SetPerformaceInformation
        /// replaces it.
        /// </summary>
        Dictionary<PerfCounterSpec, PerformanceInformationPoint[]> perfInformation = new Dictionary<PerfCounterSpec, PerformanceInformationPoint[]>();

        
        /// <summary>
        /// Returns true as soon as one recent task is in any of the given states. Each task's state
        /// is fetched anew with RefreshState. A task whose lookup throws, other than by a thread
        /// abort, is logged and skipped, so an unreadable task never counts. An empty states array
        /// or an empty task list gives false.
        /// </summary>
        private bool IsParticularRecentTask(VimApi.TaskInfoState[] states)
        {
            // Refreshes recentTask only when the property reads as null, then asserts it is
            // present before converting the references to Task objects.
            if (RecentTask == null)
            {
                RefreshRecentTask();
            }
            ManagedClass.Trace.AssertNotNull(RecentTask, "RecentTask");

            Task[] tasks = Task.CreateArray(Conn, RecentTask);
            foreach (Task task in tasks)
            {
                try
                {
                    VimApi.TaskInfoState state = task.RefreshState();

                    foreach (VimApi.TaskInfoState s in states)
                    {
                        if (state.Equals(s))
                        {
                            return true;
                        }
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    ManagedClass.Trace.Log("task access exception : " + ex.Message);
                }
            }
            return false;
        }

        public bool IsActiveTask()
        {
            ManagedClass.Verbose.Log("called");

            // A queued task counts as active just like a running one.
            VimApi.TaskInfoState [] states = { VimApi.TaskInfoState.running, VimApi.TaskInfoState.queued };
            return IsParticularRecentTask(states);
        }

        /// <summary>
        /// Matches method against each disabledMethod entry without regard to case, so
        /// "destroy_task" matches "Destroy_Task". The property is refreshed only when it reads as
        /// null.
        /// </summary>
        public bool IsDisabled(string method)
        {
            ManagedClass.Verbose.Log("called");

            if (DisabledMethod == null)
            {
                RefreshDisabledMethod();
            }
            ManagedClass.Trace.AssertNotNull(DisabledMethod, "DisabledMethod");

            return Array.Exists<string>
                (
                    DisabledMethod,
                    delegate(string disabledMethodName)
                    {
                        // string.Compare with ignoreCase true compares using the current culture,
                        // not ordinally.
                        return (string.Compare(disabledMethodName, method, true) == 0);
                    }
                );
        }

        /// <summary>
        /// Starts Destroy_Task and returns a Task that wraps its reference. The result of the
        /// destroy is known only through that Task, not from this method's return.
        /// </summary>
        public Task Destroy()
        {
            ManagedClass.Info.Log("called");

            VimApi.ManagedObjectReference taskRef = null;

            try
            {
                taskRef = Conn.VimService.Destroy_Task(Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log(e.Message);
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
            // Asserts the server did not return a null reference, with a message naming Task.CLASS
            // and the call, because the Task constructor below is given this reference directly.
            ManagedClass.Trace.AssertNotNull(
                                taskRef,
                                string.Format(Resource.VimApiNullReturnError, Task.CLASS, "Destroy_Task"));

            return new Task(Conn, taskRef);
        }

        /// <summary>
        /// Exact, case-sensitive equality on Name. A null entity throws NullReferenceException, and
        /// two null names compare equal.
        /// </summary>
        public bool NameIsEquals(ManagedEntity entity)
        {
            return (entity.Name == this.Name);
        }

        public static new string CLASS
        {
            get
            {
                return "ManagedEntity";
            }
        }

        // -----------------------------------------------------------------------
        public ManagedEntity(
                Connection conn,
                VimApi.ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        // オーバーライド
        protected override System.Collections.Generic.Dictionary<string, Type> CreatePropertyTable()
        {
            System.Collections.Generic.Dictionary<string, Type> h = base.CreatePropertyTable();
            h.Add("name", typeof(string));
            h.Add("parent", typeof(VimApi.ManagedObjectReference));
            h.Add("disabledMethod", typeof(string[]));
            h.Add("recentTask", typeof(VimApi.ManagedObjectReference[]));
            h.Add("triggeredAlarmState", typeof(VimApi.AlarmState[]));
            return h;
        }

        // static 関数
        protected static VimApi.ObjectContent FindByName(VimApi.ObjectContent [] ocs, string name, bool ignoreCase)
        {
            // Exact-name overload that calls the full search with ignoreDomain set to false.
            return FindByName(ocs, name, ignoreCase, false);
        }
        /// <summary>
        /// リソース検索メソッド（ドメイン無視オプション対応版）
        /// </summary>
        protected static VimApi.ObjectContent FindByName(VimApi.ObjectContent[] ocs, string name, bool ignoreCase, bool ignoreDomain)
        {
            // Objects are tried in order, and for each object the exact pass runs before the
            // domain-insensitive pass. A domain-insensitive match on an earlier object therefore
            // wins over an exact match on a later one. A null ocs throws from this foreach, which
            // is outside the try.
            foreach (VimApi.ObjectContent oc in ocs)
            {
                try
                {
                    ManagedClass.Trace.AssertNotNull(oc, "oc");
                    foreach (VimApi.DynamicProperty dp in oc.propSet)
                    {
                        // Only the name property is compared. With ignoreCase true, "Vm1" equals
                        // "vm1" under culture rules; with false, the text must be identical.
                        if ((dp.name == PROP_Name)
                           && (string.Compare((string)dp.val, name, ignoreCase) == 0))
                        {
                            ManagedClass.Trace.AssertNotNull(oc.obj, "oc.obj");
                            ManagedClass.Verbose.Log("found : " + name);
                            return oc;
                        }
                    }

                    // ドメイン無視オプションが有効な場合、ドメインを無視して再チェック
                    if (ignoreDomain)
                    {
                        // Second pass over the same propSet, leaving the name rule to
                        // DbUtil.CompareIgnoreDomainName with the search name passed first.
                        foreach (VimApi.DynamicProperty dp in oc.propSet)
                        {
                            if (dp.name == PROP_Name)
                            {
                                string vcResourceName = (string)dp.val;
                                if (DbUtil.CompareIgnoreDomainName(name, vcResourceName, ignoreCase))
                                {
                                    ManagedClass.Trace.AssertNotNull(oc.obj, "oc.obj");
                                    ManagedClass.Verbose.Log("found : " + name);
                                    return oc;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            // Reached only when no object matched. Any exception raised while checking an object,
            // such as a null propSet, a non-string value or a failed assertion, was swallowed so
            // the search moved on.
            ManagedClass.Trace.Log("unknown name : " + name);
            return null;
        }

        /// <summary>
        /// Returns the value of the first property named prop. Any exception inside the try,
        /// including one from the assertions or from a null propSet, is swallowed and falls through
        /// to logging, so null means either that prop is absent or that the lookup failed.
        /// </summary>
        protected static object FindDynamicProperty(VimApi.ObjectContent oc, string prop)
        {
            try
            {
            ManagedClass.Trace.AssertNotNull(oc, "oc");
            foreach (VimApi.DynamicProperty dp in oc.propSet)
            {
                if (dp.name == prop)
                {
                    ManagedClass.Trace.AssertNotNull(dp.val, "oc.val");
                    ManagedClass.Verbose.Log("found : " + dp.name);
                    return dp.val;
                }
            }
            }
            catch (Exception)
            {
            }
            ManagedClass.Trace.Log("unknown name : " + prop);
            return null;
        }

        /// <summary>
        /// Works like Destroy but starts Rename_Task with newName. A failure is wrapped without
        /// being logged here.
        /// </summary>
        internal Task Rename(string newName)
        {
            VimApi.ManagedObjectReference taskRef = null;

            try
            {
                taskRef = Conn.VimService.Rename_Task(Self, newName);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
            ManagedClass.Trace.AssertNotNull(
                                taskRef,
                                string.Format(Resource.VimApiNullReturnError, Task.CLASS, "Rename_Task"));

            return new Task(Conn, taskRef);
        }

        // name
        public static string PROP_Name { get { return "name"; } }
        public string Name
        {
            get
            {
                object obj = GetProperty("name");
                return (string)obj;
            }
        }

        public string RefreshName()
        {
            object obj = Refresh("name");
            return (string)obj;
        }

        public void TouchName()
        {
            Touch("name");
        }

        // parent
        public static string PROP_Parent { get { return "parent"; } }
        public VimApi.ManagedObjectReference Parent
        {
            get
            {
                object obj = GetProperty("parent");
                return (VimApi.ManagedObjectReference)obj;
            }
        }

        public VimApi.ManagedObjectReference RefreshParent()
        {
            object obj = Refresh("parent");
            return (VimApi.ManagedObjectReference)obj;
        }

        public void TouchParent()
        {
            Touch("parent");
        }

        // disabledMethod
        public static string PROP_DisabledMethod { get { return "disabledMethod"; } }
        public string[] DisabledMethod
        {
            get
            {
                object obj = GetProperty("disabledMethod");
                return (string[])obj;
            }
        }

        public string[] RefreshDisabledMethod()
        {
            object obj = Refresh("disabledMethod");
            return (string[])obj;
        }

        public void TouchDisabledMethod()
        {
            Touch("disabledMethod");
        }

        // recentTask
        public static string PROP_RecentTask { get { return "recentTask"; } }
        public VimApi.ManagedObjectReference[] RecentTask
        {
            get
            {
                object obj = GetProperty("recentTask");
                return (VimApi.ManagedObjectReference[])obj;
            }
        }

        public VimApi.ManagedObjectReference[] RefreshRecentTask()
        {
            object obj = Refresh("recentTask");
            return (VimApi.ManagedObjectReference[])obj;
        }

        public void TouchRecentTask()
        {
            Touch("recentTask");
        }

        // triggeredAlarmState
        public static string PROP_TriggeredAlarmState { get { return "triggeredAlarmState"; } }
        public VimApi.AlarmState[] TriggeredAlarmState
        {
            get
            {
                object obj = GetProperty("triggeredAlarmState");
                return (VimApi.AlarmState[])obj;
            }
        }

        public VimApi.AlarmState[] RefreshTriggeredAlarmState()
        {
            object obj = Refresh("triggeredAlarmState");
            return (VimApi.AlarmState[])obj;
        }

        public void TouchTriggeredAlarmState()
        {
            Touch("triggeredAlarmState");
        }

        /// <summary>
        /// Returns null instead of a spec when param is null or metrics is null or empty. Each
        /// optional field is copied only when it differs from its default: DateTime.MinValue, a
        /// null or empty string, or 0. Value-type fields also set their Specified flag, which
        /// XML-serialized proxies use to decide whether to send the value. For example, IntervalId
        /// 20 with everything else at its default gives a spec with only intervalId, entity and
        /// metricId set.
        /// </summary>
        internal VimApi.PerfQuerySpec CreatePerfQuerySpec(CreatePerfQuerySpecParams param, VimApi.PerfMetricId[] metrics)
        {
            if (param == null || metrics == null || metrics.Length == 0)
            {
                return null;
            }

            VimApi.PerfQuerySpec spec = new VimApi.PerfQuerySpec();
            if (param.EndTime != DateTime.MinValue)
            {
                spec.endTime = param.EndTime;
                spec.endTimeSpecified = true;
            }
            if (!string.IsNullOrEmpty(param.Format))
            {
                spec.format = param.Format;
            }
            if (param.IntervalId != 0)
            {
                spec.intervalId = param.IntervalId;
                spec.intervalIdSpecified = true;
            }
            if (param.MaxSample != 0)
            {
                spec.maxSample = param.MaxSample;
                spec.maxSampleSpecified = true;
            }
            if (param.StartTime != DateTime.MinValue)
            {
                spec.startTime = param.StartTime;
                spec.startTimeSpecified = true;
            }

            // The query always targets this entity, and metrics is assigned by reference rather
            // than copied.
            spec.entity = this.Self;
            spec.metricId = metrics;

            return spec;
        }

        /// <summary>
        /// Returns the points stored for spec, or null when none have been stored.
        /// </summary>
        internal PerformanceInformationPoint[] GetPerformaceInformation(PerfCounterSpec spec)
        {
            if (perfInformation.ContainsKey(spec))
            {
                return this.perfInformation[spec];
            }

            return null;
        }

        /// <summary>
        /// Null or empty input leaves the stored entries untouched. Otherwise each counter's points
        /// replace any earlier entry, and if a counter appears twice in metrics, the last one wins.
        /// Counters absent from metrics keep their earlier points.
        /// </summary>
        internal void SetPerformaceInformation(PerformanceInformation[] metrics)
        {
            if (metrics == null || metrics.Length == 0)
            {
                return;
            }

            foreach (PerformanceInformation metric in metrics)
            {
                this.perfInformation[metric.Counter] = metric.Points;
            }
        }

        /// <summary>
        /// Asks the server to reload this entity. A failure is wrapped in an OperationException
        /// without an error log line.
        /// </summary>
        internal void Reload()
        {
            ManagedClass.Info.Log("called");

            try
            {
                Conn.VimService.Reload(Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
        }
    }
}
