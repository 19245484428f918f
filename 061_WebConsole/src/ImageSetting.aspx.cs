using System;
using System.Web.Services;
using System.Web;
using System.Web.Hosting;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Security.Authentication;

public partial class Virtual_ImageSetting : System.Web.UI.Page
{
    /// <summary>
    /// This page derives from Page rather than TALTANORPage, so nothing TALTANORPage adds applies; load does
    /// nothing.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
