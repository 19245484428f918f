/*
 * Page whose load handler is empty, so TALTANORPage supplies its behaviour.
 */
using System;
using log4net;
using WebConsole.Serialize;
using WebConsole.Business;
using WebConsole.Web.Util;

public partial class Control_ManagerSetting : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
