/*
 * Provides database access for computer system profiles on top of the generic Element base. Each
 * operation hands a lambda to a base helper: ModifyModel for writes, EnumerateModel and ReadModel
 * for queries, and GetType for yes/no checks. The lambda does the real work against the profile
 * table adapter. A link between a profile and a server definition, server group or scenario is a
 * ComputerSystemProfileRelation row holding the profile id and the owner id; Connect creates it
 * and Disconnect removes it. Delete cascades by hand, using sibling DAOs from the same Session to
 * remove relation rows and child records before the base class removes the profile itself.
 */
namespace ZenvoNor.ConfigurationManagement.Dao {
    using System;
    using System.Collections.Generic;
    using ZenvoNor.ConfigurationManagement.Adapter;
    using ZenvoNor.ConfigurationManagement.Adapter.ComputerSystemProfileTableAdapters;
    using ZenvoNor.Model;

    /// <summary>
    /// コンピュータシステムプロファイル情報にアクセスするクラスです。
    /// </summary>
    public class ComputerSystemProfile : Element<ZenvoNor.Model.ComputerSystemProfile> {

        /// <summary>
        /// インスタンスを初期化します。
        /// 同一トランザクションのDaoはGetDao拡張メソッドで取得してください。
        /// </summary>
        /// <param name="session">トランザクションです。</param>
        internal ComputerSystemProfile(Transaction session)
            : base(session) {
            // The adapter is taken from the session rather than created here, and every method
            // below casts TableAdapter back to TBL_ComputerSystemProfileTableAdapter to reach the
            // profile-specific queries.
            TableAdapter = session.GetAdapter<TBL_ComputerSystemProfileTableAdapter>();
        }

        /// <summary>
        /// 対象のデータを削除します。
        /// </summary>
        /// <param name="model">ComputerSystemProfileのインスタンスです。</param>
        /// <exception cref="T:System.ArgumentException">modelがnullか、modelのIdentifierが設定されていません。</exception>
        /// <exception cref="T:System.Data.DBConcurrencyException">楽観的排他エラーが発生しました。</exception>
        /// <exception cref="T:System.Data.StrongTypingException">DBの列がDBNullでした。</exception>
        public override void Delete(
            ZenvoNor.Model.ComputerSystemProfile model) {
            ModifyCommand del = null;
            // The null check comes first so that a null model is rejected before model.Identifier
            // is read.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            // A profile whose Identifier is Guid.Empty is skipped entirely: the method returns
            // without touching the database and without throwing.
            if (model.Identifier != Guid.Empty) {
                if (del == null) {
                    // The cascade is only described here and runs when ModifyModel invokes the
                    // delegate. Every DAO it uses comes from the same Session as this one.
                    del = () => {
                        // DeleteRelated clears this id from both sides of the relation table, so
                        // links where this profile is the profile and links where it is the target
                        // are both removed.
                        ComputerSystemProfileRelation csrdao = Session.GetDao<ComputerSystemProfileRelation>();
                        csrdao.DeleteRelated(model.Identifier);

                        // Resource assignment relations for this profile id are cleared before the
                        // allocations themselves are deleted below.
                        ResourceAssignmentRelation rardao = Session.GetDao<ResourceAssignmentRelation>();
                        rardao.DeleteRelated(model.Identifier);

                        ResourceAllocationBase radao = Session.GetDao<ResourceAllocationBase>();
                        // Each allocation enumerated for this profile is deleted through its own
                        // DAO's Delete, so any cascade that DAO defines also runs. Network
                        // profiles and storage profiles follow the same pattern.
                        foreach (ZenvoNor.Model.ResourceAllocationBase ra in radao.Enumerate(model)) {
                            radao.Delete(ra);
                        }

                        NetworkProfile npdao = Session.GetDao<NetworkProfile>();
                        foreach (ZenvoNor.Model.NetworkProfile np in npdao.Enumerate(model)) {
                            npdao.Delete(np);
                        }

                        StorageProfile spdao = Session.GetDao<StorageProfile>();
                        foreach (ZenvoNor.Model.StorageProfile sp in spdao.Enumerate(model)) {
                            spdao.Delete(sp);
                        }
                    };
                }
                // The dependent rows are removed first and the profile row last, so the rows
                // cleared above are already gone when base.Delete removes the profile.
                ModifyModel(del);
                base.Delete(model);
            }
        }

