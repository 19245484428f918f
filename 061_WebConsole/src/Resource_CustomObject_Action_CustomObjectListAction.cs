/*
 * Serves the custom object list screen. For action "show" it returns JSON with a breadcrumb path,
 * a page-size combo box and a table of every custom object the manager enumerates, sorted on the
 * name column. Any other action returns an empty JSON object. The table view is also saved under
 * "customlisttable", the key it has in the JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using WebConsole.Serialize;
using WebConsole.Business;
using WebConsole.Web.Util;
using System.Web.Services;
    using ZenvoNor.UniversalConnector;
using ZenvoNor;
using ZenvoNor.Model;
using CustomObjectUtility = WebConsole.Web.Util.CustomObjectUtility;


public class Resource_CustomObject_Action_CustomObjectListAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Typed view of Context.Profile; the cast throws InvalidCastException if the profile is of
    /// another type.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    /// <summary>
    /// Typed view of the application instance; the cast throws InvalidCastException if it is of
    /// another type.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    /// <summary>
    /// A local Hashtable gathers the reply, and it is serialized even when no case matched.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializeData = new Hashtable();
        string action = Request["action"];
        switch (action)
        {
            case "show":
                serializeData.Add("nodepath", WebConsole.Web.Util.TALTANORUtility.GetNodepath(Request["id"]));
                // The same request value picks the combo box's selection and, on the next line,
                // the page size, so the two stay in step.
                serializeData.Add("displayCountCombBox", WebConsole.Web.Util.TALTANORUtility.CreatePageSizeSelectComboBox("displayCountCombBox", Request["displayCountCombBox"], "Resource", "CustomObject.List.PageSizes")); 
                int maxRow = TALTANORUtility.GetCurrentPageSize(Request["displayCountCombBox"], "Resource", "CustomObject.List.PageSizes");
                TALTANORTableView view = InitCustomObjectListTable(maxRow);
                serializeData.Add("customlisttable", view);
                break;
            default:
                break;
        }
        Response.Write(JsonSerializer.GetInstance().ToJson(serializeData));
    }

    #region 初期化
    /// <summary>
    /// Order matters: objects are loaded, the view is built with the row limit, the table is sorted
    /// on column 0 with the flag true, and only then is it saved.
    /// </summary>
    private TALTANORTableView InitCustomObjectListTable(int maxRow)
    {
        TALTANORTableView tableView = new TALTANORTableView();
        CustomObjectListTableModel tableModel = new CustomObjectListTableModel(2);
        tableModel.SetObjects(GetCustomObjectList());

        tableView = WebConsole.Web.Util.TALTANORUtility.CreateTALTANORTableView(tableModel, maxRow);
        tableView.tableModel.Sort(0, true);

        WebConsole.Web.Util.TALTANORUtility.SaveDetailTableView(tableView, "customlisttable");
        return tableView;
    }

    /// <summary>
    /// カスタムオブジェクト一覧の作成を行う。
    /// </summary>
    /// <returns>CustomObject</returns>
    private CustomObject[] GetCustomObjectList()
    {
        // Copies the enumeration into an array; a null enumeration yields an empty array and so a
        // table with no rows.
        List<CustomObject> customObjectList = new List<CustomObject>();
        ICustomObjectManager customObjectManager = TALTANORUtility.GetManagerByType(typeof(ICustomObjectManager).Name) as ICustomObjectManager;
        IEnumerable<CustomObject> enumeratorCustomObj = customObjectManager.EnumerateCustomObject();
        if (enumeratorCustomObj != null)
        {
            foreach (CustomObject customObj in enumeratorCustomObj)
            {
                customObjectList.Add(customObj);
            }
        }
        return customObjectList.ToArray();
    }
    #endregion

    #region tableModel
    /// <summary>
    /// テーブルモデルクラス
    /// </summary>
    private class CustomObjectListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// テーブルモデルクラスのコンストラクタ
        /// </summary>
        /// <param name="columnCount">表示カラム数</param>
        public CustomObjectListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// Column 0 is the name as a link that opens the object's detail view, with the name as
        /// sort value. Column 1 is the type's display text, which is also its sort value. Any other
        /// column gets a blank cell.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            // "as" gives null for any object that is not a CustomObject.
            CustomObject customObj = obj as CustomObject;

            TALTANORTableCell cell = new TALTANORTableCell();

            switch (column)
            {
                // カスタム名
                case 0:
                    string link = "javascript:openDetailView('" + WebConsole.Web.Util.TALTANORUtility.GuidToString(customObj.Identifier) + "', '', 'true');";
                    cell = TALTANORTableCell.CreateLinkCell(customObj.Name, link);
                    cell.SetSortValue(customObj.Name);
                    break;
                case 1:
                    string customType = CustomObjectUtility.GetCustomObjectType(customObj.Type);
                    cell = TALTANORTableCell.CreateTextCell(customType);
                    cell.SetSortValue(customType);
                    break;             
            }
            return cell;
        }
    }

    #endregion

    #region logger
    /// <summary>
    /// Static logger named after the class's short name.
    /// </summary>
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Resource_CustomObject_Action_CustomObjectListAction).Name);
    #endregion
}
