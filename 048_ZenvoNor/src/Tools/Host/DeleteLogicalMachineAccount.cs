/*
 * Removes the machine account of one connect type from a host named by group path and host name.
 * ParseParams needs exactly two positional values and a -type of OOB. Invoke resolves the host
 * with Utility.SearchHost and asks the proxy to delete the account definition for that single
 * type.
 */
using System;
using System.Globalization;
using ZenvoNor.Tools.Util;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.Host
{
    using Utility = ZenvoNor.Tools.Util.Utility;

    [Command("logicalmachine delete-account",
        Help = "COMMANDDeleteLogicalMachineAccount",
        Description = "TargetDeleteLogicalMachineAccount")]
    [Command("lm delete-account",
        Alias = "logicalmachine delete-account")]
    [CommandConstants(MinParamNumber = 4, MaxParamNumber = 4, Options = new String[] { TYPE })]
    class DeleteLogicalMachineAccount : CommandBase
    {
        private const String TYPE = "-type";
        private const String PARAM = "Parameter";

        /// <summary>
        /// group path
        /// </summary>
        private string groupPath;

        /// <summary>
        /// host
        /// </summary>
        private string host;

        /// <summary>
        /// connect type
        /// </summary>
        private ConnectType connectType = ConnectType.OOB;

        CultureInfo culture = CultureInfo.CurrentCulture;

        /// <summary>
        /// Option parsing
        /// </summary>
        /// <param name="args">Option</param>
        /// <returns>Parsing the result</returns>
        protected override bool ParseParams(string[] args)
        {
            // Both group path and host are required, and any other count of positional values
            // fails.
            if (CommandParams.Length != 2)
            {
                ParameterCheckErrorString = Resource.ParameterNumberError;
                return false;
            }

            // Slashes become backslashes, so "g1/sub" is passed to SearchHost as "g1\sub", the
            // same form the other account commands use.
            groupPath = CommandParams[0].Replace("/", "\\"); host = CommandParams[1];
            if (OptionParamTable.ContainsKey(TYPE))
            {
                if (OptionParamTable[TYPE].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, TYPE);
                    return false;
                }

                // Case is ignored and only OOB is accepted. Anything else fails, and the message
                // shows the original text.
                string typeValue = OptionParamTable[TYPE][0].ToUpper();
                switch (typeValue)
                {
                    case "OOB":
                        connectType = ConnectType.OOB;
                        break;
                    default:
                        ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, TYPE, OptionParamTable[TYPE][0]);
                        return false;
                }
            }
            else
            {
                // -type must be given even though connectType already starts as OOB.
                ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, TYPE);
                return false;
            }

            return true;
        }

        /// <summary>
        /// process
        /// </summary>
        protected override string Invoke()
        {
            ServerDefinition serverDefinition = Utility.SearchHost(groupPath, host);
            // The type goes in a one-element array, so the delete names only that connect type.
            Context.Instance.Proxy.DeleteMachineAccountDefinition(serverDefinition.Identifier, new ConnectType[] { connectType });
            return null;
        }
    }
}
