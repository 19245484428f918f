/*
 * A TALTANORPage subclass with an empty Page_Load, so no request work happens here.
 */
using System;
using System.Web;
using WebConsole.Web.Util;

/// <summary>
/// Represents a set of virtual network detail page.
/// </summary>
public class Resource_Network_NetworkDetail : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
