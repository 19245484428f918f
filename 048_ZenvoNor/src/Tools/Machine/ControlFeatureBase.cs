/*
 * Checks the shared arguments of the control-features commands and turns them into two values for
 * the subclasses to send on: a flag set built by OR-ing parsed enum members, and an optional
 * parent machine ID. ParseParams must succeed before Invoke runs. DisableFeature and EnableFeature
 * both pass parentId and notSupportValue to ControlFeature and differ only in the final false or
 * true. The positional value picks a function, -component is required and adds a component, -type
 * may add a machine type, and -machine resolves a machine ID; -type and -machine cannot be given
 * together.
 */
using System;
using System.Globalization;

using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Tools.Machine
{
    using Utility = ZenvoNor.Tools.Util.Utility;

    abstract class ControlFeatureBase : CommandBase
    {
        protected const String COMPONENT_TYPE = "-component";
        protected const String MACHINE_TYPE = "-type";
        protected const String MACHINE_NAME = "-machine";
        protected const String PARAM = "Parameter";

        /// <summary>
        /// Culture used to format every error message in this class.
        /// </summary>
        protected CultureInfo culture = CultureInfo.CurrentCulture;

        /// <summary>
        /// Collects function, component and machine-type members with bitwise OR, so one value
        /// carries all selections; each member is tested against its own mask before it is added.
        /// </summary>
        protected TALTANORSupportFeatures notSupportValue;
        /// <summary>
        /// Stays Guid.Empty unless -machine is given, so the subclasses send an empty ID when no
        /// machine is named.
        /// </summary>
        protected Guid parentId = Guid.Empty;

        protected override bool ParseParams(string[] args)
        {
            //Check the parameter of the target selection
            if (this.CommandParams.Length != 1)
            {
                ParameterCheckErrorString = String.Format(culture, Resource.ParameterNumberError);
                return false;
            }

            //Get parameter
            String paramSetting = args[0];

            //Clustering -machine and -type exclusive selection
            if (OptionParamTable.ContainsKey(MACHINE_TYPE) && OptionParamTable.ContainsKey(MACHINE_NAME))
            {
                ParameterCheckErrorString = String.Format(culture, Resource.NotSpecifyWith, MACHINE_TYPE, MACHINE_NAME);
                return false;
            }

            //In the first parameter -support-feature set the specified value
            TALTANORSupportFeatures func;
            try
            {
                // Enum.Parse ignores case here, so any casing of a member name matches. It also
                // accepts a number or a comma-separated list of names. Such input passes only if
                // the mask test below finds at least one function bit.
                func = (TALTANORSupportFeatures)Enum.Parse(typeof(TALTANORSupportFeatures), paramSetting, true);
                // Zero after masking means the value has no bit inside FunctionMask. The bare
                // Exception only routes control to the shared catch, which reports the text as an
                // illegal FunctionName.
                if ((func & TALTANORSupportFeatures.FunctionMask) == 0)
                    throw new Exception();
                notSupportValue |= func;
            }
            catch
            {
                ParameterCheckErrorString = String.Format(culture, Resource.IllegalValueError, "FunctionName", paramSetting);
                return false;
            }

            //-component value of check
            if (OptionParamTable.ContainsKey(COMPONENT_TYPE))
            {
                // A key given with no values fails here, before the [0] index below could throw.
                if (OptionParamTable[COMPONENT_TYPE] == null || OptionParamTable[COMPONENT_TYPE].Length == 0)
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.OptionError, COMPONENT_TYPE);
                    return false;
                }

                //Configuration parameter -component
                TALTANORSupportFeatures component;
                try
                {
                    component = (TALTANORSupportFeatures)Enum.Parse(typeof(TALTANORSupportFeatures), OptionParamTable[COMPONENT_TYPE][0], true);
                    // The component value must have a bit inside ComponentMask; a valid member
                    // from another group is rejected in the same way as an unknown name.
                    if ((component & TALTANORSupportFeatures.ComponentMask) == 0)
                        throw new Exception();
                    notSupportValue |= component;
                }
                catch
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.IllegalValueError, COMPONENT_TYPE, OptionParamTable[COMPONENT_TYPE][0]);
                    return false;
                }
            }
            else
            {
                // A missing -component is rejected, so every successful parse includes a component
                // bit.
                ParameterCheckErrorString = String.Format(culture, Resource.OptionError, COMPONENT_TYPE);
                return false;   
            }

            //The value of -type check
            if (OptionParamTable.ContainsKey(MACHINE_TYPE))
            {
                if (OptionParamTable[MACHINE_TYPE] == null || OptionParamTable[MACHINE_TYPE].Length == 0)
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.OptionError, MACHINE_TYPE);
                    return false;
                }

                TALTANORSupportFeatures mtype;
                try
                {
                    mtype = (TALTANORSupportFeatures)Enum.Parse(typeof(TALTANORSupportFeatures), OptionParamTable[MACHINE_TYPE][0], true);
                    // A machine type is optional. When given, it must fall inside MachineTypeMask
                    // before it is OR-ed into the same value.
                    if ((mtype & TALTANORSupportFeatures.MachineTypeMask) == 0)
                        throw new Exception();
                    notSupportValue |= mtype;
                }
                catch
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.IllegalValueError, MACHINE_TYPE, OptionParamTable[MACHINE_TYPE][0]);
                    return false;
                }
            }

            //-The value of the machine check
            if (OptionParamTable.ContainsKey(MACHINE_NAME))
            {
                if (OptionParamTable[MACHINE_NAME] == null || OptionParamTable[MACHINE_NAME].Length == 0)
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.OptionError, MACHINE_NAME);
                    return false;
                }
                // The machine is resolved while parsing, with false as the last argument, and the
                // returned ID becomes parentId.
                this.parentId = Utility.SearchMachine(OptionParamTable[MACHINE_NAME][0], ViewType.ResourceView, false);
            }
            return true;
        }
    }
}
