/*
 * Data access for placement restriction rows. Each public method wraps one call on the
 * TBL_PlacementRestrictionTableAdapter into a command and passes it to the inherited
 * EnumerateModel or ModifyModel. Reads are keyed by a server group, a server definition or a
 * restriction group, and a separate detail query returns PlacementRestrictionDetail rows for a
 * server group. Deletes take one of those keys or a pair of them. The constructor must set the
 * adapter before any other method runs, because every command casts TableAdapter back to that
 * concrete type.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using ZenvoNor.ConfigurationManagement.Adapter.PlacementRestrictionTableAdapters;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.Model;

/**
 * @file   PlacementRestriction.cs
 *
 * @brief  PlacementRestriction クラスを表すソースファイル
 */


namespace ZenvoNor.ConfigurationManagement.Dao {
    /**
     * @brief  配置制約の機能を提供します。
     */
    public class PlacementRestriction :
        Element<ZenvoNor.Model.PlacementRestriction> {

        /**
         *  @brief  Transaction を保持するインスタンスを初期化します。
         *
         *  @param  session  Transaction インスタンス
         */
        internal PlacementRestriction(Transaction session) :
            base(session)
        {
            // Every method below casts TableAdapter to TBL_PlacementRestrictionTableAdapter, so
            // this assignment fixes the type the whole class depends on. A different adapter here
            // would make each command throw InvalidCastException when its delegate runs.
            TableAdapter = session.GetAdapter<TBL_PlacementRestrictionTableAdapter>();
        }

        /**
         *  @brief  サーバグループに存在する配置制約をすべて取得します。
         *
         *  @param[in]  model  サーバグループ
         *
         *  @return  配置制約の列挙。
         */
        public IEnumerable<ZenvoNor.Model.PlacementRestriction> Enumerate(
            ZenvoNor.Model.ServerGroup model)
        {
            return EnumerateModel(new EnumerateCommand<ZenvoNor.Model.PlacementRestriction>(
                () =>
                {
                    // The null check sits inside the delegate, so a null server group is detected
                    // when EnumerateModel runs the command, not while the command object is being
                    // built.
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    return ((TBL_PlacementRestrictionTableAdapter)TableAdapter).Enumerate(model);
                }
            ));
        }

        /**
         *  @brief  サーバグループに存在する配置制約の詳細をすべて取得します。
         *
         *  @param[in]  model  サーバグループ
         *
         *  @return  配置制約の列挙。
         */
        public IEnumerable<ZenvoNor.Model.PlacementRestrictionDetail> EnumerateDetail(
            ZenvoNor.Model.ServerGroup model)
        {
            // This uses the same server group key as Enumerate(ServerGroup) but calls a separate
            // adapter query whose rows are typed as PlacementRestrictionDetail instead of
            // PlacementRestriction.
            return EnumerateModel(new EnumerateCommand<ZenvoNor.Model.PlacementRestrictionDetail>(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    return ((TBL_PlacementRestrictionTableAdapter)TableAdapter).EnumerateDetail(model);
                }
            ));
        }

        /**
         *  @brief  サーバ定義に存在する配置制約をすべて取得します。
         */
        public IEnumerable<ZenvoNor.Model.PlacementRestriction> Enumerate(
            ZenvoNor.Model.ServerDefinition model)
        {
            return EnumerateModel(new EnumerateCommand<ZenvoNor.Model.PlacementRestriction>(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    // Overload resolution on the argument type picks the adapter's
                    // ServerDefinition query. The three Enumerate overloads of this class differ
                    // only in their parameter type.
                    return ((TBL_PlacementRestrictionTableAdapter)TableAdapter).Enumerate(model);
                }
            ));
        }

        /**
         *  @brief  指定のサーバグループに存在する配置制約を削除します。
         *
         *  @param[in]  group  サーバグループ。
         *
         *  @param[in]  def  サーバ定義。
         */
        public void Delete(ZenvoNor.Model.ServerGroup group, ZenvoNor.Model.ServerDefinition def)
        {
            ModifyModel(new ModifyCommand(
                () =>
                {
                    // Both arguments are checked inside the command before the adapter call, group
                    // first and then def, so the delete is reached only after both checks have
                    // run.
                    Utility.ThrowNullException(Utility.GetMethodName(), group, "group");
                    Utility.ThrowNullException(Utility.GetMethodName(), def, "def");
                    ((TBL_PlacementRestrictionTableAdapter)TableAdapter).Delete(group, def);
                }
            ));
        }

        /**
        *  @brief  指定のサーバ値定義に存在する配置制約を削除します。
        *
        *  @param[in]  model  サーバ値定義。
        */
        public void Delete(ZenvoNor.Model.ServerDefinition model)
        {
            ModifyModel(new ModifyCommand(
                () =>
                {
                    // The adapter's Delete overload is chosen by the argument types. Here it is a
                    // single ServerDefinition, unlike the two-argument Delete, which also passes a
                    // server group.
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    ((TBL_PlacementRestrictionTableAdapter)TableAdapter).Delete(model);
                }
            ));
        }


        /**
         *  @brief  指定のサーバグループ存在する配置制約を削除します。
         *
         *  @param[in]  model  サーバグループ。
         */
        public void Delete(ZenvoNor.Model.ServerGroup model)
        {
            ModifyModel(new ModifyCommand(
                () =>
                {
                    // This single-key delete by server group follows the same pattern: the check
                    // runs first, then the adapter's ServerGroup overload.
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    ((TBL_PlacementRestrictionTableAdapter)TableAdapter).Delete(model);
                }
            ));
        }

        /**
         * @brief  制約グループを指定し、配置制約情報を取得します。
         * 
         * @param[in] rg 制約グループ
         * 
         * @return 配置制約情報を返却します。
         */
        public IEnumerable<ZenvoNor.Model.PlacementRestriction> Enumerate(ZenvoNor.Model.RestrictionGroup rg)
        {
            return EnumerateModel(new EnumerateCommand<ZenvoNor.Model.PlacementRestriction>
                (() =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), rg, "RestrictionGroup");
                    // The restriction group lookup reuses the Enumerate name. The check labels its
                    // argument with the type name rather than the parameter name rg.
                    return ((TBL_PlacementRestrictionTableAdapter)TableAdapter).Enumerate(rg);
                }));
        }

        /**
         * @brief サーバグループと制約グループを指定し、配置制約情報を削除します。
         * 
         * @param[in] sg サーバグループ
         * 
         * @param[in] rg 制約グループ
         */
        public void Delete(ZenvoNor.Model.ServerGroup sg, ZenvoNor.Model.RestrictionGroup rg)
        {
            ModifyModel(new ModifyCommand
                (() =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), sg, "ServerGroup");
                    // Both keys are checked in order, server group then restriction group, before
                    // the adapter's two-argument Delete is called.
                    Utility.ThrowNullException(Utility.GetMethodName(), rg, "RestrictionGroup");
                    ((TBL_PlacementRestrictionTableAdapter)TableAdapter).Delete(sg, rg);
                }));
        }

        /**
         * @brief 制約グループを指定し、配置制約情報を削除します。
         * 
         * @param[in] rg 制約グループ
         */
        public void Delete(ZenvoNor.Model.RestrictionGroup rg)
        {
            ModifyModel(new ModifyCommand
            (() =>
            {
                // This delete removes rows by restriction group alone, with no server group
                // involved.
                Utility.ThrowNullException(Utility.GetMethodName(), rg, "RestrictionGroup");
                ((TBL_PlacementRestrictionTableAdapter)TableAdapter).Delete(rg);
            }));
        }
    }

} // namespace ZenvoNor.ConfigurationManagement.Dao
