/*
 * Splits placement restrictions into per-type lists and, in Setup, expands the ones that name
 * restriction groups into concrete host IDs. Classify runs at construction and only sorts. Setup
 * must be called afterwards and runs SetupPin, SetupEq, SetupNe and SetupHold inside one
 * transaction; each resolves groups through ExtractMembers, which also fills GroupMembers as a
 * side effect. AnalyseConflictRestrictions runs last because it reads GroupMembers and the raw pin
 * list to flag Eq groups that pins overlap. Problems are not thrown but collected as OR-ed error
 * flags per restriction in InvalidRestrictions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;
using PlacementRestriction = ZenvoNor.Model.PlacementRestriction;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using RestrictionGroup = ZenvoNor.Model.RestrictionGroup;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// Restriction情報をType別に精査したもの
    /// </summary>
    class RestrictionDataSet
    {
        /// <summary>
        /// [PL]型集合
        /// </summary>
        public List<PlacementRestriction> PinRestrictions { get; private set; }
        /// <summary>
        /// [EQ]型集合
        /// </summary>
        public List<PlacementRestriction> EqRestrictions { get; private set; }
        /// <summary>
        /// [RF]型集合
        /// </summary>
        public List<PlacementRestriction> RefuseRestrictions { get; private set; }
        /// <summary>
        /// [HD]型集合
        /// </summary>
        public List<PlacementRestriction> HoldRestrictions { get; private set; }
        /// <summary>
        /// [NE]型集合
        /// </summary>
        public List<PlacementRestriction> NeRestrictions { get; private set; }
        // Flag=1,2専用の集合を追加
        /// <summary>
        /// Flag=1,2のRestriction集合
        /// </summary>
        public List<PlacementRestriction> HostBasePinRestrictions { get; private set; }
        /// <summary>
        /// Suspend/Shutdown対象Host集合
        /// </summary>
        public List<Guid> HoldTargets { get; private set; }
        /// <summary>
        /// EQ集合
        /// </summary>
        public List<HashSet<Guid>> EqMembers { get; private set; }
        /// <summary>
        /// EQ早引辞書
        /// </summary>
        public Dictionary<Guid, HashSet<Guid>> EqMap { get; private set; }
        /// <summary>
        /// NE集合
        /// </summary>
        public List<HashSet<Guid>> NeMembers { get; private set; }
        /// <summary>
        /// NE早引辞書
        /// </summary>
        public Dictionary<Guid, HashSet<Guid>> NeMap { get; private set; }
        /// <summary>
        /// GroupId＝＞Members (const)
        /// </summary>
        public Dictionary<Guid, HashSet<Guid>> GroupMembers { get; private set; }
        /// <summary>
        /// 正規化されたRestrictionsが含まれているフラグ
        /// （正規化されたRestrictionは配置ロジック上無視されます）
        /// </summary>
        public bool IncludeLegacyRestriction { get; private set; }

        /// <summary>
        /// 不正なRestrictionの格納有無
        /// </summary>
        public bool HasInvalid
        {
            get
            {
                // A missing dictionary counts as no errors; both constructors create it through
                // Init, so in practice the count decides.
                if (InvalidRestrictions == null) return false;
                return (InvalidRestrictions.Count > 0);
            }
        }

        /// <summary>
        /// 不正なRestrictionの格納情報
        /// </summary>
        public Dictionary<PlacementRestriction, RestrictionErrorType> InvalidRestrictions { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="restrictions">Restriction集合</param>
        public RestrictionDataSet(ICollection<PlacementRestriction> restrictions)
        {
            // Init must come first because Classify appends to the lists it creates.
            Init();
            Classify(restrictions);
        }

        public RestrictionDataSet(ServerGroup model)
        {
            Init();
            using (var session = MyTransaction.Begin())
            {
                // restriction for vmpool
                var restrictions = session.GetPlacementRestrictions(model);

                // When the lookup returns null, every list stays empty and Setup later produces
                // nothing.
                if (restrictions != null)
                {
                    Classify(restrictions);
                }
            }
        }

        /// <summary>
        /// 状態生成メソッド
        /// </summary>
        public void Setup()
        {
            // Nothing here clears the result collections, so each call appends to
            // HostBasePinRestrictions, EqMembers, NeMembers and HoldTargets.
            using (var session = MyTransaction.Begin())
            {
                // All four steps share this one session for their group lookups.
                SetupPin(session);
                SetupEq(session);
                SetupNe(session);
                SetupHold(session);
            }
            // Runs after the session is closed; it only needs GroupMembers, which the steps above
            // filled for every group that was found and had at least one member.
            AnalyseConflictRestrictions();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
            PinRestrictions = new List<PlacementRestriction>();
            EqRestrictions = new List<PlacementRestriction>();
            RefuseRestrictions = new List<PlacementRestriction>();
            HoldRestrictions = new List<PlacementRestriction>();
            NeRestrictions = new List<PlacementRestriction>();
            // Flag=1,2専用の集合を追加
            HostBasePinRestrictions = new List<PlacementRestriction>();
            HoldTargets = new List<Guid>();
            EqMembers = new List<HashSet<Guid>>();
            EqMap = new Dictionary<Guid, HashSet<Guid>>();
            NeMembers = new List<HashSet<Guid>>();
            NeMap = new Dictionary<Guid, HashSet<Guid>>();
            GroupMembers = new Dictionary<Guid, HashSet<Guid>>();
            InvalidRestrictions = new Dictionary<PlacementRestriction, RestrictionErrorType>();
        }

        /// <summary>
        /// PinRestrictionsの配置情報を分析する
        /// </summary>
        /// <param name="session">セッションオブジェクト</param>
        private void SetupPin(MyTransaction session)
        {
            // Host-to-host pins, which skip expansion and overwrite expanded entries in set.
            var reliable = new List<PlacementRestriction>();
            // One winning restriction per directed source/target host pair; its values become
            // HostBasePinRestrictions.
            var set = new Dictionary<HostRelation, PlacementRestriction>();
            // Maps each expanded copy back to the group-based restriction it came from, so errors
            // are reported against the stored restriction.
            var extractMap = new Dictionary<PlacementRestriction, PlacementRestriction>();
            // Restrictions involved in a pair clash; only those found in extractMap are reported
            // below.
            var invalidations = new List<PlacementRestriction>();

            foreach (var pr in PinRestrictions)
            {
                var sflag = HasFlag(pr, RestrictionFlag.Source);
                var dflag = HasFlag(pr, RestrictionFlag.Target);
                
                // HasFlag requires all bits of the flag, so a restriction counts as host-to-host
                // only when neither the Source bit nor the Target bit is set.
                if (!sflag && !dflag)
                {
                    // Flagが0(host=>host)ならばそのままreliableに追加
                    reliable.Add(pr);
                    continue;
                }
                // VM_GROUP含むRestrictionを抽出
                var extracted = ExtractPinRestriction(session, pr);

                // 抽出Restrictionが見つからなければ処理せず終了
                if (extracted.Count == 0) continue;

                // Extraction yields nothing for a missing or empty group, and the loop has already
                // moved on in that case; here every copy records its origin.
                extracted.ForEach(epr =>
                {
                    // 抽出前のPRを保存
                    extractMap[epr] = pr;
                });

                //抽出したものをセット配備する
                foreach (var epr in extracted)
                {
                    // 対象Hostを調べる
                    var hostRelation = new HostRelation(epr.SourceId, epr.TargetId);

                    // A clash means two group-based pins produce the same source host and target
                    // host. Example: group G={h1,h2} pinned to X and group H={h1} pinned to X both
                    // yield (h1,X).
                    if (set.ContainsKey(hostRelation))
                    {
                        // 両前後でRestrictionが被ったHostのため不正としてマーク
                        var setPr = set[hostRelation];
                        // Both copies are queued, so both origins are marked afterwards regardless
                        // of which one wins.
                        invalidations.Add(epr);
                        invalidations.Add(setPr);

                        //優先Restrictionを設定
                        set[hostRelation] = SelectValidRestriction(setPr, epr);
                    }
                    else
                    {
                        // Hostを含んでいないので追加
                        set[hostRelation] = epr;
                    }
                }
            }

            // 配備したポリシーのうち、抽出前のポリシーに被りがあれば不正にする
            foreach (var rp in reliable)
            {
                // Built from the stored IDs as they are, since a host-to-host pin needs no
                // expansion.
                var relation = new HostRelation(rp.SourceId, rp.TargetId);

                // A host pin on a pair already filled by expansion marks that copy's origin and
                // the host pin itself as ConflictRelation, yet the host pin still replaces the
                // entry. If two host pins share a pair, the later one is marked and replaces the
                // earlier; the earlier one is queued but is not in extractMap, so it gets no mark.
                if (set.ContainsKey(relation))
                {
                    invalidations.Add(set[relation]);
                    SetInvalidInfo(rp, RestrictionErrorType.ConflictRelation);
                }

                // 重複する抽出ポリシーに従わず、先にセットしたポリシーを優先
                    set[relation] = rp;
            }

            // 抽出元ポリシーが被りや上書きで使われていない場合は不正にする
            invalidations.ForEach(pr =>
            {
                if (extractMap.ContainsKey(pr))
                {
                    // Errors land on the original group restriction, so a single clashing pair
                    // marks the whole group restriction, whether its copy won or lost.
                    SetInvalidInfo(extractMap[pr], RestrictionErrorType.ConflictRelation);
                }
            });

            // ここまでで、set集合が唯一一貫した配備情報になる

            foreach (var key in set.Keys)
            {
                // Winning copies stay here even when their origin was marked invalid above.
                HostBasePinRestrictions.Add(set[key]);
            }

            //
            // ここまでの流れは配備(Pin)情報がどのhostからどのhostに配置されているか
            // という観点で分析されたものです。
            //
        }

        /// <summary>
        /// PlacementRestrictionを比較し優先度設定
        /// </summary>
        /// <param name="r1">基準Restriction</param>
        /// <param name="r2">評価Restriction</param>
        /// <returns>優先Restriction</returns>
        private PlacementRestriction SelectValidRestriction(PlacementRestriction r1, PlacementRestriction r2)
        {
            // ハードフラグをまず比較する
            bool f1 = HasFlag(r1, RestrictionFlag.Hard);
            // Precedence: Hard beats non-Hard, then Dependency beats non-Dependency, then the
            // lower Priority number wins. Example: r1 not Hard with Priority 1 against r2 Hard
            // with Priority 9 gives r2; if both are Hard without Dependency and have priorities 5
            // and 3, the 3 wins.
            bool f2 = HasFlag(r2, RestrictionFlag.Hard);

            // XOR is true only when exactly one side has the bit; equal flags fall through to the
            // next criterion.
            if (f1 ^ f2)
            {
                if (!f1) return r2;
                return r1;
            }

            //因果関係
            bool d1 = HasFlag(r1, RestrictionFlag.Dependency);
            bool d2 = HasFlag(r2, RestrictionFlag.Dependency);

            if (d1 ^ d2)
            {
                if (!d1) return r2;
                return r1;
            }

            // ハードフラグが同等なので優先度で比較する
            if (r1.Priority != r2.Priority)
            {
                // The smaller Priority value is the preferred one.
                if (r1.Priority < r2.Priority) return r1;
                return r2;
            }

            //違い無い場合は[r1]を利用
            return r1;
        }

        /// <summary>
        /// グループを含むRestrictionから配置情報を調べる
        /// </summary>
        /// <param name="session">操作対象セッションオブジェクト</param>
        /// <param name="pr">Restriction</param>
        /// <returns></returns>
        private List<PlacementRestriction> ExtractPinRestriction(MyTransaction session, PlacementRestriction pr)
        {
            var result = new List<PlacementRestriction>();
            // recovered holds source hosts and defeat holds target hosts; each is replaced by a
            // group's member list when the matching flag is set.
            var recovered = new List<Guid>();
            var defeat = new List<Guid>();
            var error = false;

            //
            // 配置矛盾回避（グループ間の依存関係が循環しないように）
            // 
            // sourceがグループの場合
            // invalidになるのは、
            /*
            A=B
            B=C
            C=A
                     host_a
            host_b  group_a  group_b  ---> host_c
                     host_c
            */
            if (HasFlag(pr, RestrictionFlag.Source))
            {
                // source host = target group
                recovered = ExtractMembers(session, pr.SourceId);
                // Null means the group ID was not found; a group that exists but has no members
                // returns an empty list, produces no copies and is not marked invalid.
                if (recovered == null)
                {
                    //Groupの取り出しで失敗したら不正値として扱う
                    SetInvalidInfo(pr, RestrictionErrorType.SourceGroupIsNotFound);
                    error = true;
                }
            }
            else
            {
                recovered.Add(pr.SourceId);
            }

            // targetがグループの場合
            // invalidになるのは、
            /*
            host_a  group_a
                      =
              =      =
             host_b  group_b
              =      =
               host_c

            group_aが残ってしまうので不整合
            */
            if (HasFlag(pr, RestrictionFlag.Target))
            {
                // source host = target group
                defeat = ExtractMembers(session, pr.TargetId);

                // The target side is checked even after a source failure, so one restriction can
                // carry both SourceGroupIsNotFound and TargetGroupIsNotFound.
                if (defeat == null)
                {
                    //Groupの取り出しで失敗したら不正値として扱う
                    SetInvalidInfo(pr, RestrictionErrorType.TargetGroupIsNotFound);
                    error = true;
                }
            }
            else
            {
                defeat.Add(pr.TargetId);
            }

            // Any missing group yields no copies at all, even when the other side resolved.
            if (error) return result;

            // 展開し配置情報を作る
            foreach (var id in recovered)
            {
                // Cross product: a source group of 2 hosts pinned to a target group of 3 hosts
                // yields 6 copies, each with one source host and one target host.
                foreach (var target in defeat)
                {
                    var extracted = new PlacementRestriction();
                    // Each copy gets a fresh identifier, so no copy shares an ID with the stored
                    // restriction or with another copy.
                    extracted.Identifier = Guid.NewGuid();
                    extracted.GroupId = pr.GroupId;
                    extracted.Type = pr.Type;
                    extracted.Priority = pr.Priority;
                    //展開したのでFlagBitの5、6は0にする
                    // 4,3,2,1はそのまま
                    extracted.Flag = pr.Flag & (RestrictionFlag.FullMask ^ RestrictionFlag.SourceTarget);
                    extracted.SourceId = id;
                    extracted.TargetId = target;
                    result.Add(extracted);
                }
            }

            return result;
        }

        /// <summary>
        /// NeRestrictionsの配置情報を分析する
        /// </summary>
        /// <param name="session">セッションオブジェクト</param>
        private void SetupNe(MyTransaction session)
        {
            foreach (var pr in NeRestrictions)
            {
                // Each Ne restriction becomes one host set; an empty set is still added when the
                // source is not a group or the group is missing.
                var sg = ExtractVMRelationRestriction(session, pr);
                NeMembers.Add(sg);
                foreach (var hid in sg)
                {
                    // A host listed in several Ne sets maps only to the one processed last, while
                    // NeMembers keeps all of them.
                    NeMap[hid] = sg;
                }
            }
        }

        /// <summary>
        /// EqRestrictionsの配置情報を分析する
        /// </summary>
        /// <param name="session">セッションオブジェクト</param>
        private void SetupEq(MyTransaction session)
        {
            foreach (var pr in EqRestrictions)
            {
                var members = ExtractVMRelationRestriction(session, pr);
                EqMembers.Add(members);
                foreach (var hid in members)
                {
                    // As with NeMap, the last Eq set containing a host wins; Classify lets only
                    // group-sourced Equal restrictions in, so every one here has a group source.
                    EqMap[hid] = members;
                }
            }
        }

        /// <summary>
        /// グループを含むRestrictionから配置情報を調べる
        /// </summary>
        /// <param name="session"></param>
        /// <param name="pr"></param>
        /// <returns></returns>
        private HashSet<Guid> ExtractVMRelationRestriction(MyTransaction session, PlacementRestriction pr)
        {
            HashSet<Guid> result = new HashSet<Guid>();
            // Only group sources expand; Eq restrictions always pass this check, so the empty
            // return matters only for Ne.
            if (!HasFlag(pr, RestrictionFlag.Source))
            {
                // Equal type is not supported [Host] [Equal] [Host]
                return result;
            }
            var members = ExtractMembers(session, pr.SourceId);
            if (members == null)
            {
                //Groupの取り出しで失敗したら不正値として扱う
                SetInvalidInfo(pr, RestrictionErrorType.SourceGroupIsNotFound);
                return result;
            }
            // The hash set collapses any repeated member IDs.
            members.ForEach(id => result.Add(id));
            return result;
        }

        /// <summary>
        /// HoldRestrictionsの配置情報を分析する
        /// </summary>
        /// <param name="session">セッションオブジェクト</param>
        private void SetupHold(MyTransaction session)
        {
            var targets = new List<Guid>();
            foreach (var pr in HoldRestrictions)
            {
                //src = Host
                if(!HasFlag(pr, RestrictionFlag.Source))
                {
                    // A host source is held directly, without any existence check.
                    targets.Add(pr.SourceId);
                    continue;
                }

                var t = ExtractMembers(session, pr.SourceId);
                if (t == null)
                {
                    // Targetは配置ロジック上影響ないので不正値として扱わない
                    // 不正リストへは登録
                    SetInvalidInfo(pr, RestrictionErrorType.SourceGroupIsNotFound);
                }
                else
                {
                    // Group sources contribute every member; the same host from several
                    // restrictions is added more than once.
                    t.ForEach(id => targets.Add(id));
                }
            }
                // Results are gathered first and appended only after the whole loop.
                foreach (var id in targets)
                {
                    HoldTargets.Add(id);
                }
        }

        /// <summary>配置禁止VM群の取得</summary>
        /// <param name="session">セッションオブジェクト</param>
        /// <param name="restGroupId">[NE]グループID</param>
        /// <returns>配置禁止VMのID群</returns>
        /// <remarks>antiAffinityGroupIdでAntiAffinityGroupを検索し、そのPlacementRestrictionに記載されているHostIDを照合する</remarks>
        private List<Guid> ExtractMembers(MyTransaction session, Guid restGroupId)
        {
            // グループに所属するHOST一覧を取得する
            RestrictionGroup model = session.rgDao.Read(restGroupId);
            // Returning null rather than an empty list is how callers tell a missing group from an
            // empty one.
            if (model == null) return null;

            var dsts = session.GetRestrictionMembers(model);
            var destinations = new List<Guid>(dsts.Count);
            var hashed = new HashSet<Guid>();

            foreach (ServerDefinition dst in dsts)
            {
                destinations.Add(dst.Identifier);
                hashed.Add(dst.Identifier);
            }
            // Only non-empty groups are recorded, so empty groups look the same as unknown ones to
            // the conflict checks, which skip both.
            if (dsts.Count > 0)
            {
                // Reading the same group again replaces its entry with a fresh set.
                GroupMembers[restGroupId] = hashed;
            }

            return destinations;
        }


        /// <summary>
        /// EQ,PinRestrictionsの矛盾チェック
        /// </summary>
        private void AnalyseConflictRestrictions()
        {
            foreach (var pr in EqRestrictions)
            {
                // Eq groups that are empty or could not be read are logged and left unmarked.
                if (!GroupMembers.ContainsKey(pr.SourceId))
                {
                    EngineLogger.Trace1.Log("group member is empty or null(grp={0})",pr.SourceId);
                    continue;
                }
                var members = GroupMembers[pr.SourceId];
                // Example: Eq group G={h1,h2} together with a host pin h2 to X makes this true,
                // and G's restriction gets ConflictPinAndEq.
                bool result = HasIntersectByEq(pr.SourceId, members);

                if (result)
                {
                    SetInvalidInfo(pr, RestrictionErrorType.ConflictPinAndEq);
                }
            }
        }

        /// <summary>
        /// EQメンバのPinRestriction比較
        /// </summary>
        /// <param name="eqMembers"></param>
        /// <returns></returns>
        private RestrictionErrorType AnalyseRange(HashSet<Guid> eqMembers)
        {
            var eqPinList = new List<PlacementRestriction>();
            var result = RestrictionErrorType.None;

            // Works on the expanded pins built by SetupPin, keeping those whose source host is an
            // Eq member.
            foreach (var pr in HostBasePinRestrictions)
            {
                if (eqMembers.Contains(pr.SourceId))
                {
                    eqPinList.Add(pr);
                }
            }

            if (eqPinList.Count == 0)
            {
                return result;
            }

            // Targetごとに分析する
            var targetMap = new Dictionary<Guid, List<PlacementRestriction>>();
            // Groups those pins by target host so each target can be checked against the whole Eq
            // set.
            foreach (var pr in eqPinList)
            {
                if (!targetMap.ContainsKey(pr.TargetId))
                {
                    targetMap[pr.TargetId] = new List<PlacementRestriction>();
                }
                targetMap[pr.TargetId].Add(pr);
            }

            // target-indexed Restrictions val for host
            foreach (var id in targetMap.Keys)
            {
                var pinList = targetMap[id];

                // Example: Eq {h1,h2,h3} with pins h1 to X and h2 to X gives 2 pins against 3
                // members, so ConflictPinAndEq. This assignment replaces the whole value, so a
                // ConflictPriority bit set for an earlier target is cleared unless a later OR adds
                // it again.
                if (eqMembers.Count != pinList.Count)
                {
                    //Eqに対してtargetになるRestrictionの数が同じであることを確認
                    result = RestrictionErrorType.ConflictPinAndEq;
                }
                var rangeOpResult = AnalyseFlagsForTarget(eqMembers, pinList);

                if (rangeOpResult)
                {
                    // OR keeps any ConflictPinAndEq already set for this target.
                    result |= RestrictionErrorType.ConflictPriority;
                }
            }

            return result;
        }

        /// <summary>
        /// AnalyseRangeにおいて不統一優先度を比較する
        /// </summary>
        /// <param name="eqMembers">Eqメンバ</param>
        /// <param name="pinList">優先度評価値リスト</param>
        /// <returns>不統一優先度の結果</returns>
        private bool AnalyseFlagsForTarget(HashSet<Guid> eqMembers, List<PlacementRestriction> pinList)
        {
            // With zero or one pin there is nothing to compare.
            if (pinList.Count <= 1)
            {
                return false;
            }
            PlacementRestriction baseRest = pinList[0];
            // True when any pin differs from the first in Priority or in the full Flag value,
            // including bits other than Hard and Dependency; for example, priorities 1 and 2 for
            // the same target give true.
            bool result = pinList.Exists(p => p.Priority != baseRest.Priority || p.Flag != baseRest.Flag);

            return result;
        }

        /// <summary>
        /// EQ起点のPinRestriction衝突の有無を調査する
        /// </summary>
        /// <param name="groupId">起点EQGroupId</param>
        /// <param name="members">起点EQ集合</param>
        /// <returns>検査結果</returns>
        private bool HasIntersectByEq(Guid groupId, ICollection<Guid> members)
        {
            // An empty Eq set cannot overlap anything.
            if (members.Count == 0)
            {
                return false;
            }
            // Scans the raw pin list rather than the expanded one, so host sources and group
            // sources are both handled here.
            foreach (var pr in PinRestrictions)
            {
                if (!HasFlag(pr, RestrictionFlag.Source))
                {
                    // A host-sourced pin on any Eq member is a conflict.
                    if (members.Contains(pr.SourceId))
                    {
                        return true;
                    }
                }
                else
                {
                    // A pin whose source is this same Eq group is not treated as a conflict.
                    if (pr.SourceId == groupId)
                    {
                        continue;
                    }

                    // Pin source groups that were empty or not found are logged and skipped, since
                    // they have no recorded members.
                    if (!GroupMembers.ContainsKey(pr.SourceId))
                    {
                        EngineLogger.Trace1.Log("group member is empty or null(host={0})",pr.SourceId);
                        continue;
                    }

                    var src = GroupMembers[pr.SourceId];
                    // Any host shared by the pin's group and the Eq group is a conflict, e.g. pin
                    // group {h2,h5} against Eq {h1,h2}.
                    foreach (var id in src)
                    {
                        if (members.Contains(id))
                        {
                            return true;
                        }
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// 不正なRestrictionの無効情報を設定
        /// </summary>
        /// <param name="r">不正Restriction</param>
        /// <param name="type">無効タイプ</param>
        private void SetInvalidInfo(PlacementRestriction r, RestrictionErrorType type)
        {
            // Flags accumulate with OR, so a restriction hit by several checks carries each error
            // type; seeding with None makes the first OR equal to the given type.
            if (!InvalidRestrictions.ContainsKey(r))
            {
                InvalidRestrictions[r] = RestrictionErrorType.None;
            }
            InvalidRestrictions[r] |= type;
        }

        /// <summary>
        /// Restriction集合を分類する
        /// </summary>
        /// <param name="restrictions">Restriction集合</param>
        private void Classify(ICollection<PlacementRestriction> restrictions)
        {
            foreach (var pr in restrictions)
            {
                // Only sorts by type; group expansion and most validity checks wait for Setup.
                switch (pr.Type)
                {
                    // source=target=hostではない可能性が出て来たので、
                    // 排除しません。排除しているはずの処理は別設定予定。
                    case RestrictionType.Pin:
                        // Pins with any flag combination are kept here, and SetupPin decides
                        // between host-to-host and group handling.
                        PinRestrictions.Add(pr);
                        break;
                    case RestrictionType.Refuse:
                        // RefuseRestrictions is only exposed; Setup does not process it.
                        RefuseRestrictions.Add(pr);
                        break;
                    case RestrictionType.Equal:
                        // Host-sourced Equal restrictions are recorded only as invalid and set
                        // IncludeLegacyRestriction; they never reach EqRestrictions or Setup.
                        if (!HasFlag(pr, RestrictionFlag.Source))
                        {
                            //src=Host存在は不正とみなす
                            IncludeLegacyRestriction = true;
                            SetInvalidInfo(pr, RestrictionErrorType.LegacyRestriction);
                        }
                        else
                        {
                            EqRestrictions.Add(pr);
                        }
                        break;
                    case RestrictionType.Hold:
                        HoldRestrictions.Add(pr);
                        break;
                    case RestrictionType.NotEqual:
                        NeRestrictions.Add(pr);
                        break;
                    default:
                        // Types not handled above are recorded as InvalidType and kept out of
                        // every list.
                        SetInvalidInfo(pr, RestrictionErrorType.InvalidType);
                        break;
                }
            }
        }

        /// <summary>
        /// Maskとのbit論理積でフラグの存在チェックを行う
        /// </summary>
        /// <param name="pr">Placementition Restriction</param>
        /// <param name="flag">Riestriction flag</param>
        /// <returns></returns>
        private bool HasFlag(PlacementRestriction pr, RestrictionFlag flag)
        {
            // Every bit of flag must be set; for a composite flag such as SourceTarget, a
            // restriction carrying only the Source bit returns false.
            var masked = (int)pr.Flag & (int)flag;
            return masked == (int)flag;
        }

        /// <summary>
        /// 配置Hostのペア
        /// </summary>
        private struct HostRelation
        {
            /// <summary>
            /// 配置元HostID
            /// </summary>
            public Guid SourceId { get; set; }

            /// <summary>
            /// 配置先HostID
            /// </summary>
            public Guid TargetId { get; set; }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="sourceId">配置元ID</param>
            /// <param name="targetId">配置先ID</param>
            public HostRelation(Guid sourceId, Guid targetId)
                : this()
            {
                this.SourceId = sourceId;
                this.TargetId = targetId;
            }

            /// <summary>
            /// 専用ハッシュ
            /// </summary>
            /// <returns></returns>
            public override int GetHashCode()
            {
                // Adding the two hashes makes (A,B) and (B,A) collide, but Equals compares the IDs
                // by position, so the dictionary still keeps the two directions apart.
                return SourceId.GetHashCode() + TargetId.GetHashCode();
            }

            /// <summary>
            /// 専用比較式
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            public override bool Equals(object obj)
            {
                if (obj == null) return false;
                // The type check rejects boxed values of other types before the unboxing cast
                // below.
                if (GetType() != obj.GetType()) return false;

                HostRelation other = (HostRelation)obj;

                return SourceId == other.SourceId && TargetId == other.TargetId;

            }
        }
    }
}
