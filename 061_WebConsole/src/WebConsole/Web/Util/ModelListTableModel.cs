/*
 * Renders a group's model list as a four-column table. Each ServerGroup row shows its name, its
 * type as localized text, its priority, and a property icon that opens the model's general
 * settings page. The page passed to the constructor supplies the localized type names. The group
 * identifier is written into the settings link so the settings page receives the parent group.
 */
using System;
using ZenvoNor.Model;
using WebConsole.Serialize;
using ZenvoNor;
using Resources;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// モデル一覧のテーブルクラス
    /// </summary>
    public class ModelListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// Used only to read global resources from the Messages class when naming group types.
        /// </summary>
        private TALTANORPage page;
        /// <summary>
        /// Parent group identifier, which appears only in the settings link built for column 3.
        /// </summary>
        private Guid groupIdenfifier;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="page"></param>
        /// <param name="groupId"></param>
        /// <param name="columnCount"></param>
        public ModelListTableModel(TALTANORPage page, Guid groupId, int columnCount)
            : base(columnCount)
        {

            this.page = page;
            groupIdenfifier = groupId;

        }

        /// <summary>
        /// モデルの名前を取得するメソッド
        /// </summary>
        /// <param name="groupType"></param>
        /// <returns></returns>
        private String getServerGroupTypeToString(ServerGroupType groupType)
        {
            // VMServer, VM and Physical are tested in that order. Any other type, including values
            // added later, shows the ModelType_Unknown text.
            if (groupType.Equals(ServerGroupType.VMServer))
            {
                return (String)page.GetGlobalResourceObject("Messages", "ModelType_VMServer");
            }
            if (groupType.Equals(ServerGroupType.VM))
            {
                return (String)page.GetGlobalResourceObject("Messages", "ModelType_VM");
            }
            if (groupType.Equals(ServerGroupType.Physical))
            {
                return (String)page.GetGlobalResourceObject("Messages", "ModelType_Physical");
            }
            else
            {
                return (String)page.GetGlobalResourceObject("Messages", "ModelType_Unknown");
            }
        }

        /// <summary>
        /// データを表示リストに変換する
        /// </summary>
        /// <param name="obj">表示対象となるリストデータ</param>
        /// <param name="column">列番号</param>
        /// <returns></returns>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();//描画用オブジェクト
            ServerGroup serverGroup = obj as ServerGroup;//引数をサーバグループへcast    

            switch (column)//列番号ごとに描画内容を設定
            {
                case 0:
                    cell.text = serverGroup.Name;
                    cell.type = "text";
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    cell.text = getServerGroupTypeToString(serverGroup.Type);
                    cell.type = "text";
                    cell.SetSortValue(cell.text);
                    break;
                case 2:
                    cell.text = serverGroup.Priority.ToString();
                    cell.type = "number";
                    // The sort value is the numeric Priority itself, not the text shown.
                    cell.SetSortValue(serverGroup.Priority);
                    break;
                case 3:
                    cell.type = "image";
                    cell.src = Images.Img_Property;
                    cell.alt = Messages.Text_Property;
                    cell.isTextOnRight = "true";
                    // The settings view receives the model id and parent group id in N format,
                    // while the action page receives only the action and the model id.
                    cell.onclick = "javascript:openSettingView('Operating/GeneralModelSetting.aspx'," +
                                   "'Operating/Action/GeneralModelSettingAction.aspx'," +
                                   "{parameters:{'action':'edit','id':'" +
                                   serverGroup.Identifier.ToString("N") +
                                   "','groupid':'" + groupIdenfifier.ToString("N") + "'},actionParameters:" +
                                   "{'action':'edit','id':'" + serverGroup.Identifier.ToString("N") + "'}})";
                    break;
            }
            // Columns other than 0 to 3 return the empty cell created at the start.
            return cell;
        }
    }
}
