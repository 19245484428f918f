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

public partial class Virtual_VXLANScopeDetail : System.Web.UI.Page,IRequiresSessionState
{
    /// <summary>
    /// Unlike the other pages this one derives from Page rather than TALTANORPage, and its empty handler
    /// renders only the markup.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
