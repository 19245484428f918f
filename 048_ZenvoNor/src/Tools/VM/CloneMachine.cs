/*
 * Copies an existing virtual machine to a new machine on a chosen VM server. ParseParams only
 * stores the four positional arguments: source, new VM name, VM server and datastore. Invoke
 * resolves the source and the VM server by name in the virtual view and requires each to match
 * once and to be returned by QueryMachine. It then finds the named datastore on that VM server and
 * asks the proxy to copy the machine, returning the job id.
 */
namespace ZenvoNor.Tools.VM
{
    using Machine = ZenvoNor.Model.Machine;
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    #region Using directives

    using System;
    using System.Globalization;

    using ZenvoNor;
    using ZenvoNor.Model;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Tools.Util;
    using Utility = ZenvoNor.Tools.Util.Utility;

    #endregion

    /// <summary>
    /// Command "CloneMachine" execution class
    /// </summary>
    [Command("clone machine", Help = "COMMANDCloneMachine", Description = "TargetCloneMachine")]
    [CommandConstants(MinParamNumber = 4, MaxParamNumber = 4 ,PollingInterval = 10000)]
    internal class CloneMachine : CommandBase
    {
        #region Member variables
        /// <summary>
        /// The Source Name to be used the template about cloning.
        /// </summary>
        private string sourceName;

        /// <summary>
        /// Virtual Machine Name to be created.
        /// </summary>
        private string vmName;

        /// <summary>
        /// Vm server name.
        /// </summary>
        private string vmsName;

        /// <summary>
        /// Data store name.
        /// </summary>
        private string datastoreName;
        #endregion

        /// <summary>
        /// Execute the command to check the parameters
        /// </summary>
        /// <param name="args">Input parameter list</param>
        /// <returns>true : successful the check false : Failed to check</returns>
        protected override bool ParseParams(string[] args)
        {
            // The names are stored unchecked; all lookups, and the errors they raise, happen in
            // Invoke.
            this.sourceName = this.CommandParams[0];
            this.vmName = this.CommandParams[1];
            this.vmsName = this.CommandParams[2];
            this.datastoreName = this.CommandParams[3];

            return true;
        }

        /// <summary>
        /// Execute the command of CloneMachine
        /// </summary>
        /// <returns>Command execution error character string</returns>
        protected override string Invoke()
        {
            int fitCount = 0;
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            // Check the source.
            Guid sourceMachineId = Utility.GetMachineId(ViewType.VirtualView, this.sourceName, out fitCount);
            // An empty Guid means no match and is tested first. Only a found name is then checked
            // for ambiguity, so two machines with the same name give DuplicateSpecify rather than
            // using either of them.
            if (sourceMachineId == Guid.Empty)
            {
                throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "SourceName", this.sourceName));
            }
            else if (fitCount > 1)
            {
                throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "SourceName", this.sourceName));
            }

            // The id must also resolve to a Machine through the proxy; a null result is reported
            // as an invalid value rather than as not found.
            Machine source = Context.Instance.Proxy.QueryMachine(sourceMachineId);
            if (source == null)
            {
                throw new System.ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "SourceName", this.sourceName));
            }

            // Check the vmserver.
            Guid vmServerMachineId = Utility.GetMachineId(ViewType.VirtualView, this.vmsName, out fitCount);
            // The VM server goes through the same three checks as the source: found, unique and
            // queryable.
            if (vmServerMachineId == Guid.Empty)
            {
                throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "VmsName", this.vmsName));
            }
            else if (fitCount > 1)
            {
                throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "VmsName", this.vmsName));
            }

            Machine vmserver = Context.Instance.Proxy.QueryMachine(vmServerMachineId);
            if (vmserver == null)
            {
                throw new System.ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "VmsName", this.vmsName));
            }

            // Check the datastore.
            Guid dataStoreId = System.Guid.Empty;
            // An empty datastore name skips the search, and Guid.Empty is passed to the copy call
            // instead.
            if (!string.IsNullOrEmpty(this.datastoreName))
            {
                foreach (DiskPartition dp in proxy.EnumerateDiskPartitionByMachineId(vmServerMachineId))
                {
                    // Only partitions flagged as DataStore that have a name are compared; each
                    // compared name is written to the debug log.
                    if ((dp.Type & DiskType.DataStore) == DiskType.DataStore && !string.IsNullOrEmpty(dp.Name))
                    {
                        Logger.DebugLogging("Datastore Name : " + dp.Name);
                        // Matching ignores case under the current culture and stops at the first
                        // hit, so "ds01" finds "DS01".
                        if (dp.Name.Equals(this.datastoreName, StringComparison.CurrentCultureIgnoreCase) == true)
                        {
                            dataStoreId = dp.Identifier;
                            break;
                        }
                    }
                }

                // A datastore name that matched nothing on this VM server fails here.
                if (dataStoreId == Guid.Empty)
                {
                    throw new System.ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "DatastoreName", this.datastoreName));
                }
            }
            
            // Only Name is set on the parameter machine; the source, VM server and datastore are
            // passed as separate ids.
            Machine parameterMachine = new Machine();
            parameterMachine.Name = this.vmName;
            string jobId = Context.Instance.Proxy.CopyVirtualMachine(parameterMachine, sourceMachineId, vmServerMachineId, dataStoreId);

            return jobId;
        }
    }
}
