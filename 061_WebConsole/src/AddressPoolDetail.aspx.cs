/*
 * A TALTANORPage subclass whose Page_Load does nothing on any request.
 */
using System;
using System.Web;
using WebConsole.Web.Util;

/// <summary>
/// AddressPool detail page.
/// </summary>
public class Resource_Network_AddressPoolDetail : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
