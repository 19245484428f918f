/*
 * Code-behind with session access whose Page_Load does nothing, leaving all content to the markup
 * and the base class.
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


public partial class Virtual_DatastoreSetting : TALTANORPage, IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
   
}
