/*
 * Resolves the parent group under which a smart group is created or updated, then runs name
 * checks, listings and creation against that parent. Every constructor ends in the GUID-based
 * initialize, which may first replace a smart group's ID with its parent's ID and then calls
 * SetGroupInfo to classify the parent. Each public method switches on the resolved GroupType to
 * pick the PhysicalGroup, ServerGroup or Manager DAO. A type that no case covers, including
 * Unknown from a path that did not resolve, gets an empty list, false, or no parent link.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// スマートグループの親情報を扱うクラス
    /// </summary>
    public class SmartGroupParentDetail : SmartGroupDetailBase
    {
        // コンストラクタ(GUIDのみから親情報を取得する場合（スマートグループ配下で作成時）)
        public SmartGroupParentDetail(Transaction session, Guid parentId)
        {
            // Uses the ID as the parent itself; GroupPath stays empty, so a Guid.Empty parentId is
            // taken to mean the resource machine top.
            initialize(session, parentId, false);
        }
        // コンストラクタ(GUIDから親情報を取得する場合（スマートグループ更新時）)
        public SmartGroupParentDetail(
            Transaction session,
            Guid groupId,
            bool isSmartGroupId
        )
        {
            // When isSmartGroupId is true, groupId names the smart group and its parent is looked
            // up.
            initialize(session, groupId, isSmartGroupId);
        }
        // コンストラクタ(パスから親情報を取得する場合（スマートグループトップ配下で作成時）)
        public SmartGroupParentDetail(
            Transaction session,
            ConditionUtility.TargetView viewType,
            string parentPath
        )
        {
            // An empty path or "/" resolves to the dummy top ID of the view.
            initialize(session, viewType, parentPath, false);
        }
        // コンストラクタ(パスから親情報を取得する場合（スマートグループ配下で作成時、スマートグループ更新時）)
        public SmartGroupParentDetail(
            Transaction session,
            ConditionUtility.TargetView viewType,
            string groupPath,
            bool isSmartGroupPath
        )
        {
            initialize(session, viewType, groupPath, isSmartGroupPath);
        }

        /// <summary>
        /// 初期化
        /// パスから親情報を取得する場合（スマートグループトップ配下で作成時）
        /// </summary>
        private void initialize(Transaction session, ConditionUtility.TargetView viewType, string groupPath, bool isSmartGroupPath)
        {
            // Stored before resolving, because GetGroupIdByPath is called with these properties
            // and ActionGroupIdEmpty later checks GroupPath.
            this.ViewType = viewType;
            this.GroupPath = groupPath;

            // GroupIdの取得
            this.initialize(session, GetGroupIdByPath(session, ViewType, GroupPath), isSmartGroupPath);
        }

        /// <summary>
        /// 初期化
        /// GUIDから親情報を取得する場合（スマートグループトップ配下、スマートグループ更新時）
        /// </summary>
        private void initialize(Transaction session, Guid groupId, bool isSmartGroupId)
        {
            // The parent lookup always goes through the PhysicalGroup DAO, whatever view the smart
            // group belongs to.
            if (isSmartGroupId)
            {
                Dao.PhysicalGroup pDao = session.GetDao<Dao.PhysicalGroup>();
                Guid parentId = pDao.GetParentGroupId(groupId);
                this.GroupId = parentId;
            }
            else
            {
                this.GroupId = groupId;
            }

            // グループ種別,ダミーグループのIDの取得
            base.SetGroupInfo(session);
        }

        /// <summary>
        /// GroupIdが空の場合の処理
        /// </summary>
        protected override void ActionGroupIdEmpty(Transaction session)
        {
            // Only the GUID constructors reach this with an empty GroupPath. The path constructors
            // turn an empty path into a dummy ID, so an unresolved non-empty path skips this
            // branch and leaves GroupType as Unknown.
            if (GroupPath.Length <= 0)
            {
                // Marked as dummy and top, the same way SetGroupInfo marks a real resource machine
                // top.
                IsDummy = true;                 // TOPグループ
                IsTop = true;                   // TOPグループはどっちも
                GroupType = GroupTypeForSmartGroup.ResouceMachineTop; // 物理マシンのトップグループ
                // This may still be Guid.Empty if no MachineGroupTop exists.
                GroupId = GetRealMachineTopId(session);                // リアルマシンのIDを設定
            }
        }

        /// <summary>
        /// 現在の条件とグループから"同じ名前のものが存在してはいけない条件"を満たすグループの名前のリスト
        /// </summary>
        public IEnumerable<string> GetGroupNameInParent(Transaction session, Guid smartGroupId)
        {
            IEnumerable<string> retGroupId = null;
            
            // Queries by smartGroupId, not by the resolved parent GroupId; the parent's type only
            // decides which DAO answers.
            switch (GroupType)
            {
                case GroupTypeForSmartGroup.ResouceMachineTop: // 物理マシンのグループトップ
                case GroupTypeForSmartGroup.PhysicalGroup:     // 物理マシン
                case GroupTypeForSmartGroup.DataCenter:        // データセンタ
                    {
                        Dao.PhysicalGroup pDao = session.GetDao<Dao.PhysicalGroup>();
                        // Physical, resource top and data center parents share the PhysicalGroup
                        // DAO.
                        retGroupId = pDao.EnumerateGroupNameInParent(smartGroupId);
                        break;
                    }
                case GroupTypeForSmartGroup.OperationTop: // サーバグループのトップグループ
                case GroupTypeForSmartGroup.ServerGroup:  // サーバグループ
                case GroupTypeForSmartGroup.ResourcePool: // リソースプール
                    {
                        Dao.ServerGroup sDao = session.GetDao<Dao.ServerGroup>();
                        retGroupId = sDao.EnumerateGroupNameInParent(smartGroupId);
                        break;
                    }
                case GroupTypeForSmartGroup.VirtualTop: // 仮想リソースビューのトップ
                case GroupTypeForSmartGroup.Manager:    // マネージャー
                    {
                        // The virtual view top and managers both use the Manager DAO.
                        Dao.Manager mDao = session.GetDao<Dao.Manager>();
                        retGroupId = mDao.EnumerateGroupNameInParent(smartGroupId);
                        break;
                    }
                default:
                    // Unknown and other types return an empty list, never null.
                    retGroupId = new List<string>();
                    break;
            }

            return retGroupId;
        }

        /// <summary>
        /// 含まれるグループの全グループIDのリストを列挙
        /// </summary>
        public IEnumerable<Guid> GetAllRecursiveGroupId(Transaction session)
        {
            IEnumerable<Guid> retGroupId = null;

            switch (GroupType)
            {
                case GroupTypeForSmartGroup.ResouceMachineTop: // 物理マシンのグループトップ
                case GroupTypeForSmartGroup.PhysicalGroup:     // 物理マシン
                case GroupTypeForSmartGroup.DataCenter:        // データセンタ
                    {
                        Dao.PhysicalGroup pDao = session.GetDao<Dao.PhysicalGroup>();
                        // Lists the groups under GroupId, the resolved parent; a resource dummy
                        // top has already been replaced by the real top ID.
                        retGroupId = pDao.EnumerateAllGroupInParent(GroupId, null);
                        break;
                    }
                case GroupTypeForSmartGroup.OperationTop: // サーバグループのトップグループ
                case GroupTypeForSmartGroup.ServerGroup:  // サーバグループ
                case GroupTypeForSmartGroup.ResourcePool: // リソースプール
                    {
                        Dao.ServerGroup sDao = session.GetDao<Dao.ServerGroup>();
                        retGroupId = sDao.EnumerateAllGroupInParent(GroupId, null);
                        break;
                    }
                case GroupTypeForSmartGroup.VirtualTop: // 仮想リソースビューのトップ
                case GroupTypeForSmartGroup.Manager:    // マネージャー
                    {
                        Dao.Manager mDao = session.GetDao<Dao.Manager>();
                        // The Manager DAO overload takes no second argument, unlike the physical
                        // and server group DAOs.
                        retGroupId = mDao.EnumerateAllGroupInParent(GroupId);
                        break;
                    }
                default:
                    // Types not listed give an empty sequence, never null.
                    retGroupId = new List<Guid>();
                    break;
            }
            return retGroupId;
        }

        /// <summary>
        /// 自分自身のidに含まれるグループの名前と同じものが存在しない場合true
        /// </summary>
        public bool IsNotExistName(Transaction session, Guid selfId, string name)
        {
            // Starts false, so a GroupType that matches no case reports the name as taken.
            bool retBool = false;

            switch (GroupType)
            {
                case GroupTypeForSmartGroup.ResouceMachineTop: // 物理マシンのグループトップ
                case GroupTypeForSmartGroup.PhysicalGroup:     // 物理マシン
                case GroupTypeForSmartGroup.DataCenter:        // データセンタ
                    {
                        Dao.PhysicalGroup pDao = session.GetDao<Dao.PhysicalGroup>();
                        retBool = pDao.IsNotExistName(GroupId, selfId, name);
                        break;
                    }
                case GroupTypeForSmartGroup.OperationTop: // サーバグループのトップグループ
                case GroupTypeForSmartGroup.ServerGroup:  // サーバグループ
                case GroupTypeForSmartGroup.ResourcePool: // リソースプール
                    {
                        Dao.ServerGroup sDao = session.GetDao<Dao.ServerGroup>();
                        retBool = sDao.IsNotExistName(GroupId, selfId, name);

                        // サーバグループの場合もトップグループでは名称の重複がNGのため、
                        // トップグループは別途で、名称が同一なのグループをチェックするようにする。
                        if (retBool && GroupType == GroupTypeForSmartGroup.OperationTop)
                        {
                            // Top-level server groups are compared too, skipping selfId and
                            // ignoring case, so "Web" and "web" clash. The first clash sets false
                            // and ends the loop.
                            foreach (ZenvoNor.Model.ServerGroup sg in sDao.EnumerateTop())
                            {
                                if (sg.Identifier != selfId && string.Compare(sg.Name, name, true) == 0)
                                {
                                    retBool = false;
                                    break;
                                }
                            }
                        }
                        break;
                    }
                case GroupTypeForSmartGroup.VirtualTop: // 仮想リソースビューのトップ
                case GroupTypeForSmartGroup.Manager:    // マネージャー
                    {
                        Dao.Manager mDao = session.GetDao<Dao.Manager>();
                        retBool = mDao.IsNotExistName(GroupId, selfId, name);
                        break;
                    }
                default:
                    break;
            }

            return retBool;
        }

        /// <summary>
        /// スマートグループ作成処理
        /// </summary>
        public void CreateSmartGroup(
            Transaction session,
            ZenvoNor.Model.PhysicalGroup smartGroup,
            ZenvoNor.Model.SmartGroupCondition condition
        )
        {
            // スマートグループの作成
            Dao.PhysicalGroup pDao = session.GetDao<Dao.PhysicalGroup>();
            // Creation, condition setup and parent linking all run in the caller's session, so
            // they share its transaction.
            pDao.Create(smartGroup);

            // 条件を作成
            Dao.SmartGroupCondition cDao = session.GetDao<Dao.SmartGroupCondition>();
            cDao.CreateCondition(condition);

            // 条件とスマートグループを接続
            cDao.ConnectTopNode(condition, smartGroup);

            // 上位にくっつける
            List<ZenvoNor.Model.PhysicalGroup> dCls = new List<ZenvoNor.Model.PhysicalGroup>() { smartGroup };
            switch (GroupType)
            {
                case GroupTypeForSmartGroup.ResouceMachineTop: // リソースマシントップ
                case GroupTypeForSmartGroup.PhysicalGroup:     // 物理マシン
                case GroupTypeForSmartGroup.DataCenter:        // データセンタ
                    // Reads the full parent row before linking; Connect receives the smart group
                    // wrapped in a one-element list.
                    pDao.Connect(pDao.Read(GroupId), dCls);
                    break;

                case GroupTypeForSmartGroup.OperationTop: // サーバトップ
                    {
                        // Links to a ServerGroup model that carries only the Identifier, instead
                        // of one read through the DAO.
                        ZenvoNor.Model.ServerGroup serverTop = new ZenvoNor.Model.ServerGroup();
                        serverTop.Identifier = GroupId;
                        pDao.Connect(serverTop, dCls);
                        break;
                    }
                case GroupTypeForSmartGroup.ServerGroup:  // サーバグループ
                case GroupTypeForSmartGroup.ResourcePool: // リソースプール
                    {
                        Dao.ServerGroup sDao = session.GetDao<Dao.ServerGroup>();
                        // Server groups and resource pools are read through the ServerGroup DAO,
                        // but the link is still made by the PhysicalGroup DAO, which created the
                        // smart group.
                        pDao.Connect(sDao.Read(GroupId), dCls);
                        break;
                    }
                case GroupTypeForSmartGroup.VirtualTop: //  仮想リソースビューのトップ
                    {
                        // The virtual top is handled the same way, with a Manager model that has
                        // only the Identifier set.
                        ZenvoNor.Model.Manager top = new ZenvoNor.Model.Manager();
                        top.Identifier = GroupId;
                        pDao.Connect(top, dCls);
                        break;
                    }
                case GroupTypeForSmartGroup.Manager:    //  マネージャー
                    {
                        Dao.Manager sDao = session.GetDao<Dao.Manager>();
                        // Reads the manager row so that the link gets a full model.
                        pDao.Connect(sDao.Read(GroupId), dCls);
                        break;
                    }
                // Unknown and smart group parents land here: the smart group and its condition are
                // still created, but they are not linked to any parent.
                default:
                    break;
            }
        }
    }
    
}
