/*
 * Base for classes that resolve a smart group's parent or target group and then build search
 * conditions from it. A derived class sets GroupId, GroupPath or ViewType and calls SetGroupInfo.
 * SetGroupInfo classifies the group as a dummy top, a real top or an ordinary group, calling three
 * hook methods on the way. The other public methods then read GroupType, GroupId, GroupPath and
 * ViewType to choose a DAO or a condition target. The shared dummyIds table is built once from
 * FixedDummyId, so a dummy top ID is recognised without a database lookup.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// スマートグループ情報を取り扱うクラスのベースクラス
    /// </summary>
    public abstract class SmartGroupDetailBase
    {
        /// <summary>
        /// Maps each non-empty dummy top ID to its group type. The static constructor fills it once
        /// and all instances share it, so an ID that was still empty at that moment is never added
        /// later.
        /// </summary>
        protected static Dictionary<Guid, GroupTypeForSmartGroup> dummyIds; // ダミーIDのリスト
        public Guid GroupId { get; protected set; }
        public GroupTypeForSmartGroup GroupType { get; protected set; }
        /// <summary>
        /// True for dummy top IDs and also for the real resource machine top when it is found
        /// through the DAO.
        /// </summary>
        public bool IsDummy { get; protected set; }
        /// <summary>
        /// Set only by SetGroupInfo or a derived override; otherwise it keeps the default false.
        /// </summary>
        public bool IsTop { get; protected set; }
        public string GroupPath { get; protected set; }
        public ConditionUtility.TargetView ViewType { get; protected set; }

        // staticフィールドの初期化
        static SmartGroupDetailBase()
        {
            // ダミーIDのリストを作る
            if (dummyIds == null)
            {
                dummyIds = new Dictionary<Guid, GroupTypeForSmartGroup>();

                // リソースマシントップのダミーID
                if (FixedDummyId.ResourceMachineTopDummyId != Guid.Empty)
                {
                    dummyIds[FixedDummyId.ResourceMachineTopDummyId] = GroupTypeForSmartGroup.ResouceMachineTop;
                }

                // オペレーショントップのダミーID
                if (FixedDummyId.OperationTopDummyId != Guid.Empty)
                {
                    dummyIds[FixedDummyId.OperationTopDummyId] = GroupTypeForSmartGroup.OperationTop;
                }

                // 仮想マシントップのダミーID
                if (FixedDummyId.VirtualTopDummyId != Guid.Empty)
                {
                    dummyIds[FixedDummyId.VirtualTopDummyId] = GroupTypeForSmartGroup.VirtualTop;
                }
            }
        }

        // コンストラクタ
        protected SmartGroupDetailBase()
        {
            // These are the defaults before SetGroupInfo runs; GroupPath starts empty, and the
            // empty-ID handling in derived classes checks for that.
            GroupId = Guid.Empty;
            GroupType = GroupTypeForSmartGroup.Unknown;
            IsDummy = false;
            GroupPath = "";
            ViewType = ConditionUtility.TargetView.None;
        }

        /// <summary>
        /// グループ種別,ダミーグループのIDの取得
        /// </summary>
        protected void SetGroupInfo(Transaction session)
        {
            // 詳細値取得前イベント実行
            SetGroupInfoBefore(session);

            // GroupId空だった場合
            if (GroupId == Guid.Empty)
            {
                // GroupId空だった場合の処理呼出
                ActionGroupIdEmpty(session);
            }
            else
            {
                GroupTypeForSmartGroup groupType = GroupTypeForSmartGroup.Unknown;

                // ダミーグループか不正なIDかの判定
                IsDummy = dummyIds.TryGetValue(GroupId, out groupType);

                // A real group takes its type from the database. The real resource machine top is
                // flagged like the dummy top, so both follow the same top-group paths later.
                if (!IsDummy)
                {
                    // 本物のグループだった場合の処理
                    Dao.PhysicalGroup pDao = session.GetDao<Dao.PhysicalGroup>();
                    // The DAO result is cast straight to the enum, so its numeric values must
                    // match GroupTypeForSmartGroup.
                    GroupType = (GroupTypeForSmartGroup)pDao.GetGroupTypeForSmartGroup(GroupId);

                    // トップグループだった場合の処理
                    if (GroupType == GroupTypeForSmartGroup.ResouceMachineTop)
                    {
                        IsDummy = true;
                        IsTop = true;
                    }
                }
                else
                {
                    // ダミーグループだった場合の処理
                    IsTop = true;
                    GroupType = groupType; // ダミーグループ
                    // Only the resource machine dummy is swapped for a real ID; the operation and
                    // virtual dummies keep the dummy ID as GroupId.
                    if (GroupType == GroupTypeForSmartGroup.ResouceMachineTop)
                    {
                        // ダミートップの場合
                        GroupId = GetRealMachineTopId(session);
                    }
                }
            }

            // グループ判定後イベント実行
            SetGroupInfoAfter(session);
        }

        /// <summary>
        /// グループ種別,ダミーグループのIDの取得前の処理
        /// </summary>
        /// <param name="session">セッション</param>
        protected virtual void SetGroupInfoBefore(Transaction session)
        {
        }

        /// <summary>
        /// グループ種別,ダミーグループのIDの取得後の処理
        /// </summary>
        /// <param name="session">セッション</param>
        protected virtual void SetGroupInfoAfter(Transaction session)
        {
        }

        /// <summary>
        /// GroupIdが空の場合の処理
        /// </summary>
        protected virtual void ActionGroupIdEmpty(Transaction session)
        {
        }

        /// <summary>
        /// 物理グループのトップのGroupIDの取得
        /// </summary>
        protected Guid GetRealMachineTopId(Transaction session)
        {
            // Stays Guid.Empty when no top group has NodeType MachineGroupTop.
            Guid retGroupId = Guid.Empty;

            Dao.PhysicalGroup pDao = session.GetDao<Dao.PhysicalGroup>();

            // 物理グループのトップのIDを取得する
            foreach (ZenvoNor.Model.PhysicalGroup topPGroup in pDao.EnumerateTop())
            {
                // Datacenters and smart groups are top groups too; the resource top is the MachineGroupTop.
                if (topPGroup.NodeType != NodeType.MachineGroupTop)
                {
                    continue;
                }
                // トップノードが存在した場合
                retGroupId = topPGroup.Identifier;
                // The first MachineGroupTop in enumeration order wins.
                break;
            }
            return retGroupId;
        }

        /// <summary>
        /// フルパス名からグループのGUIDを取得
        /// </summary>
        public Guid GetGroupIdByPath(Transaction session, ConditionUtility.TargetView viewType, string groupPath)
        {
            Guid groupId = Guid.Empty;

            // Only the local copy gets the prefix, e.g. "a/b" becomes "/a/b"; GroupPath itself is
            // not changed. A null path throws here.
            if (!groupPath.StartsWith("/"))
            {
                groupPath = "/" + groupPath;
            }

            switch (viewType)
            {
                case ConditionUtility.TargetView.ResourceView:
                    // After the prefix step an empty input arrives as "/", so both the empty path
                    // and the root path map to the dummy top ID instead of a database lookup.
                    if (groupPath.Length <= 0 || groupPath == "/")
                    {
                        groupId = FixedDummyId.ResourceMachineTopDummyId; // トップのダミーグループのIDを格納
                    }
                    else
                    {
                        Dao.PhysicalGroup pDao = session.GetDao<Dao.PhysicalGroup>();
                        // Derived classes treat a Guid.Empty result as a path that could not be
                        // resolved.
                        groupId = pDao.GetGroupIdByPath(groupPath); // 物理グループIDの取得
                    }
                    break;

                case ConditionUtility.TargetView.OperationView:
                    if (groupPath.Length <= 0 || groupPath == "/")
                    {
                        groupId = FixedDummyId.OperationTopDummyId; // トップのダミーグループのIDを格納
                    }
                    else
                    {
                        Dao.ServerGroup sDao = session.GetDao<Dao.ServerGroup>();
                        groupId = sDao.GetGroupIdByPath(groupPath); // サーバグループIDの取得
                    }
                    break;
                // VirtualView has no case body and falls into default, so it throws
                // NotSupportedException like any unknown view.
                case ConditionUtility.TargetView.VirtualView:
                    // 仮想リソースビュー用の条件設定は未対応
                default:
                    throw new System.NotSupportedException(
                        "Specified 'view' is not supported."
                    );
            }

            return groupId;
        }

        /// <summary>
        /// 配下のスマートグループのパス名（グループIDをkeyとした辞書）を列挙
        /// </summary>
        public Dictionary<Guid, string> GetSmartGroupPath(Transaction session)
        {
            Dictionary<Guid, string> retPath = null;

            // 検索のLIKE文用にエスケープ処理
            Regex re = new Regex(@"([\[%_])");
            // Wraps each '[', '%' and '_' in brackets so that they match literally in a LIKE
            // pattern, e.g. "/a_b" becomes "/a[_]b".
            string likeFragment = re.Replace(GroupPath, @"[$1]");

            // グループパスにLIKE検索用の%を付与する
            if (GroupType != GroupTypeForSmartGroup.SmartGroup)
            {
                // For a group that is not a smart group, this appends a wildcard for everything
                // below it: "/a[_]b" becomes "/a[_]b/%" and "/" becomes "/%". A smart group's own
                // path is used without a wildcard. GroupPath must not be empty, because an empty
                // string has no last character to index.
                if (likeFragment[likeFragment.Length - 1] == '/')
                {
                    likeFragment += "%";
                }
                else
                {
                    likeFragment += "/%";
                }
            }

            switch (ViewType)
            {
                case ConditionUtility.TargetView.ResourceView:
                    Dao.PhysicalGroup pDao = session.GetDao<Dao.PhysicalGroup>();
                    retPath = pDao.EnumerateSmartGroupPath(likeFragment);
                    break;
                case ConditionUtility.TargetView.OperationView:
                    Dao.ServerGroup sDao = session.GetDao<Dao.ServerGroup>();
                    retPath = sDao.EnumerateSmartGroupPath(likeFragment);
                    break;
                // VirtualView falls through to default and throws, as in GetGroupIdByPath.
                case ConditionUtility.TargetView.VirtualView:
                    // 仮想リソースビュー用の条件設定は未対応
                default:
                    throw new System.NotSupportedException(
                        "Specified 'view' is not supported."
                    );
            }

            return retPath;
        }

        /// <summary>
        /// LogicalOperatorで再帰的に含む物理グループ、各種マネージャの条件を作成
        /// </summary>
        public ConditionUtility.TargetCondition GetRecursiveParentGroupIdCondition(
            ElementType elementType
        )
        {
            // Stays null when no case below chooses a target type, so callers must accept a null
            // condition.
            ConditionUtility.TargetCondition retCondition = null;
            ConditionTargetType type = ConditionTargetType.None;

            // Each group kind maps to the recursive condition target of its own hierarchy:
            // physical groups, server groups and pools, managers, or data centers.
            switch (GroupType)
            {
                // 物理グループ
                case GroupTypeForSmartGroup.PhysicalGroup: // 物理グループ
                    type = ConditionTargetType.InSmartGroupRec;
                    break;
                // 台数管理
                case GroupTypeForSmartGroup.OperationTop:
                case GroupTypeForSmartGroup.ServerGroup:
                case GroupTypeForSmartGroup.ResourcePool:
                    type = ConditionTargetType.InSGroupRec;
                    break;
                // マネージャ
                case GroupTypeForSmartGroup.Manager: // マネージャ
                    type = ConditionTargetType.InManagerRec;
                    break;
                // データセンタ
                case GroupTypeForSmartGroup.DataCenter: // データセンタ
                    type = ConditionTargetType.InDataCenterRec;
                    break;
                // リソースグループのトップのグループ
                case GroupTypeForSmartGroup.ResouceMachineTop:
                    // The resource top yields a condition only for Machine elements; for any other
                    // element type the method returns null.
                    if (elementType == ElementType.Machine)
                    {
                        // 物理マシンのスマートグループ用の条件
                        type = ConditionTargetType.InSmartGroupRec;
                    }
                    break;
                default:
                    break;
            }

            // 既存パターンからConditionオブジェクト作成
            if (type != ConditionTargetType.None)
            {
                // The condition matches GroupId with EqualTo. For a resource dummy top,
                // SetGroupInfo has already replaced GroupId with the real machine top ID.
                retCondition = new ConditionUtility.TargetCondition(
                    ConditionJoinType.AND
                );
                retCondition.AddGuid(
                    type,
                    ConditionFormulaType.EqualTo,
                    GroupId
                );
            }
            return retCondition;
        }


        /// <summary>
        /// 固定で含む条件を作成
        /// </summary>
        public ConditionUtility.TargetCondition GetFixedParentGroupIdCondition(
            ElementType elementType
        )
        {
            // The non-recursive counterpart of GetRecursiveParentGroupIdCondition; it returns null
            // for managers, data centers and any type not listed.
            ConditionUtility.TargetCondition retCondition = null;
            ConditionTargetType type = ConditionTargetType.None;

            switch (GroupType)
            {
                // 物理グループ
                case GroupTypeForSmartGroup.ResouceMachineTop:
                // The resource top and ordinary physical groups share the InSmartGroup target,
                // with no check on the element type.
                case GroupTypeForSmartGroup.PhysicalGroup: // 物理グループ
                    type = ConditionTargetType.InSmartGroup;
                    break;
                // 台数管理
                case GroupTypeForSmartGroup.OperationTop:
                case GroupTypeForSmartGroup.ServerGroup:
                case GroupTypeForSmartGroup.ResourcePool:
                    type = ConditionTargetType.InSGroup;
                    break;
                // マネージャ
                case GroupTypeForSmartGroup.Manager: // マネージャ
                    break;
                // データセンタ
                case GroupTypeForSmartGroup.DataCenter: // データセンタ
                    break;
                default:
                    break;
            }

            // 既存パターンからConditionオブジェクト作成
            if (type != ConditionTargetType.None)
            {
                retCondition = new ConditionUtility.TargetCondition(
                    ConditionJoinType.AND
                );
                retCondition.AddGuid(
                    type,
                    ConditionFormulaType.EqualTo,
                    GroupId
                );
            }
            return retCondition;
        }
    }
}
