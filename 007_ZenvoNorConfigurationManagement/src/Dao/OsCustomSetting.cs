/*
 * Manages OS custom setting rows: it reads them by identifier, profile name, target, tenant or
 * server group, writes them whole, links them to targets, and deletes them together with the rows
 * that hang off them. Delete is the main path. It clears the relation tables and each child table
 * through sibling DAOs taken from the same session, and only then removes the setting row itself.
 * Connect and Disconnect build a setting-and-target relation pair and hand it to the
 * OsCustomSettingRelation DAO. Every query runs as a delegate inside the inherited ReadModel,
 * EnumerateModel or ModifyModel helpers.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// OSカスタム設定
    /// </summary>
    public class OsCustomSetting : Element<Model.OsCustomSetting>
    {
        internal OsCustomSetting(Transaction session)
            : base(session)
        {
            // The DAOs fetched later through Session share this transaction, so the cascade in
            // Delete works on one session.
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.OsCustomSettingTableAdapters.TBL_OsCustomSettingTableAdapter>();
        }

        /// <summary>
        /// Writes the row whole by its key: 001's OsCustomSetting records no changes (its setters are plain), so
        /// Element's update by the recorded changes wrote nothing (a named host profile's new name and scope).
        /// </summary>
        public override void Update(Model.OsCustomSetting model)
        {
            ModifyModel(() =>
            {
                // The null check sits inside the delegate, so it runs under ModifyModel like the
                // write itself.
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                TableAdapter.Update(model);
            });
        }

        /// <summary>
        /// 削除する（継承）
        /// </summary>
        public override void Delete(ZenvoNor.Model.OsCustomSetting model)
        {
            // Checked before the identifier test, so a null model fails here instead of on
            // model.Identifier.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // A model whose Identifier is Guid.Empty is skipped entirely: no relation, child or
            // setting row is touched, and no error is raised.
            if (model.Identifier != Guid.Empty)
            {
                // All dependent rows are removed inside this one ModifyModel call; the setting row
                // itself is deleted only after the block returns, so it always goes last.
                ModifyModel(
                    () =>
                    {
                        //OSカスタム設定関連付け情報
                        var dao_os_custom_setting_relation = Session.GetDao<OsCustomSettingRelation>();
                        // Clears relation rows where this setting appears on either the setting
                        // side or the target side.
                        dao_os_custom_setting_relation.DeleteRelated(model.Identifier);
                        //リソース個別設定関連付け情報
                        var dao_resource_assignment_relation = Session.GetDao<ResourceAssignmentRelation>();
                        // Resource assignment links for this setting are cleared by identifier in
                        // a single call, like the line above.
                        dao_resource_assignment_relation.DeleteRelated(model.Identifier);

                        //OSカスタム定義パラメタ
                        OsCustomDefinition dao_os_custom_def_param = Session.GetDao<OsCustomDefinition>();
                        // Each child is listed through the setting model and deleted one at a time
                        // through its own DAO, so that DAO's Delete runs for every row.
                        foreach (Model.OsCustomDefinition child in dao_os_custom_def_param.Enumerate(model))
                        {
                            dao_os_custom_def_param.Delete(child);
                        }
                        //組織固有情報定義リソース参照
                        OrganizedDefinition dao_organized_definition = Session.GetDao<OrganizedDefinition>();
                        // The same list-then-delete pattern applies to organized definitions found
                        // through this setting.
                        foreach (Model.OrganizedDefinition child in dao_organized_definition.Enumerate(model))
                        {
                            dao_organized_definition.Delete(child);
                        }
                        //ネットワーク固有情報定義リソース参照
                        NetworkCustomDefinition dao_networkcustom_definition = Session.GetDao<NetworkCustomDefinition>();
                        // Network custom definitions are removed the same way, one at a time.
                        foreach (Model.NetworkCustomDefinition child in dao_networkcustom_definition.Enumerate(model))
                        {
                            dao_networkcustom_definition.Delete(child);
                        }
                        //FirstLogonCommand
                        FirstLogonCommand dao_firstlogoncommand = Session.GetDao<FirstLogonCommand>();
                        // First-logon commands listed for this setting are deleted singly.
                        foreach (Model.FirstLogonCommand child in dao_firstlogoncommand.Enumerate(model))
                        {
                            dao_firstlogoncommand.Delete(child);
                        }
                        //OSサービスプロファイル
                        OsServiceProfile dao_os_service_profile = Session.GetDao<OsServiceProfile>();
                        // OS service profiles are listed through the setting model and deleted one
                        // by one.
                        foreach (Model.OsServiceProfile child in dao_os_service_profile.Enumerate(model))
                        {
                            dao_os_service_profile.Delete(child);
                        }
                        //アカウント情報テーブル
                        AccountProfile dao_account_profile = Session.GetDao<AccountProfile>();
                        // Account profiles are cleared by identifier in one call instead of being
                        // listed and deleted singly.
                        dao_account_profile.DeleteRelated(model.Identifier);
                    });
                // Runs outside the ModifyModel block above, after every dependent row has been
                // removed.
                base.Delete(model);
            }
        }

        /// <summary>
        /// 指定モデルをターゲットに関連つけます
        /// </summary>
        public void Connect(Guid targetId, ZenvoNor.Model.OsCustomSetting model)
        {
            ModifyModel(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    //ここで登録に失敗した場合はロールバック させたいので、ModifyModel でラップする。
                    var dao = Session.GetDao<OsCustomSettingRelation>();
                    // The relation takes the setting identifier first and the target identifier
                    // second.
                    Model.OsCustomSettingRelation relation = new Model.OsCustomSettingRelation(model.Identifier, targetId);
                    dao.Create(relation);
                });
        }

        /// <summary>
        /// 指定モデルをターゲットから切り離す
        /// </summary>
        public void Disconnect(Guid targetId, ZenvoNor.Model.OsCustomSetting model)
        {
            ModifyModel(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    //ここで登録に失敗した場合はロールバック させたいので、ModifyModel でラップする。
                    var dao = Session.GetDao<OsCustomSettingRelation>();
                    // The pair is built exactly as in Connect, so the same targetId must be passed
                    // to remove a link made there.
                    Model.OsCustomSettingRelation relation = new Model.OsCustomSettingRelation(model.Identifier, targetId);
                    dao.Delete(relation);
                });
        }

		/// <summary>
		/// OSカスタム設定情報一覧を取得する
		/// 関連グループサブID
		/// </summary>
		public IEnumerable<ZenvoNor.Model.OsCustomSetting> Enumerate(Guid targetId)
		{
            return EnumerateModel<Model.OsCustomSetting>(
                () =>
                {
                    // targetId is a value type and goes straight to the adapter without a check,
                    // Guid.Empty included.
                    return ((Adapter.OsCustomSettingTableAdapters.TBL_OsCustomSettingTableAdapter)TableAdapter).Enumerate(targetId); 
                });
		}

        /// <summary>
        /// OSカスタム設定情報を取得する
        /// プロファイル名
        /// </summary>
        public ZenvoNor.Model.OsCustomSetting Find(string profileName)
        {
            return base.ReadModel<Model.OsCustomSetting>(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), profileName, "profileName");
                    // Returns whatever the adapter's Find yields for the name, through ReadModel;
                    // a null name throws before the query runs.
                    return ((Adapter.OsCustomSettingTableAdapters.TBL_OsCustomSettingTableAdapter)TableAdapter).Find(profileName);
                });
        }
        /// <summary>
        /// OSカスタム設定情報を取得する
        /// </summary>
        public ZenvoNor.Model.OsCustomSetting Find(Guid identifier)
        {
            return base.ReadModel<Model.OsCustomSetting>(
                () =>
                {
                    // Lookup by identifier with no argument check, unlike the lookup by name
                    // above.
                    return ((Adapter.OsCustomSettingTableAdapters.TBL_OsCustomSettingTableAdapter)TableAdapter).Find(identifier);
                });
        }

        /// <summary>
		/// OSカスタム設定情報一覧を取得する
		/// </summary>
		public IEnumerable<ZenvoNor.Model.OsCustomSetting> EnumerateNamedHostProfile()
		{
			return EnumerateModel<Model.OsCustomSetting>(
				() =>
				{
					return ((Adapter.OsCustomSettingTableAdapters.TBL_OsCustomSettingTableAdapter)TableAdapter).EnumerateNamedHostProfile();
				});
		}

        /// <summary>
        /// OSカスタム設定情報一覧を取得する。
        /// 共有名付きホストプロファイル情報
        /// </summary>
        public IEnumerable<ZenvoNor.Model.OsCustomSetting> EnumerateSharedNamedHostProfile()
        {
            return EnumerateModel<Model.OsCustomSetting>(
                    () =>
                    {
                        return ((Adapter.OsCustomSettingTableAdapters.TBL_OsCustomSettingTableAdapter)TableAdapter).EnumerateSharedNamedHostProfile();
                    });
        }

        /// <summary>
        /// OSカスタム設定情報一覧を取得する。
        /// グループサブID
        /// </summary>
        public IEnumerable<ZenvoNor.Model.OsCustomSetting> EnumerateByTenantId(string tenantId)
        {
            return EnumerateModel<Model.OsCustomSetting>(
                    () =>
                    {
                        Utility.ThrowNullException(Utility.GetMethodName(), tenantId, "tenantId");
                        // A null tenant identifier is rejected before the query; an empty string
                        // is passed through.
                        return ((Adapter.OsCustomSettingTableAdapters.TBL_OsCustomSettingTableAdapter)TableAdapter).EnumerateByTenantId(tenantId);
                    });
        }

        /// <summary>
        /// テナント配下のOSカスタム設定情報一覧を取得する
        /// サーバグループ情報のテナント名
        /// </summary>
        internal IEnumerable<ZenvoNor.Model.OsCustomSetting> EnumerateInTenant(ZenvoNor.Model.ServerGroup model)
        {
            // model is not checked here; it goes straight to the adapter, which selects by the
            // server group.
            return EnumerateModel<Model.OsCustomSetting>(
                    () => ((Adapter.OsCustomSettingTableAdapters.TBL_OsCustomSettingTableAdapter)TableAdapter).EnumerateInTenant(model));
        }

        internal IEnumerable<ZenvoNor.Model.OsCustomSetting> EnumerateInTenant(ZenvoNor.Model.ServerGroup model, ResourcePoolType type)
        {
            return EnumerateModel<Model.OsCustomSetting>(
                    () =>
                    {
                        // The same tenant query, further narrowed by resource pool type.
                        return ((Adapter.OsCustomSettingTableAdapters.TBL_OsCustomSettingTableAdapter)TableAdapter).EnumerateInTenant(model, type);
                    });
        }
        
    }
}
