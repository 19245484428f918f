/*
 * Resolves a target-type word and a target description (a group or host path, a host name, a
 * machine path or uuid, a named profile or a template name) into the custom properties held for
 * that target. It also checks custom property names and values and turns command parameters into
 * CustomProperty arrays. GetCustomProperty parses the type and sends group, host and machine
 * targets through GetTargetId and EnumerateCustomProperty. Profile and template targets go through
 * GetCustomPropertyFromMachineProfile, which reads a machine profile's custom settings. Each
 * lookup also fills an out CustomProperty carrying the resolved TargetId and TargetType. A target
 * that cannot be resolved raises ArgumentException with a resource message, and all server access
 * goes through Context.Instance.Proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.DataAccess;
using System.Globalization;
using System.Collections;

namespace ZenvoNor.Tools.Util
{
    using Scenario = ZenvoNor.Model.Scenario;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using CustomProperty = ZenvoNor.Model.CustomProperty;

    internal class CustomPropertyUtility
    {
        /// <summary>
        /// get customProperty targetType.
        /// </summary>
        /// <param name="target">select customProperty target.</param>
        /// <returns>customProperty targetType.</returns>
        internal static CustomPropertyTargetType GetCustomPropertyTargetType(string target)
        {
            // The input is lower-cased before it is compared with the lower-case constants at the
            // end of the class, so "Group" and "GROUP" both match. ToLower uses the current
            // culture, and a null target throws before any case is tried.
            switch (target.ToLower())
            {
                case Group:
                    return CustomPropertyTargetType.Group;
                case Host:
                    return CustomPropertyTargetType.Host;
                case MachineProfile:
                    return CustomPropertyTargetType.MachineProfile;
                case NamedMachineProfile:
                    return CustomPropertyTargetType.NamedMachineProfile;
                case Template:
                    return CustomPropertyTargetType.Template;
                case Machine:
                    return CustomPropertyTargetType.Machine;
                default:
                    // Any word that is not one of the six constants, such as "groups", maps to
                    // Unknown instead of throwing.
                    return CustomPropertyTargetType.Unknown;
            }
        }

        /// <summary>
        /// get all customProperties of input target.
        /// </summary>
        /// <param name="type">target type.</param>
        /// <param name="target">target.</param>
        /// <param name="hostName">hostName.</param>
        /// <param name="vmsPath">virtual machine server path.</param>
        /// <param name="uuid">machine profile uuid.</param>
        /// <param name="baseCustomProperty">target information.</param>
        /// <returns>customProperty item list.</returns>
        internal static List<CustomProperty> GetCustomProperty(string type, string target, string hostName, string vmsPath, Guid uuid, out CustomProperty baseCustomProperty)
        {
            // The type word is parsed again here and again inside each helper. The same string
            // therefore decides the branch at every level.
            CustomPropertyTargetType targetType = GetCustomPropertyTargetType(type);
            switch (targetType)
            {
                case CustomPropertyTargetType.Group:
                case CustomPropertyTargetType.Host:
                case CustomPropertyTargetType.Machine:
                    // Only these three types have a target identifier of their own. The id is
                    // resolved first, which also fills baseCustomProperty, and then the server
                    // enumerates the properties stored for that id.
                    Guid targetId = GetTargetId(type, target, hostName, uuid, out baseCustomProperty);
                    return new List<CustomProperty>(Context.Instance.Proxy.EnumerateCustomProperty(targetId));
                case CustomPropertyTargetType.MachineProfile:
                case CustomPropertyTargetType.NamedMachineProfile:
                case CustomPropertyTargetType.Template:
                    // Profile and template types keep their properties inside a machine profile
                    // rather than under a target id, so they take a separate path.
                    return GetCustomPropertyFromMachineProfile(type, target, hostName, vmsPath, out baseCustomProperty);
                default:
                    // An unknown type is not an error here. The caller receives an empty list and
                    // a blank base property, and it must check the type itself if that matters.
                    baseCustomProperty = new CustomProperty();
                    return new List<CustomProperty>();
            }
        }

        /// <summary>
        /// get target id.
        /// </summary>
        /// <param name="type">targetType</param>
        /// <param name="target">target</param>
        /// <param name="hostName">hostName</param>
        /// <param name="uuid">machine uuid</param>
        /// <param name="baseCustomProperty">target information</param>
        /// <returns>target id</returns>
        internal static Guid GetTargetId(string type, string target, string hostName, Guid uuid, out CustomProperty baseCustomProperty)
        {
            CustomPropertyTargetType targetType = GetCustomPropertyTargetType(type);
            switch (targetType)
            {
                case CustomPropertyTargetType.Group:
                    return GetServerGroupID(target, out baseCustomProperty);
                case CustomPropertyTargetType.Host:
                    return GetHostID(target, hostName, out baseCustomProperty);
                case CustomPropertyTargetType.Machine:
                    return GetMachineID(target, uuid, out baseCustomProperty);
                // This branch is reached only when a profile, template or unknown type is passed
                // directly. It returns Guid.Empty with a blank base property.
                default:
                    baseCustomProperty = new CustomProperty();
                    return Guid.Empty;
            }
        }
        /// <summary>
        /// Routes the three profile-based types to their own readers. Each reader sets
        /// baseCustomProperty before it returns a list, and unknown types give an empty list.
        /// </summary>
        internal static List<CustomProperty> GetCustomPropertyFromMachineProfile(string type, string target, string hostName, string vmsPath, out CustomProperty baseCustomProperty)
        {
            CustomPropertyTargetType targetType = GetCustomPropertyTargetType(type);
            switch (targetType)
            {
                case CustomPropertyTargetType.MachineProfile:
                    return GetCustomPropertyByMachineProfile(target, hostName, out baseCustomProperty);
                case CustomPropertyTargetType.NamedMachineProfile:
                    return GetCustomPropertyByNamedMachineProfile(target, out baseCustomProperty);
                case CustomPropertyTargetType.Template:
                    return GetCustomPropertyByTemplate(target, vmsPath, out baseCustomProperty);
                default:
                    baseCustomProperty = new CustomProperty();
                    return new List<CustomProperty>();
            }
        }
        private static Guid GetServerGroupID(string fullPath, out CustomProperty baseCustomProperty)
        {
            // Only the first colon is split on. "view:path" therefore yields two parts, and
            // anything after a second colon stays inside the path.
            string[] elmArray = fullPath.Split(new char[] { ':' }, 2);
            ViewType viewType;
            string newPath = null;
            if (elmArray.Length == 2)
            {
                // A path with a colon prefix is resolved by Utility.GetFullPath, which also picks
                // the view type from it.
                newPath = Utility.GetFullPath(fullPath, out viewType);
            }
            else
            {
                // A path without a colon is taken as a plain group-view path.
                viewType = ViewType.GroupView;
                newPath = fullPath;
            }
            // Forward slashes are turned into backslashes, so "A/B" and "A\B" find the same group.
            ServerGroup serverGroup = Utility.GetServerGroup(viewType, newPath.Replace('/', '\\'));
            // Only General groups count as group targets. A VM group, or any other kind, is
            // reported as not found just like a missing path.
            if (serverGroup == null || serverGroup.Type != ServerGroupType.General)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, Target, fullPath));
            }

            baseCustomProperty = new CustomProperty();
            baseCustomProperty.TargetId = serverGroup.Identifier;
            baseCustomProperty.TargetType = ElementType.ServerGroup;
            return serverGroup.Identifier;
        }

        private static Guid GetHostID(string fullPath, string hostName, out CustomProperty baseCustomProperty)
        {
            string[] elmArray = fullPath.Split(new char[] { ':' }, 2);
            ViewType viewType;
            string newPath = null;
            if (elmArray.Length == 2)
            {
                newPath = Utility.GetFullPath(fullPath, out viewType);
            }
            else
            {
                viewType = ViewType.GroupView;
                newPath = fullPath;
            }
            // The host is found either by tree path or, when hostName is given, by matching the
            // host name inside the group at fullPath.
            TreeNodeItem tni = GetGroupViewTarget(viewType, newPath, hostName, fullPath);
            // Host nodes carry GroupType Unknown. Any other type means the path named a group
            // rather than a host, so it is rejected.
            if (tni.GroupType != ServerGroupType.Unknown)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, CustomPropertyUtility.Host, fullPath));
            }

            baseCustomProperty = new CustomProperty();
            baseCustomProperty.TargetId = tni.Guid;
            baseCustomProperty.TargetType = ElementType.ServerDefinition;
            return tni.Guid;
        }

        private static Guid GetMachineID(string fullPath, Guid uuid, out CustomProperty baseCustomProperty)
        {
            Guid machineID = Guid.Empty;
            // An empty uuid means the machine is looked up by path. A non-empty uuid takes
            // precedence, and fullPath is then used only in the final error message.
            if (uuid == Guid.Empty)
            {
                // 1. get managed machine id of resource view.
                int hitCount = 0;

                machineID = Utility.GetMachineId(ViewType.ResourceView, fullPath, out hitCount);
                // A path that matches more than one machine is refused, since the caller could not
                // tell which one was meant.
                if (hitCount > 1)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.DuplicateHit));
                }
            }
            else
            {
                // 2. search machine by uuid.
                List<MachineDetail> machineList = new List<MachineDetail>(Context.Instance.Proxy.Search(uuid.ToString(), false));
                // The uuid is passed to the server search as text. Only the first result is
                // examined below.
                if (machineList == null || machineList.Count == 0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, Target, uuid));
                }
                // A machine that exists but is not in the Managed state is reported as not found.
                if (machineList[0].Machine.ManagedStatus != ManagedStatus.Managed)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, Target, uuid));
                }
                machineID = machineList[0].Machine.Identifier;
            }

            // This catches the path lookup finding nothing, which leaves machineID empty.
            if (machineID == Guid.Empty)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, Target, fullPath));
            }

            baseCustomProperty = new CustomProperty();
            baseCustomProperty.TargetId = machineID;
            baseCustomProperty.TargetType = ElementType.Machine;
            return machineID;
        }

        /// <summary>
        /// Returns the tree node for a group or host. Any failure raises ArgumentException, so
        /// callers never receive null.
        /// </summary>
        private static TreeNodeItem GetGroupViewTarget(ViewType viewType, string path, string hostName, string fullPath)
        {
            TreeNodeItem treeNodeItem = null;
            if (string.IsNullOrEmpty(hostName))
            {
                int hitCount;
                // Without a host name, the path alone selects the node, and the hit count from the
                // lookup is not checked.
                treeNodeItem = Utility.GetTargetTreeNodeItem(viewType, path, out hitCount, true);
            }
            else
            {
                // get server definition 
                CustomProperty temp;
                // With a host name, fullPath must name a General group, because GetServerGroupID
                // throws otherwise. That method parses the colon prefix again by itself.
                Guid serverGroupId = GetServerGroupID(fullPath, out temp);

                ServerDefinitionCollection serverDefinitions = Context.Instance.Proxy.EnumerateServerDefinitionOfGroup(serverGroupId);
                foreach (ServerDefinition sd in serverDefinitions)
                {
                    // Host names are compared ignoring case, and the first matching definition in
                    // the group wins.
                    if (sd.HostName.Equals(hostName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // A node is built by hand to look like a host node: GroupType Unknown, the
                        // definition's id, and the group as its parent. GetHostID and
                        // GetCustomPropertyByMachineProfile rely on this shape.
                        treeNodeItem = new TreeNodeItem();
                        treeNodeItem.GroupType = ServerGroupType.Unknown;
                        treeNodeItem.Guid = sd.Identifier;
                        treeNodeItem.ParentId = serverGroupId;
                        break;
                    }
                }
                if (treeNodeItem == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Host", hostName));
                }
            }

            if (treeNodeItem == null)
            {
                // This is reached only on the path-only branch, when the tree lookup found no
                // node.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, Target, fullPath));
            }
            return treeNodeItem;
        }

        private static List<CustomProperty> GetCustomPropertyByMachineProfile(string fullPath, string hostName, out CustomProperty baseCustomProperty)
        {
            string[] elmArray = fullPath.Split(new char[] { ':' }, 2);
            ViewType viewType;
            string newPath = null;
            if (elmArray.Length == 2)
            {
                newPath = Utility.GetFullPath(fullPath, out viewType);
            }
            else
            {
                viewType = ViewType.GroupView;
                newPath = fullPath;
            }
            TreeNodeItem tni = GetGroupViewTarget(viewType, newPath, hostName, fullPath);

            // assume target is ServerGroup.
            ElementType targetElementType;
            // The node's group type decides which element the profile is read from. A General or
            // VM group reads a ServerGroup, a host node (Unknown) reads a ServerDefinition, and
            // any other type is rejected below.
            switch (tni.GroupType)
            {
                case ServerGroupType.General:
                case ServerGroupType.VM:
                    targetElementType = ElementType.ServerGroup;
                    break;
                case ServerGroupType.Unknown:
                    targetElementType = ElementType.ServerDefinition;
                    break;
                default:
                    targetElementType = ElementType.Unknown;
                    break;
            }

            // check whether ServerGroup under VM.
            if (tni.GroupType != ServerGroupType.VM && targetElementType != ElementType.Unknown)
            {
                // get target id and target type.
                Guid tId = (tni.GroupType == ServerGroupType.Unknown) ? tni.ParentId : tni.Guid;
                ServerGroupCollection groupList = Context.Instance.Proxy.EnumerateSubgroup(tId);
                // A General group or host qualifies only if the first subgroup of the inspected
                // group is a VM group. A general group with no subgroups, or whose first subgroup
                // is General, falls to Unknown and is rejected.
                if (groupList == null || groupList.Count == 0 || groupList[0].Type != ServerGroupType.VM)
                {
                    targetElementType = ElementType.Unknown;
                }
            }

            if (targetElementType == ElementType.Unknown)
            {
                // The error names the target type as "machineprofile" and includes the path the
                // user gave.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ValueUnKnown, CustomPropertyTargetType.MachineProfile.ToString().ToLower(), fullPath));
            }
            baseCustomProperty = new CustomProperty();
            // The base property points at the group or host itself, tagged as a MachineProfile
            // target.
            baseCustomProperty.TargetId = tni.Guid;
            baseCustomProperty.TargetType = ElementType.MachineProfile;

            MachineProfile machineProfile = Context.Instance.Proxy.GetMachineProfile(targetElementType, tni.Guid, Guid.Empty);
            if (machineProfile == null)
            {
                // A missing profile is not an error here, unlike the template path. The caller
                // gets an empty list together with a valid base property.
                return new List<CustomProperty>();
            }
            if (machineProfile.CustomSettingProfile == null)
            {
                return new List<CustomProperty>();
            }

            // check for update.
            switch (tni.GroupType)
            {
                case ServerGroupType.General:
                    if (machineProfile.CustomSettingProfile.Source != ProfileSource.Group)
                    {
                        return new List<CustomProperty>();
                    }
                    break;
                case ServerGroupType.VM:
                    if (machineProfile.CustomSettingProfile.Source != ProfileSource.Model)
                    {
                        return new List<CustomProperty>();
                    }
                    break;
                case ServerGroupType.Unknown:
                    if (machineProfile.CustomSettingProfile.Source != ProfileSource.Host)
                    {
                        return new List<CustomProperty>();
                    }
                    break;
            }
            // The list copy is shallow, so the loop below changes the profile's own property
            // objects.
            List<CustomProperty> result = new List<CustomProperty>(machineProfile.CustomSettingProfile.Properties);
            foreach (CustomProperty property in result)
            {
                // Each property is stamped with the group or host id and the MachineProfile type.
                // The items then match the base property and can be handed back for later
                // operations.
                property.TargetId = tni.Guid;
                property.TargetType = ElementType.MachineProfile;
            }
            return result;
        }

        private static List<CustomProperty> GetCustomPropertyByNamedMachineProfile(string name, out CustomProperty baseCustomProperty)
        {
            // All named profiles are fetched, and the matching one is picked on the client side.
            IList namedProfile = new List<MachineProfile>(Context.Instance.Proxy.EnumerateNamedMachineProfile());
            MachineProfile profile = null;
            if (namedProfile.Count > 0)
            {
                // The name is compared ordinally while ignoring case, and the first match is used.
                profile = ((List<MachineProfile>)namedProfile).Find(item => item.ProfileName.Equals(name, StringComparison.OrdinalIgnoreCase));
            }
            if (profile == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, Target, name));
            }

            // A named profile is addressed by its own identifier, not by a group or host.
            baseCustomProperty = new CustomProperty();
            baseCustomProperty.TargetId = profile.Identifier;
            baseCustomProperty.TargetType = ElementType.MachineProfile;

            if (profile.CustomSettingProfile == null || profile.CustomSettingProfile.Properties == null)
            {
                return new List<CustomProperty>();
            }
            List<CustomProperty> result = new List<CustomProperty>(profile.CustomSettingProfile.Properties);
            foreach (CustomProperty property in result)
            {
                property.TargetId = profile.Identifier;
                property.TargetType = ElementType.MachineProfile;
            }
            return result;
        }

        /// <summary>
        /// Finds exactly one template by name, either among all software or among the software of
        /// one VM server, and returns its profile's custom properties.
        /// </summary>
        private static List<CustomProperty> GetCustomPropertyByTemplate(string name, string vmsPath, out CustomProperty baseCustomProperty)
        {
            IList templateList = null;
            if (string.IsNullOrEmpty(vmsPath))
            {
                // With no VM server path, every scenario from EnumerateSoftware is searched by
                // name, with no filter on template type.
                templateList = new List<Scenario>(Context.Instance.Proxy.EnumerateSoftware());
            }
            else
            {
                int hitCount;
                Guid machineId = Utility.GetMachineId(ViewType.VirtualView, vmsPath, out hitCount);
                // A VM server path that matches several machines is refused before any software is
                // listed.
                if (hitCount > 1)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.DuplicateHit));
                }
                if (machineId == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, VMServerPath, vmsPath));
                }
                templateList = new List<Scenario>(Context.Instance.Proxy.EnumerateSoftwareDetailByVMServerId(machineId));
            }

            List<Scenario> profileList = null;
            if (templateList.Count > 0)
            {
                // FindAll is used instead of Find so that two same-named entries can be detected
                // and refused below.
                profileList = ((List<Scenario>)templateList).FindAll(template => template.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            }
            if (profileList == null || profileList.Count == 0)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, Target, name));
            }
            if (profileList.Count > 1)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.DuplicateHit));
            }
            // Unlike the machine-profile path, a missing profile for a template that was found is
            // treated as not found.
            MachineProfile profile = Context.Instance.Proxy.GetMachineProfile(ElementType.Scenario, profileList[0].Identifier, Guid.Empty);
            if (profile == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, Target, name));
            }

            baseCustomProperty = new CustomProperty();
            baseCustomProperty.TargetId = profileList[0].Identifier;
            // Template properties are tagged as Scenario targets, not MachineProfile, and they
            // carry the scenario's identifier.
            baseCustomProperty.TargetType = ElementType.Scenario;

            if (profile.CustomSettingProfile == null || profile.CustomSettingProfile.Properties == null)
            {
                return new List<CustomProperty>();
            }
            List<CustomProperty> result = new List<CustomProperty>(profile.CustomSettingProfile.Properties);
            foreach (CustomProperty property in result)
            {
                property.TargetId = profileList[0].Identifier;
                property.TargetType = ElementType.Scenario;
            }
            return result;
        }

        /// <summary>
        /// check input value.
        /// </summary>
        /// <param name="name">customProperty name.</param>
        /// <param name="value">customProperty value.</param>
        /// <param name="type">target type.</param>
        /// <param name="error">error message.</param>
        /// <returns>check result</returns>
        internal static bool CheckInputNameValue(string name, string value, CustomPropertyTargetType type, out string error)
        {
            string regexString = null;
            error = null;
            switch (type)
            {
                // Group,Host,Machine
                case CustomPropertyTargetType.Group:
                case CustomPropertyTargetType.Host:
                case CustomPropertyTargetType.Machine:
                    // Group, host and machine names must begin with a letter, followed by letters,
                    // digits or underscores. Through CheckString they must also be 1 to 256
                    // characters long. For example "Owner_1" passes, while "1Owner" and "Owner-1"
                    // fail.
                    regexString = "^[a-zA-Z][a-zA-Z0-9_]*$";
                    // Names starting with "PVM_" in any case are refused even though they match
                    // the pattern.
                    if (!CheckString(name, regexString) || name.StartsWith("PVM_", StringComparison.CurrentCultureIgnoreCase))
                    {
                        error = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Name", name);
                        return false;
                    }
                    if (string.IsNullOrEmpty(value))
                    {
                        error = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "Value");
                        return false;
                    }
                    // The value has no pattern here, so only the 1-to-256 length rule from
                    // CheckString applies.
                    if (!CheckString(value, null))
                    {
                        error = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Value", value);
                        return false;
                    }
                    break;
                case CustomPropertyTargetType.MachineProfile:
                case CustomPropertyTargetType.NamedMachineProfile:
                case CustomPropertyTargetType.Template:
                    // For profile types, each character must lie between space and tilde or in the
                    // half-width katakana range. With maxLength 256 the quantifier becomes
                    // {1,256}.
                    regexString = "^[ -~｡-ﾟ]{1," + maxLength + "}$";
                    if (!CheckString(name, regexString))
                    {
                        error = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Name", name);
                        return false;
                    }
                    // For profile types an empty or null value is allowed. Only a non-empty value
                    // is checked.
                    if (!string.IsNullOrEmpty(value) && !CheckString(value, regexString))
                    {
                        error = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Value", value);
                        return false;
                    }
                    break;
            }
            return true;
        }
        /// <summary>
        /// Returns false for null. Otherwise the string must match the pattern, when one is given,
        /// and have a length from minLength to maxLength.
        /// </summary>
        private static bool CheckString(string target, string regexString)
        {
            if (target == null)
            {
                return false;
            }

            bool result = true;
            // 1. check pattern
            if (!string.IsNullOrEmpty(regexString))
            {
                Regex regex = new Regex(regexString, RegexOptions.IgnoreCase);
                result = regex.Match(target).Success;
            }

            // 2. check maximum length
            // include blank.
            if (target.Length < minLength || target.Length > maxLength)
            {
                // overlength.
                result = false;
            }
            return result;
        }

        /// <summary>
        /// bind value from Parameter.
        /// </summary>
        /// <param name="cmd">command information.</param>
        /// <param name="key">command key.</param>
        /// <returns>customProperty Array.</returns>
        /// <param name="parameterArray">parameter array.</param>
        /// <param name="elementType">element type.</param>
        internal static CustomProperty[] BindCustomProperties(string key, CommandBase cmd, string[] parameterArray, ElementType elementType)
        {
            if (parameterArray == null || parameterArray.Length < 1)
            {
                cmd.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return null;
            }
            // Each joined entry is expected to hold exactly one name part and one value part
            // separated by a comma, such as "name=Owner,value=Team1".
            string[] argArray = Utility.GetJoinedStringArrayByComma(parameterArray, ',');
            // maximum size of customProperty is 100 items.
            const int MaximumSize = 100;
            Dictionary<string, string> paramDic = new Dictionary<string, string>();
            foreach (string parameter in argArray)
            {
                Logger.DebugLogging(String.Format("parameter = {0}", parameter));
                // Because of this split, a name or value that contains a comma produces more than
                // two parts and is refused.
                string[] subArray = parameter.Split(new char[] { ',' });
                if (subArray.Length != 2)
                {
                    cmd.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                    return null;
                }
                string pName = null;
                string pValue = null;
                foreach (string item in subArray)
                {
                    // Each part must split into exactly two pieces on '='. A value containing '='
                    // is therefore refused, and so is an empty name or value.
                    string[] nameAndValue = item.Split(new char[] { '=' });
                    Logger.DebugLogging(String.Format("item = {0}", nameAndValue[0].ToLower()));
                    if (nameAndValue.Length != 2 || string.IsNullOrEmpty(nameAndValue[0]) || string.IsNullOrEmpty(nameAndValue[1]))
                    {
                        cmd.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedOption, "name/value", key);
                        return null;
                    }
                    // The key is matched ignoring case, and "name" and "value" may come in either
                    // order.
                    switch (nameAndValue[0].ToLower())
                    {
                        case "name":
                            pName = nameAndValue[1];
                            Logger.DebugLogging(String.Format("name = {0}", pName));
                            continue;
                        case "value":
                            pValue = nameAndValue[1];
                            Logger.DebugLogging(String.Format("value = {0}", pValue));
                            continue;
                        default:
                            cmd.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedOption, "name/value", key);
                            return null;
                    }
                }
                // Two "name=" parts with no "value=" part pass the loop above and are caught here.
                if (string.IsNullOrEmpty(pName) || string.IsNullOrEmpty(pValue))
                {
                    cmd.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedOption, "name/value", key);
                    return null;
                }
                // check for duplicate specify
                if (paramDic.Count != 0 && paramDic.ContainsKey(pName))
                {
                    cmd.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "name", pName);
                    return null;
                }
                paramDic.Add(pName, pValue);
            }
            // The 100-item limit is checked only after all entries have parsed, so a format error
            // anywhere is reported before an over-count.
            if (paramDic.Count > MaximumSize)
            {
                cmd.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CountOverError, key);
                return null;
            }
            List<CustomProperty> cpList = new List<CustomProperty>();
            foreach (KeyValuePair<string, string> pair in paramDic)
            {
                CustomProperty cp = new CustomProperty();
                cp.TargetType = elementType;
                cp.Name = pair.Key;
                cp.Value = pair.Value;
                cpList.Add(cp);
            }
            return cpList.ToArray();
        }

        /// <summary>
        /// Holds the same six lower-case type words as the constants below.
        /// </summary>
        internal static List<string> TypeList = new List<string> { "group", "host", "machineprofile",
                                            "namedmachineprofile", "template", "machine" };

        // taltanor use target for get or delete.
        // taltanor use type for set or add.
        internal const string Group = "group";
        internal const string Host = "host";
        internal const string MachineProfile = "machineprofile";
        internal const string NamedMachineProfile = "namedmachineprofile";
        internal const string Template = "template";
        internal const string Machine = "machine";
        /// <summary>
        /// Used as the label in not-found messages for paths, uuids and names.
        /// </summary>
        internal const string Target = "Target";
        /// <summary>
        /// Used as the label when a VM server path cannot be resolved.
        /// </summary>
        internal const string VMServerPath = "VMServerPath";

        //Name,Vaule checkParameter
        internal const int minLength = 1;
        /// <summary>
        /// Also built into the pattern quantifier for profile names and values, so changing it
        /// changes both checks.
        /// </summary>
        internal const int maxLength = 256;
    }
}
