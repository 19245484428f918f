/*
 * Page class on TALTANORPage that requires session state; Page_Load is empty, so no request
 * parameters are read here.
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



public partial class Virtual_DeleteImage : TALTANORPage, IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
