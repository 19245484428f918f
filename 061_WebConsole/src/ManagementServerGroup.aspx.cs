/*
 * Defines a TALTANORPage subclass whose Page_Load handler does nothing, so this class adds no
 * server-side load logic of its own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Monitor_ManagementServerGroup : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
