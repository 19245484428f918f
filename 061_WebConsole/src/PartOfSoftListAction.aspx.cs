/*
 * Serves the software list for the tree node named by the request's id and writes the result as
 * JSON. Page_Load first maps the node's type to a SoftwareGroupType and a title through
 * SetTypeAndTitle, storing both in fields that every later step reads. The action then either adds
 * the node path, the base-information table and the page-size combo box ("show"), or asks the
 * scenario manager to collect software for the group ("collect"). Backup-image groups then list
 * every backup image, while other groups list enumerated scenarios filtered by isCurrentScenario.
 * The private table models turn those objects into cells and rows for the client.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using log4net;
using WebConsole.Serialize;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Web.Util;

// 树形控件节点类型
using ZenvoNor;
using WebConsole.Plugins;
using WebConsole.Perspective.Common;
using ZenvoNor.UniversalConnector;
using WebConsole.Perspective.Resource;
using Scenario = ZenvoNor.Model.Scenario;
/// <summary>
/// 说    明：资源 - 软件画面后台处理类
/// </summary>

public partial class Resource_Software_Action_PartOfSoftListAction : TALTANORPage
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(Resource_Software_Action_PartOfSoftListAction).Name);

    /// <summary>
    /// Set by SetTypeAndTitle at the start of each request. Page_Load, CollectSoftware,
    /// InitBaseInfoTable and CreateSoftwareInfo all read it, so it must be assigned before any of
    /// them run.
    /// </summary>
    private SoftwareGroupType scenarioType;
    /// <summary>
    /// Localized heading made of the group name, a non-breaking-space HTML entity and the list
    /// text. It is sent to the client as HTML, which is why the entity is used instead of a plain
    /// space.
    /// </summary>
    private string title;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Gathers every value returned to the client. Hashtable.Add throws on a repeated key, so
        // each key below is added only once per request.
        Hashtable table = new Hashtable();
        string id = Request["id"];
        // 第一次画面显示时设置选中节点资源类型和标题
        this.SetTypeAndTitle(id);


        // An action other than "show" or "collect", including none, skips both branches but still
        // returns the type, the title, the page size and the list.
        switch (Request["action"])
        {

            case "show":
                // NodePath
                table.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));

                // 对应资源类型的基础信息
                table.Add("baseInformationTable",
                  this.InitBaseInfoTable(scenarioType));

                // 画面一览显示件数
                table.Add("displayCountCombBox",
                  TALTANORUtility.CreatePageSizeSelectComboBox("displayCountCombBox", Request["maxRow"],
                    "Resource", "Scenario.List.PageSizes"));
                break;

            // Runs before the list is built further down, so the software enumerated in this same
            // response is read after the collection call.
            case "collect":
                this.CollectSoftware(scenarioType);
                break;
        }

        // 资源类型
        table.Add("scenarioType", scenarioType.ToString());
        // 1. 画面的标题
        table.Add("title", title);

        // 每页最大记录数
        int maxRow = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Scenario.List.PageSizes");
        // Derived from the request's maxRow value and the Scenario.List.PageSizes setting. The
        // same number is passed as the page size of the list table built next.
        table.Add("maxRow", maxRow);
        // 软件一览
        TALTANORTableView taltanorTableView = new TALTANORTableView();
        // Backup images come from their own enumeration and table model. Every other group shares
        // the scenario list, filtered by the selected type.
        if (scenarioType == SoftwareGroupType.BackupImage)
        {
            taltanorTableView = InitBackupImageTable(maxRow);
        }
        else
        {
            taltanorTableView = InitSoftwareInformationTable(maxRow);
        }
        // 排序
        TALTANORTableRowSorter sorter = new TALTANORTableRowSorter();
        sorter.SetModel(taltanorTableView.tableModel);
        taltanorTableView.tableModel.SetSorter(sorter);
        // Sorts on column 0, where both models set the item name as the sort value, so the list is
        // ordered by name before it is serialized.
        taltanorTableView.tableModel.Sort(0, true);
        table.Add("softwaretable", taltanorTableView);

        // 履历
        TALTANORUtility.SaveDetailTableView(taltanorTableView, "softwaretable");

        // The whole table, including the table-view objects, is serialized as one JSON object and
        // written as the response body.
        Response.Write(JsonSerializer.GetInstance().ToJson(table));
    }


    /// <summary>
    /// Maps the selected tree node to a group type and a title. The node's Value is expected to be
    /// a TALTANORNode, because its NodeType is read without a check.
    /// </summary>
    private void SetTypeAndTitle(string id)
    {
        TALTANORTreeNode treeNode = TALTANORUtility.GetSelectTreeNode(id);
        TALTANORNode obj = treeNode.Value as TALTANORNode;
        string space = "&nbsp;";
        switch (obj.NodeType)
        {
            // OSImage
            case NodeType.OSImageGroup:
                scenarioType = SoftwareGroupType.OSImage;
                title = Resources.Messages.TreeNode_Resource_OsImage + space + Resources.Messages.Text_List;
                break;

            // 备份任务
            case NodeType.BackupTaskGroup:
                scenarioType = SoftwareGroupType.BackupTask;
                title = Resources.Messages.TreeNode_Resource_BackupTask + space + Resources.Messages.Text_List;
                break;

            // 备份映像
            case NodeType.BackupImageGroup:
                scenarioType = SoftwareGroupType.BackupImage;
                title = Resources.Messages.TreeNode_Resource_BackupImage + space + Resources.Messages.Text_List;
                break;

            // 应用程序/更新程序
            case NodeType.AppAndUpdateGroup:
                scenarioType = SoftwareGroupType.AppUpdate;
                title = Resources.Messages.TreeNode_Resource_AppUpdate + space + Resources.Messages.Text_List;
                break;

            // 脚本
            case NodeType.ScriptGroup:
                scenarioType = SoftwareGroupType.Script;
                title = Resources.Messages.TreeNode_Resource_Script + space + Resources.Messages.Text_List;
                break;

            // 模板
            case NodeType.TemplateGroup:
                scenarioType = SoftwareGroupType.Template;
                title = Resources.Messages.TreeNode_Resource_Template + space + Resources.Messages.Text_List;
                break;

            // 文件
            case NodeType.DeployFileGroup:
                scenarioType = SoftwareGroupType.DeployFile;
                title = Resources.Messages.Text_File + space + Resources.Messages.Text_List;
                break;

            // 其他
            case NodeType.OtherSoftwareGroup:
            // The DeployFile node itself, the other-software group and any unlisted node type all
            // fall back to Unknown. isCurrentScenario matches Unknown only for scenarios that
            // carry none of the recognized flags.
            case NodeType.DeployFile:
            default:
                scenarioType = SoftwareGroupType.Unknown;
                title = Resources.Messages.TreeNode_Resource_Other + space + Resources.Messages.Text_List;
                break;
        }
    }

    /// <summary>
    /// 如果是采集软件按钮操作，那么在该页面处理相应的逻辑。
    /// </summary>
    private void CollectSoftware(SoftwareGroupType type)
    {
        IScenarioManager sManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        // Template and Unknown have no case here, so a collect request for those groups calls
        // nothing on the manager.
        switch (type)
        {
            // OSImage 采集
            case SoftwareGroupType.OSImage:
                // OS images are collected as deployment-manager software with the OS-image flag
                // combined in.
                sManager.CollectSoftware(ScenarioType.DeploymentManager | ScenarioType.IncludeOSImage);
                break;

            // 备份任务 采集
            case SoftwareGroupType.BackupTask:
            // 应用程序/更新程序 采集
            case SoftwareGroupType.AppUpdate:
            // 备份映像 采集
            case SoftwareGroupType.BackupImage:
                // Backup tasks, application/update programs and backup images all share a single
                // deployment-manager collection.
                sManager.CollectSoftware(ScenarioType.DeploymentManager);
                break;

            // 脚本 采集
            case SoftwareGroupType.Script:
            // Deploy files share the script collection, which passes both script flags in one
            // call.
            case SoftwareGroupType.DeployFile:
                sManager.CollectSoftware(ScenarioType.Script | ScenarioType.LocalScript);
                break;
        }
    }

    /// <summary>
    /// 得到软件一览列表数据。
    /// </summary>
    private TALTANORTableView InitSoftwareInformationTable(int maxRow)
    {
        TALTANORTableView rtn = new TALTANORTableView();

        // Two columns: column 0 holds the icon and the name link, and column 1 holds the software
        // type text (see ConvertToCell).
        SoftwareInfoTableModel model = new SoftwareInfoTableModel(2);

        // Only scenarios that match scenarioType are loaded into the model.
        model.SetObjects(CreateSoftwareInfo());

        rtn = TALTANORUtility.CreateTALTANORTableView(model, maxRow);
        return rtn;
    }

    /// <summary>
    /// 得到软件一览列表数据。
    /// </summary>
    private TALTANORTableView InitBackupImageTable(int maxRow)
    {
        TALTANORTableView rtn = new TALTANORTableView();

        BackupImageTableModel model = new BackupImageTableModel(2);

        // Backup images are not filtered; every image the manager enumerates is listed.
        model.SetObjects(CreateBackupImages());

        rtn = TALTANORUtility.CreateTALTANORTableView(model, maxRow);
        return rtn;
    }

    // 软件类型
    private object[] CreateSoftwareInfo()
    {
        IScenarioManager sManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;

        ScenarioCollection col = sManager.EnumerateSoftware();
        List<Scenario> colL = new List<Scenario>();
        // 过滤掉不符合条件的软件
        foreach (Scenario scenario in col)
        {
            // Keeps a scenario only when its type flags fall in the group chosen by
            // SetTypeAndTitle. The enumeration order is kept until the table sort in Page_Load.
            if (this.isCurrentScenario(scenario, this.scenarioType))
            {
                colL.Add(scenario);
            }
        }
        return colL.ToArray();
    }

    private ScenarioImage[] CreateBackupImages()
    {
        IScenarioManager sManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;

        ScenarioImageCollection col = sManager.EnumerateBackupImage();
        return col.ToArray();
    }

    /// <summary>
    /// 初始化基础信息表格。
    /// </summary>
    /// <remarks>
    /// 规约的处理在TableModel类实现。
    /// </remarks>
    private TALTANORObjectTableView InitBaseInfoTable(SoftwareGroupType type)
    {
        // The model is given the page so that it can read page-local resources for the description
        // row.
        BaseInfoTableModel model = new BaseInfoTableModel(this, type);

        // No object is bound; the rows are built only from the group type held by the model.
        model.SetObject(null);

        TALTANORObjectTableView taltanorTableView = new TALTANORObjectTableView();
        taltanorTableView.tableModel = model;
        return taltanorTableView;
    }

    /// <summary>
    /// 判断软件的类型和目前选中节点的资源类型是否匹配。
    /// </summary>
    private bool isCurrentScenario(Scenario scenario, SoftwareGroupType currentType)
    {
        // Tests the flags in a fixed order: DeploymentManager first (then OS image, then backup,
        // otherwise application/update), then script or local script, then deploy file, then
        // template. Only a type with none of these flags reaches the Unknown check. For example,
        // DeploymentManager|IncludeOSImage|Backup matches only OSImage, because the OS-image test
        // comes first. DeploymentManager|Script counts as application/update and never as script.
        bool flg = false;
        ScenarioType scenarioType = scenario.Type;
        // 部署映像
        if ((scenarioType & ScenarioType.DeploymentManager) == ScenarioType.DeploymentManager)
        {
            // OSImage
            if ((scenarioType & ScenarioType.IncludeOSImage) == ScenarioType.IncludeOSImage)
            {
                if (SoftwareGroupType.OSImage.Equals(currentType))
                {
                    flg = true;
                }
            }
            // 备份任务
            else if ((scenarioType & ScenarioType.Backup) == ScenarioType.Backup)
            {
                if (SoftwareGroupType.BackupTask.Equals(currentType))
                {
                    // Returning here has the same effect as setting flg, since no later branch
                    // runs once this one is entered.
                    return true;
                }
            }
            // 应用程序/更新程序
            else
            {
                if (SoftwareGroupType.AppUpdate.Equals(currentType))
                {
                    flg = true;
                }
            }
        }

        // 脚本 本地脚本
        else if ((scenarioType & ScenarioType.LocalScript) == ScenarioType.LocalScript
                || (scenarioType & ScenarioType.Script) == ScenarioType.Script)
        {
            if (SoftwareGroupType.Script.Equals(currentType))
            {
                flg = true;
            }

        }
        else if ((scenarioType & ScenarioType.DeployFile) == ScenarioType.DeployFile)
        {
            if (SoftwareGroupType.DeployFile.Equals(currentType))
            {
                flg = true;
            }
        }
        else if ((scenarioType & ScenarioType.Template) == ScenarioType.Template)
        {
            if (SoftwareGroupType.Template.Equals(currentType))
            {
                flg = true;
            }
        }
        else if (SoftwareGroupType.Unknown.Equals(currentType))
        {
            // Reached only when no recognized flag is set, so such scenarios appear solely in the
            // Other group.
            return true;
        }
        return flg;
    }
    #region 画面表格类
    /// <summary>
    /// 软件一览表格类
    /// </summary>
    private class SoftwareInfoTableModel : TALTANORTableModel
    {
        /// <remarks>
        /// 构造函数。
        /// </remarks>
        public SoftwareInfoTableModel(int columnCount)
            : base(columnCount)
        {

        }

        /// <summary>
        /// 把传人objext转为这组的tablecell。
        /// </summary>
        /// <remarks>
        /// 规约的处理。
        /// </remarks>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            // Objects are expected to be the Scenario instances supplied by CreateSoftwareInfo.
            Scenario scenario = obj as Scenario;

            TALTANORTableCell cell = new TALTANORTableCell();
            switch (column)
            {
                case 0:
                    // Column 0 nests an image cell and a link cell. The image is chosen from the
                    // scenario type, and the link points to the selection URL built from the
                    // scenario's identifier.
                    cell.type = "container";

                    TALTANORTableCell iconCell = new TALTANORTableCell();
                    iconCell.src = ScenarioUtility.GetScenarioImage(scenario.Type);
                    iconCell.alt = scenario.Name;
                    iconCell.isTextOnRight = "true";
                    iconCell.type = "image";

                    TALTANORTableCell taltanorCell = new TALTANORTableCell();
                    taltanorCell.type = "link";
                    taltanorCell.text = scenario.Name;
                    taltanorCell.href = TALTANORUtility.GetActionSelectedUrlByGuid(scenario.Identifier);
                    // The sort value is set on the container to the plain name, so sorting does
                    // not depend on the nested cells.
                    cell.SetSortValue(scenario.Name);
                    cell.cells = new TALTANORTableCell[] { iconCell, taltanorCell };
                    break;

                case 1:
                    cell.type = "text";
                    cell.text = ScenarioUtility.GetSoftwareType(scenario.Type);
                    cell.SetSortValue(cell.text);
                    break;
            }

            // Any column other than 0 or 1 returns an empty cell.
            return cell;
        }
    }

    /// <summary>
    /// 基础信息表格类
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage sscpage;
        /// <summary>
        /// 构造函数
        /// </summary>
        public BaseInfoTableModel(TALTANORPage sscpage, SoftwareGroupType type)
        {
            this.type = type;
            this.sscpage = sscpage;
        }
        SoftwareGroupType type;
        /// <summary>
        /// 把传人objext转为这组的tablerow。
        /// </summary>
        /// <remarks>
        /// 规约的处理。
        /// </remarks>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            List<TALTANORTableCell> cells = new List<TALTANORTableCell>();
            TALTANORTableCell typeDesTitleCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Type);
            // The 40% and 60% widths are set only on the first row's label cell and value cell.
            typeDesTitleCell.width = "40%";
            cells.Add(typeDesTitleCell);
            
            TALTANORTableCell typeDesCell = TALTANORTableCell.CreateTextCell(GetGroupName(type));
            typeDesCell.width = "60%";
            cells.Add(typeDesCell);
            TALTANORTableRow typeLine = TALTANORUtility.CreateTALTANORTableRow(cells);
            
            TALTANORTableCell ContentDesTitleCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Description);
            cells.Add(ContentDesTitleCell);
            // The resource key is "Text_" plus the enum name, for example "Text_OSImage" for
            // OSImage. The as-cast yields null if the entry is not a string.
            string contentStr = this.sscpage.GetLocalResourceObject("Text_" + this.type) as string;
            
            TALTANORTableCell ContentDesCell = TALTANORTableCell.CreateTextCell(contentStr);
            cells.Add(ContentDesCell);
            TALTANORTableRow ContentDesLine = TALTANORUtility.CreateTALTANORTableRow(cells);
            
            TALTANORTableRow[] result = new TALTANORTableRow[] { typeLine,ContentDesLine };

            return result;
        }
        private string GetGroupName(SoftwareGroupType type)
        {
            // A value that no case lists leaves the name as an empty string.
            string groupName = "";
            switch (type)
            {
                case SoftwareGroupType.OSImage:
                    groupName = Resources.Messages.TreeNode_Resource_OsImage;
                    break;
                case SoftwareGroupType.AppUpdate:
                    groupName = Resources.Messages.TreeNode_Resource_AppUpdate;
                    break;
                case SoftwareGroupType.BackupTask:
                    groupName = Resources.Messages.TreeNode_Resource_BackupTask;
                    break;
                case SoftwareGroupType.BackupImage:
                    groupName = Resources.Messages.TreeNode_Resource_BackupImage;
                    break;
                case SoftwareGroupType.Template:
                    groupName = Resources.Messages.TreeNode_Resource_Template;
                    break;
                case SoftwareGroupType.Script:
                    groupName = Resources.Messages.TreeNode_Resource_Script;
                    break;
                case SoftwareGroupType.DeployFile:
                    groupName = Resources.Messages.Text_DeployFile;
                    break;
                case SoftwareGroupType.Unknown:
                    groupName = Resources.Messages.TreeNode_Resource_Other;
                    break;
            }
            return groupName;
        }
    }
    /// <summary>
    /// 备份映像信息类
    /// </summary>
    private class BackupImageTableModel : TALTANORTableModel
    {
        /// <remarks>
        /// 构造函数。
        /// </remarks>
        public BackupImageTableModel(int columnCount)
            : base(columnCount)
        {

        }

        /// <summary>
        /// 把传人objext转为这组的tablecell。
        /// </summary>
        /// <remarks>
        /// 规约的处理。
        /// </remarks>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            // Objects are expected to be the ScenarioImage instances returned by
            // CreateBackupImages.
            ScenarioImage scenario = obj as ScenarioImage;

            TALTANORTableCell cell = new TALTANORTableCell();
            switch (column)
            {
                case 0:
                    cell.type = "container";

                    TALTANORTableCell iconCell = new TALTANORTableCell();
                    // Every backup image shares one fixed icon.
                    iconCell.src = Resources.Images.Img_Image_Modify;
                    iconCell.alt = scenario.Name;
                    iconCell.isTextOnRight = "true";
                    iconCell.type = "image";

                    TALTANORTableCell taltanorCell = new TALTANORTableCell();
                    taltanorCell.type = "link";
                    taltanorCell.text = scenario.Name;
                    taltanorCell.href = TALTANORUtility.GetActionSelectedUrlByGuid(scenario.Identifier);
                    cell.SetSortValue(scenario.Name);
                    cell.cells = new TALTANORTableCell[] { iconCell, taltanorCell };
                    break;

                case 1:
                    cell.type = "text";
                    // The type column holds the same backup-image label in every row.
                    cell.text = Resources.Messages.TreeNode_Resource_BackupImage;
                    cell.SetSortValue(cell.text);
                    break;
            }

            return cell;
        }
    }
    #endregion
}
