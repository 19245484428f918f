/*
 * Page class whose load handler is empty, adding no load-time logic beyond its base page.
 */
using System;
using System.Web;

public partial class Resource_Storage_RegisterDiskVolume : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
