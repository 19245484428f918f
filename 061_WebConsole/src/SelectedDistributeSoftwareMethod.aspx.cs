using System;

using System.Web.UI;
using System.Web.UI.WebControls;
using log4net;
using WebConsole.Web.Util;
using System.Web;

using WebConsole.Business;
using WebConsole.Serialize;


/// <summary>
/// ファイル名   ：SelectedDistributeSoftwareMethod.aspx.cs<br />
/// 画面ID      ：OJ3130<br />
/// 画面名      ：実行反映方法選択ウィンドウ<br />
/// 機能説明    ：本クラスは実行反映方法選択ウィンドウを表す<br>
/// </summary>
public partial class Operating_SelectedDistributeSoftwareMethod : TALTANORPage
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
