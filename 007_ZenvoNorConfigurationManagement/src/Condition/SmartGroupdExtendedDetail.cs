/*
 * Resolves a group from a view and a path for the smart group creation screen. When the path names
 * a smart group, or nothing that resolves, it splits the path into the smart group name and its
 * parent path. SetGroupInfoBefore turns the path into GroupId before classification, and
 * SetGroupInfoAfter does the splitting once GroupType is known.
 */
using System;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement.Condition;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// スマートグループが存在しない場合も扱えるクラス
    /// （スマートグループの作成画面表示用追加処理を含む）
    /// </summary>
    public class SmartGroupdExtendedDetail : SmartGroupDetailBase
    {
        // スマートグループ作成画面で使用するプロパティ
        public string ParentGroupPath { get; private set; } // 親グループのパス
        /// <summary>
        /// Both stay null unless SetGroupInfoAfter takes its splitting branch.
        /// </summary>
        public string SmartGroupName { get; private set; } // スマートグループ名


        /// <summary>
        /// コンストラクタ
        /// (パスのみを渡されスマートグループの作成画面表示用追加処理を行いたい場合)
        /// </summary>
        /// <param name="session"></param>
        /// <param name="viewType"></param>
        /// <param name="groupPath"></param>
        public SmartGroupdExtendedDetail(Transaction session, ConditionUtility.TargetView viewType, string groupPath)
        {
            initialize(session, viewType, groupPath);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="session"></param> 
        /// <param name="viewType"></param>
        /// <param name="groupPath"></param>
        private void initialize(Transaction session, ConditionUtility.TargetView viewType, string groupPath)
        {
            this.ViewType   = viewType;
            // GroupPath must be set before SetGroupInfo runs, because SetGroupInfoBefore resolves
            // GroupId from it.
            this.GroupPath  = groupPath;

            // グループ種別,ダミーグループのIDの取得
            base.SetGroupInfo(session);
        }

        /// <summary>
        /// グループ種別,ダミーグループのIDの取得前の処理
        /// </summary>
        /// <param name="session">セッション</param>
        protected override void SetGroupInfoBefore(Transaction session)
        {
            // GroupIdの取得
            GroupId = GetGroupIdByPath(session, ViewType, GroupPath);
        }

        /// <summary>
        /// グループ種別,ダミーグループのIDの取得後の処理
        /// </summary>
        /// <param name="session">セッション</param>
        protected override void SetGroupInfoAfter(Transaction session)
        {
            // Splits off the last segment: "/a/b/sg" gives the name "sg" and the parent "/a/b",
            // while "/sg" gives the parent "", which becomes "/". GroupPath is used as given, so a
            // path with no '/' makes the Substring length negative and throws.
            if (GroupType == GroupTypeForSmartGroup.SmartGroup || GroupId == Guid.Empty)
            {
                // パスを分割
                string[] splitPath = GroupPath.Split('/');

                // スマートグループ名（親パスを含まない）の取得
                SmartGroupName = splitPath[splitPath.Length - 1];
                
                // 親グループパスの取得
                ParentGroupPath = GroupPath.Substring(0, GroupPath.Length - SmartGroupName.Length - 1);
                if (ParentGroupPath.Length <= 0)
                {
                    ParentGroupPath = "/";
                }
            }
        }
    }
}
