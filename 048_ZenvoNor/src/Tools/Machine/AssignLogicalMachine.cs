/*
 * Binds a logical machine to a physical machine under a named profile. By the time ParseParams
 * runs, the command base has already put options into OptionParamTable and bare tokens into
 * CommandParams. ParseParams rejects bare tokens, requires exactly one identifier form for each
 * machine plus one profile, and records whether each identifier is a UUID. Invoke resolves both
 * identifiers to machine IDs and passes them, the profile and the force flag to the proxy in one
 * call.
 */
using System;
using System.Globalization;

using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Machine
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// The Options list names the six options this command reads; -force is the only one taking no
    /// value.
    /// </summary>
    [Command("logicalmachine assign", Help = "COMMANDAssignLogicalMachine", Description = "TargetAssignLogicalMachine")]
    [Command("lm assign", Alias = "logicalmachine assign")]
    [CommandConstants(MinParamNumber = 6, MaxParamNumber = 7,
        Options = new string[]{
            AssignLogicalMachine.LOGICAL_UUID,
            AssignLogicalMachine.LOGICAL_NAME,
            AssignLogicalMachine.PHYSICAL_UUID,
            AssignLogicalMachine.PHYSICAL_NAME,
            AssignLogicalMachine.PROFILE,
            AssignLogicalMachine.FORCE
        }
    )]
    class AssignLogicalMachine : CommandBase
    {
        private const String LOGICAL_UUID = "-luuid";
        private const String LOGICAL_NAME = "-lname";
        private const String PHYSICAL_UUID = "-puuid";
        private const String PHYSICAL_NAME = "-pname";
        private const String PROFILE = "-profile";
        private const String FORCE = "-force";
        private const String PARAM = "Parameter";

        // Holds a UUID string or a machine name; isLUuid and isPUuid tell SearchMachine which of
        // the two each side is.
        private String logical;
        private String physical;
        private String profile = "";
        private bool isLUuid = false;
        private bool isPUuid = false;
        private bool isForce = false;

        // Captured once per instance and used to format every error message.
        private CultureInfo culture = CultureInfo.CurrentCulture;

        protected override bool ParseParams(String[] args)
        {
            // All input must come through options, so any bare token fails, and the first one is
            // reported.
            if (CommandParams.Length > 0)
            {
                ParameterCheckErrorString = string.Format(culture, Resource.ValueUnKnown, PARAM, CommandParams[0]);
                return false;
            }

            // Each machine must be identified in exactly one way, by UUID or by name, never both.
            if (OptionParamTable.ContainsKey(LOGICAL_UUID) && OptionParamTable.ContainsKey(LOGICAL_NAME))
            {
                ParameterCheckErrorString = string.Format(culture, Resource.NotSpecifyWith, LOGICAL_UUID, LOGICAL_NAME);
                return false;
            }
            if (OptionParamTable.ContainsKey(PHYSICAL_UUID) && OptionParamTable.ContainsKey(PHYSICAL_NAME))
            {
                ParameterCheckErrorString = string.Format(culture, Resource.NotSpecifyWith, PHYSICAL_UUID, PHYSICAL_NAME);
                return false;
            }

            if (OptionParamTable.ContainsKey(LOGICAL_UUID))
            {
                // A value option must carry exactly one value; none or several report the option
                // itself as illegal.
                if (OptionParamTable[LOGICAL_UUID].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, LOGICAL_UUID);
                    return false;
                }

                logical = OptionParamTable[LOGICAL_UUID][0];

                // A UUID option whose value fails IsUUID is rejected here, before any server
                // lookup.
                if (!logical.IsUUID())
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, LOGICAL_UUID, logical);
                    return false;
                }
                isLUuid = true;
            }
            else if (OptionParamTable.ContainsKey(LOGICAL_NAME))
            {
                if (OptionParamTable[LOGICAL_NAME].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, LOGICAL_NAME);
                    return false;
                }
                logical = OptionParamTable[LOGICAL_NAME][0];
            }
            else
            {
                // With neither form given the logical machine is missing; the message lists both
                // alternatives.
                ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, string.Format(Resource.OrParamFormat, LOGICAL_UUID, LOGICAL_NAME));
                return false;
            }

            if (OptionParamTable.ContainsKey(PHYSICAL_UUID))
            {
                if (OptionParamTable[PHYSICAL_UUID].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, PHYSICAL_UUID);
                    return false;
                }

                physical = OptionParamTable[PHYSICAL_UUID][0];

                if (!physical.IsUUID())
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PHYSICAL_UUID, physical);
                    return false;
                }
                isPUuid = true;
            }
            else if (OptionParamTable.ContainsKey(PHYSICAL_NAME))
            {
                if (OptionParamTable[PHYSICAL_NAME].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, PHYSICAL_NAME);
                    return false;
                }
                physical = OptionParamTable[PHYSICAL_NAME][0];
            }
            else
            {
                ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, string.Format(Resource.OrParamFormat, PHYSICAL_UUID, PHYSICAL_NAME));
                return false;
            }

            if (OptionParamTable.ContainsKey(PROFILE))
            {
                if (OptionParamTable[PROFILE].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, PROFILE);
                    return false;
                }
                profile = OptionParamTable[PROFILE][0];
            }
            else
            {
                // -profile has no default; the empty initial value never reaches Invoke because
                // parsing fails without the option.
                ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, PROFILE);
                return false;
            }

            if (OptionParamTable.ContainsKey(FORCE))
            {
                // -force is a pure flag, so any value after it is an error.
                if (OptionParamTable[FORCE].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, FORCE);
                    return false;
                }
                isForce = true;
            }
            return true;
        }

        protected override string Invoke()
        {
            // Both machines are looked up in the resource view, and each side chooses UUID or name
            // lookup independently through its own flag.
            Guid logicalId = Utility.SearchMachine(logical, ViewType.ResourceView, isLUuid);
            Guid physicalId = Utility.SearchMachine(physical, ViewType.ResourceView, isPUuid);

            Context.Instance.Proxy.AssignLogicalMachine(logicalId, physicalId, profile, isForce);

            // Invoke returns null; nothing from the assignment call is passed back.
            return null;
        }
    }
}
