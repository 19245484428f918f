/*
 * Page whose empty load handler adds nothing to what TALTANORPage provides.
 */
using System;
using WebConsole.Business;
using WebConsole.Web.Util;

public partial class Control_EnvironmentSetting : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
