/*
 * Empty code-behind: Page_Load does no work, leaving behavior to the markup and TALTANORPage.
 */
using System;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;
using ZenvoNor;


using WebConsole.Perspective.Resource;


public partial class Virtual_VMExport : TALTANORPage,System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
