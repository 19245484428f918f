/*
 * Page class with an empty load handler. It only offers typed casts of the request context's
 * profile and application instance, and its marker interface asks ASP.NET for session state.
 */
using System;
using System.Web;
using WebConsole.Serialize;
using WebConsole.Business;
using WebConsole.Web.Util;
using ZenvoNor.UniversalConnector;

public class JobList : TALTANORPage, System.Web.SessionState.IRequiresSessionState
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
