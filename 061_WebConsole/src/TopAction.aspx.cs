/*
 * Switches the session's perspective to the requested name and sends a one-space body. Requesting
 * the current perspective changes nothing.
 */
using System;
using WebConsole.Web.Util;
using WebConsole.Plugins;
using WebConsole.Serialize;
using WebConsole.Business;
using ZenvoNor.Model;

public partial class Common_MainPage_Action_TopAction : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        ChangePerspective();
        Response.Write(" ");
    }

    /// <summary>
    /// 切换视图
    /// </summary>    
    private void ChangePerspective()
    {
        String perspectiveName = Request["PerspectiveName"];


        IPerspectiveManager perspectiveManager = Session["PerspectiveManager"] as IPerspectiveManager;
        IPerspective currentPerspective = perspectiveManager.CurrentPerspective;

        if (currentPerspective.Name == perspectiveName)
        {
            return;
        }

        // Dropping the stored selection makes the tree panel fall back to the root node of the new
        // perspective's tree.
        Session.Remove("selectedTreeNodeId");

        perspectiveManager.ChangePerspective(perspectiveName);

    }
}
