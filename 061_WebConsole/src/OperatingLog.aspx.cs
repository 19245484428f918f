/*
 * Defines a TALTANORPage subclass whose Page_Load handler is empty, so this class contributes no
 * load-time logic of its own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class OperatingLog : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
