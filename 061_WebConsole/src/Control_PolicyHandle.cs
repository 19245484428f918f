/*
 * Policy-handle page whose load handler is empty, so only TALTANORPage's behaviour applies.
 */
using System;

using log4net;

using ZenvoNor.Model;
using WebConsole.Serialize;
using WebConsole.Business;
using WebConsole.Web.Util;

public partial class Control_PolicyHandle : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }

}
