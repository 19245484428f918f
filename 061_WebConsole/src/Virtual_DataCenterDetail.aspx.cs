/*
 * Page class with read-write session access through IRequiresSessionState; its Page_Load adds no
 * server-side logic to the markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using WebConsole.Web.Util;
using WebConsole.Web;
using WebConsole.Perspective.Resource;
using WebConsole.Perspective.Common;

public partial class Virtual_DataCenterDetail : TALTANORPage, IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
