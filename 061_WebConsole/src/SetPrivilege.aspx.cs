using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Operating_SetPrivilegeaspx : TALTANORPage
{
    /// <summary>
    /// Does nothing on load; whatever the page shows comes from its markup and TALTANORPage.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
