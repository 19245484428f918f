using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Dynamic;
using System.Web.Script.Serialization;
using System.Security.Authentication;

using System.Net.Sockets;

public partial class Operating_Dashboard : TALTANORPage
{
    /// <summary>
    /// Does nothing on load; the page adds no server-side logic on top of TALTANORPage.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
