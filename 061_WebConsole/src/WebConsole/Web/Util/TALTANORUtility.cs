/*
 * Static helpers shared by the web console pages. They parse ids, build javascript: links and
 * breadcrumb menus from the left tree, map enum and status values to localized text and table
 * cells, format sizes, rates and durations, and wrap exceptions for the client. Most methods reach
 * per-user state through HttpContext.Current: the session's perspective manager leads through the
 * current perspective's CENTER view to a WEST tree view and an EAST detail view, and the detail
 * view acts as a key-value store for table views, page snapshots and machine caches. Table sort,
 * page and row settings live in Session["position"], which UpdateTablePositionInSession resets
 * when the selected node changes. Managers come from a Spring context in application state, paging
 * and keyboard lists come from CustomConfigManager with built-in defaults, and error codes are
 * derived from the current request's path and action parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.ServiceModel;
using System.Text;
using log4net;
using WebConsole.Serialize;
using WebConsole.Plugins;
using Resources;
using DiskVolume = ZenvoNor.Model.DiskVolume;
using DiskArray = ZenvoNor.Model.DiskArray;
using License = ZenvoNor.Model.License;
using WebConsole.Perspective.Common;
using ZenvoNor.UniversalConnector;
using ZenvoNor.DataAccess;
using WebConsole.Business;
using System.Web.UI;
using ZenvoNor;
using ZenvoNor.Model;
using System.Reflection;
using Machine = ZenvoNor.Model.Machine;
using StoragePool = ZenvoNor.Model.StoragePool;

namespace WebConsole.Web.Util
{
	/// <summary>
    /// 共通的工具类
    /// </summary>
    public class TALTANORUtility
    {
        /// <summary>
        /// Logger named with the class's short type name; both exception converters and
        /// ConvertEnumTypeToString write errors through it.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(typeof(TALTANORUtility).Name);

        /// <summary>
        /// Comma-separated fallback list for the keyboard-layout combo box, used when the config
        /// entry is absent or splitting it yields null; split on commas it gives two entries. The
        /// field is public, static and writable, so a change anywhere affects every later call.
        /// </summary>
        public static string DefaultKeyBoardLayoutIds = "ja-JP_106/109,en-US";

	   /// <summary>
       /// get guid from string
       /// </summary>
       /// <param name="arg"></param>
       /// <returns></returns>
       public static Guid StringToGuid(string arg)
       {
           // Any failure of the Guid constructor, including a null argument, malformed text or a
           // wrong length, is swallowed and gives Guid.Empty, so callers cannot tell a bad string
           // from one that parses to Guid.Empty. The constructor accepts the usual digits-only,
           // hyphenated, braced and parenthesised forms, so the N-format ids this class writes
           // read back unchanged.
           Guid guid = Guid.Empty;
           try
           {
               guid = new Guid(arg);
           }
           catch (Exception)
           {
               guid = Guid.Empty;
           }
           return guid;
       }

       /// <summary>
       /// Obtain the maximum value of LgroupNIC undefined from the configuration. When you cannot obtain, return the default value of 7.
       /// </summary>
       /// <returns></returns>
       public static int GetNICMaxValue()
       {
           // Both NIC bounds are read from the Common section on every call rather than cached
           // here; GetNICMinValue follows the same pattern with the NIC.Min key.
           int NICMaxValue = CustomConfigManager.Instance.GetIntValue("Common", "NIC.Max", 7);
           return NICMaxValue;
       }

       /// <summary>
       /// Obtain the minimum value of LgroupNIC undefined from the configuration. When you cannot obtain, return the default value of 1.
       /// </summary>
       /// <returns></returns>
       public static int GetNICMinValue()
       {
           int NICMinValue = CustomConfigManager.Instance.GetIntValue("Common", "NIC.Min", 1);
           return NICMinValue;
       }

       /// <summary>
       /// get Guid[] from string[]
       /// </summary>
       /// <param name="args"></param>
       /// <returns></returns>
       public static Guid[] StringArrayToGuidArray(string[] args)
       {
           List<Guid> lguid = new List<Guid>();
           // Entries that fail to parse are dropped without logging, so the result can be shorter
           // than the input and its positions need not line up with it; for {"xyz", one valid id}
           // the result holds a single Guid. A null array throws at args.Length.
           for (int i = 0; i < args.Length; i++)
           {
               try
               {
                   lguid.Add(new Guid(args[i]));
               }
               catch (Exception)
               {
               }
           }
           return lguid.ToArray();
       }

       /// <summary>
       /// get Guid[] from string
       /// </summary>
       /// <param name="str"></param>
       /// <returns></returns>
       public static Guid[] StringToGuidArray(string str)
       {
           // Null or empty input yields an empty array rather than null, so callers can loop over
           // the result directly. Otherwise the string is split on commas and each part parsed by
           // StringArrayToGuidArray, which drops bad parts; "id1,,id2" keeps two ids because the
           // empty middle part fails to parse.
           Guid[] targetIds = new Guid[0];
           if (!string.IsNullOrEmpty(str))
           {
               string[] strtargetIds = StringSplit(str);
               targetIds = StringArrayToGuidArray(strtargetIds);
           }
           return targetIds;
       }

       /// <summary>
       /// 文字列を Guid の Dictionary に変換
       /// </summary>
       /// <param name="str"></param>
       /// <returns></returns>
       public static Dictionary<Guid, Guid> StringToDimensionalGuidArray(string str)
       {
           // The comma list is read as key,value pairs: entries 0 and 1 form the first pair, 2 and
           // 3 the next, so "a,b,c,d" maps a to b and c to d. The list must hold an even number of
           // entries, because the loop reads i + 1 for each even i. Parts that fail to parse
           // become Guid.Empty through StringToGuid, and Dictionary.Add throws on a repeated key,
           // so two unparseable keys in one string collide.
           Dictionary<Guid, Guid> dic = new Dictionary<Guid, Guid>();
           if (!string.IsNullOrEmpty(str))
           {
               string[] targetIds = StringSplit(str);
               for (int i = 0; i < targetIds.Length; i += 2)
               {
                   dic.Add(TALTANORUtility.StringToGuid(targetIds[i]), TALTANORUtility.StringToGuid(targetIds[i + 1]));
               }
           }
           return dic;
       }
	   
	   /// <summary>
       /// アクションのURLを取得
       /// </summary>
       /// <param name="id"></param>
       /// <returns></returns>
       public static string GetActionUrlByGuid(Guid id)
       {
           // Builds a javascript: URI that the browser runs when the link is followed. The id is
           // written in N format (32 hex digits, no hyphens or braces), which StringToGuid parses
           // back; GetActionUrl below emits the same call for an id that is already a string.
           return string.Format(@"javascript:openDetailView('{0}');", id.ToString("N"));
       }

       /// <summary>
       /// アクションのURLを取得(チェックありの値)
       /// </summary>
       /// <param name="id"></param>
       /// <returns></returns>
       public static string GetActionSelectedUrlByGuid(Guid id)
       {
           // Same openDetailView call as GetActionUrlByGuid, but with an empty second argument and
           // 'true' as the third, which every selected-row variant passes to the client script.
           return string.Format(@"javascript:openDetailView('{0}', '', 'true');", id.ToString("N"));
       }

       /// <summary>
       /// アクションのURLを取得(チェックありの値)
       /// </summary>
       /// <param name="id"></param>
       /// <returns></returns>
       public static string GetActionSelectedUrl(string id)
       {
           // String-id twin of GetActionSelectedUrlByGuid; the id is inserted as given, so it must
           // already be in the form the client script expects.
           return string.Format(@"javascript:openDetailView('{0}', '', 'true');", id);
       }

       /// <summary>
       /// Guid->String
       /// </summary>
       /// <param name="id"></param>
       /// <returns></returns>
       public static string GuidToString(Guid id)
       {
           // N format gives 32 lowercase hex digits with no hyphens; tree node ids, session keys
           // and action URLs in this class all use it, so ids from this method compare equal to
           // them as strings.
           return id.ToString("N");
       }

       /// <summary>
       /// アクションのURLを取得
       /// </summary>
       /// <param name="id"></param>
       /// <returns></returns>
       public static string GetActionUrl(string id)
       {
           return string.Format(@"javascript:openDetailView('{0}');", id);
       }

       /// <summary>
       /// ビュー移動アクションのURLを取得
       /// </summary>
       /// <param name="PerspectiveName">观点名称</param>
       /// <param name="treeNodeId">树ID</param>
       /// <param name="objId">表格选中节点ID</param>
       /// <returns></returns>
       public static string GetChangePerspectiveActionUrlByGuid(string PerspectiveName, Guid treeNodeId, Guid objId)
       {
           // Emits a call to changePerspectiveAndOpenDetailView with the perspective name and both
           // ids in N format. This form passes no fourth argument, and the four-argument overload
           // reuses it when isRefreshTree is true.
           return string.Format(@"javascript:changePerspectiveAndOpenDetailView('{0}','{1}','{2}');",
               PerspectiveName, treeNodeId.ToString("N"), objId.ToString("N"));
       }

       /// <summary>
       /// ビュー移動アクションのURLを取得
       /// </summary>
       /// <param name="PerspectiveName">观点名称</param>
       /// <param name="treeNodeId">树ID</param>
       /// <param name="objId">表格选中节点ID</param>
       /// <param name="isRefreshTree">树刷新标识</param>
       /// <returns></returns>
       public static string GetChangePerspectiveActionUrlByGuid(string PerspectiveName, Guid treeNodeId, Guid objId, bool isRefreshTree)
       {
           // True reuses the three-argument script; false appends a literal false as a fourth
           // script argument, so the two outputs differ only in that trailing argument.
           if (isRefreshTree)
           {
               return GetChangePerspectiveActionUrlByGuid(PerspectiveName, treeNodeId, objId);
           }
           else
           {
               // 存在详细画面，则直接跳转到详画面。
               return string.Format(@"javascript:changePerspectiveAndOpenDetailView('{0}','{1}','{2}',false);",
                   PerspectiveName, treeNodeId.ToString("N"), objId.ToString("N"));
           }
       }

       /// <summary>
       /// convert exception to sscexception
       /// </summary>
       /// <param name="exception"></param>
       /// <returns></returns>
       public static Exception ConvertToTALTANORException(Exception exception)
       {
           // Logs and returns the same exception object unchanged; only a null argument is
           // rejected, with an ArgumentNullException that names no parameter.
           if (exception == null)
           {
               throw new ArgumentNullException();
           }

           // 写日志
           logger.Error(exception.Message, exception);

           return exception;
       }

       /// <summary>
       /// convert exception to sscexception
       /// </summary>
       /// <param name="exception"></param>
       /// <returns></returns>
       public static TALTANORException ConvertToClientException(Exception exception)
       {
           // Null is rejected before logging, so the logger always receives a real exception.
           if (exception == null)
           {
               throw new ArgumentNullException();
           }

           // 写日志
           logger.Error(exception.Message, exception);

           // Every non-null exception is logged before classification, including a
           // ThreadAbortException. That one is rethrown instead of converted, so aborts such as
           // the one Response.End raises in ExportCSVFile keep unwinding the request.
           if (exception is System.Threading.ThreadAbortException)
           {
               throw exception;
           }
           // Every exception other than a thread abort is handed to
           // WcfClientFactory.DropFailedClient before the type tests below.
           WcfClientFactory.DropFailedClient(exception);

           // 判断是哪种错误信息
           if (exception is TALTANORException)
           {
               // The chain is tested top to bottom and the first match wins, so order matters: the
               // FaultException<ArgumentException> and FaultException<ExecuteException> cases sit
               // above plain FaultException, FaultException sits above CommunicationException,
               // from which it derives in WCF, and HttpRequestValidationException, a subclass of
               // HttpException, is tested before it. An incoming TALTANORException is returned as
               // the same object with its ErrorCode overwritten from the current request.
               TALTANORException e = exception as TALTANORException;
               e.ErrorCode = GetErrorCode();
               return e;
           }
           else if (exception is System.TimeoutException)
           {
               // A timeout produces a new TALTANORException with no message or inner exception,
               // carrying only the request's error code.
               TALTANORException e = new TALTANORException();
               e.ErrorCode = GetErrorCode();
               return e;
           }
           else if (exception is FaultException<ArgumentException>)
           {
               // All three fault branches build the result from the fault itself through the
               // TALTANORException(FaultException) constructor; they differ only in which test
               // matched.
               return new TALTANORException(exception as FaultException) { ErrorCode = GetErrorCode() };
           }
           else if (exception is FaultException<ExecuteException>)
           {
               return new TALTANORException(exception as FaultException) { ErrorCode = GetErrorCode() };
           }
           else if (exception is FaultException)
           {
               return new TALTANORException(exception as FaultException) { ErrorCode = GetErrorCode() };
           }
           else if (exception is CommunicationException)
           {
               // Any other WCF communication failure shows the fixed disconnect message instead of
               // its own text, wrapped one level deep inside a second TALTANORException.
               return new TALTANORException(new TALTANORException(Messages.Msg_Error_PVMDisconnect)) { ErrorCode = GetErrorCode() };
           }
           else if (exception is HttpRequestValidationException)
           {
               return new TALTANORException(new TALTANORException(exception.Message)) { ErrorCode = GetErrorCode() };
           }
           else if (exception is HttpException)
           {
               return new TALTANORException(new TALTANORException(exception.Message)) { ErrorCode = GetErrorCode() };
           }
           else if (exception is TALTANORWebException)
           {
               // SSC捕获的异常直接转为SSCException。
               TALTANORException ex = new TALTANORException(exception.Message);
               // Unlike every other branch, this one copies only the message and sets no
               // ErrorCode, so the result does not depend on the current request's page or action.
               return ex;
           }
           else if (exception is NullReferenceException)
           {
               // A NullReferenceException shows the no-information message; anything not matched
               // above falls to the generic action-failure message in the final branch.
               return new TALTANORException(new TALTANORException(Messages.Msg_Error_NoInfo)) { ErrorCode = GetErrorCode() };
           }
           else
           {
               return new TALTANORException(new TALTANORException(Messages.Msg_Action_Failure)) { ErrorCode = GetErrorCode() };
           }
       }

       /// <summary>
       /// エラーコードを取得
       /// </summary>
       /// <returns></returns>
       public static string GetErrorCode()
       {
           // Builds the key looked up in the Actions resources. Example: a request to
           // ~/Resource/MachineAction.aspx with action=delete gives page name Resource_Machine and
           // code Resource_Machine_Action_delete. A periodic refresh (action=regularlyupdate)
           // gives Common_Action_regularlyupdate whatever the page, and the Common_Detail page
           // gives Common_Detail_Action without an action suffix. A missing action parameter
           // formats as empty, as in Resource_Machine_Action_.
           string tempactionCode = GetCurrentActionCode();

           // 判断错误是不是节点刷新引起的
           if ("regularlyupdate".Equals(tempactionCode))
           {
               return string.Format("Common_Action_{0}", GetCurrentActionCode());
           }

           string pageName = GetCurrentPageName();

           if ("Common_Detail".Equals(pageName))
           {
               return string.Format("{0}_Action", pageName);
           }

           return string.Format("{0}_Action_{1}", pageName, tempactionCode);
       }

       /// <summary>
       /// action成功消息
       /// </summary>
       /// <returns></returns>
       public static string GetActionMessage()
       {
           // The error code doubles as a resource key: the action's display name is fetched from
           // the Actions global resources under that key and placed into the Text_SuccessMessage
           // format, so it needs the same request context as GetErrorCode.
           string errorCode = GetErrorCode();
           return string.Format(Messages.Text_SuccessMessage, (string)HttpContext.GetGlobalResourceObject("Actions", errorCode));
       }

       /// <summary>
       /// 根据访问地址，获取当前页面信息
       /// </summary>
       /// <returns></returns>
       public static string GetCurrentPageName()
       {
           // The path is made application-relative, so it starts with ~/ and its second segment is
           // the top folder. Example: ~/Resource/MachineAction.aspx splits into ~, Resource and
           // MachineAction.aspx, giving Resource_Machine once the Action.aspx suffix is removed. A
           // file directly under the root makes both parts the file name, so ~/HomeAction.aspx
           // gives HomeAction.aspx_Home.
           string path = VirtualPathUtility.ToAppRelative(HttpContext.Current.Request.CurrentExecutionFilePath);
           string[] strArr = path.Split('/');
           string sectionName = strArr[1];
           string fileName = strArr[strArr.Length - 1];
           return string.Format("{0}_{1}", sectionName, fileName.Replace("Action.aspx", ""));
       }

       /// <summary>
       /// 获得当前action类型
       /// </summary>
       /// <returns></returns>
       public static string GetCurrentActionCode()
       {
           HttpRequest request = HttpContext.Current.Request;
           // The HttpRequest indexer searches the query string, form, cookies and server variables
           // in turn, so the action may come from any of them; it returns null when absent.
           return request["action"];
       }

       /// <summary>
       /// 通过类型获取Manager
       /// </summary>
       /// <param name="type"></param>
       /// <returns></returns>
       public static AbstractManager GetManagerByType(string type)
       {
           // The Spring application context is kept in application state under AppContext; the
           // given name is looked up there and cast with as, so an object that is not an
           // AbstractManager yields null. Callers pass interface names such as IMachineManager,
           // which must match object names defined in that context.
           HttpApplicationState app = HttpContext.Current.Application;
           Spring.Context.IApplicationContext applicationContext = app["AppContext"] as Spring.Context.IApplicationContext;
           return applicationContext.GetObject(type) as AbstractManager;
       }

       /// <summary>
       /// 资源情報を更新(MachineManager)
       /// </summary>
       /// <param name="targetObjectId"></param>
       /// <returns></returns>
       public static string CollectResource(string targetObjectId)
       {
           // Resolves the tree node to its model identifier and asks the machine manager to
           // collect resources for that single item; the manager's string result is returned as
           // is.
           IMachineManager machineManager = GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
           TreeNodeItem treeNodeItem = GetTreeNodeItemByNodeId(targetObjectId);
           return machineManager.CollectResource(new TreeNodeItem[] { treeNodeItem });
       }

       /// <summary>
       /// 資源情報を更新(MachineManager)
       /// </summary>
       /// <param name="targetObjectId"></param>
       /// <param name="collectTargetRequest"></param>
       /// <param name="priority"></param>
       /// <returns></returns>
       public static string CollectGroup(string targetObjectId, CollectTargetMap collectTargetRequest, CollectPriority priority)
       {
           // Same node resolution as CollectResource, but the request map and priority are passed
           // through to CollectGroup for the single node.
           IMachineManager machineManager = GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
           TreeNodeItem treeNodeItem = GetTreeNodeItemByNodeId(targetObjectId);
           return machineManager.CollectGroup(new TreeNodeItem[] { treeNodeItem }, collectTargetRequest, priority);
       }

       /// <summary>
       /// get TreeNodeItem by nodeid
       /// </summary>
       /// <param name="targetObjectId"></param>
       /// <returns></returns>
       public static TreeNodeItem GetTreeNodeItemByNodeId(string targetObjectId)
       {
           // Walks the session perspective manager, current perspective, CENTER view, WEST tree
           // view and its TreeModel entry to find the node; the node's Value must be a
           // TALTANORNode, and only its Identifier is carried into the new TreeNodeItem. Each step
           // is cast with as, so a missing piece surfaces as a NullReferenceException on the next
           // use.
           IPerspectiveManager perspectiveManager = System.Web.HttpContext.Current.Session["PerspectiveManager"] as IPerspectiveManager;
           IPerspective perspective = perspectiveManager.CurrentPerspective;
           DefaultView view = perspective.Views["CENTER"] as DefaultView;
           TALTANORTreeView taltanorTree = view.Views["WEST"] as TALTANORTreeView;

           TALTANORTree tree = taltanorTree["TreeModel"] as TALTANORTree;
           TALTANORTreeNode node = tree.GetTreeNodeById(targetObjectId);
           TALTANORNode sNode = node.Value as TALTANORNode;
           return new TreeNodeItem() { Guid = sNode.Identifier };
       }

       /// <summary>
       /// get tree nodepath
       /// </summary>
       /// <param name="targetObjectId"></param>
       /// <returns></returns>
       public static TALTANORMenu GetNodepath(string targetObjectId)
       {
           // Turns the tree path to the target into a breadcrumb menu whose id and name are
           // nodepath, one item per node in the order GetTreeNodePath returns them, each showing
           // the node text with its id as the action. A null path gives null rather than an empty
           // menu, so callers must check for it.
           IPerspectiveManager perspectiveManager = HttpContext.Current.Session["PerspectiveManager"] as IPerspectiveManager;
           IPerspective perspective = perspectiveManager.CurrentPerspective;
           DefaultView view = perspective.Views["CENTER"] as DefaultView;
           TALTANORTreeView taltanorTree = view.Views["WEST"] as TALTANORTreeView;

           TALTANORTreeNode[] nodes = taltanorTree.GetTreeNodePath(targetObjectId);
           if (nodes != null)
           {
               TALTANORMenu menu = new TALTANORMenu();
               menu.id = "nodepath";
               menu.name = "nodepath";
               foreach (TALTANORTreeNode node in nodes)
               {
                   TALTANORMenuItem menuItem = new TALTANORMenuItem();
                   menuItem.name = node.text;
                   menuItem.action = node.id;
                   menu.Add(menuItem);
               }
               return menu;
           }
           return null;
       }

       /// <summary>
       /// get parent id from tree
       /// </summary>
       /// <param name="targetObjectId"></param>
       /// <returns></returns>
       public static String GetParentIdFromTree(Guid targetObjectId)
       {
           // Converts the id to the N-format string the tree uses before delegating.
           return GetParentIdFromTree(TALTANORUtility.GuidToString(targetObjectId));
       }

       /// <summary>
       /// get parent id from tree
       /// </summary>
       /// <param name="targetObjectId"></param>
       /// <returns></returns>
       public static String GetParentIdFromTree(String targetObjectId)
       {
           // The tree model comes from the current perspective's WEST view through
           // GetDefaultTreeView. The id must name a node that has a parent; for a null or empty
           // id, or one not in the tree, node stays null and reading Parent throws.
           TALTANORTreeNode node = null;
           DefaultTreeView view = GetDefaultTreeView();
           TALTANORTree taltanorTree = (TALTANORTree)view["TreeModel"];
           if (!string.IsNullOrEmpty(targetObjectId))
           {
               node = taltanorTree.GetTreeNodeById(targetObjectId);
           }
           return node.Parent.id;
       }

       /// <summary>
       /// get nodepath
       /// </summary>
       /// <param name="parentObjectId"></param>
       /// <param name="targetObjectName"></param>
       /// <param name="targetAction"></param>
       /// <returns></returns>
       public static TALTANORMenu GetNodepath(string parentObjectId, string targetObjectName, string targetAction)
       {
           IPerspectiveManager perspectiveManager = HttpContext.Current.Session["PerspectiveManager"] as IPerspectiveManager;
           IPerspective perspective = perspectiveManager.CurrentPerspective;
           DefaultView view = perspective.Views["CENTER"] as DefaultView;
           TALTANORTreeView taltanorTree = view.Views["WEST"] as TALTANORTreeView;

           // Same breadcrumb as the one-argument GetNodepath, built from the parent's path, with
           // one more item for the target appended last, so the target need not be a tree node
           // itself. Null is returned when the parent has no path.
           TALTANORTreeNode[] nodes = taltanorTree.GetTreeNodePath(parentObjectId);
           if (nodes != null)
           {
               TALTANORMenu menu = new TALTANORMenu();
               menu.id = "nodepath";
               menu.name = "nodepath";
               foreach (TALTANORTreeNode node in nodes)
               {
                   TALTANORMenuItem menuItem = new TALTANORMenuItem();
                   menuItem.name = node.text;
                   menuItem.action = node.id;
                   menu.Add(menuItem);
               }

               TALTANORMenuItem itemParent = new TALTANORMenuItem();
               itemParent.name = targetObjectName;
               itemParent.action = targetAction;
               menu.Add(itemParent);

               return menu;
           }
           return null;
       }

       /// <summary>
       /// get nodepath
       /// </summary>
       /// <param name="parentObjectId"></param>
       /// <param name="descendants">expand folder</param>
       /// <returns></returns>
       public static TALTANORMenu GetNodepath(string parentObjectId, List<List<string>> descendants)
       {
           IPerspectiveManager perspectiveManager = HttpContext.Current.Session["PerspectiveManager"] as IPerspectiveManager;
           IPerspective perspective = perspectiveManager.CurrentPerspective;
           DefaultView view = perspective.Views["CENTER"] as DefaultView;
           TALTANORTreeView taltanorTree = view.Views["WEST"] as TALTANORTreeView;

           TALTANORTreeNode[] nodes = taltanorTree.GetTreeNodePath(parentObjectId);
           if (nodes != null)
           {
               TALTANORMenu menu = new TALTANORMenu();
               menu.id = "nodepath";
               menu.name = "nodepath";
               foreach (TALTANORTreeNode node in nodes)
               {
                   TALTANORMenuItem menuItem = new TALTANORMenuItem();
                   menuItem.name = node.text;
                   menuItem.action = node.id;
                   menu.Add(menuItem);
               }

               // After the parent path, each descendants entry holding exactly two strings adds an
               // item with the first as text and the second as action; null entries and lists of
               // any other length are skipped. Example: [["Disk1", "d1"], null, ["x"]] adds only
               // Disk1.
               foreach (object obj in descendants)
               {
                   if (obj != null)
                   {
                       List<string> descendant = obj as List<string>;
                       if (2 == descendant.Count)
                       {
                           TALTANORMenuItem itemTarget = new TALTANORMenuItem();
                           itemTarget.name = descendant[0];
                           itemTarget.action = descendant[1];
                           menu.Add(itemTarget);
                       }
                   }
               }

               return menu;
           }
           return null;
       }

       /// <summary>
       /// get relative node path with smartgroup
       /// </summary>
       /// <param name="groupObjectId"></param>
       /// <param name="modelObjectName"></param>
       /// <param name="modelAction"></param>
       /// <param name="targetObjectName"></param>
       /// <param name="targetObjectAction"></param>
       /// <returns></returns>
       public static TALTANORMenu GetNodepath(string groupObjectId, string modelObjectName, string modelAction, string targetObjectName, string targetObjectAction)
       {
           // Builds the three-argument breadcrumb (group path plus the model item) and then
           // appends the target, so the menu reads group path, model, target. When the group has
           // no path the result is null and nothing is appended.
           TALTANORMenu menu = GetNodepath(groupObjectId, modelObjectName, modelAction);
           if (menu == null)
               return null;

           TALTANORMenuItem machineItem = new TALTANORMenuItem();
           machineItem.name = targetObjectName;
           machineItem.action = targetObjectAction;
           menu.Add(machineItem);
           return menu;
       }

       /// <summary>
       /// get nodepath by specified persepective name
       /// </summary>
       /// <param name="PerspectiveName"></param>
       /// <param name="parentObjectId"></param>
       /// <param name="targetObjectName"></param>
       /// <param name="targetAction"></param>
       /// <returns></returns>
       public static TALTANORMenu GetNodepath(String PerspectiveName, string parentObjectId, string targetObjectName, string targetAction)
       {
           // Same as the three-argument parent breadcrumb, except that the path comes from the
           // named perspective through GetTreeFullPatchTreeNodes, which first initializes that
           // perspective's tree if needed, instead of from the current perspective.
           TALTANORTreeNode[] nodes = GetTreeFullPatchTreeNodes(PerspectiveName, parentObjectId);
           if (nodes != null)
           {
               TALTANORMenu menu = new TALTANORMenu();
               menu.id = "nodepath";
               menu.name = "nodepath";
               foreach (TALTANORTreeNode node in nodes)
               {
                   TALTANORMenuItem menuItem = new TALTANORMenuItem();
                   menuItem.name = node.text;
                   menuItem.action = node.id;
                   menu.Add(menuItem);
               }

               TALTANORMenuItem itemParent = new TALTANORMenuItem();
               itemParent.name = targetObjectName;
               itemParent.action = targetAction;
               menu.Add(itemParent);

               return menu;
           }
           return null;
       }

       /// <summary>
       /// get tree node path with specified perspective
       /// </summary>
       /// <param name="perspectiveName"></param>
       /// <param name="targetObjectId"></param>
       /// <returns></returns>
       public static string GetTreeFullPatchString(String perspectiveName, string targetObjectId)
       {
           // Joins node texts with a slash before each one: nodes Root and Group1 give
           // /Root/Group1. A null or empty path gives the empty string.
           TALTANORTreeNode[] nodes = GetTreeFullPatchTreeNodes(perspectiveName, targetObjectId);
           string path = "";
           if (nodes != null)
           {
               foreach (TALTANORTreeNode node in nodes)
               {
                   path = string.Format("{0}/{1}", path, node.text);
               }
           }
           return path;
       }

       /// <summary>
       /// get tree full patch tree nodes
       /// </summary>
       /// <param name="perspectiveName"></param>
       /// <param name="targetObjectId"></param>
       /// <returns></returns>
       public static TALTANORTreeNode[] GetTreeFullPatchTreeNodes(String perspectiveName, string targetObjectId)
       {
           IPerspectiveManager perspectiveManager = HttpContext.Current.Session["PerspectiveManager"] as IPerspectiveManager;

           TALTANORTreeNode[] nodes = new TALTANORTreeNode[] { };
           // Uses the named perspective instead of the current one, so its tree may not have been
           // built in this session; a tree whose status is NotInitialized or Destroy is
           // initialized first so that GetTreeNodePath has nodes to search. The empty array set
           // above is always replaced by GetTreeNodePath's result, which may be null.
           IPerspective perspective = perspectiveManager.GetPerspective(perspectiveName);
           DefaultView view = perspective.Views["CENTER"] as DefaultView;
           TALTANORTreeView taltanorTree = view.Views["WEST"] as TALTANORTreeView;
           if (taltanorTree.Status == PerspectiveStatus.NotInitialized || taltanorTree.Status == PerspectiveStatus.Destroy)
           {
               taltanorTree.Init();
           }
           nodes = taltanorTree.GetTreeNodePath(targetObjectId);

           return nodes;
       }

       /// <summary>
       /// 创建SSCTableView对象
       /// </summary>
       /// <param name="model"></param>
       /// <param name="maxRow"></param>
       /// <returns></returns>
       public static TALTANORTableView CreateTALTANORTableView(TALTANORTableModel model, int maxRow)
       {
           TALTANORTableView tableView = new TALTANORTableView();
           int count = 0;
           // A maxRow of 0 means the configured default page size (Common/Paging.size.Default, 20
           // when unset). The page count is a ceiling division: 45 rows at 20 per page give 45 /
           // 20 + 1 = 3 pages, 40 rows give exactly 2, and a null or empty model still gets one
           // page. The view always starts on page 1.
           int maxRowDef = maxRow == 0 ? GetMaxRows() : maxRow;

           if (model != null)
           {
               count = model.GetRowCount();
           }

           if (count != 0)
           {
               if (count % maxRowDef != 0)
                   tableView.totalPages = count / maxRowDef + 1;
               else
                   tableView.totalPages = count / maxRowDef;
           }
           else
           {
               tableView.totalPages = 1;
           }

           tableView.currentPage = 1;
           tableView.maxRows = maxRowDef;
           tableView.tableModel = model;
           return tableView;
       }

       /// <summary>
       /// 创建SSCTableView对象
       /// </summary>
       /// <param name="model"></param>
       /// <returns></returns>
       public static TALTANORTableView CreateTALTANORTableView(TALTANORTableModel model)
       {
           // Unpaged view: one page with maxRows 0, skipping the row count and config lookup of
           // the two-argument overload.
           return new TALTANORTableView()
           {
               totalPages = 1,
               currentPage = 1,
               maxRows = 0,
               tableModel = model
           };
       }

       /// <summary>
       /// 获得详细画面视图
       /// </summary>
       /// <returns></returns>
       public static DefaultView GetDefaultDetailView()
       {
           // The detail view is the EAST child of the current perspective's CENTER view; the
           // detail-table, page-snapshot, session-data and machine-cache helpers below all store
           // their entries in it, so that data belongs to whichever perspective is current.
           IPerspectiveManager perspectiveManager = System.Web.HttpContext.Current.Session["perspectiveManager"] as IPerspectiveManager;
           IPerspective perspective = perspectiveManager.CurrentPerspective;
           IView cView = perspective.Views["CENTER"];
           DefaultView view = cView.Views["EAST"] as DefaultView;
           return view;
       }

       /// <summary>
       /// 左树视图
       /// </summary>
       /// <returns></returns>
       public static DefaultTreeView GetDefaultTreeView()
       {
           // Counterpart of GetDefaultDetailView for the WEST child, the left tree; its TreeModel
           // entry holds the TALTANORTree that node lookups search.
           IPerspectiveManager perspectiveManager = System.Web.HttpContext.Current.Session["perspectiveManager"] as IPerspectiveManager;
           IPerspective perspective = perspectiveManager.CurrentPerspective;
           IView cView = perspective.Views["CENTER"];
           DefaultTreeView treeView = cView.Views["WEST"] as DefaultTreeView;
           return treeView;
       }

       /// <summary>
       /// 加载详細画面初始化
       /// </summary>
       public static void InitDetailView()
       {
           DefaultView view = GetDefaultDetailView();
           // Calls Init on the detail view; ClearDetailViewData below calls Destroy on the same
           // view.
           view.Init();
       }

       /// <summary>
       /// デファルトビューにSSCTableViewを格納する
       /// </summary>
       /// <param name="tableView"></param>
       /// <param name="tableViewId"></param>
       public static void SaveDetailTableView(TALTANORTableView tableView, string tableViewId)
       {
           DefaultView view = GetDefaultDetailView();
           // Stores the table view under its own id in the detail view, replacing any earlier
           // entry; GetDetailTableView reads it back under the same id.
           view[tableViewId] = tableView;
       }
	   
	   /// <summary>
       /// デファルトビューにSSCTableViewを格納する
       /// </summary>
       /// <param name="tableView"></param>
       /// <param name="tableViewId"></param>
       /// <param name="saveCurrentPageRows"></param>
       public static void SaveDetailTableView(TALTANORTableView tableView, string tableViewId, bool saveCurrentPageRows)
       {
           // The table view is always saved; the page snapshot is refreshed only when
           // saveCurrentPageRows is true, and any earlier snapshot stays in place otherwise.
           TALTANORUtility.SaveDetailTableView(tableView, tableViewId);
           if (saveCurrentPageRows)
           {
               TALTANORUtility.SaveCurrentPageRows(tableView, tableViewId);
           }
       }

       /// <summary>
       /// デファルトビューにカレントページのサーバモデルを格納する
       /// </summary>
       /// <param name="tableView"></param>
       /// <param name="tableViewId"></param>
       public static void SaveCurrentPageRows(TALTANORTableView tableView, string tableViewId)
       {
           // Snapshots the model's rows under <id>-currentpage, each passed through DeepClone, and
           // sets <id>-diff to null; for id hostTable the keys are hostTable-currentpage and
           // hostTable-diff. A view with no model or no rows stores null as the snapshot, and a
           // null snapshot passed to GetAutoUpdateInfo skips its difference check.
           DefaultView view = GetDefaultDetailView();
           TALTANORTableRow[] currentpage = null;
           if (tableView.tableModel != null && tableView.tableModel.rows != null)
           {
               currentpage = new TALTANORTableRow[tableView.tableModel.rows.Length];
               int tempId = 0;
               foreach (TALTANORTableRow row in tableView.tableModel.rows)
               {
                   currentpage[tempId] = row.DeepClone();
                   tempId++;
               }
           }
           view[tableViewId + "-currentpage"] = currentpage;
           view[tableViewId + "-diff"] = null;
       }

       /// <summary>
       /// overwrite currentpage rows
       /// </summary>
       /// <param name="tableView"></param>
       /// <param name="tableViewId"></param>
       public static void overwriteCurrentPageRows(TALTANORTableView tableView, string tableViewId)
       {
           // Refreshes the snapshot only when one already exists, so a table that never had
           // SaveCurrentPageRows called, or whose snapshot was saved as null, is left without one.
           TALTANORTableRow[] cPageRows = TALTANORUtility.GetCurrentPageRows(tableViewId);
           if (cPageRows != null)
           {
               //saveCurrentPageRows.
               TALTANORUtility.SaveCurrentPageRows(tableView, tableViewId);
           }
       }


       /// <summary>
       /// 获得当前页面的SSCRows
       /// </summary>
       /// <param name="tableViewId"></param>
       /// <returns></returns>
       public static TALTANORTableRow[] GetCurrentPageRows(string tableViewId)
       {
           DefaultView view = GetDefaultDetailView();
           // Reads the snapshot written by SaveCurrentPageRows; a missing entry, or anything else
           // stored under that key, gives null.
           return view[tableViewId + "-currentpage"] as TALTANORTableRow[];
       }

       /// <summary>
       /// 获得過去のデータ
       /// </summary>
       /// <returns></returns>
       public static TALTANORTableView GetDetailTableView(string tableViewId)
       {
           DefaultView view = GetDefaultDetailView();
           // Returns null when the entry is missing or is not a TALTANORTableView.
           return view[tableViewId] as TALTANORTableView;
       }

       /// <summary>
       /// 詳細画面のデファルトビューにデータを格納
       /// </summary>
       /// <param name="key"></param>
       /// <param name="value"></param>
       public static void SaveDetailViewDataToSession(string key, object value)
       {
           DefaultView view = GetDefaultDetailView();
           view[key] = value;
       }

       /// <summary>
       /// 詳細画面のデファルトビューからデータを取得
       /// </summary>
       /// <param name="key"></param>
       /// <returns></returns>
       public static object GetDetailViewDataFromSession(string key)
       {
           DefaultView view = GetDefaultDetailView();
           return view[key];
       }

       /// <summary>
       /// 詳細画面のデファルトビューのデータをクリア
       /// </summary>
       public static void ClearDetailViewData()
       {
           DefaultView view = GetDefaultDetailView();
           // Acts on the whole detail view through Destroy rather than on single keys.
           view.Destroy();
       }




       /// <summary>
       /// 获得最大数据条数
       /// </summary>
       /// <returns></returns>
       public static int GetMaxRows()
       {
           // Global default page size from Common/Paging.size.Default, 20 when unset;
           // GetDefaultPageSize reads the same key but can replace it with the first entry of a
           // view's own list.
           return CustomConfigManager.Instance.GetIntValue("Common", "Paging.size.Default", 20);
       }

       /// <summary>
       /// string split
       /// </summary>
       /// <param name="originString"></param>
       /// <returns></returns>
       public static string[] StringSplit(string originString)
       {
           // Comma is the only separator; whitespace around parts is kept, and null input gives
           // null rather than an empty array.
           return StringSplit(originString, ',');
       }

       /// <summary>
       /// TCPorts property error info
       /// </summary>
       /// <param name="originString"></param>
       /// <returns></returns>
       public static string[] StringSplitAndTryParse(string originString)
       {
           // Accepts the list only if every part parses as an int, returning the original string
           // parts rather than numbers. "20,50,100" passes; "20,abc" or an empty part as in
           // "20,,50" returns null. Null input makes StringSplit return null, the loop then
           // throws, and the catch returns null as well; the page-size helpers fall back to
           // 20,50,100 on null.
           string[] arrString = null;
           try
           {
               arrString = StringSplit(originString, ',');
               foreach (string str in arrString)
               {
                   int.Parse(str);
               }
           }
           catch
           {
               arrString = null;
               return null;
           }
           return arrString;
       }


       /// <summary>
       /// string split
       /// </summary>
       /// <param name="originString"></param>
       /// <param name="separator"></param>
       /// <returns></returns>
       public static string[] StringSplit(string originString, char separator)
       {
           // String.Split keeps empty parts, so "" gives one empty element and "a,,b" gives three
           // elements.
           string[] arrString = null;
           if (originString != null)
           {
               arrString = originString.Split(separator);
           }

           return arrString;
       }

       /// <summary>
       /// 获得比例的值
       /// </summary>
       /// <param name="divisor">分子</param>
       /// <param name="dividend">分母</param>
       /// <returns></returns>
       public static float GetRatePercent(long divisor, long dividend)
       {
           try
           {
               // Computes divisor / dividend * 100 in float, with divisor as numerator and
               // dividend as denominator as the parameter docs state. Example: 25 of 200 gives
               // 12.5. Float division does not throw on zero: 0 / 0 yields NaN, which becomes
               // Single.Epsilon here, while 5 / 0 yields positive infinity and is returned as is;
               // the progress-cell helpers treat infinity as 1000.
               float res = divisor / (float)dividend * 100;
               if (Single.IsNaN(res))
               {
                   res = Single.Epsilon;
               }
               return res;
           }
           catch
           {
               return Single.Epsilon;
           }
       }

       /// <summary>
       /// 创建SSCRow对象
       /// </summary>
       /// <param name="cellList"></param>
       /// <returns></returns>
       public static TALTANORTableRow CreateTALTANORTableRow(List<TALTANORTableCell> cellList)
       {
           // The cell list is copied into the row with ToArray and then cleared, so the caller can
           // reuse the same list for the next row; the row is sized from the count before the
           // clear.
           TALTANORTableRow row = new TALTANORTableRow(cellList.Count);
           row.cells = cellList.ToArray();
           cellList.Clear();
           return row;
       }
	   
	   /// <summary>
       /// 根据ID获得左树选择的节点
       /// </summary>
       /// <returns></returns>
       public static TALTANORTreeNode GetSelectTreeNode(string treenodeId)
       {
           // Looks up the node in the current left tree; a null, empty or unknown id throws a
           // TALTANORException wrapping one that carries Text_TreeNode_Not_Find, so a returned
           // node is never null.
           TALTANORTreeNode node = null;

           //收集管理，执行参数
           DefaultTreeView view = GetDefaultTreeView();
           TALTANORTree taltanorTree = (TALTANORTree)view["TreeModel"];

           if (!string.IsNullOrEmpty(treenodeId))
           {
               node = taltanorTree.GetTreeNodeById(treenodeId);
           }


           if (node == null)
           {
               //ノード情報が見つかりません。
               TALTANORException sex = new TALTANORException(Messages.Text_TreeNode_Not_Find);
               throw new TALTANORException(sex);
           }
           return node;
       }

       /// <summary>
       /// 获得SSCMenu
       /// </summary>
       /// <param name="machine"></param>
       /// <param name="smartGroupId"></param>
       /// <returns></returns>
       public static TALTANORMenu GetNodePathBySmartGroup(Machine machine, Guid smartGroupId)
       {
           // Starts from the one-argument breadcrumb of the smart group and appends the machine as
           // the last item, named by Machine.Name with its N-format id as the action. The group
           // must have a path in the current tree, because the menu from GetNodepath is used
           // without a null check.
           TALTANORMenu menu = TALTANORUtility.GetNodepath(smartGroupId.ToString("N"));
           TALTANORMenuItem machineItem = new TALTANORMenuItem();
           machineItem.name = machine.Name;
           machineItem.action = machine.Identifier.ToString("N");
           menu.Add(machineItem);
           return menu;
       }

       /// <summary>
       /// 转换数值形字符串为数值型
       /// </summary>
       /// <param name="num">数值形字符串</param>
       /// <returns>数值</returns>
       public static int ParseStringToInt(string num)
       {
           // A failed TryParse, null input or overflow all give 0, so the result cannot be told
           // apart from a real zero.
           int readcount = 0;
           int.TryParse(num, out readcount);
           return readcount;
       }

       /// <summary>
       /// 类型转换
       /// </summary>
       /// <param name="enumType"></param>
       /// <returns>Unknown("Unknown"),Physical("Physical"),VM("VM"),VMServer("VMServer")</returns>
       public static String ConvertEnumTypeToString(Object enumType)
       {
           string result = "Unknown";
           try
           {
               // Enum.GetName on a boxed enum gives the constant name, e.g. ServerGroupType.VM
               // gives "VM". A non-enum argument raises ArgumentException, which is logged and
               // leaves "Unknown"; an enum value with no named constant gets null from GetName,
               // and that null is returned.
               result = Enum.GetName(enumType.GetType(), enumType);
           }
           catch (ArgumentNullException ae)
           {
               //异常只打出log 不进行处理
               logger.Error(ae.Message,ae);
           }
           catch (ArgumentException e)
           {
               //异常只打出log 不进行处理
               logger.Error(e.Message, e);
           }
           return result;
       }

       /// <summary>
       /// 类型转换
       /// </summary>
       /// <param name="enumType">对象Type类型</param>
       /// <param name="stringType">值</param>
       /// <returns></returns>
       public static Enum ConvertStringToEnum(Type enumType, String stringType)
       {
           // Enum.Parse here is case-sensitive, also accepts numeric strings and comma-joined flag
           // names, and throws ArgumentException for a name not in the enum and
           // ArgumentNullException for null.
           return (Enum)Enum.Parse(enumType, stringType);
       }

       /// <summary>
       /// 获得本次视图类型
       /// </summary>
       /// <returns></returns>
       public static ViewType GetViewTypeByCurrentPerspective()
       {
           // MonitoringView is both the default and the Monitor case, so any perspective name not
           // listed below also maps to the monitoring view.
           ViewType viewType = ViewType.MonitoringView;
           //获得当前视图
           IPerspectiveManager perspectiveManager = System.Web.HttpContext.Current.Session["PerspectiveManager"] as IPerspectiveManager;
           IPerspective perspective = perspectiveManager.CurrentPerspective;

           switch (perspective.Name)
           {
               case "Resource":
                   viewType = ViewType.ResourceView;
                   break;
               case "Operating":
                   viewType = ViewType.GroupView;
                   break;
               case "Virtual":
                   viewType = ViewType.VirtualView;
                   break;
               case "Monitor":
                   viewType = ViewType.MonitoringView;
                   break;
               case "Control":
                   viewType = ViewType.ControlView;
                   break;
               case "Portal":
                   viewType = ViewType.PortalView;
                   break;
           }

           return viewType;
       }

       /// <summary>
       /// Flag tests run in a fixed priority: lost VM first, then VM, then the hardware kinds
       /// Partition, Blade and Unitary, then a bare VMServer, and Unknown last. Within each VM
       /// group the hypervisor is chosen in the order VMware, Xen, HyperV, Kvm. Example:
       /// VirtualMachine|Xen gives XenVM, Blade|VMServer|HyperV gives HyperVVMS, and Blade alone
       /// gives Blade. Each test requires all bits of the flag to be present.
       /// </summary>
       public static TALTANORMachineType GetMachineType(ZenvoNor.MachineType machineType)
       {
           TALTANORMachineType type;
           if ((machineType & ZenvoNor.MachineType.LostVirtualMachine) == ZenvoNor.MachineType.LostVirtualMachine)
           {
               if ((machineType & ZenvoNor.MachineType.VMware) == ZenvoNor.MachineType.VMware)
               {
                   type = TALTANORMachineType.VmwareLostVM;
               }
               else if ((machineType & ZenvoNor.MachineType.Xen) == ZenvoNor.MachineType.Xen)
               {
                   type = TALTANORMachineType.XenLostVM;
               }
               else if ((machineType & ZenvoNor.MachineType.HyperV) == ZenvoNor.MachineType.HyperV)
               {
                   type = TALTANORMachineType.HyperVLostVM;
               }
               else if ((machineType & ZenvoNor.MachineType.Kvm) == ZenvoNor.MachineType.Kvm)
               {
                   type = TALTANORMachineType.KvmLostVM;
               }
               else
               {
                   type = TALTANORMachineType.UnknownLostVM;
               }
           }
           else if ((machineType & ZenvoNor.MachineType.VirtualMachine) == ZenvoNor.MachineType.VirtualMachine)
           {
               if ((machineType & ZenvoNor.MachineType.VMware) == ZenvoNor.MachineType.VMware)
               {
                   type = TALTANORMachineType.VmwareVM;
               }
               else if ((machineType & ZenvoNor.MachineType.Xen) == ZenvoNor.MachineType.Xen)
               {
                   type = TALTANORMachineType.XenVM;
               }
               else if ((machineType & ZenvoNor.MachineType.HyperV) == ZenvoNor.MachineType.HyperV)
               {
                   type = TALTANORMachineType.HyperVVM;
               }
               else if ((machineType & ZenvoNor.MachineType.Kvm) == ZenvoNor.MachineType.Kvm)
               {
                   type = TALTANORMachineType.KvmVM;
               }
               else
               {
                   type = TALTANORMachineType.UnknownVM;
               }
           }
           else if ((machineType & ZenvoNor.MachineType.Partition) == ZenvoNor.MachineType.Partition)
           {
               if ((machineType & ZenvoNor.MachineType.VMServer) == ZenvoNor.MachineType.VMServer)
               {
                   type = GetVMServerType(machineType);
               }
               else
               {
                   type = TALTANORMachineType.Partition;
               }
           }
           else if ((machineType & ZenvoNor.MachineType.Blade) == ZenvoNor.MachineType.Blade)
           {
               if ((machineType & ZenvoNor.MachineType.VMServer) == ZenvoNor.MachineType.VMServer)
               {
                   type = GetVMServerType(machineType);
               }
               else
               {
                   type = TALTANORMachineType.Blade;
               }
           }
           else if ((machineType & ZenvoNor.MachineType.Unitary) == ZenvoNor.MachineType.Unitary)
           {
               if ((machineType & ZenvoNor.MachineType.VMServer) == ZenvoNor.MachineType.VMServer)
               {
                   type = GetVMServerType(machineType);
               }
               else
               {
                   type = TALTANORMachineType.Unitary;
               }
           }
           else if ((machineType & ZenvoNor.MachineType.VMServer) == ZenvoNor.MachineType.VMServer)
           {
               type = GetVMServerType(machineType);
           }
           else
           {
               type = TALTANORMachineType.Unknown;
           }

           return type;
       }

       /// <summary>
       /// Same hypervisor order as GetMachineType; without the VMServer flag it returns Unknown,
       /// which the callers above avoid by testing that flag first.
       /// </summary>
       private static TALTANORMachineType GetVMServerType(ZenvoNor.MachineType machineType)
       {
           TALTANORMachineType type = TALTANORMachineType.Unknown;
           if ((machineType & ZenvoNor.MachineType.VMServer) == ZenvoNor.MachineType.VMServer)
           {
               if ((machineType & ZenvoNor.MachineType.VMware) == ZenvoNor.MachineType.VMware)
               {
                   type = TALTANORMachineType.VmwareVMS;
               }
               else if ((machineType & ZenvoNor.MachineType.Xen) == ZenvoNor.MachineType.Xen)
               {
                   type = TALTANORMachineType.XenVMS;
               }
               else if ((machineType & ZenvoNor.MachineType.HyperV) == ZenvoNor.MachineType.HyperV)
               {
                   type = TALTANORMachineType.HyperVVMS;
               }
               else if ((machineType & ZenvoNor.MachineType.Kvm) == ZenvoNor.MachineType.Kvm)
               {
                   type = TALTANORMachineType.KvmVMS;
               }
               else
               {
                   type = TALTANORMachineType.UnknownVMS;
               }
           }

           return type;
       }

       /// <summary>
       /// 获得本地化OSType
       /// </summary>
       /// <param name="osType"></param>
       /// <returns></returns>
       public static string GetLicenseStringOperatingSystemType(OperatingSystemType osType)
       {
           // Only a value holding all three of WindowsServer, Linux and WindowsClient gets the
           // combined target text; anything less falls to the single-type lookup. Example:
           // Linux|WindowsServer is not the full set and yields the Linux text.
           OperatingSystemType target = OperatingSystemType.WindowsServer | OperatingSystemType.Linux | OperatingSystemType.WindowsClient;
           if ((osType & target) == target)
           {
               return Messages.Text_OSType_Target;
           }
           return GetStringOperatingSystemType(osType);
       }

       /// <summary>
       /// 获得本地化OSType
       /// </summary>
       /// <param name="osType"></param>
       /// <returns></returns>
       public static string GetStringOperatingSystemType(OperatingSystemType osType)
       {
           // The first matching flag wins, in the order Hpux, Linux, LinuxIpf, WindowsClient,
           // WindowsIpf, WindowsServer, so a combined value shows only one type; a value with none
           // of them gets the unknown text.
           if ((osType & OperatingSystemType.Hpux) == OperatingSystemType.Hpux)
           {
               return Messages.Text_OSType_Hpux;
           }
           if ((osType & OperatingSystemType.Linux) == OperatingSystemType.Linux)
           {
               return Messages.Text_OSType_Linux;
           }
           if ((osType & OperatingSystemType.LinuxIpf) == OperatingSystemType.LinuxIpf)
           {
               return Messages.Text_OSType_LinuxIpf;
           }
           if ((osType & OperatingSystemType.WindowsClient) == OperatingSystemType.WindowsClient)
           {
               return Messages.Text_OSType_WindowsClient;
           }
           if ((osType & OperatingSystemType.WindowsIpf) == OperatingSystemType.WindowsIpf)
           {
               return Messages.Text_OSType_WindowsIpf;
           }
           if ((osType & OperatingSystemType.WindowsServer) == OperatingSystemType.WindowsServer)
           {
               return Messages.Text_OSType_WindowsServer;
           }
           return Messages.Text_OSType_Unknown;
       }

       /// <summary>
       /// 获得本地化MachineType
       /// </summary>
       /// <param name="machineType"></param>
       /// <returns></returns>
       public static string GetStringMachineType(ServerGroupType machineType)
       {
           // Exact comparisons, unlike the flag tests above, so a value equal to none of the three
           // falls through to the unknown text.
           if (machineType == ServerGroupType.Physical)
           {
               return Messages.ModelType_Physical;
           }
           if (machineType == ServerGroupType.VM)
           {
               return Messages.ModelType_VM;
           }
           if (machineType == ServerGroupType.VMServer)
           {
               return Messages.ModelType_VMServer;
           }
           return Messages.ModelType_Unknown;
       }

       /// <summary>
       /// 获得本地化HardwareLicense
       /// </summary>
       /// <param name="hwLicense"></param>
       /// <returns></returns>
       public static string GetHardwareLicense(HardwareLicense hwLicense)
       {
           // First match wins in the order VmsSocket, DiffClone, SoftwareLoadBalancer; the last
           // one is shown with the network-appliance-control text.
           if ((hwLicense & HardwareLicense.VmsSocket) == HardwareLicense.VmsSocket)
           {
               return Messages.Text_HWType_VmsSocket;
           }
           if ((hwLicense & HardwareLicense.DiffClone) == HardwareLicense.DiffClone)
           {
               return Messages.Text_HWType_DiffClone;
           }
           if ((hwLicense & HardwareLicense.SoftwareLoadBalancer) == HardwareLicense.SoftwareLoadBalancer)
           {
               return Messages.Text_HWType_NetworkApplianceControl;
           }
           return Messages.Text_HWType_Unknown;
       }



       /// <summary>
       /// 通过字段名，给List排序
       /// </summary>
       /// <param name="list"></param>
       /// <param name="fieldName"></param>
       /// <param name="isReverse"></param>
       public static void Sort(object[] list, string fieldName, bool isReverse = false)
       {
           // Null or empty arrays are left alone. With isReverse the current order is simply
           // reversed and fieldName is not read, so a descending result needs the array already
           // sorted ascending.
           if (list == null || list.Length == 0)
               return;

           if (isReverse)
           {
               Array.Reverse(list);
               return;
           }
           //获得对象的类型
           Type type = list[0].GetType();

           //定义一个String[]用于保存字段值。
           int length = list.Length;
           string[] arrry = new string[length];
           //对字段赋值
           for (int i = 0; i < length; i++)
           {
               // Each element is read through the property named fieldName, looked up on the first
               // element's type, so all elements must share that property, and it must return a
               // string or null because of the cast. Array.Sort then orders the keys with the
               // default string comparer and moves the elements in step, ascending.
               arrry[i] = (string)type.InvokeMember(fieldName, BindingFlags.GetProperty, null, list[i], null);
           }
           Array.Sort(arrry, list);
       }

       /// <summary>
       /// 排序字符串数值形式转为数字
       /// </summary>
       /// <param name="list"></param>
       /// <param name="fieldName"></param>
       public static void SortObjectByNumber(object[] list, string fieldName)
       {
           if (list == null || list.Length == 0)
               return;
           //获得对象的类型
           Type type = list[0].GetType();

           //定义一个String[]用于保存字段值。
           int length = list.Length;
           string[] arrry = new string[length];
           //对字段赋值
           for (int i = 0; i < length; i++)
           {
               arrry[i] = (string)type.InvokeMember(fieldName, BindingFlags.GetProperty, null, list[i], null);
           }
           // Same key extraction as Sort, but the keys are ordered by IntComparer instead of the
           // default string comparison, and there is no reverse option.
           IntComparer icomparer = new IntComparer();
           Array.Sort(arrry, list, icomparer);
       }

       /// <summary>
       /// Builds a page-size dropdown from the view's configured list (viewName section, XMLPathKey
       /// key), falling back to 20,50,100 when the entry is missing or holds a non-integer part.
       /// Each item's text and action are the size, and its id is comboBoxId + "option" + size.
       /// Only the first entry equal to selectedPageSize is marked; if none matches, the first item
       /// is selected. Example: with 20,50,100, "50" selects the second item and "30" selects 20.
       /// </summary>
       public static TALTANORMenu CreatePageSizeSelectComboBox(string comboBoxId, string selectedPageSize, String viewName, String XMLPathKey)
       {
           TALTANORMenu taltanorMenu = new TALTANORMenu();
           taltanorMenu.id = comboBoxId;

           string tableCellPageSize = CustomConfigManager.Instance.GetStringValue(viewName, XMLPathKey, "20,50,100");
           string[] arrayTableCellPageSize = TALTANORUtility.StringSplitAndTryParse(tableCellPageSize);
           if (arrayTableCellPageSize == null)
           {
               arrayTableCellPageSize = TALTANORUtility.StringSplit("20,50,100");
           }

           if (arrayTableCellPageSize != null)
           {
               bool selected = false;
               for (int i = 0; i < arrayTableCellPageSize.Length; i++)
               {
                   TALTANORMenuItem menuItem = new TALTANORMenuItem();
                   menuItem.name = arrayTableCellPageSize[i];
                   menuItem.action = arrayTableCellPageSize[i];
                   menuItem.id = comboBoxId + "option" + arrayTableCellPageSize[i];
                   if (!selected)
                   {
                       if (selectedPageSize != null && selectedPageSize.Equals(arrayTableCellPageSize[i]))
                       {
                           selected = true;
                           menuItem.selected = true;
                       }
                   }
                   taltanorMenu.Add(menuItem);
               }
               if (!selected && taltanorMenu.GetItemCount() > 0)
               {
                   taltanorMenu.GetItem(0).selected = true;
               }
           }

           return taltanorMenu;
       }

       /// <summary>
       /// 获得当前页号
       /// </summary>
       /// <param name="rowsSize"></param>
       /// <returns></returns>
       public static int GetCurrentPageSize(string rowsSize, String viewName, String XMLPathKey)
       {
           // A requested size is honoured only if it appears in the view's allowed list as the
           // same string; otherwise, and on empty input or any exception, GetDefaultPageSize
           // decides. Example: with 20,50,100, "50" gives 50 and "30" gives the default.
           if (!string.IsNullOrEmpty(rowsSize))
           {
               try
               {
                   string tableCellPageSize = CustomConfigManager.Instance.GetStringValue(viewName, XMLPathKey, "20,50,100");
                   string[] arrayTableCellPageSize = TALTANORUtility.StringSplitAndTryParse(tableCellPageSize);
                   if (arrayTableCellPageSize == null)
                   {
                       arrayTableCellPageSize = TALTANORUtility.StringSplit("20,50,100");
                   }
                   List<string> tableViewPagingSize = new List<string>(arrayTableCellPageSize);
                   if (tableViewPagingSize.Contains(rowsSize))
                   {
                       return int.Parse(rowsSize);
                   }
                   else
                   {
                       return GetDefaultPageSize(viewName, XMLPathKey);
                   }
               }
               catch
               {
                   return GetDefaultPageSize(viewName, XMLPathKey);
               }
           }
           else
           {
               return GetDefaultPageSize(viewName, XMLPathKey);
           }
       }

       /// <summary>
       /// 获得默认的paging size
       /// </summary>
       /// <returns></returns>
       public static int GetDefaultPageSize(String viewName, String XMLPathKey)
       {
           // Uses the global default (Common/Paging.size.Default, 20 when unset) when it appears
           // in the view's list, otherwise the list's first entry. Example: list 10,25 with
           // default 20 gives 10; list 20,50,100 gives 20.
           string tableCellPageSize = CustomConfigManager.Instance.GetStringValue(viewName, XMLPathKey, "20,50,100");
           string[] arrayTableCellPageSize = TALTANORUtility.StringSplitAndTryParse(tableCellPageSize);
           if (arrayTableCellPageSize == null)
           {
               arrayTableCellPageSize = TALTANORUtility.StringSplit("20,50,100");
           }
           List<string> tablePagingSize = null;
           tablePagingSize = new List<string>(arrayTableCellPageSize);
           int defaultPageSize = CustomConfigManager.Instance.GetIntValue("Common", "Paging.size.Default", 20);
           if (tablePagingSize != null && !tablePagingSize.Contains(defaultPageSize.ToString()))
           {
               if (arrayTableCellPageSize != null && arrayTableCellPageSize.Length > 0)
               {
                   return int.Parse(arrayTableCellPageSize[0]);
               }
           }
           return defaultPageSize;
       }

       /// <summary>
       /// 将JavaScript日期格式转换为C#的UTC日期格式
       /// </summary>
       /// <param name="dateValue"></param>
       /// <returns></returns>
       public static DateTime ConvertJSDateValueToUTCDateTime(String dateValue)
       {
           // The value is the JavaScript millisecond count since the Unix epoch; one millisecond
           // is 10,000 ticks, so "86400000" gives the epoch plus one day, in UTC. Negative values
           // fall before the epoch, and non-numeric text throws from long.Parse.
           DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
           return new DateTime(dt.Ticks + (long.Parse(dateValue) * 10000), DateTimeKind.Utc);
       }

       /// <summary>
       /// 记录查询选项
       /// </summary>
       /// <param name="tableName"></param>
       /// <param name="key"></param>
       /// <param name="value"></param>
       public static void SetTablePositionToSession(String tableName, String key, String value)
       {
           // Writes only when Session["position"] already exists, which
           // UpdateTablePositionInSession creates, so calls before any node is registered are
           // ignored. Each table gets its own Hashtable inside it, and null or empty values are
           // stored as "".
           Hashtable positionInfo = (Hashtable)HttpContext.Current.Session["position"];
           Hashtable tablePositionInfo = null;
           if (positionInfo != null)
           {
               tablePositionInfo = (Hashtable)positionInfo[tableName];
               if (tablePositionInfo == null)
               {
                   tablePositionInfo = new Hashtable();
               }
               tablePositionInfo[key] = string.IsNullOrEmpty(value) ? "" : value;
               positionInfo[tableName] = tablePositionInfo;
               HttpContext.Current.Session["position"] = positionInfo;
           }
       }
	   
	   /// <summary>
       /// セッションからテーブルポジション情報を取得
       /// </summary>
       /// <returns></returns>
       public static string GetTablePositionFromSession(String tableName, String key)
       {
           // Returns "" when there is no position data or no entry for the table, but null when
           // the table has an entry without this key, since the Hashtable indexer gives null for a
           // missing key. The callers below test with string.IsNullOrEmpty, which covers both.
           string ret = "";
           Hashtable positionInfo = (Hashtable)HttpContext.Current.Session["position"];
           if (positionInfo != null)
           {
               Hashtable detailInfo = (Hashtable)positionInfo[tableName];
               if (detailInfo != null)
               {
                   ret = (string)detailInfo[key];
               }
           }
           return ret;
       }
	   
	   /// <summary>
       /// 选中的节点和session中的节点不同的时候，进行session的初期化处理
       /// </summary>
       /// <param name="id">画面表示信息</param>
       public static void UpdateTablePositionInSession(Guid id)
       {
            // The position data is tied to one node id under the key id: selecting a different
            // node replaces it with a fresh table holding only the new id, dropping every table's
            // sort, page and row settings, while reselecting the same node keeps them. Guid.Empty
            // leaves the session untouched.
            if (Guid.Empty == id)
            {
               return;
            }

            Hashtable positionInfo = (Hashtable)HttpContext.Current.Session["position"];
            if (positionInfo != null)
            {
                Guid treenodeid = (Guid)positionInfo["id"];
                if (treenodeid != id)
                {
                   positionInfo = new Hashtable();
                   positionInfo["id"] = id;
                   HttpContext.Current.Session["position"] = positionInfo;
                }
            }
            else
            {
               positionInfo = new Hashtable();
               positionInfo["id"] = id;
               HttpContext.Current.Session["position"] = positionInfo;
            }
       }

       /// <summary>
       /// 获得画面最大行数
       /// </summary>
       /// <returns></returns>
       public static int GetTableMaxrows(string tableName, int dafaultMaxrows)
       {
           // Rows per page stored for the table under maxrows, or the given default when none is
           // stored; a stored value that is not an integer makes int.Parse throw.
           string volMaxrows = TALTANORUtility.GetTablePositionFromSession(tableName, "maxrows");
           if (string.IsNullOrEmpty(volMaxrows))
           {
               return dafaultMaxrows;
           }        
           else
           {
              return int.Parse(volMaxrows);
           }
       }

       /// <summary>
       /// 设置画面表示信息
       /// </summary>
       /// <param name="table"></param>
       /// <param name="dafaultSortColumn">默认画面排列field</param>
       /// <param name="defaultAscending">默认画面排列顺序</param>
       public static void SetTablePostion(TALTANORTableView table, string tableName, int dafaultSortColumn, bool defaultAscending)
       {
           // Restores a table's saved sort and page: a stored sortcolumn replaces the default
           // column, the ascending entry must be exactly "true" or "false" to replace the default
           // order, and the model is then sorted. The saved page is applied only when it does not
           // exceed totalPages, so a saved page 3 on a table now two pages long is ignored. The
           // table's model must be set.
           string detailGroupSortColumn = TALTANORUtility.GetTablePositionFromSession(tableName, "sortcolumn");
           string detailGroupAscending = TALTANORUtility.GetTablePositionFromSession(tableName, "ascending");
           //字段顺序
           if (!string.IsNullOrEmpty(detailGroupSortColumn))
           {
               dafaultSortColumn = int.Parse(detailGroupSortColumn);
           }
           //排列顺序
           if ("true".Equals(detailGroupAscending))
           {
               defaultAscending = true;
           }
           else if ("false".Equals(detailGroupAscending))
           {
               defaultAscending = false;
           }
           //to sort
           table.tableModel.Sort(dafaultSortColumn, defaultAscending);

           //返回时支持表格分页      
           string detailGroupCurrentPage = TALTANORUtility.GetTablePositionFromSession(tableName, "currentpage");
           //修改只有一个页时，无法返回到详细画面
           if (!string.IsNullOrEmpty(detailGroupCurrentPage) && (int.Parse(detailGroupCurrentPage) <= table.totalPages))
           {
               table.currentPage = int.Parse(detailGroupCurrentPage);
           }
       }
	   
	   /// <summary>
       /// 将JavaScript日期格式数据为DateTime类
       /// </summary>
       /// <param name="dateValue"></param>
       /// <returns></returns>
       public static DateTime ConvertJSDateValueToDateTime(String dateValue)
       {
           // Expects date and time separated by a single space, the date as year/month/day and the
           // time as hour:minute:second, each field an integer. Missing parts throw
           // IndexOutOfRangeException, bad numbers FormatException, and the result has
           // DateTimeKind.Unspecified, unlike ConvertJSDateValueToUTCDateTime.
           String DatePart = dateValue.Split(' ')[0];
           String TimePart = dateValue.Split(' ')[1];

           int year = int.Parse(DatePart.Split('/')[0]);
           int month = int.Parse(DatePart.Split('/')[1]);
           int day = int.Parse(DatePart.Split('/')[2]);

           int hour = int.Parse(TimePart.Split(':')[0]);
           int minute = int.Parse(TimePart.Split(':')[1]);
           int second = int.Parse(TimePart.Split(':')[2]);
           return new DateTime(year, month, day, hour, minute, second);
       }

       /// <summary>
       /// 输出CSV表格
       /// </summary>
       /// <param name="line"></param>
       /// <param name="columns"></param>
       public static void AddDownloadLine(StringBuilder line, String[] columns)
       {
           // Each column is wrapped in double quotes and followed by a comma, then the last
           // character, the trailing comma, is replaced by CR LF. Example: columns a and b append
           // "a","b" followed by a line break.
           for (int i = 0; i < columns.Length; i++)
           {
               line.Append("\"");
               line.Append(columns[i]);
               line.Append("\"");
               line.Append(",");
           }
           //handling of the LF codes and spacing data
           line.Replace(",", "\r\n", line.Length - 1, 1);
       }

       /// <summary>
       /// Download csv file
       /// </summary>
       /// <param name="strFileName"></param>
       /// <param name="strFileContent"></param>
       public static void ExportCSVFile(string strFileName, string strFileContent)
       {
           // The body is UTF-8 preceded by the three-byte byte order mark, which is why
           // Content-Length is the content length plus 3; 100 content bytes are announced as 103.
           byte[] fileContents = System.Text.Encoding.UTF8.GetBytes(strFileContent);
           HttpContext.Current.Response.ContentType = "application/x-download";
           HttpContext.Current.Response.AppendHeader("Content-Disposition", "attachment;filename=" + strFileName);

           HttpContext.Current.Response.AppendHeader("Content-Length", (fileContents.Length + 3).ToString());
           HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.UTF8;
           //写入一个BOM编码  
           HttpContext.Current.Response.BinaryWrite(new Byte[] { 0xef, 0xbb, 0xbf });

           HttpContext.Current.Response.BinaryWrite(fileContents);
           // Response.End stops the request by raising ThreadAbortException, so nothing after a
           // call to this method runs; ConvertToClientException rethrows that exception rather
           // than converting it.
           HttpContext.Current.Response.End();
       }

       /// <summary>
       /// 创建PageSizeSelectComboBox
       /// </summary>
       /// <returns></returns>
       public static TALTANORMenu CreatePageSizeSelectComboBox(string comboBoxId, String viewName, String XMLPathKey)
       {
           // Preselects the view's default page size; GetDefaultPageSize picks it from the same
           // configured list, so it matches an item and that item is the one marked.
           int defaultPageSize = GetDefaultPageSize(viewName, XMLPathKey);
           return CreatePageSizeSelectComboBox(comboBoxId, defaultPageSize.ToString(), viewName, XMLPathKey);
       }

       /// <summary>
       /// 获得标签统计信息
       /// </summary>
       /// <param name="tags"></param>
       /// <returns></returns>
       public static ArrayList GetAllTags(Dictionary<string, int> tags)
       {
           ArrayList tagList = new ArrayList();

           // One Hashtable per tag with name and count entries, in the dictionary's enumeration
           // order.
           foreach (string tag in tags.Keys)
           {
               Hashtable hash = new Hashtable();
               hash["name"] = tag;
               hash["count"] = tags[tag];
               tagList.Add(hash);
           }

           return tagList;
       }

       /// <summary>
       /// Formatted uptime,machinedetail
       /// </summary>
       /// <param name="uptime"></param>
       /// <returns></returns>
       public static string GetBootTime(TimeSpan uptime)
       {
           // Lists only the non-zero parts from days down to seconds, each followed by its
           // localized unit. Example: 1 day, 0 hours, 3 minutes, 5 seconds shows days, minutes and
           // seconds only; a zero or negative span gives an empty string.
           string bootTime = String.Empty;
           if (uptime.Days > 0)
           {
               bootTime += uptime.Days.ToString() + ' ' + Messages.Text_Day + ' ';
           }
           if (uptime.Hours > 0)
           {
               bootTime += uptime.Hours.ToString() + ' ' + Messages.Text_Hour + ' ';
           }
           if (uptime.Minutes > 0)
           {
               bootTime += uptime.Minutes.ToString() + ' ' + Messages.Text_Minute + ' ';
           }
           if (uptime.Seconds > 0)
           {
               bootTime += uptime.Seconds.ToString() + ' ' + Messages.Text_Seconds;
           }
           return bootTime;
       }

       /// <summary>
       /// Formatted uptime,machinedetail
       /// </summary>
       /// <param name="totalMinutes"></param>
       /// <returns></returns>
       public static string GetBootTimeFromMinute(Int64 totalMinutes)
       {
           string bootTime = String.Empty;
           // Splits the total with integer division: 1505 minutes give 1505 / 1440 = 1 day,
           // leaving 65, which gives 1 hour, leaving 5 minutes. Zero or negative totals give an
           // empty string.
           if (totalMinutes >= 1440)
           {
               bootTime += (totalMinutes / 1440).ToString() + ' ' + Messages.Text_Day + ' ';
               totalMinutes = totalMinutes % 1440;
           }
           if (totalMinutes >= 60)
           {
               bootTime += (totalMinutes / 60).ToString() + ' ' + Messages.Text_Hour + ' ';
               totalMinutes = totalMinutes % 60;
           }

           if (totalMinutes > 0)
           {
               bootTime += totalMinutes.ToString() + ' ' + Messages.Text_Minute;
           }
           return bootTime;
       }

       /// <summary>
       /// Reads the cache that SaveMachinesToSession put in the detail view: key selects an inner
       /// table keyed by machine id, and the result keeps the order of machineIds, skipping ids not
       /// cached. SaveMachinesToSession must have run for the current detail view, since the cache
       /// is cast and used without a null check; an unknown key or a null id list gives an empty
       /// list.
       /// </summary>
       public static List<T> GetMachinesFromCacheByMachineIds<T>(string key, IEnumerable<Guid> machineIds)
       {
           if (machineIds == null) return new List<T>();

           DefaultView view = GetDefaultDetailView();

           //machines
           object machines = view["MachinesCacheForTagCloud"];

           List<T> machineList = new List<T>();

           Hashtable content = (Hashtable)machines;

           if (content.ContainsKey(key))
           {
               Hashtable hash = (Hashtable)content[key];
               foreach (Guid guid in machineIds)
               {
                   if (hash.ContainsKey(guid))
                   {
                       machineList.Add((T)hash[guid]);
                   }
               }
           }
           return machineList;
       }

       /// <summary>
       /// Rebuilds the whole tag-cloud cache: each string key of machines must map to a T[], and
       /// each element is indexed by its id, Machine.Identifier for MachineDetail and
       /// serverDefinition.Identifier for HostInformation. Any other T stores empty inner tables.
       /// Hashtable.Add throws if an id repeats within one key, and a null input stores an empty
       /// cache.
       /// </summary>
       public static void SaveMachinesToSession<T>(Hashtable machines)
       {
           DefaultView view = GetDefaultDetailView();
           if (machines == null)
           {
               machines = new Hashtable();
           }
           Hashtable data = new Hashtable();
           foreach (string key in machines.Keys)
           {
               T[] array = (T[])machines[key];

               Hashtable hash = new Hashtable();
               if (typeof(T) == typeof(MachineDetail))
               {

                   //整理到hash
                   foreach (T obj in array)
                   {
                       object target = obj;
                       MachineDetail machineDetail = (MachineDetail)target;
                       hash.Add(machineDetail.Machine.Identifier, obj);
                   }

               }
               else if (typeof(T) == typeof(HostInformation))
               {
                   foreach (T obj in array)
                   {
                       object target = obj;
                       HostInformation host = (HostInformation)target;
                       hash.Add(host.serverDefinition.Identifier, obj);
                   }
               }
               data.Add(key, hash);
           }

           view["MachinesCacheForTagCloud"] = data;
       }

       /// <summary>
       /// Session keys combine the tag cloud id, the node id in N format and a suffix, e.g.
       /// tc.&lt;32 hex digits&gt;.SelectedTabPageId, so each node keeps its own state per tag
       /// cloud. Returns null when nothing was stored.
       /// </summary>
       public static string GetSelectedTabPageId(Guid nodeId, string tagcloudId)
       {
           string sessionKey = tagcloudId + "." + nodeId.ToString("N") + ".SelectedTabPageId";
           String ret = (string)HttpContext.Current.Session[sessionKey];

           return ret;
       }

       /// <summary>
       /// Stores the JSON text as given under the .TagHistories key that GetTagHistories reads.
       /// </summary>
       public static void SetTagHistories(Guid nodeId, string tagcloudId, String josnTagHistories)
       {
           string sessionKey = tagcloudId + "." + nodeId.ToString("N") + ".TagHistories";
           HttpContext.Current.Session[sessionKey] = josnTagHistories;
       }

       public static string GetTagHistories(Guid nodeId, string tagcloudId)
       {
           String sessionKey = tagcloudId + "." + nodeId.ToString("N") + ".TagHistories";
           String ret = (string)HttpContext.Current.Session[sessionKey];

           return ret;
       }

       /// <summary>
       /// Compares the new view with the saved page snapshot, reapplies the saved sort, saves the
       /// new view and reports whether anything changed. The difference check runs only when the
       /// snapshot has rows; otherwise diff stays empty and nochange defaults to true. The result
       /// holds nochange and the diff under the table name with hyphens removed, e.g. host-table
       /// becomes hosttable.
       /// </summary>
       public static Hashtable GetAutoUpdateInfo(string tableName, TALTANORTableView newView, TALTANORTableRow[] currentPage)
       {
           Hashtable ret = new Hashtable();
           Dictionary<string, object> diff = new Dictionary<string, object>();
           if (newView != null)
           {
               if (currentPage != null && currentPage.Length > 0)
               {
                   diff = newView.tableModel.getViewsDifferences(currentPage, tableName);
               }

               int sortColumn = -1;
               bool sortAscending = true;

               //再设置排序
               string stringSortColumn = TALTANORUtility.GetTablePositionFromSession(tableName, "sortcolumn");
               string stringSortAscending = TALTANORUtility.GetTablePositionFromSession(tableName, "ascending");
               // The saved sort is reapplied only when both sortcolumn and ascending are stored;
               // bool.Parse ignores case but throws on anything other than true or false.
               if (!string.IsNullOrEmpty(stringSortColumn) && !string.IsNullOrEmpty(stringSortAscending))
               {
                   sortColumn = int.Parse(stringSortColumn);
                   sortAscending = bool.Parse(stringSortAscending);
               }

               //如果SortColumn被初始化
               if (sortColumn != -1)
               {
                   //需要更新表格Rows的排序
                   TALTANORTableModel table = newView.tableModel;
                   // The model is written back only when Sort reports success; it is the same
                   // object read above, so the assignment does not swap in a different model.
                   if (table.Sort(sortColumn, sortAscending))
                   {
                       newView.tableModel = table;
                   }
               }

               // Later reads of this table view get the sorted rows, while the <id>-currentpage
               // snapshot is left as it was.
               TALTANORUtility.SaveDetailTableView(newView, tableName);
               //没有数据变化
               ret.Add("nochange", diff.ContainsKey("nochange") ? (bool)diff["nochange"] : true);
           }
           else
           {
               //没有数据变化
               ret.Add("nochange", true);
           }

           ret.Add(tableName.Replace("-", ""), diff);
           return ret;
       }


       /// <summary>
       /// Merges one table's result into data shared by several tables: nochange is ANDed with any
       /// existing boolean, so one changed table makes the combined answer false. The diff is added
       /// under the hyphen-free table name, and Add throws if two tables reduce to the same name.
       /// </summary>
       public static void GetAutoUpdateInfo(string tableName, TALTANORTableView newView, TALTANORTableRow[] currentPage, Hashtable serializerData)
       {
           Hashtable ret = GetAutoUpdateInfo(tableName, newView, currentPage);

           if (serializerData.ContainsKey("nochange") && serializerData["nochange"] is Boolean)
           {
               serializerData["nochange"] = (bool)ret["nochange"] && (bool)serializerData["nochange"];
           }
           else
           {
               serializerData.Add("nochange", (bool)ret["nochange"]);
           }

           String prefix = tableName.Replace("-", "");
           serializerData.Add(prefix, ret[prefix]);
       }

       /// <summary>
       /// 把MB转为GB
       /// </summary>
       /// <param name="usageMB"></param>
       /// <returns></returns>
       public static string ChangeUnitMBToGB(long usageMB)
       {
           // Returns the GB value with two decimals, but values below 0.005 GB, which would print
           // as 0.00, are shown as "0". Example: 1536 MB gives "1.50" and 5 MB (about 0.0049 GB)
           // gives "0"; zero or negative inputs also give "0". Formatting uses the current
           // culture's decimal separator.
           float gb = 0;
           if (usageMB > 0)
           {
               gb = usageMB / 1024f;
           }
           if (gb < 0.005)
           {
               return "0";
           }
           return gb.ToString("F2");
       }

       /// <summary>
       /// MB to GB
       /// </summary>
       /// <param name="usageMB"></param>
       /// <returns></returns>
       public static double ChangeUnitMBToGB(double usageMB)
       {
           // Returns a number rounded to two places; Math.Round defaults to rounding halves to
           // even. Zero and negative inputs give 0.
           double gb = 0;
           if (usageMB > 0)
           {
               gb = usageMB / 1024;
           }
           return Math.Round(gb, 2);
       }

       /// <summary>
       /// ユニット変換(自動判定)
       /// </summary>
       /// <param name="usageB"></param>
       public static string ChangeUnit(long usageB)
       {
           //数値から文字列へ
           string returnValue = "";
           // Uses binary units: at least 1 GiB is shown in GB, at least 1 MiB in MB, and anything
           // smaller, including zero and negatives, in KB. The N format adds group separators and
           // two decimals per culture; 1572864 bytes gives 1.50 with the MB suffix, and 512 bytes
           // gives 0.50 with the KB suffix.
           double temp = usageB;
           if (usageB >= 1024 * 1024 * 1024L)
           {
               returnValue = string.Format("{0:N}", temp / (1024 * 1024 * 1024L)) + Messages.Text_Unit_GB;
           }
           else if (usageB >= 1024 * 1024)
           {
               returnValue = string.Format("{0:N}", temp / (1024 * 1024)) + Messages.Text_Unit_MB;
           }
           else
           {
               returnValue = string.Format("{0:N}", temp / (1024)) + Messages.Text_Unit_KB;
           }
           return returnValue;
       }

       /// <summary>
       /// create progress cell
       /// </summary>
       /// <param name="rate"></param>
       /// <param name="value"></param>
       /// <returns></returns>
       public static TALTANORTableCell CreateProgressCell(float rate, string value, TALTANORPage page)
       {
           // Text_Format_F0 comes from the page's local resources and is used both to print the
           // rate and, parsed back, to get the rounded whole percentage that picks the color band.
           // Infinity, which GetRatePercent returns for a non-zero numerator over zero, is treated
           // as 1000 percent.
           string Text_Format_F0 = page.GetLocalResourceObject("Text_Format_F0") as String;
           TALTANORTableCell cell = null;

           int iProgress = 0;

           //Infinity時
           if (Single.IsInfinity(rate))
           {
               iProgress = 1000;
               rate = 1000;
           }
           else
           {
               iProgress = (int)Math.Round(Double.Parse(string.Format(Text_Format_F0, rate)), 0);
           }

           // Bands on the rounded percentage: below 60 the default bar, 60 to 79 YELLOW, 80 and up
           // RED, and above 100 RED with the rate passed as an extra text argument. Example: 85 is
           // red, 100 is red without the extra text, and infinity, as 1000, is red with it.
           if (iProgress >= 60)
           {
               if (iProgress >= 80)
               {
                   // 黄色/红色お知らせ
                   if (iProgress > 100)
                   {
                       cell = TALTANORTableCell.CreateProgressCell(string.Format(Text_Format_F0, rate), 50, value, "RED", string.Format(Text_Format_F0, rate));
                   }
                   else
                   {
                       cell = TALTANORTableCell.CreateProgressCell(string.Format(Text_Format_F0, rate), 50, value, "RED");
                   }
               }
               else
               {
                   // 橙色お知らせ
                   cell = TALTANORTableCell.CreateProgressCell(string.Format(Text_Format_F0, rate), 50, value, "YELLOW");
               }
           }
           else
           {
               // 绿色お知らせ(利用状況/利用可能状況共用)
               cell = TALTANORTableCell.CreateProgressCell(string.Format(Text_Format_F0, rate), 50, value);
           }
           return cell;
       }

       /// <summary>
       /// add createResourcePoolProgressCell
       /// </summary>
       /// <param name="rate"></param>
       /// <param name="value"></param>
       /// <param name="page"></param>
       /// <param name="threshold"></param>
       /// <returns></returns>
       public static TALTANORTableCell CreateResourcePoolProgressCell(float rate, string value, TALTANORPage page, ResourceSummaryThreshold threshold)
       {
           string Text_Format_F0 = page.GetLocalResourceObject("Text_Format_F0") as String;
           TALTANORTableCell cell = null;

           int iProgress = 0;

           //Infinity時
           if (Single.IsInfinity(rate))
           {
               iProgress = 1000;
               rate = 1000;
           }
           else
           {
               iProgress = (int)Math.Round(Double.Parse(string.Format(Text_Format_F0, rate)), 0);
           }

           // Same as CreateProgressCell with the fixed 60/80/100 bounds replaced by the
           // threshold's Info, Warning and Critical values: at least Info is yellow, at least
           // Warning red, and above Critical red with the extra text. Example with 70/85/95: 90 is
           // red without the extra text and 96 red with it.
           if (iProgress >= threshold.Info)
           {
               if (iProgress >= threshold.Warning)
               {
                   if (iProgress > threshold.Critical)
                   {
                       cell = TALTANORTableCell.CreateProgressCell(string.Format(Text_Format_F0, rate), 50, value, "RED", string.Format(Text_Format_F0, rate));
                   }
                   else
                   {
                       cell = TALTANORTableCell.CreateProgressCell(string.Format(Text_Format_F0, rate), 50, value, "RED");
                   }
               }
               else
               {
                   cell = TALTANORTableCell.CreateProgressCell(string.Format(Text_Format_F0, rate), 50, value, "YELLOW");
               }
           }
           else
           {
               // 绿色お知らせ(利用状況/利用可能状況共用)
               cell = TALTANORTableCell.CreateProgressCell(string.Format(Text_Format_F0, rate), 50, value);
           }
           return cell;
       }


       /// <summary>
       /// create ToolTip for Array,DiskArray
       /// </summary>
       /// <param name="diskArray"></param>
       /// <returns></returns>
       public static string GetResourceTooltip(DiskArray diskArray)
       {
           // Appends the first matching status label, tested in the order Normal, Error, Warning,
           // Discovered, Unknown; each label is written as " [label] " with spaces on both sides,
           // and no match leaves just the name.
           string tooltip = diskArray.Name;

           if ((diskArray.SummaryStatus & SummaryStatus.Normal) == SummaryStatus.Normal)
           {

               tooltip += string.Format(" [{0}] ", (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Normal"));
           }
           else if ((diskArray.SummaryStatus & SummaryStatus.Error) == SummaryStatus.Error)
           {
               tooltip += string.Format(" [{0}] ", (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Error"));
           }
           else if ((diskArray.SummaryStatus & SummaryStatus.Warning) == SummaryStatus.Warning)
           {
               tooltip += string.Format(" [{0}] ", (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Warning"));
           }
           else if ((diskArray.SummaryStatus & SummaryStatus.Discovered) == SummaryStatus.Discovered)
           {
               tooltip += string.Format(" [{0}] ", (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Discovered"));
           }
           else if ((diskArray.SummaryStatus & SummaryStatus.Unknown) == SummaryStatus.Unknown)
           {
               tooltip += string.Format(" [{0}] ", (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Unknown"));
           }

           return tooltip;
       }

       /// <summary>
       /// create DiskVolume ResourceToolTip
       /// </summary>
       /// <param name="diskVolume"></param>
       /// <returns></returns>
       public static string GetResourceTooltip(DiskVolume diskVolume)
       {
           // Unlike the disk array tooltip, labels accumulate: DeletePending adds the warning
           // label, then one hardware label follows for Degraded, Faulted, Ready or Unknown.
           // Example: a deleting, degraded volume named v1 gets both the warning and the degraded
           // label after its name.
           string tooltip = diskVolume.Name;

           if ((diskVolume.ManagedSubStatus & ManagedSubStatus.DeletePending) == ManagedSubStatus.DeletePending)
           {
               tooltip += string.Format(" [{0}] ", (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Warning"));
           }

           if (diskVolume.HardwareStatus == HardwareStatus.Degraded)
           {
               tooltip += string.Format(" [{0}] ", (string)HttpContext.GetGlobalResourceObject("Messages", "Text_HWStatus_Degraded"));
           }

           if (diskVolume.HardwareStatus == HardwareStatus.Faulted)
           {
               tooltip += string.Format(" [{0}] ", (string)HttpContext.GetGlobalResourceObject("Messages", "Text_HWStatus_Faulted"));
           }

           if (diskVolume.HardwareStatus == HardwareStatus.Ready)
           {
               tooltip += string.Format(" [{0}] ", (string)HttpContext.GetGlobalResourceObject("Messages", "Text_HardwareStatus_Ready"));
           }

           if (diskVolume.HardwareStatus == HardwareStatus.Unknown)
           {
               tooltip += string.Format(" [{0}] ", (string)HttpContext.GetGlobalResourceObject("Messages", "Text_Unknown"));
           }

           return tooltip;
       }

       /// <summary>
       /// create StoragePool ResourceToolTip
       /// </summary>
       /// <param name="storagePool"></param>
       /// <returns></returns>
       public static string GetResourceTooltip(StoragePool storagePool)
       {
           // Hardware status only; the four exact comparisons can match at most one value, so at
           // most one label follows the name.
           string tooltip = storagePool.Name;

           if (storagePool.HardwareStatus == HardwareStatus.Degraded)
           {
               tooltip += string.Format(" [{0}] ", (string)HttpContext.GetGlobalResourceObject("Messages", "Text_HWStatus_Degraded"));
           }

           if (storagePool.HardwareStatus == HardwareStatus.Faulted)
           {
               tooltip += string.Format(" [{0}] ", (string)HttpContext.GetGlobalResourceObject("Messages", "Text_HWStatus_Faulted"));
           }

           if (storagePool.HardwareStatus == HardwareStatus.Ready)
           {
               tooltip += string.Format(" [{0}] ", (string)HttpContext.GetGlobalResourceObject("Messages", "Text_HardwareStatus_Ready"));
           }

           if (storagePool.HardwareStatus == HardwareStatus.Unknown)
           {
               tooltip += string.Format(" [{0}] ", (string)HttpContext.GetGlobalResourceObject("Messages", "Text_Unknown"));
           }

           return tooltip;
       }

       /// <summary>
       /// 获得开机时间
       /// </summary>
       /// <param name="uptime"></param>
       public static string GetTimeSpan(TimeSpan uptime)
       {
           // Shows only the largest non-zero unit through its format string, so 2 days 5 hours is
           // shown as 2 days; zero or negative spans give an empty string, as does a positive span
           // shorter than one second.
           if (uptime.Ticks <= 0)
           {
               return "";
           }
           if (uptime.Days > 0)
           {
               return string.Format(Messages.Text_BootTimeFormat_Day, uptime.Days);
           }
           if (uptime.Hours > 0)
           {
               return string.Format(Messages.Text_BootTimeFormat_Hours, uptime.Hours);
           }
           if (uptime.Minutes > 0)
           {
               return string.Format(Messages.Text_BootTimeFormat_Minutes, uptime.Minutes);
           }
           if (uptime.Seconds > 0)
           {
               return string.Format(Messages.Text_BootTimeFormat_Seconds, uptime.Seconds);
           }
           return "";
       }

       /// <summary>
       /// get string with separator
       /// </summary>
       /// <param name="array"></param>
       /// <param name="separator"></param>
       /// <returns></returns>
       public static string GetStringWithSeparator(String[] array, string separator)
       {
           // Joins the non-empty entries, each followed by separator, then TrimEnd removes
           // trailing characters that occur in separator, dropping the last separator. Example:
           // {"a", "", "b"} with ", " gives "a, b".
           StringBuilder stringBuilder = new StringBuilder("");
           array.ToString();
           for (int index = 0; index < array.Length; index++)
           {
               if (!string.IsNullOrEmpty(array[index]))
               {
                   stringBuilder.Append(array[index]).Append(separator);
               }
           }
           return stringBuilder.ToString().TrimEnd(separator.ToCharArray());
       }

       /// <summary>
       /// 通过Id判断树中的节点是物理分组还是物理服务器操作分组
       /// </summary>
       /// <param name="targetObjectId"></param>
       /// <returns></returns>
       public static ZenvoNor.ElementType GetTreeNodeTypeById(string targetObjectId)
       {
           // Looks up the node in the current tree and maps its node type: SmartGroup to
           // PhysicalGroup, OperationGroup to ServerGroup, and anything else, or a value that is
           // not a TALTANORNode, to Unknown. The id must exist in the tree, since node is used
           // directly.
           IPerspectiveManager perspectiveManager = System.Web.HttpContext.Current.Session["PerspectiveManager"] as IPerspectiveManager;
           IPerspective perspective = perspectiveManager.CurrentPerspective;
           DefaultView view = perspective.Views["CENTER"] as DefaultView;
           TALTANORTreeView taltanorTree = view.Views["WEST"] as TALTANORTreeView;

           TALTANORTree tree = taltanorTree["TreeModel"] as TALTANORTree;
           TALTANORTreeNode node = tree.GetTreeNodeById(targetObjectId);
           TALTANORNode sNode = node.Value as TALTANORNode;

           if (sNode != null)
           {
               if (NodeType.SmartGroup == sNode.NodeType)
               {
                   return ZenvoNor.ElementType.PhysicalGroup;
               }
               if (NodeType.OperationGroup == sNode.NodeType)
               {
                   return ZenvoNor.ElementType.ServerGroup;
               }
           }

           return ZenvoNor.ElementType.Unknown;
       }

       public static string GetLunStatusString(LunStatus lunstatus)
       {
           String status = "";
           // Values outside the four cases give an empty string; None shows the shared none symbol
           // rather than a status text.
           switch (lunstatus)
           {
               case LunStatus.Clean:
                   status = Messages.Text_LunStatus_Clean;
                   break;

               case LunStatus.Dirty:
                   status = Messages.Text_LunStatus_Dirty;
                   break;

               case LunStatus.InUse:
                   status = Messages.Text_LunStatus_InUse;
                   break;

               case LunStatus.None:
                   status = Messages.Symbol_None;
                   break;
           }
           return status;
       }

       /// <summary>
       /// 获得本地化ResourceManageStatus展示
       /// </summary>
       /// <param name="managedSubStatus"></param>
       /// <param name="managedStatus"></param>
       /// <returns></returns>

       public static TALTANORTableCell CreateResourceManageStatusCell(ManagedSubStatus managedSubStatus, ManagedStatus managedStatus)
       {
           TALTANORTableCell cell = null;

           // DeletePending takes precedence over the managed state and shows the not-available
           // text with a warning image and tooltip; otherwise a plain text cell shows managed or
           // unmanaged.
           if ((managedSubStatus & ManagedSubStatus.DeletePending) == ManagedSubStatus.DeletePending)
           {
               cell = TALTANORTableCell.CreateImageTextCell(Messages.Text_NotAvailable, Images.Img_Warning, Messages.Text_ResourceManageStatus_Tooltip);
           }
           else
           {
               if (managedStatus == ManagedStatus.Managed)
               {
                   cell = TALTANORTableCell.CreateTextCell(Messages.Text_ManagedStatus);
               }
               else
               {
                   cell = TALTANORTableCell.CreateTextCell(Messages.TextUnManagedStatus);
               }
           }
           return cell;
       }

       /// <summary>
       /// 获得本地化SummaryStatus展示
       /// </summary>
       /// <param name="summaryStatus"></param>
       /// <returns></returns>

       public static TALTANORTableCell CreateSummaryStatusCell(SummaryStatus summaryStatus)
       {
           TALTANORTableCell cell = new TALTANORTableCell();

           // Checks Normal, Error, Warning in that order; Error shows the faulted text and Warning
           // the degraded text. Other statuses return the empty cell made by the default
           // constructor, not null.
           if ((summaryStatus & SummaryStatus.Normal) == SummaryStatus.Normal)
           {
               cell = TALTANORTableCell.CreateImageTextCell(Messages.Text_SummaryStatus_Normal, Images.Img_Resource_Normal, Messages.Text_SummaryStatus_Normal);
           }
           else if ((summaryStatus & SummaryStatus.Error) == SummaryStatus.Error)
           {
               cell = TALTANORTableCell.CreateImageTextCell(Messages.Text_Faulted, Images.Img_Resource_Error, Messages.Text_Faulted);
           }
           else if ((summaryStatus & SummaryStatus.Warning) == SummaryStatus.Warning)
           {
               cell = TALTANORTableCell.CreateImageTextCell(Messages.Text_Degraded, Images.Img_Warning, Messages.Text_Degraded);
           }
           return cell;
       }

       /// <summary>
       /// 获得本地化硬件状态
       /// </summary>
       /// <param name="hardwareStatus"></param>
       /// <returns></returns>
       public static TALTANORTableCell CreateHardwareStatusCell(HardwareStatus hardwareStatus)
       {
           TALTANORTableCell cell = new TALTANORTableCell();

           // Exact matches on Ready, Faulted and Degraded; other values, such as Unknown, return
           // the empty default cell. CreateOperationalStatusCell below tests the same values but
           // labels Faulted and Degraded with the error and warning texts.
           if (hardwareStatus == HardwareStatus.Ready)
           {
               cell = TALTANORTableCell.CreateImageTextCell(Messages.Text_HardwareStatus_Ready, Images.Img_Resource_Normal, Messages.Text_HardwareStatus_Ready);
           }
           else if (hardwareStatus == HardwareStatus.Faulted)
           {
               cell = TALTANORTableCell.CreateImageTextCell(Messages.Text_Faulted, Images.Img_Resource_Error, Messages.Text_Faulted);
           }
           else if (hardwareStatus == HardwareStatus.Degraded)
           {
               cell = TALTANORTableCell.CreateImageTextCell(Messages.Text_Degraded, Images.Img_Warning, Messages.Text_Degraded);
           }
           return cell;
       }

       /// <summary>
       /// 获得本地化操作状态
       /// </summary>
       /// <param name="operationalStatus"></param>
       /// <returns></returns>
       public static TALTANORTableCell CreateOperationalStatusCell(HardwareStatus operationalStatus)
       {
           TALTANORTableCell cell = new TALTANORTableCell();

           if (operationalStatus == HardwareStatus.Ready)
           {
               cell = TALTANORTableCell.CreateImageTextCell(Messages.Text_HardwareStatus_Ready, Images.Img_Resource_Normal, Messages.Text_HardwareStatus_Ready);
           }
           else if (operationalStatus == HardwareStatus.Faulted)
           {
               cell = TALTANORTableCell.CreateImageTextCell(Messages.Text_Error, Images.Img_Resource_Error, Messages.Text_Error);
           }
           else if (operationalStatus == HardwareStatus.Degraded)
           {
               cell = TALTANORTableCell.CreateImageTextCell(Messages.Text_Warning, Images.Img_Warning, Messages.Text_Warning);
           }
           return cell;
       }

       /// <summary>
       /// 检查license是否是VPCCS或者VPCCSS
       /// </summary>
       /// <returns></returns>
       public static Boolean CheckVPCC()
       {
           Boolean isVPCC = false;

           // License data comes from the ILicenseManager object in the Spring context; the edition
           // counts as VPCC when either the VpccStarter or the VpccStandard flag is fully set, and
           // a null summary gives false.
           ILicenseManager liceneseManager = GetManagerByType(typeof(ILicenseManager).Name) as ILicenseManager;

           License licSummary = liceneseManager.GetLicenseSummary();
           if (licSummary != null)
           {
               if (((licSummary.Edition & EditionLicense.VpccStarter) == EditionLicense.VpccStarter)
                       || ((licSummary.Edition & EditionLicense.VpccStandard) == EditionLicense.VpccStandard))
               {
                   isVPCC = true;
               }
           }
           return isVPCC;
       }

       /// <summary>
       /// 小Net管理器分享级别转化为文本
       /// </summary>
       /// <param name="type"></param>
       /// <returns></returns>
       public static string ResourcePoolTypeToString(ResourcePoolType type)
       {
           String ret = "";
           // Shared maps to public and Dedicated to private; any other value gives an empty
           // string.
           switch (type)
           {
               case ResourcePoolType.Shared:
                   ret = "public";
                   break;
               case ResourcePoolType.Dedicated:
                   ret = "private";
                   break;
           }
           return ret;
       }

       /// <summary>
       /// 掩码转换为int
       /// </summary>
       /// <param name="subnetmask"></param>
       /// <returns></returns>
       public static int ChangeSubnetmaskToInt(String subnetmask)
       {
           int sum = 0;
           if (subnetmask != null && subnetmask.Contains("."))
           {
               string[] arrSubnetmask = subnetmask.Split('.');
               foreach (string strSubnetmask in arrSubnetmask)
               {
                   string binary = (Convert.ToString(long.Parse(strSubnetmask), 2));
                   binary = binary.Replace("0", "");
                   sum += binary.Length;
               }
           }
           return sum;
       }

       /// <summary>
       /// create SelectComboBox for KeyboardLayout
       /// </summary>
       /// <param name="comboBoxId"></param>
       /// <param name="selectedKeyboardLanguage"></param>
       /// <returns></returns>
       public static TALTANORMenu CreateKeyboardSelectComboBox(string comboBoxId, string selectedKeyboardLanguage)
       {

           TALTANORMenu taltanorMenu = new TALTANORMenu();
           taltanorMenu.id = comboBoxId;

           // Reads the list from Common/Console.KeyboardLayout.KeyboardLayoutIds with
           // DefaultKeyBoardLayoutIds as default, and each id is both text and action. Unlike the
           // page-size box, every entry equal to selectedKeyboardLanguage is marked, and nothing
           // is selected when none matches.
           string keyboardLayoutIds = CustomConfigManager.Instance.GetStringValue("Common", "Console.KeyboardLayout.KeyboardLayoutIds", DefaultKeyBoardLayoutIds);
           string[] arrayKeyboardLayoutIds = TALTANORUtility.StringSplit(keyboardLayoutIds);
           if (arrayKeyboardLayoutIds == null)
           {
               arrayKeyboardLayoutIds = TALTANORUtility.StringSplit(DefaultKeyBoardLayoutIds);
           }

           for (int i = 0; i < arrayKeyboardLayoutIds.Length; i++)
           {
               TALTANORMenuItem menuItem = new TALTANORMenuItem();
               menuItem.name = arrayKeyboardLayoutIds[i];
               menuItem.action = arrayKeyboardLayoutIds[i];
               menuItem.id = comboBoxId + "option" + arrayKeyboardLayoutIds[i];
               if (selectedKeyboardLanguage != null && selectedKeyboardLanguage.Equals(arrayKeyboardLayoutIds[i]))
               {
                   menuItem.selected = true;
               }
               taltanorMenu.Add(menuItem);
           }

           return taltanorMenu;
       }
    }
}
