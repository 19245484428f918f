/*
 * Page class whose load handler is empty, adding no load-time logic beyond its base page.
 */
using System;

public partial class Portal_PortalMainPageTab_PortalResourceInfo : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
