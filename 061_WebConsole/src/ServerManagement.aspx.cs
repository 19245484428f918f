/*
 * Defines a TALTANORPage subclass whose Page_Load handler is empty, so it adds no load-time logic
 * of its own.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Configuration;

public partial class Monitor_ServerManagement : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
