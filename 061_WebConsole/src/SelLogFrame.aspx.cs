/*
 * Code-behind for a frame page whose Page_Load is empty, so the class adds no server-side logic
 * beyond its base page class.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Profile;

public partial class Resource_Machine_IpmiInformation_SelLogFrame : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
