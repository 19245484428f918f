/*
 * A TALTANORPage subclass whose Page_Load does nothing for any request.
 */
using System;
using System.Web;
using WebConsole.Web.Util;

/// <summary>
/// switch detail page.
/// </summary>
public class Resource_Network_SwitchDetail : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
