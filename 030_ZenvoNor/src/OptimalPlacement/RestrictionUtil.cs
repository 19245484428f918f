using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using ZenvoNor.Model;

using RestrictionGroupDao = ZenvoNor.ConfigurationManagement.Dao.RestrictionGroup;

namespace ZenvoNor.OptimalPlacement
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
    public class RestrictionUtil
    {
        /// <summary>
        /// 同期制御用オブジェクト(Singleton化)
        /// </summary>
        private static object lockObject = new object();

        /// <summary>
        /// 排他配置ルール用グループ名
        /// </summary>
        private const string baseEqName = "AutoGenGroup#{0:000}";

        /// <summary>
        /// VM制約ルール用グループ名の正規表現ベースパターン
        /// </summary>
        private static string rgNameFormat = @"^[\w\-@#:]+$";
        /// <summary>
        /// VM制約ルール用グループ名検証用正規表現
        /// </summary>
        private Regex rgNameRegex;

        /// <summary>
        /// グループ名生成用カウンタ
        /// </summary>
        private int counter = 1;

        /// <summary>
        /// RestrictionUtil自身のインスタンス
        /// </summary>
        private static RestrictionUtil instance = new RestrictionUtil();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private RestrictionUtil()
        {
            // Compiles the name pattern once. It accepts one or more word characters, hyphens, at
            // signs, hashes or colons and nothing else, so "AutoGenGroup#001" matches while "web
            // group" (space) or "web.grp" (dot) fail ValidateGroupName.
            this.rgNameRegex = new Regex(rgNameFormat);
        }

        /// <summary>
        /// RestrictionUtilのインスタンスを取得する。
        /// </summary>
        public static RestrictionUtil Instance
        {
            get
            {
                // Returns the object built by the static initializer; nothing is created lazily,
                // so every caller shares the same counter and regex.
                return instance;
            }
        }

        #region グループ操作系
        /// <summary>
        /// グループを生成する。
        /// </summary>
        /// <param name="parentId">親グループの識別子</param>
        /// <param name="name">グループ名</param>
        /// <param name="memberIds">メンバIDの一覧</param>
        /// <exception cref="System.ArgumentException">引数が不正な場合</exception>
        public void CreateGroup(Guid parentId, string name, ICollection<Guid> memberIds)
        {
            // An empty parent id is refused before any session opens; memberIds gets no check here
            // and is only enumerated later by TryGetModels.
            if (parentId == Guid.Empty)
            {
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_ArgumentIsEmpty,
                    "parentId"));
            }
            // A null or empty name fails here; the pattern and uniqueness rules run later in
            // CreateGroupImpl through ValidateGroupName.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_ArgumentIsEmpty,
                    "name"));
            }

            ServerGroup parentGroup;
            List<ServerDefinition> members;
            RestrictionGroupType type;
            // The read session here and the separate write session in CreateGroupImpl both run
            // inside the lock, so two callers on this instance cannot interleave between the
            // checks and the write.
            lock (lockObject)
            {
                using (MyTransaction session = MyTransaction.Begin())
                {
                    // Loads the parent ServerGroup and one ServerDefinition per member id; any
                    // unknown id throws ArgumentException before validation starts.
                    TryGetModels(session, parentId, memberIds, out parentGroup, out members);

                    // The group type follows the parent's model type: a VM model gives a VM group,
                    // a VMS model gives a VMS group, and every other type maps to ANY, which is
                    // refused just below.
                    type = ConvertGroupType(session.GetModelType(parentGroup));
                    if (type == RestrictionGroupType.ANY)
                    {
                        throw new ArgumentException(string.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            Resource.RestrictionUtil_InvalidType,
                            "Group"));
                    }
                    // For a VM group the parent itself is the owner used in the member check; for
                    // a VMS group the owner is the group that GetParentGroup returns for the
                    // parent.
                    ServerGroup owner = (type == RestrictionGroupType.VM) ? parentGroup : session.GetParentGroup(parentGroup);
                    // Throws the invalid-parent message if any member fails the ownership rules in
                    // ValidateMemberType.
                    ValidateMemberType(parentGroup, owner, members);
                }

                // Runs after the read session has been disposed; CreateGroupImpl opens its own
                // session and repeats the name and overlap checks against what it reads there.
                CreateGroupImpl(parentGroup, name, type, members);
            }
        }

        /// <summary>
        /// グループを生成をする内部メソッド。
        /// </summary>
        /// <param name="parentGroup">親グループのOID</param>
        /// <param name="name">グループ名</param>
        /// <param name="type">グループの種別</param>
        /// <param name="members">グループのメンバIDの一覧</param>
        private void CreateGroupImpl(
            ServerGroup parentGroup,
            string name,
            RestrictionGroupType type,
            List<ServerDefinition> members)
        {
            // The group record is built in memory only; rgDao.Create stores it once every check
            // below has passed. Description is stored as an empty string.
            RestrictionGroup rGroup = new RestrictionGroup();
            rGroup.ParentGroupId = parentGroup.Identifier;
            rGroup.Name = name;
            rGroup.Type = type;
            rGroup.Description = "";

            // The parent id and every member id are reserved together just before the write, the
            // parent first and then the members in input order.
            List<Guid> reserveTargets = new List<Guid>();
            reserveTargets.Add(parentGroup.Identifier);
            members.ForEach(delegate(ServerDefinition sd)
            {
                reserveTargets.Add(sd.Identifier);
            });
            using (MyTransaction session = MyTransaction.Begin())
            {
                // Only VM groups get the overlap check: ValidateGroup throws, naming the hosts, if
                // any member already belongs to one of the groups returned by
                // GetIndependentRestrictionGroups(true).
                if (type == RestrictionGroupType.VM)
                {
                    // ■add check of exist member.  2012.10.18
                    List<RestrictionGroup> eqGroups = session.GetIndependentRestrictionGroups(true);
                    ValidateGroup(session, Guid.Empty, members, eqGroups);
                }

                // GetRestrictionGroups with an empty id reads every restriction group, so the new
                // name must be unique across all of them, not only among this parent's; passing
                // null as myGroup means no group is skipped.
                List<RestrictionGroup> allGroups = session.GetRestrictionGroups(Guid.Empty);
                ValidateGroupName(name, null, allGroups);

                if (type == RestrictionGroupType.VM)
                {
                    // For a VM group, collects the endpoints of host-level EQ rules and refuses
                    // the create if any member appears as the source or target of one of them.
                    HashSet<Guid> targetRestIdSet = new HashSet<Guid>();
                    foreach (PlacementRestriction restriction in session.restrictionDao.Enumerate())
                    {
                        // Rules whose source is a restriction group are skipped; only host-to-host
                        // rules feed the set.
                        if (HasFlag(restriction, RestrictionFlag.SOURCE_GROUP)) continue;

                        // A rule of another type adds nothing to the set, but the member test
                        // below still runs for it against whatever has been collected so far.
                        if (restriction.Type == RestrictionType.EQ)
                        {
                            targetRestIdSet.Add(restriction.SourceId);
                            targetRestIdSet.Add(restriction.TargetId);
                        }

                        // The member test sits inside the rule loop and runs once per rule; since
                        // the set only grows, the first hit decides. With members {A,B} and a
                        // first host EQ rule A->C, the set becomes {A,C} and A's host name is
                        // reported.
                        foreach (ServerDefinition sd in members)
                        {
                            if (targetRestIdSet.Contains(sd.Identifier))
                            {
                                throw new ArgumentException(string.Format(
                                    System.Globalization.CultureInfo.CurrentCulture,
                                    Resource.RestrictionUtil_DetectIntersectForGroup,
                                    sd.HostName));
                            }
                        }
                    }
                }

                // Reservation, group creation and member connection share one ReserveClient scope
                // and the same session, and Commit is the final step, so an exception from
                // Reserve, Create or Connect leaves the commit unreached.
                using (ReserveClient im = new ReserveClient())
                {
                    im.Reserve(reserveTargets);
                    // Create runs before Connect, which then links the member hosts to the stored
                    // group.
                    session.rgDao.Create(rGroup);
                    session.rgDao.Connect(rGroup, members);

                    session.Commit();
                }
            }
        }

        /// <summary>
        /// グループを更新する。
        /// </summary>
        /// <param name="groupId">グループの識別子</param>
        /// <param name="parentId">親グループの識別子</param>
        /// <param name="name">グループ名</param>
        /// <param name="memberIds">メンバIDの一覧</param>
        /// <exception cref="System.ArgumentException">引数が不正な場合</exception>
        public void UpdateGroup(Guid groupId, Guid parentId, string name, ICollection<Guid> memberIds)
        {
            // An empty group id is refused first; parentId gets no emptiness check and is resolved
            // by TryGetModels, which throws when no group has that id.
            if (groupId == Guid.Empty)
            {
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_ArgumentIsEmpty,
                    "RestrictionGroupId"));
            }
            // A null member list is refused; an empty list is accepted and, through
            // SelectUpdateMember, disconnects every previous member.
            if (memberIds == null)
            {
                throw new ArgumentNullException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_ArgumentIsEmpty,
                    "Hosts"));
            }

            RestrictionGroup rGroup;
            ServerGroup parentGroup;
            List<ServerDefinition> members, prevMembers;
            lock (lockObject)
            {
                using (MyTransaction session = MyTransaction.Begin())
                {
                    // The group must exist, and its stored members are read before anything
                    // changes, so the later add/remove diff is against what the store held at this
                    // point.
                    rGroup = session.rgDao.Read(groupId);
                    if (rGroup == null)
                    {
                        throw new ArgumentException(string.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            Resource.RestrictionUtil_NotFoundSpecify,
                            "RestrictionGroup"));
                    }
                    prevMembers = session.GetRestrictionMembers(rGroup);

                    // Resolves the new parent and the requested member hosts; any unknown id
                    // throws.
                    TryGetModels(session, parentId, memberIds, out parentGroup, out members);

                    // Unlike CreateGroup, the type comes from the stored group rather than from
                    // the new parent's model type, so moving a group never changes its type.
                    ServerGroup owner = (rGroup.Type == RestrictionGroupType.VM)
                        ? parentGroup : session.GetParentGroup(parentGroup);
                    ValidateMemberType(parentGroup, owner, members);

                    // The new parent is persisted by the Update call, with or without a new name.
                    rGroup.ParentGroupId = parentGroup.Identifier;
                }

                // name may be null; UpdateMemberImpl checks and applies a name only when one is
                // given.
                UpdateMemberImpl(rGroup, parentGroup, name, prevMembers, members);
            }
        }

        /// <summary>
        /// グループを更新をする内部メソッド。
        /// </summary>
        /// <param name="rGroup">更新対象のグループ情報</param>
        /// <param name="parentGroup">新しい親グループのOID</param>
        /// <param name="name">新しいグループ名</param>
        /// <param name="prevMembers">グループの古いメンバ情報</param>
        /// <param name="newMembers">グループの新しいメンバ情報</param>
        private void UpdateMemberImpl(
            RestrictionGroup rGroup,
            ServerGroup parentGroup,
            string name,
            List<ServerDefinition> prevMembers,
            List<ServerDefinition> newMembers)
        {
            // A set keeps each id once: with old members {A,B} and new members {B,C}, the reserved
            // ids are the group, the new parent, A, B and C.
            HashSet<Guid> reserveTargets = new HashSet<Guid>();
            reserveTargets.Add(rGroup.Identifier);
            reserveTargets.Add(parentGroup.Identifier);
            prevMembers.ForEach(delegate(ServerDefinition sd)
            {
                reserveTargets.Add(sd.Identifier);
            });
            newMembers.ForEach(delegate(ServerDefinition sd)
            {
                reserveTargets.Add(sd.Identifier);
            });

            using (MyTransaction session = MyTransaction.Begin())
            {
                // Loads the placement rules related to this group; the two flags below are derived
                // from their types.
                PlacementRestriction[] relations = session.GetPlacementRestrictions(rGroup);
                // hasNeForGroup becomes true when any related rule is of type EQ or HOLD.
                bool hasNeForGroup = Array.Exists(relations, delegate(PlacementRestriction pr)
                {
                    return pr.Type == RestrictionType.EQ || pr.Type == RestrictionType.HOLD;
                });
                // hasEqForGroup becomes true when any related rule is of type NE.
                bool hasEqForGroup = Array.Exists(relations, delegate(PlacementRestriction pr)
                {
                    return pr.Type == RestrictionType.NE;
                });

                // A null name skips the format and uniqueness check; rGroup is passed so that
                // keeping the group's current name is not reported as a clash.
                if (name != null)
                {
                    List<RestrictionGroup> allGroups = session.GetRestrictionGroups(Guid.Empty);
                    ValidateGroupName(name, rGroup, allGroups);
                }

                // For a VM group the groups to compare against depend on the flags: with an EQ or
                // HOLD rule every VM group is used; otherwise GetIndependentRestrictionGroups is
                // called with true when no NE rule exists and false when one does. ValidateGroup
                // skips this group's own id.
                if (rGroup.Type == RestrictionGroupType.VM)
                {
                    List<RestrictionGroup> eqGroups = hasNeForGroup ? 
                        session.GetRestrictionGroups(RestrictionGroupType.VM) : session.GetIndependentRestrictionGroups(!hasEqForGroup);
                    ValidateGroup(session, rGroup.Identifier, newMembers, eqGroups);
                }

                // When the group has an EQ or HOLD rule, gathers the source of every host-level
                // rule of any type and refuses the update if a new member is one of those sources.
                if (hasNeForGroup)
                {
                    HashSet<Guid> targetRestIdSet = new HashSet<Guid>();
                    foreach (PlacementRestriction restriction in session.restrictionDao.Enumerate())
                    {
                        // Group-sourced rules are skipped, so only host ids enter the set.
                        if (HasFlag(restriction, RestrictionFlag.SOURCE_GROUP)) continue;
                        targetRestIdSet.Add(restriction.SourceId);
                    }

                    foreach (ServerDefinition sd in newMembers)
                    {
                        if (targetRestIdSet.Contains(sd.Identifier))
                        {
                            throw new ArgumentException(string.Format(
                                System.Globalization.CultureInfo.CurrentCulture,
                                Resource.RestrictionUtil_DetectIntersectForGroup,
                                sd.HostName));
                        }
                    }
                }

                // As in CreateGroupImpl, the reservation and every write share one ReserveClient
                // scope and end in a single Commit.
                using (ReserveClient im = new ReserveClient())
                {
                    im.Reserve(reserveTargets);
                    // At this point name is either null or a value that passed ValidateGroupName,
                    // since an empty string already fails there; null keeps the stored name.
                    if (!string.IsNullOrEmpty(name))
                    {
                        rGroup.Name = name;
                    }
                    session.rgDao.Update(rGroup);
                    List<ServerDefinition> addMembers, removeMembers;
                    // Only the difference is written: members new to the list are connected,
                    // members no longer listed are disconnected, and unchanged members are left
                    // alone. For old {A,B} and new {B,C}, C is connected and A disconnected.
                    SelectUpdateMember(prevMembers, newMembers, out addMembers, out removeMembers);
                    session.rgDao.Connect(rGroup, addMembers);
                    session.rgDao.Disconnect(rGroup, removeMembers);

                    session.Commit();
                }
            }
        }

        /// <summary>
        /// グループの変更時に添加および除去するメンバを選別する。
        /// </summary>
        /// <param name="prevMembers">標的グループの古いメンバ情報</param>
        /// <param name="newMembers">標的グループの新しいメンバ情報</param>
        /// <param name="addMembers">今回の変更で追加となるメンバ一覧</param>
        /// <param name="removeMembers">今回の変更で除去となるメンバ一覧</param>
        private void SelectUpdateMember(List<ServerDefinition> prevMembers, List<ServerDefinition> newMembers, out List<ServerDefinition> addMembers, out List<ServerDefinition> removeMembers)
        {
            // Both output lists start empty; members are compared by Identifier rather than by
            // object, so ServerDefinition objects read in different sessions still match.
            addMembers = new List<ServerDefinition>();
            removeMembers = new List<ServerDefinition>();

            HashSet<Guid> prevGuidSet = new HashSet<Guid>();
            HashSet<Guid> newGuidSet = new HashSet<Guid>();

            prevMembers.ForEach(delegate(ServerDefinition sd)
            {
                prevGuidSet.Add(sd.Identifier);
            });
            // One pass over the new list both fills newGuidSet and collects the additions, keeping
            // the new list's order.
            foreach (ServerDefinition sd in newMembers)
            {
                newGuidSet.Add(sd.Identifier);
                if (!prevGuidSet.Contains(sd.Identifier))
                {
                    addMembers.Add(sd);
                }
            }
            // This second pass needs the complete newGuidSet, so it has to come after the first
            // loop.
            foreach (ServerDefinition sd in prevMembers)
            {
                if (!newGuidSet.Contains(sd.Identifier))
                {
                    removeMembers.Add(sd);
                }
            }
        }

        /// <summary>
        /// グループを削除する。
        /// </summary>
        /// <param name="id">削除対象グループの識別子</param>
        /// <exception cref="System.ArgumentException">削除操作が行えない場合</exception>
        public void DeleteGroup(Guid id)
        {
            // No lock is taken here; an id that no longer exists returns without error, so
            // deleting the same group twice does not throw.
            using (MyTransaction session = MyTransaction.Begin())
            {
                RestrictionGroupDao dao = session.rgDao;
                RestrictionGroup rGroup = dao.Read(id);
                if (rGroup == null)
                {
                    // 既に削除されていた
                    return;
                }

                // Only the group's own id is reserved before rgDao.Delete is called.
                using (ReserveClient im = new ReserveClient())
                {
                    im.Reserve(new Guid[] { rGroup.Identifier });
                    dao.Delete(rGroup);
                }
                // Commit runs after the ReserveClient scope has been disposed, unlike the create
                // and update paths where it runs inside that scope.
                session.Commit();
            }
        }
        #endregion グループ操作系

        #region VM制約ルールの照合系
        /// <summary>
        /// 指定したVMシステム内のグループとVMとの間に、VM制約のメンバ関係が成立するかをグループ単位で確認する。
        /// </summary>
        /// <param name="groupId">VMシステムのグループ識別子</param>
        /// <param name="instances">対象となるVM制約グループの一覧</param>
        /// <returns>
        /// キーをグループ識別子、値を、そのグループとVMとのVM制約情報とした辞書クラス。
        /// メンバ関係が成立されない場合は例外は送出されずになる。
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// 指定したグループ識別子がVMシステムのものでない場合は、引数誤りを意味する。
        /// </exception>
        public Dictionary<Guid, RestrictionType> FindGroupsWithVMRelation(Guid groupId, ICollection<RestrictionGroup> instances)
        {
            // An empty model id is refused before the group list is looked at.
            if (groupId == Guid.Empty)
            {
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_ArgumentIsEmpty,
                    "GroupId"));
            }
            // A null collection throws ArgumentException rather than ArgumentNullException; an
            // empty collection is accepted and yields an empty dictionary.
            if (instances == null)
            {
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_ArgumentIsEmpty,
                    "RestrictionGroups"));
            }

            // The group ids go into a set so each rule's source can be matched quickly.
            HashSet<Guid> groupIdSet = new HashSet<Guid>();
            foreach (RestrictionGroup rg in instances)
            {
                groupIdSet.Add(rg.Identifier);
            }

            using (MyTransaction session = MyTransaction.Begin())
            {
                // The id must name an existing group of type VMS; a missing group and a group of
                // another type throw different messages.
                ServerGroup group = session.sgDao.Read(groupId);
                if (group == null)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        Resource.RestrictionUtil_NotFoundSpecify,
                        "Group"));
                }
                if (group.Type != ServerGroupType.VMS)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        Resource.RestrictionUtil_InvalidTypeWithExpect,
                        "Group", "Model of VMServer"));
                }

                Dictionary<Guid, RestrictionType> dicOut = new Dictionary<Guid,RestrictionType>();

                // Only EQ, HOLD and NE rules are reported; a rule of any other type, such as SLOT,
                // is ignored even when its source is one of the given groups.
                List<RestrictionType> targetType = new List<RestrictionType>()
                {
                    RestrictionType.EQ,
                    RestrictionType.HOLD,
                    RestrictionType.NE
                    // PIN制約は、2012/09/28 要望により、VMとの紐付け対象とはしない
                };

                foreach (PlacementRestriction pr in session.GetPlacementRestrictions(group))
                {
                    if (groupIdSet.Contains(pr.SourceId) && targetType.Contains(pr.Type))
                    {
                        // Assigning through the indexer lets a later rule overwrite an earlier one
                        // with the same source, so a group with both an EQ and an NE rule ends up
                        // with whichever type is enumerated last.
                        dicOut[pr.SourceId] = pr.Type;
                    }
                }

                return dicOut;
            }
        }
        #endregion VM制約ルールの照合系

        #region 旧型VM制約ルールのアップグレード
        /// <summary>
        /// 指定したVMシステム(＝モデルルート)に属するVM制約ルールを検証する。旧型のEQ制約が存在する場合は、次世代バージョンのグループ形式に自動マイグレーションする。
        /// </summary>
        /// <param name="groupId">VMシステムのグループ識別子</param>
        /// <returns>不正と判定された配置制約と、そのエラー種別の辞書情報</returns>
        /// <exception cref="System.ArgumentException">指定したグループ識別子がVMシステムのものでない場合は、引数誤りを意味する。</exception>
        public Dictionary<PlacementRestriction, RestrictionErrorType> VerifyRule(Guid groupId)
        {
            ServerGroup group;
            bool needMigration = false;
            List<PlacementRestriction> targetRule = new List<PlacementRestriction>();

            using (MyTransaction session = MyTransaction.Begin())
            {
                // A missing group and a group that is not VMS are both reported as not found,
                // after a warning is logged.
                group = session.sgDao.Read(groupId);
                if (group == null || group.Type != ServerGroupType.VMS)
                {
                    EngineLogger.Warning.Log("verify failed: target not found.");
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        Resource.RestrictionUtil_NotFoundSpecify, "Group"));
                }
                EngineLogger.Info.Log("exec verify-rule: model={0}", group.Name);
                // Scans every rule the DAO enumerates, not only this model's: a legacy EQ anywhere
                // (host-level, with a target) sets needMigration, while only rules whose GroupId
                // is this model are kept for verification.
                foreach (PlacementRestriction pr in session.restrictionDao.Enumerate())
                {
                    /* 警告：本ロジックは、自動グループ化の版数依存コードが含まれる。
                     * この判定はAutoGenv5.0を前提に実装されている。
                     * フラグが変更となるような機能変更を加えた場合は、本ロジックの更新を忘れないように留意すること。
                     */
                    if (pr.Type == RestrictionType.EQ
                        && pr.TargetId != Guid.Empty
                        && !HasFlag(pr, RestrictionFlag.SOURCE_GROUP))
                    {
                        needMigration = true;
                    }
                    if (pr.GroupId == group.Identifier)
                    {
                        targetRule.Add(pr);
                    }
                }
            }

            // Migration runs under the lock in its own session and covers every VMS model;
            // afterwards this model's rules are read again, because the migration deletes legacy
            // rules and creates group-level ones.
            if (needMigration)
            {
                EngineLogger.Info.Log("Detect legacy EQ-restrictions");

                UpgradeEqRestrictions();
                using (MyTransaction session = MyTransaction.Begin())
                {
                    targetRule = new List<PlacementRestriction>(session.restrictionDao.Enumerate(group));
                }
            }

            // RestrictionDataSet analyses the collected rules in Setup, and its
            // InvalidRestrictions map of rule to error type is returned as it is.
            RestrictionDataSet data = new RestrictionDataSet(targetRule);
            data.Setup();

            return data.InvalidRestrictions;
        }

        /// <summary>
        /// 指定したVMシステム内のVM制約ルールを、ベストエフォート型の実装でマイグレーションを行う
        /// </summary>
        private void UpgradeEqRestrictions()
        {
            bool modified;
            // Holds the shared lock across the whole migration, so no group or rule write on this
            // instance can interleave with it.
            lock (lockObject)
            {
                using (MyTransaction session = MyTransaction.Begin())
                {
                    modified = false;
                    // Host names are read once and shared by all models' migrations; they are used
                    // only in log messages.
                    Dictionary<Guid, string> nameMap = CreateDefinitionNameMap(session);
                    foreach (ServerGroup model in session.sgDao.Enumerate(ServerGroupType.VMS))
                    {
                        // Using |= keeps modified true once any model was migrated while still
                        // running the migration for every remaining model.
                        modified |= UpgradeEqRestrictions(session, model, nameMap);
                    }
                    // Nothing is committed when no model had legacy EQ rules, and an exception
                    // from any model leaves the commit unreached for all of them.
                    if (modified)
                    {
                        session.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// EQ制約単位のマイグレーション処理
        /// </summary>
        /// <param name="session">セッションオブジェクト</param>
        /// <param name="model">処理対象のVMシステムのオブジェクト</param>
        /// <param name="nameMap">名称表示用の名称テーブル</param>
        /// <returns>旧型のEQ制約を変換した場合は true</returns>
        private bool UpgradeEqRestrictions(MyTransaction session, ServerGroup model, Dictionary<Guid, string> nameMap)
        {
            // Works entirely in the caller's session and never commits; the caller decides from
            // the return value.
            EngineLogger.Info.Log("upgrade restrictions: model={0}", model.Name);

            // 自動グループ化が設定されたかを判断。VM制約グループ化作成後では処理しないように実施。
            List<PlacementRestriction> eqList;
            List<PlacementRestriction> pinList;
            // Splits the model's rules into legacy EQ rules and PIN rules whose source and target
            // are both hosts.
            GetLegacyRestrictions(session, model, out eqList, out pinList);
            // A model without legacy EQ rules is left untouched and returns false, so it does not
            // cause a commit.
            if (eqList.Count == 0) return false;

            // Each returned set holds the hosts linked through legacy EQ pairs; pairs A-B, B-C and
            // D-E give the sets {A,B,C} and {D,E}.
            List<HashSet<Guid>> eqMembersList = ClassifyLegacyEq(eqList);
            List<HashSet<Guid>> invalidEqMembersList = new List<HashSet<Guid>>();
            List<PlacementRestriction> validEqRestrictions = new List<PlacementRestriction>();
            // Keyed by the same HashSet objects that eqMembersList holds; HashSet uses reference
            // equality as a dictionary key, so lookups below only work with those exact objects.
            Dictionary<HashSet<Guid>, List<PlacementRestriction>> validPinRestrictionMap 
                = new Dictionary<HashSet<Guid>, List<PlacementRestriction>>();
            // グループ化が行われたEQ関係と、それに付随するpinルールを確認する。
            foreach (HashSet<Guid> eqMembers in eqMembersList)
            {
                // Picks the host-level PIN rules whose source is in this EQ set; a set with none
                // needs no PIN check and is passed over here, though a group is still created for
                // it below.
                List<PlacementRestriction> groupedEqRestrictions 
                    = pinList.FindAll(pr => eqMembers.Contains(pr.SourceId));
                if (groupedEqRestrictions.Count == 0) continue;
                
                EngineLogger.Trace1.Log("detect relations: {0}", 
                    GetNamesFromMap(nameMap, 3, eqMembers));

                // 対象VMごとの「受けられるホスト群」を確認し、例外のパターンをチェックする。
                Dictionary<Guid, List<PlacementRestriction>> targetPinMap = new Dictionary<Guid, List<PlacementRestriction>>();
                // Groups the PIN rules by target host. baseEqMember is set whenever a new target
                // key appears, so with rules A->H1, B->H1, A->H2, B->H2 it ends as A, and A's
                // rules become the template for the group-level PIN rules.
                Guid baseEqMember = Guid.Empty;
                foreach (PlacementRestriction restriction in groupedEqRestrictions)
                {
                    if (!targetPinMap.ContainsKey(restriction.TargetId))
                    {
                        baseEqMember = restriction.SourceId;
                        targetPinMap[restriction.TargetId]
                            = new List<PlacementRestriction>();
                    }
                    targetPinMap[restriction.TargetId].Add(restriction);
                }
                bool sizeConflict, optionConflict;
                // With three members and rules A->H1, B->H1, C->H1, host H1 has three rules and no
                // size conflict arises; if C's rule were missing, two would differ from three and
                // the set would be marked invalid.
                DetectInvalidPinForUpdate(eqMembers.Count, targetPinMap, out sizeConflict, out optionConflict);
                if (sizeConflict || optionConflict)
                {
                    EngineLogger.Info.Log("detect eq-pin conflict: size={0} option={1}", sizeConflict, optionConflict);
                    List<string> infoList = DumpRestriction(nameMap, groupedEqRestrictions.ToArray());
                    infoList.ForEach((info) => EngineLogger.Trace1.Log(info));

                    // An invalid set is recorded so that its group, if created below, gets no
                    // group-level EQ or PIN rule and its per-host PIN rules stay; its legacy EQ
                    // rules are still deleted with the rest of eqList.
                    invalidEqMembersList.Add(eqMembers);
                    continue;
                }
                // 変換可能であるため、個別に指定されたpin制約は削除対象とする。
                validEqRestrictions.AddRange(groupedEqRestrictions);

                // 変換可能であるため、グループのpin制約を確保しておく。
                List<PlacementRestriction> pinRestrictions
                    = groupedEqRestrictions.FindAll(pr => pr.SourceId == baseEqMember);
                // Only baseEqMember's rules are kept as the template, the checks above having
                // found the same count, priority and flags on every target.
                validPinRestrictionMap[eqMembers] = pinRestrictions;
            }

            // 自動グループ作成を行う。
            {
                // 自動グループの作成結果を確認するための情報
                List<string> autoGenGroupNameList = new List<string>(eqMembersList.Count);
                Dictionary<string, List<PlacementRestriction>> autoGenGroupPinMap = new Dictionary<string, List<PlacementRestriction>>();
                foreach (HashSet<Guid> eqMembers in eqMembersList)
                {
                    // vmList holds the first member that still exists; each later member is
                    // compared with its OwnerGroupId.
                    ServerDefinition vmList = null;

                    // 選別対象となるメンバだけに絞り込む
                    bool hasConflict = false;
                    List<ServerDefinition> ownHostList = new List<ServerDefinition>(eqMembers.Count);
                    foreach (Guid id in eqMembers)
                    {
                        // Ids whose host no longer exists are skipped rather than counted as a
                        // conflict.
                        ServerDefinition sd = session.sdDao.Read(id);
                        if (sd != null)
                        {
                            if (vmList == null) vmList = sd;
                            if (vmList.OwnerGroupId != sd.OwnerGroupId)
                            {
                                hasConflict = true;
                                break;
                            }
                            ownHostList.Add(sd);
                        }
                    }
                    // メンバの不整合が検知された場合。
                    if (hasConflict || vmList == null || vmList.OwnerGroupId == Guid.Empty)
                    {
                        EngineLogger.Warning.Log("invlid eq is detected on {0}.", model.Name);
                        foreach (Guid id in eqMembers)
                        {
                            EngineLogger.Trace1.Log(" Target={0}", GetNameFromMap(nameMap, id));
                        }
                        validEqRestrictions.RemoveAll(pr => eqMembers.Contains(pr.SourceId));
                        continue;
                    }

                    // グループを作成する。
                    if (ownHostList.Count > 0)
                    {
                        // counter is post-incremented and the format pads to at least three
                        // digits: the first name is AutoGenGroup#001, the next AutoGenGroup#002,
                        // and the thousandth AutoGenGroup#1000.
                        string groupName = string.Format(baseEqName, counter++);

                        RestrictionGroup rGroup = new RestrictionGroup();
                        rGroup.Name = groupName;
                        // The new VM group's parent is the common owner group of its hosts.
                        rGroup.ParentGroupId = vmList.OwnerGroupId;
                        rGroup.Type = RestrictionGroupType.VM;

                        // Only sets that passed the PIN check get their name recorded for a
                        // group-level EQ rule and, when they had PIN rules, their PIN template;
                        // for an invalid set the group is still created but its per-host PIN rules
                        // are removed from the delete list.
                        if (!invalidEqMembersList.Contains(eqMembers))
                        {
                            autoGenGroupNameList.Add(groupName);
                            if (validPinRestrictionMap.ContainsKey(eqMembers))
                            {
                                autoGenGroupPinMap[groupName] = validPinRestrictionMap[eqMembers];
                            }
                        }
                        else
                        {
                            validEqRestrictions.RemoveAll(pr => eqMembers.Contains(pr.SourceId));
                        }

                        // グループ作成とグループメンバの確保を行う。
                        HashSet<Guid> reserveList = new HashSet<Guid>();
                        List<string> nameList = new List<string>(ownHostList.Count);

                        ownHostList.ForEach(delegate(ServerDefinition sd) 
                        {
                            reserveList.Add(sd.Identifier);
                        });
                        // nameList collects host names only for the log line written after the
                        // group is created.
                        foreach (ServerDefinition sd in ownHostList)
                        {
                            reserveList.Add(sd.Identifier);
                            nameList.Add(sd.HostName);
                        }
                        using (ReserveClient im = new ReserveClient())
                        {
                            // Here rgDao.Create runs before Reserve, and there is no Commit; the
                            // caller commits once for all models.
                            session.rgDao.Create(rGroup);
                            im.Reserve(reserveList);
                            session.rgDao.Connect(rGroup, ownHostList);
                        }

                        EngineLogger.Info.Log("Create rest-group={0}:{1}",
                            groupName, string.Join(",", nameList));
                    }
                }

                // 旧型制約を削除する。
                foreach (PlacementRestriction restriction in eqList)
                {
                    // Every legacy EQ rule of the model is deleted, including those of sets that
                    // were abandoned or marked invalid, each reserved by its own id first.
                    List<string> infoList = DumpRestriction(nameMap, restriction);
                    infoList.ForEach((info) => EngineLogger.Trace1.Log("delete:{0}", info));
                    using (ReserveClient im = new ReserveClient())
                    {
                        im.Reserve(new Guid[] { restriction.Identifier });
                        session.restrictionDao.Delete(restriction);
                    }
                }
                foreach (PlacementRestriction restriction in validEqRestrictions)
                {
                    // Then the per-host PIN rules of the converted sets are deleted, each reserved
                    // by its own id first.
                    List<string> infoList = DumpRestriction(nameMap, restriction);
                    infoList.ForEach((info) => EngineLogger.Trace1.Log("delete:{0}", info));
                    using (ReserveClient im = new ReserveClient())
                    {
                        im.Reserve(new Guid[] { restriction.Identifier });
                        session.restrictionDao.Delete(restriction);
                    }
                }
                // 新型のグループ指定制約を生成する。
                foreach (RestrictionGroup restGroup in session.rgDao.Enumerate(RestrictionGroupType.VM))
                {
                    // 自動で見つかったグループを対象とする
                    if (autoGenGroupNameList.Contains(restGroup.Name))
                    {
                        // Groups are matched by the names recorded in this call, so only the ones
                        // just created get a rule. The new EQ has the group as source, an empty
                        // target, priority 1 and SOURCE_GROUP, a form GetLegacyRestrictions does
                        // not count as legacy.
                        PlacementRestriction restriction = new PlacementRestriction();
                        restriction.GroupId = model.Identifier;
                        restriction.SourceId = restGroup.Identifier;
                        restriction.TargetId = Guid.Empty;
                        restriction.Type = RestrictionType.EQ;
                        restriction.Priority = 1;
                        restriction.Flag = RestrictionFlag.SOURCE_GROUP;

                        using (ReserveClient im = new ReserveClient())
                        {
                            // Only the model id is reserved before the group-level rules are
                            // created.
                            im.Reserve(new Guid[] { restriction.GroupId });

                            EngineLogger.Info.Log("create eq:{0}", restGroup.Name);
                            session.restrictionDao.Create(restriction);

                            // Each template PIN rule is created again with the group as source and
                            // the same target, priority and flags plus SOURCE_GROUP.
                            if (autoGenGroupPinMap.ContainsKey(restGroup.Name))
                            {
                                autoGenGroupPinMap[restGroup.Name].ForEach((pr)=>{
                                    CreatePinRestrictionForUpdate(session, nameMap, model.Identifier, restGroup, pr);
                                });
                            }
                        }
                    }
                }
                // Returns true whenever the model had legacy EQ rules, even if every set was
                // abandoned, because those rules were deleted above.
                return true;
            }
        }

        /// <summary>
        /// VMシステムに対する、EQ/PIN制約をREST-GROの視点から集める
        /// </summary>
        /// <param name="session">DBアクセスセッション用のオブジェクト</param>
        /// <param name="model">制約の対象となるVMモデルのルートオブジェクト</param>
        /// <param name="legacyList">REST-GROに置き換えていないEQ制約の一覧</param>
        /// <param name="pinList">REST-GROに置き換えていないPIN制約の一覧</param>
        private void GetLegacyRestrictions(MyTransaction session, ServerGroup model, out List<PlacementRestriction> legacyList, out List<PlacementRestriction> pinList)
        {
            legacyList = new List<PlacementRestriction>();
            pinList = new List<PlacementRestriction>();
            // A rule can meet at most one of the two tests, since they require different types.
            foreach (PlacementRestriction restriction in session.restrictionDao.Enumerate(model))
            {
                /* 警告：本ロジックは、自動グループ化の版数依存コードが含まれる。
                 * この判定はAutoGenv5.0を前提に実装されている。
                 * フラグが変更となるような機能変更を加えた場合は、本ロジックの更新を忘れないように留意すること。
                 */
                if (restriction.Type == RestrictionType.EQ
                    && restriction.TargetId != Guid.Empty
                    && !HasFlag(restriction, RestrictionFlag.SOURCE_GROUP))
                {
                    // Legacy EQ means a host-level EQ that names a target; group-level EQ rules
                    // carry SOURCE_GROUP and an empty target.
                    legacyList.Add(restriction);
                }
                // A PIN qualifies only when neither end is a group, so group-level PINs made by an
                // earlier migration are not picked up again.
                if (restriction.Type == RestrictionType.PIN
                    && !HasFlag(restriction, RestrictionFlag.SOURCE_GROUP)
                    && !HasFlag(restriction, RestrictionFlag.TARGET_GROUP))
                {
                    pinList.Add(restriction);
                }
            }
        }

        /// <summary>
        /// 名称解決用の辞書情報（データ取得方法）を生成する
        /// </summary>
        /// <param name="session">DBアクセスセッション用のオブジェクト</param>
        /// <returns>キーをメンバ情報の識別子を示すGUID、値を名称情報とした辞書情報</returns>
        private Dictionary<Guid, string> CreateDefinitionNameMap(MyTransaction session)
        {
            // Maps each host id to its HostName; a repeated id keeps the last name enumerated.
            Dictionary<Guid, string> fromMap = new Dictionary<Guid, string>();

            foreach (ServerDefinition hostInfo in session.sdDao.Enumerate())
            {
                fromMap[hostInfo.Identifier] = hostInfo.HostName;
            }
            return fromMap;
        }

        /// <summary>
        /// 名称解決用の辞書情報（データ参照方法）を生成する
        /// </summary>
        /// <param name="nameMap">キーをメンバ情報の識別子を示すGUID、値を名称情報とした辞書情報</param>
        /// <param name="id">解決対象の識別子</param>
        /// <returns>解決できた場合は、名称情報。解決できない場合は、対象ｌ識別子の文字列表現</returns>
        private string GetNameFromMap(Dictionary<Guid, string> nameMap, Guid id)
        {
            // Unknown ids fall back to the GUID's string form, so a missing host still gives a
            // readable log entry.
            return nameMap.ContainsKey(id) ? nameMap[id] : id.ToString();
        }

        /// <summary>
        /// 名称を散りばめた文字列の配列を生成する
        /// </summary>
        /// <param name="nameMap">キーをメンバ情報の識別子を示すGUID、値を名称情報とした辞書情報</param>
        /// <param name="limit">要素数の上限</param>
        /// <param name="idSet">解決対象の識別子群</param>
        /// <returns>散りばめた文字列</returns>
        private string GetNamesFromMap(Dictionary<Guid, string> nameMap, int limit, ICollection<Guid> idSet)
        {
            List<string> nameList = new List<string>();
            foreach (Guid id in idSet)
            {
                // limit caps the names shown: with limit 3 and four or more ids the result is the
                // first three names followed by "...", e.g. "a,b,c,..."; with exactly three ids
                // the loop ends before the check runs again, so no ellipsis appears.
                if (nameList.Count >= limit)
                {
                    nameList.Add("...");
                    break;
                }
                string name = nameMap.ContainsKey(id) ? nameMap[id] : id.ToString();
                nameList.Add(name);
            }
            return string.Join(",", nameList);
        }

        /// <summary>
        /// 自動グループ化コードが付与された、グループ指定式のpin制約を生成する。
        /// </summary>
        /// <param name="session">DBアクセスセッション用のオブジェクト</param>
        /// <param name="nameMap">名称表示用の名称テーブル</param>
        /// <param name="modelId">VMシステム識別子</param>
        /// <param name="restGroup">REST-GROの対象となるグループ</param>
        /// <param name="restrictionBase">基となるPIN制約</param>
        private void CreatePinRestrictionForUpdate(MyTransaction session, Dictionary<Guid, string> nameMap, Guid modelId, RestrictionGroup restGroup, PlacementRestriction restrictionBase)
        {
            PlacementRestriction restriction = new PlacementRestriction();

            restriction.GroupId = modelId;
            restriction.SourceId = restGroup.Identifier;
            restriction.TargetId = restrictionBase.TargetId;
            restriction.Type = RestrictionType.PIN;
            restriction.Priority = restrictionBase.Priority;
            // OR-ing keeps the template's own flag bits, which GetLegacyRestrictions required to
            // lack both group bits, and adds SOURCE_GROUP; the target stays the template's host
            // id.
            restriction.Flag = restrictionBase.Flag | RestrictionFlag.SOURCE_GROUP;

            EngineLogger.Info.Log("create pin:{0}->{1}(pri={2}, flag={3})",
                restGroup.Name, GetNameFromMap(nameMap, restriction.TargetId), restriction.Priority, restriction.Flag);

            // Created in the caller's session, so it is stored only when UpgradeEqRestrictions()
            // commits.
            session.restrictionDao.Create(restriction);
        }

        /// <summary>
        /// PIN制約の情報を人が確認しやすい文字列に変換する
        /// </summary>
        /// <param name="nameMap">名称表示用の名称テーブル</param>
        /// <param name="restrictions">整形対象のPIN制約集合</param>
        /// <returns>確認しやすい文字列</returns>
        private List<string> DumpRestriction(Dictionary<Guid, string> nameMap, params PlacementRestriction[] restrictions)
        {
            List<string> infoList = new List<string>();
            foreach (PlacementRestriction restriction in restrictions)
            {
                // Formats each rule as source->target:type,pri,flag, e.g.
                // "vm1->host1:type=PIN,pri=1,flag=NONE"; an empty target prints as nothing between
                // the arrow and the colon.
                string info = string.Format("{0}->{1}:type={2},pri={3},flag={4}",
                    GetNameFromMap(nameMap, restriction.SourceId),
                    restriction.TargetId != Guid.Empty ? GetNameFromMap(nameMap, restriction.TargetId) : "",
                    restriction.Type, restriction.Priority, restriction.Flag);
                infoList.Add(info);
            }
            return infoList;
        }

        /// <summary>
        /// マイグレーションが困難な排他ルールを発見する
        /// </summary>
        /// <param name="eqSize">排他ルールの対象となるVMの数</param>
        /// <param name="targetPinMap">
        ///     PIN制約を対象VM単位に分類したデータをソース側(キー)、関連するPIN制約の集合を値としたもの
        /// </param>
        /// <param name="sizeConflict">サイズ不一致の場合にtrue</param>
        /// <param name="optionConflict">オプション不一致のが場合にtrue</param>
        private void DetectInvalidPinForUpdate(int eqSize, Dictionary<Guid, List<PlacementRestriction>> targetPinMap, out bool sizeConflict, out bool optionConflict)
        {
            sizeConflict = false;
            optionConflict = false;
            // Each target host must be pinned by exactly as many rules as the EQ set has members;
            // with four members and three rules to one host, sizeConflict is set.
            foreach (Guid groupId in targetPinMap.Keys)
            {
                List<PlacementRestriction> pinSet = targetPinMap[groupId];
                if (pinSet.Count != eqSize)
                {
                    sizeConflict = true;
                }
                // オプションの値が異なっていないかを確認する。
                PlacementRestriction first = null;
                // Within one target every rule is compared with the first on Priority and Flag,
                // and a difference on any target sets optionConflict; rules on different targets
                // are never compared with each other, and the loops never stop early.
                foreach (PlacementRestriction pr in pinSet)
                {
                    if (first == null) first = pr;
                    if (first.Priority != pr.Priority || first.Flag != pr.Flag)
                    {
                        optionConflict = true;
                    }
                }
            }
        }

        /// <summary>
        /// EQ制約をまとめあげて、各ルールの対象となるメンバセットに分類する
        /// </summary>
        /// <param name="legacyEqList">対象となるEQ型制約のコレクションクラス</param>
        /// <returns>各ルール対象のメンバ一式が格納されたコレクション</returns>
        private List<HashSet<Guid>> ClassifyLegacyEq(ICollection<PlacementRestriction> legacyEqList)
        {
            // Incremental union of linked ids: guidToMembers points every seen id at the set
            // object it belongs to, and entryMemebrSet lists each distinct set once.
            List<HashSet<Guid>> entryMemebrSet = new List<HashSet<Guid>>();
            Dictionary<Guid, HashSet<Guid>> guidToMembers = new Dictionary<Guid, HashSet<Guid>>();
            foreach (PlacementRestriction eqRest in legacyEqList)
            {
                // Group-sourced rules are skipped; the legacy list passed in already excludes
                // them.
                if (HasFlag(eqRest, RestrictionFlag.SOURCE_GROUP)) continue;

                // Both ends known: if they sit in different sets, the target's set is merged into
                // the source's and each of its ids re-pointed. For A-B, C-D and then B-C, the sets
                // {A,B} and {C,D} become {A,B,C,D}.
                if (guidToMembers.ContainsKey(eqRest.SourceId) && guidToMembers.ContainsKey(eqRest.TargetId))
                {
                    HashSet<Guid> source = guidToMembers[eqRest.SourceId];
                    HashSet<Guid> target = guidToMembers[eqRest.TargetId];
                    if (source != target)
                    {
                        source.UnionWith(target);
                        foreach (Guid id in target)
                        {
                            guidToMembers[id] = source;
                        }
                        // List.Remove compares HashSet objects by reference, so exactly the
                        // merged-away set is removed from the list.
                        entryMemebrSet.Remove(target);
                    }
                }
                else if (guidToMembers.ContainsKey(eqRest.SourceId))
                {
                    // Only the source is known: the target joins the source's set and is pointed
                    // at it.
                    HashSet<Guid> set = guidToMembers[eqRest.SourceId];
                    set.Add(eqRest.TargetId);
                    guidToMembers[eqRest.TargetId] = set;
                }
                else if (guidToMembers.ContainsKey(eqRest.TargetId))
                {
                    HashSet<Guid> set = guidToMembers[eqRest.TargetId];
                    set.Add(eqRest.SourceId);
                    guidToMembers[eqRest.SourceId] = set;
                }
                else
                {
                    // Neither end is known: a new set is started and registered under both ids; a
                    // self-pair A-A gives a one-member set.
                    HashSet<Guid> ids = new HashSet<Guid>();
                    ids.Add(eqRest.SourceId);
                    ids.Add(eqRest.TargetId);

                    guidToMembers[eqRest.SourceId] = ids;
                    guidToMembers[eqRest.TargetId] = ids;

                    entryMemebrSet.Add(ids);
                }
            }

            return entryMemebrSet;
        }

        #endregion 旧型VM制約ルールのアップグレード

        #region VM制約ルール操作系

        /// <summary>
        /// 特定の制約を追加する。
        /// </summary>
        /// <param name="restriction">追加対象となる制約</param>
        public void SetPlacementRestriction(PlacementRestriction restriction)
        {
            if (restriction == null)
            {
                throw new ArgumentNullException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_ArgumentIsEmpty,
                    "PlacementRestriction"));
            }

            // Each setter runs inside the lock, covering both its read session and the write in
            // SaveRestrictionToCmdb.
            lock (lockObject)
            {
                switch (restriction.Type)
                {
                    case RestrictionType.PIN:
                        SetPinRestriction(restriction);
                        break;
                    case RestrictionType.EQ:
                        SetEqRestriction(restriction);
                        break;
                    case RestrictionType.HOLD:
                        SetHoldRestriction(restriction);
                        break;
                    case RestrictionType.NE:
                        SetNeRestriction(restriction);
                        break;
                    default:
                        // Any type other than these four, such as SLOT, throws here.
                        throw new ArgumentException(string.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            Resource.RestrictionUtil_InvalidType,
                            "PlacementRestriction"));
                }
            }
        }

        /// <summary>
        /// PIN制約をモデルに対して追加する。
        /// </summary>
        /// <param name="restriction">追加対象となるPIN制約</param>
        private void SetPinRestriction(PlacementRestriction restriction)
        {
            // Either end of a PIN may be a group: SOURCE_GROUP makes SourceId a restriction group
            // and TARGET_GROUP makes TargetId one; otherwise each id is a single host.
            bool isSrcGroup = HasFlag(restriction, RestrictionFlag.SOURCE_GROUP);
            bool isTgtGroup = HasFlag(restriction, RestrictionFlag.TARGET_GROUP);
            ServerGroup model;
            RestrictionDataSet data;
            HashSet<Guid> srcMembers, tgtMembers;
            using (MyTransaction session = MyTransaction.Begin())
            {
                PlacementRestriction[] modelRests;
                // Throws if the model named by GroupId does not exist; otherwise loads all of its
                // rules.
                RetriveModelData(session, restriction, out model, out modelRests);
                if (isSrcGroup)
                {
                    // Expands the source group into its member host ids; a missing group throws.
                    RetriveGroupMember(session, restriction, true, out srcMembers);
                }
                else
                {
                    srcMembers = new HashSet<Guid>(new Guid[] { restriction.SourceId });
                }
                if (isTgtGroup)
                {
                    // The target group is resolved too, so a missing target group throws, but only
                    // srcMembers feeds the conflict check below.
                    RetriveGroupMember(session, restriction, false, out tgtMembers);
                }
                else
                {
                    tgtMembers = new HashSet<Guid>(new Guid[] { restriction.TargetId });
                }

                // GetDataSet returns null when the model has no rules, and
                // CheckConflictRestriction then returns at once, so the first rule of a model gets
                // no conflict check.
                data = GetDataSet(modelRests);
            }

            // PIN is the only type that passes true for disallowSameRelation; the duplicate test
            // applies only when the incoming rule already carries an Identifier.
            CheckConflictRestriction(HasConflictForPin, data, restriction, srcMembers, true);

            SaveRestrictionToCmdb(restriction);
        }

        /// <summary>
        /// PIN制約を追加する場合のバリデータ。
        /// </summary>
        /// <param name="dataset">グループにあるPIN制約一覧</param>
        /// <param name="restriction">操作対象のPIN制約</param>
        /// <param name="srcMembers">排他ルールの対象となるVMメンバ群</param>
        /// <returns>競合した場合は true</returns>
        private bool HasConflictForPin(RestrictionDataSet dataset, PlacementRestriction restriction, ICollection<Guid> srcMembers)
        {
            // PIN対象のVMがHOLD継承上にいないかを確認する。
            if (dataset.HoldTargets.
                Exists(id => srcMembers.Contains(id)))
            {
                return true;
            }

            // isVmSide is true when the PIN's source is a restriction group.
            bool isVmSide = HasFlag(restriction, RestrictionFlag.SOURCE_GROUP);

            // グループ内にPINが指定される場合、VMは以下のルールを守らなければならない。
            foreach (HashSet<Guid> eqSet in dataset.EqMembers)
            {
                // For each EQ set sharing a host with the sources, the sources must be exactly
                // that set, and a host-level PIN is refused outright. With EQ set {A,B}: a PIN on
                // group {A,B} passes, one on group {A,B,C} fails, and a host PIN on A fails.
                if (!AreNotIntersect(srcMembers, eqSet))
                {
                    if ((!isVmSide && eqSet.Contains(restriction.SourceId)) || !AreSameRange(srcMembers, eqSet))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// EQ制約をモデルに対して追加する
        /// </summary>
        /// <param name="restriction">追加対象となる制約</param>
        private void SetEqRestriction(PlacementRestriction restriction)
        {
            // EQ must be group-level; a rule without SOURCE_GROUP throws the legacy-rule message.
            ValidateGroupOnlyRestriction(restriction);

            RestrictionDataSet data;
            ServerGroup model;
            HashSet<Guid> members;
            using (MyTransaction session = MyTransaction.Begin())
            {
                PlacementRestriction[] modelRests;
                RetriveModelData(session, restriction, out model, out modelRests);
                // For a rule with an empty target, refuses it when the same source already has an
                // empty-target rule of a different type, such as an NE on the group about to get
                // an EQ.
                ValidateOverlapRestriction(restriction, modelRests);
                RetriveGroupMember(session, restriction, true, out members);
                // Refuses the EQ if any of the group's hosts is also a member of another VM
                // restriction group, listing every such host.
                ValidateRestGroupForEq(session, restriction.SourceId, members);

                data = GetDataSet(modelRests);
            }

            // EQ passes false for disallowSameRelation, so an existing EQ on the same group is not
            // refused here; SaveRestrictionToCmdb finds it by source and updates it in place.
            CheckConflictRestriction(HasConflictForEq, data, restriction, members, false);

            SaveRestrictionToCmdb(restriction);
        }

        /// <summary>
        /// EQ制約に該当するホストが、他の排他グループに所属していないかを確認する。
        /// </summary>
        /// <param name="session">セッションオブジェクト</param>
        /// <param name="myGroupId">確認対象となるグループの識別子</param>
        /// <param name="eqMembers">EQ制約の対象となるメンバ群</param>
        private void ValidateRestGroupForEq(MyTransaction session, Guid myGroupId, ICollection<Guid> eqMembers)
        {
            List<RestrictionGroup> allGroups = session.GetRestrictionGroups(RestrictionGroupType.VM);
            // Leaves out the group the EQ names; a host found in several other groups is still
            // listed once, because names are collected in a set.
            List<RestrictionGroup> eqGroups = allGroups.FindAll(rg => rg.Identifier != myGroupId);
            HashSet<string> conflictHostSet = new HashSet<string>();
            foreach (RestrictionGroup restGroup in eqGroups)
            {
                List<ServerDefinition> boundHostList = session.GetRestrictionMembers(restGroup);
                foreach (ServerDefinition sd in boundHostList)
                {
                    if (eqMembers.Contains(sd.Identifier))
                    {
                        conflictHostSet.Add(sd.HostName);
                    }
                }
            }

            if (conflictHostSet.Count > 0)
            {
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_DetectConflictForEqGroup,
                    string.Join(",", conflictHostSet)));
            }
        }

        /// <summary>
        /// EQ制約を追加する場合のバリデータ。
        /// </summary>
        /// <param name="dataset">モデルにある制約一覧</param>
        /// <param name="restriction">操作対象のEQ制約</param>
        /// <param name="members">排他ルールの対象となるVMメンバ群</param>
        /// <returns>競合した場合は true</returns>
        private bool HasConflictForEq(RestrictionDataSet dataset, PlacementRestriction restriction, ICollection<Guid> members)
        {
            // EQ対象のVMがHOLD継承上にいないかを確認する。
            if (dataset.HoldTargets.Exists(id => members.Contains(id)))
            {
                // Any EQ member that is a HOLD target makes the EQ a conflict.
                return true;
            }

            // 既存のEQグループ、もしくはNEグループ内のVMを巻き込んでいないかを確認する。
            foreach (HashSet<Guid> eqSet in dataset.EqMembers)
            {
                // The EQ sets are walked in order: meeting a set equal to the members ends the
                // walk with no conflict from EQ sets, while a partial overlap met earlier is a
                // conflict. With sets {A,B} then {C,D} and members {A,B}, the walk stops at once.
                if (AreSameRange(members, eqSet)) break; // 同一の集合の場合は、制約は破綻しない。
                if (!AreNotIntersect(members, eqSet)) return true;
            }
            // Sharing even one host with any NE set is a conflict.
            if (dataset.NeMembers.Exists(neSet => !AreNotIntersect(members, neSet))) return true;

            // 既存のPIN制約が競合していないかを確認する。
            List<PlacementRestriction> pinRestrictions = dataset.PinRestrictions.FindAll(
                delegate(PlacementRestriction pr) 
                {
                    // PIN rules whose source is this same group are dropped, so the group's own
                    // PINs never block its EQ.
                    return pr.SourceId != restriction.SourceId;
                });

            // 排他制約の対象となるVMが持つPIN制約を解決し、競合が発生していないかを確認する。
            // いずれかのホストが重なっている場合はエラーとする。
            foreach (PlacementRestriction pr in pinRestrictions)
            {
                ICollection<Guid> pinTargetSet;

                // A group-level PIN whose group has no entry in GroupMembers is skipped; otherwise
                // its members, or its single host source, are tested, and any EQ member pinned by
                // another rule is a conflict.
                if (HasFlag(pr, RestrictionFlag.SOURCE_GROUP))
                {
                    if (!dataset.GroupMembers.ContainsKey(pr.SourceId)) continue;
                    pinTargetSet = dataset.GroupMembers[pr.SourceId];
                }
                else
                {
                    pinTargetSet = new Guid[] { pr.SourceId };
                }

                foreach (Guid id in pinTargetSet)
                {
                    if (members.Contains(id)) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// NE制約をモデルに対して追加する
        /// </summary>
        /// <param name="restriction">追加対象となる制約</param>
        private void SetNeRestriction(PlacementRestriction restriction)
        {
            // Like EQ, NE must be group-level and passes the same empty-target type check.
            ValidateGroupOnlyRestriction(restriction);

            RestrictionDataSet data;
            ServerGroup model;
            HashSet<Guid> members;
            using (MyTransaction session = MyTransaction.Begin())
            {
                PlacementRestriction[] modelRests;
                RetriveModelData(session, restriction, out model, out modelRests);
                ValidateOverlapRestriction(restriction, modelRests);
                RetriveGroupMember(session, restriction, true, out members);
                data = GetDataSet(modelRests);
            }

            // NE also passes false for disallowSameRelation, so an existing NE on the same group
            // reaches SaveRestrictionToCmdb and is updated there.
            CheckConflictRestriction(HasConflictForNe, data, restriction, members, false);
            SaveRestrictionToCmdb(restriction);
        }

        /// <summary>
        /// NE制約を追加する場合のバリデータ。
        /// </summary>
        /// <param name="dataset">モデルにある制約一覧</param>
        /// <param name="restriction">操作対象のNE制約</param>
        /// <param name="neMembers">排他ルールの対象となるVMメンバ群</param>
        /// <returns>競合した場合は true</returns>
        private bool HasConflictForNe(RestrictionDataSet dataset, PlacementRestriction restriction, ICollection<Guid> neMembers)
        {
            // 既存のNE指定内にあるならば、ここで打ち切る。
            // VMとともに逐次処理を行うときは、直接独自のロジックを保持する。
            if (dataset.NeRestrictions.
                Exists(r => r.SourceId == restriction.SourceId))
            {
                return false;
            }

            // 拒否対象となるホストを全てかき集める。
            HashSet<Guid> rejMembers = new HashSet<Guid>(); 
            
            // 拒絶対象となるホストを、EQ/NE、HOLD、PIN先の順番にかき集める。
            // PIN制約で指定できるHOLDは、NE制約のライフサイクルを阻害するため除外する。
            dataset.EqMembers.ForEach(
                delegate(HashSet<Guid> set) { rejMembers.UnionWith(set); }
                );
            // rejMembers becomes the union of all EQ and NE member sets plus the HOLD targets; no
            // PIN data is added to it.
            dataset.NeMembers.ForEach(
                delegate(HashSet<Guid> set) { rejMembers.UnionWith(set); }
                );
            dataset.HoldTargets.ForEach(
                delegate(Guid id) { rejMembers.Add(id); }
                ); 

            // 拒絶対象となるホストが含まれていた場合は、エラーとする。
            foreach (Guid id in neMembers)
            {
                // One shared host is enough: NE members {A,C} against an EQ set {A,B} is a
                // conflict because of A.
                if (rejMembers.Contains(id))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// HOLD制約をモデルに対して追加する
        /// </summary>
        /// <param name="restriction">追加対象となる制約</param>
        private void SetHoldRestriction(PlacementRestriction restriction)
        {
            // HOLD may name a group (SOURCE_GROUP) or a single host, and unlike EQ and NE it gets
            // neither the group-only nor the overlap check.
            bool isGroup = HasFlag(restriction, RestrictionFlag.SOURCE_GROUP);
            RestrictionDataSet data;
            ServerGroup model;
            HashSet<Guid> members;
            using (MyTransaction session = MyTransaction.Begin())
            {
                PlacementRestriction[] modelRests;
                RetriveModelData(session, restriction, out model, out modelRests);
                if (isGroup)
                {
                    RetriveGroupMember(session, restriction, true, out members);
                }
                else
                {
                    members = new HashSet<Guid>(new Guid[] { restriction.SourceId});
                }
                data = GetDataSet(modelRests);
            }

            // HOLD passes false for disallowSameRelation, so only HasConflictForHold decides.
            CheckConflictRestriction(HasConflictForHold, data, restriction, members, false);
            SaveRestrictionToCmdb(restriction);
        }

        /// <summary>
        /// HOLD制約を追加する場合のバリデータ。
        /// </summary>
        /// <param name="dataset">モデルにある制約一覧</param>
        /// <param name="restriction">操作対象のHOLD制約</param>
        /// <param name="holdMembers">ホールド制約の対象となるメンバ群</param>
        /// <returns>競合した場合は true</returns>
        private bool HasConflictForHold(RestrictionDataSet dataset, PlacementRestriction restriction, ICollection<Guid> holdMembers)
        {
            // 既存のHOLD指定内にあるならば、ここで打ち切る。
            // VMとともに逐次処理を行うときは、直接独自のロジックを保持する。
            if (dataset.HoldRestrictions.
                Exists(r => r.SourceId == restriction.SourceId))
            {
                return false;
            }

            // 拒否対象となるホストを全てかき集める。
            HashSet<Guid> rejMembers = new HashSet<Guid>();

            // 拒絶対象となるホストを、PIN(1階層押し出し)、EQ、NE、HOLD制約の順でかき集める。
            // PIN制約で指定できるHOLDはHOLDの統合が発生するため除外する。
            dataset.HostBasePinRestrictions.ForEach(
                delegate(PlacementRestriction r) { rejMembers.Add(r.SourceId); }
                );
            // Besides EQ and NE members and HOLD targets, the sources of host-level PIN rules are
            // rejected here, so a host that has its own PIN cannot be held.
            dataset.EqMembers.ForEach(
                delegate(HashSet<Guid> set) { rejMembers.UnionWith(set); }
                );
            dataset.NeMembers.ForEach(
                delegate(HashSet<Guid> set) { rejMembers.UnionWith(set); }
                );
            dataset.HoldTargets.ForEach(
                delegate(Guid id) { rejMembers.Add(id); }
                ); // PIN制約で指定できるHOLDは含めない

            // 拒絶対象となるホストが含まれていた場合は、エラーとする。
            foreach (Guid id in holdMembers)
            {
                // A single held host found in the set makes the whole HOLD a conflict.
                if (rejMembers.Contains(id))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定した制約に、同一の関係が含まれていないかを確認する。
        /// イディオム的に記述(全体、典型例と特異例)
        /// Slotの場合は「PIN < Slot」、それ以外は「EQ < NE < HOLD」の優先度とする。
        /// つまり、同名のホストにPIN制約、EQ、NE、HOLD制約をかけても競合条件にはしない。
        /// </summary>
        /// <param name="dataset">制約を含めたVMシステムの制約一覧</param>
        /// <param name="restriction">操作を適応する対象となる制約</param>
        /// <returns>重複情報が含まれていた場合は true</returns>
        private bool HasSameRelation(RestrictionDataSet dataset, PlacementRestriction restriction)
        {
            // A rule without an Identifier is treated as new and never reported as a duplicate
            // here.
            if (restriction.Identifier == Guid.Empty) return false;

            // PIN rules are compared on both source and target, while EQ, NE and HOLD match on
            // source alone when the incoming target is empty; a match in any one list is enough.
            return IncludeSameRestriction(dataset.PinRestrictions, restriction, false) ||
                IncludeSameRestriction(dataset.EqRestrictions, restriction, true) ||
                IncludeSameRestriction(dataset.NeRestrictions, restriction, true) ||
                IncludeSameRestriction(dataset.HoldRestrictions, restriction, true);
        }

        /// <summary>
        /// 重複する制約情報が存在しているかを確認する
        /// </summary>
        /// <param name="currents">対象となる制約一覧</param>
        /// <param name="additional">追加する制約情報</param>
        /// <param name="isVMRelation">VMに関係する制約かを指定</param>
        /// <returns>重複情報が含まれていた場合は true</returns>
        private bool IncludeSameRestriction(List<PlacementRestriction> currents, PlacementRestriction additional, bool isVMRelation)
        {
            // ターゲットをGUID.Emptyとするかを切り替える
            return currents.Exists(
                delegate(PlacementRestriction pr)
                {
                    // A rule is never its own duplicate, since equal identifiers are excluded; in
                    // the VM case only the incoming rule's target is tested, so an incoming rule
                    // with a target never matches there.
                    return pr.Identifier != additional.Identifier &&
                        pr.SourceId == additional.SourceId &&
                        (isVMRelation ? (additional.TargetId == Guid.Empty) : (pr.TargetId == additional.TargetId));
                });
        }

        /// <summary>
        /// 制約が競合してしまうかどうかを検証し、その結果が不正なら例外を送出する。
        /// </summary>
        /// <param name="checker">制約を確認するデリゲート</param>
        /// <param name="dataset">既存の制約一覧</param>
        /// <param name="restriction">追加を試みる制約</param>
        /// <param name="members">制約の対象となるメンバ群</param>
        /// <param name="disallowSameRelation">同一の関係があることを認めない場合は、true</param>
        private void CheckConflictRestriction(IncludeConflictMember checker, RestrictionDataSet dataset, PlacementRestriction restriction, ICollection<Guid> members, bool disallowSameRelation)
        {
            // A null data set means the model has no rules yet, so every check is skipped.
            if (dataset == null) return;

            // A model that still holds legacy rules refuses every addition, with
            // InvalidOperationException rather than ArgumentException.
            if (dataset.IncludeLegacyRestriction)
            {
                throw new InvalidOperationException(Resource.RestrictionUtil_DetectLegacy);
            }
            // The order fixes which message the caller sees: legacy rules first, then a duplicate
            // relation, then the type-specific checker.
            if (disallowSameRelation && HasSameRelation(dataset, restriction))
            {
                throw new ArgumentException(Resource.RestrictionUtil_DetectSameRelation);
            }
            // checker is one of the HasConflictFor methods and receives the member ids the setter
            // resolved.
            bool isConflict = checker(dataset, restriction, members);
            if (isConflict)
            {
                throw new ArgumentException(Resource.RestrictionUtil_DetectConflictRestriction);
            }
        }

        /// <summary>
        /// 対象となる制約が含まれるモデル情報と制約一覧を取得する
        /// </summary>
        /// <param name="session">セッションオブジェクト</param>
        /// <param name="restriction">照合用の制約オブジェクト</param>
        /// <param name="model">照合元のモデルオブジェクト</param>
        /// <param name="modelRestrictions">モデルに含まれる制約一覧</param>
        private void RetriveModelData(MyTransaction session, PlacementRestriction restriction, out ServerGroup model, out PlacementRestriction[] modelRestrictions)
        {
            modelRestrictions = null;

            // A restriction's GroupId names its model; the model's type is not checked here, only
            // later in SaveRestrictionToCmdb.
            model = session.sgDao.Read(restriction.GroupId);
            if (model == null)
            {
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_NotFoundSpecify,
                    "Model"));
            }
            modelRestrictions = session.GetPlacementRestrictions(model);
        }

        /// <summary>
        /// 対象となる制約のメンバ情報を取得する
        /// </summary>
        /// <param name="session">セッションオブジェクト</param>
        /// <param name="restriction">照合用の制約オブジェクト</param>
        /// <param name="isSource">true ならば SourceId を対象、false ならば TargetIdを対象とする</param>
        /// <param name="members">取得したメンバ情報</param>
        private void RetriveGroupMember(MyTransaction session, PlacementRestriction restriction, bool isSource, out HashSet<Guid> members)
        {
            members = new HashSet<Guid>();

            // isSource picks which end names the group; an existing group with no members gives an
            // empty set, while a missing group throws.
            Guid id = isSource ? restriction.SourceId : restriction.TargetId;
            List<ServerDefinition> memberList = GetDefinitionsFromRestGroup(session, id);
            if (memberList == null)
            {
                string name = isSource ? "SourceGroup" : "TargetGroup";
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_NotFoundSpecify, name));
            }

            foreach (ServerDefinition sd in memberList)
            {
                members.Add(sd.Identifier);
            }
        }

        /// <summary>
        /// TargetIdが空指定の制約に対し、同一ソース上で同一のTarget指定がされていないかを確認する。
        /// </summary>
        /// <param name="restriction">確認対象の制約</param>
        /// <param name="modelRestrictions">モデルに含まれる制約一覧</param>
        /// <exception cref="ArgumentException">重複がある場合に送出</exception>
        private void ValidateOverlapRestriction(PlacementRestriction restriction, PlacementRestriction[] modelRestrictions)
        {
            // Rules that name a target are never checked here.
            if (restriction.TargetId != Guid.Empty) return;

            // Only a rule of a different type clashes; an empty-target rule of the same type on
            // the same source passes, and SaveRestrictionToCmdb later matches and updates it.
            if (Array.Exists(modelRestrictions,
                delegate(PlacementRestriction mr)
                {
                    return mr.TargetId == Guid.Empty &&
                        mr.SourceId == restriction.SourceId &&
                        mr.Type != restriction.Type;
                }))
            {
                throw new ArgumentException(Resource.RestrictionUtil_DetectOverlap);
            }
        }


        /// <summary>
        /// 制約セッタの内部メソッド
        /// </summary>
        /// <param name="restriction">制約</param>
        /// <exception cref="System.ArgumentException">制約を正しく追加できない場合に送出する。</exception>
        private void SaveRestrictionToCmdb(PlacementRestriction restriction)
        {
            // Every setter calls this last, after its conflict check; it re-reads the model and
            // endpoints in its own session before writing.
            if (restriction == null)
            {
                throw new ArgumentNullException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_ArgumentIsEmpty,
                    "PlacementRestriction"));
            }
            if (restriction.GroupId == Guid.Empty)
            {
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_ArgumentIsEmpty,
                    "Model"));
            }
            if (restriction.SourceId == Guid.Empty)
            {
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_ArgumentIsEmpty,
                    "Source"));
            }
            // isTargetSpecifiedPin is just the SOURCE_GROUP bit, for every type, and decides
            // whether SourceId is read as a restriction group or as a host.
            bool isTargetSpecifiedPin = HasFlag(restriction, RestrictionFlag.SOURCE_GROUP);
            bool isTargetGroupPin = HasFlag(restriction, RestrictionFlag.TARGET_GROUP);
            // A target is required for PIN and SLOT, and for EQ only when it is host-level; NE,
            // HOLD and group-level EQ may leave the target empty, and then it is not looked up at
            // all.
            bool isNeedTargetForGroup = 
                (restriction.Type == RestrictionType.PIN || restriction.Type == RestrictionType.SLOT) || 
                (restriction.Type == RestrictionType.EQ && !isTargetSpecifiedPin) ;
            if (isNeedTargetForGroup && restriction.TargetId == Guid.Empty)
            {
                throw new ArgumentException("target is not specified.");
            }

            List<Guid> reserveList = new List<Guid>();
            using (MyTransaction session = MyTransaction.Begin())
            {
                // 適用対象のモデル存在チェック
                ServerGroup restGroup = session.sgDao.Read(restriction.GroupId);
                if (restGroup == null)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        Resource.RestrictionUtil_NotFoundSpecify, "Model"));
                }
                // The model must be a VMS group; its id is the first one reserved.
                if (restGroup.Type != ServerGroupType.VMS)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        Resource.RestrictionUtil_InvalidTypeWithExpect,
                        "Group", "Model of VMServer"));
                }
                reserveList.Add(restGroup.Identifier);

                Guid parent = Guid.Empty;

                // 送り側のチェック(ここではグループ指定されているかどうかを判定
                if (isTargetSpecifiedPin)
                {
                    // A group source must be a VM restriction group.
                    RestrictionGroup src = session.rgDao.Read(restriction.SourceId);
                    if (src == null)
                    {
                        throw new ArgumentException(string.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            Resource.RestrictionUtil_NotFoundSpecify,
                            "SourceGroup"));
                    }
                    if (src.Type != RestrictionGroupType.VM)
                    {
                        throw new ArgumentException(string.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            Resource.RestrictionUtil_InvalidTypeWithExpect,
                            "SourceGroup", "VM"));
                    }
                    reserveList.Add(src.Identifier);
                }
                else
                {
                    // A host source must belong to a VM model; its owner group is kept for the
                    // host-level EQ target check below.
                    ServerDefinition src = session.sdDao.Read(restriction.SourceId);
                    if (src == null)
                    {
                        throw new ArgumentException(string.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            Resource.RestrictionUtil_NotFoundSpecify,
                            "SourceHost"));
                    }
                    ServerGroupType srcType = session.GetModelType(src);
                    if (srcType != ServerGroupType.VM)
                    {
                        throw new ArgumentException(string.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            Resource.RestrictionUtil_InvalidTypeWithExpect,
                            "SourceHost", "VM"));
                    }
                    reserveList.Add(src.Identifier);
                    parent = src.OwnerGroupId;
                }

                // 受け側のチェック(ここではグループ指定されているかどうかを判定)
                if (isNeedTargetForGroup && isTargetGroupPin)
                {
                    // A group target must be a VMS restriction group.
                    RestrictionGroup tgt = session.rgDao.Read(restriction.TargetId);
                    if (tgt == null)
                    {
                        throw new ArgumentException(string.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            Resource.RestrictionUtil_NotFoundSpecify,
                            "TargetGroup"));
                    }
                    if (tgt.Type != RestrictionGroupType.VMS)
                    {
                        throw new ArgumentException(string.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            Resource.RestrictionUtil_InvalidTypeWithExpect,
                            "SourceGroup", "VMS"));
                    }
                    reserveList.Add(tgt.Identifier);
                }
                else if (isNeedTargetForGroup && !isTargetGroupPin)
                {
                    ServerDefinition tgt = session.sdDao.Read(restriction.TargetId);
                    if (tgt == null)
                    {
                        throw new ArgumentException(string.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            Resource.RestrictionUtil_NotFoundSpecify,
                            "TargetHost"));
                    }
                    // A host-level EQ target must share the source host's owner group; for other
                    // types needing a target, the target host's owner must be the model's parent
                    // group.
                    if (restriction.Type == RestrictionType.EQ)
                    {
                        if (parent != tgt.OwnerGroupId)
                        {
                            throw new ArgumentException(Resource.RestrictionUtil_DetectInvalidParentForTarget);
                        }
                    }
                    else
                    {
                        if (tgt.OwnerGroupId != restGroup.ParentGroupId)
                        {
                            throw new ArgumentException(Resource.RestrictionUtil_DetectInvalidParentForTarget);
                        }
                    }
                    reserveList.Add(tgt.Identifier);
                }

                // 更新系(CMDB格納時点での制約情報の補完含む)
                bool modifyOp = false;
                // Reservation, the search for a stored rule and the write share one ReserveClient
                // scope and end in Commit.
                using (ReserveClient im = new ReserveClient())
                {
                    im.Reserve(reserveList);
                    foreach (PlacementRestriction targetRestriction in session.GetPlacementRestrictions(restGroup))
                    {
                        // A stored rule of this model with the same Identifier makes this an
                        // update: the incoming fields are copied onto the stored object, which
                        // then replaces restriction for the write.
                        if (targetRestriction.Identifier == restriction.Identifier)
                        {
                            modifyOp = true;
                            if (targetRestriction.GroupId != restriction.GroupId)
                            {
                                // 修正可能なのは、VMシステム以下の点、線のみ
                                throw new ArgumentException(Resource.RestrictionUtil_CannotUpdate);
                            }
                            targetRestriction.SourceId = restriction.SourceId;
                            targetRestriction.TargetId = restriction.TargetId;
                            targetRestriction.Type = restriction.Type;
                            targetRestriction.Priority = restriction.Priority;
                            targetRestriction.Flag = restriction.Flag;

                            restriction = targetRestriction;
                            break;
                        }
                        else if (targetRestriction.SourceId == restriction.SourceId)
                        {
                            // Otherwise a stored rule with the same source is reused when the
                            // targets match, or when no target is required and the stored target
                            // is empty; saving a second PIN from one source to the same target
                            // overwrites the first rule's flags and priority while keeping its
                            // Identifier.
                            if ((!isNeedTargetForGroup && targetRestriction.TargetId == Guid.Empty) ||
                                (targetRestriction.TargetId == restriction.TargetId))
                            {
                                modifyOp = true;
                                if (!isNeedTargetForGroup)
                                {
                                    targetRestriction.TargetId = Guid.Empty;
                                }
                                targetRestriction.Type = restriction.Type;
                                targetRestriction.Flag = restriction.Flag;
                                targetRestriction.Priority = restriction.Priority;
                                restriction = targetRestriction;
                                break;
                            }
                        }
                    }

                    // A rule that carries an Identifier but matched nothing throws; a rule with an
                    // empty Identifier that matched nothing is created.
                    if (restriction.Identifier != Guid.Empty && !modifyOp)
                    {
                        throw new ArgumentException(Resource.RestrictionUtil_UpdateTargetIsLost);
                    }

                    // 格納
                    if (modifyOp)
                    {
                        // When modifyOp is set, restriction refers to the stored object, so Update
                        // writes that object.
                        session.restrictionDao.Update(restriction);
                    }
                    else
                    {
                        session.restrictionDao.Create(restriction);
                    }
                    session.Commit();
                }
            }
        }

        /// <summary>
        /// PlacementRestrictionの削除を行います。
        /// </summary>
        /// <param name="targetIds">制約の識別子の一覧</param>
        /// <exception cref="System.ArgumentException">存在しない識別子を送出した場合。</exception>
        public void DeletePlacementRestriction(ICollection<Guid> targetIds)
        {
            if (targetIds == null)
            {
                throw new ArgumentNullException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_ArgumentIsEmpty,
                    "PlacementRestrictions"));
            }

            lock (lockObject)
            {
                DeletePlacementRestrictionImpl(targetIds);
            }
        }

        /// <summary>
        /// DeletePlacementRestrictionの実装本体
        /// </summary>
        /// <param name="targetIds"> DeletePlacementRestrictionを参照されたし</param>
        /// <exception cref="System.ArgumentException"> DeletePlacementRestrictionを参照されたし</exception>
        private void DeletePlacementRestrictionImpl(ICollection<Guid> targetIds)
        {
            List<PlacementRestriction> pRestrictions = new List<PlacementRestriction>();
            HashSet<Guid> restGroupIds = new HashSet<Guid>();
            using (MyTransaction session = MyTransaction.Begin())
            {
                // Every id is read before anything is deleted, so one unknown id throws and
                // nothing is removed.
                foreach (Guid tId in targetIds)
                {
                    PlacementRestriction pr = session.restrictionDao.Read(tId);

                    if (pr == null)
                    {
                        throw new ArgumentException(string.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            Resource.RestrictionUtil_NotFoundSpecify,
                            "PlacementRestriction"));
                    }
                    // Each model id is gathered once, and all of them are reserved together before
                    // the deletes.
                    if (!restGroupIds.Contains(pr.GroupId))
                    {
                        restGroupIds.Add(pr.GroupId);
                    }

                    pRestrictions.Add(pr);
                }
                using (ReserveClient im = new ReserveClient())
                {
                    im.Reserve(restGroupIds);
                    foreach (PlacementRestriction pr in pRestrictions)
                    {
                        // Each rule's source, target and own id are reserved just around its own
                        // Delete and released right after; the model ids reserved above are not
                        // released here.
                        im.Reserve(new Guid[] { pr.SourceId, pr.TargetId, pr.Identifier });
                        session.restrictionDao.Delete(pr);
                        im.Unreserve(new Guid[] { pr.SourceId, pr.TargetId, pr.Identifier });
                    }
                }
                session.Commit();
            }
        }

        /// <summary>
        /// 対象のGUIDが指すのは、ホスト(ServerDefinition)かグループ(RestrictionGroup)かを取得する
        /// </summary>
        /// <param name="targetId">対象の識別子</param>
        /// <returns>発見できなかった場合はUnknown</returns>
        public RestrictionTargetType GetTargetType(Guid targetId)
        {
            using (MyTransaction session = MyTransaction.Begin())
            {
                // The host lookup runs first, so an id found as both a host and a group reports
                // Host; only when neither read finds it is Unknown returned.
                ModelBase tmpDao = session.sdDao.Read(targetId);
                if (tmpDao != null) return RestrictionTargetType.Host;

                tmpDao = session.rgDao.Read(targetId);
                if (tmpDao != null) return RestrictionTargetType.Group;
            }
            return RestrictionTargetType.Unknown;
        }

        // ▼ ------------------------ 旧式系API

        /// <summary>
        /// 指定したグループに関連する配置制約を削除する。
        /// </summary>
        /// <param name="groupId">グループの識別子を送る</param>
        /// <param name="restrictionGroupId">削除したい配置制約が所属する配置グループの識別子を送る。</param>
        /// <exception cref="System.ArgumentException">指定したグループの種別が適合しない場合</exception>
        public void DeletePlacementRestrictionsByGroup(Guid groupId, Guid restrictionGroupId)
        {
            if (groupId == Guid.Empty)
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_ArgumentIsEmpty,
                    "Group"));
            if (restrictionGroupId == Guid.Empty)
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_ArgumentIsEmpty,
                    "RestrictionGroup"));

            lock (lockObject)
            {
                if (restrictionGroupId == Guid.Empty)
                {
                    DeletePlacementRestrictionsByHostImpl(groupId, Guid.Empty);
                }
                else
                {
                    // Both ids have been checked as non-empty above, so this call deletes the
                    // rules the DAO enumerates for the restriction group after confirming the
                    // model.
                    DeletePlacementRestrictionsByGroupImpl(groupId, restrictionGroupId);
                }
            }
        }

        /// <summary>
        /// DeletePlacementRestrictionsByGroupの実装部
        /// </summary>
        /// <param name="groupId">DeletePlacementRestrictionsByGroupの引数を参照されたし</param>
        /// <param name="restrictionGroupId">DeletePlacementRestrictionsByGroupの引数を参照されたし</param>
        /// <exception cref="System.ArgumentException">DeletePlacementRestrictionsByGroupを参照されたし</exception>
        private void DeletePlacementRestrictionsByGroupImpl(Guid groupId, Guid restrictionGroupId)
        {
            using (MyTransaction session = MyTransaction.Begin())
            {
                // groupId must name an existing VMS model; only its id is reserved for the whole
                // loop.
                ServerGroup group = GetServerGroupForDeleteOperation(session, groupId);
                RestrictionGroup restGroup = session.rgDao.Read(restrictionGroupId);

                // A missing restriction group throws only after the model check has passed.
                if (restGroup == null)
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        Resource.RestrictionUtil_NotFoundSpecify,
                        "RestrictionGroup"));
                
                using (ReserveClient im = new ReserveClient())
                {
                    im.Reserve(new Guid[] { group.Identifier });

                    // Rules are enumerated by the restriction group rather than filtered by the
                    // model given in groupId; each rule's endpoints are reserved just around its
                    // Delete.
                    foreach (PlacementRestriction restriction in session.restrictionDao.Enumerate(restGroup))
                    {
                        im.Reserve(new Guid[] { restriction.SourceId, restriction.TargetId });
                        session.restrictionDao.Delete(restriction);
                        im.Unreserve(new Guid[] { restriction.SourceId, restriction.TargetId });
                    }
                }
                session.Commit();
            }
        }

        /// <summary>
        /// 指定したホストに関連する配置制約を削除する。
        /// </summary>
        /// <param name="groupId">グループの識別子を指定する</param>
        /// <param name="hostId">ホストの識別子を指定する。Guid.Emptyを指定した場合は、グループ自身に関連づいた全ての制約が対象となる。</param>
        /// <exception cref="System.ArgumentException">指定したグループの種別が不正である場合</exception>
        public void DeletePlacementRestrictionsByHost(Guid groupId, Guid hostId)
        {
            if (groupId == Guid.Empty)
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_ArgumentIsEmpty,
                    "Group"));

            lock (lockObject)
            {
                // An empty host id selects the one-argument overload, which deletes by the model
                // itself; otherwise only the rules enumerated for that host are deleted.
                if (hostId == Guid.Empty)
                {
                    DeletePlacementRestrictionsByHostImpl(groupId);
                }
                else
                {
                    DeletePlacementRestrictionsByHostImpl(groupId, hostId);
                }
            }
        }

        /// <summary>
        /// グループ(VM系またはVMS系)自身に関連づいた全ての制約を削除する
        /// </summary>
        /// <param name="id">グループの識別子</param>
        private void DeletePlacementRestrictionsByHostImpl(Guid id)
        {
            using (MyTransaction session = MyTransaction.Begin())
            {
                ServerGroup vmsServer = GetServerGroupForDeleteOperation(session, id);
                using (ReserveClient im = new ReserveClient())
                {
                    im.Reserve(new Guid[] { vmsServer.Identifier });
                    // restrictionDao.Delete is given the model object itself rather than a single
                    // rule, with only the model id reserved.
                    session.restrictionDao.Delete(vmsServer);
                }
                session.Commit();
            }
        }
 
        /// <summary>
        /// 指定したホストに関連づいた制約を削除する
        /// </summary>
        /// <param name="groupId">グループの識別子</param>
        /// <param name="hostId">ホストの識別子</param>
        private void DeletePlacementRestrictionsByHostImpl(Guid groupId, Guid hostId)
        {
            using (MyTransaction session = MyTransaction.Begin())
            {
                ServerGroup vmsServer = GetServerGroupForDeleteOperation(session, groupId);
                ServerDefinition host = session.sdDao.Read(hostId);
                if (host == null)
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        Resource.RestrictionUtil_NotFoundSpecify, 
                        "Host"));

                // The host must belong to a VMS or VM model; any other host throws.
                ServerGroupType type = session.GetModelType(host);
                if (type != ServerGroupType.VMS && type != ServerGroupType.VM)
                    throw new ArgumentException(string.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            Resource.RestrictionUtil_InvalidTypeWithExpect,
                            "Group", "Model of VMServer"));

                using (ReserveClient im = new ReserveClient())
                {
                    im.Reserve(new Guid[] { vmsServer.Identifier });
                    // Each rule the DAO enumerates for the host is deleted one at a time, its
                    // endpoints reserved around the delete.
                    foreach (PlacementRestriction restriction in session.restrictionDao.Enumerate(host))
                    {
                        im.Reserve(new Guid[] { restriction.SourceId, restriction.TargetId });
                        session.restrictionDao.Delete(restriction);
                        im.Unreserve(new Guid[] { restriction.SourceId, restriction.TargetId });
                    }
                }
                session.Commit();
            }
        }

        /// <summary>
        /// モデルルートに属する配置制約を DataSetにマッピングして返却する
        /// </summary>
        /// <param name="model">モデルルート</param>
        /// <returns>配置制約のデータセットオブジェクト</returns>
        internal RestrictionDataSet GetDataSet(ServerGroup model)
        {
            // A null model throws ArgumentException rather than ArgumentNullException.
            if (model == null)
                throw new ArgumentException("model is null");

            RestrictionDataSet data;
            using (MyTransaction session = MyTransaction.Begin())
            {
                PlacementRestriction[] prs = session.GetPlacementRestrictions(model);
                // Returns null rather than an empty data set when the model has no rules, so
                // callers must handle null.
                if (prs.Length == 0)
                {
                    return null;
                }
                data = new RestrictionDataSet(prs);
            }
            // Setup is called after the session has been disposed, on the rules already loaded.
            data.Setup();
            return data;
        }

        /// <summary>
        /// 指定したグループ識別子の、旧スタイルの配置制約一覧を取得する
        /// </summary>
        /// <param name="groupId">VMシステムのグループ識別子</param>
        /// <returns>旧スタイルの配置制約一覧</returns>
        /// <exception cref="System.ArgumentException">指定したグループがVMシステムのものでない場合</exception>
        public PlacementRestriction[] GetRestrictionsByOldStyle(Guid groupId)
        {
            ServerGroup model;
            List<PlacementRestriction> result = new List<PlacementRestriction>();
            RestrictionDataSet data;
            using (MyTransaction session = MyTransaction.Begin())
            {
                model = session.sgDao.Read(groupId);
                // Unlike the other lookups, a missing group here reports the argument-empty
                // message.
                if (model == null)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        Resource.RestrictionUtil_ArgumentIsEmpty,
                        "Group"));
                }
                if (model.Type != ServerGroupType.VMS)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        Resource.RestrictionUtil_InvalidTypeWithExpect,
                        "Group", "Model of VMServer"));
                }
                PlacementRestriction[] prs = session.GetPlacementRestrictions(model);
                data = new RestrictionDataSet(prs);
            }
            data.Setup();
            // Rebuilds host-level rules: host-level PINs are kept as stored, each EQ and NE member
            // set becomes pairs from its first member, and each HOLD target becomes a target-less
            // HOLD. Generated rules get priority 1, flag NONE and fresh GUIDs, so they never match
            // stored ids.
            result.AddRange(data.HostBasePinRestrictions);
            data.EqMembers.ForEach(delegate(HashSet<Guid> set)
            {
                // For an EQ set {A,B,C} enumerated in that order, this yields A->B and A->C under
                // the model id.
                result.AddRange(ExtractVMRestrictionGroup(model.Identifier, set, RestrictionType.EQ, 1, RestrictionFlag.NONE));
            });
            data.NeMembers.ForEach(delegate(HashSet<Guid> set)
            {
                result.AddRange(ExtractVMRestrictionGroup(model.Identifier, set, RestrictionType.NE, 1, RestrictionFlag.NONE));
            });
            if (data.HoldTargets.Count > 0)
            {
                result.AddRange(ExtractGroup(model.Identifier, data.HoldTargets, RestrictionType.HOLD, 1, RestrictionFlag.NONE));
            }

            return result.ToArray();
        }

        /// <summary>
        /// グループ構成を、グループ単位の制約に配分する
        /// </summary>
        /// <param name="modelId">対象となるVMシステムの識別子</param>
        /// <param name="idSet">構成要素の識別子集合</param>
        /// <param name="type">制約の種別</param>
        /// <param name="priority">制約の優先度</param>
        /// <param name="flag">制約のフラグ</param>
        /// <returns>候補となる配置制約の集合</returns>
        private IEnumerable<PlacementRestriction> ExtractVMRestrictionGroup(Guid modelId, ICollection<Guid> idSet, RestrictionType type, int priority, RestrictionFlag flag)
        {
            List<PlacementRestriction> eqList = new List<PlacementRestriction>();
            // The first id enumerated becomes the common source, so a set of n ids yields n-1
            // rules and a one-id set yields none.
            Guid baseId = Guid.Empty;
            foreach (Guid id in idSet)
            {
                if (baseId == Guid.Empty)
                {
                    baseId = id;
                }
                else
                {
                    PlacementRestriction rs = new PlacementRestriction();
                    rs.Identifier = Guid.NewGuid();
                    rs.GroupId = modelId;
                    rs.Type = type;
                    rs.Priority = priority;
                    rs.Flag = flag;
                    rs.SourceId = baseId;
                    rs.TargetId = id;

                    eqList.Add(rs);
                }
            }
            return eqList;
        }

        /// <summary>
        /// ターゲットのみが指定された制約を配分する
        /// </summary>
        /// <param name="modelId">対象となるVMシステムの識別子</param>
        /// <param name="idSet">配分先の識別子集合</param>
        /// <param name="type">制約の種別</param>
        /// <param name="priority">制約の優先度</param>
        /// <param name="flag">制約のフラグ</param>
        /// <returns>候補となる配置制約の集合</returns>
        private IEnumerable<PlacementRestriction> ExtractGroup(Guid modelId, ICollection<Guid> idSet, RestrictionType type, int priority, RestrictionFlag flag)
        {
            List<PlacementRestriction> holdList = new List<PlacementRestriction>();
            // One rule per id, with the id as source and an empty target.
            foreach (Guid id in idSet)
            {
                PlacementRestriction rs = new PlacementRestriction();
                rs.Identifier = Guid.NewGuid();
                rs.GroupId = modelId;
                rs.Type = type;
                rs.Priority = priority;
                rs.Flag = flag;
                rs.SourceId = id;
                rs.TargetId = Guid.Empty;

                holdList.Add(rs);
            }
            return holdList;
        }

        /// <summary>
        /// EQ制約をグループ情報から抜き出す
        /// </summary>
        /// <param name="session">セッションオブジェクト</param>
        /// <param name="pr">配置制約オブジェクト</param>
        /// <returns>解析後の配置制約の集合</returns>
        private ICollection<PlacementRestriction> ExtractEqRestriction(MyTransaction session, PlacementRestriction pr)
        {
            List<PlacementRestriction> resultRst = new List<PlacementRestriction>();
            // A host-level EQ is returned unchanged in a one-element array; a group-level EQ whose
            // group no longer exists gives an empty list.
            if (!HasFlag(pr, RestrictionFlag.SOURCE_GROUP)) return new PlacementRestriction[] { pr };

            RestrictionGroup restGroup = session.rgDao.Read(pr.SourceId);
            if (restGroup == null) return resultRst;
            List<ServerDefinition> members = session.GetRestrictionMembers(restGroup);
            ServerDefinition baseMember = null;
            // The first member becomes the base and each other member gives a base->member pair,
            // so members A, B, C give A->B and A->C; a one-member group gives nothing.
            foreach (ServerDefinition sDef in members)
            {
                if (baseMember == null)
                {
                    baseMember = sDef;
                    continue;
                }
                PlacementRestriction rs = new PlacementRestriction();
                rs.Identifier = Guid.NewGuid();
                rs.GroupId = pr.GroupId;
                rs.Priority = pr.Priority;
                rs.Type = pr.Type;
                // Clearing both group bits turns the copy into a host-level rule while keeping
                // every other flag bit.
                rs.Flag = (pr.Flag & ~(RestrictionFlag.SOURCE_GROUP | RestrictionFlag.TARGET_GROUP));
                rs.SourceId = baseMember.Identifier;
                rs.TargetId = sDef.Identifier;
                resultRst.Add(rs);
            }

            return resultRst;
        }

        /// <summary>
        /// PIN制約をグループ情報から抜き出す
        /// </summary>
        /// <param name="session">セッションオブジェクト</param>
        /// <param name="pr">配置制約オブジェクト</param>
        /// <returns>解析後の配置制約の集合</returns>
        private ICollection<PlacementRestriction> ExtractPinRestriction(MyTransaction session, PlacementRestriction pr)
        {
            List<PlacementRestriction> resultRst = new List<PlacementRestriction>();

            List<Guid> srcList = new List<Guid>();
            List<Guid> tgtList = new List<Guid>();
            // Tests the bit the same way HasFlag does; a missing source or target group returns
            // the empty list at once.
            if ((pr.Flag & RestrictionFlag.SOURCE_GROUP) == RestrictionFlag.SOURCE_GROUP)
            {
                RestrictionGroup rg = session.rgDao.Read(pr.SourceId);
                if (rg == null)
                {
                    return resultRst;
                }
                List<ServerDefinition> defs = session.GetRestrictionMembers(rg);
                defs.ForEach(delegate(ServerDefinition m) { srcList.Add(m.Identifier); });
            }
            else
            {
                srcList.Add(pr.SourceId);
            }
            if ((pr.Flag & RestrictionFlag.TARGET_GROUP) == RestrictionFlag.TARGET_GROUP)
            {
                RestrictionGroup rg = session.rgDao.Read(pr.TargetId);
                if (rg == null)
                {
                    return resultRst;
                }
                List<ServerDefinition> defs = session.GetRestrictionMembers(rg);
                defs.ForEach(delegate(ServerDefinition m) { tgtList.Add(m.Identifier); });
            }
            else
            {
                tgtList.Add(pr.TargetId);
            }

            // Produces the cross product of source and target hosts: a source group of two hosts
            // pinned to a target group of three hosts gives six host-to-host rules.
            foreach (Guid srcId in srcList)
            {
                foreach (Guid tgtId in tgtList)
                {
                    PlacementRestriction rs = new PlacementRestriction();
                    rs.Identifier = Guid.NewGuid();
                    rs.GroupId = pr.GroupId;
                    rs.Priority = pr.Priority;
                    rs.Type = pr.Type;
                    rs.Flag = (pr.Flag & ~(RestrictionFlag.SOURCE_GROUP | RestrictionFlag.TARGET_GROUP));
                    rs.SourceId = srcId;
                    rs.TargetId = tgtId;
                    resultRst.Add(rs);
                }
            }

            return resultRst;
        }

        /// <summary>
        /// 削除操作の対象となるVMシステムのグループを取得する
        /// </summary>
        /// <param name="session">セッションオブジェクト</param>
        /// <param name="groupId">グループの識別子</param>
        /// <returns>VMシステムのグループ</returns>
        private ServerGroup GetServerGroupForDeleteOperation(MyTransaction session, Guid groupId)
        {
            ServerGroup group = session.sgDao.Read(groupId);
            // A missing group gives the argument-empty message and a non-VMS group gives the type
            // message.
            if (group == null)
            {
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_ArgumentIsEmpty,
                    "Group"));
            }
            if (group.Type != ServerGroupType.VMS)
            {
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_InvalidTypeWithExpect,
                    "Group", "Model of VMServer"));
            }
            return group;
        }

        /// <summary>
        /// 制約グループのメンバ情報を取得する
        /// </summary>
        /// <param name="session">セッションオブジェクト</param>
        /// <param name="id">制約グループの識別子</param>
        /// <returns>メンバ一覧。グループが見つからない場合は null</returns>
        private List<ServerDefinition> GetDefinitionsFromRestGroup(MyTransaction session, Guid id)
        {
            RestrictionGroup restGroup = session.rgDao.Read(id);
            // null marks a missing group, distinct from an empty member list; RetriveGroupMember
            // throws on null.
            return restGroup == null ? null : session.GetRestrictionMembers(restGroup);
        }

        /// <summary>
        /// VMグループに含むホストが排他制約のグループに所属できるかをチェック
        /// </summary>
        /// <param name="session">セッションオブジェクト</param>
        /// <param name="myGroupId">チェック対象から除外するグループの識別子</param>
        /// <param name="members">グループのメンバ一覧</param>
        /// <param name="targetGroups">照合対象のグループ一覧</param>
        private void ValidateGroup(MyTransaction session, Guid myGroupId, ICollection<ServerDefinition> members, ICollection<RestrictionGroup> targetGroups)
        {
            // Member ids go into a set so each group's members can be matched quickly.
            HashSet<Guid> idSet = new HashSet<Guid>();
            foreach (ServerDefinition sd in members)
            {
                idSet.Add(sd.Identifier);
            }

            List<ServerDefinition> intersects = new List<ServerDefinition>();
            foreach (RestrictionGroup rg in targetGroups)
            {
                // myGroupId lets UpdateMemberImpl skip the group being updated when comparing
                // against the other groups.
                if (myGroupId == rg.Identifier) continue;

                List<ServerDefinition> contained = session.GetRestrictionMembers(rg);
                // A host found in several groups is added once per group, so its name can appear
                // more than once in the message.
                List<ServerDefinition> current = contained.FindAll(
                    (ServerDefinition m) =>
                    {
                        return (idSet.Contains(m.Identifier));
                    });

                current.ForEach(
                    (ServerDefinition i) =>
                    {
                        intersects.Add(i);
                    });
            }
            if (intersects.Count > 0)
            {
                List<string> names = new List<string>(intersects.Count);
                intersects.ForEach(delegate(ServerDefinition sd)
                {
                    names.Add(sd.HostName);
                });
                // All overlapping host names are reported together, wrapped into lines by
                // ConcatNames.
                throw new ArgumentException(string.Format(Resource.RestrictionUtil_DetectIntersectForGroup, ConcatNames(names)));
            }
        }

        /// <summary>
        /// 指定した文字列を連結して、改行付きの文字列に変換する
        /// </summary>
        /// <param name="names">連結する対象の文字列集合</param>
        /// <returns>連結された文字列</returns>
        private string ConcatNames(ICollection<string> names)
        {
            int size = 0;
            List<string> totals = new List<string>();
            List<string> partial = new List<string>();
            foreach (string name in names)
            {
                // A new line starts once the running size passes 50, counting each name plus one
                // for its comma. With 20-character names the size reaches 63 after three, so the
                // fourth starts the next line.
                if (size > 50 && partial.Count > 0)
                {
                    totals.Add(string.Join(",", partial));
                    partial.Clear();
                    size = 0;
                }
                partial.Add(name);
                size += name.Length + 1; // +1 は、コンマ区切りの部分を補正する
            }
            if (partial.Count > 0)
            {
                totals.Add(string.Join(",", partial));
            }

            // Lines are joined with ",\n", so every line but the last ends in a comma before the
            // break.
            return string.Join(",\n", totals);
        }

        /// <summary>
        /// 親グループとメンバのモデルを取得する
        /// </summary>
        /// <param name="session">セッションオブジェクト</param>
        /// <param name="parentId">親グループの識別子</param>
        /// <param name="memberIds">メンバIDの一覧</param>
        /// <param name="parentGroup">取得した親グループ</param>
        /// <param name="members">取得したメンバ一覧</param>
        /// <exception cref="System.ArgumentException">親グループまたはメンバが見つからない場合</exception>
        private void TryGetModels(MyTransaction session, Guid parentId, ICollection<Guid> memberIds, out ServerGroup parentGroup, out List<ServerDefinition> members)
        {
            // Only existence is checked here; the parent's type is judged by the caller.
            parentGroup = session.sgDao.Read(parentId);
            if (parentGroup == null)
            {
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.RestrictionUtil_NotFoundSpecify,
                    "Group"));
            }

            members = new List<ServerDefinition>();
            // Members are read in input order, and the first unknown id throws.
            foreach (Guid id in memberIds)
            {
                ServerDefinition sd = session.sdDao.Read(id);
                if (sd == null)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        Resource.RestrictionUtil_NotFoundSpecify,
                        "Host"));
                }
                members.Add(sd);
            }
        }

        /// <summary>
        /// 制約一覧からデータセットを生成する
        /// </summary>
        /// <param name="modelRests">モデルに含まれる制約一覧</param>
        /// <returns>データセット。制約が無い場合は null</returns>
        private RestrictionDataSet GetDataSet(PlacementRestriction[] modelRests)
        {
            // Null or empty input returns null, which CheckConflictRestriction treats as nothing
            // to check.
            if (modelRests == null || modelRests.Length < 1)
            {
                return null;
            }

            RestrictionDataSet data = new RestrictionDataSet(modelRests);
            data.Setup();
            return data;
        }

        /// <summary>
        /// 制約の自動グループ化が有効ではない場合のエラー
        /// </summary>
        /// <param name="restriction">確認対象の制約</param>
        private void ValidateGroupOnlyRestriction(PlacementRestriction restriction)
        {
            // Only the SOURCE_GROUP bit is tested; a rule lacking it is refused with the legacy
            // message, so host-level EQ and NE cannot be added through SetPlacementRestriction.
            bool isGroup = HasFlag(restriction, RestrictionFlag.SOURCE_GROUP);
            if (isGroup) return;

            throw new ArgumentException(Resource.RestrictionUtil_DetectLegacy);
        }

        /// <summary>
        /// メンバとVMの親子関係を検証する
        /// </summary>
        /// <param name="parent">親グループ</param>
        /// <param name="owner">メンバの所有者となるグループ</param>
        /// <param name="members">検証対象のメンバ一覧</param>
        private void ValidateMemberType(ServerGroup parent, ServerGroup owner, ICollection<ServerDefinition> members)
        {
            Predicate<ServerDefinition> pred;
            // Under a plain GROUP parent each member must be owned by that parent. Under other
            // parents, a member with no running group must be owned by owner, and a member with
            // one must be running under the parent.
            if (parent.Type == ServerGroupType.GROUP)
            {
                pred = delegate(ServerDefinition sd) {
                    return parent.Identifier == sd.OwnerGroupId;
                };
            }
            else
            {
                pred = delegate(ServerDefinition sd)
                {
                    return (sd.RunningGroupId == Guid.Empty) ?
                        (owner.Identifier == sd.OwnerGroupId) : (parent.Identifier == sd.RunningGroupId);
                };
            }

            foreach(ServerDefinition m in members)
            {
                // The first member that fails stops the check with the invalid-parent message.
                if (!pred(m))
                {
                    throw new ArgumentException(Resource.RestrictionUtil_DetectInvalidParentForTarget);
                }
            }
        }

        /// <summary>
        /// RestrictionDefineのServerGroupTypeをRestrictionGrouptTypeに変換する。
        /// </summary>
        /// <param name="sType">ServerGroup型</param>
        /// <returns>RestrictionGroup型</returns>
        private RestrictionGroupType ConvertGroupType(ServerGroupType sType)
        {
            // VM and VMS map one to one; every other server group type becomes ANY, which
            // CreateGroup refuses.
            switch (sType)
            {
                case ServerGroupType.VM:
                    return RestrictionGroupType.VM;
                case ServerGroupType.VMS:
                    return RestrictionGroupType.VMS;
            }

            return RestrictionGroupType.ANY;
        }

        /// <summary>
        /// ２つのコレクションが同一の集合で構成されているかどうかを確認
        /// </summary>
        /// <param name="src">標的集合</param>
        /// <param name="target">現在登録されているVMの集合</param>
        /// <returns>同一の集合の場合は true (≒ sourceの要素が targetにすべてある)</returns>
        private bool AreSameRange<T>(ICollection<T> src, ICollection<T> target)
        {
            // Equal counts plus every src element being in target means equal sets when neither
            // collection repeats elements: {A,B} against {B,A} is true, {A,B} against {A,C} is
            // false.
            if (src.Count != target.Count)
            {
                return false;
            }
            foreach (T id in src)
            {
                if (!target.Contains(id)) return false;
            }
            return true;
        }

        /// <summary>
        /// ２つのコレクションの交差を確認
        /// </summary>
        /// <param name="src">標的集合</param>
        /// <param name="target">現在登録されているVMの集合</param>
        /// <returns>１つでも交差しているときは false</returns>
        private bool AreNotIntersect<T>(ICollection<T> src, ICollection<T> target)
        {
            // An empty src returns true, and the loop stops at the first shared element.
            foreach (T id in src)
            {
                if (target.Contains(id)) return false;
            }
            return true;
        }

        /// <summary>
        /// 制約のフラグを解釈し、特定のフラグが立っているどうかを検査する
        /// </summary>
        /// <param name="pr">制約オブジェクト</param>
        /// <param name="flag">検査対象のフラグ情報</param>
        /// <returns>フラグが立っている場合は true</returns>
        private bool HasFlag(PlacementRestriction pr, RestrictionFlag flag)
        {
            // Every bit of flag must be set in pr.Flag, so testing a combined flag demands all of
            // its bits.
            return (pr.Flag & flag) == flag;
        }

        /// <summary>
        /// グループ名称を検証し、下記のルールを満たすかを確認する
        /// * 正規表現 "^[\w\-@#:]+$" にマッチすること
        /// * 全体のグループにおいて重複していないこと
        /// </summary>
        /// <param name="name">制約グループの名称</param>
        /// <param name="myGroup">制約グループオブジェクト</param>
        /// <param name="allGroups">全体のグループオブジェクト</param>
        /// <exception cref="System.ArgumentException">エラーがある場合に送出</exception>
        private void ValidateGroupName(string name, RestrictionGroup myGroup, ICollection<RestrictionGroup> allGroups)
        {
            // Format is checked before uniqueness; names are compared exactly and
            // case-sensitively, so "Web" and "web" may both exist.
            if (string.IsNullOrEmpty(name) || !rgNameRegex.IsMatch(name))
            {
                throw new ArgumentException(Resource.RestrictionUtil_DetectInvalidGroupName);
            }
            foreach (RestrictionGroup rg in allGroups)
            {
                // myGroup is skipped by Identifier, so an update can keep its current name.
                if (myGroup != null && myGroup.Identifier == rg.Identifier) continue;
                if (rg.Name == name)
                {
                    throw new ArgumentException(
                        string.Format(Resource.RestrictionUtil_DetectConflictGroupName, name));
                }
            }
        }

        #endregion VM制約ルール操作系

        /// <summary>
        /// CheckConflictRestrcition()の内部処理で利用される共通シグネチャ
        /// </summary>
        /// <param name="dataset">現在作成されているルール一式</param>
        /// <param name="restriction">現在追加を試みる制約</param>
        /// <param name="members">グループ指定の場合の対象となる制約のメンバ一式</param>
        /// <returns>競合が見つかった場合は true</returns>
        private delegate bool IncludeConflictMember(RestrictionDataSet dataset, PlacementRestriction restriction, ICollection<Guid> members);
    }
}
