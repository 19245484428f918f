/*
 * Code-behind whose Page_Load is empty, so the page's behavior comes from its markup and the
 * TALTANORPage base class.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;
using WebConsole.Perspective.Common;


using WebConsole.Perspective.Resource;

public partial class Virtual_CreateImage : TALTANORPage,System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }

}
