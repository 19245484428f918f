/*
 * Updates one existing object, named by the single positional parameter, in one of two ways:
 * wholesale from an XML file, or by changing its IP address, policy list or name. ParseParams
 * validates the options in a fixed order and keeps the parsed type, IP address and force flag in
 * fields for Invoke. Invoke either passes the XML path to UpdateObjectByXml, or resolves the name
 * to exactly one ID, loads the matching custom object, applies the requested changes and sends it
 * back with UpdateObject. -type narrows the kind of object and defaults to CustomObject. Several
 * checks query the proxy during parsing, among them duplicate IP addresses and names.
 */
using System;
using System.Globalization;
using System.Net;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.UniversalConnector;

namespace ZenvoNor.Tools.Control
{
    using CustomObject = ZenvoNor.Model.CustomObject;
    /// <summary>
    /// [update-object] command operation implementation class
    /// </summary>
    [Command("update object", Help = "COMMANDUpdateObject"
        , Description = "TargetUpdateObject")]
    [CommandConstants(Options = new string[] { OPTION_ID, OPTION_POLICY, OPTION_TYPE
        , OPTION_NAME, OPTION_XML, OPTION_FORCE }, MinParamNumber = 1)]
    class UpdateObject : CommandBase
    {
        /// <summary>
        /// Command option - ID
        /// </summary>
        private const string OPTION_ID = "-id";
        /// <summary>
        /// Command option - POLICY
        /// </summary>
        private const string OPTION_POLICY = "-policy";
        /// <summary>
        /// Command option - TYPE
        /// </summary>
        private const string OPTION_TYPE = "-type";
        /// <summary>
        /// Command option - NAME
        /// </summary>
        private const string OPTION_NAME = "-name";
        /// <summary>
        /// Command option - XML
        /// </summary>
        private const string OPTION_XML = "-xml";
        /// <summary>
        /// Command option - FORCE
        /// </summary>
        private const string OPTION_FORCE = "-force";

        /// <summary>
        /// Character string to clear IP address information
        /// </summary>
        private const string IP_CLEAR = "NULL";

        /// <summary>
        /// Server Type
        /// </summary>
        private ElementType Type = ElementType.CustomObject;

        /// <summary>
        /// Various types collection
        /// </summary>
        private readonly List<ElementType> TYPE_LIST = new List<ElementType>
        {
            ElementType.NetworkDevice,
            ElementType.DiskArray,
            ElementType.CustomObject
        };

        /// <summary>
        /// Server IP address
        /// </summary>
        private IPAddress Ip;

        /// <summary>
        /// Forced execution flag
        /// </summary>
        private bool isForce = false;

        /// <summary>
        /// Command parameter determination processing
        /// </summary>
        /// <param name="args">Command parameter</param>
        /// <returns>Truth OK if the parameter is OK, False if it is an error</returns>
        protected override bool ParseParams(string[] args)
        {
            // Object name has a restricted character number
            const string NAME_PATTERN = @"^[a-zA-Z0-9][a-zA-Z0-9-_]*$";
            // The length limits of 1 to 32 characters are checked apart from the pattern. The
            // pattern requires the first character to be a letter or digit, so "srv01" passes and
            // "-srv01" fails.
            int NAME_LimitLength_Min = 1;
            int NAME_LimitLength_Max = 32;
            Logger.StartMessage();

            #region general parameters determination
            // Exactly one positional value is allowed: the name of the object to update.
            if (this.CommandParams.Length != 1)
            {
                // Parameter number is invalid
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // -type Settings
            if (this.OptionParamTable.ContainsKey(OPTION_TYPE))
            {
                //Parameter Number Check
                if (0 >= this.OptionParamTable[OPTION_TYPE].Length)
                {
                    // Option specified value is invalid
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_TYPE);
                    return false;
                }

                // Only the first -type value is read; any further values are ignored. "diskarray"
                // parses case-insensitively to ElementType.DiskArray.
                string optionValue = this.OptionParamTable[OPTION_TYPE][0];
                // Parameter check
                if (!Enum.TryParse(optionValue, true, out this.Type))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, OPTION_TYPE, optionValue);
                    return false;
                }

