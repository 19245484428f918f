/*
 * Data access for device port rows, built on Element<Model.DevicePort> with a
 * TBL_DevicePortTableAdapter taken from the Transaction session. Create and Update fill in a
 * default hardware status before handing off to the base class. Delete clears each relation kind
 * that can name the port, through the matching relation DAOs, before the base class deletes the
 * row itself. The Enumerate overloads cast the shared TableAdapter back to the port adapter and
 * run the lookup for one owning model type inside EnumerateModel. The Connect and Disconnect
 * methods add or remove DeviceVlanRelation and LinkAggregationRelation rows one port at a time
 * inside ModifyModel, using DAOs fetched from the same session.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter.DevicePortTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// デバイスポートのアクセスを担当します。
    /// </summary>
    public class DevicePort : Element<Model.DevicePort>
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="session"></param>
        internal DevicePort(Transaction session) : base(session)
        {
            // The adapter is kept in the inherited TableAdapter property rather than as the port
            // adapter type, which is why every Enumerate below casts it back to
            // TBL_DevicePortTableAdapter before calling the port-specific queries.
            TableAdapter = session.GetAdapter<TBL_DevicePortTableAdapter>();
        }

        #region CRUD

        /// <summary>
        /// デバイスポートを登録します。
        /// </summary>
        /// <param name="model">DevicePortモデル</param>
        /// <exception cref="ADP_NullPointerException">modelがNullです。</exception>
        /// <exception cref="ADP_DBAccessException">登録に失敗しました。</exception>
        /// <exception cref="ADP_ExclusiveException">既に登録されています。</exception>
        public override void Create(Model.DevicePort model)
        {
            // The null check runs before the status default below, so a null model is rejected
            // here rather than failing when HardwareStatus is read.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // Only Unknown is replaced; any other status the caller set is passed through
            // unchanged, so the model handed to base.Create never carries Unknown.
            if (model.HardwareStatus == HardwareStatus.Unknown)
            {
                // ハードウェアの導入状態が指定されていない場合はTrue（導入済み）として扱います。
                model.HardwareStatus = HardwareStatus.True;
            }

            // The insert is left to the base class, which receives the model with its status
            // already settled.
            base.Create(model);
        }

        /// <summary>
        /// デバイスポートを更新します。
        /// </summary>
        /// <param name="model">DevicePortモデル</param>
        /// <exception cref="ADP_NullPointerException">modelがNullです。</exception>
        /// <exception cref="ADP_DBAccessException">更新に失敗しました。</exception>
        /// <exception cref="ADP_NoDataFoundException">更新に失敗しました。</exception>
        public override void Update(Model.DevicePort model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // Update applies the same Unknown-to-True rule as Create, so neither path passes
            // Unknown on to the base class.
            if (model.HardwareStatus == HardwareStatus.Unknown)
            {
                // ハードウェアの導入状態が指定されていない場合はTrue（導入済み）として扱います。
                model.HardwareStatus = HardwareStatus.True;
            }

            base.Update(model);
        }

        /// <summary>
        /// デバイスポートを削除します。
        /// </summary>
        /// <param name="model">DevicePortモデル</param>
        /// <exception cref="ADP_NullPointerException">modelがNullです。</exception>
        /// <exception cref="ADP_NoDataFoundException">削除に失敗しました。</exception>
        /// <exception cref="ADP_DBAccessException">削除に失敗しました。</exception>
        /// <exception cref="ADP_ReferentialException">関連があるため、削除できません。</exception>
        public override void Delete(Model.DevicePort model)
        {
            // Checked before ModifyModel, so a null model is rejected before any relation DAO is
            // fetched.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // All six relation kinds are cleared inside one ModifyModel call, each looked up by
            // the port's Identifier. This keeps the port row from being deleted while relation
            // rows of these kinds still name it, the case behind the ADP_ReferentialException
            // documented above.
            ModifyModel(() =>
            {
                // 紐付VLAN
                var vlanRelationDao = Session.GetDao<DeviceVlanRelation>();
                vlanRelationDao.DeleteRelated(model.Identifier);
                // ケーブル
                var portRelationDao = Session.GetDao<PortRelation>();
                portRelationDao.DeleteRelated(model.Identifier);
                // 経路
                var routingRelationDao = Session.GetDao<RoutingRelation>();
                routingRelationDao.DeleteRelated(model.Identifier);
                // ポートACL
                var aclRelationDao = Session.GetDao<AclRelation>();
                aclRelationDao.DeleteRelated(model.Identifier);
                // リンクアグリゲーション
                var linkAggregationRelationDao = Session.GetDao<LinkAggregationRelation>();
                linkAggregationRelationDao.DeleteRelated(model.Identifier);
                // 親子関係
                var customObjectRelationDao = Session.GetDao<CustomObjectRelation>();
                customObjectRelationDao.DeleteRelated(model.Identifier);
            });

            // Called only after ModifyModel has returned from clearing the relations, as a
            // separate step.
            base.Delete(model);
        }

        #endregion

        #region Enumeration

        /// <summary>
        /// 指定したネットワークデバイスに紐付くデバイスポートの一覧を取得します。
        /// </summary>
        /// <param name="model">NetworkDeviceモデル</param>
        /// <returns>DevicePortメモリーテーブル</returns>
        /// <exception cref="ADP_NullPointerException">modelがNullです。</exception>
        /// <exception cref="ADP_NoDataFoundException">一致するデータがありません。</exception>
        /// <exception cref="ADP_DBAccessException">DB接続エラーが発生しました。</exception>
        public IEnumerable<Model.DevicePort> Enumerate(Model.NetworkDevice model)
        {
            // Each Enumerate overload has this shape. The null check sits inside the lambda, so it
            // runs within EnumerateModel together with the query. The adapter overload is chosen
            // by the argument's static type, here NetworkDevice.
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_DevicePortTableAdapter)TableAdapter).Enumerate(model);
            });
        }
        /// <summary>
        /// 指定した論理デバイス情報に紐付くデバイスポートの一覧を取得します。
        /// </summary>
        /// <param name="model">LogicalDeviceInfoモデル</param>
        /// <returns>DevicePortメモリーテーブル</returns>
        /// <exception cref="ADP_NullPointerException">modelがNullです。</exception>
        public IEnumerable<Model.DevicePort> Enumerate(Model.LogicalDeviceInfo model)
        {
            // Same pattern for a LogicalDeviceInfo owner; the adapter's LogicalDeviceInfo overload
            // selects the rows.
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_DevicePortTableAdapter)TableAdapter).Enumerate(model);
            });
        }
        /// <summary>
        /// 指定したVLANに紐付くデバイスポートの一覧を取得します。
        /// </summary>
        /// <param name="model">DeviceVlanモデル</param>
        /// <returns>DevicePortメモリーテーブル</returns>
        /// <exception cref="ADP_NullPointerException">modelがNullです。</exception>
        /// <exception cref="ADP_NoDataFoundException">一致するデータがありません。</exception>
        /// <exception cref="ADP_DBAccessException">DB接続エラーが発生しました。</exception>
        public IEnumerable<Model.DevicePort> Enumerate(Model.DeviceVlan model)
        {
            // Returns the ports linked to the given VLAN through the adapter's DeviceVlan
            // overload.
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_DevicePortTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        #endregion

        #region VLAN

        /// <summary>
        /// VLANとデバイスポートを結び付けます。
        /// </summary>
        /// <param name="model">DeviceVlanモデル</param>
        /// <param name="list">結び付けるDevicePortモデルの列挙子</param>
        /// <exception cref="ADP_NullPointerException">modelもしくはlistがNullです。</exception>
        /// <exception cref="ADP_DBAccessException">リレーションの登録に失敗しました。</exception>
        [Obsolete]
        public void Connect(Model.DeviceVlan model, IEnumerable<Model.DevicePort> list)
        {
            // One DeviceVlanRelation row is created per port in list, all inside one ModifyModel
            // call, so an empty list creates nothing. Unlike the overload below, the relation is
            // built without a BindStatus.
            ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                var deviceVlanRelationDao = Session.GetDao<DeviceVlanRelation>();

                foreach (var item in list)
                {
                    // The VLAN identifier goes first and the port identifier second. Disconnect
                    // builds the same pair to find the row it deletes.
                    var relation = new Model.DeviceVlanRelation(model.Identifier, item.Identifier);
                    deviceVlanRelationDao.Create(relation);
                }
            });
        }
        /// <summary>
        /// VLANとデバイスポートを結び付けます。
        /// </summary>
        /// <param name="model">DeviceVlanモデル</param>
        /// <param name="devicePortModel">結び付けるDevicePortモデル</param>
        /// <param name="status">VLANの束縛状態</param>
        /// <exception cref="ADP_NullPointerException">modelもしくはdevicePortModelがNullです。</exception>
        /// <exception cref="ADP_DBAccessException">リレーションの登録に失敗しました。</exception>
        public void Connect(Model.DeviceVlan model, Model.DevicePort devicePortModel, BindStatus status)
        {
            ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), devicePortModel, "devicePortModel");

                var deviceVlanRelationDao = Session.GetDao<DeviceVlanRelation>();
                // The given BindStatus is stored on the relation. This overload links a single
                // port per call instead of a list.
                var relation = new Model.DeviceVlanRelation(model.Identifier,devicePortModel.Identifier,status);
                    deviceVlanRelationDao.Create(relation);
            });
        }
        /// <summary>
        /// VLANとデバイスポートを切り離します。
        /// </summary>
        /// <param name="model">DeviceVlanモデル</param>
        /// <param name="list">切り離すDevicePortモデルの列挙子</param>
        /// <exception cref="ADP_NullPointerException">modelもしくはlistがNullです。</exception>
        /// <exception cref="ADP_DBAccessException">リレーションの削除に失敗しました。</exception>
        public void Disconnect(Model.DeviceVlan model, IEnumerable<Model.DevicePort> list)
        {
            ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                var deviceVlanRelationDao = Session.GetDao<DeviceVlanRelation>();

                foreach (var item in list)
                {
                    // The relation is rebuilt from the two identifiers only, without a BindStatus,
                    // so each delete is keyed by the VLAN and port pair. For example, a list of
                    // three ports issues three Delete calls.
                    var relation = new Model.DeviceVlanRelation(model.Identifier, item.Identifier);
                    deviceVlanRelationDao.Delete(relation);
                }
            });
        }
        #endregion

        #region Parts
        /// <summary>
        /// 引数で渡されたパーツモデルに紐づくポートを取得する
        /// </summary>
        /// <param name="model">PartsInfo</param>
        /// <returns>DevicePortの一覧</returns>
        public IEnumerable<Model.DevicePort> Enumerate( Model.Parts model )
        {
            return EnumerateModel( () =>
            {
                Utility.ThrowNullException( Utility.GetMethodName( ), model, "model" );

                PartsType type = model.Type;
                // Ports are only looked up for NetworkPortCard parts; any other PartsType is
                // rejected before the table is queried.
                if ( type != PartsType.NetworkPortCard )
                {
                    // The message is filled with the part's identifier, its actual type and the
                    // expected NetworkPortCard type, in that order.
                    throw Utility.NewInvalidException( Utility.GetMethodName( ), Resource.IDM_INVALID_MODELTYPE, model.Identifier, model.Type, PartsType.NetworkPortCard );
                }

                // Ports are matched by a target id equal to the part's Identifier, instead of
                // through a typed adapter overload as in the other Enumerate methods.
                return ((TBL_DevicePortTableAdapter)TableAdapter).EnumerateByTargetId( model.Identifier );
            } );
        }
        #endregion

        #region LinkAggregation

        /// <summary>
        /// LinkAggregationに属するポートを取得する
        /// </summary>
        /// <param name="model">LinkAggregationモデル</param>
        /// <returns>DevicePortメモリーテーブル</returns>
        /// <exception cref="ADP_NullPointerException">modelがNullです。</exception>
        /// <exception cref="ADP_NoDataFoundException">一致するデータがありません。</exception>
        /// <exception cref="ADP_DBAccessException">DB接続エラーが発生しました。</exception>
        public IEnumerable<Model.DevicePort> Enumerate( Model.LinkAggregation model )
        {
            return EnumerateModel( () =>
            {
                Utility.ThrowNullException( Utility.GetMethodName( ), model, "model" );

                // Returns the member ports of the aggregation through the adapter's
                // LinkAggregation overload.
                return ((TBL_DevicePortTableAdapter)TableAdapter).Enumerate( model );
            } );
        }

        /// <summary>
        /// デバイスポートと結びつきを
        /// 定義します。
        /// </summary>
        /// <param name="model">LinkAggregationモデル</param>
        /// <param name="list">結びつけるDevicePortの配列</param>
        /// <exception cref="ADP_NullPointerException">modelもしくはlistがNullです。</exception>
        /// <exception cref="ADP_DBAccessException">リレーション作成時にエラーが発生しました。</exception>
        /// <exception cref="ADP_ExclusiveException">指定した組み合わせのデータが既に登録されています。</exception>
        /// <exception cref="ADP_InvalidLengthException">設定対象の値の長さが不正です。</exception>
        /// <exception cref="ADP_MandatoryException">必須となっている項目に対して設定対象の値が渡されませんでした。</exception>
        /// <exception cref="ADP_ReferentialException">外部キー制約に違反しています。</exception>
        /// <exception cref="ADP_TooLargeException">設定対象の値のが大きすぎます。</exception>
        /// <exception cref="ADP_WrongExclusivePatternException">排他制御モデルが不正です。</exception>
        public void Connect( Model.LinkAggregation model, IEnumerable<Model.DevicePort> list )
        {
            ModifyModel( () =>
            {
                Utility.ThrowNullException( Utility.GetMethodName( ), model, "model" );
                Utility.ThrowNullException( Utility.GetMethodName( ), list, "list" );

                // One relation DAO is fetched per call and reused for every port in the loop.
                var dao = Session.GetDao<LinkAggregationRelation>( );

                foreach ( var port in list )
                {
                    // LinkAggregationはPortに対して1:多関係にのみサポート
                    // そのため、リレーションのToはPortになる
                    var relation = new Model.LinkAggregationRelation( model.Identifier, port.Identifier );

                    // Each pair is created separately. If a duplicate pair partway through raises
                    // ADP_ExclusiveException, the pairs before it in list have already been passed
                    // to Create.
                    dao.Create( relation );
                }
            } );
        }

        /// <summary>
        /// 定義されているリンクアグリゲーションと含まれているポートの組み合わせを
        /// 削除します。
        /// </summary>
        /// <param name="model">LinkAggregationモデル</param>
        /// <param name="list">結び付きを削除するDevicePortの配列</param>
        /// <exception cref="ADP_NullPointerException">modelもしくはlistがNullです。</exception>
        /// <exception cref="ADP_ReferentialException">関連があるため削除することができませんでした。</exception>
        /// <exception cref="ADP_DBAccessException">リレーションの削除でエラーが発生しました。</exception>
        public void Disconnect( Model.LinkAggregation model, IEnumerable<Model.DevicePort> list )
        {
            // Mirrors Connect: the same aggregation and port identifier pair is rebuilt for each
            // port and handed to Delete instead of Create.
            ModifyModel( () =>
            {
                Utility.ThrowNullException( Utility.GetMethodName( ), model, "model" );
                Utility.ThrowNullException( Utility.GetMethodName( ), list, "list" );

                var dao = Session.GetDao<LinkAggregationRelation>( );

                foreach ( var port in list )
                {
                    // LinkAggregationはPortに対して1:多関係にのみサポート
                    // そのため、リレーションのToはPortになる
                    var relation = new Model.LinkAggregationRelation( model.Identifier, port.Identifier );

                    dao.Delete( relation );
                }
            } );
        }
        #endregion

        #region DiskArray
        /// <summary>
        /// ディスクアレイポートを取得する
        /// </summary>
        /// <param name="model">DiskArray</param>
        public IEnumerable<Model.DevicePort> Enumerate(Model.DiskArray model)
        {
            // Disk array ports come from the adapter's DiskArray overload. The null check still
            // runs inside the lambda, as in the other Enumerate methods.
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_DevicePortTableAdapter)TableAdapter).Enumerate(model);
            });
        }
        #endregion
    }
}
