/*
 * Serves the detail screen of one node inside a custom object. For action "show" it loads the node
 * detail by id. It then returns JSON with a breadcrumb extended by the node's name, a one-row
 * base-info table and a two-column relation table. Any other action returns an empty JSON object.
 * Its relation model builds cells the same way as the one in the custom object detail action, link
 * choice included.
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
using CustomObjectUtility = WebConsole.Web.Util.CustomObjectUtility;

public class Resource_CustomObject_Action_NodeDetailAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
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
    /// The JSON is written after the switch whatever the action; unknown actions give an empty
    /// object.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializeData = new Hashtable();
        string action = Request["action"];
        switch (action)
        {
            case "show":
                // Despite its name, this variable holds the custom object manager, looked up by
                // the interface's simple name.
                ICustomObjectManager userManager = TALTANORUtility.GetManagerByType(typeof(ICustomObjectManager).Name) as ICustomObjectManager;
                CustomObjectNodeDetail customNode = userManager.QueryCustomObjectNodeDetail(TALTANORUtility.StringToGuid(Request["id"]));
                // The breadcrumb is built from the parent id and gets the node name appended as
                // the last entry with a fixed script href.
                serializeData.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentid"], customNode.CustomObjectNode.Name, "javascript:return void(0);"));
                serializeData.Add("baseinfotable", InitBaseInfoTable(customNode));
                // A null RelationSetting collection becomes a null array through the
                // null-conditional operator.
                serializeData.Add("relationsettingtable", InitRelationSettingTable(customNode.RelationSetting?.ToArray()));
                break;
            default:
                break;
        }

        Response.Write(JsonSerializer.GetInstance().ToJson(serializeData));
    }

    /// <summary>
    /// Two-column relation table built without a row limit; the empty view made first is replaced
    /// by the factory's result.
    /// </summary>
    private TALTANORTableView InitRelationSettingTable(RelationSetting[] relationSetting)
    {
        TALTANORTableView tableView = new TALTANORTableView();
        RelationSettingModel tableModel = new RelationSettingModel(2);
        tableModel.SetObjects(relationSetting);
        tableView = WebConsole.Web.Util.TALTANORUtility.CreateTALTANORTableView(tableModel);
        return tableView;
    }

    /// <summary>
    /// 基本情報のテーブルの初期化を行う。
    /// </summary>
    private TALTANORObjectTableView InitBaseInfoTable(CustomObjectNodeDetail customNode)
    {
        // The page is passed so the model can read localized labels.
        BaseInfoTableModel tableModel = new BaseInfoTableModel(this);
        tableModel.SetObject(customNode);
        return new TALTANORObjectTableView() { tableModel = tableModel };
    }

    #region logger
    /// <summary>
    /// Static logger named after the class's short name.
    /// </summary>
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Resource_CustomObject_Action_NodeDetailAction).Name);
    #endregion


    /// <summary>
    /// Column 0 is the centred direction, sorted by that text. Column 1 is a container of a link
    /// and the type name in parentheses, sorted by relation name. Any other column gets a blank
    /// cell.
    /// </summary>
    private class RelationSettingModel : TALTANORTableModel
    {
        public RelationSettingModel(int column)
            : base(column)
        {

        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            // "as" gives null for any object that is not a RelationSetting.
            RelationSetting relation = obj as RelationSetting;

            TALTANORTableCell cell = new TALTANORTableCell();

            switch (column)
            {
                case 0:
                    string direction = CustomObjectUtility.GetDirection(relation.Bound);
                    cell = TALTANORTableCell.CreateTextCell(direction);
                    cell.css = "center";
                    cell.SetSortValue(direction);
                    break;
                case 1:
                    // A DevicePort relation links to the port detail and a CustomObject relation
                    // to the node detail, both with the relation and parent ids. Any other type
                    // opens the general detail view with the relation id only.
                    string link = "";
                    // DevicePortなら、ポートの詳細へのリンク
                    if (relation.RelationType == IntegratedTopologyNodeType.DevicePort)
                    {
                        link = "javascript:showRelationPortDetail('" + TALTANORUtility.GuidToString(relation.Identifier) + "','" + TALTANORUtility.GuidToString(relation.ParentId) + "')";
                    }
                    // CustomObjectならオブジェクトタブからの詳細へ
                    else if (relation.RelationType == IntegratedTopologyNodeType.CustomObject)
                    {
                        link = "javascript:showRelationNodeDetail('" + TALTANORUtility.GuidToString(relation.Identifier) + "','" + TALTANORUtility.GuidToString(relation.ParentId) + "')";
                    }
                    else
                    {
                        link = "javascript:openDetailView('" + TALTANORUtility.GuidToString(relation.Identifier) + "','',true);";
                    }

                    // The container renders its two child cells together: the link, then the type
                    // name.
                    cell.type = "container";

                    TALTANORTableCell relationCell = new TALTANORTableCell();
                    relationCell.text = relation.RelationName;
                    relationCell.type = "link";
                    relationCell.href = link;

                    TALTANORTableCell relationTypeCell = new TALTANORTableCell();
                    relationTypeCell.type = "text";
                    relationTypeCell.text = "(" + CustomObjectUtility.GetRelationType(relation.RelationType) + ")";

                    cell.cells = new TALTANORTableCell[] { relationCell, relationTypeCell };


                    // Sorting uses the plain relation name, not the combined cell content.
                    cell.SetSortValue(relation.RelationName);
                    break;
                default:
                    break;
            }
            return cell;
        }
    }

    /// <summary>
    /// Base-info model for one node; it keeps the page only to read labels from the "Messages"
    /// global resources.
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page;
        public BaseInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }
        /// <summary>
        /// 基本情報を作成する。
        /// </summary>
        /// <param name="obj">CustomObjectNodeDetail</param>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            // Builds a single row: the localized name label and the node's name, each at 50%
            // width.
            CustomObjectNodeDetail bs = obj as CustomObjectNodeDetail;
            List<TALTANORTableCell> cellList = new List<TALTANORTableCell>();
            List<TALTANORTableRow> rowList = new List<TALTANORTableRow>();


            // ----------- ItemName -----------
            TALTANORTableCell cell = new TALTANORTableCell();
            cell = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_Name"));
            cell.width = "50%";
            cellList.Add(cell);

            TALTANORTableCell nameCell = TALTANORTableCell.CreateTextCell(bs.CustomObjectNode.Name);
            nameCell.width = "50%";
            cellList.Add(nameCell);

            TALTANORTableRow row = TALTANORUtility.CreateTALTANORTableRow(cellList);
            rowList.Add(row);

            return rowList.ToArray();
        }
    }
}
