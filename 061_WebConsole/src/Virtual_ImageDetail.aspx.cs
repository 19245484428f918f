/*
 * Code-behind whose load handler is empty; any behavior comes from the markup and the TALTANORPage
 * base class.
 */
using System;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;
using ZenvoNor;


using WebConsole.Perspective.Common;
using WebConsole.Perspective.Resource;

public partial class Virtual_ImageDetail : TALTANORPage,System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
