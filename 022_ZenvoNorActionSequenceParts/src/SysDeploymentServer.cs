namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// OSInstallServer
    /// </summary>
    public class SysDeploymentServer : PartBase
    {
        /// <summary>Parameter key name of Machine</summary>
        private const string MACHINE = "Machine";

        /// <summary>Parameter key name of ServerGroup</summary>
        private const string SERVERGROUP = "ServerGroup";

        /// <summary>Parameter key name of ServerDefinition</summary>
        private const string SERVERDEFINITION = "ServerDefinition";

        /// <summary>Parameter key name of Option</summary>
        private const string OPTION = "Option";

        /// <summary>Parameter key name of CONFIG FILE</summary>
        private const string SCENARIO = "Scenario";

        /// <summary>Parameter key name of DeployLine</summary>
        private const string DEPLOYLINE = "DeployLine";

        /// <summary>Parameter key name of DeployKind</summary>
        private const string DEPLOYKIND = "DeployKind";

        /// <summary>Parameter key name of ISOSIMAGE</summary>
        private const string ISOSIMAGE = "IsOSImage";

        /// <summary>Parameter key name of ISDATALUNEXIST</summary>
        private const string ISDATALUNEXIST = "IsDataLunExist";

        /// <summary>
        /// Details of Deploy process on manager.
        /// </summary>
        private SysDeploymentServerByManager sysDeployParts;

        /// <summary>
        /// Whether resource is locked or not.
        /// </summary>
        private bool IsLock;

        /// <summary>
        /// Initializes a new instance of the SysDeploymentServer class.
        /// </summary>
        public SysDeploymentServer()
            : base()
        {
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.SysDeploymentServer_PartsDescription;
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(
                        MACHINE, typeof(Machine)));
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(
                        SERVERGROUP, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(
                        SERVERDEFINITION, typeof(ServerDefinition)));
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(
                        OPTION, typeof(bool)));
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(
                        SCENARIO, typeof(ScenarioCollection)));
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(
                        DEPLOYLINE, typeof(String)));
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(
                        DEPLOYKIND, typeof(String)));
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(
                        ISOSIMAGE, typeof(bool)));
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(
                        ISDATALUNEXIST, typeof(bool)));

            // A single manager part is created here and reused, so handlers added in Invoke stay
            // attached to it across calls.
            this.sysDeployParts = new SysDeploymentServerByManager();
        }

        /// <summary>
        /// Lock processing of SysDeploymentServer.
        /// </summary>
        public override void Lock()
        {
            base.Lock();
            // IsLock records that this part holds its locks, so Invoke knows to lock the inner
            // part as well.
            IsLock = true;
        }

        /// <summary>
        /// Unlock processing of SysDeploymentServer.
        /// </summary>
        public override void Unlock()
        {
            base.Unlock();
            IsLock = false;
        }

        /// <summary>
        /// Invoke processing of SysDeploymentServer.
        /// </summary>
        public override void Invoke()
        {
            // This is the same dictionary as PartsParams, so the keys added below also change this
            // part's own parameters.
            Dictionary<String, Object> serverParams = this.PartsParams;

            // The indexer overwrites a key that already exists, so a second Invoke on the same
            // parameters sets the same values again.
            serverParams["IncludeManagerType"] = string.Empty;
            serverParams["ExcludeManagerType"] = string.Empty;
            serverParams["DistributedSoftware"] = null;

            sysDeployParts.SetPartsParameter(this.JobId, this.stage, serverParams);

            // The inner part is locked only when this part is locked, so both keep the same lock
            // state.
            if (IsLock)
            {
                sysDeployParts.Lock();
            }

            try
            {
                // Update progress
                sysDeployParts.ProgressEventHandler += new EventHandler(this.UpdateProgress);

                // Update StatusDescription
                sysDeployParts.StatusDescriptionEventHandler += new EventHandler(this.UpdateDescription);

                // Update Machine Status Message.
                sysDeployParts.StatusDescriptionWithLevelEventHandler += new EventHandler(this.UpdateDescriptionWithLevel);
                sysDeployParts.Invoke();
            }
            finally
            {
                // The inner lock is released in finally, so it is freed even when the deployment
                // throws.
                if (IsLock)
                {
                    sysDeployParts.Unlock();
                }
            }
        }

        /// <summary>
        /// Progress event handler.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="args">Event arguments.</param>
        private void UpdateProgress(object sender, EventArgs args)
        {
            this.Progress = sysDeployParts.Progress;
        }

        /// <summary>
        /// Description event handler.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="args">Event arguments.</param>
        private void UpdateDescription(object sender, EventArgs args)
        {
            this.StatusDescription = sysDeployParts.StatusDescription;
        }

        /// <summary>
        /// Description event handler with level.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="args">Event arguments.</param>
        private void UpdateDescriptionWithLevel(object sender, EventArgs args)
        {
            // Events without message arguments are ignored.
            MessageEventArgs e2 = args as MessageEventArgs;
            if (e2 == null)
            {
                return;
            }

            this.StatusDescriptionWithLevel(sender, e2);
        }

        /// <summary>
        /// Cancel method of SysDeploymentServer.
        /// </summary>
        public override void Cancel()
        {
            // The inner deployment is told to cancel after the base part cancels.
            base.Cancel();

            sysDeployParts.Cancel();
        }
    }
}
