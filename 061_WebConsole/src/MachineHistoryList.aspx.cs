using System;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using log4net;
using WebConsole.Web;
using WebConsole.Web.Util;

public partial class Operating_GroupTab_MachineHistoryList : TALTANORPage
{
    /// <summary>
    /// ページの初期化を行います。
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        
    }
}
