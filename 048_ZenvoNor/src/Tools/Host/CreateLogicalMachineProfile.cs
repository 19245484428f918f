/*
 * Attaches a named logical machine profile, with a manager name and a UUID, to one host.
 * ParseParams requires exactly three positional values: group path, host name and profile name. It
 * checks the -m, -uuid and -force entries of OptionParamTable, fills compSysProfile and links it
 * into profile. Invoke resolves the host through Utility.SearchHost and sends the profile and the
 * force flag to the proxy.
 */
using System;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Host
{
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using Utility = ZenvoNor.Tools.Util.Utility;
    
    /// <summary>  
    /// CreateLogicalMachineProfile
    /// </summary>
    /// <remarks>Creates a logical machine profile for the specified host.
    /// Parameters are group path, host name and profile name; the manager (-m) and UUID (-uuid) options are required.
    /// </remarks>
    [CommandConstants(MinParamNumber = 7, MaxParamNumber = 8,
    Options = new[] { MANAGER, UUID, FORCE })]
    [CommandAttribute("logicalmachine create-profile",
        Help = "COMMANDCreateLogicalMachineProfile", Description = "TargetCreateLogicalMachineProfile")]
    [CommandAttribute("lm create-profile", Alias = "logicalmachine create-profile")]
    class CreateLogicalMachineProfile : CommandBase
    {
        #region define

        private const string MANAGER = "-m";
        private const string UUID = "-uuid";
        private const string FORCE = "-force";
        private const string PARAM = "Parameter";

        #endregion

        #region global

        // Sent to the server in Invoke; ParseParams links compSysProfile into it as its last step.
        private MachineProfile profile = new MachineProfile();
        // Holds the profile name, the manager name from -m and the UUID from -uuid.
        private ComputerSystemProfile compSysProfile = new ComputerSystemProfile();
        private CultureInfo culture = CultureInfo.CurrentCulture;
        private string groupPath;
        private string host;
        // Set only when -force appears without a value.
        private bool force = false;

        #endregion

        #region  parse param

        protected override bool ParseParams(string[] args)
        {
            // Exactly three positional values are required, in the order group path, host name,
            // profile name.
            if (CommandParams.Length != 3)
            {
                ParameterCheckErrorString = Resource.ParameterNumberError;
                return false;
            }

            groupPath = CommandParams[0].Replace(@"/", @"\");
            host = CommandParams[1];
            compSysProfile.ProfileName = CommandParams[2];

            // -m is mandatory and must carry exactly one value, which becomes the Name of the
            // computer system profile.
            if (OptionParamTable.ContainsKey(MANAGER))
            {
                if (OptionParamTable[MANAGER].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture,
                        Resource.IllegalValueError, PARAM, MANAGER);
                    return false;
                }
                compSysProfile.Name = OptionParamTable[MANAGER][0];
            }
            else
            {
                ParameterCheckErrorString = string.Format(culture,
                    Resource.NotOmissible, MANAGER);
                return false;
            }
            // -uuid is mandatory in the same way as -m.
            if (OptionParamTable.ContainsKey(UUID))
            {
                if (OptionParamTable[UUID].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture,
                        Resource.IllegalValueError, PARAM, UUID);
                    return false;
                }
                // The value must pass Utility.IsUUID before the Guid constructor, which throws on
                // a string it cannot parse.
                if (!Utility.IsUUID(OptionParamTable[UUID][0]))
                {
                    ParameterCheckErrorString = string.Format(culture,
                        Resource.IllegalValueError, PARAM, OptionParamTable[UUID][0]);
                    return false;
                }

                compSysProfile.Uuid = new Guid(OptionParamTable[UUID][0]);
            }
            else
            {
                ParameterCheckErrorString = string.Format(culture,
                    Resource.NotOmissible, UUID);
                return false;
            }

            if (OptionParamTable.ContainsKey(FORCE))
            {
                // -force is a bare flag; giving it any value is an error.
                if (OptionParamTable[FORCE].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(culture,
                     Resource.IllegalValueError, PARAM, FORCE);
                    return false;
                }
                force = true;
            }

            // The profile and its computer system profile share a single ProfileName (the model
            // reads the profile's name from its computer system profile).
            profile.ComputerSystemProfile = compSysProfile;

            return true;
        }
        #endregion

        #region

        protected override string Invoke()
        {
            // SearchHost turns the slash-normalised group path and the host name into a
            // definition, and its Identifier addresses the profile call.
            ServerDefinition serverDef = Utility.SearchHost(groupPath, host);

            Context.Instance.Proxy.CreateLogicalMachineProfile(serverDef.Identifier, profile, force);

            return null;
        }

        #endregion

    }
}
