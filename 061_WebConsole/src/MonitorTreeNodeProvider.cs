/*
 * Builds the fixed navigation tree for the monitoring view. It creates a root node with six child
 * nodes, each made through NodeMaker for ViewType.MonitoringView with a name key, then given a
 * constant GUID as its id and a localized caption from Messages. The children are attached to the
 * root in a set order. NodeFilter then runs over the finished root, and only after that is the
 * root wrapped in a new TALTANORTree and returned.
 */
using System;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using WebConsole.Perspective.Common;
using WebConsole.Plugins;
using Resources;
using WebConsole.Serialize;

/// <summary>
/// 監視ツリーノードデータプロバイダー
/// </summary>
public class MonitorTreeNodeProvider : TALTANORTreeNodeProvider
{
    /// <summary>
    /// RootNodeの識別子
    /// </summary>
    public static readonly Guid RootNode_Id = new Guid("{DBE73033-0B85-40f9-9B3A-44E9AC732099}");
    /// <summary>
    /// Dashboard用の識別子
    /// </summary>
    public static readonly Guid DashboardNode_Id = new Guid("{317E992C-7039-4bbd-9F21-F37B5FD957F3}");
    /// <summary>
    /// OperatingLog用の識別子
    /// </summary>
    public static readonly Guid OperatingLogNode_Id = new Guid("{97B14D99-453D-4637-9813-2D3DD715C7A6}");
    /// <summary>
    /// Job用の識別子
    /// </summary>
    public static readonly Guid JobNode_Id = new Guid("{37C5CD7C-9149-4998-ACDD-91390C77F12E}");
    /// <summary>
    /// TALTANORManager用の識別子
    /// </summary>
    public static readonly Guid TALTANORManagerNode_Id = new Guid("{4F5C8A9E-D0B1-4cfd-99D7-41E07CD52261}");
    /// <summary>
    /// Event用の識別子
    /// </summary>
    public static readonly Guid EventNode_Id = new Guid("{9F797D58-ADBF-4a91-9DBB-6AAF7BEEB3C5}");
    /// <summary>
    /// 抑止管理用の識別子
    /// </summary>
    public static readonly Guid EventDisableManagerNode_Id = new Guid("{B1E0ABA5-92CB-40ad-A4C0-8D0C73F9BCA3}");

    /// <summary>
    /// ツリーノードを作成
    /// </summary>
    /// <returns></returns>
    public override TALTANORTree CreateTree()
    {
        TALTANORTreeNode root = NodeMaker.CreateTreeNode(ViewType.MonitoringView, "Root");
        // ToString("N") renders the GUID as 32 hex digits with no hyphens or braces, so every node
        // id in this tree has the same bare form.
        root.id = RootNode_Id.ToString("N");
        root.text = Messages.TreeNode_Monitor_Root;

        //Dashboard
        TALTANORTreeNode dashboardNode = NodeMaker.CreateTreeNode(ViewType.MonitoringView, "Dashboard");
        // The name passed to NodeMaker and the displayed text are set separately; the id comes
        // from a static readonly field, so it is the same on every call to CreateTree.
        dashboardNode.id = DashboardNode_Id.ToString("N");
        dashboardNode.text = Messages.TreeNode_Monitor_Dashboard;
        root.Add(dashboardNode);

        //操作ログ
        TALTANORTreeNode eventLogNode = NodeMaker.CreateTreeNode(ViewType.MonitoringView, "OperatingLog");
        eventLogNode.id = OperatingLogNode_Id.ToString("N");
        eventLogNode.text = Messages.TreeNode_Monitor_OperatingLog;
        // The local is named eventLogNode but holds the operating log node carrying
        // OperatingLogNode_Id, not the event node built below.
        root.Add(eventLogNode);

        //ジョブ履歴
        TALTANORTreeNode jobNode = NodeMaker.CreateTreeNode(ViewType.MonitoringView, "JobHistory");
        jobNode.id = JobNode_Id.ToString("N");
        jobNode.text = Messages.TreeNode_Monitor_JobHistory;
        root.Add(jobNode);

        //イベント
        TALTANORTreeNode eventNode = NodeMaker.CreateTreeNode(ViewType.MonitoringView, "Event");
        eventNode.id = EventNode_Id.ToString("N");
        eventNode.text = Messages.TreeNode_Monitor_Event;
        root.Add(eventNode);

        //抑止
        TALTANORTreeNode eventDisableManagerNode = NodeMaker.CreateTreeNode(ViewType.MonitoringView, "DisableEventManager");
        eventDisableManagerNode.id = EventDisableManagerNode_Id.ToString("N");
        eventDisableManagerNode.text = Messages.TreeNode_Monitor_EventDisableManager;
        root.Add(eventDisableManagerNode);

        //TALTANORManager
        TALTANORTreeNode taltanorManagerNode = NodeMaker.CreateTreeNode(ViewType.MonitoringView, "TALTANORManager");
        taltanorManagerNode.id = TALTANORManagerNode_Id.ToString("N");
        taltanorManagerNode.text = Messages.TreeNode_Monitor_TALTANORManager;
        // The manager node is attached last, after the disable manager node, so it ends up as the
        // final child added to root.
        root.Add(taltanorManagerNode);

        // フィルタを適用
        NodeFilter(root);

        // The tree object is only created after NodeFilter has run, so the returned tree holds
        // root exactly as the filter left it.
        TALTANORTree tree = new TALTANORTree();
        tree.rootnode = root;

        return tree;
    }
}
