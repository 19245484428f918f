/*
 * Code-behind for a tab page whose Page_Load does nothing, so the page contributes no server-side
 * behavior of its own beyond what its base page class supplies.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Profile;
using ZenvoNor.UniversalConnector;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Web.Util;
using log4net;

public partial class Resource_Machine_IpmiInformation_SensorTab : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
