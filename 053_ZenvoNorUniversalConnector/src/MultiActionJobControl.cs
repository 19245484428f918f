/*
 * Runs one job whose actions each target a model of type T, looked up by id. Constructors fill
 * paramsets, which maps each id to the extra arguments for its action, and register every value
 * under a numbered ParameterList key for the inherited validation. GetActionOrder reads each id's
 * model in one transaction, passes it through IsExistPermission, and builds the actions by
 * reflectively calling the static ActionOrder factory named by asName plus "Order". The delegate
 * setters let callers replace or extend validation and hook in before and during action building.
 * They must be set before the job is invoked; InvokeImpl then runs the job and returns its id.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using System.Globalization;
using System.Diagnostics;
using System.Threading;

namespace ZenvoNor.UniversalConnector
{
    internal abstract class MultiActionJobControl<T> : JobOperation<string>
        where T : ModelBase
    {
        #region GubunList

        /// <summary>
        /// The text SetTargetForSkipParameterCheck searches for inside the ParameterList keys that
        /// SetParamsets builds.
        /// </summary>
        private const string elseParamsKey = "elseParams";

        /// <summary>
        /// Every id receives the same elseParams array. A duplicate id overwrites its earlier entry
        /// but is still registered again for validation under a new index. With no extra arguments
        /// elseParams is empty, which only fits a factory that takes exactly three parameters.
        /// </summary>
        internal MultiActionJobControl(Guid[] actionKeyModelIds,
                                        UserAccountType authority, string asName,
                                        params object[] elseParams)
            :
            this(authority, asName)
        {
            this.currentMethodParams = System.Reflection.MethodInfo.GetCurrentMethod().GetParameters();
            // GetCurrentMethod here returns this constructor, so the key uses the name
            // actionKeyModelIds. After the chained constructor's two entries it becomes
            // Parameter2_actionKeyModelIds.
            this.AddParameterCheckTarget(this.currentMethodParams[0].Name, actionKeyModelIds);

            if (actionKeyModelIds != null)
            {
                foreach (var machineIdentifier in actionKeyModelIds)
                {
                    this.SetParamsets(machineIdentifier, elseParams);
                }
            }
        }

        protected MultiActionJobControl(UserAccountType authority, string asName)
        {
            this.authority = authority;
            this.asName = asName;

            // Registers Parameter0_authority and Parameter1_asName, taking the names from this
            // constructor's own parameters.
            this.currentMethodParams = System.Reflection.MethodInfo.GetCurrentMethod().GetParameters();
            this.AddParameterCheckTarget(this.currentMethodParams[0].Name, authority);
            this.AddParameterCheckTarget(this.currentMethodParams[1].Name, asName);

            // The stack is captured now, while the API method that built this control is still a
            // caller. Name later searches this snapshot, not the stack at the moment it is read.
            this.stackTraceShapShot = new StackTrace();
        }

        #endregion


        #region TrueFalseList

        private bool actionIsSync = false;

        /// <summary>
        /// Setting this also sets ActionIsSync, so a synchronous job gets actions with the Success
        /// condition. ActionIsSync can be set afterwards to override that.
        /// </summary>
        protected internal bool JobIsSync
        {
            get
            {
                return this.IsSync;
            }
            set
            {
                this.IsSync = value;
                this.ActionIsSync = value;
            }
        }

        protected internal bool ActionIsSync
        {
            get { return this.actionIsSync; }
            set { this.actionIsSync = value; }
        }

        private bool isAsyncJobReport = false;

        /// <summary>
        /// Only has an effect for asynchronous jobs; see InvokeImpl.
        /// </summary>
        protected internal bool IsAsyncJobReport
        {
            get { return this.isAsyncJobReport; }
            set { this.isAsyncJobReport = value; }
        }

        /// <summary>
        /// When true, GetActionOrder locks and immediately unlocks every key id before any action
        /// is built.
        /// </summary>
        protected internal bool CheckActionKeyModelsReservation { get; set; }

        private bool severalActionKeysToOneAction = false;

        /// <summary>
        /// When true, GetActionOrder builds a single action that receives all permitted models as
        /// an array, using the extra arguments of the first of them.
        /// </summary>
        protected internal bool SeveralActionKeysToOneAction
        {
            get { return this.severalActionKeysToOneAction; }
            set { this.severalActionKeysToOneAction = value; }
        }

        #endregion
        

        #region SetTargetForSkipParameterChecks

        protected internal int[] SetTargetForSkipParameterCheck
        {
            set
            {
                // Only keys already registered can be removed, so this must be set after the
                // constructors have stored the parameter sets. Keys are collected first and
                // removed after the loop, so the key enumeration is not modified while it runs.
                List<string> targetKeyList = new List<string>();

                foreach (int index in value)
                {
                    foreach (var key in this.ParameterList.Keys)
                    {
                        if (key.Contains(elseParamsKey + index))
                        {
                            targetKeyList.Add(key);
                        }
                    }
                }

                targetKeyList.ForEach((key) => { this.ParameterList.Remove(key); });
                // Kept for AddOriginalAsParameterCheck, which reads it when validation runs, not
                // when it is set.
                this.skippedParameterIndexes = value;
            }
        }

        #endregion


        #region SetMethodDelegate

        protected internal MethodOfOriginalParameterCheckDelegate ReplaceAsParameterCheck { set { replaceAsParameterCheck = value; } }

        /// <summary>
        /// The additional check, called while the parameters are checked with each action key model (read as the
        /// jobs' model type, T) and its parameter at each index that SetTargetForSkipParameterCheck skipped; it
        /// throws on a wrong value.
        /// </summary>
        protected internal Action<ModelBase, object> AddOriginalAsParameterCheck
        {
            set
            {
                // The wrapper ignores errParameterName, so the supplied check can only report a
                // bad value by throwing. It opens its own transaction and re-reads the model for
                // every skipped index that the id's argument array reaches. Indexes beyond the
                // array are ignored; for example, index 2 with a two-element array is skipped.
                addOriginalAsParameterCheck = (ref string errParameterName) =>
                {
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        foreach (KeyValuePair<Guid, object[]> paramset in this.paramsets)
                        {
                            foreach (int index in this.skippedParameterIndexes)
                            {
                                if (index < paramset.Value.Length)
                                {
                                    value(this.GetModelFromActionKeyModelId(session, paramset.Key), paramset.Value[index]);
                                }
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// The parameter indexes whose check SetTargetForSkipParameterCheck skipped.
        /// </summary>
        private int[] skippedParameterIndexes = new int[0];

        /// <summary>
        /// Runs at the start of GetActionOrder, before any transaction is opened.
        /// </summary>
        protected internal MethodOfNoParameterAndVoidDelegate OriginalProcessBeforeGetActionOrder { set { asParametersOriginalProcess = value; } }

        /// <summary>
        /// Names a GeneralParameter whose integer value caps the number of ids. If this is left
        /// unset, no cap is checked.
        /// </summary>
        protected internal string GeneralParameterNameOfMaxKeyCount { set { this.generalParameterNameOfMaxKeyCount = value; } }

        /// <summary>
        /// Called for each model read in GetActionOrder, with the open session, before the
        /// permission filter, so it also runs for models that are then dropped.
        /// </summary>
        protected internal MethodOfModelParameterDelegate EachModelOriginalProcess { set { this.eachModelOriginalProcess = value; } }

        /// <summary>
        /// The running index keeps keys distinct when a name repeats; for example, actionKeyModelId
        /// is registered once per SetParamsets call.
        /// </summary>
        protected internal void AddParameterCheckTarget(string key, object param)
        {
            this.ParameterList.Add("Parameter" + parameterListIndex + "_" + key, param);
            parameterListIndex++;
        }

        protected internal CheckMethodOfModelParameterDelegate IsExistPermission { get { return this.isExistPermission; } set { this.isExistPermission = value; } }

        public delegate bool CheckMethodOfModelParameterDelegate(ModelBase modelBase);
        /// <summary>
        /// Defaults are: no replacement check, a do-nothing additional check, pre-process and
        /// per-model process, and a permission filter that keeps every model.
        /// </summary>
        private MethodOfOriginalParameterCheckDelegate replaceAsParameterCheck = null;
        private MethodOfOriginalParameterCheckDelegate addOriginalAsParameterCheck = new MethodOfOriginalParameterCheckDelegate((ref string errParameterName) => { return; });
        private MethodOfNoParameterAndVoidDelegate asParametersOriginalProcess = new MethodOfNoParameterAndVoidDelegate(() => { return; });
        private string generalParameterNameOfMaxKeyCount = null;
        private MethodOfModelParameterDelegate eachModelOriginalProcess = new MethodOfModelParameterDelegate((session, m) => { return; });
        private CheckMethodOfModelParameterDelegate isExistPermission = new CheckMethodOfModelParameterDelegate((m) => { return true; });

        #endregion


        #region OperationsOfRole

        protected override UserAccountType Authority
        {
            get { return this.authority; }
        }

        protected override ElementType TargetResourceType
        {
            get { return this.m_TargetResourceType; }
        }

        #endregion


        #region SettingsParameter

        private UserAccountType authority;
        private string name;
        private StackTrace stackTraceShapShot = null;

        private string asName;

        protected System.Reflection.ParameterInfo[] currentMethodParams;

        private int parameterListIndex;

        protected override string Name
        {
            get
            {
                // The result is cached after the first successful lookup.
                if (!string.IsNullOrEmpty(this.name))
                {
                    return this.name;
                }

                int count = 0;
                System.Reflection.MethodBase currentCaller;

                // Walks the captured frames from the innermost outward, taking each frame's method
                // name, and stops at the first method of UniversalConnectorServer that carries
                // APIAttribute. That name becomes Name and, through PrivilegeKeyword, the default
                // privilege keyword.
                while (true)
                {
                    StackFrame frame = this.stackTraceShapShot.GetFrame(count);
                    currentCaller = frame.GetMethod();
                    this.name = currentCaller.Name;
                    count++;
                    if (count >= this.stackTraceShapShot.FrameCount)
                    {
                        // If the walk reaches the last frame first, a fixed text naming
                        // MachineJobControl is used, whichever subclass is running.
                        this.name = typeof(MachineJobControl).Name + "(Caller Method is Unknown)";
                        break;
                    }

                    if (currentCaller.DeclaringType == typeof(UniversalConnectorServer) &&
                        Attribute.IsDefined(currentCaller, typeof(UniversalConnectorServer.APIAttribute)))
                    {
                        break;
                    }
                }
                return this.name;
            }
        }

        /// <summary>
        /// Maps each key id to its extra factory arguments; GetActionOrder walks the keys in
        /// enumeration order to assign sequence numbers.
        /// </summary>
        private Dictionary<Guid, object[]> paramsets = new Dictionary<Guid, object[]>();

        internal Dictionary<Guid, object[]> Paramsets
        {
            get { return this.paramsets; }
        }

        protected void SetParamsets(Guid actionKeyModelId, object[] elseParams)
        {
            this.paramsets[actionKeyModelId] = elseParams;

            // GetCurrentMethod here returns SetParamsets, so the id is registered under the name
            // actionKeyModelId and each extra value under "{id}:elseParams{i}". For example, after
            // a constructor with ids, the first id gives Parameter3_actionKeyModelId and
            // Parameter4_{id}:elseParams0. An id set again replaces its stored array, but its old
            // values stay registered.
            this.currentMethodParams = System.Reflection.MethodInfo.GetCurrentMethod().GetParameters();
            this.AddParameterCheckTarget(this.currentMethodParams[0].Name, actionKeyModelId);
            for (int i = 0; i < elseParams.Length; i++)
            {
                string key = actionKeyModelId.ToString() + ":elseParams" + i;
                this.AddParameterCheckTarget(key, elseParams[i]);
            }
        }

        /// <summary>
        /// Message for the ArgumentException thrown when an id has no model; it is empty unless a
        /// subclass overrides it.
        /// </summary>
        protected virtual string ArgumentExceptionMessageTargetNotFound { get { return string.Empty; } }

        private List<string> noOperationTargetNameList = new List<string>();

        protected List<string> NoOperationTargetNameList
        {
            get
            {
                // Reading the list after it was set to null yields a fresh empty list.
                if (this.noOperationTargetNameList == null)
                {
                    this.noOperationTargetNameList = new List<string>();
                }
                return this.noOperationTargetNameList;
            }
            set { this.noOperationTargetNameList = value; }
        }

        /// <summary>
        /// 役割チェックのための引数を保持するフィールド。
        /// </summary>
        private bool m_CheckRolePermission = false;
        private string m_PrivilegeKeyword = String.Empty;
        private List<Guid> m_TargetResourceIdList = new List<Guid>();
        private ElementType m_TargetResourceType;
        /// <summary>
        /// Until SetRoleCheckParam runs, CheckRolePermission stays false and
        /// ThrowExceptionNoAuthority stays true.
        /// </summary>
        private bool m_ThrowExceptionNoAuthority = true;

        protected override bool CheckRolePermission
        {
            get { return m_CheckRolePermission; }
        }

        protected override string PrivilegeKeyword
        {
            get
            {
                // An empty keyword falls back to Name, the API method found on the captured stack.
                if (String.IsNullOrEmpty(m_PrivilegeKeyword))
                {
                    return this.Name;
                }
                return m_PrivilegeKeyword;
            }
        }

        protected override List<Guid> TargetResourceIdList
        {
            get { return this.m_TargetResourceIdList; }
        }

        protected override bool ThrowExceptionNoAuthority
        {
            get { return this.m_ThrowExceptionNoAuthority; }
        }

        /// <summary>
        /// 役割（Role）チェックのための値を取得するメソッド。
        /// </summary>
        /// <param name="targetIds">役割単位操作の対象資源の識別子リスト。nullか要素数0の場合は制御をスキップする。</param>
        /// <param name="targetType">役割単位操作の対象資源の種類。</param>
        /// <param name="isThrowException">Roleチェックメソッド内で例外を発生させるかのフラグ。例外処理の都合上、基本的にはfalseを指定する。</param>
        /// <param name="keyword">ログに残す時の特権キーワード。</param>
        protected virtual void SetRoleCheckParam(List<Guid> targetIds, ElementType targetType, bool isThrowException, string keyword)
        {
            // Replaces all five role-check values at once; targetIds is stored by reference, not
            // copied.
            this.m_CheckRolePermission = true;
            this.m_TargetResourceIdList = targetIds;
            this.m_TargetResourceType = targetType;
            this.m_ThrowExceptionNoAuthority = isThrowException;
            this.m_PrivilegeKeyword = keyword;
        }

        #endregion

        #region HandlingFrameWorkForWebAPI

        protected override string InvokeImpl()
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();

            var events = new EventBase[] { this.EventData };
            // Constructing the Job calls GetActionOrder, where IsExistPermission fills
            // NoOperationTargetNameList, so the log below sees the final list.
            var job = new Job(events, this.GetActionOrder());

            if (this.NoOperationTargetNameList != null &&
                this.NoOperationTargetNameList.Count > 0)
            {
                // Skipped names are joined without spaces, for example "A,B", and logged as
                // information; the job still runs for the rest.
                string foldingTargetNameList = string.Join(",", this.NoOperationTargetNameList.ToArray());
                ManagementLog.InformationLog(
                    this.EventData.ID,
                    EventHistoryLevel.IgnoreLogging,
                    string.Format(CultureInfo.CurrentCulture,
                                    Resource.ExecuteExceptionCannotActInRole,
                                    foldingTargetNameList));
            }

            this.OutputInformationLog();

            // For an asynchronous job with reporting switched on, starting the job and posting its
            // RunningAsyncJobReport both happen under one lock on BlackBoardManager.BlackBoard.
            // lockGotFlag ensures the lock is released only if it was actually taken.
            if (!this.IsSync && this.isAsyncJobReport)
            {
                bool lockGotFlag = false;
                try
                {
                    Monitor.Enter(BlackBoardManager.BlackBoard, ref lockGotFlag);
                    job.DoJob(this.IsSync);
                    var jobReport = new RunningAsyncJobReport(job.JobId);
                    BlackBoardManager.WriteMessage(jobReport);
                }
                finally
                {
                    if (lockGotFlag)
                    {
                        Monitor.Exit(BlackBoardManager.BlackBoard);
                    }
                }
            }
            else
            {
                job.DoJob(this.IsSync);
            }

            if (Logging)
            {
                Logger.DebugLogging(DLevel.PROCESS, "JobId : " + job.JobId);
            }

            watch.Stop();

            return this.GetResult(job);
        }

        #endregion


        #region ActionOrderGet

        protected abstract T GetModelFromActionKeyModelId(Transaction session, Guid identifier);

        protected override ActionOrder[] GetActionOrder()
        {
            // Runs before the transaction is opened and before any model is read.
            this.asParametersOriginalProcess();

            List<ActionOrder> actions = new List<ActionOrder>();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                if (!string.IsNullOrEmpty(this.generalParameterNameOfMaxKeyCount))
                {
                    // The cap defaults to 20 when the named parameter is missing or its value is
                    // not an integer. For example, a value of "50" allows 50 ids, and 51 ids throw
                    // ExecutionLimited.
                    int maxKeyCount = 20;
                    var dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.GeneralParameter>();
                    GeneralParameter param = dao.Read(this.generalParameterNameOfMaxKeyCount);
                    if (param != null)
                    {
                        int temp = 0;
                        if (int.TryParse(param.Value, out temp))
                        {
                            maxKeyCount = temp;
                        }
                    }

                    if (paramsets.Keys.Count > maxKeyCount)
                    {
                        throw new ArgumentException(
                            string.Format(CultureInfo.CurrentCulture,
                                            Resource.ExecutionLimited,
                                            maxKeyCount.ToString()));
                    }
                }

                List<T> models = new List<T>();
                foreach (var modelId in paramsets.Keys)
                {
                    Logger.DebugLogging(DLevel.PROCESS, "TargetModel Identifier     : " + modelId);
                    T m = this.GetModelFromActionKeyModelId(session, modelId);

                    // Any id without a model fails the whole call before later ids are read.
                    if (m == null)
                    {
                        throw new ArgumentException(this.ArgumentExceptionMessageTargetNotFound);
                    }

                    this.eachModelOriginalProcess(session, m);

                    // Models filtered out here get no action; the default filter keeps them all.
                    if (this.IsExistPermission(m))
                    {
                        models.Add(m);
                    }
                }

                if (this.CheckActionKeyModelsReservation)
                {
                    // Locks every key id, including ones the filter dropped, and releases them
                    // straight away. This happens before any action order is built.
                    this.UnlockResource(this.LockResource(new List<Guid>(paramsets.Keys).ToArray()));
                }

                // asName plus "Order" must name a public static method of ActionOrder: it is
                // invoked with a null target, and GetMethod finds only public methods and throws
                // AmbiguousMatchException if the name is overloaded.
                System.Reflection.MethodInfo actionOrderCreateMethod = typeof(ActionOrder).GetMethod(this.asName + "Order");

                int sequenceValue = 0;

                foreach (var modelTarget in models)
                {
                    // The arguments are the empty Guid, the sequence number, the model (or all
                    // models), and then the id's extra values. For example, with a five-parameter
                    // factory, elseParams[0] and [1] fill slots 3 and 4; further values are
                    // ignored, and too few make Array.Copy throw. The lookup by ElementId relies
                    // on it matching the id the model was read by.
                    object[] parameters = new object[actionOrderCreateMethod.GetParameters().Length];
                    parameters[0] = Guid.Empty;
                    parameters[1] = sequenceValue;
                    parameters[2] = this.SeveralActionKeysToOneAction ? models.ToArray() : modelTarget;
                    Array.Copy(paramsets[modelTarget.ElementId], 0, parameters, 3, parameters.Length - 3);

                    ActionOrder action = (ActionOrder)actionOrderCreateMethod.Invoke(null, parameters);
                    if (this.actionIsSync)
                    {
                        action.Condition = PolicyActionCondition.Success.ToString();
                    }
                    else
                    {
                        action.Condition = PolicyActionCondition.Nothing.ToString();
                    }

                    action.Description += this.SeveralActionKeysToOneAction ? "" : string.Format(Culture, " ({0})", this.GetActionKeyModelName(modelTarget));
                    var targetName = this.SeveralActionKeysToOneAction ? "SeveralTargets" : this.GetActionKeyModelName(modelTarget);
                    Logger.DebugLogging(DLevel.PROCESS, action.Action + "Order: Target is " + targetName);
                    actions.Add(action);

                    // Only one action is built for all the models, so the sequence stays 0.
                    if (this.SeveralActionKeysToOneAction)
                    {
                        break;
                    }
                    sequenceValue++;
                }
            }

            return actions.ToArray();
        }

        protected virtual string GetActionKeyModelName(T actionKeyModel)
        {
            return actionKeyModel.ElementId.ToString();
        }

        #endregion


        #region ResultGet

        /// <exception cref="System.Exception">The already set error message is set.</exception>
        protected override string GetResult(Job job)
        {
            // Only the first action frame is examined, and only for a synchronous job. Its stored
            // exception is rethrown; otherwise the job id is returned.
            if (job.IsSync && job.GetActionFrame().Length > 0)
            {
                Exception e;
                if ((e = job.GetActionFrame()[0].HappenedException) != null)
                {
                    throw e;
                }
            }

            return job.JobId;
        }

        #endregion


        #region ArgsCheck

        protected override void ValidateParameter()
        {
            string errParam = null;
            // A replacement check skips both the inherited validation and the additional check.
            // Either path reports a bad parameter by setting errParam, which becomes a single
            // ArgumentException below. The default additional check and the
            // AddOriginalAsParameterCheck wrapper never set errParam.
            if (this.replaceAsParameterCheck != null)
            {
                this.replaceAsParameterCheck(ref errParam);
            }
            else
            {
                base.ValidateParameter();
                this.addOriginalAsParameterCheck(ref errParam);
            }

            if (!string.IsNullOrEmpty(errParam))
            {
                throw new ArgumentException(string.Format(this.GetLocalizedMessage(ArgumentExceptionResourceKey), errParam));
            }
        }

        #endregion
    }
}
