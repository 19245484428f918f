/*
 * Answers requests from the custom object detail screen by writing one JSON object to the
 * response, built from a Hashtable keyed by section name. Page_Load branches on the "action"
 * request value. "show" loads the object detail and its policies through manager services and
 * turns them into a base-info table, a relation table, a paged node list with nested relation rows
 * and an event history table. "errorreset" resets the object's hardware status, and
 * "integratedtopology" returns topology data. The private table-model classes turn domain objects
 * into cells for the shared table framework, and any other action yields an empty JSON object.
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
using MachineUtility = WebConsole.Web.Util.MachineUtility;
using StorageUtility = WebConsole.Web.Util.StorageUtility;

public class Resource_CustomObject_Action_CustomObjectDetailAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Typed view of Context.Profile; the cast throws InvalidCastException if the profile is not a
    /// DefaultProfile.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    /// <summary>
    /// Typed view of the application instance; the cast throws InvalidCastException if it is
    /// another type.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    /// <summary>
    /// Request["action"] looks in the query string, form, cookies and server variables in turn.
    /// Each case fills serializerData, and the JSON is written after the switch for every action.
    /// Hashtable.Add throws on a duplicate key, so each key may be added only once per request.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        switch (Request["action"])
        {
            case "show":
                // Breadcrumb path for the object whose id came with the request.
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                // Managers are looked up by the interface's simple name; "as" yields null if the
                // returned object does not implement the interface.
                ICustomObjectManager customObjectManager = TALTANORUtility.GetManagerByType(typeof(ICustomObjectManager).Name) as ICustomObjectManager;
                CustomObjectDetail customObj = customObjectManager.QueryCustomObjectDetail(TALTANORUtility.StringToGuid(Request["id"]));
                IPolicyManager policyManager = TALTANORUtility.GetManagerByType(typeof(IPolicyManager).Name) as IPolicyManager;
                // Policies targeted at this object are passed to the base-info model, which adds
                // one numbered row per policy after the fixed rows.
                ZenvoNor.Model.PolicyCollection customPolicy = policyManager.EnumeratePolicyOfTarget(TALTANORUtility.StringToGuid(Request["id"]), ElementType.CustomObject);
                serializerData.Add("baseinfotable", InitBaseInfoTable(customObj, customPolicy));
                // The null-conditional operator turns a null RelationSetting collection into a
                // null array rather than throwing here.
                serializerData.Add("relationsettingtable", InitRelationSettingTable(customObj.RelationSetting?.ToArray()));
                // Returns nothing: it adds its combo box and table to serializerData itself.
                InitNodeListTable(customObj.NodeDetailList?.ToArray());
                // A script object-literal fragment; for an id of abc it reads parentId:'abc', and
                // it is handed to the event history table builder.
                string param = "parentId:'" + Request["id"] + "'";
                serializerData.Add("eventhistorytable", StorageUtility.InitEventHistoryListTable(TALTANORUtility.StringToGuid(Request["id"]), ElementType.CustomObject, "customObject", param));
                // Page-size combo box for the event history; passing null gives it no current
                // value from the request.
                serializerData.Add("eventlistpagesizecombobox", TALTANORUtility.CreatePageSizeSelectComboBox("eventhistorypagesizescombobox", null, "Resource", "EventHistoryListTable.PageSizes"));
                break;
            // The id is echoed back after the reset so the caller can tell which object was reset.
            case "errorreset":
                ErrorResetCustomObject();
                serializerData.Add("id", Request["id"]);

                break;

            // The breadcrumb is added only when the request came from the topology view; the
            // topology data is added in every case.
            case "integratedtopology":
                if (Request["from"] == "topology")
                {
                    serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                }

                Guid topid = TALTANORUtility.StringToGuid(Request["id"]);
                serializerData.Add("taltanorIntegratedTopology", IntegratedTopologyUtility.GetTALTANORIntegratedTopology(topid, IntegratedTopologyNodeType.CustomObject));
                break;

            default:
                break;
        }

        // Serializes whatever the chosen branch collected; for an unknown action this is an empty
        // object.
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Two-column table: direction, then relation link with type. The empty view made first is
    /// replaced by the factory's result, and no row limit is passed.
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
    /// Order matters: the combo box and the page size both come from the same maxRow request value
    /// and configuration key. The rows are added before the view is built, and the view is saved
    /// under the same key it is sent with in the JSON.
    /// </summary>
    private void InitNodeListTable(CustomObjectNodeDetail[] nodeDetailArray)
    {
        serializerData.Add("nodelistpagesizecombobox", WebConsole.Web.Util.TALTANORUtility.CreatePageSizeSelectComboBox("nodeListDisplayCountCombBox", Request["maxRow"], "Resource", "CustomObject.NodeList.PageSizes"));
        TALTANORTableView tableView = new TALTANORTableView();
        NodeListTableModel tableModel = new NodeListTableModel(3);
        CreateNodeTableRow(nodeDetailArray, tableModel);
        // Resolves the current page size from the request value against the configured
        // "CustomObject.NodeList.PageSizes" list.
        int maxRow = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "CustomObject.NodeList.PageSizes");

        tableView = WebConsole.Web.Util.TALTANORUtility.CreateTALTANORTableView(tableModel, maxRow);
        WebConsole.Web.Util.TALTANORUtility.SaveDetailTableView(tableView, "nodelisttable");
        serializerData.Add("nodelisttable", tableView);
    }

    /// <summary>
    /// Each node becomes one parent row, and each of its relations becomes a child row under it. A
    /// null or empty node array adds no rows, and a node without relations gets an empty child
    /// array.
    /// </summary>
    private void CreateNodeTableRow(CustomObjectNodeDetail[] customObjectNodeDetailArray, TALTANORTableModel tableModel)
    {
        if (customObjectNodeDetailArray != null && customObjectNodeDetailArray.Length > 0)
        {
            foreach (CustomObjectNodeDetail customObjectNodeDetail in customObjectNodeDetailArray)
            {
                List<TALTANORTableRow> childRowList = new List<TALTANORTableRow>();
                RelationSetting[] relations = customObjectNodeDetail.RelationSetting?.ToArray();
                if (relations != null && relations.Length > 0)
                {
                    foreach (RelationSetting relation in relations)
                    {
                        TALTANORTableRow row = CreateNodeRow(relation);
                        childRowList.Add(row);
                    }
                }

                // Each parent row gets a fresh GUID string as its id, so ids differ on every
                // request.
                tableModel.AddRow(customObjectNodeDetail, TALTANORUtility.GuidToString(Guid.NewGuid()), false, childRowList.ToArray());
            }
        }
    }

    /// <summary>
    /// Builds a three-cell child row that lines up with NodeListTableModel's columns. The first
    /// cell is empty under the name column, the second holds the centred direction and the third
    /// holds the relation link. The link is chosen as in RelationSettingModel, but no sort values
    /// are set here.
    /// </summary>
    private TALTANORTableRow CreateNodeRow(RelationSetting relation)
    {
        TALTANORTableCell cell1 = TALTANORTableCell.CreateTextCell(CustomObjectUtility.GetDirection(relation.Bound));
        cell1.css = "center";

        TALTANORTableCell cell2 = new TALTANORTableCell();

        string link = "";
        // A DevicePort relation opens the port detail with both its own id and its parent id. A
        // CustomObject relation opens the node detail. Any other type falls back to openDetailView
        // with just its id.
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

        // A container cell renders its child cells together: the link text, then the type name in
        // parentheses.
        cell2.type = "container";

        TALTANORTableCell relationCell = new TALTANORTableCell();
        relationCell.text = relation.RelationName;
        relationCell.type = "link";
        relationCell.href = link;

        TALTANORTableCell relationTypeCell = new TALTANORTableCell();
        relationTypeCell.type = "text";
        relationTypeCell.text = "(" + CustomObjectUtility.GetRelationType(relation.RelationType) + ")";

        cell2.cells = new TALTANORTableCell[] { relationCell, relationTypeCell };

        // The empty first cell keeps the direction and the relation under columns 1 and 2, which
        // are blank in the parent rows.
        TALTANORTableCell[] cells = new TALTANORTableCell[]{
            new TALTANORTableCell(),
            cell1,
            cell2
        };
        return new TALTANORTableRow(3) { cells = cells };
    }

    /// <summary>
    /// 基本情報のテーブルの初期化を行う。	
    /// </summary>
    private TALTANORObjectTableView InitBaseInfoTable(CustomObjectDetail customObj, ZenvoNor.Model.PolicyCollection customPolicy)
    {
        // The page is passed so the model can read localized labels from the "Messages" global
        // resources.
        BaseInfoTableModel tableModel = new BaseInfoTableModel(this, customPolicy);
        tableModel.SetObject(customObj);
        return new TALTANORObjectTableView() { tableModel = tableModel };
    }

    /// <summary>
    /// カスタムオブジェクトのエラーリセットを行う
    /// </summary>
    private void ErrorResetCustomObject()
    {
        ICustomObjectManager customObjectManager = TALTANORUtility.GetManagerByType(typeof(ICustomObjectManager).Name) as ICustomObjectManager;
        // The reset call takes a batch of ids, so the single id is wrapped in a one-element array.
        Guid customObjectId = TALTANORUtility.StringToGuid(Request["id"]);
        Guid[] customObjectIdArray = new Guid[] { customObjectId };
        customObjectManager.ResetObjectHardwareStatus(customObjectIdArray, ElementType.CustomObject);
    }

    /// <summary>
    /// Holds every section of the JSON reply. Page_Load and InitNodeListTable both add to it, and
    /// since ASP.NET makes a new page object per request, it starts empty each time.
    /// </summary>
    private Hashtable serializerData = new Hashtable();

    #region logger
    /// <summary>
    /// Static logger named after the class's short name.
    /// </summary>
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Resource_CustomObject_Action_CustomObjectDetailAction).Name);
    #endregion

    #region tableModel
    /// <summary>
    /// Two-column model for relation settings. Column 0 is the centred direction, sorted by that
    /// text. Column 1 is a container of a link and the type name, sorted by relation name, and any
    /// other column gets a blank cell.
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
                    // The same direction text serves as both the display and the sort value.
                    string direction = CustomObjectUtility.GetDirection(relation.Bound);
                    cell = TALTANORTableCell.CreateTextCell(direction);
                    cell.css = "center";
                    cell.SetSortValue(direction);
                    break;
                case 1:
                    // Link target by relation type. For example, a CustomObject relation yields
                    // showRelationNodeDetail('<id>','<parentId>').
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

                    cell.type = "container";

                    TALTANORTableCell relationCell = new TALTANORTableCell();
                    relationCell.text = relation.RelationName;
                    relationCell.type = "link";
                    relationCell.href = link;

                    TALTANORTableCell relationTypeCell = new TALTANORTableCell();
                    relationTypeCell.type = "text";
                    relationTypeCell.text = "(" + CustomObjectUtility.GetRelationType(relation.RelationType) + ")";

                    cell.cells = new TALTANORTableCell[] { relationCell, relationTypeCell };


                    // Sorting uses the plain relation name, not the container's combined content.
                    cell.SetSortValue(relation.RelationName);
                    break;
                default:
                    break;
            }
            return cell;
        }
    }

    /// <summary>
    /// テーブルモデルクラス
    /// </summary>
    private class NodeListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// テーブルモデルクラスのコンストラクタ
        /// </summary>
        /// <param name="column">表示カラム数</param>
        public NodeListTableModel(int column)
            : base(column)
        {
        }

        /// <summary>
        /// Column 0 links the node name to showNodeDetailPage with the node's id, or shows empty
        /// text when the node has no CustomObjectNode. Columns 1 and 2 stay blank in parent rows
        /// because CreateNodeRow fills them in child rows. No sort values are set.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            CustomObjectNodeDetail node = obj as CustomObjectNodeDetail;

            TALTANORTableCell cell = new TALTANORTableCell();

            switch (column)
            {
                // カスタム名
                case 0:
                    if (node.CustomObjectNode != null)
                    {
                        cell = TALTANORTableCell.CreateLinkCell(node.CustomObjectNode.Name, "javascript:showNodeDetailPage('" + WebConsole.Web.Util.TALTANORUtility.GuidToString(node.CustomObjectNode.Identifier) + "')");
                    }
                    else {
                        cell = TALTANORTableCell.CreateTextCell("");
                    }
                    break;
                case 1:
                    cell = new TALTANORTableCell();
                    break;
                case 2:
                    cell = new TALTANORTableCell();
                    break;                    
            }
            return cell;
        }

    }

    /// <summary>
    /// Model for the key/value base-info table of a custom object. It keeps the page for label
    /// lookups and the policy collection for the trailing policy rows.
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page;
        /// <summary>
        /// The empty collection from the initializer is replaced by the constructor argument, which
        /// may be null; ConvertToRows checks for that.
        /// </summary>
        private ZenvoNor.Model.PolicyCollection policy = new ZenvoNor.Model.PolicyCollection();
        public BaseInfoTableModel(TALTANORPage page, ZenvoNor.Model.PolicyCollection policy)
        {
            this.page = page;
            this.policy = policy;
        }
        /// <summary>
        /// 基本情報を作成する。
        /// </summary>
        /// <param name="obj">CustomObjectDetail</param>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            // Builds seven fixed rows in this order: name, type, serial number, product name,
            // managed status, summary status and hardware status. Policy rows follow. Label cells
            // read from the "Messages" resources and take a width of 50%, while the status value
            // cells come from helper factories without a width.
            CustomObjectDetail bs = obj as CustomObjectDetail;
            List<TALTANORTableCell> cellList = new List<TALTANORTableCell>();
            List<TALTANORTableRow> rowList = new List<TALTANORTableRow>();


            // ----------- ItemName -----------
            TALTANORTableCell cell = new TALTANORTableCell();
            cell = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_Name"));
            cell.width = "50%";
            cellList.Add(cell);

            TALTANORTableCell nameCell = TALTANORTableCell.CreateTextCell(bs.CustomObject.Name);
            nameCell.width = "50%";
            cellList.Add(nameCell);

            TALTANORTableRow row = TALTANORUtility.CreateTALTANORTableRow(cellList);
            rowList.Add(row);

            // ----------- Type -----------
            TALTANORTableCell typeCell = new TALTANORTableCell();
            typeCell = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_Type"));
            typeCell.width = "50%";
            cellList.Add(typeCell);

            TALTANORTableCell typeNameCell = TALTANORTableCell.CreateTextCell(CustomObjectUtility.GetCustomObjectType(bs.CustomObject.Type));
            typeNameCell.width = "50%";
            cellList.Add(typeNameCell);
            TALTANORTableRow row2 = TALTANORUtility.CreateTALTANORTableRow(cellList);
            rowList.Add(row2);

            // ----------- SerialNumber -----------
            TALTANORTableCell ipAaddressCell = new TALTANORTableCell();
            ipAaddressCell = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_SerialNumber"));
            ipAaddressCell.width = "50%";
            cellList.Add(ipAaddressCell);

            TALTANORTableCell ipAaddressNameCell = TALTANORTableCell.CreateTextCell(bs.CustomObject.IPAddress.ToString());
            ipAaddressNameCell.width = "50%";
            cellList.Add(ipAaddressNameCell);
            TALTANORTableRow row3 = TALTANORUtility.CreateTALTANORTableRow(cellList);
            rowList.Add(row3);

            // ----------- ProductName -----------
            TALTANORTableCell productNameCell = new TALTANORTableCell();
            productNameCell = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_ProductName"));
            productNameCell.width = "50%";
            cellList.Add(productNameCell);

            TALTANORTableCell productNameNameCell = TALTANORTableCell.CreateTextCell(bs.CustomObject.ProductName);
            productNameNameCell.width = "50%";
            cellList.Add(productNameNameCell);
            TALTANORTableRow row4 = TALTANORUtility.CreateTALTANORTableRow(cellList);
            rowList.Add(row4);

            // ----------- ManagedStatus -----------
            TALTANORTableCell managedStatusCell = new TALTANORTableCell();
            managedStatusCell = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_ManagementStatus"));
            managedStatusCell.width = "50%";
            cellList.Add(managedStatusCell);

            TALTANORTableCell managedStatusNameCell = TALTANORTableCell.CreateTextCell(MachineUtility.GetManagedStatusOfMachine(bs.CustomObject.ManagedStatus));
            managedStatusNameCell.width = "50%";
            cellList.Add(managedStatusNameCell);
            TALTANORTableRow row6 = TALTANORUtility.CreateTALTANORTableRow(cellList);
            rowList.Add(row6);

            // ----------- SummaryStatus -----------
            TALTANORTableCell summaryStatusCell = new TALTANORTableCell();
            summaryStatusCell = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_SummaryStatus"));
            summaryStatusCell.width = "50%";
            cellList.Add(summaryStatusCell);

            // The summary status cell is made by a helper that maps the status value to its
            // display cell.
            TALTANORTableCell summaryStatusNameCell = TALTANORUtility.CreateSummaryStatusCell(bs.CustomObject.SummaryStatus);
            cellList.Add(summaryStatusNameCell);
            TALTANORTableRow row5 = TALTANORUtility.CreateTALTANORTableRow(cellList);
            rowList.Add(row5);

            // ----------- HardwareStatus -----------
            TALTANORTableCell hardwareStatusCell = new TALTANORTableCell();
            hardwareStatusCell = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_HardwareStatus"));
            hardwareStatusCell.width = "50%";
            cellList.Add(hardwareStatusCell);

            // The hardware status cell is also made by a helper.
            TALTANORTableCell hardwareStatusNameCell = TALTANORUtility.CreateHardwareStatusCell(bs.CustomObject.HardwareStatus);
            cellList.Add(hardwareStatusNameCell);
            TALTANORTableRow row19 = TALTANORUtility.CreateTALTANORTableRow(cellList);
            rowList.Add(row19);

            // ----------- Policy ---------------
            if (policy != null && policy.Count > 0)
            {
                // Policies are numbered from 1. With three policies the labels end in #1, #2 and
                // #3, each followed by that policy's name.
                for (int i = 0; i < policy.Count; i++)
                {
                    TALTANORTableCell policyCell = new TALTANORTableCell();
                    policyCell = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "PolicyName_Label") + "#" + (i + 1).ToString());
                    policyCell.width = "50%";
                    cellList.Add(policyCell);

                    TALTANORTableCell policyNameCell = TALTANORTableCell.CreateTextCell(policy[i].Name);
                    cellList.Add(policyNameCell);
                    TALTANORTableRow row16 = TALTANORUtility.CreateTALTANORTableRow(cellList);
                    rowList.Add(row16);
                }

            }

            return rowList.ToArray();
        }
    }
    #endregion
}
