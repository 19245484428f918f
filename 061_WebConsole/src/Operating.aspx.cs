/*
 * Code-behind for a page with an empty load handler, so its content comes from markup and
 * TALTANORPage.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Operating : TALTANORPage 
{
    protected void Page_Load(object sender, EventArgs e)
    { 
      
    } 
}
