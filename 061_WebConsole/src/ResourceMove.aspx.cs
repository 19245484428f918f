using System;

using System.Web.UI;
using System.Web.UI.WebControls;

using log4net;

using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Web.Util;

public partial class Resource_Machine_ResourceMove : TALTANORPage
{
    /// <summary>
    /// ページの初期化を行います。
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
