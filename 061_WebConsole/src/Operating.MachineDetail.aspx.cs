using System;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using ZenvoNor;
using ZenvoNor.Model;

/// <summary>
/// ファイル名   ：MachineDetail.aspx.cs<br />
/// 画面ID      ：OJ3100<br />
/// 画面名      ：物理マシン情報画面<br />
/// 機能説明    ：本クラスは物理マシン情報画面を表す<br>
/// </summary>

public partial class Operating_MachineDetail : TALTANORPage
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
