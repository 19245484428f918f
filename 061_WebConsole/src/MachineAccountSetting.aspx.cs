using System;

using System.Web.UI;
using System.Web.UI.WebControls;

using log4net;

using ZenvoNor.Model;
using ZenvoNor;
using WebConsole.Business;
using WebConsole.Web.Util;

public partial class Resource_Machine_MachineAccountSetting : TALTANORPage
{
    /// <summary>
    /// ページの初期化を行います。
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
