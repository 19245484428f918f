/*
 * Empty code-behind: the page derives from TALTANORPage, requires session state and does no work
 * of its own on load.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;


using WebConsole.Perspective.Resource;

public partial class Virtual_CreateVMbyTemplate : TALTANORPage,System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
