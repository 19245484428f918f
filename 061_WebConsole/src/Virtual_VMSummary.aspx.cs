/*
 * Code-behind for the VirtualSummary class, deriving from TALTANORPage with session access;
 * Page_Load is empty and prepares nothing for the markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;
using WebConsole.Perspective.Common;
using WebConsole.Perspective.Resource;

public partial class VirtualSummary : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
