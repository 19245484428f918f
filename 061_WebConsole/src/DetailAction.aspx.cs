/*
 * Opens the detail area for a tree node. It records a newly chosen node in the session, then
 * resets and initialises the detail view data. Next it resolves the target page from explicit
 * request URLs or from the node's tree resource. It checks that the current user may reach that
 * page and then transfers to it with Server.Transfer.
 */
using System;
using System.Web;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using WebConsole.Perspective.Common;
using ZenvoNor;
using log4net;
using ZenvoNor.DataAccess;
using System.Security.Principal;
using System.Web.Security;

public partial class Common_MainPage_Action_DetailAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Common_MainPage_Action_DetailAction).Name);
    protected void Page_Load(object sender, EventArgs e)
    {
        String selectedTreeNodeId = Session["selectedTreeNodeId"] as String;
        // The session and table position are updated only when the request names a different node
        // that can be resolved.
        if (!String.IsNullOrEmpty(Request["id"]) && selectedTreeNodeId != Request["id"])
        {
            TALTANORTreeNode treeNode = null;
            try
            {
                treeNode = TALTANORUtility.GetSelectTreeNode(Request["id"]);
            }
            catch
            {               
                // Any failure to resolve the node is treated like a missing node, so the session
                // keeps its old selection.
                treeNode = null;
            }

            if (treeNode != null)
            {
                TALTANORUtility.UpdateTablePositionInSession(TALTANORUtility.StringToGuid(Request["id"]));
                Session["selectedTreeNodeId"] = Request["id"];
            }
        }

        //获取当前用户登录权限模式:leaf、tree、group
        ViewType viewType = TALTANORUtility.GetViewTypeByCurrentPerspective();

        // The detail data is cleared unless clearbodySession is present with a value other than
        // "true" (case-insensitive).
        if (String.IsNullOrEmpty(Request["clearbodySession"])
            || Request["clearbodySession"].ToLower() == "true")
        {
            TALTANORUtility.ClearDetailViewData();
        }

        //初始化详细信息区域数据
        TALTANORUtility.InitDetailView();
        String url = null;
        // requestUrl takes precedence over requestActionUrl. With neither, url stays null and the
        // error below is raised.
        if (!String.IsNullOrEmpty(Request["requestUrl"]))
        {
            url = GetDetailUrl(viewType);
        }
        else if (!String.IsNullOrEmpty(Request["requestActionUrl"]))
        {
            url = GetDetailActionUrl(viewType);
        }

        if (String.IsNullOrEmpty(url))
        {
            string urlMesg = (String)GetGlobalResourceObject("Messages", "Msg_Error_RequestUrlNULL");
            throw new HttpException(urlMesg);
        }

        // Makes the path app-relative: "/a/b.aspx" and "a/b.aspx" both become "~/a/b.aspx".
        if (url.StartsWith("/"))
            url = "~" + url;
        else
            url = "~/" + url;

        if (!IsUrlAccessible(url))
            throw new HttpException(403, "Forbidden");

        Server.Transfer(url);
    }

    /// <summary>
    /// The query string is cut off because the check needs a bare path. For example,
    /// "~/x.aspx?id=1" is checked as the absolute form of "~/x.aspx" against the configured URL
    /// authorization rules for this user and HTTP method.
    /// </summary>
    private bool IsUrlAccessible(String url)
    {
        int queryIndex = url.IndexOf('?');
        String path = queryIndex >= 0 ? url.Substring(0, queryIndex) : url;
        return UrlAuthorizationModule.CheckUrlAccessForPrincipal(VirtualPathUtility.ToAbsolute(path), User, Request.HttpMethod);
    }

    /// <summary>
    /// An explicit openUrl wins. Otherwise the node's resource for the current view type supplies
    /// DetailUrl.
    /// </summary>
    private String GetDetailUrl(ViewType viewType)
    {
        String url = null;
        if (!String.IsNullOrEmpty(Request["openUrl"]))
        {
            url = Request["openUrl"];
        }
        else
        {
            TALTANORTreeNode node = TALTANORUtility.GetSelectTreeNode(Request["id"]);
            ITreeNodeResource res = TALTANORTreeUtil.GetTreeResource(viewType, node.Value);
            url = res.DetailUrl;
        }
        return url;
    }
    /// <summary>
    /// Same lookup as GetDetailUrl, but it uses openActionUrl and DetailActionUrl.
    /// </summary>
    private String GetDetailActionUrl(ViewType viewType)
    {
        String url = null;
        if (!String.IsNullOrEmpty(Request["openActionUrl"]))
        {
            url = Request["openActionUrl"];
        }
        else
        {
            TALTANORTreeNode node = TALTANORUtility.GetSelectTreeNode(Request["id"]);
            ITreeNodeResource res = TALTANORTreeUtil.GetTreeResource(viewType, node.Value);
            url = res.DetailActionUrl;
        }
        return url;
    }
}
