/*
 * Answers requests from the general-information tab of a server group and writes each answer to
 * the response as JSON. Page_Load branches on the "action" request value. "regularlyupdate"
 * returns refresh data at once. "show" adds the group's base information table and a page-size
 * combo box. "deleteselected" deletes the groups listed in "selected". For every action except
 * "regularlyupdate", including a missing or unknown one, the child groups of the group in "id" are
 * then listed. That table view is saved under "categorygrouplisttable", where the later refresh
 * reads it back. BaseInfoTableModel turns one ServerGroup into label and value rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;

using WebConsole.Serialize;
using WebConsole.Business;
using WebConsole.Web.Util;
using log4net;
using ServerGroup = ZenvoNor.Model.ServerGroup;


/// <summary>
/// 组页面中的基本信息tab类。
/// </summary>
public partial class Operating_Action_CategoryTabAction_CategoryGeneralInfoAction : TALTANORPage
{
    /// <summary>
    /// 显示服务器组信息的SSC表格模型。
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        /// <summary>
        /// Used here only to look up the localized label text for the left-hand cells.
        /// </summary>
        private TALTANORPage page;
        /// <summary>
        /// SSC表格模型的构造函数。
        /// </summary>
        /// <param name="page">用于订制模型的页面。</param>
        public BaseInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// 重写SSCObjectTableModel方法，用于把服务器组模型类型组Web页面类型互相转化。
        /// </summary>
        /// <param name="obj">需要转化的模型</param>
        /// <returns>已转化的SSC表格模型。</returns>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            List<TALTANORTableRow> rows = new List<TALTANORTableRow>();
            ServerGroup group = obj as ServerGroup;
            // A null object, or one that is not a ServerGroup, gives a table with no rows.
            if (group == null)
            {
                return rows.ToArray();
            }
            // Each row pairs a localized label with a group value. Only this first row sets the
            // 50% widths. The description row leaves the widths unset.
            TALTANORTableRow row = new TALTANORTableRow(1);
            TALTANORTableCell cell1 = new TALTANORTableCell();
            TALTANORTableCell cell2 = new TALTANORTableCell();
            cell1.width = "50%";
            cell2.width = "50%";
            cell1.text = (string)page.GetGlobalResourceObject("Messages", "Text_Name");
            cell1.type = "text";
            cell2.text = group.Name;
            cell2.type = "text";
            row.cells = new TALTANORTableCell[] { cell1, cell2 };
            rows.Add(row);

            TALTANORTableRow row1 = new TALTANORTableRow(1);
            TALTANORTableCell cell3 = new TALTANORTableCell();
            TALTANORTableCell cell4 = new TALTANORTableCell();
            cell3.text = (string)page.GetGlobalResourceObject("Messages", "Text_Description");
            cell3.type = "text";
            cell4.text = group.Description;
            cell4.type = "text";
            row1.cells = new TALTANORTableCell[] { cell3, cell4 };
            rows.Add(row1);

            // The subtype is compared by its enum name as a string. Only Organization groups get a
            // third row that shows the TenantId.
            if ((group.SubType).ToString() == "Organization")
            {
                TALTANORTableRow rows2 = new TALTANORTableRow(1);
                TALTANORTableCell cell5 = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_Resource_ManagedId"));
                TALTANORTableCell cell6 = TALTANORTableCell.CreateTextCell(group.TenantId);
                rows2.cells = new TALTANORTableCell[] { cell5, cell6 };
                rows.Add(rows2);
             }
            return rows.ToArray();
        }
    }

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// 服务器组中基本信息tab的后台处理类中页面的加载函数。
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerData = new Hashtable();
        // Any other action value adds nothing here and falls through to the child group list
        // below.
        switch (Request["action"])
        {
            case "regularlyupdate":
                serializerData = RegularlyUpdate();
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                // Returning here skips building and saving the list below, so the view stored by
                // an earlier request stays in place.
                return;

            case "show":
                // A group id that finds no group gives an empty base information table.
                serializerData.Add("baseinformationtable", InitBaseInfoTable(GetSelectedGroup()));
                serializerData.Add("pagesizescombobox",
                    TALTANORUtility.CreatePageSizeSelectComboBox("pagesizescombobox", Request["pagesizescombobox"],
                        "Operting", "Category.ServerGroupList.PageSizes"));
                break;

            case "deleteselected":
                // The deletions run before GetGroupList below, so the child list is read after
                // them.
                DeleteSelectedGroup();
                break;

        }
        TreeNodeItem[] items = GetGroupList();
        TALTANORTableView groupTableView = GroupUitlity.CreateGroupListTableView(items,
            TALTANORUtility.GetCurrentPageSize(Request["pagesizescombobox"],
                "Operting", "Category.ServerGroupList.PageSizes"));
        serializerData.Add("categorygrouplist", groupTableView);
        // RegularlyUpdate reads this view and its current page rows back by the same key, so a
        // refresh depends on an earlier request having saved it here.
        TALTANORUtility.SaveDetailTableView(groupTableView, "categorygrouplisttable", true);
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// 初始化基本信息的表格。
    /// </summary>
    /// <param name="selectedGroup">选择需要显示的服务器组。</param>
    /// <returns>已经初始化过的表格创建模板。</returns>
    private TALTANORObjectTableView InitBaseInfoTable(ServerGroup selectedGroup)
    {
        BaseInfoTableModel baseInfoTableModel = new BaseInfoTableModel(this);
        baseInfoTableModel.SetObject(selectedGroup);
        return new TALTANORObjectTableView { tableModel = baseInfoTableModel };
    }

    /// <summary>
    /// 获取当前选择的服务器组。
    /// </summary>
    /// <returns>已经组织的服务器组信息</returns>
    private ServerGroup GetSelectedGroup()
    {
        ServerGroup selectedGroup = null;
        // The group is looked up by the parsed "id". If no group matches, the result may be null.
        Guid selectedGroupId = TALTANORUtility.StringToGuid(Request["id"]);
        IGroupManager manager
            = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        selectedGroup = manager.QueryGroupById(selectedGroupId);
        return selectedGroup;
    }


    /// <summary>
    /// 获取当前选择服务器组的下属组列表。
    /// </summary>
    /// <returns>子服务器组列表</returns>
    private TreeNodeItem[] GetGroupList()
    {
        // The same "id" that names the selected group is used as the parent, so this lists its
        // direct children in the group view.
        Guid parentId = TALTANORUtility.StringToGuid(Request["id"]);
        ITreeProviderManager manager = TALTANORUtility.GetManagerByType(typeof(ITreeProviderManager).Name) as ITreeProviderManager;
        TreeNodeItem[] resultItem = manager.EnumerateChildTreeNodeItem(ViewType.GroupView, parentId);
        return resultItem;
    }

    /// <summary>
    /// 删除选择的服务器组。
    /// </summary>
    private void DeleteSelectedGroup()
    {
        // Each id string is parsed and deleted in turn. Nothing is reported back to the caller.
        String[] selectedId = TALTANORUtility.StringSplit(Request["selected"]);

        IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        foreach (String id in selectedId)
        {
            manager.DeleteGroup(TALTANORUtility.StringToGuid(id));
        }
    }

    /// <summary>
    /// 获取页面传入的被删除的服务器组名.
    /// </summary>
    /// <param name="selected">被选择服务器组名字符串列表</param>
    /// <returns>被选择的服务器组名的列表</returns>
    private List<Guid> GetSelectedId(String selected)
    {
        // Splits the string and parses each piece to a Guid in order, so an empty split gives an
        // empty list.
        String[] names = null;
        List<Guid> result = new List<Guid>();

        names = TALTANORUtility.StringSplit(selected);
        foreach (String name in names)
        {
            Guid id = TALTANORUtility.StringToGuid(name);
            result.Add(id);
        }

        return result;
    }

    /// <summary>
    /// 服务器组中基本信息tab的后台处理类中页面定时刷新函数。
    /// </summary>
    /// <returns>定时刷新的服务器组列表数据</returns>
    private Hashtable RegularlyUpdate()
    {
        String id = "categorygrouplisttable";
        // These are the rows currently shown on the page of the list saved under this key.
        TALTANORTableRow[] rows = TALTANORUtility.GetCurrentPageRows(id);
        TALTANORTableView itemTableView = TALTANORUtility.GetDetailTableView(id);

        TALTANORTableView groupTableView = null;
        // The list is rebuilt only when the current page has rows; otherwise a null view is passed
        // on. The saved view's maxRows is reused so that the refreshed table keeps the user's
        // chosen page size.
        if (rows != null && rows.Length > 0)
        {
            TreeNodeItem[] items = GetGroupList();
            groupTableView = GroupUitlity.CreateGroupListTableView(items, itemTableView.maxRows);
        }


        // Hands the key, the new view (possibly null) and the old page rows to the shared helper,
        // which builds the refresh data.
        return TALTANORUtility.GetAutoUpdateInfo(
             id,
             groupTableView,
             rows);
    }
}