        /// <summary>
        /// 上記の情報に一致するコンピュータソフトを抽出します。
        /// </summary>
        /// <param name="model">サーバ定義情報のインスタンスです。</param>
        /// <returns>コンピュータシステムプロファイルです。</returns>
        /// <exception cref="T:System.Data.DBConcurrencyException">楽観的排他エラーが発生しました。</exception>
        /// <exception cref="T:System.Data.StrongTypingException">DBの列がDBNullでした。</exception>
        public IEnumerable<ZenvoNor.Model.ComputerSystemProfile> Enumerate(
            ZenvoNor.Model.ServerDefinition model) {
            // All three Enumerate overloads send only model.Identifier to the same adapter query,
            // so a server definition id, a server group id and a scenario id are looked up the
            // same way. The null check sits inside the lambda, so it runs only when EnumerateModel
            // invokes the delegate, not at call time.
            return this.EnumerateModel<ZenvoNor.Model.ComputerSystemProfile>(() => {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            return ((TBL_ComputerSystemProfileTableAdapter)TableAdapter)
                .Enumerate(model.Identifier);
        });
        }

        /// <summary>
        /// 上記の情報に一致するコンピュータソフトを抽出します。
        /// </summary>
        /// <param name="model">サーバグループ情報のインスタンスです。</param>
        /// <returns>コンピュータシステムプロファイルです。</returns>
        /// <exception cref="T:System.Data.DBConcurrencyException">楽観的排他エラーが発生しました。</exception>
        /// <exception cref="T:System.Data.StrongTypingException">DBの列がDBNullでした。</exception>
        public IEnumerable<ZenvoNor.Model.ComputerSystemProfile> Enumerate(
            ZenvoNor.Model.ServerGroup model) {
            // Same shape as the ServerDefinition overload; only the parameter type differs, and
            // the group's Identifier goes to the same adapter query.
            return this.EnumerateModel<ZenvoNor.Model.ComputerSystemProfile>(() => {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            return ((TBL_ComputerSystemProfileTableAdapter)TableAdapter)
                .Enumerate(model.Identifier);
        });
        }

        /// <summary>
        /// 上記の情報に一致するコンピュータソフトを抽出します。
        /// </summary>
        /// <param name="model">シナリオ情報のインスタンスです。</param>
        /// <returns>コンピュータシステムプロファイルです。</returns>
        /// <exception cref="T:System.Data.DBConcurrencyException">楽観的排他エラーが発生しました。</exception>
        /// <exception cref="T:System.Data.StrongTypingException">DBの列がDBNullでした。</exception>
        public IEnumerable<ZenvoNor.Model.ComputerSystemProfile> Enumerate(
            ZenvoNor.Model.Scenario model) {
            // Same shape again for a scenario; because only the Guid reaches the adapter, the
            // query itself does not know which kind of owner it was given.
            return this.EnumerateModel<ZenvoNor.Model.ComputerSystemProfile>(() => {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            return ((TBL_ComputerSystemProfileTableAdapter)TableAdapter)
                .Enumerate(model.Identifier);
        });
        }

