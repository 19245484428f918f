namespace ZenvoNor.Tools.VM
{
    #region Using Directives
    using System;
    using System.Globalization;
    using ZenvoNor.Model;
    using ZenvoNor.Tools.Util;

    #endregion

    /// <summary>
    /// Command"DataCenterAdd" execution class
    /// </summary>
    [Command("datacenter add", Help = "COMMANDDataCenterAdd", Description = "TargetDataCenterAdd")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 4, Options = new string[] { "-description" })]
    internal class DataCenterAdd : CommandBase
    {

        #region Constants
        /// <summary>
        /// The index of CommmandParams where the virtual manager is stored.
        /// </summary>
        private const int PARAM_VIRTUALMANAGER = 0;

        /// <summary>
        /// The index of the CommandParams where the data center name is stored.
        /// </summary>
        private const int PARAM_DATACENTERNAME = 1;

        /// <summary>
        /// The name of the "Description" option.
        /// </summary>
        private const string OPTION_DESCRIPTION = "-description";
        #endregion

        #region Methods

        /// <summary>
        /// Execute the command to check the parameter.
        /// </summary>
        /// <param name="args">Input parameter list.</param>
        /// <returns>
        /// true:If check was successful. false:If check was Failed.
        /// </returns>
        protected override bool ParseParams(string[] args)
        {

            // Logger start and complete calls bracket the method; early returns skip
            // CompleteMessage.
            Logger.StartMessage();

            // Check the minumum command parameters
            if (this.CommandParams.Length != 2)
            {
                this.ParameterCheckErrorString = Util.Utility.EditErrorMessage(Resource.ParameterNumberError);
                return false;
            }

            // Check the "Description" option.
            if (this.OptionParamTable.ContainsKey(OPTION_DESCRIPTION))
            {
                // A bare "-description" is an error. Several words after it are later joined with
                // single spaces.
                if (this.OptionParamTable[OPTION_DESCRIPTION].Length == 0)
                {
                    this.ParameterCheckErrorString = Util.Utility.EditErrorMessage(Resource.OptionError, OPTION_DESCRIPTION);
                    return false;
                }
            }

            Logger.CompleteMessage();
            return true;
        }

        /// <summary>
        /// Execute the command of "DataCenterAdd".
        /// </summary>
        /// <returns>Command execution error character string</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            // Create the PhysicalGroup.
            string virtualManagerName = this.CommandParams[PARAM_VIRTUALMANAGER];
            ManagerCollection virtualTops = Context.Instance.Proxy.EnumerateVirtualTop();
            // Matches either the host name or the text of the IP address exactly, case-sensitive;
            // the first match wins.
            Manager virtualManager = virtualTops.Find((manager) => 
                { return string.Equals(manager.HostName, virtualManagerName) || (manager.IpAddress != null && string.Equals(manager.IpAddress.ToString(), virtualManagerName)); });
            if (virtualManager == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, virtualManagerName));
            }

            PhysicalGroup dataCenter = new PhysicalGroup();
            dataCenter.Name = this.CommandParams[PARAM_DATACENTERNAME];
            dataCenter.Type = PhysicalGroupType.Datacenter;
            if (this.OptionParamTable.ContainsKey(OPTION_DESCRIPTION))
            {
                dataCenter.Description = string.Join(" ", this.OptionParamTable[OPTION_DESCRIPTION]);
            }

            // Completion is logged before the server call, so a failure in CreateDataCenter still
            // shows as complete.
            Logger.CompleteMessage();

            Context.Instance.Proxy.CreateDataCenter(dataCenter, virtualManager.Identifier);

            // Returns null, not a job id; creation is synchronous from this tool's view.
            return null;
        }

        #endregion
    }
}
