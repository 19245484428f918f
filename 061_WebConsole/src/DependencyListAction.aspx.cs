/*
 * Serves the dependency settings list page as JSON. Page_Load reads the "action" request value and
 * can add or delete settings through the shared environment manager. After a matched action it
 * rebuilds the list table into a Hashtable and writes that Hashtable out through the JSON
 * serializer. Add and delete run before the table is rebuilt, so the response already shows the
 * change. The nested table model turns each DependencySetting into six cells: the name, four
 * operation flags and an edit link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.SessionState;
using System.Web.Profile;
using System.Collections;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor.Model;
using WebConsole.Business;
using ZenvoNor;

/// <summary>
/// クラウド運用の変更時の依存関係画面、一覧画面を制御します。
/// </summary>
public class Operating_Action_DependencyListAction : TALTANORPage, IRequiresSessionState
{
    /// <summary>
    /// Static, so every request shares one manager, looked up once by the interface name; the "as"
    /// cast gives null if the lookup returns some other type.
    /// </summary>
    private static IEnvironmentSettingManager environmentManager
    = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name)
        as IEnvironmentSettingManager;

    /// <summary>
    /// Static and read through HttpContext so the nested table model, which has no page instance,
    /// can put the current request's "id" into its edit links.
    /// </summary>
    private static string operationRootId
    {
        get { return System.Web.HttpContext.Current.Request["id"]; }
    }

    /// <summary>
    /// JavaScript の文字列リテラル内に埋め込むために値をエンコードします。
    /// </summary>
    /// <param name="value">埋め込む値</param>
    /// <returns>エンコードされた値</returns>
    private static string EncodeForScriptLiteral(string value)
    {
        return System.Web.HttpUtility.JavaScriptStringEncode(value).Replace("%", "\\u0025");
    }

    #region ページロード

    /// <summary>
    /// ページ ロード イベント
    /// </summary>
    /// <param name="sender">イベント ソース</param>
    /// <param name="e">イベント引数</param>
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable json = new Hashtable();
        // There is no default branch, so an absent or unknown action serializes an empty
        // Hashtable.
        switch (Request["action"])
        {
            case "show":
                InitDependencyListTable(json);
                // Only "show" adds the page size combo box and the node path; add and delete
                // return just the refreshed table.
                json.Add("dependencypagesizecombobox",
                TALTANORUtility.CreatePageSizeSelectComboBox("dependencypagesizecombobox", string.Empty, "Operting", "DependencyList.PageSizes"));
                json.Add("nodepath",
                WebConsole.Web.Util.TALTANORUtility.GetNodepath(Request["id"],
                                                           Resources.Messages.MenuItem_Dependency,
                                                           "javascript:return void(0);"));
                break;
            case "add":
                AddDependencySetting();
                InitDependencyListTable(json);
                break;
            case "delete":
                DeleteDependencySetting();
                InitDependencyListTable(json);
                break;
        }
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(json));

    }

    /// <summary>
    /// 変更時の依存関係一覧
    /// </summary>
    /// <param name="serializerData">依存関係が格納されたhash</param>
    private void InitDependencyListTable(Hashtable serializerData)
    {
        // A null enumeration is treated as an empty list, so the table is still built with zero
        // rows.
        IEnumerable<DependencySetting> tmp = environmentManager.EnumerateDependencySetting();
        List<DependencySetting> dependencyList = new List<DependencySetting>();
        if (tmp != null)
        {
            dependencyList = new List<DependencySetting>(tmp);
        }
        DependencySetting[] dependencySettings = dependencyList.ToArray();
        serializerData.Add("dependencylisttable", CreateDependencyListTable(dependencySettings));
    }

    /// <summary>
    /// 変更時の依存関係一覧作成
    /// </summary>
    /// <param name="dependencySettings">依存関係のオブジェクト</param>
    private TALTANORTableView CreateDependencyListTable(DependencySetting[] dependencySettings)
    {
        // Six columns, matching cases 0 to 5 in ConvertToCell.
        DependencyTableModel model = new DependencyTableModel(6);
        // Row ids come from GetRowsId in the same order as the settings, so index i of both arrays
        // refers to the same setting.
        model.SetObjects(dependencySettings, GetRowsId(dependencySettings));
        // Uses the request's "maxrow" with the same configuration keys as the page size combo box
        // built for "show".
        int pageSize = TALTANORUtility.GetCurrentPageSize(Request["maxrow"], "Operting", "DependencyList.PageSizes");
        TALTANORTableView tableView = TALTANORUtility.CreateTALTANORTableView(model, pageSize);

        // Sorts on column 0, whose sort value ConvertToCell sets to the name text.
        tableView.tableModel.Sort(0, true);

        TALTANORUtility.SaveDetailTableView(tableView, "dependencytable", true);

        return tableView;
    }

    /// <summary>
    /// objectから行IDを取得
    /// </summary>
    /// <param name="files">依存関係のオブジェクト</param>
    /// <returns>行ID</returns>
    private string[] GetRowsId(DependencySetting[] files)
    {
        List<string> rowsId = new List<string>();

        if (files != null)
        {
            for (int i = 0; i < files.Length; i++)
            {
                // One id per setting, taken from its Identifier, so the ids line up with the
                // objects passed to SetObjects.
                rowsId.Add(TALTANORUtility.GuidToString(files[i].Identifier));
            }
        }

        return rowsId.ToArray();
    }
    #endregion

    #region 依存関係の実装
    /// <summary>
    /// 依存関係の追加
    /// </summary>
    private void AddDependencySetting()
    {
        DependencySetting dependencySetting = new DependencySetting();
        // An empty or missing name leaves the Name that the new DependencySetting already holds.
        if (!string.IsNullOrEmpty(Request["dependname"])) { dependencySetting.Name = Request["dependname"]; }

        // A new setting is enabled for all operations with no auto or weak dependency, so every
        // operation column shows the enabled image.
        dependencySetting.Enabled = DependencyOperationType.All;
        dependencySetting.AutoDependency = DependencyOperationType.None;
        dependencySetting.WeakDependency = DependencyOperationType.None;
        
        environmentManager.CreateDependencySetting(dependencySetting);
    }
    /// <summary>
    /// 依存関係の削除
    /// </summary>
    private void DeleteDependencySetting()
    {
        // Without ids the manager is not called, and the list is simply rebuilt.
        if (string.IsNullOrEmpty(Request["deleteids"])) { return; }

        // The format of "deleteids" is whatever StringToGuidArray parses; all parsed ids go to the
        // manager in one call.
        Guid[] operationIds = TALTANORUtility.StringToGuidArray(Request["deleteids"]);
        environmentManager.DeleteDependencySetting(operationIds);
    }

    #endregion

    #region モデル
    /// <summary>
    /// 依存関係一覧モデル
    /// </summary>
    private class DependencyTableModel : TALTANORTableModel
    {
        /// <summary>初期化</summary>
        public DependencyTableModel(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// 値にアクセスしてテーブルセルを返す
        /// </summary>
        /// <param name="obj">参照する値</param>
        /// <param name="column">列</param>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            // The "as" cast yields null for an object that is not a DependencySetting.
            DependencySetting dependencySetting = obj as DependencySetting;
            switch (column)
            {

                case 0:
                    cell = TALTANORTableCell.CreateTextCell(dependencySetting.Name);
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    cell = CreateOperationCell("StartUp", dependencySetting.Enabled);
                    break;
                case 2:
                    cell = CreateOperationCell("ShutDown", dependencySetting.Enabled);
                    break;
                case 3:
                    cell = CreateOperationCell("Reboot", dependencySetting.Enabled);
                    break;
                case 4:
                    cell = CreateOperationCell("EvacuateVM", dependencySetting.Enabled);
                    break;
                case 5:
                    // The identifier uses format "N" (32 hex digits, no hyphens). The same id and
                    // rootId are sent both as the view's parameters and as its action parameters.
                    string editLink = "javascript:openSettingView('Operating/Dependency.aspx', "
                                      + "'Operating/Action/DependencyAction.aspx'"                                
                                      + ",{parameters:{action : 'show',id :'"
                                      + dependencySetting.Identifier.ToString("N") + "', rootId : '"
                                      + EncodeForScriptLiteral(operationRootId) + "'},actionParameters:{action : 'show',id :'"
                                      + dependencySetting.Identifier.ToString("N") + "', rootId : '"
                                      + EncodeForScriptLiteral(operationRootId) + "'}})";
                    cell = TALTANORTableCell.CreateImageLinkCell(string.Empty, editLink, Resources.Images.Img_Property, Resources.Messages.Button_Edit);
                    // Only the edit column is centered.
                    cell.css = "center";
                    break;
            }
            return cell;
        }
        /// <summary>
        /// 操作ごとのセル値を作成
        /// </summary>
        /// <param name="operation">操作名</param>
        /// <param name="operationType">有効な操作</param>
        private TALTANORTableCell CreateOperationCell(string operation , DependencyOperationType operationType)
        {
            // All short-circuits to the enabled image for every operation column without checking
            // single flags.
            if (operationType.Equals(DependencyOperationType.All)) { return TALTANORTableCell.CreateImageCell(Resources.Images.Img_Snapshot_Current, Resources.Messages.Text_Enable); }
      
            // The default is an empty text cell, so an unset flag or an unknown operation name
            // shows a blank cell.
            TALTANORTableCell cell = TALTANORTableCell.CreateTextCell(string.Empty);
            switch (operation)
            {
                case "StartUp":
                    // Each case tests its own flag. For example, Enabled = Startup | Reboot gives
                    // the image in StartUp and Reboot, and blank cells in ShutDown and EvacuateVM.
                    if ((operationType & DependencyOperationType.Startup) == DependencyOperationType.Startup)
                    { cell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Snapshot_Current, Resources.Messages.Text_Enable); }
                    break;
                case "ShutDown":
                    if ((operationType & DependencyOperationType.Shutdown) == DependencyOperationType.Shutdown) 
                    { cell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Snapshot_Current, Resources.Messages.Text_Enable); }
                    break;
                case "Reboot":
                    if ((operationType & DependencyOperationType.Reboot) == DependencyOperationType.Reboot) 
                    { cell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Snapshot_Current, Resources.Messages.Text_Enable); }
                    break;
                case "EvacuateVM":
                    if ((operationType & DependencyOperationType.Evacuate) == DependencyOperationType.Evacuate) 
                    { cell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Snapshot_Current, Resources.Messages.Text_Enable); }
                    break;
            }
            
            return cell;
        }
    }
    #endregion
}
