using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebConsole;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor.Model;

public partial class Common_MainPage_LatestJobList : TALTANORPage
{
    /// <summary>
    /// page init event
    /// </summary>
    /// <param name="sender">event sender</param>
    /// <param name="e">event args</param>
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
