/*
 * Subclasses TALTANORPage and leaves Page_Load empty, so it adds no behavior of its own.
 */
using System;
using System.Web;
using WebConsole.Web.Util;

/// <summary>
/// Represents a set of load balancer list page.
/// </summary>
public class Resource_Network_LoadBalancerList : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
