using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

using ParamsDescription = ZenvoNor.ActionSequence.Parts.PartBase.ParamsDescription;

namespace ZenvoNor.ActionSequence
{

    /// <summary>
    /// The class to execute Action Sequence.
    /// </summary>
    public class ActionSequenceExecution : IDisposable
    {

        /// <summary>Dictionary of property that is description.</summary>
        private static Dictionary<Type, string> featureNames = new Dictionary<Type, string>();

        /// <summary>event showing completion.</summary>
        private event EventHandler completed;
        /// <summary>Occurrence when completed.</summary>
        public event EventHandler Completed
        {
            add
            {
                completed += value;
            }
            remove
            {
                completed -= value;
            }
        }

        ///<summary>Event to pass the progress report to other modules.</summary>
        private event EventHandler progressChanged;
        ///<summary>Event to pass the progress report to other modules.</summary>
        public event EventHandler ProgressChanged
        {
            add
            {
                progressChanged += value;
            }
            remove
            {
                progressChanged -= value;
            }
        }

        ///<summary>Represents a method that handles the event of the pass of HappenedException occurrence.</summary>
        private event EventHandler abortWithException;
        ///<summary>Represents a method that handles the event of the pass of HappenedException occurrence.</summary>
        public event EventHandler AbortWithException
        {
            add
            {
                abortWithException += value;
            }
            remove
            {
                abortWithException -= value;
            }
        }

        /// <summary>Event used to notify Describe Phrase.</summary>
        private event EventHandler descriptionChanged;
        /// <summary>Event used to notify Describe Phrase.</summary>
        public event EventHandler DescriptionChanged
        {
            add
            {
                descriptionChanged += value;
            }
            remove
            {
                descriptionChanged -= value;
            }
        }

        /// <summary>Event used to notify Describe Phrase and level.</summary>
        private event EventHandler descriptionWithLevelChanged;
        /// <summary>Event used to notify Describe Phrase and level.</summary>
        public event EventHandler DescriptionWithLevelChanged
        {
            add
            {
                descriptionWithLevelChanged += value;
            }
            remove
            {
                descriptionWithLevelChanged -= value;
            }
        }

        /// <summary>Variable used to check if canceled.</summary>
        private bool isCanceled = false;
        /// <summary>Property used to check if canceled.</summary>
        public bool IsCanceled
        {
            get { return isCanceled; }
            private set { isCanceled = value; }
        }

        /// <summary>Mutex shared by all executions to serialize the lock processing.</summary>
        private static Mutex Lock1stMutex;

        /// <summary>List of the action executions.</summary>
        private List<ActionExecution> actionExecutionList;

        /// <summary>Arguments of the execution.</summary>
        private Dictionary<string, Argument> argumentList;

        /// <summary>Parameters passed by the caller.</summary>
        private Dictionary<string, object> inputParameter;

        /// <summary>JobID.</summary>
        private string jobID;

        /// <summary>Assembly that holds the model types.</summary>
        private Assembly modelAssembry;

        /// <summary>ActionSequence name.</summary>
        private string functionName;

        /// <summary>Server group that changes the customizing file to see.</summary>
        private string customizeGroupPath;

        /// <summary>ActionSequence read from xml.</summary>
        private ZenvoNor.ActionSequence.Xsd.ActionSequence node;

        /// <summary>Whether the lock has finished.</summary>
        private bool isLocked;

        /// <summary>Instance of the stand alone part.</summary>
        private PartsFrameWork standAlonePartInstance;

        /// <summary>Whether the stand alone part is executed.</summary>
        private bool isStandAlonePart;

        /// <summary>Whether the customize file is used.</summary>
        private bool isCustomize;

        /// <summary>Total weight of the actions.</summary>
        private int totalWeight;

        /// <summary>Denominator of the total progress.</summary>
        private int totalProgressDenominator;

        /// <summary>Operation target.</summary>
        private object target;

        /// <summary>Whether multiple machines are targeted.</summary>
        private bool isMultiTarget;

