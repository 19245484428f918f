/*
 * Builds the JSON response for the monitoring profile list screen. Page_Load first acts on the
 * "action" request value: "show" adds the node path, a name/description table and a page-size
 * combo, while "delete" and "copy" act on the posted profile ids. It then adds the reference
 * monitoring profile list for every request, so a delete or copy reply carries the updated list.
 * The list page size is read from the "maxRows" request value. A nested model turns each
 * MonitoringProfile into five cells, and GetTenantGroupName resolves a dedicated profile's tenant
 * to a server group name.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using Res = Resources.Messages;
using ResImage = Resources.Images;

#endregion

public partial class Resource_Profile_Action_MonitorProfileListAction : TALTANORPage
{
    private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Resource_Profile_Action_MonitorProfileListAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        #region URL参数处理

        Hashtable serializerData = new Hashtable();
        string action = this.Request["action"];
        // An unknown or missing action does nothing extra; the profile list is still returned.
        switch (action)
        {
            case "show":
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(this.Request["id"]));
                this.InitBaseInfoTable(serializerData);
                // Unlike the list itself, the page-size combo is only added for "show".
                serializerData.Add("monitorProfilePageSize", TALTANORUtility.CreatePageSizeSelectComboBox("monitorProfilePageSizeCombox", Request["maxRows"], "Resource", "Profile.MonitorProfileList.PageSizes"));
                break;
            case "delete":
                // Runs before InitMonitorProfileList below, so the returned list reflects the
                // deletion.
                this.deleteMonitorProfile();
                break;
            case "copy":
                // Copies are made before the list is built, so they appear in the same reply.
                this.copyMonitorProfile();
                break;
        }

        serializerData.Add("monitorProfiles", this.InitMonitorProfileList());

        this.Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
        #endregion
    }

    private void InitBaseInfoTable(Hashtable serializerData)
    {
        #region 创建监视模板的基本信息

        // The page is passed in so the model can read its row text from global resources.
        TALTANORObjectTableModel baseInfoTableModel = new BaseInfoTableModel(this);
        baseInfoTableModel.SetObject(baseInfoTableModel);
        TALTANORObjectTableView baseInformationTableView = new TALTANORObjectTableView();
        baseInformationTableView.tableModel = baseInfoTableModel;
        serializerData.Add("baseInformation", baseInformationTableView);
        #endregion
    }

    private TALTANORTableView InitMonitorProfileList()
    {
        // The page size comes from the "maxRows" request value and the
        // "Profile.MonitorProfileList.PageSizes" setting, the same inputs used for the combo box.
        var pagesize = TALTANORUtility.GetCurrentPageSize(Request["maxRows"], "Resource", "Profile.MonitorProfileList.PageSizes");
        #region 创建监视模板的列表信息
        IProfileManager profileManger = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        // Only reference monitoring profiles are listed.
        ZenvoNor.Model.MonitoringProfile[] monitorProfiles = profileManger.EnumerateReferenceMonitoringProfile();
        MonitorProfileTableModel monitorProfileTableModel = new MonitorProfileTableModel(5);
        // Row i's id comes from monitorProfiles[i].
        monitorProfileTableModel.SetObjects(monitorProfiles, GetRowIds(monitorProfiles));
        // Sorts on column 0, the profile name.
        monitorProfileTableModel.Sort(0, true);
        TALTANORTableView monitorProfileTableView = TALTANORUtility.CreateTALTANORTableView(monitorProfileTableModel, pagesize);
        // The view is handed to SaveDetailTableView under "monitorProfileListTable" as well as
        // returned.
        TALTANORUtility.SaveDetailTableView(monitorProfileTableView, "monitorProfileListTable");
        #endregion
        return monitorProfileTableView;
    }

    /// <summary>
    /// Returns an empty array when profiles is null; each id is the GUID in "N" format, 32 hex
    /// digits with no hyphens.
    /// </summary>
    private string[] GetRowIds(ZenvoNor.Model.MonitoringProfile[] profiles)
    {
        var ids = new List<string>();
        if(profiles != null)
        {
            for (int i = 0, count = profiles.Length; i < count; i++)
            {
                ids.Add(profiles[i].Identifier.ToString("N"));
            }
        }
        return ids.ToArray();
    }

    private void copyMonitorProfile()
    {
        // Copy reads its ids from "monitorProfileIds", while delete reads them from "selected".
        Guid[] monitoringProfileIds = TALTANORUtility.StringToGuidArray(Request["monitorProfileIds"]);
        IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        profileManager.CopyMonitorProfile(monitoringProfileIds);
    }

    private void deleteMonitorProfile()
    {
        Guid[] monitorProfileIds = TALTANORUtility.StringToGuidArray(Request["selected"]);
        IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        profileManager.DeleteMonitoringProfile(monitorProfileIds);
    }

    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page;

        public BaseInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// Both rows are built from global resources alone, so obj has no effect on the output.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            #region 创建监视模板的基本信息列表
            List<TALTANORTableRow> rows = new List<TALTANORTableRow>();
            // Only the name row sets widths, 30% for the label and 70% for the value.
            TALTANORTableRow nameRow =
                TALTANORTableRow.CreatTextRow((String)page.GetGlobalResourceObject("Messages", "Text_Name"), (String)page.GetGlobalResourceObject("Messages", "Text_MonitorProfile"), "30%", "70%");
            rows.Add(nameRow);

            TALTANORTableRow descriptionRow =
                TALTANORTableRow.CreatTextRow((String)page.GetGlobalResourceObject("Messages", "Text_Description"), (String)page.GetGlobalResourceObject("Messages", "Text_MonitorProfile_Description"));
            rows.Add(descriptionRow);
            return rows.ToArray();
            #endregion
        }
    }

    /// <summary>
    /// Five columns, 0 to 4: name, description, pool type, tenant and edit link; any other column
    /// returns null.
    /// </summary>
    private class MonitorProfileTableModel : TALTANORTableModel
    {
        public MonitorProfileTableModel(int columnCount)
            : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            ZenvoNor.Model.MonitoringProfile profile = (ZenvoNor.Model.MonitoringProfile)obj;
            switch (column)
            {
                case 0:
                    // The name is used as the text, the second argument and the sort value.
                    cell = TALTANORTableCell.CreateTextCell(profile.Name, profile.Name);
                    cell.SetSortValue(profile.Name);
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(profile.Description, profile.Description);
                    cell.SetSortValue(profile.Description);
                    break;
                case 2:
                    // The pool type text comes from the shared utility rather than from page
                    // resources.
                    string profileType = TALTANORUtility.ResourcePoolTypeToString(profile.ResourcePoolType);
                    cell = TALTANORTableCell.CreateTextCell(profileType, profileType);
                    cell.SetSortValue(profileType);
                    break;
                case 3:
                    // Text and title are filled in below from the tenant id or the group name.
                    cell = TALTANORTableCell.CreateTextCell("", "");
                    string tenantId = profile.TenantId;
                    string tenantGroupName = GetTenantGroupName(profile);
                    // Shows the raw tenant id in gray, also as its title, when a tenant id exists
                    // but no group matched. Example: a Shared profile with tenant "T1" gets an
                    // empty group name and shows "T1" in gray, while a profile with an empty
                    // tenant id shows the group name.
                    if (!string.IsNullOrEmpty(tenantId) && string.IsNullOrEmpty(tenantGroupName))
                    {
                        cell.text = tenantId;
                        cell.css = "gray";
                        cell.title = tenantId;
                    }
                    else
                    {
                        cell.text = tenantGroupName;
                        cell.title = tenantGroupName;
                    }
                    cell.SetSortValue(cell.text);
                    break;
                case 4:
                    // Calls editMonitorProfile in the browser with the profile id; the image and
                    // tooltip come from the typed resource classes, and no sort value is set.
                    cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:editMonitorProfile('" + TALTANORUtility.GuidToString(profile.Identifier) + "')", ResImage.Img_Property, Res.Button_Edit);
                    cell.css = "center";
                    break;
            }
            return cell;
        }
    }

    /// <summary>
    /// Returns the name of the first available server group whose TenantId equals the profile's, or
    /// string.Empty when the profile is null or not Dedicated, the group list is null, or nothing
    /// matches.
    /// </summary>
    private static string GetTenantGroupName(ZenvoNor.Model.MonitoringProfile profile)
    {
        string groupName = string.Empty;
        if (profile != null && profile.ResourcePoolType == ZenvoNor.ResourcePoolType.Dedicated)
        {
            IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
            // Fetched on each call, so once for every Dedicated row rendered.
            ZenvoNor.Model.ServerGroup[] groups = profileManager.EnumerateResourceAvailableGroup();
            if (groups != null)
            {
                foreach (ZenvoNor.Model.ServerGroup group in groups)
                {
                    // String == compares values and accepts null on either side.
                    if (group.TenantId == profile.TenantId)
                    {
                        groupName = group.Name;
                        break;
                    }
                }
            }
        }
        return groupName;
    }

}
