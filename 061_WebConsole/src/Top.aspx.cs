/*
 * Page whose GetBodyUrl returns the URL and action URL of the session perspective's CENTER view.
 */
using System;

using WebConsole;
using WebConsole.Plugins;
using WebConsole.Web;
using WebConsole.Web.Util;

public partial class Common_MainPage_Top : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Expects the session to hold a perspective manager whose current perspective has a CENTER
    /// view.
    /// </summary>
    public string[] GetBodyUrl() {
        IPerspectiveManager manager = Session["PerspectiveManager"] as IPerspectiveManager;
        IPerspective perspective = manager.CurrentPerspective;
        return new string[] { perspective.Views["CENTER"].Url, 
                              perspective.Views["CENTER"].ActionUrl };
    }
}
