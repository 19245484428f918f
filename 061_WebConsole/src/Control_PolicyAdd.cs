/*
 * Policy-add page with an empty load handler, relying entirely on TALTANORPage.
 */
using System;

using log4net;

using ZenvoNor.Model;
using WebConsole.Serialize;
using WebConsole.Business;
using WebConsole.Web.Util;

public partial class Control_PolicyAdd : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
