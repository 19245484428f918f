/*
 * Returns the software summary page as JSON: one row per software category whose count is above
 * zero, each linking to that category's folder in the resource tree. Page_Load adds the node path
 * on "show" or starts a collection on "collect", and it always rebuilds the summary table.
 * CreateSummaryInfo turns the manager's map of category keys to counts into SoftwareSummary
 * objects. SummaryTableModel then maps each key, by exact string, to a label, an icon and a tree
 * folder id, so the three switches need the same keys to stay consistent.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using log4net;
using WebConsole.Serialize;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Web.Util;

/// <summary>
/// 说    明：資源ーソフトウェアクライアント領域ー資源一覧画面バックグラウンド処理クラス
/// </summary>
public partial class Resource_Software_Action_SoftwareListAction : TALTANORPage
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(Resource_Software_Action_SoftwareListAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable table = new Hashtable();
        // An unknown or missing action still produces the summary table.
        switch (Request["action"])
        {
            // 第一次画面显示时
            case "show":
                table.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));

                break;
            case "collect":
                // 资源画面刷新
                CollectSoftware(Request["type"]);
                break;
        }

        // Built for every action, so a collect request also returns the counts read after the
        // collection.
        TALTANORTableView summaryinformationtable = this.InitSummaryInformationTable();
        table.Add("summaryinformationtable", summaryinformationtable);

        Response.Write(JsonSerializer.GetInstance().ToJson(table));
    }

    #region 画面初始化

    /// <summary>
    /// 初始化画面概要信息表格。
    /// </summary>
    /// <remarks>
    /// 规约的处理在TableModel类实现。
    /// </remarks>
    private TALTANORTableView InitSummaryInformationTable()
    {
        TALTANORTableView rtn = new TALTANORTableView();


        SummaryTableModel model = new SummaryTableModel(this, 2);
        model.SetObjects(CreateSummaryInfo());
        // Created without a page size, so all summary rows go into one view.
        rtn = TALTANORUtility.CreateTALTANORTableView(model);
        return rtn;
    }

    #endregion
    #region 资源表格类
    /// <summary>
    /// 概要信息表格类
    /// </summary>
    private class SummaryTableModel : TALTANORTableModel
    {
        private TALTANORPage sscpage;
        public SummaryTableModel(TALTANORPage sscpage, int columnCount)
            : base(columnCount)
        { 
        this.sscpage = sscpage;
        }


        /// <summary>
        /// 把传人objext转为这组的tablecell。
        /// </summary>
        /// <remarks>
        /// 规约的处理。
        /// </remarks>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            // Type is the raw summary key, such as "OSImage" or "DPM(Other)". The label switch,
            // GetIcon and GetGroupId all match on these exact strings.
            SoftwareSummary scenario = obj as SoftwareSummary;

            TALTANORTableCell cell = new TALTANORTableCell();

         
            switch (column)
            {
                case 0:
                    cell.type = "container";

                    TALTANORTableCell iconCell = new TALTANORTableCell();
                    iconCell.src = this.GetIcon(scenario.Type);
                    iconCell.isTextOnRight = "true";
                    iconCell.type = "image";

                    TALTANORTableCell taltanorCell = new TALTANORTableCell();
                    taltanorCell.type = "link";

                     string TreeId="";
                     // An unlisted key leaves the link text unset. GetIcon falls back to the
                     // generic category image, and GetGroupId falls back to the empty Guid.
                     switch (scenario.Type)
                     {
                         case "OSImage":
                             taltanorCell.text = (string)sscpage.GetGlobalResourceObject("Messages", "TreeNode_Resource_OsImage");
                             break;
                         case "Template":
                             taltanorCell.text = (string)sscpage.GetGlobalResourceObject("Messages", "Text_Template");
                             break;
                         case "CreateBackup":
                             taltanorCell.text = (string)sscpage.GetGlobalResourceObject("Messages", "TreeNode_Resource_BackupTask");
                             break;
                         case "BackupImage":
                             taltanorCell.text = (string)sscpage.GetGlobalResourceObject("Messages", "TreeNode_Resource_BackupImage");
                             break;
                         case "DPM(Other)":
                             taltanorCell.text = (string)sscpage.GetGlobalResourceObject("Messages", "TreeNode_Resource_AppUpdate");
                             break;
                         case "Script":
                             taltanorCell.text = (string)sscpage.GetGlobalResourceObject("Messages", "Text_Script");
                             break;
                         case "DeployFile":
                             taltanorCell.text = (string)sscpage.GetGlobalResourceObject("Messages", "Text_File");
                             break;
                         case "Other":
                             taltanorCell.text = (string)sscpage.GetGlobalResourceObject("Messages", "TreeNode_Resource_Other");
                             break;
                     }
                    TreeId = GetGroupId(scenario.Type);
                    // The link selects the tree folder through onclick rather than href.
                    taltanorCell.onclick = TALTANORUtility.GetActionSelectedUrl(TreeId);
                    // The sort value goes on the link cell, not on the container as in the list
                    // page's models.
                    taltanorCell.SetSortValue(taltanorCell.text);
                    cell.cells = new TALTANORTableCell[] { iconCell, taltanorCell };

                    break;

                case 1:
                    cell.type = "number";
                    // The count column holds Total as plain digits, not a formatted string.
                    cell.text = scenario.Total.ToString();
                    break;
            }


            return cell;
        }
        /// <summary>
        /// 得到资源类型对应的图片。
        /// </summary>
        /// <remarks>
        /// 规约的处理。
        /// </remarks>
        private string GetIcon(string resourceType)
        {
            // Unlisted keys, including "Other", use the generic category image.
            switch (resourceType)
            {
                case "OSImage":
                    return Resources.Images.Img_OSImage;
                case "Template":
                    return Resources.Images.Img_Category_Template;
                case "DPM(Other)":
                    return Resources.Images.Img_AppUpdate;
                case "CreateBackup":
                    return Resources.Images.Img_BackupTask;
                case "BackupImage":
                    return Resources.Images.Img_BackupImage;
                case "Script":
                    return Resources.Images.Img_Category_Script;
                case "DeployFile":
                    return Resources.Images.Img_Category_File;
                default:
                    return Resources.Images.Img_Category;
            }
        }

        /// <summary>
        /// 得到资源类型对应树节点Id。
        /// </summary>
        /// <remarks>
        /// 规约的处理。
        /// </remarks>
        private string GetGroupId(string resourceType)
        {
            // Walks from the session's perspective manager to the current perspective, then its
            // CENTER view, then that view's WEST tree. Every step uses an as-cast, so a missing
            // session entry or an unexpected view type gives null, and the next member access
            // throws.
            WebConsole.Plugins.IPerspectiveManager perspManager = HttpContext.Current.Session["PerspectiveManager"] as WebConsole.Plugins.IPerspectiveManager;
            WebConsole.Plugins.IPerspective perspective = perspManager.CurrentPerspective;

            WebConsole.Plugins.DefaultView dView = perspective.Views["CENTER"] as WebConsole.Plugins.DefaultView;
            WebConsole.Perspective.Common.TALTANORTreeView treeView =
                dView.Views["WEST"] as WebConsole.Perspective.Common.TALTANORTreeView;

            // The starting node is looked up by a type number passed to TreeNodeIdUtility, and
            // only its direct children are searched.
            TALTANORTreeNode treeNode = treeView.GetTreeNode(
                WebConsole.Perspective.Resource.TreeNodeIdUtility.GetNodeIdByType(5));
            foreach (TALTANORTreeNode node in treeNode.children)
            {
                ZenvoNor.UniversalConnector.TALTANORNode taltanorNode = node.Value as ZenvoNor.UniversalConnector.TALTANORNode;
                // ソフトウェア一覧ツリー（フォルダ）が出てきたら、対応するタイプのフォルダのTreeIdを返す
                if (taltanorNode.ParentId == Guid.Empty)
                {
                    if (taltanorNode.NodeType.Equals(ZenvoNor.NodeType.OSImageGroup) && "OSImage".Equals(resourceType))
                    {
                        // The "N" format writes the Guid as 32 hex digits without hyphens, which
                        // is the form passed to GetActionSelectedUrl.
                        return taltanorNode.Identifier.ToString("N");
                    }
                    else if (taltanorNode.NodeType.Equals(ZenvoNor.NodeType.TemplateGroup) && "Template".Equals(resourceType))
                    {
                        return taltanorNode.Identifier.ToString("N"); ;
                    }
                    else if (taltanorNode.NodeType.Equals(ZenvoNor.NodeType.BackupTaskGroup) && "CreateBackup".Equals(resourceType))
                    {
                        return taltanorNode.Identifier.ToString("N"); ;
                    }
                    else if (taltanorNode.NodeType.Equals(ZenvoNor.NodeType.BackupImageGroup) && "BackupImage".Equals(resourceType))
                    {
                        return taltanorNode.Identifier.ToString("N"); ;
                    }
                    else if (taltanorNode.NodeType.Equals(ZenvoNor.NodeType.AppAndUpdateGroup) && "DPM(Other)".Equals(resourceType))
                    {
                        return taltanorNode.Identifier.ToString("N"); ;
                    }
                    else if (taltanorNode.NodeType.Equals(ZenvoNor.NodeType.ScriptGroup) && "Script".Equals(resourceType))
                    {
                        return taltanorNode.Identifier.ToString("N"); ;
                    }
                    else if (taltanorNode.NodeType.Equals(ZenvoNor.NodeType.DeployFileGroup) && "DeployFile".Equals(resourceType))
                    {
                        return taltanorNode.Identifier.ToString("N"); ;
                    }
                    else if (taltanorNode.NodeType.Equals(ZenvoNor.NodeType.OtherSoftwareGroup) && "Other".Equals(resourceType))
                    {
                        return taltanorNode.Identifier.ToString("N"); ;
                    }
                }
            }
            // When no folder matches, the empty Guid is returned in the same format.
            return Guid.Empty.ToString("N");
        }
    }
    #endregion

    #region 内部方法

    /// <summary>
    /// 如果是采集软件按钮操作，那么在该页面处理相应的逻辑。
    /// </summary>
    private void CollectSoftware(string type)
    {
        IScenarioManager sManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        // Only "DeploymentManager" and "Script" trigger a collection; any other value does
        // nothing.
        switch (type)
        {
            // 采集部署管理器管理的软件。
            case "DeploymentManager":
                sManager.CollectSoftware(ScenarioType.DeploymentManager);
                break;
            case "Script":
                // Script collection covers both the script and local-script flags in one call.
                sManager.CollectSoftware(ScenarioType.Script | ScenarioType.LocalScript);
                break;
        }
    }

    /// <summary>
    /// 得到概要信息列表数据。
    /// </summary>
    private object[] CreateSummaryInfo()
    {
        IScenarioManager sManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        List<SoftwareSummary> list = new List<SoftwareSummary>();
        Dictionary<string, string> dic = sManager.GetSoftwareSummary();
 
        // Rows follow the dictionary's key enumeration order, because this table is not sorted
        // afterwards.
        foreach (string key in dic.Keys)
        {
            string value = dic[key];
            // int.Parse throws FormatException on a non-numeric count, and counts of zero or less
            // are dropped. For example, {"OSImage":"3","Script":"0"} yields one summary, (3,
            // "OSImage").
            if (int.Parse(value) > 0)
            {
                SoftwareSummary rtn = new SoftwareSummary(int.Parse(value), key);
                list.Add(rtn);
            }
        }
        return list.ToArray();
    }
    /// <summary>
    /// Read-only pair of a count and its category key, built by CreateSummaryInfo and read by
    /// SummaryTableModel.
    /// </summary>
    private class SoftwareSummary
    {
        private int TotalFiled;
        private string TypeFiled;
        public SoftwareSummary(int count, string type)
        {
            this.TotalFiled = count;
            this.TypeFiled = type;
        }
        public int Total
        {
            get { return this.TotalFiled; }
        }
        public string Type
        {
            get { return this.TypeFiled; }
        }
    }
    #endregion
}
