/*
 * Removes named custom properties, all properties, or a construction marker from a target, then
 * sends the remaining property list to the proxy. ParseParams uses the same type, target, -host
 * and -vmserver checks as the add command, and adds -all, -construction and a multi-valued
 * -property. -construction implies -all, and -property excludes both. Invoke loads the target's
 * properties and a base property through CustomPropertyUtility.GetCustomProperty, removes the
 * chosen entries and calls UpdateCustomProperty once. If any named property is missing, Invoke
 * throws before the update, so none of the names are removed.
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
        "customproperty delete",
        Help = "COMMANDCustomPropertyDelete",
        Description = "TargetCustomproPertyDelete"
    )]
    [Command(
        "delete customproperty",
        Alias = "customproperty delete"
    )]
    [CommandConstants(MinParamNumber = 3,
        Options = new string[] { keyHost, keyVMS, keyProperty, keyAll, keyConstruction })]
    internal class CustomPropertyDelete : CommandBase
    {
        private const string keyHost = "-host";
        private const string keyVMS = "-vmserver";
        private const string keyProperty = "-property";
        private const string keyAll = "-all";
        private const string keyConstruction = "-construction";

        private string type;
        private string target;
        private Guid uuid = Guid.Empty;
        private string hostName = null;
        private string vmsPath = null;
        // Holds the distinct names from -property. The set compares case-sensitively, while
        // matching against the properties does not.
        private HashSet<string> nameList = null;
        // True for -all and also for -construction, so both take the whole-list path in Invoke.
        private bool isAll = false;
        private bool isConstruction = false;

        protected override bool ParseParams(string[] args)
        {
            if (CommandParams.Length != 2)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.ParameterNumberError);
                return false;
            }

            type = CommandParams[0].ToLower();
            target = CommandParams[1];
            if (!CustomPropertyUtility.TypeList.Contains(type))
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.IllegalValueError, "Type", type);
                return false;
            }
            // Splits on the first colon only. Only the part before the colon is checked as a view
            // type, and only for group, host and machineprofile.
            var targetSplit = target.Split(new char[] { ':' }, 2);
            if (targetSplit.Length == 2)
            {
                var viewType = Utility.GetViewType(targetSplit[0]);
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

            // -construction is parsed before -all and -property, so the conflict checks below can
            // rely on isConstruction and isAll.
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
                // Construction deletion is handled as a variant of deleting everything: isAll
                // routes Invoke to the whole-list path, and isConstruction adds the marker there.
                isAll = true;
                isConstruction = true;
            }

            if (OptionParamTable.ContainsKey(keyAll))
            {
                if (isConstruction)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.NotSpecifyWith2, keyAll, keyConstruction);
                    return false;
                }
                if (OptionParamTable[keyAll].Length != 0)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.FormatError, "Parameter", keyAll);
                    return false;
                }
                isAll = true;
            }

            if (OptionParamTable.ContainsKey(keyProperty))
            {
                if (isConstruction)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.NotSpecifyWith2, keyConstruction, keyProperty);
                    return false;
                }
                // The construction check comes first, so -construction combined with -property
                // reports that pair rather than -all.
                if (isAll)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.NotSpecifyWith2, keyAll, keyProperty);
                    return false;
                }
                // -property needs at least one name; repeated names collapse in the set.
                if (OptionParamTable[keyProperty].Length == 0)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.FormatError, "Parameter", keyProperty);
                    return false;
                }

                nameList = new HashSet<string>(OptionParamTable[keyProperty]);
            }

            // At least one of -property, -all or -construction must be given.
            if ((nameList == null) && (!isAll))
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

            HashSet<string> alreadySet = new HashSet<string>();
            // Every existing property is dropped and only the base property is sent, with a null
            // Name and Value. For construction it also carries Construction=Delete, after its
            // other extended parameters are cleared.
            if (isAll)
            {
                baseProperty.Name = null;
                baseProperty.Value = null;
                if (isConstruction)
                {
                    baseProperty.ExtendedParameters.Clear();
                    baseProperty.ExtendedParameters["Construction"] = "Delete";
                }
                propertyList.Clear();
                propertyList.Add(baseProperty);
            }
            else
            {
                // Each requested name removes every property that matches it case-insensitively.
                // The name is recorded only if something was removed.
                foreach (string name in nameList)
                {
                    if (propertyList.RemoveAll(property => property.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase)) != 0)
                    {
                        alreadySet.Add(name);
                    }
                }
                // alreadySet is a subset of nameList, so this leaves just the names that matched
                // nothing. For example, names {a, b} against properties {A, c} remove A, record a
                // and leave {b}, which is reported as not found. Because the set is
                // case-sensitive, "-property a A" keeps both names; the second one removes nothing
                // and is reported too.
                nameList.SymmetricExceptWith(alreadySet);
                if (nameList.Count != 0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.NotFound, keyProperty, string.Join(",", nameList)));
                }
                // If nothing is left, the base property with a null Name and Value is sent
                // instead, the same shape the -all path sends. This way the array passed to
                // UpdateCustomProperty is never empty.
                if (propertyList.Count == 0)
                {
                    baseProperty.Name = null;
                    baseProperty.Value = null;
                    propertyList.Add(baseProperty);
                }
            }

            Context.Instance.Proxy.UpdateCustomProperty(propertyList.ToArray());
            Logger.CompleteMessage();
            return null;
        }
    }
}
