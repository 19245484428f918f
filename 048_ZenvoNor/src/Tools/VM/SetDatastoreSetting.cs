/*
 * Updates or deletes per-datastore placement settings, priority and candidate flag, on a VM server
 * model, a general group or a host. ParseParams reads a target path and an optional datastore
 * name, and collects -priority, -candidate and -delete into fields plus one flag each. It then
 * enforces that at least one action is given, that -delete stands alone, and when a datastore name
 * is required. Invoke resolves and checks the path, optionally switches to a host via -host, and
 * maps the node to an element type and profile source. It then queries every target datastore's
 * current setting before writing anything. Finally it either updates all fetched settings in one
 * call or deletes the named one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Tools.VM
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// SetDatastoreSettingを処理するクラス
    /// </summary>
    [CommandConstants(MinParamNumber = 3, Options = new string[] { "-priority", "-candidate", "-delete", "-host" })]
    [Command("set datastore-setting", Help = "COMMANDSetDatastoreSetting", Description = "TargetSetDatastoreSetting")]
    class SetDatastoreSetting : CommandBase
    {
        #region フィールド

        private string path;
        private string datastoreName;
        // Only meaningful when priorityFlag is true; ParseParams keeps it within 1 to 10.
        private int priority;
        // Only meaningful when candidateFlag is true.
        private bool candidate;
        // The three flags record which options were given. Invoke writes only the values whose
        // flag is set, so an option that was not given keeps the value already stored.
        private bool priorityFlag = false;
        private bool candidateFlag = false;
        private bool deleteFlag = false;

        #endregion

        #region CommandBaseのオーバーライド

        protected override bool ParseParams(string[] args)
        {

            Logger.StartMessage();
            
            // The first parameter is the path and the optional second one is the datastore name.
            // When the name is absent, datastoreName stays null, which later means "all
            // datastores".
            if (CommandParams.Length < 1 || CommandParams.Length > 2)
            {
                ParameterCheckErrorString = Utility.EditErrorMessage(Resource.ParameterNumberError);
                return false;
            }
            this.path = this.CommandParams[0];
            if (CommandParams.Length == 2)
            {
                this.datastoreName = this.CommandParams[1];
            }

            int i;
            // Keys other than the three below, such as -host, pass through unchecked here; -host
            // is only tested for presence later.
            foreach (string key in OptionParamTable.Keys)
            {
                switch (key)
                {
                    case "-priority":
                        if (OptionParamTable[key].Length != 1)
                        {
                            ParameterCheckErrorString = Utility.EditErrorMessage(Resource.FormatError, "Parameter", key);
                            return false;
                        }
                        if (int.TryParse(OptionParamTable[key][0], out i) == false)
                        {
                            ParameterCheckErrorString = Utility.EditErrorMessage(Resource.InvalidValueError, "Parameter", key);
                            return false;
                        }
                        // For example, "-priority 0" or "-priority 11" is rejected, while
                        // "-priority 10" is stored.
                        if (i < 1 || i > 10)
                        {
                            ParameterCheckErrorString = Utility.EditErrorMessage(Resource.IllegalValueError,
                                "Parameter", key);
                            return false;
                        }
                        this.priority = i;

                        this.priorityFlag = true;

                        break;
                    case "-candidate":
                        if (OptionParamTable[key].Length != 1)
                        {
                            ParameterCheckErrorString = Utility.EditErrorMessage(Resource.FormatError, "Parameter", key);
                            return false;
                        }
                        // Only the words true and false are accepted, in any letter case; values
                        // such as "1" or "yes" are rejected.
                        if (OptionParamTable[key][0].Equals("true", StringComparison.OrdinalIgnoreCase) == true)
                        {
                            this.candidate = true;
                        }
                        else if (OptionParamTable[key][0].Equals("false", StringComparison.OrdinalIgnoreCase) == true)
                        {
                            this.candidate = false;
                        }
                        else
                        {
                            ParameterCheckErrorString = Utility.EditErrorMessage(Resource.InvalidValueError, "Parameter", key);
                            return false;
                        }
                        this.candidateFlag = true;
                        break;
                    case "-delete":
                        // -delete is a switch, so any value given after it is a format error.
                        if (OptionParamTable[key].Length > 0)
                        {
                            ParameterCheckErrorString = Utility.EditErrorMessage(Resource.FormatError, "Parameter", key);
                            return false;
                        }
                        this.deleteFlag = true;
                        break;
                }
            }

            // At least one action is required; with none, the message reuses the parameter-count
            // error.
            if (this.priorityFlag == false && this.candidateFlag == false && this.deleteFlag == false)
            {
                ParameterCheckErrorString = Utility.EditErrorMessage(Resource.ParameterNumberError);
                return false;
            }
            // Deleting cannot be combined with setting a priority or a candidate flag.
            if (this.priorityFlag == true || this.candidateFlag == true)
            {
                if (this.deleteFlag == true)
                {
                    ParameterCheckErrorString = Utility.EditErrorMessage(Resource.InvalidValueError, "Parameter","-delete");
                    return false;
                }
            }
            // A datastore name is needed unless the only action is -candidate false, so it is
            // also needed whenever -priority is given without -host. For example, "-candidate
            // false" alone may omit it, while "-priority 3" may not.
            if (this.candidateFlag == false ||
                (this.candidateFlag == true && candidate == true) ||
                (this.priorityFlag == true && OptionParamTable.ContainsKey("-host") == false))
            {
                if (this.datastoreName == null)
                {
                    ParameterCheckErrorString = Utility.EditErrorMessage(Resource.NotOmissible, "DatastoreName");
                    return false;
                }
            }

            Logger.CompleteMessage();
            return true;
        }

        protected override string Invoke()
        {
            Logger.StartMessage();
            ViewType viewType;
            // Slashes are turned into backslashes before path resolution. A path that resolves
            // into another view, or to nothing, is rejected.
            string targetPath = Utility.GetFullPath(path.Replace('/', '\\'), ViewType.GroupView, out viewType);
            if (viewType != ViewType.GroupView || string.IsNullOrEmpty(targetPath))
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Resource.InvalidValueError, "Path", path));
            }
            int hitCount = 0;
            TreeNodeItem node = Utility.GetTargetTreeNodeItem(ViewType.GroupView, targetPath, out hitCount, true);
            if (node == null || node.Guid == Guid.Empty)
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Resource.NotFound, "Path", path));
            }
            // Categories, physical groups and VM groups are rejected. The check below also rejects
            // any node with a known machine, manager or physical-group type, leaving only plain
            // group nodes.
            if (node.GroupType == ServerGroupType.Category ||
                node.GroupType == ServerGroupType.Physical ||
                node.GroupType == ServerGroupType.VM)
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Resource.TypeError, "GroupType", node.GroupType));
            }
            if (node.MachineType != MachineType.Unknown ||
                node.ManagerType != ManagerType.Unknown ||
                node.PhysicalGroupType != PhysicalGroupType.Unknown)
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Resource.InvalidValueError, "Path", path));
            }
            Guid groupId;
            // A host (server definition) is checked through its parent group; that group's first
            // subgroups must hold a VM server model (this version's general group holds it beside others).
            if (node.GroupType != ServerGroupType.VMServer)
            {
                if (node.GroupType == ServerGroupType.ServerDefinition)
                    groupId = node.ParentId;
                else
                    groupId = node.Guid;
                ServerGroupCollection sgc = Context.Instance.Proxy.EnumerateSubgroup(groupId);
                // A null collection and one without a VMServer entry are both rejected.
                if (sgc == null || !sgc.Any(g => g.Type == ServerGroupType.VMServer))
                {
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Resource.InvalidValueError, "Path", path));
                }
            }
            
            if (OptionParamTable.ContainsKey("-host"))
            {
                // The node is replaced by the host that GetHost returns. On null, the exception
                // carries whatever text ParameterCheckErrorString holds.
                node = GetHost(node);
                if (node == null)
                    throw new ArgumentException(ParameterCheckErrorString);
            }
            Guid id = Guid.Empty;
            ElementType type = ElementType.ServerGroup;
            ProfileSource source = ProfileSource.Unknown;

            // Maps the node to an element type and profile source: a server definition gives
            // ServerDefinition and Host, a VM server model gives ServerGroup and Model, and a
            // general group gives ServerGroup and Group.
            if (node.GroupType == ServerGroupType.ServerDefinition)
            {
                type = ElementType.ServerDefinition;
                source = ProfileSource.Host;
            }
            else if (node.GroupType == ServerGroupType.VMServer)
            {
                source = ProfileSource.Model;
            }
            else if (node.GroupType == ServerGroupType.General)
            {
                source = ProfileSource.Group;
            }
            else
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Resource.InvalidValueError, "Path", path));
            }
            id = node.Guid;
            List<DatastoreSetting> datastoreSettings = new List<DatastoreSetting>();
            List<string> targetDatastoreNames = new List<string>();
            // Without a datastore name, every datastore that the proxy enumerates for this element
            // is targeted. For example, "-candidate false" with no name clears the candidate flag
            // on all of them.
            if (this.datastoreName != null)
            {
                targetDatastoreNames.Add(this.datastoreName);
            }
            else
            {
                foreach (UniversalConnector.DatastoreDetail detail in Context.Instance.Proxy.EnumerateDatastoreDetail(type, id))
                {
                    Logger.DebugLogging("Datastore Name : " + detail.Datastore.Name);
                    targetDatastoreNames.Add(detail.Datastore.Name);
                }
            }
            if (targetDatastoreNames.Count == 0)
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Resource.NotFound3, "Datastore"));
            }
            
            // All settings are fetched before anything is written, so one missing datastore stops
            // the command before any change is made. In delete mode this loop still confirms that
            // the named setting exists.
            foreach (string target in targetDatastoreNames)
            {
                DatastoreSetting s2 = Context.Instance.Proxy.QueryDatastoreSetting(type, id, target);
                if (s2 == null)
                {
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Resource.NotFound, "DatastoreName", target));
                }
                datastoreSettings.Add(s2);
            }

            if (this.deleteFlag == false)
            {
                Logger.DebugLogging("DatastoreSetting number : " + datastoreSettings.Count);
                foreach (DatastoreSetting setting in datastoreSettings)
                {
                    // TargetId and Source are set from the resolved node, so the stored setting is
                    // tied to this element and to its profile kind.
                    setting.TargetId = id;
                    setting.Source = source;
                    if (this.priorityFlag == true)
                        setting.Priority = this.priority;
                    if (this.candidateFlag == true)
                        setting.CandidateFlag = candidate;
                }
                Context.Instance.Proxy.UpdateDatastoreSetting(type, id,datastoreSettings.ToArray());
            }
            else if (this.datastoreName != null)
            {
                Context.Instance.Proxy.DeleteDatastoreSetting(type, id, new string[] { this.datastoreName });
            }
            Logger.CompleteMessage();
            return null;



        }

        #endregion
    }
}
