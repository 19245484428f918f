using System;

using System.Web.UI;
using System.Web.UI.WebControls;
using log4net;
using WebConsole.Web.Util;
using System.Web;

using WebConsole.Business;
using WebConsole.Serialize;


/// <summary>
/// ファイル名   ：GeneralModelSetting.aspx.cs<br />
/// 画面ID      ：OJ3040<br />
/// 画面名      ：汎用モデル設定ウィンドウ<br />
/// 機能説明    ：本クラスは汎用モデル設定ウィンドウを表す<br>
/// </summary>
public partial class Operating_GeneralModelSetting : TALTANORPage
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
