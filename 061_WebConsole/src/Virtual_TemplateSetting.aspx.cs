/*
 * Code-behind with an empty Page_Load; the page relies on its markup and the TALTANORPage base.
 */
using System;
using ZenvoNor;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;


using WebConsole.Perspective.Resource;

public partial class Virtual_TemplateSetting : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{

    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
