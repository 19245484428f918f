/*
 * Page class with session access whose load handler does nothing, so no server data is prepared
 * for it.
 */
using System;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;
using ZenvoNor;


using WebConsole.Perspective.Resource;
using WebConsole.Perspective.Common;

public partial class Virtual_VMClone : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
