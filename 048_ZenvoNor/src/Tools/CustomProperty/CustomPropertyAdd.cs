/*
 * Adds one named custom property, or a construction marker, to a target and sends the target's
 * resulting property list to the proxy. ParseParams takes a type and a target as the two
 * positional values and checks the type against CustomPropertyUtility.TypeList. It also checks
 * each option against the types it may be used with, and stores the results in fields. Invoke
 * loads the target's existing properties and a base property through
 * CustomPropertyUtility.GetCustomProperty, appends the new entry and passes the whole list to
 * UpdateCustomProperty in one call. Validation failures return false, while a duplicate name
 * throws during Invoke.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.CustomProperty
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    [Command(
        "add customproperty",
        Alias = "customproperty add"
    )]
    [Command(
        "customproperty add",
        Help = "COMMANDCustomPropertyAdd",
        Description = "TargetCustomproPertyAdd"
    )]
    [CommandConstants(MinParamNumber = 3,
        MaxParamNumber = 7,
        Options = new string[] { keyHost, keyVMS, keyProperty, keyConstruction })]
    internal class CustomPropertyAdd : CommandBase
    {
        private const string keyHost = "-host";
        private const string keyVMS = "-vmserver";
        private const string keyProperty = "-property";
        private const string keyConstruction = "-construction";
        private const string ReservedStr = "PVM_";

        private string type;
        private string target;
        // Stays Guid.Empty when the target text is not a GUID.
        private Guid uuid = Guid.Empty;
        private string hostName = null;
        private string vmsPath = null;
        private string name;
        private string value;
        // Set by -construction, which then replaces -property as the required input.
        private bool isConstruction = false;

        protected override bool ParseParams(string[] args)
        {
            if (CommandParams.Length != 2)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.ParameterNumberError);
                return false;
            }

            // The type is lowercased so that the literal comparisons below, such as "host" and
            // "machineprofile", also match input like "Host".
            type = CommandParams[0].ToLower();
            target = CommandParams[1];
            if (!CustomPropertyUtility.TypeList.Contains(type))
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.IllegalValueError, "Type", type);
                return false;
            }
            // Splits on the first colon only: "a:b:c" gives "a" and "b:c", and only the part
            // before the colon is read as a view type. A target without a colon skips the view
            // check.
            var targetSplit = target.Split(new char[] { ':' }, 2);
            if (targetSplit.Length == 2)
            {
                var viewType = Utility.GetViewType(targetSplit[0]);
                // For group, host and machineprofile, a view prefix must name the group view;
                // other types accept any prefix.
                switch (type)
                {
                    case "group":
                    case "host":
                    case "machineprofile":
                        if (viewType != DataAccess.ViewType.GroupView)
                        {
                            this.ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, type,
                                Utility.GetViewTypeString(viewType));
                            return false;
                        }
                        break;
                }
            }

            // 名前指定はあるが、変換できなければ無視
            Guid.TryParse(target, out uuid);

            // -host is valid only for host and machineprofile, and it takes exactly one value.
            if (OptionParamTable.ContainsKey(keyHost))
            {
                if ((type != "host") && (type != "machineprofile"))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.NotSpecifyWith2, type, keyHost);
                    return false;
                }

                if (OptionParamTable[keyHost].Length != 1)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.FormatError, "Parameter", keyHost);
                    return false;
                }
                hostName = OptionParamTable[keyHost][0];
            }

            // -vmserver is valid only for template, and it takes exactly one value.
            if (OptionParamTable.ContainsKey(keyVMS))
            {
                if (type != "template")
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.NotSpecifyWith2, type, keyVMS);
                    return false;
                }

                if (OptionParamTable[keyVMS].Length != 1)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.FormatError, "Parameter", keyVMS);
                    return false;
                }
                vmsPath = OptionParamTable[keyVMS][0];
            }

            // -construction is valid only for machineprofile and takes no value. It is parsed
            // before -property so that the conflict check there can see it.
            if (OptionParamTable.ContainsKey(keyConstruction))
            {
                if (type != "machineprofile")
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.NotSpecifyWith2, type, keyConstruction);
                    return false;
                }
                if (OptionParamTable[keyConstruction].Length != 0)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.FormatError, "Parameter", keyConstruction);
                    return false;
                }
                isConstruction = true;
            }

            if (OptionParamTable.ContainsKey(keyProperty))
            {
                // -property takes a name and an optional value, so it has one or two values. A
                // lone name gets an empty value.
                if ((OptionParamTable[keyProperty].Length < 1) || (OptionParamTable[keyProperty].Length > 2))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.FormatError, "Parameter", keyProperty);
                    return false;
                }
                if (isConstruction)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.NotSpecifyWith2, keyProperty, keyConstruction);
                    return false;
                }

                name = OptionParamTable[keyProperty][0];
                value = (OptionParamTable[keyProperty].Length == 2) ? OptionParamTable[keyProperty][1] : string.Empty;

                string message;
                // The name and value are checked against the rules for the target type, and the
                // helper's message becomes the error text unchanged.
                if (!CustomPropertyUtility.CheckInputNameValue(name, value,
                    CustomPropertyUtility.GetCustomPropertyTargetType(type), out message))
                {
                    ParameterCheckErrorString = message;
                    return false;
                }
            }

            // Either -property or -construction must be given.
            if ((name == null) && (!isConstruction))
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.ParameterNumberError);
                return false;
            }
            return true;
        }

        protected override string Invoke()
        {
            Logger.StartMessage();
            Model.CustomProperty baseProperty;
            List<Model.CustomProperty> propertyList =
                CustomPropertyUtility.GetCustomProperty(type, target, hostName, vmsPath, uuid, out baseProperty);

            // A construction marker is added only when the target has no properties yet. If it
            // already has some, the list is sent unchanged.
            if (isConstruction)
            {
                if (propertyList.Count == 0)
                {
                    // The base property's extended parameters are cleared first, so only the
                    // Construction=Add entry goes with it.
                    baseProperty.ExtendedParameters.Clear();
                    baseProperty.ExtendedParameters["Construction"] = "Add";
                    propertyList.Add(baseProperty);
                }
            }
            else
            {
                // Names compare case-insensitively in the current culture, so adding "Owner" fails
                // when "owner" already exists.
                if (propertyList.Exists(property => property.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase)))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.AlreadyDefined, "Name", name));
                }

                baseProperty.Name = name;
                baseProperty.Value = value;
                propertyList.Add(baseProperty);
            }

            // The existing properties and the new one go to the proxy together as a single array.
            Context.Instance.Proxy.UpdateCustomProperty(propertyList.ToArray());
            Logger.CompleteMessage();
            return null;
        }
    }
}
