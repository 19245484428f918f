/*
 * Code-behind for the physical group detail page; its empty Page_Load adds no server-side work.
 */
using System;

using System.Web.UI;
using System.Web.UI.WebControls;

using log4net;

using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Web.Util;

public partial class Resource_Machine_PhysicalGroupDetail : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
