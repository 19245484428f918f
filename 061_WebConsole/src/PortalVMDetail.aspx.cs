/*
 * Page class whose Page_Load performs no work. Its two properties hide the inherited members and
 * return the context's profile and application instance cast to DefaultProfile and the global
 * application type.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using log4net;
using System.Data.SqlClient;

public partial class Portal_PortalVMDetail : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    /// <summary>
    /// To handle the request
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
