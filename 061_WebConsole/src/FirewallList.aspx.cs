/*
 * Derives from TALTANORPage, and its Page_Load performs no work for any request.
 */
using System;
using System.Web;
using WebConsole.Web.Util;

/// <summary>
/// Represents a set of firewall list page.
/// </summary>
public class Resource_Network_FirewallList : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
