/*
 * Page class with read-write session access through IRequiresSessionState; the empty Page_Load
 * prepares no data for the markup.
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

public partial class Virtual_VMPerformance : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
