/*
 * Manages disk controller records on top of the generic Element base, using the session's
 * TBL_DiskControllerTableAdapter. Enumerate overloads wrap adapter queries, keyed by disk array,
 * integrated-storage parts, machine or volume, in delegates run by the base EnumerateModel.
 * Connect and Disconnect add or remove DiskControllerRelation rows between controllers and an
 * integrated-storage part inside ModifyModel. Delete first clears every row that references the
 * controller, then removes the controller row through the base class.
 */
namespace ZenvoNor.ConfigurationManagement.Dao
{
    using System;
    using System.Data.SqlClient;
    using System.Collections.Generic;

    using Model = global::ZenvoNor.Model;

    using ConfigurationManagement.Adapter.DiskControllerTableAdapters;

    /// <summary>
    /// DiskControllerTableのデータ操作オブジェクトです。
    /// </summary>
    /// <remarks>
    /// データベースとモデルを1対1で操作する場合に使用して下さい。
    /// </remarks>
    public class DiskController : Element<Model.DiskController>
    {
        /// <summary>
        /// オブジェクトを初期化します。
        /// </summary>
        /// <param name="session">DBアクセススーパークラス。</param>
        internal DiskController(Transaction session)
            : base(session)
        {
            // The base stores the adapter under a general type, which is why the Enumerate lambdas
            // cast it back with "as".
            this.TableAdapter = session.GetAdapter<TBL_DiskControllerTableAdapter>();

            // 拡張情報をサポートします。
            this.ExtendedParameterFlag = true;
        }

        /// <summary>
        /// Deletes the specified model.
        /// </summary>
        /// <param name="model">
        /// モデルオブジェクト。
        /// </param>
        /// <exception cref="DataAccessException">
        /// SQLServer側のエラーが発生した場合。
        /// </exception>
        public override void Delete(Model.DiskController model)
        {
            // 例外メッセージで使用するメソッド名を取得します。
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // ディスクアレイが持つ外部ディスクコントローラとの接続情報テーブルを削除します。
            this.ModifyModel(new ModifyCommand(() =>
                {
                    // Removes relation rows whose controller id or target id equals this
                    // controller's id.
                    var relation = Session.GetDao<Dao.DiskControllerRelation>();
                    relation.DeleteRelated(model.Identifier);

                    // Removes disk volume relation rows tied to this controller id.
                    var dao = Session.GetDao<Dao.DiskVolumeRelation>();
                    dao.DeleteRelated(model.Identifier);

                    // Volumes that pointed at this controller have DiskControllerId set to
                    // Guid.Empty, so they are kept but no longer reference it.
                    Utility.UpdateReferenceId(
                        this.Session,
                        "TBL_DiskVolume",
                        "DiskControllerId",
                        model.Identifier,
                        Guid.Empty);
                }));

            // ディスクコントローラテーブルを削除します。
            base.Delete(model);
        }

        /// <summary>
        /// 情報を列挙します。
        /// </summary>
        /// <param name="model">列挙するディスクアレイモデル。</param>
        /// <returns>モデルオブジェクトを返します。</returns>
        /// <exception cref="DataAccessException">
        /// SQLServer側のエラーが発生した場合。
        /// ネットワーク到達不可等、原因はSQLException参照
        /// </exception>
        public IEnumerable<Model.DiskController> Enumerate(Model.DiskArray model)
        {
            var command = new EnumerateCommand<Model.DiskController>(() =>
            {
                // The null check sits inside the delegate, so it runs only when EnumerateModel
                // invokes the command.
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return (this.TableAdapter as TBL_DiskControllerTableAdapter).Enumerate(model);
            });

            return this.EnumerateModel(command);
        }

        /// <summary>
        /// 情報を列挙します。
        /// </summary>
        /// <param name="model">物理サーバモデル。</param>
        /// <returns>モデルオブジェクトを返します。</returns>
        /// <exception cref="DataAccessException">
        /// SQLServer側のエラーが発生した場合。
        /// ネットワーク到達不可等、原因はSQLException参照
        /// </exception>
        public IEnumerable<Model.DiskController> Enumerate(Model.Parts model)
        {
            var command = new EnumerateCommand<Model.DiskController>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // Only parts of type INTEGRATED_STORAGE carry controllers. Any other type throws
                // an invalid-model exception listing the id, the actual type and the expected
                // type.
                if (model.Type != ZenvoNor.PartsType.INTEGRATED_STORAGE)
                {
                    var message = Utility.NewInvalidException(
                        Utility.GetMethodName(),
                        Resource.IDM_INVALID_MODELTYPE,
                        model.Identifier,
                        model.Type,
                        ZenvoNor.PartsType.INTEGRATED_STORAGE);

                    throw message;
                }

                // Looks up controllers by the part's Identifier used as target id, the same id
                // Connect stores in the relation.
                return (this.TableAdapter as TBL_DiskControllerTableAdapter).EnumerateByTargetId(model.Identifier);
            });

