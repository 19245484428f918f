/*
 * Serves a group's check view as JSON. For the action "show" it loads the group named by the id
 * request value, then builds a label/value detail table for the group, a paged model list and a
 * paged host list, and writes them as one JSON object along with the node path and the group type.
 * The nested table models turn each config object into cells column by column. The group's
 * ServerGroupType chooses which model class, column count and hidden column are used: VM,
 * VMServer, or anything else treated with the physical layout. Both list views are also stored
 * through SaveDetailTableView under the same names they carry in the JSON. Static helpers supply
 * row ids and policy name arrays to the nested models.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using log4net;

using ZenvoNor.UniversalConnector;

public partial class Operating_Action_OperationCheckAction : TALTANORPage
{
    /// <summary>
    /// Logger named after the page class's simple type name.
    /// </summary>
    private static ILog logger = LogManager.GetLogger(typeof(Operating_Action_OperationCheckAction).Name);
    /// <summary>
    /// Reads the id and action request values. Only the action "show" produces output; any other
    /// action value leaves the response body empty. The id is converted to a Guid once and used for
    /// every manager query below, while the raw string goes to GetNodepath.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        // The manager is looked up by its interface name and cast with as, so a lookup that
        // returns some other type gives null here.
        IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // Collects every part of the response; its keys are the property names the client reads
        // from the serialized JSON.
        Hashtable groupDetail = new Hashtable();
        switch (Request["action"])
        {
            case "show":
                {
                    groupDetail.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));

                    // The group's Type read here later drives the model table layout, the host
                    // table's hidden column and the "modeltype" value.
                    GroupConfigInfo group = manager.GetGroupConfigInfoByGroupId(id);
                    groupDetail.Add("groupInfotable", InitOperatingInfoTable(group));

                    // The page size and the combo box below both use the "Operting" section with
                    // the "Group.ModelList.PageSizes" key, so the selected entry and the table's
                    // actual page size come from the same setting.
                    int pageSize = TALTANORUtility.GetCurrentPageSize(null,"Operting", "Group.ModelList.PageSizes");
                    TALTANORMenu modelpagesizescombobox = TALTANORUtility.CreatePageSizeSelectComboBox("modellistpagesize", null, "Operting", "Group.ModelList.PageSizes");
                    // Models of the Container sub-type are already filtered out here, so both the
                    // table and the emptiness check below see only the remaining models.
                    ModelGroupConfigInfo[] modellist = GetModelListOfUser(id);
                    groupDetail.Add("modelpagesizescombobox", modelpagesizescombobox);
                    TALTANORTableView modellisttable;
                    // The group type chooses one of three column layouts; see InitModelListTable.
                    modellisttable = InitModelListTable(modellist, group.Type,id, pageSize);
                    groupDetail.Add("modellisttable", modellisttable);
                    // The "hidemodellisttable" key is added only when no models remain; when
                    // models exist the key is absent rather than set to false.
                    if (modellist.Length == 0)
                    {
                        groupDetail.Add("hidemodellisttable", true);
                    }

                    // Uses the "Group.HostList.PageSizes" key, which InitHostListTable also reads
                    // for its own page size, keeping the two consistent.
                    TALTANORMenu hostpagesizescombobox = TALTANORUtility.CreatePageSizeSelectComboBox("hostlistpagesize", null, "Operting", "Group.HostList.PageSizes");
                    groupDetail.Add("hostpagesizescombobox", hostpagesizescombobox);
                    // Hosts are taken as returned by the manager, with no sub-type filtering like
                    // the model list has.
                    HostConfigInfo[] hostlist = manager.EnumerateHostConfigInfoByGroupId(id);
                    // The variable first used for the model table now holds the host table view;
                    // the model view was already put into groupDetail, so that entry is
                    // unaffected.
                    modellisttable = InitHostListTable(hostlist, id, group.Type);
                    groupDetail.Add("hostlisttable", modellisttable);
                    // Sent as the enum member's name string, for example "VM".
                    groupDetail.Add("modeltype", group.Type.ToString());

                    // The whole Hashtable is serialized and written in a single call; nothing else
                    // is written in this branch.
                    Response.Write(JsonSerializer.GetInstance().ToJson(groupDetail));
                    break;
                }
        }
    }

    /// <summary>
    /// Wraps the single group object in an object-style table view whose rows are label/value pairs
    /// produced by GroupSettingInfoTable.ConvertToRows.
    /// </summary>
    private TALTANORObjectTableView InitOperatingInfoTable(GroupConfigInfo groupDetail)
    {
        GroupSettingInfoTable groupSettingInfoTable = new GroupSettingInfoTable();
        // Rows are not built here; the view's model produces them from this object through the
        // ConvertToRows override.
        groupSettingInfoTable.SetObject(groupDetail);

        return new TALTANORObjectTableView
        {
            tableModel = groupSettingInfoTable
        };
    }

    /// <summary>
    /// Row model for one GroupConfigInfo. Each row holds a localized label cell and a value cell,
    /// and which rows appear, and in what order, depends on the group's Type.
    /// </summary>
    class GroupSettingInfoTable : TALTANORObjectTableModel
    {
        public GroupSettingInfoTable()
            : base()
        {

        }
        /// <summary>
        /// Builds every candidate row first and assembles the result list only at the end. The
        /// nested brace blocks just scope local variables; every path reaches the single return at
        /// the bottom.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            // Cast with as; members are read directly afterwards.
            GroupConfigInfo groupDetail = obj as GroupConfigInfo;
            #region GroupInfo
            TALTANORTableRow nameRow = new TALTANORTableRow(1);
            TALTANORTableCell nameHeaderCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Name);
            // Only the name row sets column widths, splitting them 50% and 50%.
            nameHeaderCell.width = "50%";
            TALTANORTableCell nameCell = TALTANORTableCell.CreateTextCell(groupDetail.Name);
            nameCell.width = "50%";
            nameRow.cells = new TALTANORTableCell[2] { nameHeaderCell, nameCell };

            TALTANORTableRow modeltypeRow = new TALTANORTableRow(1);
            TALTANORTableCell modeltypeHeaderCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_MachineType);
            // Text comes from CreateTableCellByServerGroupType, where enum values other than the
            // three known types show ModelType_Unknown.
            TALTANORTableCell modeltypeCell = CreateTableCellByServerGroupType(groupDetail.Type);
            modeltypeRow.cells = new TALTANORTableCell[2] { modeltypeHeaderCell, modeltypeCell };

            TALTANORTableRow passwordRow = new TALTANORTableRow(1);
            TALTANORTableCell passwordHeaderCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Password);
            TALTANORTableCell passwordCell = null;
            // The stored password is never shown. A null or empty value shows blank; any other
            // value shows five asterisks whatever its length, so the length is not disclosed
            // either.
            if (string.IsNullOrEmpty(groupDetail.Password))
            {
                passwordCell = TALTANORTableCell.CreateTextCell(string.Empty);
            }
            else
            {
                passwordCell = TALTANORTableCell.CreateTextCell("*****");
            }
            passwordRow.cells = new TALTANORTableCell[2] { passwordHeaderCell, passwordCell };

            #region GetpolicyName
            // Keeps at least one policy row so that a group with no policies still shows a "#1"
            // label with an empty value. Example: 3 policies give rows #1 to #3; 0 policies give a
            // single blank row #1.
            int policysCount = 1;
            if (groupDetail.PolicyInfo.Count != 0)
            {
                policysCount = groupDetail.PolicyInfo.Count;
            }

            List<string> policysnameList = new List<string>();
            // Names come from the dictionary's values in its enumeration order; the Guid keys are
            // dropped.
            foreach (string n in groupDetail.PolicyInfo.Values)
            {
                policysnameList.Add(n);
            }

            string[] policysname = policysnameList.ToArray();
            #endregion GetpolicyName

            #region DefinePolicyCell
            List<TALTANORTableRow> policyList = new List<TALTANORTableRow>();

            // Reassigned on every pass of the loop below, so each row gets its own new two-cell
            // array.
            TALTANORTableCell[] policynameCell = new TALTANORTableCell[2];

            for (int n = 0; n < policysCount; n++)
            {
                TALTANORTableRow policyRow = new TALTANORTableRow(1);
                // Numbering is one-based for display: n = 0 gives the label suffix "#1".
                TALTANORTableCell policyHeaderCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_PolicyName + "#" + (n + 1));
                TALTANORTableCell policyCell = null;

                // The length test covers the zero-policy case, where the loop still runs once with
                // n = 0 over an empty array. In every other case policysCount equals the array
                // length, so n stays in range.
                if (policysname.Length > 0 && policysname[n] != null)
                {
                    policyCell = TALTANORTableCell.CreateTextCell(policysname[n]);
                }
                else
                {
                    policyCell = TALTANORTableCell.CreateTextCell("");
                }

                policynameCell = new TALTANORTableCell[2] { policyHeaderCell, policyCell };
                policyRow.cells = policynameCell;

                policyList.Add(policyRow);
            }
            #endregion DefinePolicyCell

            TALTANORTableRow resourcePoolRow = null;
            TALTANORTableRow dpmRow = null;
            TALTANORTableRow optimizedStartupRow = null;
            // The resource pool, DPM and optimized startup rows are built only for VM groups; for
            // other types they stay null and are never added to the result.
            if (groupDetail.Type.Equals(ServerGroupType.VM))
            {
                resourcePoolRow = new TALTANORTableRow(1);
                // ConvertDictionaryToString flattens the resource pool dictionary into a single
                // display string.
                string resourcePoolInfo = GroupUitlity.ConvertDictionaryToString(groupDetail.ResourcePoolInfo);
                TALTANORTableCell resourcePoolHeaderCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ResourcePool);
                TALTANORTableCell resourcePoolCell = TALTANORTableCell.CreateTextCell(resourcePoolInfo);
                resourcePoolRow.cells = new TALTANORTableCell[2] { resourcePoolHeaderCell, resourcePoolCell };

                dpmRow = new TALTANORTableRow(1);
                TALTANORTableCell dpmHeaderCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_DPM);
                TALTANORTableCell dpmCell = TALTANORTableCell.CreateTextCell(groupDetail.DPMRegisteredInfo);
                dpmRow.cells = new TALTANORTableCell[2] { dpmHeaderCell, dpmCell };

                optimizedStartupRow = new TALTANORTableRow(1);
                TALTANORTableCell optimizedStartupHeaderCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_OptimizedStartup);
                TALTANORTableCell optimizedStartupCell = TALTANORTableCell.CreateTextCell(groupDetail.OptimizedStartupInfo);
                optimizedStartupRow.cells = new TALTANORTableCell[2] { optimizedStartupHeaderCell, optimizedStartupCell };
            }

            TALTANORTableRow configstatusRow = new TALTANORTableRow(1);
            {
                TALTANORTableCell configstatusHeaderCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Software_Active);
                string output = string.Empty;
                // Software information is shown for every group type. The output variable is
                // reused below for the logical network and LB text.
                output = GroupUitlity.ConvertDictionaryToString(groupDetail.SoftwareInfo);

                TALTANORTableCell configstatusCell = TALTANORTableCell.CreateTextCell(output);
                configstatusRow.cells = new TALTANORTableCell[2] { configstatusHeaderCell, configstatusCell };

                // Created for every type, but it gets cells only for non-VM groups; it is added to
                // the result only in the non-VM branch, so the VM case never exposes a row without
                // cells.
                TALTANORTableRow storageStatusRow = new TALTANORTableRow(1);
                if (!groupDetail.Type.Equals(ServerGroupType.VM))
                {
                    TALTANORTableCell storageStatusHeaderCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Storage);
                    TALTANORTableCell storageStatusCell = GroupUitlity.ConvertConfigStatusToTableCell(groupDetail.StorageConfigStatus);
                    storageStatusRow.cells = new TALTANORTableCell[2] { storageStatusHeaderCell, storageStatusCell };
                }

                // Built only for non-VM groups, which is the same condition under which it is
                // added below.
                TALTANORTableRow logicNetworkRow = null;
                if (!groupDetail.Type.Equals(ServerGroupType.VM))
                {
                    logicNetworkRow = new TALTANORTableRow(1);
                    TALTANORTableCell logicNetworkHeaderCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Logic_Network);
                    output = GroupUitlity.ConvertDictionaryToString(groupDetail.VlanInfo);

                    TALTANORTableCell logicNetworkCell = TALTANORTableCell.CreateTextCell(output);
                    logicNetworkRow.cells = new TALTANORTableCell[2] { logicNetworkHeaderCell, logicNetworkCell };
                }

                TALTANORTableRow LBRow = new TALTANORTableRow(1);
                {
                    TALTANORTableCell LBHeaderCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_LB);
                    output = GroupUitlity.ConvertDictionaryToString(groupDetail.LBInfo);

                    TALTANORTableCell LBCell = TALTANORTableCell.CreateTextCell(output);
                    LBRow.cells = new TALTANORTableCell[2] { LBHeaderCell, LBCell };

                    TALTANORTableRow vmsvmsLicenseModeInfoRow = new TALTANORTableRow(1);
                    {
                        TALTANORTableCell vmsvmsLicenseModeInfoHeaderCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_LicenseMode);
                        // Defaults to the "none" symbol. Only VMServer groups show an actual mode,
                        // through GetVmsLicenseMode.
                        TALTANORTableCell vmsvmsLicenseModeInfoCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Symbol_None);
                        if (groupDetail.Type.Equals(ServerGroupType.VMServer))
                        {
                            vmsvmsLicenseModeInfoCell = TALTANORTableCell.CreateTextCell(GetVmsLicenseMode(groupDetail.VmsLicenseMode));
                        }

                        vmsvmsLicenseModeInfoRow.cells = new TALTANORTableCell[2] { vmsvmsLicenseModeInfoHeaderCell, vmsvmsLicenseModeInfoCell };

                        TALTANORTableRow descriptionRow = new TALTANORTableRow(1);
                        {
                            TALTANORTableCell descriptionHeaderCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Description);

                            TALTANORTableCell descriptionCell = TALTANORTableCell.CreateTextCell(groupDetail.Description);
                            descriptionRow.cells = new TALTANORTableCell[2] { descriptionHeaderCell, descriptionCell };
                            #endregion GroupInfo

                            // The final order is name, type, password and the policy rows. VM
                            // groups then get resource pool, DPM, optimized startup and software;
                            // any other type gets software, storage and logical network. LB,
                            // license mode and description follow for all types. Example: a
                            // physical group with 2 policies gives 3 + 2 + 3 + 3 = 11 rows.
                            List<TALTANORTableRow> rows = new List<TALTANORTableRow>();
                            rows.Add(nameRow);
                            rows.Add(modeltypeRow);
                            rows.Add(passwordRow);
                            rows.AddRange(policyList);

                            if (groupDetail.Type.Equals(ServerGroupType.VM))
                            {
                                rows.Add(resourcePoolRow);
                                rows.Add(dpmRow);
                                rows.Add(optimizedStartupRow);
                                rows.Add(configstatusRow);
                            }
                            else
                            {
                                rows.Add(configstatusRow);
                                rows.Add(storageStatusRow);
                                rows.Add(logicNetworkRow);
                            }

                            rows.Add(LBRow);
                            rows.Add(vmsvmsLicenseModeInfoRow);
                            rows.Add(descriptionRow);

                            return rows.ToArray();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Maps the license mode enum to localized text. Values other than SocketOrOS and OSOnly
        /// return an empty string, not the "none" symbol used for non-VMServer groups.
        /// </summary>
        private string GetVmsLicenseMode(VmsLicenseMode LicenseData)
        {
            switch (LicenseData)
            {
                case VmsLicenseMode.SocketOrOS:
                    return Resources.Messages.Text_SocketOrOS;
                case VmsLicenseMode.OSOnly:
                    return Resources.Messages.Text_OSOnly;
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds the machine type value cell; anything outside Physical, VMServer and VM falls to
        /// the default label.
        /// </summary>
        private TALTANORTableCell CreateTableCellByServerGroupType(ServerGroupType groupType)
        {
            TALTANORTableCell modeltypeCell = null;
            switch (groupType)
            {
                case ServerGroupType.Physical:
                    modeltypeCell = TALTANORTableCell.CreateTextCell(Resources.Messages.ModelType_Physical);
                    break;
                case ServerGroupType.VMServer:
                    modeltypeCell = TALTANORTableCell.CreateTextCell(Resources.Messages.ModelType_VMServer);
                    break;
                case ServerGroupType.VM:
                    modeltypeCell = TALTANORTableCell.CreateTextCell(Resources.Messages.ModelType_VM);
                    break;
                default:
                    modeltypeCell = TALTANORTableCell.CreateTextCell(Resources.Messages.ModelType_Unknown);
                    break;
            }
            return modeltypeCell;
        }
    }
    /// <summary>
    /// Picks the column layout by group type: VM uses 7 columns, VMServer 8, and everything else,
    /// including unknown types, uses the physical layout with 5. Each count is one more than the
    /// highest column case in the matching ConvertToCell.
    /// </summary>
    private TALTANORTableView InitModelListTable(ModelGroupConfigInfo[] modelDetailList, ServerGroupType ModelType,Guid groupId,int pageSize)
    {
        TALTANORTableModel modelListTable = null;
        if (ServerGroupType.VM.Equals(ModelType))
        {
            modelListTable = new VMModelListTable(7,groupId);
            // Row ids line up with the models by index and use the default Guid string format,
            // unlike the "N" format used in the property links.
            modelListTable.SetObjects(modelDetailList, GetGroupRowIds(modelDetailList));
            // Every layout starts out sorted on column 0, the model name.
            modelListTable.Sort(0, true);
        } else if (ServerGroupType.VMServer.Equals(ModelType))
        {
            modelListTable = new VMServerModelListTable(8,groupId);
            modelListTable.SetObjects(modelDetailList, GetGroupRowIds(modelDetailList));
            modelListTable.Sort(0, true);
        }
        else
        {
            modelListTable = new PhysicalModelListTable(5,groupId);
            modelListTable.SetObjects(modelDetailList, GetGroupRowIds(modelDetailList));
            modelListTable.Sort(0, true);
        }

        // Pages the table by the size read in Page_Load, then stores the view under
        // "modellisttable", the same name as its JSON entry.
        TALTANORTableView modellisttable = TALTANORUtility.CreateTALTANORTableView(modelListTable, pageSize);
        TALTANORUtility.SaveDetailTableView(modellisttable, "modellisttable");
        return modellisttable;
    }

    /// <summary>
    /// Column order: name, policies, resource pool, optimized startup, DPM, software status, and a
    /// property link.
    /// </summary>
    private class VMModelListTable : TALTANORTableModel
    {
        /// <summary>
        /// Used only to build the property link in the last column.
        /// </summary>
        private Guid groupId;
        public VMModelListTable(int columnCount, Guid groupId)
            : base(columnCount)
        {
            this.groupId = groupId;
        }

        /// <summary>
        /// The cell starts as null and is returned unchanged for column indices outside 0–6.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            string policy = null;

            ModelGroupConfigInfo modelGroupDetail = obj as ModelGroupConfigInfo;
            switch (column)
            {
                case 0:
                    {
                        cell = TALTANORTableCell.CreateTextCell(modelGroupDetail.Name);
                        // The sort value is set to the displayed text, so sorting follows what the
                        // user sees.
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 1:
                    {
                        // Multiple policy names are joined with newlines, one per line in the
                        // cell; a group with no policies gives an empty string.
                        policy = string.Join("\n", Operating_Action_OperationCheckAction.Getpolicysname(modelGroupDetail.PolicyInfo));
                        cell = TALTANORTableCell.CreateTextCell(policy);
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 2:
                    {
                        policy = GroupUitlity.ConvertDictionaryToString(modelGroupDetail.ResourcePoolInfo);
                        cell = TALTANORTableCell.CreateTextCell(policy);
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 3:
                    {
                        // Booleans become the localized ON/OFF text, and sorting then uses that
                        // text rather than the boolean.
                        if (modelGroupDetail.IsOptimizedStartup)
                        {
                            cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ON);
                        } else
                        {
                            cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_OFF);

                        }
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 4:
                    {
                        if (modelGroupDetail.IsDPMRegistered)
                        {
                            cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ON);
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_OFF);
                        }
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 5:
                    {
                        // The status cell comes from the shared converter, and its text becomes
                        // the sort value.
                        cell = GroupUitlity.ConvertConfigStatusToTableCell(modelGroupDetail.SoftwareConfigStatus);
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 6:
                    {
                        // The property column is an image cell whose click opens
                        // GeneralModelSetting to edit this model. The "N" format writes each Guid
                        // as 32 hex digits without hyphens, and the from and groupid values tell
                        // the setting view it was opened from this group check.
                        cell = new TALTANORTableCell();
                        cell.type = "image";
                        cell.onclick = "javascript:openSettingView('Operating/GeneralModelSetting.aspx','Operating/Action/GeneralModelSettingAction.aspx',{parameters:{'action':'edit','id':'"
                            + modelGroupDetail.Identifier.ToString("N") + "','from':'groupsettingcheck','groupid':'"
                            + groupId.ToString("N") + "'},actionParameters:{'action':'edit','id':'"
                            + modelGroupDetail.Identifier.ToString("N") + "'}})";
                        cell.src = Resources.Images.Img_Property;
                        cell.alt = Resources.Messages.Text_Property;
                        break;
                    }
            }
            return cell;
        }
    }
    
    /// <summary>
    /// Column order: name, policies, data center, VM optimization, placement restriction, software
    /// status, storage status, and a property link.
    /// </summary>
    private class VMServerModelListTable : TALTANORTableModel
    {
        private Guid groupId;
        public VMServerModelListTable(int columnCount, Guid groupId)
            : base(columnCount)
        {
            this.groupId = groupId;
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            string policy = null;

            ModelGroupConfigInfo modelGroupDetail = obj as ModelGroupConfigInfo;
            switch (column)
            {
                case 0:
                    {
                        cell = TALTANORTableCell.CreateTextCell(modelGroupDetail.Name);
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 1:
                    {
                        policy = string.Join("\n", Operating_Action_OperationCheckAction.Getpolicysname(modelGroupDetail.PolicyInfo));
                        cell = TALTANORTableCell.CreateTextCell(policy);
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 2:
                    {
                        policy = GroupUitlity.ConvertDictionaryToString(modelGroupDetail.DataCenterInfo);
                        cell = TALTANORTableCell.CreateTextCell(policy);
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 3:
                    {
                        if (modelGroupDetail.IsVMOptimization)
                        {
                            cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ON);
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_OFF);
                        }
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 4:
                    {
                        // This column runs a manager query for the model every time the cell is
                        // converted.
                        cell = TALTANORTableCell.CreateTextCell(GetRestrictionState(modelGroupDetail.Identifier));
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 5:
                    {
                        cell = GroupUitlity.ConvertConfigStatusToTableCell(modelGroupDetail.SoftwareConfigStatus);
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 6:
                    {
                        cell = GroupUitlity.ConvertConfigStatusToTableCell(modelGroupDetail.StorageConfigStatus);
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 7:
                    {
                        cell = new TALTANORTableCell();
                        cell.type = "image";
                        cell.onclick = "javascript:openSettingView('Operating/GeneralModelSetting.aspx','Operating/Action/GeneralModelSettingAction.aspx',{parameters:{'action':'edit','id':'"
                            + modelGroupDetail.Identifier.ToString("N") + "','from':'groupsettingcheck','groupid':'"
                            + groupId.ToString("N") + "'},actionParameters:{'action':'edit','id':'"
                            + modelGroupDetail.Identifier.ToString("N") + "'}})";
                        cell.src = Resources.Images.Img_Property;
                        cell.alt = Resources.Messages.Text_Property;
                        break;
                    }
            }
            return cell;
        }

        /// <summary>
        /// レストリクション機能の状態を取得し、テキスト化して返します
        /// </summary>
        /// <returns>ON or OFF </returns>
        private string GetRestrictionState(Guid modelIdentifier)
        {
            // Fetches the model as a ServerGroup by its identifier and reads its
            // ExtendedParameters.
            ServerGroup serverGroup = null;
            IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            serverGroup = manager.QueryGroupById(modelIdentifier);
            // A missing "PlacementRestriction" entry is treated as "Disabled". Only the exact
            // value "Enabled" shows ON; "Disabled", a missing entry or any other value shows OFF.
            String placementRestriction = "Disabled";
            if(serverGroup.ExtendedParameters.ContainsKey("PlacementRestriction"))
            {
                placementRestriction = serverGroup.ExtendedParameters["PlacementRestriction"];
            }
            switch(placementRestriction)
            {
                case "Disabled":
                    return Resources.Messages.Text_OFF;
                case "Enabled":
                    return Resources.Messages.Text_ON;
                default:
                    return Resources.Messages.Text_OFF;
            }
        }
        
    }
    /// <summary>
    /// Column order: name, policies, software status, storage status, and a property link. This
    /// layout is also used for group types that are neither VM nor VMServer.
    /// </summary>
    private class PhysicalModelListTable : TALTANORTableModel
    {
        private Guid groupId;
        public PhysicalModelListTable(int columnCount, Guid groupId)
            : base(columnCount)
        {
            this.groupId = groupId;
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            // Unlike the other models, the cell starts as a new empty cell rather than null, so an
            // out-of-range column returns a blank cell.
            TALTANORTableCell cell = new TALTANORTableCell();
            string policy = null;

            ModelGroupConfigInfo modelGroupDetail = obj as ModelGroupConfigInfo;
            switch (column)
            {
                case 0:
                    {
                        cell = TALTANORTableCell.CreateTextCell(modelGroupDetail.Name);
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 1:
                    {
                        policy = string.Join("\n", Operating_Action_OperationCheckAction.Getpolicysname(modelGroupDetail.PolicyInfo));
                        cell = TALTANORTableCell.CreateTextCell(policy);
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 2:
                    {
                        cell = GroupUitlity.ConvertConfigStatusToTableCell(modelGroupDetail.SoftwareConfigStatus);
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 3:
                    {
                        cell = GroupUitlity.ConvertConfigStatusToTableCell(modelGroupDetail.StorageConfigStatus);
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 4:
                    {
                        cell = new TALTANORTableCell();
                        cell.type = "image";
                        cell.onclick = "javascript:openSettingView('Operating/GeneralModelSetting.aspx','Operating/Action/GeneralModelSettingAction.aspx',{parameters:{'action':'edit','id':'"
                            + modelGroupDetail.Identifier.ToString("N") + "','from':'groupsettingcheck','groupid':'"
                            + groupId.ToString("N") + "'}"
                            + ",actionParameters:{'action':'edit','id':'"
                            + modelGroupDetail.Identifier.ToString("N") + "'}})";
                        cell.src = Resources.Images.Img_Property;
                        cell.alt = Resources.Messages.Text_Property;
                        break;
                    }
            }
            return cell;
        }
    }
    /// <summary>
    /// Returns one id per model at the same index; an empty input array gives an empty result.
    /// </summary>
    private static string[] GetGroupRowIds(ModelGroupConfigInfo[] modelDetialList)
    {
        string[] ids = new string[modelDetialList.Length];

        for (int i = 0; i < modelDetialList.Length; i++)
        {
            ids[i] = modelDetialList[i].Identifier.ToString();
        }

        return ids;
    }

    /// <summary>
    /// Static so that the nested table models can call it without a page instance; names come in
    /// the dictionary's enumeration order.
    /// </summary>
    private static string[] Getpolicysname(Dictionary<Guid,string> policyInfo)
    {
        List<string> policysname = new List<string>();
        foreach (string n in policyInfo.Values)
        {
            policysname.Add(n);
        }
        return policysname.ToArray();
    }
    /// <summary>
    /// Eight columns: name, resources, IP address, password, product key, software status, storage
    /// status, and a property link. For VM groups, column 6 is passed to the model as hidden.
    /// </summary>
    private TALTANORTableView InitHostListTable(HostConfigInfo[] hostDetailList, Guid groupId, ServerGroupType machineType)
    {
        List<int> hideColumn = new List<int>();

        if (machineType == ServerGroupType.VM)
        {
            hideColumn.Add(6); //仮想マシンの場合はストレージを表示しない
        }
        HostListTable hostListTable = new HostListTable(8, groupId, hideColumn);
        // Row ids come from host Identifiers, aligned by index with the hosts.
        hostListTable.SetObjects(hostDetailList, GetHostRowIds(hostDetailList));

        //ホスト名からIPアドレスに変わったので、IPアドレスでの比較を上書きする。
        TALTANORTableRowSorter sorter = new TALTANORTableRowSorter();
        // The sorter is bound to the host model, and an IP address comparator is registered for
        // column 2.
        sorter.SetModel(hostListTable);
        sorter.SetComparator(new IPAddressComparator(), 2);
        // The initial order is by column 0, the host name.
        hostListTable.Sort(0, true);

        // Reads the same setting key as the host page size combo box built in Page_Load.
        int pageSize = TALTANORUtility.GetCurrentPageSize(null,"Operting", "Group.HostList.PageSizes");
        TALTANORTableView hostlisttable = TALTANORUtility.CreateTALTANORTableView(hostListTable, pageSize);
        TALTANORUtility.SaveDetailTableView(hostlisttable, "hostlisttable");
        return hostlisttable;
    }

    /// <summary>
    /// The hidden column list goes to the base constructor; ConvertToCell still produces a cell for
    /// every column.
    /// </summary>
    private class HostListTable : TALTANORTableModel
    {
        private Guid groupId;

        public HostListTable(int columnCount, Guid groupId, List<int> hideColumn)
            : base(columnCount, hideColumn)
        {
            this.groupId = groupId;
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            HostConfigInfo hostDetail = obj as HostConfigInfo;
            switch (column)
            {
                case 0:
                    {
                        // Name is used directly as the sort value, which is the same as the cell
                        // text.
                        cell = TALTANORTableCell.CreateTextCell(hostDetail.Name);
                        cell.SetSortValue(hostDetail.Name);
                        break;
                    }
                case 1:
                    {
                        cell = TALTANORTableCell.CreateTextCell(GroupUitlity.ConvertDictionaryToString(hostDetail.ResourceInfo));
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 2:
                    {
                        // A host with an address shows it as a string; one without shows the
                        // Text_IPAuto label. The later SetSortValue replaces the earlier one, so
                        // in both cases the sort value ends up as the displayed text.
                        if (hostDetail.IpAddress != null)
                        {
                            cell = TALTANORTableCell.CreateTextCell(hostDetail.IpAddress.ToString());
                            cell.SetSortValue(hostDetail.IpAddress.ToString());
                        }
                        else 
                        {
                            cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_IPAuto);
                        }
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 3:
                    {
                        // Same masking as the group password: blank when unset, five asterisks
                        // otherwise.
                        if (string.IsNullOrEmpty(hostDetail.Password))
                        {
                            cell = TALTANORTableCell.CreateTextCell(string.Empty);
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell("*****");
                        }
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 4:
                    {
                        //プロダクトキーは値を表示しない
                        if (hostDetail.ProductKey)
                        {
                            // ProductKey is a flag, so only a "set" label or a blank is ever
                            // shown.
                            cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ConfigStatus_Setted);
                        }else{
                            cell = TALTANORTableCell.CreateTextCell(string.Empty);
                        }
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 5:
                    {
                        cell = GroupUitlity.ConvertConfigStatusToTableCell(hostDetail.SoftwareConfigStatus);
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 6:
                    {
                        cell = GroupUitlity.ConvertConfigStatusToTableCell(hostDetail.StorageConfigStatus);
                        cell.SetSortValue(cell.text);
                        break;
                    }
                case 7:
                    {
                        // Opens HostSetting with the action "show". Unlike the model links,
                        // groupid is passed in both the page parameters and the action parameters.
                        cell = new TALTANORTableCell();
                        cell.type = "image";
                        cell.onclick = "javascript:openSettingView('Operating/HostSetting.aspx','Operating/Action/HostSettingAction.aspx',{parameters:{'action':'show','id':'"
                            + hostDetail.Identifier.ToString("N") + "',from:'groupsettingcheck','groupid':'"
                            + groupId.ToString("N") + "'},actionParameters:{'action':'show','id':'"
                            + hostDetail.Identifier.ToString("N") + "','groupid':'"
                            + groupId.ToString("N") + "'}})";
                        cell.src = Resources.Images.Img_Property;
                        cell.alt = Resources.Messages.Text_Property;
                        break;
                    }
            }
            return cell;
        }
    }
    /// <summary>
    /// Returns one id per host at the same index, in the default Guid string format.
    /// </summary>
    private static string[] GetHostRowIds(HostConfigInfo[] hostDetailList)
    {
        string[] ids = new string[hostDetailList.Length];

        for (int i = 0; i < hostDetailList.Length; i++)
        {
            ids[i] = hostDetailList[i].Identifier.ToString();
        }

        return ids;
    }

    /// <summary>
    /// Both a null result and an empty result from the manager come back as an empty array, so
    /// callers can test Length without a null check.
    /// </summary>
    private ModelGroupConfigInfo[] GetModelListOfUser(Guid groupId)
    {
        IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        ModelGroupConfigInfo[] hostGroupList = manager.EnumerateModelGroupConfigInfoByGroupId(groupId);
        List<ModelGroupConfigInfo> modelDetailList = new List<ModelGroupConfigInfo>();
        if (hostGroupList != null && hostGroupList.Length > 0)
        {
            for (int i = 0; i < hostGroupList.Length; i++)
            {
                //コンテナ用モデルはスキップ
                if (hostGroupList[i].SubType != ServerGroupSubType.Container)
                {
                    modelDetailList.Add(hostGroupList[i]);
                }
            }
        }

        return modelDetailList.ToArray();
    }
}
