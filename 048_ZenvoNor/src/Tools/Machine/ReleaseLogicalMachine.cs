/*
 * Releases one logical machine, chosen either by UUID (-luuid) or by name (-lname), with an
 * optional -force flag. ParseParams checks that exactly one selector is given, stores its text in
 * one field and records which kind it is. Invoke resolves that text to an id in the resource view
 * and returns the proxy's release result.
 */
using System;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Machine
{
    using Utility = ZenvoNor.Tools.Util.Utility;

    /// <summary>
    /// Implements "logicalmachine release" command.
    /// </summary>
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 3,
                  Options = new string[] { "-luuid", "-lname", "-force" })]
    [Command("logicalmachine release", Help = "COMMANDReleaseLogicalMachine",
                              Description = "TargetReleaseLogicalMachine"
    )]
    [Command("lm release", Alias = "logicalmachine release")]
    class ReleaseLogicalMachine : CommandBase
    {
        #region Constants

        // option
        private const string LOGICAL_UUID = "-luuid";
        private const string LOGICAL_NAME = "-lname";
        private const string FORCE = "-force";

        private const string PARAM = "Parameter";

        #endregion

        #region Fields

        // Holds either the UUID text or the name; isUuid tells Invoke which one it is.
        private string logical = "";
        private bool isUuid;
        private bool isForce;

        // Culture used to format every parameter error message.
        private     CultureInfo     culture = CultureInfo.CurrentCulture;

        #endregion

        #region Methods
        /// <summary>
        /// Parses the submitted parameterss. 
        /// </summary>
        /// <param name="args"></param>
        /// <returns>Returns true if all parameters are valid; otherwise, false.</returns>
        protected override bool ParseParams(string[] args)
        {
            // The target comes only from options, so any positional parameter is rejected.
            if (CommandParams.Length > 0)
            {
                ParameterCheckErrorString = string.Format(
                    this.culture, Resource.ValueUnKnown, PARAM, CommandParams[0]);
                return false;
            }

            // Giving both selectors fails before either value is read.
            if (OptionParamTable.ContainsKey(LOGICAL_UUID) && OptionParamTable.ContainsKey(LOGICAL_NAME))
            {
                ParameterCheckErrorString = string.Format(
                    this.culture, Resource.NotSpecifyWith, LOGICAL_UUID, LOGICAL_NAME);
                return false;
            }

            // check exist Logical option or UUID
            if (OptionParamTable.ContainsKey(LOGICAL_UUID))
            {
                // except argument of UUID 
                if (OptionParamTable[LOGICAL_UUID].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(
                            this.culture, Resource.IllegalValueError, PARAM, LOGICAL_UUID);
                    return false;
                }
                // check can UUID parse
                this.logical = OptionParamTable[LOGICAL_UUID][0];
                if (!Utility.IsUUID(this.logical))
                {
                    ParameterCheckErrorString = string.Format(
                        this.culture, Resource.IllegalValueError, LOGICAL_UUID, this.logical);
                    return false;
                }
                this.isUuid = true;
            }
            else if (OptionParamTable.ContainsKey(LOGICAL_NAME))
            {
                // except argument of Logical name 
                if (OptionParamTable[LOGICAL_NAME].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(
                            this.culture, Resource.IllegalValueError, PARAM, LOGICAL_NAME);
                    return false;
                }
                // name
                this.logical = OptionParamTable[LOGICAL_NAME][0];
            }
            else
            {
                // With neither selector given, the message names both, joined through
                // OrParamFormat.
                ParameterCheckErrorString = string.Format(
                    this.culture, Resource.NotOmissible,
                    string.Format(Resource.OrParamFormat, LOGICAL_UUID, LOGICAL_NAME));
                return false;
            }

            // parse force option
            if (OptionParamTable.ContainsKey(FORCE))
            {
                // -force is a bare flag, so any value given to it is rejected.
                if (OptionParamTable[FORCE].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(
                        this.culture, Resource.IllegalValueError, PARAM, FORCE);
                    return false;
                }

                this.isForce = true;
            }

            return true;
        }

        // Utility.SearchMachine matches by UUID when isUuid is set and by name otherwise. The
        // found id and the force flag go to ReleaseLogicalMachine, whose string is returned.
        protected override string Invoke()
        {
            // search
            Guid id = Utility.SearchMachine(this.logical, ViewType.ResourceView, this.isUuid);
            return (Context.Instance.Proxy.ReleaseLogicalMachine(id, this.isForce));
        }

        #endregion
    }
}
