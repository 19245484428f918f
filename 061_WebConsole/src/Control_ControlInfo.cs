/*
 * Page class whose load handler does nothing, so it only has the behaviour of TALTANORPage.
 */
using System;
using log4net;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using WebConsole.Business;
using ZenvoNor.Model;
using Resources;

public partial class Control_ControlInfo : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