            return this.EnumerateModel(command);
        }

        /// <summary>
        /// 物理サーバモデルオブジェクトに、ストレージデバイスを接続します。
        /// </summary>
        /// <param name="model">物理サーバモデルオブジェクト。</param>
        /// <param name="list">ディスクコントローラのモデルオブジェクト群。</param>
        public void Connect(Model.Parts model, IEnumerable<Model.DiskController> list)
        {
            // Validation and all inserts run inside one ModifyModel command.
            this.ModifyModel(new ModifyCommand(() =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                    if (model.Type != ZenvoNor.PartsType.INTEGRATED_STORAGE)
                    {
                        var message = Utility.NewInvalidException(
                            Utility.GetMethodName(),
                            Resource.IDM_INVALID_MODELTYPE,
                            model.Identifier,
                            model.Type,
                            ZenvoNor.PartsType.INTEGRATED_STORAGE);

                        throw message;
                    }

                    var dao = this.Session.GetDao<Dao.DiskControllerRelation>();

                    // Each controller gets one relation (controller id, part id). An empty list
                    // creates nothing.
                    foreach (var v in list)
                    {
                        var relation = new Model.DiskControllerRelation(v.Identifier, model.Identifier);
                        dao.Create(relation);
                    }
                }));
        }

        /// <summary>
        /// 物理サーバに接続されたディスクコントローラ情報を削除します。
        /// </summary>
        /// <param name="model">物理サーバモデル。</param>
        /// <param name="list">ディスクコントローラのモデルオブジェクト群。</param>
        public void Disconnect(Model.Parts model, IEnumerable<Model.DiskController> list)
        {
            this.ModifyModel(new ModifyCommand(() =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                    if (model.Type != ZenvoNor.PartsType.INTEGRATED_STORAGE)
                    {
                        var message = Utility.NewInvalidException(
                            Utility.GetMethodName(),
                            Resource.IDM_INVALID_MODELTYPE,
                            model.Identifier,
                            model.Type,
                            ZenvoNor.PartsType.INTEGRATED_STORAGE);

                        throw message;
                    }

                    var dao = this.Session.GetDao<Dao.DiskControllerRelation>();

                    foreach (var v in list)
                    {
                        // The relation is rebuilt from the same id pair Connect used, so Delete
                        // targets the row Connect created.
                        var relation = new Model.DiskControllerRelation(v.Identifier, model.Identifier);
                        dao.Delete(relation);
                    }
                }));
        }

        /// <summary>
        /// 情報を列挙します。
        /// </summary>
        /// <param name="model">物理サーバモデル。</param>
        /// <returns>モデルオブジェクトを返します。</returns>
        /// <exception cref="DataAccessException">
        /// SQLServer側のエラーが発生した場合。
        /// ネットワーク到達不可等、原因はSQLException参照
        /// </exception>
        public IEnumerable<Model.DiskController> Enumerate(Model.Machine model)
        {
            var command = new EnumerateCommand<Model.DiskController>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // Controllers are selected by the machine model as a whole; the adapter decides
                // which of its keys to use.
                return (this.TableAdapter as TBL_DiskControllerTableAdapter).EnumerateByMachineId(model);
            });

            return this.EnumerateModel(command);
        }

        public IEnumerable<Model.DiskController> Enumerate(Model.DiskVolume model)
        {
            var command = new EnumerateCommand<Model.DiskController>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // Same adapter method name as the disk-array overload, chosen here by the
                // DiskVolume argument type.
                return (this.TableAdapter as TBL_DiskControllerTableAdapter).Enumerate(model);
            });

            return this.EnumerateModel(command);
        }

        /// <summary>
        /// 情報を列挙します。
        /// </summary>
        /// <param name="model">物理サーバモデル。</param>
        /// <param name="type">物理サーバモデルの種類。物理サーバ毎に設定したパーツを除きたい場合に指定します。</param>
        /// <returns>モデルオブジェクトを返します。</returns>
        /// <exception cref="DataAccessException">
        /// SQLServer側のエラーが発生した場合。
        /// ネットワーク到達不可等、原因はSQLException参照
        /// </exception>
        public IEnumerable<Model.DiskController> Enumerate(Model.Machine model, ZenvoNor.PartsType type)
        {
            var command = new EnumerateCommand<Model.DiskController>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // The PartsType is passed through to the adapter to narrow which parts'
                // controllers are returned.
                return (this.TableAdapter as TBL_DiskControllerTableAdapter).EnumerateByMachineId(model, type);
            });

            return this.EnumerateModel(command);
        }

    }
}
