/*
 * Copies a scenario file into a running guest through guest operations. When the permission's
 * operation type is Execute, it also runs the file as a script and fails on a nonzero exit code.
 * The constructor splits the given group into general and other groups, then lets
 * DbUtil.GetRunningInfo fill or replace the definition, groups, profile and custom properties.
 * WorkerImpl checks the vCenter version, requires the VM to be powered on and ready for guest
 * operations, deploys, and optionally executes with environment variables built by
 * UpdateEnvironmentVar. Each wait gets the remaining TimeLeft divided by 1000.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// Deploys scenario files to a virtual machine and executes them.
    /// </summary>
    internal class RunScenario : EntityOperation, IRunScenario
    {
        private VirtualMachine vm;
        /// <summary>
        /// Set only through the ref argument to GetRunningInfo in the constructor. It is used for
        /// environment variables and script log output.
        /// </summary>
        private readonly CustomPropertyUtils customProperties;

        /// <summary>Gets the target machine.</summary>
        public Machine Machine { get; private set; }

        /// <summary>Gets the scenario.</summary>
        public Scenario Scenario { get; private set; }

        /// <summary>Gets the deploy file permission.</summary>
        public DeployFilePermission Permission { get; private set; }

        /// <summary>Gets the custom profile.</summary>
        public CustomProfile CustomProfile { get; private set; }

        /// <summary>Gets the server group.</summary>
        public ServerGroup ServerGroup { get; private set; }

        /// <summary>Gets the general group.</summary>
        public ServerGroup GeneralGroup { get; private set; }

        /// <summary>Gets the server definition.</summary>
        public ServerDefinition ServerDefinition { get; private set; }

        /// <summary>Gets a value indicating whether the result analysis completed.</summary>
        public bool ResultAnalysisCompleted { get; private set; }

        /// <summary>Gets or sets a value indicating whether active started.</summary>
        public bool ActiveStarted { get; set; }

        /// <summary>
        /// False for the Transfer type returned by GetDefaultDeployFilePermission, so that
        /// permission only copies the file.
        /// </summary>
        internal bool IsExecute
        {
            get { return Permission.OperationType == DeployFileType.Execute; }
        }

        /// <summary>Initializes a new instance of the RunScenario class.</summary>
        public RunScenario(Manager manager, Machine machine, Scenario scenario, DeployFilePermission permission, CustomProfile customProfile, ServerGroup serverGroup, ServerDefinition serverDefinition)
            : base(manager, VMwareOperation.GetTimeout("DeployFile", 3600))
        {
            // A group of type General becomes generalGroup with group null, any other type does
            // the reverse, and a null group leaves both null before GetRunningInfo adjusts them.
            var generalGroup = serverGroup.IsNotNull() && serverGroup.Type == ServerGroupType.General ? serverGroup : null;
            var group = serverGroup.IsNotNull() && serverGroup.Type != ServerGroupType.General ? serverGroup : null;
            DbUtil.GetRunningInfo(machine, ref serverDefinition, ref group, ref generalGroup, ref customProfile, ref customProperties);
            Machine = machine;
            Scenario = scenario;
            Permission = permission;
            CustomProfile = customProfile;
            GeneralGroup = generalGroup;
            ServerGroup = group;
            ServerDefinition = serverDefinition;
            // Becomes true only when WorkerImpl reaches its end without an exception.
            ResultAnalysisCompleted = false;
            ActiveStarted = false;
        }

        /// <summary>Does operation logic.</summary>
        protected override void WorkerImpl()
        {
            Logger.Out.Trace1("called : {0} --> {1}", Machine.Name, Scenario.Name);

            Connection conn = GetConnection(Manager);
            if (conn.ValidateManagerVersion50Under(conn.ServiceContent.about))
            {
                throw new NotSupportedException(string.Format(Resource.NotSuportVersion, conn.ServiceContent.about.version));
            }

            vm = FindVirtualMachine(conn, Machine);
            vm.RefreshAll();
            var esx = CheckAssociatedEsxState(vm, Machine);
            var esxAuth = new EsxOsAuth(esx);

            // A powered-off VM fails before any wait, because guest operations need a running
            // guest.
            if (vm.PowerState != VirtualMachinePowerState.poweredOn)
            {
                throw new InvalidStateException(string.Format(Resource.PowerStatusNotOn, Machine.Name));
            }

            // The refresh after the wait loads GuestFamily and GuestId, which are read next.
            WaitFor(vm, new GuestOsOperationReady(vm));
            vm.RefreshAll();

            var transferFile = CreateTransferFile(vm.GuestFamily, Scenario, Permission, IsExecute);
            var guestAuth = GuestOsAuth.Create(Machine, CustomProfile, vm.GuestId, "{0}Account", "{0}Password");
            var deployFile = DeployFile.Create(transferFile, vm, guestAuth, true);
            // The callback lets the deployment check the VM's state while it transfers.
            deployFile.Deploy(esxAuth, TimeLeft / 1000, () => CheckVirtualMachineState(vm));

            if (IsExecute)
            {
                int logLevel = RegistryUtility.ScriptOutputLogLevel;
                var script = new GuestOsScript(deployFile, esxAuth, logLevel);
                try
                {
                    // Environment variables are set before Execute, and output is logged before
                    // the exit code is checked, so a failing script's log is still written.
                    UpdateEnvironmentVar(script);
                    script.Execute();
                    script.WaitForProcess(TimeLeft / 1000);
                    int exitCode = script.GetOutput(TimeLeft / 1000);
                    script.OutputScriptLog(JobId, customProperties, NotifyMessage, EventHistoryLevel.None);
                    if (exitCode != 0)
                    {
                        throw new OperationException(string.Format(Resource.FailedToExecuteScript, Machine.Name, Scenario.Name, exitCode));
                    }
                }
                finally
                {
                    // Errors while disposing the script are reported but not thrown, so they
                    // cannot replace an exception from the script run.
                    try
                    {
                        script.Dispose();
                    }
                    catch (VMwareMessagingException ex)
                    {
                        NotifyMessage(ex.Level, ex.Message);
                    }
                }
            }

            ResultAnalysisCompleted = true;
            Logger.Out.Trace1("OK : {0}", Machine.Name);
        }

        /// <summary>
        /// Merges the CMDB variables with the custom properties, where a property overrides a
        /// variable with the same key. Keys containing a dot are dropped. For example, variables
        /// {A=1} and properties {A=2, x.y=3} produce the environment {A=2}, and x.y is logged as
        /// prohibited. All values are traced to the log.
        /// </summary>
        internal void UpdateEnvironmentVar(GuestOsCommand cmd)
        {
            var variables = DataAccessUtility.GetPvmVariables(Machine, CustomProfile, ServerGroup, ServerDefinition, Scenario);
            foreach (var pair in variables)
            {
                Logger.Out.Trace1("ENV {0} = {1}", pair.Key, pair.Value);
            }

            var properties = customProperties.ToDictionary();
            foreach (var pair in properties)
            {
                variables[pair.Key] = pair.Value;
                Logger.Out.Trace1("PROP {0} = {1}", pair.Key, pair.Value);
            }

            var environment = new Dictionary<string, string>();
            foreach (var pair in variables)
            {
                if (pair.Key.Contains('.'))
                {
                    Logger.Out.Trace1("Prohibit {0} = {1}", pair.Key, pair.Value);
                }
                else
                {
                    environment.Add(pair.Key, pair.Value);
                }
            }

            cmd.UpdateEnvironmentVar(environment);
        }

        /// <summary>
        /// Copy-only permission with an unknown OS type.
        /// </summary>
        internal static DeployFilePermission GetDefaultDeployFilePermission()
        {
            return new DeployFilePermission
            {
                OperatingSystemType = OperatingSystemType.Unknown,
                OperationType = DeployFileType.Transfer
            };
        }
    }
}
