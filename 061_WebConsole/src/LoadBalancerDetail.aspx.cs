using System;
using System.Web;
using WebConsole.Web.Util;

/// <summary>
/// Load balancer detail page.
/// </summary>
public class Resource_Network_LoadBalancerDetail : TALTANORPage
{
   /// <summary>
    /// Page load.
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">e</param>
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
