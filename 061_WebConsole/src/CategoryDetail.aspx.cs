using System;

using System.Web.UI;
using System.Web.UI.WebControls;
using log4net;
using WebConsole.Web.Util;
using System.Web;

using WebConsole.Business;
using WebConsole.Serialize;

using ZenvoNor;
using ZenvoNor.Model;

/// <summary>
/// ファイル名   ：CategoryDetail.aspx.cs<br />
/// 画面ID      ：OJ3020<br />
/// 画面名      ：カテゴリ情報参照ウィンドウ<br />
/// 機能説明    ：本クラスはカテゴリ情報参照ウィンドウを表す<br>
/// </summary>
public partial class Operation_CategoryDetail : TALTANORPage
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
