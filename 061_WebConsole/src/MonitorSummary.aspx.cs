/*
 * Code-behind for a page with an empty load handler. It only gives typed access to the request's
 * profile and application instance, and its marker interface gives it session state.
 */
using System;
using System.Web;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using System.Web.Services;
    using ZenvoNor.UniversalConnector;
using ZenvoNor.Model;

public class Monitor_MonitorSummary : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }
}
