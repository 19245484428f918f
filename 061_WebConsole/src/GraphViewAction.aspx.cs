/*
 * Answers every graph-view request with the same fixed placeholder text, written straight to the
 * response.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using WebConsole.Web.Util;
using WebConsole.Business;
using ZenvoNor.Model;
using WebConsole.Serialize;
using ZenvoNor;
using Resources;
using System;



public partial class Operating_Action_GraphViewAction : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Write("dummy");
    }
}
