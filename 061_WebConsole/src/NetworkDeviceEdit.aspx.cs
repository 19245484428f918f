/*
 * Derives from TALTANORPage, and its Page_Load does nothing.
 */
using System;
using System.Web;
using WebConsole.Web.Util;

public class Resource_Network_NetworkDeviceEdit : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