        /// <summary>
        /// 指定したサーバ定義とコンピュータシステムプロファイルの関連づけを行います。
        /// </summary>
        /// <param name="sdef">サーバ定義のインスタンスです。</param>
        /// <param name="computer">コンピュータシステムプロファイルのインスタンスです。</param>
        /// <exception cref="T:System.ArgumentException">どちらかのインスタンスがnullです。</exception>
        /// <exception cref="T:System.Data.DBConcurrencyException">楽観的排他エラーが発生しました。</exception>
        /// <exception cref="T:System.Data.StrongTypingException">DBの列がDBNullでした。</exception>
        public void Connect(
            ZenvoNor.Model.ServerDefinition sdef,
            ZenvoNor.Model.ComputerSystemProfile computer) {
            ComputerSystemProfileRelation dao;

            // Both arguments are checked inside the delegate, so a null argument is only detected
            // once ModifyModel invokes it.
            ModifyModel(() => {
                Utility.ThrowNullException(Utility.GetMethodName(), sdef, "sdef");
                Utility.ThrowNullException(Utility.GetMethodName(), computer, "computer");

                dao = Session.GetDao<ComputerSystemProfileRelation>();
                // The relation is built as (profile id, owner id); Disconnect builds the pair in
                // the same order to address the row this creates.
                var relation = new ZenvoNor.Model.ComputerSystemProfileRelation(
                    computer.Identifier,
                    sdef.Identifier);
                dao.Create(relation);
            });
        }

        /// <summary>
        /// 指定したサーバグループとコンピュータシステムプロファイルの関連づけを行います。
        /// </summary>
        /// <param name="group">サーバグループのインスタンスです。</param>
        /// <param name="computer">コンピュータシステムプロファイルのインスタンスです。</param>
        /// <exception cref="T:System.ArgumentException">どちらかのインスタンスがnullです。</exception>
        /// <exception cref="T:System.Data.DBConcurrencyException">楽観的排他エラーが発生しました。</exception>
        /// <exception cref="T:System.Data.StrongTypingException">DBの列がDBNullでした。</exception>
        public void Connect(
            ZenvoNor.Model.ServerGroup group,
            ZenvoNor.Model.ComputerSystemProfile computer) {
            ComputerSystemProfileRelation dao;

            // Same as the ServerDefinition overload, with the group id as the owner side of the
            // relation.
            ModifyModel(() => {
                Utility.ThrowNullException(Utility.GetMethodName(), group, "group");
                Utility.ThrowNullException(Utility.GetMethodName(), computer, "computer");

                dao = Session.GetDao<ComputerSystemProfileRelation>();
                // Profile id first, group id second, matching the pair Disconnect builds for a
                // group.
                var relation = new ZenvoNor.Model.ComputerSystemProfileRelation(
                    computer.Identifier,
                    group.Identifier);
                dao.Create(relation);
            });
        }

        /// <summary>
        /// 指定したシナリオとコンピュータシステムプロファイルの関連づけを行います。
        /// </summary>
        /// <param name="scenario">シナリオのインスタンスです。</param>
        /// <param name="computer">コンピュータシステムプロファイルのインスタンスです。</param>
        /// <exception cref="T:System.ArgumentException">どちらかのインスタンスがnullです。</exception>
        /// <exception cref="T:System.Data.DBConcurrencyException">楽観的排他エラーが発生しました。</exception>
        /// <exception cref="T:System.Data.StrongTypingException">DBの列がDBNullでした。</exception>
        public void Connect(
            ZenvoNor.Model.Scenario scenario,
            ZenvoNor.Model.ComputerSystemProfile computer) {
            ComputerSystemProfileRelation dao;

            // Same as the other Connect overloads, with the scenario id as the owner side.
            ModifyModel(() => {
                Utility.ThrowNullException(Utility.GetMethodName(), scenario, "scenario");
                Utility.ThrowNullException(Utility.GetMethodName(), computer, "computer");

                dao = Session.GetDao<ComputerSystemProfileRelation>();
                var relation = new ZenvoNor.Model.ComputerSystemProfileRelation(
                    computer.Identifier,
                    scenario.Identifier);
                dao.Create(relation);
            });
        }

