/*
 * Code-behind for a page with an empty load handler; it only exposes the request's profile and
 * application instance as DefaultProfile and global_asax, and either cast throws
 * InvalidCastException if the context holds another type.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ASP;

public partial class Resource_Profile_HostProfileList : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected DefaultProfile Profile
    {

        get{return (DefaultProfile)this.Context.Profile;}
    }

    protected global_asax ApplicationInstance
    {

        get{return (global_asax)this.Context.ApplicationInstance;}
    }
}
