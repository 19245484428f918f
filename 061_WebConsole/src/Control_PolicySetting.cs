/*
 * Policy-setting page whose load handler does nothing beyond what TALTANORPage provides.
 */
using System;

using log4net;

using WebConsole.Serialize;
using WebConsole.Business;
using WebConsole.Web.Util;

public partial class Control_PolicySetting : TALTANORPage
{
	protected void Page_Load(object sender, EventArgs e)
	{
	}
}