        /// <summary>
        /// 指定したサーバ定義とコンピュータシステムプロファイルの関連づけを解除します。
        /// </summary>
        /// <param name="sdef">サーバ定義のインスタンスです。</param>
        /// <param name="computer">コンピュータシステムプロファイルのインスタンスです。</param>
        /// <exception cref="T:System.ArgumentException">どちらかのインスタンスがnullです。</exception>
        /// <exception cref="T:System.Data.DBConcurrencyException">楽観的排他エラーが発生しました。</exception>
        /// <exception cref="T:System.Data.StrongTypingException">DBの列がDBNullでした。</exception>
        public void Disconnect(
            ZenvoNor.Model.ServerDefinition sdef,
            ZenvoNor.Model.ComputerSystemProfile computer) {
            ComputerSystemProfileRelation dao;

            // Disconnect rebuilds the (profile id, owner id) pair and hands it to the relation
            // DAO's Delete, so the pair must carry the same two ids, in the same order, as the one
            // Connect created.
            ModifyModel(() => {
                Utility.ThrowNullException(Utility.GetMethodName(), sdef, "sdef");
                Utility.ThrowNullException(Utility.GetMethodName(), computer, "computer");

                dao = Session.GetDao<ComputerSystemProfileRelation>();
                var relation = new ZenvoNor.Model.ComputerSystemProfileRelation(
                    computer.Identifier,
                    sdef.Identifier);
                dao.Delete(relation);
            });
        }

        /// <summary>
        /// 指定したサーバグループとコンピュータシステムプロファイルの関連づけを解除します。
        /// </summary>
        /// <param name="group">サーバグループのインスタンスです。</param>
        /// <param name="computer">コンピュータシステムプロファイルのインスタンスです。</param>
        /// <exception cref="T:System.ArgumentException">どちらかのインスタンスがnullです。</exception>
        /// <exception cref="T:System.Data.DBConcurrencyException">楽観的排他エラーが発生しました。</exception>
        /// <exception cref="T:System.Data.StrongTypingException">DBの列がDBNullでした。</exception>
        public void Disconnect(
            ZenvoNor.Model.ServerGroup group,
            ZenvoNor.Model.ComputerSystemProfile computer) {
            ComputerSystemProfileRelation dao;

            // Mirrors the ServerGroup Connect overload, deleting instead of creating the relation.
            ModifyModel(() => {
                Utility.ThrowNullException(Utility.GetMethodName(), group, "group");
                Utility.ThrowNullException(Utility.GetMethodName(), computer, "computer");

                dao = Session.GetDao<ComputerSystemProfileRelation>();
                var relation = new ZenvoNor.Model.ComputerSystemProfileRelation(
                    computer.Identifier,
                    group.Identifier);
                dao.Delete(relation);
            });
        }

        /// <summary>
        /// 指定したシナリオとコンピュータシステムプロファイルの関連づけを解除します。
        /// </summary>
        /// <param name="scenario">シナリオのインスタンスです。</param>
        /// <param name="computer">コンピュータシステムプロファイルのインスタンスです。</param>
        /// <exception cref="T:System.ArgumentException">どちらかのインスタンスがnullです。</exception>
        /// <exception cref="T:System.Data.DBConcurrencyException">楽観的排他エラーが発生しました。</exception>
        /// <exception cref="T:System.Data.StrongTypingException">DBの列がDBNullでした。</exception>
        public void Disconnect(
            ZenvoNor.Model.Scenario scenario,
            ZenvoNor.Model.ComputerSystemProfile computer) {
            ComputerSystemProfileRelation dao;

            // Mirrors the Scenario Connect overload, deleting instead of creating the relation.
            ModifyModel(() => {
                Utility.ThrowNullException(Utility.GetMethodName(), scenario, "scenario");
                Utility.ThrowNullException(Utility.GetMethodName(), computer, "computer");

                dao = Session.GetDao<ComputerSystemProfileRelation>();
                var relation = new ZenvoNor.Model.ComputerSystemProfileRelation(
                    computer.Identifier,
                    scenario.Identifier);
                dao.Delete(relation);
            });
        }

