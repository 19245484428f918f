/*
 * Defines a TALTANORPage subclass whose Page_Load is empty, adding no load-time logic of its own.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Monitor_DisabledEventManagement : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
