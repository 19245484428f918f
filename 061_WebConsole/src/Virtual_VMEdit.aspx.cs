/*
 * Page class with session access and an empty Page_Load that adds no server logic.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using WebConsole.Web.Util;
using WebConsole.Web;
using ZenvoNor.Model;

public partial class Virtual_VMEdit : TALTANORPage,IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
