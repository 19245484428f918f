/*
 * Builds the JSON response for the machine profile list screen. Page_Load reads the "action"
 * request value and first runs the matching step: "show" adds the node path and a two-row
 * name/description table, and "deleteMachineProfile" deletes the profiles named in "profileIds".
 * It then builds the profile list table and its page-size combo box for every request, so a delete
 * reply already carries the refreshed list. All parts are collected in one Hashtable, which is
 * serialized and written as the response body. Two nested table models turn a BaseInformation
 * object and each MachineProfile into rows and cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using Res = Resources.Messages;
using ResImage = Resources.Images;

public partial class Resource_Profile_Action_MachineProfileListAction : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        #region URL参数处理

        // Every key is added with Hashtable.Add, which throws on a repeated key; each key here is
        // added at most once per request.
        Hashtable serializerData = new Hashtable();
        string action = this.Request["action"];
        // An unknown or missing action matches neither case, so the response then holds only the
        // list and the page-size combo.
        switch (action)
        {
            case "show":
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(this.Request["id"]));
                this.InitBaseInfoTable(serializerData);
                break;
            case "deleteMachineProfile":
                // Deletion runs before the list is built below, so the returned list no longer
                // contains the deleted profiles.
                this.DeleteMachieProfile(TALTANORUtility.StringToGuidArray(this.Request["profileIds"]));
                break;
        }

        // Runs for every action, including "show" and deletion.
        this.CreateMacineProfileTable(serializerData);

        this.Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
        #endregion
    }

    private void InitBaseInfoTable(Hashtable serializerData)
    {
        #region 创建机器管理模板的基本信息

        // The model turns the BaseInformation object into two text rows; see
        // BaseInfoTableModel.ConvertToRows.
        TALTANORObjectTableModel baseInfoTableModel = new BaseInfoTableModel(this);
        baseInfoTableModel.SetObject(this.CreateBaseInformation());
        TALTANORObjectTableView baseInformationTableView = new TALTANORObjectTableView();
        baseInformationTableView.tableModel = baseInfoTableModel;
        serializerData.Add("baseInformation", baseInformationTableView);
        #endregion
    }

    private BaseInformation CreateBaseInformation()
    {
        // The name and both labels come from the global "Messages" resources, while the
        // description text comes from this page's local resources.
        return new BaseInformation
        {
            NameLable = (String)GetGlobalResourceObject("Messages", "Text_Name"),
            NameText = (String)GetGlobalResourceObject("Messages", "Text_MachineProfile"),
            DescriptionLable = (String)GetGlobalResourceObject("Messages", "Text_Description"),
            DescriptionText = (String)GetLocalResourceObject("Text_MachineProfile_Definition"),
        };
    }

    private void CreateMacineProfileTable(Hashtable serializerData)
    {
        // The view goes into the response and is also passed to SaveDetailTableView under the key
        // "machineProfileListTable".
        TALTANORTableView tableView = this.CreateMacineProfileTableView();
        serializerData.Add("machineProfileList", tableView);
        // The combo box is preselected from the "pagesize" request value, with choices from the
        // "Profile.MachineProfile.PageSizes" setting of "Resource"; GetCurrentPageSize gets the
        // same three inputs, so the combo and the list agree.
        serializerData.Add("machineProfilePageSize", TALTANORUtility.CreatePageSizeSelectComboBox("machineProfilePageSize", Request["pagesize"], "Resource", "Profile.MachineProfile.PageSizes"));
        TALTANORUtility.SaveDetailTableView(tableView, "machineProfileListTable");
    }

    private TALTANORTableView CreateMacineProfileTableView()
    {
        // Five columns, numbered 0 to 4 in ConvertToCell: name, summary, pool type, tenant and
        // edit link.
        MachineProfileTableModel machineProfileTableModel = new MachineProfileTableModel(5, this);
        IProfileManager profileManger = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        // Only named machine profiles are listed.
        ZenvoNor.Model.MachineProfile[] machineProfile = profileManger.EnumerateNamedMachineProfile();
        // Row ids run parallel to the profile array: row i gets the id built from profiles[i].
        machineProfileTableModel.SetObjects(machineProfile, this.GetMachineProfileRowId(machineProfile));
        // Sorts on column 0, whose sort value is the profile name.
        machineProfileTableModel.Sort(0, true);
        // The page size comes from the "pagesize" request value and the same setting that feeds
        // the combo box.
        TALTANORTableView machineProfileTableView = TALTANORUtility.CreateTALTANORTableView(machineProfileTableModel, TALTANORUtility.GetCurrentPageSize(Request["pagesize"], "Resource", "Profile.MachineProfile.PageSizes"));
        return machineProfileTableView;
    }

    /// <summary>
    /// Builds one row id per profile, in array order, from the identifier of its
    /// ComputerSystemProfile rather than the profile's own Identifier used by the edit link; an
    /// empty array gives an empty array.
    /// </summary>
    private string[] GetMachineProfileRowId(ZenvoNor.Model.MachineProfile[] profiles)
    {
        List<string> ids = new List<string>();
        for (int i = 0; i < profiles.Length; i++)
        {
            ZenvoNor.Model.MachineProfile machineProfile = profiles[i];
            ids.Add(TALTANORUtility.GuidToString(machineProfile.ComputerSystemProfile.Identifier));
        }
        return ids.ToArray();
    }

    private void DeleteMachieProfile(Guid[] ids)
    {
        // The manager is looked up by the interface's simple name and cast with as.
        IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        profileManager.DeleteNamedMachineProfile(ids);
    }

    /// <summary>
    /// Plain holder for the two label/value pairs shown in the base information table.
    /// </summary>
    private class BaseInformation
    {
        private String nameLableField;

        private String nameTextField;

        private string descriptionLableField;

        private string descriptionTextField;
        public String NameLable
        {
            get
            {
                return this.nameLableField;
            }
            set
            {
                this.nameLableField = value;
            }
        }
        public String NameText
        {
            get
            {
                return this.nameTextField;
            }
            set
            {
                this.nameTextField = value;
            }
        }
        public string DescriptionLable
        {
            get
            {
                return this.descriptionLableField;
            }
            set
            {
                this.descriptionLableField = value;
            }
        }
        public string DescriptionText
        {
            get
            {
                return this.descriptionTextField;
            }
            set
            {
                this.descriptionTextField = value;
            }
        }
    }

    /// <summary>
    /// Converts a BaseInformation into the two rows of the base information table.
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page;
        public BaseInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            #region 创建机器管理模板的基本信息列表
            List<TALTANORTableRow> rows = new List<TALTANORTableRow>();
            // The object must be the BaseInformation set in InitBaseInfoTable; any other type
            // makes this cast throw.
            BaseInformation baseInformation = (BaseInformation)obj;
            // Only the first row passes column widths, 30% for the label and 70% for the value.
            TALTANORTableRow nameRow =
                TALTANORTableRow.CreatTextRow(baseInformation.NameLable, baseInformation.NameText, "30%", "70%");
            rows.Add(nameRow);

            TALTANORTableRow descriptionRow =
                TALTANORTableRow.CreatTextRow(baseInformation.DescriptionLable, baseInformation.DescriptionText);
            rows.Add(descriptionRow);
            return rows.ToArray();
            #endregion
        }
    }

    /// <summary>
    /// Turns one MachineProfile into each of the five list cells; the page is kept so labels and
    /// images can be read from global resources.
    /// </summary>
    private class MachineProfileTableModel : TALTANORTableModel
    {
        private TALTANORPage page;

        public MachineProfileTableModel(int columnCount, TALTANORPage page)
            : base(columnCount)
        {
            this.page = page;
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            // A column outside 0 to 4 matches no case and returns null.
            TALTANORTableCell cell = null;
            ZenvoNor.Model.MachineProfile machineProfile = (ZenvoNor.Model.MachineProfile)obj;
            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(machineProfile.ProfileName);
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    // The summary text is passed as both the cell text and its second argument.
                    string infomation = MachineProfileUtility.GetMachineProfileSummaryInformation(machineProfile);
                    cell = TALTANORTableCell.CreateTextCell(infomation, infomation);
                    cell.SetSortValue(cell.text);
                    break;
                case 2:
                    // The pool type is shown as the localized public or private label; any other
                    // value shows an empty string.
                    cell = TALTANORTableCell.CreateTextCell(this.ResourceTypeToString(machineProfile.ComputerSystemProfile.ResourcePoolType));
                    cell.SetSortValue(cell.text);
                    break;
                case 3:
                    // Starts empty; the text is filled below from the tenant id or its server
                    // group name.
                    cell = TALTANORTableCell.CreateTextCell("");
                    string tenantId = machineProfile.ComputerSystemProfile.TenantId;
                    // Stays null unless the profile's pool type is Dedicated.
                    string tenantGroupName = null;
                    if (machineProfile.ComputerSystemProfile.ResourcePoolType.Equals(
                            ZenvoNor.ResourcePoolType.Dedicated))
                    {
                        tenantGroupName = this.GetServerGroupNameByTeantId(machineProfile.ComputerSystemProfile.TenantId);
                    }
                    // Falls back to the raw tenant id in gray when a tenant id exists but no group
                    // name was found. Example: a Shared profile with tenant id "T1" never looks up
                    // a group, so the cell shows "T1" in gray; a Dedicated profile whose tenant
                    // matches group "G" shows "G".
                    if (!string.IsNullOrEmpty(tenantId) && string.IsNullOrEmpty(tenantGroupName))
                    {
                        cell.text = tenantId;
                        cell.css = "gray";
                    }
                    else
                    {
                        cell.text = tenantGroupName;
                    }
                    // Sorting uses whichever text was chosen, group name or tenant id.
                    cell.SetSortValue(cell.text);
                    break;
                case 4:
                    // The link calls editMachineProfile in the browser with the profile's own
                    // Identifier; this column gets no sort value.
                    cell = TALTANORTableCell.CreateImageLinkCell("",
                        "javascript:editMachineProfile('" + TALTANORUtility.GuidToString(machineProfile.Identifier) + "')",
                        (String)page.GetGlobalResourceObject("Images", "Img_Property"),
                        (String)page.GetGlobalResourceObject("Messages", "Button_Edit"));
                    cell.css = "center";
                    break;
            }
            return cell;
        }

        private String ResourceTypeToString(ZenvoNor.ResourcePoolType type)
        {
            // Returned unchanged for a pool type other than Shared or Dedicated.
            String output = "";
            switch (type)
            {
                case ZenvoNor.ResourcePoolType.Shared:
                    output = (String)page.GetGlobalResourceObject("Messages", "Text_Public");
                    break;
                case ZenvoNor.ResourcePoolType.Dedicated:
                    output = (String)page.GetGlobalResourceObject("Messages", "Text_Private");
                    break;
            }
            return output;
        }

        /// <summary>
        /// Searches the available server groups in order and returns the name of the first whose
        /// TenantId equals tenantId, or an empty string when none match.
        /// </summary>
        private String GetServerGroupNameByTeantId(String tenantId)
        {
            // The group list is fetched on each call, which happens once for every Dedicated row
            // rendered.
            ZenvoNor.Model.ServerGroup[] group = MachineProfileUtility.GetAvailableGroup();
            foreach (ZenvoNor.Model.ServerGroup server in group)
            {
                if (server.TenantId.Equals(tenantId))
                {
                    return server.Name;
                }
            }
            return "";
        }
    }
}