        /// <summary>
        /// Returns a list of operation target.
        /// </summary>
        /// <returns>List of operation target</returns>
        public List<ZenvoNor.Model.ModelBase> OperationTargetList()
        {
            List<ZenvoNor.Model.ModelBase> results = new List<ZenvoNor.Model.ModelBase>();

            foreach (KeyValuePair<string, Argument> pair in argumentList)
            {
                // There is no object to operate if the argument is null reference.
                if ((pair.Value != null) && (pair.Value.OperationTargetFlag == true) && (pair.Value.Data != null))
                {
                    // Process if the argument is array.
                    if (pair.Value.Data.GetType().IsArray == true)
                    {
                        // This cast requires an array of reference type. An array of value types
                        // throws InvalidCastException.
                        object[] list = (object[])pair.Value.Data;
                        foreach (object obj in list)
                        {
                            if (obj is ZenvoNor.Model.ModelBase)
                            {
                                results.Add(obj as ZenvoNor.Model.ModelBase);
                            }
                        }
                    }
                    else
                    {
                        if (pair.Value.Data is ZenvoNor.Model.ModelBase)
                        {
                            results.Add(pair.Value.Data as ZenvoNor.Model.ModelBase);
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Get parameter list of ActionSequence execution
        /// </summary>
        public Dictionary<string, object> ArgumentList
        {
            get
            {
                Dictionary<string, object> results = new Dictionary<string, object>();

                foreach (KeyValuePair<string, Argument> pair in argumentList)
                {
                    // Set only input parameter and refrence parameter.
                    if ((pair.Value.InOut.ToLower() == "target") || (pair.Value.InOut.ToLower() == "ref") || (pair.Value.InOut.ToLower() == "out"))
                    {
                        // NULL copy is
                        if (pair.Value.Data == null)
                        {
                            results.Add(pair.Key, pair.Value.Data);
                        }
                        else
                        {
                            // Values are returned as DataContract deep copies, so callers cannot
                            // change the live arguments. A copy failure is logged and returns null
                            // for that key.
                            results.Add(pair.Key, ActionSequenceExecution.DeepCopy(pair.Value.Data));
                        }
                    }
                }

                return results;
            }
        }

        /// <summary>
        /// DataContractSerializer use, which devotes a deep copy.
        /// </summary>
        /// <param name="source">Object that you want the deep copy</param>
        /// <returns>Object that deep copy was done</returns>
        private static object DeepCopy(object source)
        {

            object returnValue = null;

            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    DataContractSerializer serializer = new DataContractSerializer(source.GetType());
                    serializer.WriteObject(ms, source);
                    ms.Position = 0;
                    returnValue = serializer.ReadObject(ms);
                }
            }
            catch (Exception ex)
            {
                // Any serialization failure is swallowed after logging, so the caller receives
                // null.
                PartsLog.Logger(DLevel.ERROR, "Failed copy. ({0}) {1}", source.GetType().FullName, ex.Message);
            }

            return returnValue;
        }

        /// <summary>Value to hold description</summary>
        private string description = Resource.AS_INTERNAL_PROGRESS_START;
        /// <summary>Property to hold description.</summary>
        public string Description
        {
            get
            {
                return description;
            }
            private set
            {
                // A null or unchanged value is ignored, so DescriptionChanged fires only on a real
                // change.
                if (this.description == value || value == null)
                {
                    return;
                }

                this.description = value;
                if (this.descriptionChanged != null)
                {
                    this.descriptionChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// It is differing from normal Description, Description changes to a level included (Key:FUNCTIONNAME, Value:DescribeLevelMessageEventArgs).
        /// Main use is log.
        /// </summary>
        /// <param name="source">Source</param>
        /// <param name="args">Event argument</param>
        private void DescriptionWithLevel(object source, System.EventArgs args)
        {
            MessageEventArgs messageArgs = args as MessageEventArgs;

            // Refuse if it is not a processing corresponding to notification specification of this.
            if (messageArgs == null)
            {
                return;
            }
            if (messageArgs.Message == null)
            {
                return;
            }

            // This writes the field directly, so DescriptionChanged is not raised. Only
            // DescriptionWithLevelChanged fires, and the original arguments are passed on.
            this.description = messageArgs.Message;
            if (this.descriptionWithLevelChanged != null)
            {
                this.descriptionWithLevelChanged(this, args);
            }
        }

        /// <summary>
        /// Event log parameter description
        /// </summary>
        private Dictionary<string, string> EventLogParameterList = new Dictionary<string, string>();

        /// <summary>Value to hold progress.</summary>
        private int totalProgress = 0;
        /// <summary>Property to hold progress.</summary>
        public int TotalProgress
        {
            get
            {
                return totalProgress;
            }
            private set
            {
                if (this.totalProgress == value)
                {
                    return;
                }
                this.totalProgress = value;
                if (this.progressChanged != null)
                {
                    this.progressChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>Value to hold happened exception.</summary>
        private Exception happenedException;
        /// <summary>HappenedException</summary>
        public Exception HappenedException
        {
            get
            {
                return happenedException;
            }
            private set
            {
               
                // Each assignment writes a CANCEL or ERROR event log entry before subscribers are
                // notified. CancelActionException maps to CANCEL and every other exception maps to
                // ERROR.
                happenedException = value;
                if (happenedException is CancelActionException)
                {
                    PutStartEventLog("CANCEL", Resource.CANCELED_PREFIX, Resource.CANCELED_SUFFIX);
                }
                else
                {
                    PutStartEventLog("ERROR", Resource.ABORTED_PREFIX, Resource.ABORTED_SUFFIX);
                }
                if (this.abortWithException != null)
                {
                    this.abortWithException(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Get the Call Function name.
        /// </summary>
        public string CurrentFunction
        {
            get
            {
                if (functionName == null)
                {
                    return string.Empty;
                }
                return functionName;
            }
        }

        #region Event Log
        /// <summary>
        /// Abbreviation of EventLogData
        /// </summary>
        private class EventLogData
        {

            /// <summary>
            /// Event label "START" or "END" or "ERROR" or "Cancel"
            /// </summary>
            private string label;

            /// <summary>
            /// Event log message
            /// </summary>
            private string message;
            /// <summary>
            /// MachineEventArgs.Machine passed parameter name
            /// </summary>
            private string targetParamName;
            /// <summary>
            /// MachineEventArgs.Machine passed parameter description
            /// </summary>
            private string targetParamDescription;
            /// <summary>
            /// MachineEventArgs.Machine passed parameter dexcription
            /// </summary>
            private string optionParamsString;
            /// <summary>
            /// optional parameter.
            /// </summary>
            private List<ZenvoNor.DataAccess.ReportMessage.ActionParameterModel> optionParams;

            /// <summary>
            /// type of EventLog
            /// </summary>
            private EventLogEntryType eventLevel;
            /// <summary>
            /// ID number of the message
            /// </summary>
            private int eventID;

            /// <summary>
            /// structure
            /// </summary>
            /// <param name="label">Event label "START" or "END" or "ERROR" or "Cancel"</param>
            /// <param name="eventLevel">type of EventLog</param>
            /// <param name="eventID">ID number of the message</param>
            /// <param name="message">Event log mesage</param>
            /// <param name="targetParamName">MachineEventArgs.Machine passed parameter name</param>
            /// <param name="targetParamDescription">MachineEventArgs.Machine passed parameter description</param>
            /// <param name="optionParamsString">MachineEventArgs.Machine passed parameter dexcription</param>
            /// <param name="optionParams">optional parameter</param>
            public EventLogData(string label, EventLogEntryType eventLevel, int eventID, string message, string targetParamName, string targetParamDescription, string optionParamsString, List<ZenvoNor.DataAccess.ReportMessage.ActionParameterModel> optionParams)
            {
                this.label = label;
                this.eventLevel = eventLevel;
                this.eventID = eventID;
                this.message = message;
                this.targetParamName = targetParamName;
                this.targetParamDescription = targetParamDescription;
                this.optionParamsString = optionParamsString;
                this.optionParams = optionParams;
            }

            /// <summary>
            /// Event label "START" or "END" or "ERROR" or "Cancel"
            /// </summary>
            public string Label
            {
                get
                {
                    return label;
                }
            }

            /// <summary>
            /// Event log message
            /// </summary>
            public string Message
            {
                get
                {
                    return message;
                }
            }

            /// <summary>
            /// MachineEventArgs.Machine passed parameter name
            /// </summary>
            public string TargetParamName
            {
                get
                {
                    return targetParamName;
                }
            }

            /// <summary>
            /// MachineEventArgs.Machine passed parameter description
            /// </summary>
            public string TargetParamDescription
            {
                get
                {
                    return targetParamDescription;
                }
            }

            /// <summary>
            /// MachineEventArgs.Machine passed parameter dexcription
            /// </summary>
            public string OptionParamsString
            {
                get
                {
                    return optionParamsString;
                }
            }

            /// <summary>
            /// optional parameter.
            /// </summary>
            public List<ZenvoNor.DataAccess.ReportMessage.ActionParameterModel> OptionParams
            {
                get
                {
                    return optionParams;
                }
            }

            /// <summary>
            /// type of EventLog
            /// </summary>
            public EventLogEntryType EventLevel
            {
                get
                {
                    return eventLevel;
                }
            }

            /// <summary>
            /// ID number of the message
            /// </summary>
            public int EventID
            {
                get
                {
                    return eventID;
                }
            }
        }

        /// <summary>
        /// Event log Data("START", "END" and "ERROR")
        /// </summary>
        private Dictionary<string, EventLogData> eventData = new Dictionary<string, EventLogData>();

        /// <summary>
        /// Event log data for stand alone part.
        /// </summary>
        private Dictionary<string, EventLogData> StandAlonePartEventData = new Dictionary<string, EventLogData>();

        /// <summary>
        /// Distribution of working group
        /// </summary>
        public Dictionary<Guid, string> assignedActionTable = new Dictionary<Guid, string>();

        #endregion

        /// <summary>
        /// Name of assigned machine
        /// when multiple execution not used.
        /// </summary>
        private string targetMachineName = "";


#pragma warning disable 1574

        /// <summary>
        /// Constructor
        /// </summary>
        /// Parameter comment was not written since it is unnecessary.
        public ActionSequenceExecution()
        {

            this.actionExecutionList = new List<ActionExecution>();

            // Create argumentList.
            this.argumentList = new Dictionary<string, Argument>();

            // Initialization of modelAssemblyIf modelAssemblyIsNull
            if (modelAssembry == null)
            {
                modelAssembry = Assembly.GetAssembly(typeof(ZenvoNor.Model.ModelBase));
            }

            //Initialization of Lock1stMutex If LockMutexIsNull
            if (Lock1stMutex == null)
            {
                Lock1stMutex = new System.Threading.Mutex();
            }
        }
#pragma warning restore 1574

        /// <summary>
        /// locking process to execute ban the simultaneous startup of ActionSequence.
        /// After locking finish, it is enabled to DB to register the lock information on host.
        /// Simultaneity startup ban also guarantees it.
        /// </summary>
        /// <param name="jobID">JobID</param>
        /// <param name="PartName">Stand alone part name</param>
        /// <param name="args">Argument</param>
        private void LockPart(string jobID, string PartName, Dictionary<string, object> args)
        {
            // Parameter descriptions decide, per argument, whether it is a log target. Arguments
            // the part does not describe default to false.
            this.standAlonePartInstance = new PartsFrameWork(PartName);
            foreach (KeyValuePair<string, object> pair in args)
            {
                Argument argument;
                bool logTarget = false;

                if ((this.standAlonePartInstance != null)
                && (this.standAlonePartInstance.Parts != null)
                && (this.standAlonePartInstance.Parts.PartsParametersDescription != null)
                && (this.standAlonePartInstance.Parts.PartsParametersDescription.ContainsKey(pair.Key))
                && (this.standAlonePartInstance.Parts.PartsParametersDescription[pair.Key] != null))
                {
                    logTarget = this.standAlonePartInstance.Parts.PartsParametersDescription[pair.Key].IsLogTarget;
                }

                if (pair.Value != null)
                {
                    // A null value has no runtime type, so its type is recorded as System.Object.
                    argument = new Argument("REF", pair.Value, pair.Value.GetType().FullName, pair.Key, logTarget);
                }
                else
                {
                    argument = new Argument("REF", pair.Value, "System.Object", pair.Key, logTarget);
                }
                this.argumentList.Add(pair.Key, argument);
            }

            // Set parameter to stand alone part.
            this.standAlonePartInstance.SetParameter(jobID, 2, args);

            // Stand alone part lock.
            this.standAlonePartInstance.Lock();
            this.isLocked = true;

            foreach (KeyValuePair<string, ZenvoNor.ActionSequence.Parts.PartBase.ParamsDescription> pair in this.standAlonePartInstance.Parts.PartsParametersDescription)
            {
                if ((pair.Value != null)
                && (pair.Value.Useage == ParamsDescription.UseageKind.Target))
                {
                    // Only the first TARGET parameter is considered. If the caller did not supply
                    // it, target stays null.
                    if (!args.ContainsKey(pair.Key))
                    {
                        break;
                    }
                    target = args[pair.Key];
                    break;
                }
            }
            //// Set the processing arguments list again because there are cases where the arguments rebuild.
            foreach (KeyValuePair<string, object> pair in this.standAlonePartInstance.ParameterList)
            {
                if (this.argumentList[pair.Key].Data != pair.Value)
                {
                    this.argumentList[pair.Key].Data = pair.Value;
                }
            }
        }

        /// <summary>
        /// Invoke the Stand alone part.
        /// </summary>
        private void InvokePart()
        {
            try
            {

                ///** Normal process. **/
                // Register a progress notification to the substructure.
                // PartsFramework.ProgressChanged
                this.standAlonePartInstance.ProgressChanged += new EventHandler(this.UpdateProgress);

                // Register a changing description notification to the substructure.
                // PartsFramework.DescriptionChanged
                this.standAlonePartInstance.DescriptionChanged += new EventHandler(this.UpdateDescription);

                // Register a changing description notification to the substructure.
                // includes the level process.
                // PartsFramework.DescriptionWithLevelChanged
                this.standAlonePartInstance.DescriptionWithLevelChanged += new EventHandler(this.UpdateDescriptionWithLevel);

                this.standAlonePartInstance.MachineStarted += new EventHandler<MachineActionEventArgs>(this.UpdateMachineStarted);
                this.standAlonePartInstance.MachineProgressChanged += new EventHandler<MachineActionEventArgs>(this.UpdateMachineProgress);
                this.standAlonePartInstance.MachineCompleted += new EventHandler<MachineActionEventArgs>(this.UpdateMachineCompleted);

                this.standAlonePartInstance.CreateDescriptionLogTargetEventHandler += new EventHandler<MachineLogTargetEventArgs>(this.CreateDescriptionLogTarget);

                // Status must be initialized after the part is locked, because the total weight
                // comes from the part's StatusWeight.
                this.InitializeStatus();

                // Execute the action.
                this.standAlonePartInstance.Invoke();
                // Set the processing arguments list again because there are cases where the arguments rebuild.
                foreach (KeyValuePair<string, object> pair in this.standAlonePartInstance.ParameterList)
                {
                    if (this.argumentList[pair.Key].Data != pair.Value)
                    {
                        this.argumentList[pair.Key].Data = pair.Value;
                    }
                }
            }
            catch (System.Exception ex)
            {
                PartsLog.Logger(jobID, DLevel.ERROR, " Exception! : " + ex.Message);
                string stacktrace = "";
                if (ex.StackTrace != null)
                {
                    stacktrace = ex.StackTrace;
                }
                string[] sep = new string[] { "   " };
                string[] stackTraceArray = stacktrace.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                foreach (string ss in stackTraceArray)
                {
                    PartsLog.Logger(jobID, DLevel.ERROR, "      stacktrace: " + ss);
                }

                // Notify exception.
                this.HappenedException = ex;
            }
            finally
            {
                // Stand alone part unlock.
                this.standAlonePartInstance.Unlock();
            }
        }


        /// <summary>
        /// Execute Cancel.
        /// </summary>
        public void Cancel()
        {
            if (IsCanceled == true)
            {
                return;
            }

            if (this.standAlonePartInstance != null)
            {
                // For a stand alone part, cancellation is delegated and IsCanceled is never set,
                // so later calls forward the cancel again.
                this.standAlonePartInstance.Cancel();
                return;
            }

            foreach (ActionExecution execution in this.actionExecutionList)
            {
                execution.CancelAction();
            }

            // The flag is set after the actions are told to cancel. ExecuteAction checks it before
            // starting the next action.
            this.IsCanceled = true;
        }

        /// <summary>
        /// Read the xml outside to acquire the following information.
        /// Lock this function when the stand alone part calling expected.
        /// </summary>
        /// <exception cref='System.IO.FileNotFoundException '>Directory where file make not exist.</exception>
        /// <exception cref='FormatException'>Format is failure.</exception>
        private void ReadXml()
        {

            // Get executed ActionSequence
            string directoryPath = ZenvoNor.ActionSequence.ActionSequenceConfig.GetPathActionSequence();
            string filePath = directoryPath + "\\" + this.functionName + ".xml";
            PartsLog.Logger(jobID, DLevel.TRACE, " file path ({0})", filePath);
            if (this.customizeGroupPath != null)
            {
                // A customized definition lives at Custom\<group>_<function>.xml under the
                // ActionSequence directory and replaces the standard file only if it exists.
                string customizeFilePath = directoryPath + "\\Custom\\" + this.customizeGroupPath + "_" + this.functionName + ".xml";
                PartsLog.Logger(jobID, DLevel.TRACE, " customizeFilePath file path ({0})", customizeFilePath);
                try
                {
                    FileInfo customizefileInfo = new FileInfo(customizeFilePath);
                    this.isCustomize = customizefileInfo.Exists;
                    if (this.isCustomize == true)
                    {
                        filePath = customizeFilePath;
                    }
                }
                catch (Exception ex)
                {
                    // A failure while probing the customized file falls back to the standard file
                    // rather than aborting.
                    PartsLog.Logger(jobID, DLevel.FATAL, " Failed to get customize file ({0})", ex.Message);
                }
                PartsLog.Logger(jobID, DLevel.TRACE, " Called file path ({0})", filePath);

            }

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            FileInfo dllFile = new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // Every definition is validated against StandardActionSequence.xsd, located next to
            // this assembly.
            settings.Schemas.Add(null, System.IO.Path.Combine(dllFile.Directory.FullName, "StandardActionSequence.xsd"));

            // Xml genaration
            try
            {
                using (XmlReader reader = XmlReader.Create(filePath, settings))
                {
                    XmlSerializer serializer = ZenvoNor.ActionSequence.ActionSequenceJobMain.Instance.Serializer;
                    this.node = (ZenvoNor.ActionSequence.Xsd.ActionSequence)serializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                string functionName = "";
                string exceptionMessage = "";
                if (this.functionName != null)
                {
                    functionName = this.functionName + ".xml";
                }

                if (ex.Message != null)
                {
                    exceptionMessage = ex.Message;
                }
                string logMessage = string.Format(Resource.XML_EXCEPTION, functionName, exceptionMessage);

                PartsLog.PutEventLog(logMessage, EventLogEntryType.Error, 2012);
                // The failure is reported to the event log with ID 2012 and then rethrown
                // unchanged to the caller.
                throw;
            }

            // Consistent check that ActionSequence acquires, specified function name and xml file is same
            foreach (ZenvoNor.ActionSequence.Xsd.Action action in this.node.Action)
            {
                // A sequence that calls itself by name is rejected to prevent endless recursion.
                // Only the top level and the TRUE branch of LOOP actions are checked.
                if ((string.IsNullOrEmpty(action.Method) == false) && (action.Method == "ActionSequence"))
                {
                    if ((string.IsNullOrEmpty(action.Function.Value) == false) && (action.Function.Value.Trim(new char[] { '\t', '\n', '\r', ' ' }) == this.functionName))
                    {
                        throw new FormatException(Resource.SPECIFIED_SAME_NAME);
                    }
                }

                if (action.Condition != null && action.Condition.logic == "LOOP")
                {
                    //Examine the layer section of TRUE.
                    if (action.TrueAction != null)
                    {
                        if (action.TrueAction.Action != null)
                        {
                            if ((string.IsNullOrEmpty(action.TrueAction.Action.Function.Value) == false) && (action.TrueAction.Action.Function.Value.Trim(new char[] { '\t', '\n', '\r', ' ' }) == this.functionName))
                            {
                                throw new FormatException(Resource.SPECIFIED_SAME_NAME);
                            }

                        }
                    }
                }
            }

            foreach (ZenvoNor.ActionSequence.Xsd.Parameter xsdp in this.node.Summary.Syntax)
            {
                if (inputParameter.ContainsKey(xsdp.Name))
                {
                    // Non-System categories are made fully qualified with the model namespace
                    // before the Argument is created. The node object itself is changed in place.
                    if (!xsdp.Category.StartsWith("System"))
                    {
                        xsdp.Category = "ZenvoNor." + xsdp.Category;
                    }
                    
                    Argument argumentParameter;
                    // Only the exact text "TARGET" keeps its usage; every other usage becomes
                    // "REF". The target lookup below compares case-insensitively.
                    if (xsdp.Usage == "TARGET")
                    {
                        argumentParameter = new Argument(xsdp.Usage, inputParameter[xsdp.Name], xsdp.Category, xsdp.Name);
                    }
                    else
                    {
                        argumentParameter = new Argument("REF", inputParameter[xsdp.Name], xsdp.Category, xsdp.Name);
                    }
                    if (xsdp.LogTarget != null)
                    {
                        if (xsdp.LogTarget.ToLower() == "true")
                        {
                            argumentParameter.OperationTargetFlag = true;
                        }
                    }

                    // Dictionary.Add throws ArgumentException if a name appears twice in Syntax
                    // and Variable, or if LockPart has already filled the list.
                    argumentList.Add(argumentParameter.SetName, argumentParameter);
                    EventLogParameterList.Add(argumentParameter.SetName, GetDescriptionString(xsdp.Description));
                    if (xsdp.Usage != null)
                    {
                        if (xsdp.Usage.ToUpper() == "TARGET")
                        {
                            // The first TARGET parameter wins; later ones do not replace it.
                            if (this.target == null)
                            {
                                this.target = inputParameter[xsdp.Name];
                            }
                        }

                    }

                }
            }

            foreach (ZenvoNor.ActionSequence.Xsd.Parameter xsdp in this.node.Summary.Variable)
            {

                Object convetedObj = null;
                Type convertedType = null;
                if (xsdp.Category.StartsWith("System") == false)
                {
                    xsdp.Category = "ZenvoNor." + xsdp.Category;
                    // GetType returns null for an unknown category, and the Name access on the
                    // next line then throws.
                    convertedType = modelAssembry.GetType(xsdp.Category);
                    // ModifyMachineType is a flag set. Its text is split on commas and spaces, and
                    // each defined name is ORed in. For example, "A, B" gives A | B, and undefined
                    // names are skipped.
                    if (convertedType.Name == "ModifyMachineType")
                    {
                        ModifyMachineType mtype = ModifyMachineType.None;
                        string[] splitType = xsdp.Text[0].Split(new string[] { ",", " " }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string single in splitType)
                        {
                            if (Enum.IsDefined(typeof(ModifyMachineType), single) == true)
                            {
                                mtype |= (ModifyMachineType)Enum.Parse(typeof(ModifyMachineType), single);
                            }
                        }
                        convetedObj = mtype;
                    }
                    else if (convertedType.IsEnum == true)
                    {
                        string settingValue = xsdp.Text[0];
                        // An undefined enum text leaves the value null instead of throwing.
                        if (Enum.IsDefined(convertedType, settingValue) == true)
                        {
                            convetedObj = Enum.Parse(convertedType, settingValue);
                        }
                    }
                }
                else
                {

                    // The switch statement is used because the type is changeable.
                    convertedType = Type.GetType(xsdp.Category);
                    if (xsdp.Text != null)
                    {
                        switch (xsdp.Category)
                        {
                            case "System.String":
                                convetedObj = xsdp.Text[0];
                                break;
                            case "System.Int32":
                                convetedObj = Convert.ToInt32(xsdp.Text[0]);
                                break;
                            case "System.Boolean":
                                convetedObj = Convert.ToBoolean(xsdp.Text[0]);
                                break;
                            // Any other System type gets no initial value and starts as null.
                            default:
                                break;
                        }
                    }
                }

                Argument argumentParameter;
                // Variables compare "out" case-sensitively; any other usage, including "OUT",
                // becomes IN.
                if (xsdp.Usage == "out")
                {
                    argumentParameter = new Argument("OUT", convetedObj, convertedType.Name, xsdp.Name);
                }
                else
                {
                    argumentParameter = new Argument("IN", convetedObj, convertedType.Name, xsdp.Name);
                }
                if (xsdp.LogTarget != null)
                {
                    if (xsdp.LogTarget.ToLower() == "true")
                    {
                        argumentParameter.OperationTargetFlag = true;
                    }
                }
                argumentParameter.Usage = xsdp.Usage;
                argumentList.Add(argumentParameter.SetName, argumentParameter);
                EventLogParameterList.Add(argumentParameter.SetName, GetDescriptionString(xsdp.Description));
            }
        }



        /// <summary>
        /// Event log information ballooning("START","END" and "ERROR")
        /// </summary>
        /// <param name="Label">START or END or ERROR</param>
        /// <param name="prefix">Prefix</param>
        /// <param name="suffix">suffix</param>
        private void PutStartEventLog(string Label, string prefix, string suffix)
        {
            try
            {
                string message = null;
                ZenvoNor.DataAccess.ReportMessage reportObject = new ZenvoNor.DataAccess.ReportMessage();
                reportObject.JobId = this.jobID;
                reportObject.ActionSummary = this.functionName;
                reportObject.HappenedException = this.happenedException;
                int eventID = 0;
                EventLogEntryType logLevel = EventLogEntryType.Information;
                // Stand alone part.
                if (this.standAlonePartInstance != null)
                {
                    // When this key is set, stand alone parts write no START, END, ERROR or CANCEL
                    // entries from here.
                    if (PartsLog.GetEventLogKey("AccessiblePartEventLog") == true)
                    {
                        return;
                    }

                    switch (Label)
                    {

                        case "START":
                            eventID = this.standAlonePartInstance.Parts.EventStart;
                            break;
                        case "END":
                            eventID = this.standAlonePartInstance.Parts.EventEnd;
                            break;
                        case "ERROR":
                            eventID = this.standAlonePartInstance.Parts.EventError;
                            logLevel = EventLogEntryType.Warning;
                            break;
                        case "CANCEL":
                            eventID = this.standAlonePartInstance.Parts.EventCancel;
                            break;
                        default:
                            break;
                    }
                    // An event ID of 0 means the part has no entry configured for this label.
                    if (eventID == 0)
                    {
                        return;
                    }

                    message = prefix + this.standAlonePartInstance.Parts.PartsDescription + suffix + " " + string.Format(Resource.JOB_ID, this.jobID);

                    reportObject.ActionDescription = this.standAlonePartInstance.Parts.PartsDescription;

                    // Set Exit parameter to Text.
                    List<ZenvoNor.DataAccess.ReportMessage.ActionParameterModel> outputParameterList = new List<ZenvoNor.DataAccess.ReportMessage.ActionParameterModel>();
                    foreach (string key in standAlonePartInstance.Parts.PartsParameters.Keys)
                    {
                        ParamsDescription description;
                        if (this.standAlonePartInstance.Parts.PartsParametersDescription.TryGetValue(key, out description) == true)
                        {
                            // We give priority to the description of the actual value than the parts description.
                            ZenvoNor.DataAccess.ReportMessage.ActionParameterModel outputParameter = new ZenvoNor.DataAccess.ReportMessage.ActionParameterModel();
                            outputParameter.Discription = description.Desctiption;
                            outputParameter.ParameterName = key;
                            outputParameter.ModelObject = standAlonePartInstance.Parts.PartsParameters[key];

                            message += (" " + outputParameter.Discription + "(" + this.GetParameterFeatureString(outputParameter.ModelObject) + ")");

                            outputParameterList.Add(outputParameter);

                        }

                    }
                    reportObject.OutputParameter = outputParameterList.ToArray();
                    message += reportObject.InfomationMessage;
                    PartsLog.PutEventLog(message, logLevel, eventID);
                    return;
                }

                // A null node means ReadXml never ran or failed, so there is no archive definition
                // to log from.
                if (node == null)
                {
                    // This is a thing that does not put up an event log when unsubscribing ActionSequence by dependence.
                    return;
                }

                if (this.isMultiTarget)
                {
                    return;
                }

                // ActionSequence
                ZenvoNor.ActionSequence.Xsd.ActionSequenceRecord archive = null;
                foreach (ZenvoNor.ActionSequence.Xsd.ActionSequenceRecord record in this.node.Archives)
                {
                    // Archive categories are matched case-insensitively against the upper-case
                    // label.
                    if (record.Category.ToUpper() == Label)
                    {
                        archive = record;
                        break;
                    }
                }
                if (archive == null)
                {
                    return;
                }

                eventID = archive.EventID;
                logLevel = EventLogEntryType.Warning;
                try
                {
                    // An invalid or missing Level falls back to Warning.
                    logLevel = (EventLogEntryType)Enum.Parse(typeof(EventLogEntryType), archive.Level, true);
                }
                catch (ArgumentNullException)
                {
                    // Nothing to do.
                }
                catch (ArgumentException)
                {
                    // Nothing to do.
                }

                message = prefix + this.GetDescriptionString(this.node.Description) + suffix + " " + string.Format(Resource.JOB_ID, this.jobID);
                reportObject.ActionDescription = this.GetDescriptionString(this.node.Description);
                if (archive.Argument != null)
                {
                    List<ZenvoNor.DataAccess.ReportMessage.ActionParameterModel> outputParameterList = new List<ZenvoNor.DataAccess.ReportMessage.ActionParameterModel>();
                    foreach (ZenvoNor.ActionSequence.Xsd.ActionSequenceRecordArgument recordArg in archive.Argument)
                    {

                        if (this.argumentList.ContainsKey(recordArg.Name))
                        {

                            ZenvoNor.DataAccess.ReportMessage.ActionParameterModel outputParameter = new ZenvoNor.DataAccess.ReportMessage.ActionParameterModel();
                            outputParameter.Discription = this.EventLogParameterList[recordArg.Name];
                            outputParameter.ParameterName = recordArg.Name;
                            outputParameter.ModelObject = this.argumentList[recordArg.Name].Data;

                            message += (" " + outputParameter.Discription + "(" + this.GetParameterFeatureString(outputParameter.ModelObject) + ")");

                            outputParameterList.Add(outputParameter);


                        }
                    }
                    reportObject.OutputParameter = outputParameterList.ToArray();
                }
                message += reportObject.InfomationMessage;
                PartsLog.PutEventLog(message, logLevel, eventID);
            }
            catch (System.Exception)
            {
                // Event log failures are swallowed so that logging can never abort the run.
                PartsLog.Logger(DLevel.ERROR, "Event Log Information not found.");
            }
        }
        /// <summary>
        /// Parameter getting event log
        /// ("START","END" and "ERROR")
        /// </summary>
        private void SetEventLogData()
        {
            try
            {
                if (node == null)
                {
                    return;
                }

                // The per-label entries are cached only for multi-target runs, where each machine
                // gets its own entry.
                if (this.isMultiTarget == false)
                {
                    return;
                }

                string[] eventLabels = { "START", "END", "ERROR", "CANCEL" };
                foreach (string eventLabel in eventLabels)
                {
                    // ActionSequence
                    ZenvoNor.ActionSequence.Xsd.ActionSequenceRecord archive = null;
                    foreach (ZenvoNor.ActionSequence.Xsd.ActionSequenceRecord record in this.node.Archives)
                    {
                        if (record.Category.ToUpper() == eventLabel)
                        {
                            archive = record;
                            break;
                        }
                    }
                    if (archive == null)
                    {
                        // A missing label stops the whole loop. If CANCEL is missing, for example,
                        // START, END and ERROR are cached but CANCEL is not, and later missing
                        // labels are skipped.
                        return;
                    }

                    int eventID = archive.EventID;
                    EventLogEntryType logLevel = EventLogEntryType.Warning;
                    try
                    {
                        logLevel = (EventLogEntryType)Enum.Parse(typeof(EventLogEntryType), archive.Level, true);
                    }
                    catch (ArgumentNullException)
                    {
                        // Nothing to do.
                    }
                    catch (ArgumentException)
                    {
                        // Nothing to do.
                    }
                    string messagePrefix;
                    string messageSuffix;
                    switch (eventLabel)
                    {
                        case "START":
                            messagePrefix = Resource.STARTED_PREFIX;
                            messageSuffix = Resource.STARTED_SUFFIX;
                            break;
                        case "END":
                            messagePrefix = Resource.COMPLETED_PREFIX;
                            messageSuffix = Resource.COMPLETED_SUFFIX;
                            break;
                        case "ERROR":
                            messagePrefix = Resource.ABORTED_PREFIX;
                            messageSuffix = Resource.ABORTED_SUFFIX;
                            break;
                        case "CANCEL":
                            messagePrefix = Resource.CANCELED_PREFIX;
                            messageSuffix = Resource.CANCELED_SUFFIX;
                            break;
                        default:
                            messagePrefix = "";
                            messageSuffix = "";
                            break;
                    }

                    string message = messagePrefix + this.GetDescriptionString(this.node.Description) + messageSuffix;

                    string targetParamName = string.Empty;
                    string targetParamDescription = string.Empty;
                    string optionParamString = string.Empty;

                    // Record undefined I/F.
                    List<ZenvoNor.DataAccess.ReportMessage.ActionParameterModel> optionParams = new List<ZenvoNor.DataAccess.ReportMessage.ActionParameterModel>();

                    if (archive.Argument != null)
                    {

                        foreach (ZenvoNor.ActionSequence.Xsd.ActionSequenceRecordArgument recordArg in archive.Argument)
                        {
                            Argument argument;
                            if (this.argumentList.TryGetValue(recordArg.Name, out argument))
                            {
                                object modelObject = argument.Data;
                                string descriptionString = this.EventLogParameterList[recordArg.Name];

                                // Operation Target.
                                if (modelObject == this.target)
                                {
                                    targetParamName = recordArg.Name;
                                    targetParamDescription = descriptionString;
                                }
                                else
                                {
                                    // Output a log record for parameters other than the target.
                                    optionParamString += string.Format("{0}({1}) ", descriptionString, this.GetParameterFeatureString(modelObject));
                                    ZenvoNor.DataAccess.ReportMessage.ActionParameterModel outputParameter = new ZenvoNor.DataAccess.ReportMessage.ActionParameterModel();
                                    outputParameter.ModelObject = modelObject;
                                    outputParameter.ParameterName = recordArg.Name;
                                    outputParameter.Discription = descriptionString;

                                    optionParams.Add(outputParameter);
                                }
                            }
                        }
                        optionParamString = optionParamString.Trim();
                    }

                    // Add throws if SetEventLogData runs twice. That exception is swallowed by the
                    // catch below.
                    eventData.Add(eventLabel, new EventLogData(eventLabel, logLevel, eventID, message, targetParamName, targetParamDescription, optionParamString, optionParams));
                }
            }
            catch
            {
                PartsLog.Logger(DLevel.ERROR, "Event Log Information not found.");
            }
        }

        /// <summary>
        /// Locks the commencement.
        /// </summary>
        /// <param name="jobID">JobID.</param>
        /// <param name="functionName">ActionSequence name.</param>
        /// <param name="args">Argument.</param>
        /// <param name="customizeGroupPath">Server group that changes the customizing file to see.</param>
        public void Lock(string jobID, string functionName, Dictionary<string, object> args, string customizeGroupPath)
        {
            this.jobID = jobID;
            this.functionName = functionName;

            // Determine whether the stand alone part or ActionSequence execution.
            PartsMother instance = PartsMother.GetInstance();

            Type typeInfo = instance.GetTypeInfo(functionName);
            if (typeInfo != null)
            {
                object[] attributes = typeInfo.GetCustomAttributes(typeof(ZenvoNor.ActionSequence.Parts.AccessibleAttribute), false);
                // Determine whether there is like Accessible attribute.
                if (attributes.Length > 0)
                {
                    this.isStandAlonePart = true;
                    bool lockFlag = false;

                    try
                    {
                        // A single static mutex serializes locking across every instance in the
                        // process, so two sequences cannot interleave their resource locks.
                        Lock1stMutex.WaitOne();
                        lockFlag = true;

                        this.LockPart(jobID, functionName, args);
                    }
                    catch (LockResourceException ex)
                    {
                        throw new LockException(ex.Message);
                    }
                    finally
                    {
                        // ReleaseMutex must be called only by the thread that acquired the mutex,
                        // so the flag guards against releasing when WaitOne never completed.
                        if (lockFlag == true)
                        {
                            // Release the mutex.
                            lockFlag = false;
                            Lock1stMutex.ReleaseMutex();
                        }
                    }

                    // The stand alone part path skips XML reading and the stage 1 actions
                    // entirely.
                    return;
                }
            }

            //customizeGroupPath If is not null or an empty character sequence, the change for the customize file must be applied.
            if (customizeGroupPath != null && customizeGroupPath != "")
            {
                this.customizeGroupPath = customizeGroupPath;
            }

            inputParameter = args;
            bool lockFlag1st = false;

            ///** Read ActionSequence from xml. **/
            this.ReadXml();

            // If multi target is not Machine, execute Add.
            // In this case, unconditional Add is done when multi target isn't Machine.
            ZenvoNor.Model.Machine[] machines = target as ZenvoNor.Model.Machine[];
            // More than one machine marks the run as multi-target. Start, end, error and cancel
            // entries are then written per machine from the data cached by SetEventLogData, and
            // PutStartEventLog writes nothing for the sequence.
            if (machines != null && machines.Length > 1)
            {
                this.isMultiTarget = true;
            }
            else
            {
                // Register single target.
                if (machines != null && machines.Length == 1)
                {
                    if (machines[0] != null && !String.IsNullOrEmpty(machines[0].Name))
                    {
                        targetMachineName = machines[0].Name;
                    }
                }
                // SummaryUpdated is raised only for a single target or no machine target, with
                // null arguments.
                if (this.summaryUpdated != null)
                {
                    this.summaryUpdated(this, null);
                }
            }

            try
            {
                Lock1stMutex.WaitOne();
                lockFlag1st = true;

                if (node.Action == null)
                {
                    // A sequence with no actions returns from inside the try. The finally block
                    // still releases the mutex, but isLocked stays false, so Invoke will throw
                    // InvalidOperationException.
                    return;
                }

                // Variation of required machine for JOB.
                ModifyMachineType requiredModifyMachineType = ModifyMachineType.None;
                if (this.argumentList.ContainsKey("requiredModifyMachineType"))
                {
                    // This is a direct cast, so the Variable named requiredModifyMachineType must
                    // hold a ModifyMachineType. A null or another type throws here and falls into
                    // the exception path.
                    requiredModifyMachineType = (ModifyMachineType)this.argumentList["requiredModifyMachineType"].Data;
                }

                ///** Normal process. **/
                foreach (ZenvoNor.ActionSequence.Xsd.Action action in node.Action)
                {
                    ActionExecution actionExe = new ActionExecution(action, this.node.Summary, this.argumentList);

                    // Memorize an execution class.
                    this.actionExecutionList.Add(actionExe);

                    // Register the machine.
                    actionExe.RequiredModifyMachineType = requiredModifyMachineType;

                    // Register progress notification to substructure.
                    actionExe.ProgressChanged += new EventHandler(this.UpdateProgress);
                    // Register the created description notification to the substructure.
                    actionExe.DescriptionChanged += new EventHandler(this.UpdateDescription);
                    // Register the created description notification to the substructure.
                    // Includes level adressed process.
                    actionExe.DescriptionWithLevelChanged += new EventHandler(this.UpdateDescriptionWithLevel);
                    actionExe.CreateDescriptionLogTargetEventHandler += new EventHandler<MachineLogTargetEventArgs>(this.CreateDescriptionLogTarget);

                    actionExe.MachineStarted += new EventHandler<MachineActionEventArgs>(this.UpdateMachineStarted);
                    actionExe.MachineProgressChanged += new EventHandler<MachineActionEventArgs>(this.UpdateMachineProgress);
                    actionExe.MachineCompleted += new EventHandler<MachineActionEventArgs>(this.UpdateMachineCompleted);

                    // Completed is also routed to UpdateProgress so the total is recalculated when
                    // each action finishes.
                    actionExe.Completed += new EventHandler(this.UpdateProgress);

                    // Initialization.
                    actionExe.Initialize(jobID);
                }

                InitializeStatus();

                /* Execute the lock. */
                foreach (ActionExecution execute in this.actionExecutionList)
                {
                    if (execute.StageNo == 1)
                    {
                        execute.LockConfig();
                    }
                }

                //// Execute the action.
                this.ExecuteAction(1, this.actionExecutionList, true);

                foreach (ActionExecution execute in this.actionExecutionList)
                {
                    if (execute.StageNo == 2)
                    {
                        // Lock the configuration for the stage number(StageNo is 2).
                        execute.LockConfig();
                    }
                }
            }
            catch (System.Exception ex)
            {
                PartsLog.Logger(jobID, DLevel.FATAL, " Stage : Lock");
                PartsLog.Logger(jobID, DLevel.ERROR, " Exception! : " + ex.Message);
                string stacktrace = "";
                if (ex.StackTrace != null)
                {
                    stacktrace = ex.StackTrace;
                }
                string[] sep = new string[] { "   " };
                string[] stackTraceArray = stacktrace.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                foreach (string ss in stackTraceArray)
                {
                    PartsLog.Logger(jobID, DLevel.ERROR, "      stacktrace: " + ss);
                }

                // In the case this dispatches the action sequence of exception.
                try
                {

                    // Create class object.
                    List<ActionExecution> actionExceptionList = new List<ActionExecution>();

                    if (node.Exception != null)
                    {
                        foreach (ZenvoNor.ActionSequence.Xsd.Action action in node.Exception)
                        {
                            ActionExecution actionExe = new ActionExecution(action, this.node.Summary, this.argumentList);
                            // Register the created description notification to the substructure.
                            actionExe.CreateDescriptionLogTargetEventHandler += new EventHandler<MachineLogTargetEventArgs>(this.CreateDescriptionLogTarget);

                            // Memorize an execution class.
                            actionExceptionList.Add(actionExe);

                            // Initialization.
                            actionExe.Initialize(jobID);
                        }

                        // The configuration is locked.
                        foreach (ActionExecution execute in actionExceptionList)
                        {
                            if (execute.StageNo == 1)
                            {
                                execute.LockConfig();
                            }
                        }
                        // Execute the exception process.
                        this.ExecuteAction(1, actionExceptionList, false);

                        foreach (ActionExecution execute in actionExceptionList)
                        {
                            // Release the configuration.
                            execute.UnLockConfig(1);
                        }

                        foreach (ActionExecution execute in actionExceptionList)
                        {
                            // Release all resources.
                            execute.UnLockClean();
                        }
                    }
                }
                catch (System.Exception ex_ex)
                {
                    PartsLog.Logger(jobID, DLevel.ERROR, " Exception! : " + ex_ex.Message);
                    if (ex_ex.StackTrace != null)
                    {
                        stacktrace = ex_ex.StackTrace;
                    }
                    stackTraceArray = stacktrace.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string ss in stackTraceArray)
                    {
                        PartsLog.Logger(jobID, DLevel.ERROR, "      stacktrace: " + ss);
                    }
                }

                // Everything actionSequence pours in unlock well there..
                foreach (ActionExecution execute in this.actionExecutionList)
                {
                    // On failure, stage 2 locks that were already taken are released here, because
                    // Invoke will not run to release them. Stage 1 locks are released in the
                    // finally block.
                    execute.UnLockConfig(2);
                }

                // Process lock error.
                if (ex is LockResourceException)
                {
                    // A LockResourceException is rethrown as LockException, as in the stand alone
                    // branch, so callers see one exception type for resource lock failures.
                    throw new LockException(ex.Message);
                }
                // A bare throw keeps the original stack trace for every other exception.
                throw;
            }
            finally
            {
                // Everything actionSequence pours in unlock well there..
                foreach (ActionExecution execute in this.actionExecutionList)
                {
                    execute.UnLockConfig(1);

                }

                if (lockFlag1st == true)
                {
                    // Release the mutex.
                    lockFlag1st = false;
                    // The mutex is released only if WaitOne returned. Without this flag, a failure
                    // before WaitOne would call ReleaseMutex on an unowned mutex and throw.
                    Lock1stMutex.ReleaseMutex();
                }
            }

            this.isLocked = true;
        }

        /// <summary>
        /// Commencement of invocation.
        /// </summary>
        public void Invoke()
        {
            try
            {
                // It refuses if it is not locking.
                if (this.isLocked == false)
                {
                    // Invoke requires a successful Lock first, from either the stand alone path or
                    // the full sequence path.
                    throw new InvalidOperationException(Resource.INVALID_CALL);
                }

                // For stand alone part.
                if (this.standAlonePartInstance != null)
                {
                    this.PutStartEventLog("START", Resource.STARTED_PREFIX, Resource.STARTED_SUFFIX);
                    this.InvokePart();
                    return;
                }

                // Put Start Event log
                this.PutStartEventLog("START", Resource.STARTED_PREFIX, Resource.STARTED_SUFFIX);

                // SetEventLogData fills the per-machine entry cache only for multi-target runs. It
                // must run before ExecuteAction so that MachineStarted can find the "START" entry.
                this.SetEventLogData();

                bool isExceptionAction = false;
                try
                {
                    // Execute the action.
                    this.ExecuteAction(2, this.actionExecutionList, true);
                }
                catch (System.Exception ex)
                {
                    // Exception process but that cannot be processed for general purpose.
                    this.HappenedException = ex;

                    // We enable this lay-by because that is acceptable.
                    if (!(ex is DiagException))
                    {
                        // Only non-diagnostic failures trigger the exception action list.
                        isExceptionAction = true;
                    }
                }

                // In the case this has the action sequence of exception.
                if (isExceptionAction == true)
                {
                    try
                    {
                        //Create class object.
                        List<ActionExecution> actionExceptionList = new List<ActionExecution>();
                        if (node.Exception == null)
                        {
                            // This return still passes through the outer finally block, so
                            // unlocking and the completion notice happen even with no exception
                            // actions.
                            return;
                        }

                        foreach (ZenvoNor.ActionSequence.Xsd.Action action in node.Exception)
                        {
                            ActionExecution actionExe = new ActionExecution(action, this.node.Summary, this.argumentList);
                            actionExe.CreateDescriptionLogTargetEventHandler += new EventHandler<MachineLogTargetEventArgs>(this.CreateDescriptionLogTarget);

                            // Memorize an execution class.
                            actionExceptionList.Add(actionExe);

                            // Initialization.
                            actionExe.Initialize(jobID);
                        }

                        // The configuration is locked.
                        foreach (ActionExecution execute in actionExceptionList)
                        {
                            if (execute.StageNo == 2)
                            {
                                execute.LockConfig();
                            }
                        }
                        // Execute the exception process.
                        this.ExecuteAction(2, actionExceptionList, false);

                        foreach (ActionExecution execute in actionExceptionList)
                        {
                            // Release the configuration.
                            execute.UnLockConfig(2);
                        }

                        foreach (ActionExecution execute in actionExceptionList)
                        {
                            // Release all resources.
                            execute.UnLockClean();
                        }
                    }
                    catch (System.Exception ex)
                    {

                        PartsLog.Logger(jobID, DLevel.ERROR, " Exception! : " + ex.Message);
                        string stacktrace = "";
                        if (ex.StackTrace != null)
                        {
                            stacktrace = ex.StackTrace;
                        }
                        string[] sep = new string[] { "   " };
                        string[] stackTraceArray = stacktrace.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string ss in stackTraceArray)
                        {
                            PartsLog.Logger(jobID, DLevel.ERROR, "      stacktrace: " + ss);
                        }
                    }
                }
            }
            finally
            {
                // Everything actionSequence pours in unlock well there..
                foreach (ActionExecution execute in this.actionExecutionList)
                {
                    // Stage 2 configuration locks taken in Lock are released here whether the run
                    // succeeded, failed or was canceled.
                    execute.UnLockConfig(2);

                }

                foreach (ActionExecution execute in this.actionExecutionList)
                {
                    // Release all resources.
                    execute.UnLockClean();
                }

                // Notify the completion.
                this.CompletedHappened(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Resource release.
        /// </summary>
        public void Dispose()
        {
            if (Lock1stMutex != null)
            {
                // ReleaseMutex throws ApplicationException when the calling thread does not own
                // the mutex. Lock and LockPart already release it in their finally blocks.
                try
                {
                    Lock1stMutex.ReleaseMutex();
                }
                catch (ApplicationException)
                {
                    // The mutex is not owned by this thread; nothing to release.
                }
            }

            // action Clear the list.
            if (this.actionExecutionList.Count > 0)
            {
                this.actionExecutionList.Clear();
            }
            this.actionExecutionList = null;

            // Clear the argument dictionary.
            if (this.argumentList.Count > 0)
            {
                this.argumentList.Clear();
            }
            this.argumentList = null;
        }

        /// <summary>
        /// Accept a list, The action that this does , is executed the list.
        /// </summary>
        /// <param name="stageNo">Phase No. for the execution target</param>
        /// <param name="list">Action list</param>
        /// <param name="isThrow">Whether an exception is notified to the caller.</param>
        private void ExecuteAction(int stageNo, List<ActionExecution> list, bool isThrow)
        {
            string jumpLabelTarget = "";
            bool isJump = false;

            if (list == null)
            {
                return;
            }

            foreach (ActionExecution execute in list)
            {
                if (this.IsCanceled == true)
                {
                    // Cancellation stops the loop only when isThrow is true. Exception action
                    // lists, run with isThrow false, keep executing after a cancel.
                    if (isThrow == true)
                    {
                        throw new CancelActionException(Resource.CANCELED_PREFIX + Resource.CANCELED_SUFFIX);
                    }
                }

                // It jumps when there is a setting of jump
                if (isJump == true)
                {
                    // While a jump is pending, every action is skipped until one whose Label
                    // equals the jump target is reached. If no label matches, the rest of the list
                    // is skipped.
                    if (execute.Label != jumpLabelTarget)
                    {
                        if (stageNo == 2)
                        {
                            if (execute.StageNo == 2)
                            {
                                // Skipped stage 2 actions are taken out of the denominator so
                                // progress can still reach 100. For example, weights 2 and 3 give
                                // 500; jumping over the weight-3 action leaves 200.
                                this.totalProgressDenominator -= (execute.Weight * 100);
                            }
                        }
                        continue;
                    }
                }
                // ** Execute the action.**
                if ((execute.StageNo == 1 || execute.StageNo == 2) && execute.StageNo != stageNo)
                {
                    continue;
                }
                try
                {
                    execute.InvokeAction();
                }
                catch (System.Exception ex)
                {
                    PartsLog.Logger(jobID, DLevel.FATAL, " Stage : " + stageNo);
                    PartsLog.Logger(jobID, DLevel.ERROR, " Exception! : " + ex.Message);
                    string stacktrace = "";
                    if (ex.StackTrace != null)
                    {
                        stacktrace = ex.StackTrace;
                    }
                    string[] sep = new string[] { "   " };
                    string[] stackTraceArray = stacktrace.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string ss in stackTraceArray)
                    {
                        PartsLog.Logger(jobID, DLevel.ERROR, "      stacktrace: " + ss);
                    }

                    if (isThrow == true)
                    {
                        // With isThrow false, a failing action is logged and the loop goes on to
                        // the next action.
                        throw;
                    }
                }

                // Check whether jumping.
                isJump = execute.IsJump;
                if (isJump == true)
                {
                    jumpLabelTarget = execute.JumpLabel;
                }
            }
        }

        /// <summary>Initialization of notification status</summary>
        private void InitializeStatus()
        {
            // Addition of weight value and progress report of Stage 2.
            if (this.isStandAlonePart == true)
            {
                // Do not add because stand alone part fixes stage number to 2.
                this.totalWeight = standAlonePartInstance.StatusWeight;
                // Progress is measured in weight times percent, so the denominator is the total
                // weight times 100. For example, weight 4 gives 400.
                this.totalProgressDenominator = this.totalWeight * 100;
                return;
            }

            foreach (ActionExecution execute in this.actionExecutionList)
            {
                if (execute.StageNo == 2)
                {
                    // Only stage 2 weights count, because stage 1 runs during Lock before any
                    // progress is reported.
                    this.totalWeight += execute.Weight;
                }
            }
            this.totalProgressDenominator = this.totalWeight * 100;
        }

        #region Event handler
        /// <summary>
        /// Progress report. Occurrence at the time of the ProgressChanged event that is a substructure.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Event argument</param>
        private void UpdateProgress(object sender, System.EventArgs args)
        {
            int progress = 0;
            if (this.isStandAlonePart == true)
            {
                progress += standAlonePartInstance.StatusWeight * standAlonePartInstance.StatusProgress;
                // This branch has no zero check. A StatusWeight of 0 makes
                // totalProgressDenominator 0 and the division throws DivideByZeroException.
                this.TotalProgress = (progress * 100) / totalProgressDenominator;
                return;
            }

            foreach (ActionExecution execute in this.actionExecutionList)
            {
                // Include only Stage 2 in report.
                if (execute.StageNo == 2)
                {
                    // Example: stage 2 actions with weights 1 and 3 at 100% and 50% give 1*100 +
                    // 3*50 = 250. With a denominator of 400, the total is 250*100/400 = 62.
                    progress += execute.Weight * execute.Progress;
                }
            }
            // A sequence with no stage 2 weight reports 0 instead of dividing by zero.
            if (totalProgressDenominator == 0)
            {
                TotalProgress = 0;
                return;
            }

            this.TotalProgress = (progress * 100) / totalProgressDenominator;
        }

        /// <summary>
        /// Notification of progress, occurrence when happened a DescriptionChanged event that is a substructure.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Event argument</param>
        private void UpdateDescription(object sender, System.EventArgs args)
        {
            if (this.isStandAlonePart == true)
            {
                PartsFrameWork partsSender = sender as PartsFrameWork;
                if (partsSender == null)
                {
                    return;
                }

                this.Description = partsSender.StatusDescription;
                return;
            }

            ActionExecution actionSender = sender as ActionExecution;
            if (actionSender == null)
            {
                return;
            }

            this.Description = actionSender.Description;
        }

        /// <summary>
        /// Notification of progress, occurrence when happened a DescriptionWithLevelChanged event that is a substructure.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Event argument</param>
        private void UpdateDescriptionWithLevel(object sender, System.EventArgs args)
        {

            MessageEventArgs messageArgs = args as MessageEventArgs;

            // Refuse if it is not a processing corresponding to notification specification of this.
            if (messageArgs == null)
            {
                return;
            }

            if (this.isStandAlonePart == true)
            {
                PartsFrameWork partsSender = sender as PartsFrameWork;
                if (partsSender == null)
                {
                    return;
                }

                // DescriptionWithLevel process is done.
                this.DescriptionWithLevel(this, args);
                return;
            }

            ActionExecution actionSender = sender as ActionExecution;
            if (actionSender == null)
            {
                return;
            }

            // DescriptionWithLevel process is done.
            this.DescriptionWithLevel(this, args);
        }

        /// <summary>
        /// Occurrence at the time of the CompletedHappened event that is execute completion of a substructure.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Event argument</param>
        private void CompletedHappened(object sender, System.EventArgs args)
        {
            // Only successful termination time writes it.
            if (this.happenedException == null)
            {
                this.PutStartEventLog("END", Resource.COMPLETED_PREFIX, Resource.COMPLETED_SUFFIX);
            }

            if (this.completed != null)
            {
                this.completed(this, EventArgs.Empty);
            }
        }
        #endregion

        ///<summary>
        /// Parts description is quoted.
        ///</summary>
        ///<returns>Parts Description</returns>
        /// <exception cref='ArgumentException'>Instance change is failed.</exception>
        /// <param name='name'>Parts name.</param>
        /// <param name='cultureInfo'>Culture information.</param>
        public Description GetPartsDescription(string name, CultureInfo cultureInfo)
        {

            ConstructorInfo constructorInfo = PartsMother.GetInstance().GetConstructorInfo(name);
            CultureInfo currentculture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            try
            {
                // The UI culture is switched so that the part builds its description in the
                // requested language. The finally block restores the original culture on every
                // path.
                System.Threading.Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(cultureInfo.Name);
                //Null check.
                if (constructorInfo == null)
                {
                    return null;
                }

                object instance = constructorInfo.Invoke(new object[] { });

                ZenvoNor.ActionSequence.Parts.PartBase inst = instance as ZenvoNor.ActionSequence.Parts.PartBase;
                if (inst == null)
                {
                    return null;
                }

                List<string> nameList = new List<string>();
                List<string> descList = new List<string>();
                List<string> inoutList = new List<string>();
                foreach (KeyValuePair<string, Type> pair in inst.ParamKey)
                {
                    nameList.Add(pair.Key);
                    if (!inst.PartsParametersDescription.ContainsKey(pair.Key))
                    {
                        descList.Add("");
                        inoutList.Add("");
                    }
                    else
                    {
                        ParamsDescription desc = inst.PartsParametersDescription[pair.Key];
                        if (desc.Desctiption == null)
                        {
                            desc.Desctiption = "";
                        }
                        descList.Add(desc.Desctiption);
                        inoutList.Add(Enum.GetName(typeof(ZenvoNor.ActionSequence.Parts.PartBase.ParamsDescription.UseageKind), desc.Useage));
                    }
                }

                List<string> constraints = new List<string>();
                foreach (ZenvoNor.ActionSequence.Parts.PartBase.ConstraintKind constrait in inst.Constraint)
                {
                    constraints.Add(constrait.ToString());
                }

                Description descript = new Description(cultureInfo.Name, inst.PartsDescription, nameList.ToArray(), descList.ToArray(), inoutList.ToArray(), constraints.ToArray());
                return descript;
            }
            catch (System.Exception)
            {
                return null;
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = currentculture;
            }

        }

        /// <summary>
        /// Specify culture information, Retrieve description string.
        /// </summary>
        /// <param name="descriptions">Array of locale and explanation data</param>
        /// <returns> Description string</returns>
        private string GetDescriptionString(ZenvoNor.ActionSequence.Xsd.Description[] descriptions)
        {
            CultureInfo currentculture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            CultureInfo enculture = new CultureInfo("en");
            string emptyDescription = "";

            if (descriptions == null)
            {
                return emptyDescription;
            }

            foreach (ZenvoNor.ActionSequence.Xsd.Description description in descriptions)
            {
                // Matching order is the full culture name, then the two-letter code, then the
                // three-letter code. An English entry is used only when no entry matches the
                // current culture. An entry with no Text throws IndexOutOfRangeException.
                if (description.CultureInfo == currentculture.Name)
                {
                    return description.Text[0];
                }

                if (description.CultureInfo == currentculture.TwoLetterISOLanguageName)
                {
                    return description.Text[0];
                }

                if (description.CultureInfo == currentculture.ThreeLetterISOLanguageName)
                {
                    return description.Text[0];
                }

                if (description.CultureInfo == enculture.Name)
                {
                    emptyDescription = description.Text[0];
                }

                if (description.CultureInfo == enculture.TwoLetterISOLanguageName)
                {
                    emptyDescription = description.Text[0];
                }

                if (description.CultureInfo == enculture.ThreeLetterISOLanguageName)
                {
                    emptyDescription = description.Text[0];
                }
            }

            return emptyDescription;
        }

        /// <summary>
        /// Get the string that identifies the parameter value.
        /// </summary>
        /// <param name="data">Object</param>
        /// <returns>String that identifies the value</returns>
        private string GetParameterFeatureString(object data)
        {
            string convertedData = string.Empty;

            if (data == null)
            {
                return convertedData;
            }

            ZenvoNor.Model.Machine[] machines = data as ZenvoNor.Model.Machine[];
            if (machines != null)
            {
                string nameArray = "";
                foreach (ZenvoNor.Model.Machine machine in machines)
                {

                    // Example: machines "a" and "b" give "a,b," here, and the trailing comma is
                    // removed below.
                    nameArray = nameArray + machine.Name + ",";
                }
                if (nameArray.Length == 0)
                {
                    return nameArray;
                }
                //By the end of the character string becomes from "," unnecessary then (), be cut.
                return nameArray.Remove(nameArray.Length - 1, 1);
            }

            ZenvoNor.Model.Machine onemachine = data as ZenvoNor.Model.Machine;
            if (onemachine != null)
            {
                return onemachine.Name;
            }
            ZenvoNor.Model.ServerGroup group = data as ZenvoNor.Model.ServerGroup;
            if (group != null)
            {
                return group.Name;
            }

            ZenvoNor.Model.ServerDefinition def = data as ZenvoNor.Model.ServerDefinition;
            if (def != null)
            {
                return def.HostName;
            }

            ZenvoNor.Model.DiskPartition dis = data as ZenvoNor.Model.DiskPartition;
            if (dis != null)
            {
                return dis.Name;
            }

            if (data is Boolean)
            {
                return data.ToString();
            }

            if (data is Enum)
            {
                // It has been this in the duplication measures enumerated type of Enum.ToString() in the case of composite key.
                return data.ToString().Replace("Unknown, ","");
            }

            Type dummyType = data.GetType();
            if (!(dummyType.IsClass) || data is string)
            {
                return System.Convert.ToString(data);
            }

            // Name of class is extracted.
            foreach (KeyValuePair<Type, string> pair in ActionSequenceExecution.featureNames)
            {
                if (pair.Key == dummyType)
                {
                    // The member is read by name through reflection, so renaming a listed property
                    // breaks this lookup at run time.
                    return System.Convert.ToString(dummyType.InvokeMember(pair.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty, null, data, null));
                }
            }

            // ElementId acquisition of ModelBase containing value type other.
            ZenvoNor.Model.ModelBase mb = data as ZenvoNor.Model.ModelBase;
            if (mb != null)
            {
                // Other model objects are identified by ElementId. A class that is not a model
                // object yields an empty string.
                convertedData += System.Convert.ToString(mb.ElementId);
            }
            return convertedData;
        }

        static ActionSequenceExecution()
        {
            featureNames.Add(typeof(ZenvoNor.Model.Manager), "HostName");
            featureNames.Add(typeof(ZenvoNor.Model.NetworkDevice), "Name");
            featureNames.Add(typeof(ZenvoNor.Model.DeviceVlan), "Name");
            featureNames.Add(typeof(ZenvoNor.Model.PhysicalGroup), "Name");
            featureNames.Add(typeof(ZenvoNor.Model.Scenario), "Name");
            featureNames.Add(typeof(ZenvoNor.Model.Snapshot), "Name");
            featureNames.Add(typeof(ZenvoNor.Model.ScenarioImage), "Name");
        }

        /// <summary>
        /// Acquire target host notification parameter and event log is output.
        /// </summary>
        private event EventHandler<MachineActionEventArgs> machineProgressChanged;
        /// <summary>
        /// Acquire target host notification parameter and event log is output.
        /// </summary>
        public event EventHandler<MachineActionEventArgs> MachineProgressChanged
        {
            add
            {
                machineProgressChanged += value;
            }
            remove
            {
                machineProgressChanged -= value;
            }
        }

        /// <summary>
        /// Acquire target host notification parameter and event log is output.
        /// </summary>
        /// <param name="sender">ActionExecution instance</param>
        /// <param name="args">Argument</param>
        private void UpdateMachineProgress(object sender, MachineActionEventArgs args)
        {
            if (this.isMultiTarget == false)
            {
                // .NET async has deform event whatever.
                PartsFrameWork part = sender as PartsFrameWork;
                if (part != null)
                {
                    part.StatusProgress = args.ProgressPercentage;
                }
                return;
            }

            if (this.machineProgressChanged != null)
            {
                this.machineProgressChanged(this, args);
            }
        }

        /// <summary>
        /// Acquire target host notification parameter and event log is output.
        /// </summary>
        private event EventHandler<MachineActionEventArgs> summaryUpdated;
        /// <summary>
        /// Acquire target host notification parameter and event log is output.
        /// </summary>
        public event EventHandler<MachineActionEventArgs> SummaryUpdated
        {
            add
            {
                summaryUpdated += value;
            }
            remove
            {
                summaryUpdated -= value;
            }
        }

        /// <summary>
        /// Acquire target host notification parameter and event log is output.
        /// </summary>
        private event EventHandler<MachineActionEventArgs> machineStarted;
        /// <summary>
        /// Acquire target host notification parameter and event log is output.
        /// </summary>
        public event EventHandler<MachineActionEventArgs> MachineStarted
        {
            add
            {
                machineStarted += value;
            }
            remove
            {
                machineStarted -= value;
            }
        }

        public string TargetMachineName
        {
            get { return this.targetMachineName; }
        }

        /// <summary>
        /// Acquire target host notification parameter and event log is output.
        /// </summary>
        /// <param name="sender">ActionExecution instance</param>
        /// <param name="args">Argument</param>
        private void UpdateMachineStarted(object sender, MachineActionEventArgs args)
        {
            PartsFrameWork part = sender as PartsFrameWork;

            PartsLog.Logger(DLevel.DEBUG, "UpdateMachineStarted");
            if (part == null)
            {
                PartsLog.Logger(DLevel.DEBUG, "PFW is Null");
            }
            else
            {
                PartsLog.Logger(DLevel.DEBUG, "PFW.IsMaltipleTarget = {0}", part.IsMaltipleTarget.ToString());
            }
            // It is unnecessary to put up the event log when PartsFrameWorkIsRalation substructure calling.
            if (part == null || part.IsMaltipleTarget == false)
            {
                if (this.isMultiTarget == false)
                {
                    return;
                }
            }

            // With no subscriber, the event log entry is also skipped.
            if (this.machineStarted == null)
            {
                return;
            }
            this.machineStarted(this, args);

            // It is Event logging.
            this.PutEventLog("START", args);
        }

        /// <summary>
        /// Acquire target host notification parameter and event log is output.
        /// </summary>
        private event EventHandler<MachineActionEventArgs> machineCompleted;
        /// <summary>
        /// Acquire target host notification parameter and event log is output.
        /// </summary>
        public event EventHandler<MachineActionEventArgs> MachineCompleted
        {
            add
            {
                machineCompleted += value;
            }
            remove
            {
                machineCompleted -= value;
            }
        }

        /// <summary>
        /// Acquire target host notification parameter and event log is output.
        /// </summary>
        /// <param name="sender">ActionExecution instance</param>
        /// <param name="args">Argument</param>
        private void UpdateMachineCompleted(object sender, MachineActionEventArgs args)
        {
            if (this.machineCompleted == null)
            {
                return;
            }
            this.machineCompleted(this, args);

            // Event logging
            this.PutEventLog((args.Exception == null ? (args.Canceled == true ? "CANCEL" : "END") : "ERROR"), args);
        }

        /// <summary>
        /// I target host outputs the event log of completion notification.
        /// </summary>
        /// <param name="label">START or END or ERROR or CANCEL</param>
        /// <param name="args">Argument</param>
        private void PutEventLog(string label, MachineActionEventArgs args)
        {

            // Processing to leave after acquiring "START" as information.
            EventLogData events;
            // Only labels cached by SetEventLogData are written, so single-target runs write
            // nothing here.
            if (this.eventData.TryGetValue(label, out events) == false)
            {
                // Discontinuation because it cannot acquire.
                return;
            }

            string assignedJobID = "";
            string message;
            // Operation Target.
            ZenvoNor.DataAccess.ReportMessage.ActionParameterModel targetParameter;
            List<ZenvoNor.DataAccess.ReportMessage.ActionParameterModel> outputParameterList;
            ZenvoNor.DataAccess.ReportMessage reportObject;

            // A Job dealing with subject host of notification is acquired.
            lock (this.assignedActionTable)
            {
                // The indexer throws KeyNotFoundException if the machine was never added to
                // assignedActionTable. The lock serializes access with other code that locks the
                // same table.
                assignedJobID = this.assignedActionTable[args.Machine.ElementId];
            }

            message = String.Format("{0} {1} {2}({3}) {4}", events.Message, string.Format(Resource.JOB_ID, assignedJobID), events.TargetParamDescription, GetParameterFeatureString(args.Machine), events.OptionParamsString);

            // Output a log record of target parameter.
            targetParameter = new ZenvoNor.DataAccess.ReportMessage.ActionParameterModel();
            targetParameter.ModelObject = args.Machine;
            targetParameter.ParameterName = events.TargetParamName;
            targetParameter.Discription = events.TargetParamDescription;

            outputParameterList = new List<ZenvoNor.DataAccess.ReportMessage.ActionParameterModel>();
            outputParameterList.Add(targetParameter);
            outputParameterList.AddRange(events.OptionParams);

            reportObject = new ZenvoNor.DataAccess.ReportMessage();
            reportObject.JobId = assignedJobID;
            reportObject.ActionSummary = this.functionName;
            reportObject.ActionDescription = args.OperationName;

            // Completed notices report parameters as output together with any exception; start and
            // progress notices report them as input.
            if (args.Completed)
            {

                reportObject.HappenedException = args.Exception;

                reportObject.OutputParameter = outputParameterList.ToArray();
            }
            else
            {

                reportObject.InputParameter = outputParameterList.ToArray();
            }

            message += reportObject.InfomationMessage;
            // Event log putting.
            PartsLog.PutEventLog(message, events.EventLevel, events.EventID);
        }

        /// <summary>
        /// Unlock.
        /// </summary>
        public void Unlock()
        {
            if (this.isStandAlonePart == true)
            {
                // Stand alone parts unlock their own resources; sequences release everything
                // through UnLockClean.
                this.standAlonePartInstance.Unlock();
                return;
            }
            
            foreach (ActionExecution execute in this.actionExecutionList)
            {
                // Release all resources.
                execute.UnLockClean();
            }
        }

        /// <summary>
        /// Event notified of a grouped multi host setting log explanation.
        /// </summary>
        private event EventHandler<MachineLogTargetEventArgs> createDescriptionLogTargetEventHandler;
        /// <summary>
        /// Event notified of a grouped multi host setting log explanation.
        /// </summary>
        public event EventHandler<MachineLogTargetEventArgs> CreateDescriptionLogTargetEventHandler
        {
            add
            {
                this.createDescriptionLogTargetEventHandler += value;
            }
            remove
            {
                this.createDescriptionLogTargetEventHandler -= value;
            }
        }

        /// <summary>
        /// Event notified of a grouped multi host setting log explanation.
        /// </summary>
        /// <param name="source">Event sender.</param>
        /// <param name="args">Argument.</param>
        private void CreateDescriptionLogTarget(object source, MachineLogTargetEventArgs args)
        {
            if (args == null)
            {
                return;
            }
            if (args.Machines == null)
            {
                return;
            }
            if (args.Machines.Count <= 0)
            {
                return;
            }
            if (this.createDescriptionLogTargetEventHandler == null)
            {
                return;
            }
            this.createDescriptionLogTargetEventHandler(source, args);
        }

    }
}