        /// <summary>
        /// マネージャのアドレスに一致する論理マシンプロファイルを取得します。
        /// </summary>
        /// <param name="managerAddress">マネージャのIPアドレスです。</param>
        /// <param name="profileName">プロファイル名です。部分一致です。</param>
        /// <returns>コンピュータシステムプロファイルです。</returns>
        /// <exception cref="T:System.Data.DBConcurrencyException">楽観的排他エラーが発生しました。</exception>
        /// <exception cref="T:System.Data.StrongTypingException">DBの列がDBNullでした。</exception>
        public IEnumerable<ZenvoNor.Model.ComputerSystemProfile> EnumerateLogicalMachineProfile(
            string managerAddress,
            string profileName) {
            // Neither argument is null-checked here; both go to the adapter unchanged, so what a
            // null address or name matches is decided by that query.
            return this.EnumerateModel<ZenvoNor.Model.ComputerSystemProfile>(
                () => {
                    return ((TBL_ComputerSystemProfileTableAdapter)TableAdapter)
                        .EnumerateLogicalMachineProfile(
                        managerAddress,
                        profileName);
                });
        }

        /// <summary>
        /// 管理対象のコンピュータシステムプロファイルを抽出します。
        /// </summary>
        /// <returns>コンピュータシステムプロファイルです。</returns>
        /// <exception cref="T:System.Data.DBConcurrencyException">楽観的排他エラーが発生しました。</exception>
        /// <exception cref="T:System.Data.StrongTypingException">DBの列がDBNullでした。</exception>
        public IEnumerable<ZenvoNor.Model.ComputerSystemProfile>
            EnumerateNamedMachineProfile() {
            // Takes no arguments; which profiles are selected is decided entirely by the adapter
            // query.
            return this.EnumerateModel<ZenvoNor.Model.ComputerSystemProfile>(
                () => {
                    return ((TBL_ComputerSystemProfileTableAdapter)TableAdapter)
                        .EnumerateNamedMachineProfile();
                });
        }

        /// <summary>
        /// 管理対象のコンピュータシステムプロファイルを検索します。
        /// 見つからなかった場合はnullを返します。
        /// </summary>
        /// <param name="profileName">プロファイル名です。</param>
        /// <returns>コンピュータシステムプロファイルです。</returns>
        /// <exception cref="T:System.ArgumentException">profileNameがnullです。</exception>
        /// <exception cref="T:System.Data.DBConcurrencyException">楽観的排他エラーが発生しました。</exception>
        /// <exception cref="T:System.Data.StrongTypingException">DBの列がDBNullでした。</exception>
        public ZenvoNor.Model.ComputerSystemProfile Find(string profileName) {
            // Unlike the enumerating methods this goes through ReadModel and returns a single
            // profile. The name is null-checked inside the delegate before the lookup runs.
            return this.ReadModel<ZenvoNor.Model.ComputerSystemProfile>(
                () => {
                    Utility.ThrowNullException(
                        Utility.GetMethodName(),
                        profileName,
                        "profileName");
                    return ((TBL_ComputerSystemProfileTableAdapter)
                        TableAdapter).Find(profileName);
                });
        }

        /// <summary>
        /// GUIDを指定して、コンピュータプロファイルを検索します。
        /// </summary>
        /// <param name="identifier">コンピュータプロファイルのIDです。</param>
        /// <returns>コンピュータシステムプロファイルです。</returns>
        /// <exception cref="T:System.Data.StrongTypingException">DBの列がDBNullでした。</exception>
        public ZenvoNor.Model.ComputerSystemProfile Find(Guid identifier) {
            // No argument check: Guid.Empty is passed to the adapter like any other id.
            return this.ReadModel<ZenvoNor.Model.ComputerSystemProfile>(
                () => {
                    return ((TBL_ComputerSystemProfileTableAdapter)
                        TableAdapter).Find(identifier);
                });
        }

        /// <summary>
        /// 共有されている管理対象のコンピュータシステムプロファイルを取得します。
        /// </summary>
        /// <returns>コンピュータシステムプロファイルのリストです。</returns>
        /// <exception cref="T:System.Data.DBConcurrencyException">楽観的排他エラーが発生しました。</exception>
        /// <exception cref="T:System.Data.StrongTypingException">DBの列がDBNullでした。</exception>
        public IEnumerable<ZenvoNor.Model.ComputerSystemProfile> EnumerateSharedNamedMachineProfile() {
            return this.EnumerateModel<ZenvoNor.Model.ComputerSystemProfile>(
                () => {
                    // Like EnumerateNamedMachineProfile, the selection lives entirely in the
                    // adapter query.
                    return ((TBL_ComputerSystemProfileTableAdapter)TableAdapter)
                        .EnumerateSharedNamedMachineProfile();
                });
        }

