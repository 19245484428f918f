/*
 * Answers the host profile list screen with JSON. The show action returns a navigation path, a
 * two-row information table, a page-size combo box and the host profile table; delete removes the
 * selected profiles and then rebuilds only that table. Nested table models turn objects into
 * cells: BaseInfoTableModel renders a localized name and description, and HostProfileTableModel
 * renders one CustomProfile per row across five columns. It caches the available server groups so
 * it can show the group name of each dedicated profile. The built profile table is also stored
 * through SaveDetailTableView, and both the combo and the table read the page size from maxRows
 * using the same resource keys.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebConsole;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor;
using ZenvoNor.Model;
using System.Collections;
using System.Web.Configuration;
using log4net;
using Resources;

public partial class Resource_Profile_Action_HostProfileListAction : TALTANORPage
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(Resource_Profile_Action_HostProfileListAction).Name);

    /// <summary>
    /// Host profile base infor, including host profile name and description
    /// </summary>
    private class HostProfileBaseInfor
    {
        private TALTANORPage page;
        private string hostProfileField;
        private string descriptionField;

        /// <summary>
        /// Both strings are read from resources once, in the constructor, through the page's global
        /// and local resource lookups.
        /// </summary>
        public HostProfileBaseInfor(TALTANORPage page)
        {
            this.page = page;
            this.hostProfileField = (string)this.page.GetGlobalResourceObject("Messages", "Text_HostProfile");
            this.descriptionField = (string)this.page.GetLocalResourceObject("Text_HostProfile_Definition");
        }

        public string HostProfile { get { return hostProfileField; } }
        public string Description { get { return descriptionField; } }

    }

    /// <summary>
    /// Base infor table mode class
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page;

        public BaseInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// Convert object to rows
        /// </summary>
        /// <param name="obj">object</param>
        /// <returns>rows converted</returns>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            // Builds exactly two rows, name and then description, each made of a label cell at 30%
            // width and a value cell at 70%.
            List<TALTANORTableCell> cells = new List<TALTANORTableCell>();
            List<TALTANORTableRow> rows = new List<TALTANORTableRow>();
            // The cast throws InvalidCastException unless SetObject was given a
            // HostProfileBaseInfor, as InitBaseInfoTable does.
            HostProfileBaseInfor customProfile = (HostProfileBaseInfor)obj;
            
            //the fisrt raw, hostProfile Name
            TALTANORTableCell oscNameAttributeName = TALTANORTableCell.CreateTextCell((string)this.page.GetGlobalResourceObject("Messages", "Text_Name"));
            oscNameAttributeName.width = "30%";
            cells.Add(oscNameAttributeName);
            TALTANORTableCell oscNameAttributeValue = TALTANORTableCell.CreateTextCell(customProfile.HostProfile);
            oscNameAttributeValue.width = "70%";
            cells.Add(oscNameAttributeValue);
            TALTANORTableRow oscNameRow = TALTANORUtility.CreateTALTANORTableRow(cells);
            rows.Add(oscNameRow);

            //the second raw, hostProfile Description
            cells = new List<TALTANORTableCell>();
            TALTANORTableCell oscDescriptionAttributeName = TALTANORTableCell.CreateTextCell((string)this.page.GetGlobalResourceObject("Messages", "Text_Description"));
            oscDescriptionAttributeName.width = "30%";
            cells.Add(oscDescriptionAttributeName);
            TALTANORTableCell oscDescriptionAttributeValue = TALTANORTableCell.CreateTextCell(customProfile.Description);
            oscDescriptionAttributeValue.width = "70%";
            cells.Add(oscDescriptionAttributeValue);
            // The description row's cells sit in a list separate from the one passed for the name
            // row.
            TALTANORTableRow oscDescriptionRow = TALTANORUtility.CreateTALTANORTableRow(cells);
            rows.Add(oscDescriptionRow);

            return rows.ToArray();
        }

    }

    /// <summary>
    /// Host profile list table model
    /// </summary>
    private class HostProfileTableModel : TALTANORTableModel
    {
        private TALTANORPage page;
        /// <summary>
        /// Server groups are loaded the first time GetTenantGroupName needs them and are reused for
        /// later rows of the same model while the loaded value is non-null.
        /// </summary>
        private ServerGroup[] serverGroups;

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="page">parent page</param>
        /// <param name="columnCount">column count</param>
        public HostProfileTableModel(TALTANORPage page, int columnCount)
            : base(columnCount)
        {
            this.page = page;
        }

        /// <summary>
        /// Convert row object to cell
        /// </summary>
        /// <param name="obj">row object</param>
        /// <param name="column">column index</param>
        /// <returns>converted cell</returns>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            // obj is one element of the CustomProfile array given to SetObjects; a column outside
            // 0 to 4 returns null.
            CustomProfile customProfile = (CustomProfile)obj;
            switch (column)
            {
                //table column: os custom name
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(customProfile.ProfileName);
                    // The text columns sort on their displayed text.
                    cell.SetSortValue(cell.text);
                    break;
                //table column : operating system type
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(TALTANORUtility.GetStringOperatingSystemType(customProfile.OsCustomSetting.OperatingSystemType));
                    cell.SetSortValue(cell.text);
                    break;
                case 2:
                    cell = TALTANORTableCell.CreateTextCell(TALTANORUtility.ResourcePoolTypeToString(customProfile.OsCustomSetting.ResourcePoolType));
                    cell.SetSortValue(cell.text);
                    break;
                case 3:
                    cell = TALTANORTableCell.CreateTextCell("");
                    // Column 3 shows the group name of a dedicated profile. When the profile has a
                    // tenant id but no group name is found, the raw tenant id is shown in the gray
                    // style; for example, a non-Dedicated profile with tenant id "T1" shows "T1"
                    // in gray, because no name is looked up for it.
                    string tenantId = customProfile.OsCustomSetting.TenantId;
                    string groupName = GetTenantGroupName(customProfile.OsCustomSetting);
                    if (!string.IsNullOrEmpty(tenantId) && string.IsNullOrEmpty(groupName))
                    {
                        cell.text = tenantId;
                        cell.css = "gray";
                    }
                    else
                    {
                        cell.text = groupName;
                    }
                    cell.SetSortValue(cell.text);
                    break;
                case 4:
                    // The edit column is an image link that calls the client's editHostProfile
                    // with the profile's Guid string, in the same format as the row ids; no sort
                    // value is set.
                    cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:editHostProfile('" + TALTANORUtility.GuidToString(customProfile.Identifier) + "')",Images.Img_Property, Messages.Button_Edit);
                    cell.css = "center";
                    break;
            }

            return cell;
        }

        private string GetTenantGroupName(OsCustomSetting osCustomSetting)
        {
            string tenantName = string.Empty;
            // Returns an empty string for a null setting, for a pool that is not Dedicated, or
            // when no group matches; otherwise the first group whose TenantId compares equal under
            // the culture-sensitive, case-sensitive string.Compare supplies the name.
            if (osCustomSetting != null && osCustomSetting.ResourcePoolType == ResourcePoolType.Dedicated)
            {
                string tenantId = osCustomSetting.TenantId;
                if (serverGroups == null)
                {
                    IProfileManager manager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
                    serverGroups = manager.EnumerateResourceAvailableGroup();
                }
                foreach (ServerGroup group in serverGroups)
                {
                    if (string.Compare(group.TenantId, tenantId) == 0)
                    {
                        tenantName = group.Name;
                        break;
                    }
                }
            }
            return tenantName;
        }

    }
    /// <summary>
    /// page init event
    /// </summary>
    /// <param name="sender">event sender</param>
    /// <param name="e">event args</param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // An action other than show or delete adds nothing, so the empty Hashtable is serialized.
        Hashtable hashData = new Hashtable();

        string strAction = Request["action"];
        switch (strAction)
        {
            case "show":
                hashData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                InitBaseInfoTable(hashData);
                hashData.Add("hostProfilePageSize", TALTANORUtility.CreatePageSizeSelectComboBox("hostProfilePageSizeCombox", Request["maxRows"], "Resource", "Profile.HostProfileList.PageSizes"));
                InitHostProfileTable(hashData);
                break;
            case "delete":
                // Converts the selected parameter to Guids and deletes those host profiles, then
                // rebuilds only the profile table; the nodepath, base information and page-size
                // combo are not sent again.
                Guid[] selectGuids = TALTANORUtility.StringToGuidArray(Request["selected"]);
                IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
                profileManager.DeleteHostProfile(selectGuids);
                InitHostProfileTable(hashData);
                break;
           
        }

        Response.Write(JsonSerializer.GetInstance().ToJson(hashData));
    }

    /// <summary>
    /// Initialize base information table
    /// </summary>
    /// <param name="serializerData">data serializer</param>
    private void InitBaseInfoTable(Hashtable serializerData)
    {
        BaseInfoTableModel model = new BaseInfoTableModel(this);
        // SetObject gives the model the object that its ConvertToRows casts back to
        // HostProfileBaseInfor.
        model.SetObject(new HostProfileBaseInfor(this));
        TALTANORObjectTableView view = new TALTANORObjectTableView();
        view.tableModel = model;
        serializerData.Add("baseInformation", view);
    }

    /// <summary>
    /// Init host profile list table
    /// </summary>
    /// <param name="serializerData">data serializer</param>
    private void InitHostProfileTable(Hashtable serializerData)
    {
        TALTANORTableView hostProfileListTable = CreateHostProfileTableView();
        serializerData.Add("hostProfileList", hostProfileListTable);
        // Stores the same view under the name hostProfileListTable after adding it to the response
        // data.
        TALTANORUtility.SaveDetailTableView(hostProfileListTable, "hostProfileListTable");
    }

    /// <summary>
    /// Create host profile list table view
    /// </summary>
    /// <returns>TALTANORTableView</returns>
    private TALTANORTableView CreateHostProfileTableView()
    {
        // The five columns are name, operating system type, resource pool type, group and edit
        // link.
        HostProfileTableModel tableModel = new HostProfileTableModel(this, 5);
        IProfileManager manager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        CustomProfile[] CustomProfiles = manager.EnumerateHostProfile();
        // Row ids come from GetHostProfileRowId in the same order as the profiles, so each id
        // belongs to the object at the same index.
        tableModel.SetObjects(CustomProfiles, GetHostProfileRowId(CustomProfiles));
        // Sorts on column 0, using the profile-name sort value set in ConvertToCell.
        tableModel.Sort(0, true);

        // The page size comes from maxRows with the same resource keys as the page-size combo box.
        TALTANORTableView view = TALTANORUtility.CreateTALTANORTableView(tableModel, TALTANORUtility.GetCurrentPageSize(Request["maxRows"], "Resource", "Profile.HostProfileList.PageSizes"));
        return view;
    }

    /// <summary>
    /// Get host profile row id array
    /// </summary>
    /// <param name="profiles">host profiles</param>
    /// <returns>host profile row id</returns>
    private string[] GetHostProfileRowId(CustomProfile[] profiles)
    {
        // Produces one Guid string per profile, index for index, so an empty profile array gives
        // an empty result.
        List<string> rowIDs = new List<string>();

        for (int i = 0; i < profiles.Length; i++)
        {
            rowIDs.Add(TALTANORUtility.GuidToString(profiles[i].Identifier));
        }

        return rowIDs.ToArray();
    }

}
