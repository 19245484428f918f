using System;

using System.Web.UI;
using System.Web.UI.WebControls;
using log4net;
using WebConsole.Web.Util;
using System.Web;

using WebConsole.Business;
using WebConsole.Serialize;


/// <summary>
/// ファイル名   ：AddVMGroup.aspx.cs<br />
/// 画面ID      ：OJ3110<br />
/// 画面名      ：VMグループ登録ウィンドウ<br />
/// 機能説明    ：本クラスはVMグループ登録ウィンドウを表す<br>
/// </summary>
public partial class Operating_AddVMGroup : TALTANORPage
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
