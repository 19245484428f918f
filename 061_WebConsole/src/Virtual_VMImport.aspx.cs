/*
 * Page class on TALTANORPage requiring session state; its load handler is empty, so nothing is
 * read from the request or written to the response here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using WebConsole.Web.Util;
using WebConsole.Web;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Perspective.Common;
using ZenvoNor.Model;
using ZenvoNor;


using WebConsole.Perspective.Resource;

public partial class Virtual_VMImport :  TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
    
}