        /// <summary>
        /// テナントIDに一致するコンピュータシステムプロファイルを取得します。
        /// </summary>
        /// <param name="tenantId">テナントIDです。</param>
        /// <returns>コンピュータシステムプロファイルです。</returns>
        /// <exception cref="T:System.Data.DBConcurrencyException">楽観的排他エラーが発生しました。</exception>
        /// <exception cref="T:System.Data.StrongTypingException">DBの列がDBNullでした。</exception>
        public IEnumerable<ZenvoNor.Model.ComputerSystemProfile> EnumerateByTenantId(string tenantId) {
            return this.EnumerateModel<ZenvoNor.Model.ComputerSystemProfile>(
                () => {
                    // tenantId is not null-checked and goes to the adapter exactly as given.
                    return ((TBL_ComputerSystemProfileTableAdapter)TableAdapter)
                        .EnumerateByTenantId(tenantId);
                });
        }

        /// <summary>
        /// テナント内に存在するコンピュータを取得します。
        /// </summary>
        /// <param name="model">サーバグループです。</param>
        /// <param name="type">リソースの型です。</param>
        /// <returns>コンピュータシステムプロファイルです。</returns>
        /// <exception cref="T:System.Data.DBConcurrencyException">楽観的排他エラーが発生しました。</exception>
        /// <exception cref="T:System.Data.StrongTypingException">DBの列がDBNullでした。</exception>
        internal IEnumerable<ZenvoNor.Model.ComputerSystemProfile> EnumerateInTenant(
            ZenvoNor.Model.ServerGroup model, ResourcePoolType type) {
            // Internal to this assembly. The group and the pool type are handed to the adapter
            // without checks, so the adapter decides how a null group is handled.
            return this.EnumerateModel<ZenvoNor.Model.ComputerSystemProfile>(
                () => {
                    return ((TBL_ComputerSystemProfileTableAdapter)TableAdapter).EnumerateInTenant(
                        model, type);
                });
        }

        /// <summary>
        /// コンピュータシステムプロファイルが条件ツリーから参照されているか確認します。
        /// </summary>
        /// <param name="computerSysytemProfileId">コンピュータシステムプロファイルID</param>
        /// <returns>条件ツリーから参照されていたらTrue</returns>
        public bool IsRelatedTarget(Guid computerSysytemProfileId) {
            // Checks the cheapest source first. If Read cannot find the profile, the result is
            // false. If the profile's NamedFlag is set, the result is true without any further
            // query. Only an existing profile whose NamedFlag is false reaches the adapter's
            // IsRelatedTarget query. For example, an unknown id returns false and a named profile
            // returns true after the single Read.
            return GetType<bool>(() => {
                ZenvoNor.Model.ComputerSystemProfile computerSystemProfileData = this.Read(computerSysytemProfileId);
                if (computerSystemProfileData == null) {
                    return false;
                }

                // A named profile is treated as referenced by itself, so the adapter query is
                // skipped for it.
                if (computerSystemProfileData.NamedFlag) {
                    return true;
                }

                return ((TBL_ComputerSystemProfileTableAdapter)TableAdapter).IsRelatedTarget(computerSysytemProfileId);
            });
        }

        /// <summary>
        /// 管理対象に設定されている場合、稼働状態や通信状態の履歴情報と結合しているか確認します。
        /// </summary>
        /// <param name="computerSysytemProfileId">コンピュータシステムプロファイルID</param>
        /// <returns>履歴情報と結合している場合はTrue</returns>
        public bool IsMachineAccessHistory(Guid computerSysytemProfileId) {
            // The answer comes straight from one adapter query. Unlike IsRelatedTarget, it does
            // not first check that the profile exists or look at NamedFlag.
            return GetType<bool>(() => {
                return ((TBL_ComputerSystemProfileTableAdapter)TableAdapter).IsMachineAccessHistory(computerSysytemProfileId);
            });
        }
    }
}
