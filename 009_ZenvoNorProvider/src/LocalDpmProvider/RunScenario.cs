/*
 * Runs one scenario as a local batch script: Worker logs the inputs, resolves the script file from
 * the scenario's managed name, fills in a host name, builds environment variables from CMDB data,
 * then starts the script and waits for it. Script output is gathered asynchronously into two
 * buffers and reported as an operational log once the script exits. A nonzero exit code or a
 * timeout becomes an OperationException, while a cancel kills the process and completes the
 * operation as canceled. Progress climbs through 5, 10, 20, 25 and 100 as these steps finish.
 */
namespace ZenvoNor.Provider.LocalDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    using DpmProvider;
    using Model;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Text;

    internal class RunScenario : OperationBase, IRunScenario, IOperation
    {
        /// <summary>
        /// Set by SpecialCancel on the cancel path and read by the worker thread, so a killed
        /// script's exit code is not reported as a failure.
        /// </summary>
        private bool ScriptCanceled;
        /// <summary>
        /// Created with the instance and used for a single script run; SpecialCancel and
        /// ExecuteScript act on this same process.
        /// </summary>
        private Process ScriptProcess = new Process();
        /// <summary>
        /// Filled first by PvmVariables and then by custom properties; its entries are copied into
        /// the script's environment before the process starts.
        /// </summary>
        private Dictionary<string, string> EnvValriables = new Dictionary<string, string>();
        /// <summary>
        /// Appended to from the process's output and error events on other threads, hence the locks
        /// around every use.
        /// </summary>
        private StringBuilder StandardOutBuffer = new StringBuilder();
        private StringBuilder StandardErrorBuffer = new StringBuilder();
        private Machine TgtMachine;
        private Scenario TgtScenario;
        private CustomProfile TgtCustomProfile;
        private ServerGroup TgtServerGroup;
        private ServerDefinition TgtServerDefinition;
        private bool resultAnalysisCompleted;
        private bool activeStarted;
        private string HostName;

        public Machine Machine
        {
            get
            {
                return this.TgtMachine;
            }
        }

        public Scenario Scenario
        {
            get
            {
                return this.TgtScenario;
            }
        }

        public CustomProfile CustomProfile
        {
            get
            {
                return this.TgtCustomProfile;
            }
        }

        public ServerGroup ServerGroup
        {
            get
            {
                return this.TgtServerGroup;
            }
        }

        public bool ResultAnalysisCompleted
        {
            get
            {
                return this.resultAnalysisCompleted;
            }
        }

        public bool ActiveStarted
        {
            get
            {
                return this.activeStarted;
            }
            set
            {
                this.activeStarted = value;
            }
        }

        public RunScenario(Manager manager, Machine machine, Scenario scenario, CustomProfile customProfile, ServerGroup serverGroup)
            : base(manager, true)
        {
            this.TgtMachine = machine;
            this.TgtScenario = scenario;
            this.TgtCustomProfile = customProfile;
            this.TgtServerGroup = serverGroup;
        }

        protected override void Worker()
        {
            string methodName = Utility.GetMethodName();
            try
            {
                DpmProviderLog.Begin(methodName);
                WriteInputParameter();
                this.TgtCustomProfile = Utility.InitializeCustomProfile(this.TgtCustomProfile);
                string scriptPath = GetScriptPath(TgtScenario.ManagedName);
                base.ProgressPercentage = 5;
                HostName = GetHostName();
                // Must run before ExecuteScript, which copies the variables gathered here into the
                // process environment.
                RegisterCMDBWithEnvValues();
                base.ProgressPercentage = 20;
                ExecuteScript(scriptPath);
                base.ProgressPercentage = 100;
                // Passes true when SpecialCancel killed the script, so a canceled run is completed
                // as canceled rather than as a normal finish.
                base.OperationCompleted(this.ScriptCanceled, null);
                DpmProviderLog.End(methodName);
            }
            catch(Exception ex)
            {
                DpmProviderLog.Exception(methodName, ex);
                throw;
            }
        }

        private void RegisterCMDBWithEnvValues()
        {
            using(var session = ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                // For a machine with an empty identifier no server definition is read, so
                // TgtServerDefinition stays null when it is passed to PvmVariables.
                if(TgtMachine.Identifier != Guid.Empty)
                {
                    ConfigurationManagement.Dao.ServerDefinition dao = session.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                    this.TgtServerDefinition = dao.Read(this.TgtMachine);
                }
                PvmVariables pvmVariables = new PvmVariables(this.TgtMachine, this.TgtCustomProfile, this.TgtServerGroup, this.TgtServerDefinition, this.TgtScenario);
                // This replaces the dictionary, so custom properties must be added after it, as
                // RegisterCustomProperty does below.
                EnvValriables = pvmVariables.GetPvmVariables(PvmVariables.VariableType.LocalScript);
                base.ProgressPercentage = 10;
                this.RegisterCustomProperty(session);
            }
        }

        protected override void SpecialCancel()
        {
            DpmProviderLog.Warning(Utility.GetClassName(), string.Format("Cancel script:{0}", this.ScriptProcess.StartInfo.FileName));
            // The flag is set before the kill so that ExecuteScript, seeing the nonzero exit code,
            // treats the exit as a cancel and does not throw.
            this.ScriptCanceled = true;
            this.ScriptProcess.Kill();
        }

        private string GetScriptPath(string managedName)
        {
            string methodName = Utility.GetMethodName();
            string str = DpmProviderLog.ParameterCheck(managedName, methodName, "Scenario.ManagedName");
            // Only the part of the managed name before the first slash names the script; for
            // example "backup/daily" resolves to backup.bat in the script folder.
            string path = Path.Combine(DpmProviderSetting.ScriptFolder, string.Format("{0}.bat", str.Split(new char[] { '/' })[0]));
            DpmProviderLog.Trace(methodName, string.Format("IN Machine.PreviousDefinitionId: {0}", this.TgtMachine.PreviousDefinitionId.ToString()));
            // A missing script fails the run before any CMDB work or process start, with the
            // scenario's display name in the message.
            if(!File.Exists(path))
            {
                DpmProviderLog.Error(methodName, string.Format("ERROR Script is not found:{0}", path));
                throw new ArgumentException(string.Format(Resources.PVM_DPM_SCENARIO_NOTFOUND, this.TgtScenario.Name));
            }
            return path;
        }

        private void WriteInputParameter()
        {
            string methodName = Utility.GetMethodName();
            DpmProviderLog.Manager(methodName, base.Manager);
            // These null checks only guard the logging; later steps dereference the scenario and
            // machine without checking.
            if(this.TgtScenario != null)
            {
                DpmProviderLog.Trace(methodName, string.Format("IN Scenario Name:{0}", this.TgtScenario.Name));
                DpmProviderLog.Trace(methodName, string.Format("IN Scenario ManagedName:{0}", this.TgtScenario.ManagedName));
            }
            if(this.TgtMachine != null)
            {
                DpmProviderLog.Trace(methodName, string.Format("IN Machine.Identifier: {0}", this.TgtMachine.Identifier.ToString()));
                DpmProviderLog.Trace(methodName, string.Format("IN Machine.PreviousGroupId: {0}", this.TgtMachine.PreviousGroupId.ToString()));
                DpmProviderLog.Trace(methodName, string.Format("IN Machine.PreviousDefinitionId: {0}", this.TgtMachine.PreviousDefinitionId.ToString()));
            }
        }

        private void ExecuteScript(string scriptPath)
        {
            string methodName = Utility.GetMethodName();
            int scriptTimeout = DpmProviderSetting.ScriptTimeout;
            // The started process inherits this process's environment, and these pairs are added
            // on top of it.
            foreach(KeyValuePair<string, string> pair in EnvValriables)
            {
                this.ScriptProcess.StartInfo.EnvironmentVariables.Add(pair.Key, pair.Value);
            }
            this.ScriptProcess.StartInfo.UseShellExecute = false;
            this.ScriptProcess.StartInfo.FileName = scriptPath;
            this.ScriptProcess.StartInfo.WorkingDirectory = DpmProviderSetting.ScriptFolder;
            DpmProviderLog.Information(methodName, string.Format(" ScriptName:{0}", scriptPath));
            this.ScriptProcess.StartInfo.RedirectStandardOutput = true;
            this.ScriptProcess.StartInfo.RedirectStandardError = true;
            this.ScriptProcess.OutputDataReceived += (sender, e) => { if(e.Data != null) { lock(this.StandardOutBuffer) { this.StandardOutBuffer.AppendLine(e.Data); } } };
            this.ScriptProcess.ErrorDataReceived += (sender, e) => { if(e.Data != null) { lock(this.StandardErrorBuffer) { this.StandardErrorBuffer.AppendLine(e.Data); } } };
            this.ScriptProcess.Start();
            // Asynchronous reading starts right after Start and keeps both pipes drained, so a
            // script that writes a lot to either stream does not stall on a full pipe.
            this.ScriptProcess.BeginOutputReadLine();
            this.ScriptProcess.BeginErrorReadLine();
            base.ProgressPercentage = 0x19;
            // Cancel is enabled only now, once there is a started process for SpecialCancel to
            // kill.
            base.EnableSpecialCancel();
            // A timeout of -1 waits without limit; any other value is taken in milliseconds, so
            // 60000 gives the script one minute before it is killed.
            if(scriptTimeout == -1)
            {
                this.ScriptProcess.WaitForExit();
            }
            else if(!this.ScriptProcess.WaitForExit(scriptTimeout))
            {
                // On timeout no output is reported, because the throw below skips OutputResult.
                this.ScriptProcess.Kill();
                base.ProgressPercentage = 100;
                DpmProviderLog.Error(methodName, string.Format("ERROR Timeout to execute the Local Script {0}.", TgtScenario.Name));
                throw new OperationException(string.Format(Resources.PVM_DPM_SCRIPT_EXEC_TIMEOUT, HostName, TgtScenario.Name));
            }
            // Output is reported before the exit code is checked, so the log of a failing script
            // is still sent.
            this.OutputResult();
            if((this.ScriptProcess.ExitCode != 0) && !this.ScriptCanceled)
            {
                DpmProviderLog.Error(methodName, string.Format("ERROR Failed to execute the Local Script {0}.({1:d})", TgtScenario.Name, ScriptProcess.ExitCode));
                throw new OperationException(string.Format(Resources.PVM_DPM_SCRIPT_EXEC_ERR, HostName, TgtScenario.Name, ScriptProcess.ExitCode));
            }
        }

        private void OutputResult()
        {
            try
            {
                // Both streams are read asynchronously while the script runs; waiting here lets
                // the readers finish before the buffers are collected.
                this.ScriptProcess.WaitForExit();
                string standardOut;
                string standardError;
                lock(this.StandardOutBuffer) { standardOut = this.StandardOutBuffer.ToString(); }
                lock(this.StandardErrorBuffer) { standardError = this.StandardErrorBuffer.ToString(); }
                // The exit code and both buffers are combined into one operational log, which is
                // sent after a message naming the script.
                string operationalLog = Utility.CreateOperationalLog(ScriptProcess.ExitCode.ToString(), standardOut, standardError);
                base.NotifyMessage(EventHistoryLevel.Information, "script=[{0}]", new object[] { this.TgtScenario.Name });
                base.NotifyMessage(EventHistoryLevel.Information, "{0}", new object[] { operationalLog });
            }
            catch(Exception ex)
            {
                // Reporting errors are only logged, so they never change the outcome decided in
                // ExecuteScript.
                DpmProviderLog.Exception(Utility.GetMethodName(), ex);
            }
        }

        private void AddEnvVariable(string key, string value)
        {
            // Null keys are skipped; a key that is already present, for example one also produced
            // by PvmVariables, makes Dictionary.Add throw and fails the run.
            if(key != null)
            {
                EnvValriables.Add(key, value);
            }
        }

        private string GetHostName()
        {
            // An empty host name falls back to the machine name and is written back into the
            // profile, so later readers of the profile see the same value that appears in error
            // messages.
            if(string.IsNullOrEmpty(this.TgtCustomProfile.OsCustomSetting.HostName))
            {
                DpmProviderLog.Information(Utility.GetMethodName(), string.Format("HostName is nothing. Use MachineName: {0}", this.TgtMachine.Name));
                this.TgtCustomProfile.OsCustomSetting.HostName = this.TgtMachine.Name;
            }
            return this.TgtCustomProfile.OsCustomSetting.HostName;
        }

        private void RegisterCustomProperty(ConfigurationManagement.Transaction session)
        {
            var customProperty = Utility.GetCustomProperty(session, this.TgtMachine, this.TgtServerGroup, this.TgtServerDefinition);
            foreach(var pair in customProperty)
            {
                this.AddEnvVariable(pair.Key, pair.Value);
            }
        }
    }
}
