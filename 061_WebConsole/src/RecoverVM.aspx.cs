using System;

using System.Web.UI;
using System.Web.UI.WebControls;
using log4net;
using WebConsole.Web.Util;


using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web;
using System.Xml.Xsl;
using System.Web;

using ZenvoNor;
using ZenvoNor.Model;

/// <summary>
/// ファイル名   ：RecoverVM.aspx.cs<br />
/// 画面ID      ：OJ3190<br />
/// 画面名      ：VM配備ロールバック確認ウィンドウ<br />
/// 機能説明    ：本クラスはVM配備ロールバック確認ウィンドウを表す<br>
/// </summary>
public partial class Operating_RecoverVM : TALTANORPage
{
#region Page_Load
    /// <summary>
    /// Pageのロードを実現
    /// </summary>
    /// <param name="sender">イベントの発信元</param>
    /// <param name="e">イベント パラメータ</param>
    protected void Page_Load(object sender, EventArgs e)
    {


    }
#endregion
}
