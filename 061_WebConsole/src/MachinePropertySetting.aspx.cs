/*
 * Machine property setting page code-behind; its load handler is empty and runs no code.
 */
using System;
using System.Web.UI;

using WebConsole.Web.Util;
using ZenvoNor;
using ZenvoNor.Model;
using System.Web.Script.Serialization;

public partial class Resource_Machine_MachinePropertySetting : TALTANORPage
{
    protected void Page_Load(object sender, System.EventArgs e)
    {
    }
}
