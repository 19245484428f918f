/*
 * Adds a VM server under an existing data center group. ParseParams takes the data center name as
 * the only positional argument, copies each option value into fields and requires a host name or a
 * URL. Invoke then resolves that name to a Datacenter node in the virtual view, packs the fields
 * into a Manager and passes it, with the node's Guid, to the proxy's AddVMServer, returning the
 * string it gives back. Invoke reads the fields that ParseParams sets, so it depends on a
 * successful parse having run first.
 */
namespace ZenvoNor.Tools.VM
{
    using Manager = ZenvoNor.Model.Manager;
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
    /// Command "AddVMServer" execution class
    /// </summary>
    [Command("add vmserver", Help = "COMMANDAddVMServer", Description = "TargetAddVMServer")]
    [CommandConstants(MinParamNumber = 3, MaxParamNumber = 9, Options = new string[] { "-name", "-port", "-account", "-p", "-url" })]
    [ConcealLog(Options = new string[]{"-p"})]
    internal class AddVMServer : CommandBase
    {
        /// <summary>
        /// Datacenter group name
        /// </summary>
        private string dcName;

        /// <summary>
        /// Hostname
        /// </summary>
        private string hostName;

        /// <summary>
        /// Port number of Vm server
        /// </summary>
        private int port;

        /// <summary>
        /// Password of Vm server
        /// </summary>
        private string password;

        /// <summary>
        /// Account of Vm server
        /// </summary>
        private string account;

        /// <summary>
        /// Url
        /// </summary>
        private string url;

        /// <summary>
        /// Execute the command to check the parameters
        /// </summary>
        /// <param name="args">Input parameter list</param>
        /// <returns>true : successful the check false : Failed to check</returns>
        protected override bool ParseParams(string[] args)
        {
            // Every field is reset first, so an option left out ends up as an empty string (or 0
            // for the port), and Invoke sends that value as is.
            this.hostName = string.Empty;
            this.password = string.Empty;
            this.account = string.Empty;
            this.url = string.Empty;
            this.port = 0;

            // Options are held apart in OptionParamTable, so only the data center name may remain
            // here; none, or two names, fail the check.
            if (CommandParams.Length != 1)
            {
                ParameterCheckErrorString = Resource.ParameterNumberError;
                return false;
            }

            dcName = CommandParams[0];

            foreach (string key in OptionParamTable.Keys)
            {
                // Each option that is present must carry exactly one non-empty value before the
                // switch runs, so "-p" with no value or "-name a b" is rejected with an
                // OptionError naming that key.
                if (OptionParamTable[key].Length != 1 || string.IsNullOrEmpty(OptionParamTable[key][0]))
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.OptionError, key);
                    return false;
                }

                switch (key)
                {
                    // Unlike the other cases, the password is not written to the debug log.
                    case "-p":
                        this.password = OptionParamTable[key][0];
                        break;

                    case "-account":
                        this.account = OptionParamTable[key][0];
                        Logger.DebugLogging("Account : " + this.account);
                        break;

                    case "-name":
                        this.hostName = OptionParamTable[key][0];
                        Logger.DebugLogging("Name : " + this.hostName);
                        break;
                    case "-url":
                        this.url = OptionParamTable[key][0];
                        Logger.DebugLogging("url : " + this.url);
                        break;

                    case "-port":
                        // TryParse rejects non-numbers and the range check keeps a valid TCP port
                        // number: "8080" passes, while "0", "70000" or "abc" fail, with the raw
                        // text quoted in the message.
                        if (!int.TryParse(OptionParamTable[key][0], out this.port) ||
                            this.port < 1 || this.port > 65535)
                        {
                            ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-port", OptionParamTable[key][0]);
                            return false;
                        }
                        Logger.DebugLogging("PortNumber : " + this.port);
                        break;
                    // Any other key is passed over without error.
                    default:
                        break;
                }
            }

            // At least one of -name and -url must be given; both may be set together.
            if (string.IsNullOrEmpty(hostName) && string.IsNullOrEmpty(url))
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "-name or -url");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Execute the command of AddVMServer
        /// </summary>
        /// <returns>Command execution error character string</returns>
        protected override string Invoke()
        {
            int fitCount = 0;
            TreeNodeItem dataCenterNodeItem = Utility.GetTargetTreeNodeItem(ViewType.VirtualView, dcName, out fitCount);

            if (dataCenterNodeItem == null)
            {
                throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "GroupName", dcName));
            }

            // The node must be a data center; any other physical group type stops the command with
            // a TypeError that names the type found.
            if (dataCenterNodeItem.PhysicalGroupType != PhysicalGroupType.Datacenter)
            {
                throw new System.ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.TypeError, dcName, dataCenterNodeItem.PhysicalGroupType));
            }

            // The new Manager carries Guid.Empty and ManagerType.Unknown instead of a real
            // identifier or type.
            Manager parameterManager = new Manager();
            parameterManager.Identifier = Guid.Empty;
            parameterManager.Type = ManagerType.Unknown;
            parameterManager.HostName = this.hostName;

            if (!String.IsNullOrEmpty(this.url))
            {
                // Set url
                Uri testUrl = new Uri(this.url);
                // Only a non-empty URL is converted. The Uri constructor throws UriFormatException
                // for text that is not a valid absolute URI, so a bad -url fails here, after the
                // group lookup has already succeeded.
                parameterManager.Url = testUrl;
            }
            else
            {
                parameterManager.Url = null;
            }

            // The port is 0 when -port was not given.
            parameterManager.PortNo = this.port;
            parameterManager.Password = this.password;
            parameterManager.UserId = this.account;
            // The string returned by the proxy is passed back as the command's result.
            return Context.Instance.Proxy.AddVMServer(parameterManager, dataCenterNodeItem.Guid);
        }
    }
}
