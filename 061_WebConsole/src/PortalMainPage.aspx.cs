/*
 * Page class with an empty load handler, so no request handling runs in this code. Profile and
 * ApplicationInstance are re-exposed through casts of the context's objects, which throw if those
 * objects are of other types.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using ZenvoNor.UniversalConnector;
using WebConsole;
using WebConsole.Business;
using log4net;
using System.IO.Compression;
using ZenvoNor.Model;

public partial class Portal_PortalMainPage : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
