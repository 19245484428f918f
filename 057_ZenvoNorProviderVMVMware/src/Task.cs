/*
 * Wraps a vSphere task managed object, exposing its info.* properties and turning a finished
 * task's result into typed objects. Tasks are built from references or ObjectContent, singly or
 * through CreateArray. Activate records the current job id and, when there is one, registers the
 * task in ObjectCache under its event chain id. Callers poll with CheckComplete or
 * WaitForComplete, both driven by RefreshState. They then read the outcome through the Get*Result
 * methods, which throw OperationInternalException unless the refreshed state is success.
 */
using ZenvoNor.Provider;
using System;
using System.Collections.Generic;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class Task : ManagedObject
    {
        /// <summary>
        /// Lifetime passed to ObjectCache when Activate stores a task list. It is read from the
        /// registry once, by the static constructor, so later registry changes are not picked up by
        /// this type.
        /// </summary>
        private static readonly int TaskCacheLeaseTime;

        /// <summary>
        /// Set only by Activate, from Logger.JobId; null or blank means the task was never
        /// registered in the cache.
        /// </summary>
        public string JobId { get; private set; }

        #region static members

        public static string CLASS { get { return "Task"; } }

        static Task()
        {
            TaskCacheLeaseTime = RegistryUtility.TaskCacheLeaseTime;
        }

        #endregion

        #region instance members

        public Task(Connection conn, ManagedObjectReference mor) : base(conn, mor) { }
        /// <summary>
        /// Seeds the property values from the propSet already fetched with the ObjectContent, so
        /// the getters have values before any refresh.
        /// </summary>
        public Task(Connection conn, ObjectContent oc) : base(conn, oc.obj) { UpdateProperties(oc.propSet); }

        #endregion

        #region instance methods

        /// <summary>
        /// Asks the server to cancel the task. Any exception is caught and only traced with the
        /// task key, so callers cannot tell whether the cancel was accepted.
        /// </summary>
        public void Cancel()
        {
            ManagedClass.Trace.Log("called");
            try
            {
                Conn.VimService.CancelTask(Self);
            }
            catch (Exception)
            {
                ManagedClass.Trace.Log("failed to cancel : " + Key);
            }
        }

        /// <summary>
        /// Looks up the list of tasks that Activate stored under an event chain id. Returns null
        /// for a null or blank id without touching the cache.
        /// </summary>
        internal static List<Task> GetCachedTaskInfo(string chainId)
        {
            return string.IsNullOrWhiteSpace(chainId) ? null : (ObjectCache.Pool.Get<List<Task>>(chainId));
        }

        /// <summary>
        /// Binds the task to the running job and shares it through the cache. Any exception, from
        /// the refresh or the cache, is swallowed, so activation never fails the caller.
        /// </summary>
        internal void Activate()
        {
            try
            {
                JobId = Logger.JobId;
                // Without a job id the task is neither refreshed nor cached.
                if (string.IsNullOrWhiteSpace(JobId))
                {
                    return;
                }
                // Refreshes all properties, so EventChainId below reflects the server's current
                // info.
                RefreshAll();
                // A missing chain id reads as -1, which passes this check, so such a task is
                // cached under the key "-1".
                if (EventChainId != 0)
                {
                    // Stores a new empty list for the chain id with the registry lease time. The
                    // list is then read back from the cache and this task is appended to it.
                    ObjectCache.Pool.Add<List<Task>>(EventChainId.ToString(), new List<Task>(), TaskCacheLeaseTime);
                    ObjectCache.Pool.Get<List<Task>>(EventChainId.ToString()).Add(this);
                    Logger.Out.Trace1("task ({0}/{1}) is activated at job ({2}).", Self.Value, EventChainId, JobId);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Succeeds only when the task's result is a reference of type VirtualMachine. A successful
        /// task with another result type throws OperationInternalException.
        /// </summary>
        internal VirtualMachine GetVirtualMachineResult()
        {
            ManagedObjectReference retmor = GetMorResult();
            if (retmor.type != VirtualMachine.CLASS)
            {
                throw new OperationInternalException("ManagedObjectReference is not VirtualMachine");
            }
            return new VirtualMachine(Conn, retmor);
        }

        /// <summary>
        /// Casts the result to datastore-browser search results and returns their file array. A
        /// result of another type causes an InvalidCastException here.
        /// </summary>
        internal FileInfo[] GetFileInfoResult()
        {
            HostDatastoreBrowserSearchResults result = GetDataResult<HostDatastoreBrowserSearchResults>();
            return result.file;
        }

        /// <summary>
        /// Accepts a ComputeResource or HostSystem reference as the result. For a compute resource,
        /// it refreshes the host list and returns the first host, or throws OperationException when
        /// that list is null or empty.
        /// </summary>
        internal HostSystem GetHostSystemResult()
        {
            ManagedObjectReference retmor = GetMorResult();
            if ((retmor.type != ComputeResource.CLASS) && (retmor.type != HostSystem.CLASS))
            {
                throw new OperationInternalException("ManagedObjectReference is not ComputeResource or HostSystem");
            }

            if (retmor.type == ComputeResource.CLASS)
            {
                ComputeResource computeResource = new ComputeResource(Conn, retmor);
                ManagedObjectReference[] hosts = computeResource.RefreshHost();
                if ((hosts == null) || (hosts.Length <= 0))
                {
                    throw new OperationException(Resource.VimApiUnexpectedNullError);
                }
                return new HostSystem(Conn, hosts[0]);
            }
            if (retmor.type == HostSystem.CLASS)
            {
                return new HostSystem(Conn, retmor);
            }
            throw new OperationInternalException("ManagedObjectReference is not ComputeResource or HostSystem");
        }

        /// <summary>
        /// Lenient variant of GetDataResult. OperationInternalException, raised when the task did
        /// not succeed, still propagates, but any other failure, such as a cast to the wrong T,
        /// yields default(T).
        /// </summary>
        internal T GetDataObjectResults<T>()
        {
            try
            {
                return GetDataResult<T>();
            }
            catch (OperationInternalException)
            {
                throw;
            }
            catch
            {
            }
            return default(T);
        }

        #region private/internal methods
        /// <summary>
        /// Re-reads info.state on every access rather than using the stored value.
        /// </summary>
        internal bool IsSuccess
        {
            get
            {
                return (RefreshState() == TaskInfoState.success);
            }
        }

        /// <summary>
        /// Queued and running mean not finished. Success, error and any other state count as
        /// finished, and so does a missing state, because RefreshState maps null to error.
        /// </summary>
        internal bool CheckComplete()
        {
            switch (RefreshState())
            {
                case TaskInfoState.queued:
                    return false;
                case TaskInfoState.running:
                    return false;
                case TaskInfoState.success:
                    return true;
                case TaskInfoState.error:
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Polls about once per second until CheckComplete is true, returning true, or until
        /// elapsed time passes timeout, which is in seconds, returning false. Example: with timeout
        /// 30 and a task that stays running, the check after about 31 seconds returns false. With
        /// timeout 0, an unfinished task returns false on the first pass.
        /// </summary>
        internal bool WaitForComplete(int timeout)
        {
            // Initial full refresh before polling. Each loop pass then refreshes only the state,
            // through CheckComplete.
            RefreshAll();

            DateTime tstart = DateTime.Now;
            while (CheckComplete() == false)
            {
                TimeSpan d = DateTime.Now - tstart;
                if (timeout < d.TotalSeconds)
                {
                    return false;
                }

                GetCachedTaskInfo(EventChainId.ToString());

                System.Threading.Thread.Sleep(1000);
            }
            return true;
        }

        /// <summary>
        /// Shared by the reference-returning result methods. The state is refreshed first so a
        /// failed or unfinished task is rejected before its result is read.
        /// </summary>
        private ManagedObjectReference GetMorResult()
        {
            TaskInfoState state = RefreshState();
            if (state != TaskInfoState.success)
            {
                throw new OperationInternalException("The task is not completed successfully.");
            }

            object result = RefreshResult();
            if (!(result is ManagedObjectReference))
            {
                throw new OperationInternalException("task.info.result is not ManagedObjectReference.");
            }
            return (ManagedObjectReference)result;
        }

        /// <summary>
        /// Unchecked cast of the refreshed result, so a type mismatch surfaces as
        /// InvalidCastException to the caller.
        /// </summary>
        private T GetDataResult<T>()
        {
            TaskInfoState state = RefreshState();
            if (state != TaskInfoState.success)
            {
                throw new OperationInternalException("The task is not completed successfully.");
            }

            object result = RefreshResult();
            return (T)result;
        }

        /// <summary>
        /// Scans the entity's recent tasks, refreshing each one, and returns the first whose name
        /// matches case-insensitively and whose state is neither error nor success. Returns null
        /// when there is none.
        /// </summary>
        internal static Task FindInProgressTaskByName(ManagedEntity entity, string name)
        {
            Task[] tasks = Task.CreateArray(entity.Conn, entity.RefreshRecentTask());
            foreach (Task task in tasks)
            {
                task.RefreshAll();
                if (string.Compare(task.Name, name, true) == 0)
                {
                    if ((task.State != TaskInfoState.error) && (task.State != TaskInfoState.success))
                    {
                        return task;
                    }
                }
            }
            return null;
        }
        #endregion

        #region define connection
        /// <summary>
        /// Adds every info.* path used by the accessors below, with its value type, to the base
        /// table.
        /// </summary>
        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> dictionary = base.CreatePropertyTable();
            dictionary.Add(PROP_Key, typeof(string));
            dictionary.Add(PROP_Progress, typeof(int));
            dictionary.Add(PROP_State, typeof(TaskInfoState));
            dictionary.Add(PROP_Fault, typeof(LocalizedMethodFault));
            dictionary.Add(PROP_Result, typeof(object));
            dictionary.Add(PROP_Cancelable, typeof(bool));
            dictionary.Add(PROP_Name, typeof(string));
            dictionary.Add(PROP_DescriptionId, typeof(string));
            dictionary.Add(PROP_EventChainId, typeof(int));
            return dictionary;
        }

        /// <summary>
        /// Maps each reference through conn.CreateTask. The output array has the same length and
        /// order as the input.
        /// </summary>
        public static Task[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            return Array.ConvertAll(mors, conn.CreateTask);
        }

        public static Task[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            return Array.ConvertAll(ocs, conn.CreateTask);
        }
        #endregion

        #region Properties
        #region info.key
        public static string PROP_Key { get { return "info.key"; } }
        public string Key
        {
            get
            {
                object val = GetProperty(PROP_Key);
                return (string)val;
            }
        }
        public string RefreshKey()
        {
            object val = Refresh(PROP_Key);
            return (string)val;
        }
        public void TouchKey()
        {
            Touch(PROP_Key);
        }
        #endregion

        #region info.progress
        public static string PROP_Progress { get { return "info.progress"; } }
        /// <summary>
        /// GetProperty reads the value the object already holds, and RefreshProgress goes through
        /// Refresh. Both return 0 when no value is present.
        /// </summary>
        public int Progress
        {
            get
            {
                object val = GetProperty(PROP_Progress);
                if (val != null)
                {
                    return (int)val;
                }
                return 0;
            }
        }
        public int RefreshProgress()
        {
            object val = Refresh(PROP_Progress);
            if (val != null)
            {
                return (int)val;
            }
            return 0;
        }
        public void TouchProgress()
        {
            Touch(PROP_Progress);
        }
        #endregion

        #region info.state
        public static string PROP_State { get { return "info.state"; } }
        /// <summary>
        /// A missing state is reported as error, so callers treat it as a finished failure rather
        /// than an in-progress task.
        /// </summary>
        public TaskInfoState State
        {
            get
            {
                object val = GetProperty(PROP_State);
                if (val != null)
                {
                    return (TaskInfoState)val;
                }
                return TaskInfoState.error;
            }
        }
        public TaskInfoState RefreshState()
        {
            object val = Refresh(PROP_State);
            if (val != null)
            {
                return (TaskInfoState)val;
            }
            return TaskInfoState.error;
        }
        public void TouchState()
        {
            Touch(PROP_State);
        }
        #endregion

        #region info.error
        public static string PROP_Fault { get { return "info.error"; } }
        public LocalizedMethodFault Fault
        {
            get
            {
                object val = GetProperty(PROP_Fault);
                return (LocalizedMethodFault)val;
            }
        }
        public LocalizedMethodFault RefreshFault()
        {
            object val = Refresh(PROP_Fault);
            return (LocalizedMethodFault)val;
        }
        public void TouchFault()
        {
            Touch(PROP_Fault);
        }
        #endregion

        #region info.result
        public static string PROP_Result { get { return "info.result"; } }
        /// <summary>
        /// Untyped, since the result may be a managed object reference or a data object. The
        /// Get*Result methods cast it.
        /// </summary>
        public object Result
        {
            get
            {
                object val = GetProperty(PROP_Result);
                return val;
            }
        }
        public object RefreshResult()
        {
            object val = Refresh(PROP_Result);
            return val;
        }
        public void TouchResult()
        {
            Touch(PROP_Result);
        }
        #endregion

        #region info.cancelable
        public static string PROP_Cancelable { get { return "info.cancelable"; } }
        /// <summary>
        /// Missing values read as false, so the task is treated as not cancelable.
        /// </summary>
        public bool Cancelable
        {
            get
            {
                object val = GetProperty(PROP_Cancelable);
                return (val != null && (bool)val);
            }
        }
        public bool RefreshCancelable()
        {
            object val = Refresh(PROP_Cancelable);
            return (val != null && (bool)val);
        }
        public void TouchCancelable()
        {
            Touch(PROP_Cancelable);
        }
        #endregion

        #region info.name
        public static string PROP_Name { get { return "info.name"; } }
        public string Name
        {
            get
            {
                object val = GetProperty(PROP_Name);
                return (string)val;
            }
        }
        public string RefreshName()
        {
            object val = Refresh(PROP_Name);
            return (string)val;
        }
        public void TouchName()
        {
            Touch(PROP_Name);
        }
        #endregion

        #region info.descriptionId
        public static string PROP_DescriptionId { get { return "info.descriptionId"; } }
        public string DescriptionId
        {
            get
            {
                object val = GetProperty(PROP_DescriptionId);
                return (string)val;
            }
        }
        public string RefreshDescriptionId()
        {
            object val = Refresh(PROP_DescriptionId);
            return (string)val;
        }
        public void TouchDescriptionId()
        {
            Touch(PROP_DescriptionId);
        }
        #endregion

        #region info.eventChainId
        public static string PROP_EventChainId { get { return "info.eventChainId"; } }
        /// <summary>
        /// Returns -1 when no chain id is present. Activate treats only 0 as having no chain.
        /// </summary>
        public int EventChainId
        {
            get
            {
                object val = GetProperty(PROP_EventChainId);
                if (val != null)
                {
                    return (int)val;
                }
                return -1;
            }
        }
        public int RefreshEventChainId()
        {
            object val = Refresh(PROP_EventChainId);
            if (val != null)
            {
                return (int)val;
            }
            return -1;
        }
        public void TouchEventChainId()
        {
            Touch(PROP_EventChainId);
        }
        #endregion
        #endregion
        #endregion
    }
}
