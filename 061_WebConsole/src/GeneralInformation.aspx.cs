using System;
using System.Web.UI;

using ZenvoNor.Model;

using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using WebConsole.Web;
public partial class Operating_GroupTab_GeneralInfo : TALTANORPage
{
    /// <summary>
    /// ページの初期化を行います。
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        
    }
}