                // Target type check
                if (!this.TYPE_LIST.Contains(this.Type))
                {
                    // A type that parses but is not in TYPE_LIST is rejected, which leaves
                    // NetworkDevice, DiskArray and CustomObject.
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TypeError, OPTION_TYPE, optionValue);
                    return false;
                }
            }

            // -id Settings
            if (OptionParamTable.ContainsKey(OPTION_ID))
            {
                //Parameter Number Check
                if (0 == OptionParamTable[OPTION_ID].Length)
                {
                    // Option specified value is invalid
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_ID);
                    return false;
                }
                if (1 < OptionParamTable[OPTION_ID].Length)
                {
                    // Two or more items are specified
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, OPTION_ID);
                    return false;
                }

                // IP address check
                if (string.Equals(IP_CLEAR, OptionParamTable[OPTION_ID][0], StringComparison.CurrentCultureIgnoreCase))
                {
                    // -type is handled before -id, so Type is already final here. Without -type it
                    // is CustomObject, so "-id null" is accepted only together with "-type
                    // diskarray".
                    if (this.Type == ElementType.CustomObject || this.Type == ElementType.NetworkDevice)
                    {
                        // Parameter format is invalid.
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify2, this.Type.ToString(), IP_CLEAR.ToString());
                        return false;
                    }
                    // A null Ip marks the address as cleared; Invoke copies it onto the object as
                    // is.
                    this.Ip = null;
                }
                else
                {
                    // Any value other than "NULL", in any case, must parse as an IP address.
                    if (!IPAddress.TryParse(OptionParamTable[OPTION_ID][0], out this.Ip))
                    {
                        // Parameter format is invalid.
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, OPTION_ID, OptionParamTable[OPTION_ID][0]);
                        return false;
                    }
                    // The address is rejected if any object returned by EnumerateCustomObjectAll
                    // already holds it.
                    var cos = new List<CustomObject>(Context.Instance.Proxy.EnumerateCustomObjectAll());
                    if (cos.Exists(co => Equals(co.IPAddress, this.Ip)))
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, OPTION_ID, Ip);
                        return false;
                    }
                }
            }

            // -policy Settings
            if (OptionParamTable.ContainsKey(OPTION_POLICY)
                && OptionParamTable[OPTION_POLICY].Length > 5)
            {
                // Parameter format is invalid.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ValueOver, OPTION_POLICY, 0, 5);
                return false;
            }

            // -xml Settings
            if (OptionParamTable.ContainsKey(OPTION_XML))
            {
                //conditional check
                if (OptionParamTable.ContainsKey(OPTION_ID))
                {
                    // Not specify simultaneously
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, OPTION_XML, OPTION_ID);
                    return false;
                }
                // Together with the -id check just above, this stops -xml from being combined with
                // -id, -policy or -name. Invoke returns right after the XML update, so those
                // options would never be applied.
                if (OptionParamTable.ContainsKey(OPTION_POLICY))
                {
                    // Not specify simultaneously
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, OPTION_XML, OPTION_POLICY);
                    return false;
                }
                if (OptionParamTable.ContainsKey(OPTION_NAME))
                {
                    // Not specify simultaneously
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, OPTION_XML, OPTION_NAME);
                    return false;
                }

                //Parameter Number Check
                if (0 == OptionParamTable[OPTION_XML].Length)
                {
                    // Option specified value is invalid
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_XML);
                    return false;
                }
                // -xml takes exactly one file path, and that file must exist when the command is
                // parsed.
                if (1 < OptionParamTable[OPTION_XML].Length)
                {
                    // Two or more items are specified
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, OPTION_XML);
                    return false;
                }

                //Parameter format check
                var xmlPath = OptionParamTable[OPTION_XML][0];
                //Check whether the selected XML file exists or not
                if (!System.IO.File.Exists(xmlPath))
                {
                    // File does not exist.
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, OptionParamTable[OPTION_XML][0]);
                    return false;
                }
                // -force is recorded only inside the -xml branch and is used only as spec.Force,
                // so it has no effect without -xml.
                if (OptionParamTable.ContainsKey(OPTION_FORCE))
                {
                    isForce = true;
                }
                // An XML update requires the CustomObject type. The message reads the raw -type
                // value, which exists because Type can differ from its default only when -type was
                // given.
                if (this.Type != ElementType.CustomObject)
                {
                    // Parameter format is invalid.
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TypeError, OPTION_TYPE, OptionParamTable[OPTION_TYPE][0]);
                    return false;
                }
            }

            // -name Settings
            if (OptionParamTable.ContainsKey(OPTION_NAME))
            {
                //Parameter Number Check
                if (0 == OptionParamTable[OPTION_NAME].Length)
                {
                    // Option specified value is invalid
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_NAME);
                    return false;
                }
                // -name takes exactly one value and is accepted only for the CustomObject type. It
                // then has to pass the pattern, the length limits and a uniqueness check.
                if (1 < OptionParamTable[OPTION_NAME].Length)
                {
                    // Two or more items are specified
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, OPTION_NAME);
                    return false;
                }

                //conditional check
                if (this.Type != ElementType.CustomObject)
                {
                    // Parameter format is invalid.
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TypeError, OPTION_TYPE, OptionParamTable[OPTION_TYPE][0]);
                    return false;
                }

                // Name check
                System.Text.RegularExpressions.Regex nameRegEx = new System.Text.RegularExpressions.Regex(NAME_PATTERN, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                // The pattern rejects a wrong character set or first character. An overlong name
                // matching the pattern is caught by the length check that follows.
                if (!(nameRegEx.Match(OptionParamTable[OPTION_NAME][0]).Success))
                {
                    // Parameter format is invalid.
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, OPTION_NAME, OptionParamTable[OPTION_NAME][0]);
                    return false;
                }
                // Number of characters check
                if (OptionParamTable[OPTION_NAME][0].Length < NAME_LimitLength_Min || OptionParamTable[OPTION_NAME][0].Length > NAME_LimitLength_Max)
                {
                    // Parameter format is invalid.
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, OPTION_NAME, OptionParamTable[OPTION_NAME][0]);
                    return false;
                }

                // Equal name check
                var cos = new List<CustomObject>(Context.Instance.Proxy.EnumerateCustomObject());
                // Names must be unique ignoring case among the objects from EnumerateCustomObject,
                // so "Rack01" collides with an existing "rack01".
                if (cos.Exists(co => string.Equals(co.Name, OptionParamTable[OPTION_NAME][0], StringComparison.CurrentCultureIgnoreCase)))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, OPTION_NAME, OptionParamTable[OPTION_NAME][0]);
                    return false;
                }
            }

            #endregion

            Logger.CompleteMessage();
            return true;
        }

        /// <summary>
        /// Command Execution
        /// </summary>
        /// <returns>Returns an empty string if successful, an error message if failed</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            // if the option -xml exists, update the object from the XML
            if (OptionParamTable.ContainsKey(OPTION_XML))
            {
                // The XML route sends only the file path, the positional name and the force flag.
                // No name-to-ID lookup is done here.
                var spec = new ZenvoNor.UniversalConnector.UpdateObjectByXmlSpec();
                spec.FilePath = OptionParamTable[OPTION_XML][0];
                spec.Name = CommandParams[0];
                spec.Force = isForce;

                Context.Instance.Proxy.UpdateObjectByXml(spec);
                Logger.CompleteMessage();
                return null;
            }
            
            // target object ID Get 
            var targetIds = CustomObjectUtility.GetTargetId(new List<string>() { CommandParams[0] }, Type, false);

            // When the name resolves to several IDs, FindCustomObjectByType keeps only those whose
            // object matches the requested kind.
            if (targetIds.Length > 1)
            {
                targetIds = FindCustomObjectByType(targetIds, Type);
            }

            // Exactly one ID must remain. None gives NotFound3 and several give DuplicateHit2.
            if (targetIds.Length == 0)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, CommandParams[0]));
            }
            else if (targetIds.Length > 1)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.DuplicateHit2, string.Empty, CommandParams[0]));
            }
            var targetId = targetIds[0];

            // custom object Get information
            var targetObject = GetCustomObject(targetId);

            // GetCustomObject may find nothing for the ID, which is reported as not found under
            // the given name.
            if (targetObject == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, CommandParams[0]));
            }

            // Only options that were given are applied. A cleared address is written as null.
            if (OptionParamTable.ContainsKey(OPTION_ID))
            {
                targetObject.IPAddress = Ip;
            }

            // The policy list is replaced wholesale. "-policy" with no values gives an empty
            // array, and more than five values were rejected in ParseParams. The last UpdateObject
            // argument tells the server whether policies were part of this update.
            if (OptionParamTable.ContainsKey(OPTION_POLICY))
            {
                targetObject.Policies = GetPolicyList().ToArray();
            }

            if (OptionParamTable.ContainsKey(OPTION_NAME))
            {
                targetObject.Name = OptionParamTable[OPTION_NAME][0];
            }

            // custom object Update execution
            Context.Instance.Proxy.UpdateObject(targetId, Type, targetObject, OptionParamTable.ContainsKey(OPTION_POLICY));

            // Success returns null; failures leave through exceptions.
            Logger.CompleteMessage();
            return null;
        }

        /// <summary>
        /// Check device exists
        /// </summary>
        /// <param name="targetId">target ID</param>
        /// <returns>custom object</returns>
        private CustomObject GetCustomObject(Guid targetId)
        {
            // Each call enumerates all objects anew, so FindCustomObjectByType makes one full
            // enumeration per candidate ID.
            var cos = new List<CustomObject>(Context.Instance.Proxy.EnumerateCustomObjectAll());

            // An object matches if either its Identifier or its DeviceId equals the ID; the first
            // match wins, and null is returned when none matches.
            return cos.Find(co => Equals(co.Identifier, targetId) || Equals(co.DeviceId, targetId));
        }

        /// <summary>
        /// Device existence check
        /// </summary>
        /// <param name="targetIds">target ID</param>
        /// <param name="type">element type</param>
        /// <returns>target ID</returns>
        private Guid[] FindCustomObjectByType(Guid[] targetIds, ElementType type)
        {
            var results =  new List<Guid>();
            foreach (var tId in targetIds)
            {
                var tCO = this.GetCustomObject(tId);
                // && binds tighter than ||, so each line is a self-contained test. A NetworkDevice
                // needs SrcNetworkDevice, a DiskArray needs SrcDiskArray, and a plain CustomObject
                // needs an empty DeviceId.
                if (type == ElementType.NetworkDevice && tCO.SrcNetworkDevice != null
                    || type == ElementType.DiskArray && tCO.SrcDiskArray != null
                    || type == ElementType.CustomObject && tCO.DeviceId == Guid.Empty)
                {
                    results.Add(tId);
                }
            }
            // The filtered IDs keep their original order, and the result may be empty or still
            // hold several IDs.
            return results.ToArray();
        }

        /// <summary>
        /// Policy information Get 
        /// </summary>
        /// <returns>Policy List</returns>
        private PolicyCollection GetPolicyList()
        {

            // Get Policy
            var plist = Context.Instance.Proxy.EnumeratePolicy();

            PolicyCollection policies = new PolicyCollection();

            // Each name is resolved ignoring case, in the order given, and an unknown name throws
            // NotFound. Duplicates are compared by the resolved policy name, so "Gold gold" is
            // rejected as a duplicate.
            foreach (string name in OptionParamTable[OPTION_POLICY])
            {
                var targetPolicy = plist.Find(policy => string.Equals(policy.Name, name, StringComparison.CurrentCultureIgnoreCase));
                if (targetPolicy == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, OPTION_POLICY, name));
                }
                if (policies.Exists(policy => string.Equals(policy.Name, targetPolicy.Name, StringComparison.CurrentCultureIgnoreCase)))
                {   //duplicate info
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, OPTION_POLICY, targetPolicy.Name));
                }
                policies.Add(targetPolicy);
            }
            // Policies are returned in the order the names were given.
            return policies;
        }

    }
}
