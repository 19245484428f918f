/*
 * Data access for device routing rows, built on Element<Model.DeviceRouting> with a
 * TBL_DeviceRoutingTableAdapter from the Transaction session. Delete first clears the
 * RoutingRelation rows tied to the routing, then removes the row through the base class. The
 * Enumerate overloads return the routings for a VLAN, a port or a network device through the
 * matching adapter overload. Each public Connect and Disconnect forwards to one of two generic
 * private helpers. These turn a list of routings into RoutingRelation rows keyed by the target
 * model's ElementId, so ports, VLANs and network devices share one linking path.
 */
using ZenvoNor.Model;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter.DeviceRoutingTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// デバイス経路のアクセスを担当します。
    /// </summary>
    public class DeviceRouting : Element<Model.DeviceRouting>
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="session"></param>
        internal DeviceRouting(Transaction session)
            : base(session)
        {
            // Kept in the inherited TableAdapter property; the Enumerate overloads cast it back to
            // reach the routing queries.
            TableAdapter = session.GetAdapter<TBL_DeviceRoutingTableAdapter>();
        }

        #region CRUD

        /// <summary>
        /// DeviceRoutingモデルを削除します。
        /// 紐付のRoutingRelationを削除してから削除します。
        /// </summary>
        /// <param name="model">DeviceRoutingモデル</param>
        /// <exception cref="ADP_NullPointerException">modelがNullです。</exception>
        /// <exception cref="ADP_DBAccessException">削除に失敗しました。</exception>
        /// <exception cref="ADP_NoDataFoundException">削除に失敗しました。</exception>
        /// <exception cref="ADP_ReferentialException">関連情報が存在します。</exception>
        public override void Delete(Model.DeviceRouting model)
        {
            // Null is rejected before ModifyModel, so no relation DAO is touched for a null model.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // 関連するデータを削除する。
            ModifyModel(() =>
            {
                // Relations are looked up by the routing's Identifier, the same value
                // ConnectRouting places first in each RoutingRelation.
                var routingRelationDao = Session.GetDao<RoutingRelation>();
                routingRelationDao.DeleteRelated(model.Identifier);
            });

            // Runs after the relation rows for this routing have been passed to DeleteRelated, so
            // the row is not deleted while those relations are still pending.
            base.Delete(model);
        }

        #endregion

        #region Enumeration

        /// <summary>
        /// VLANに紐付いている経路を列挙します。
        /// </summary>
        /// <param name="model">DeviceVlan モデル</param>
        /// <returns>VLANが持つデバイス経路の列挙子</returns>
        /// <exception cref="ADP_NullPointerException">modelがNullです。</exception>
        /// <exception cref="ADP_NoDataFoundException">一致するデータがありません。</exception>
        /// <exception cref="ADP_DBAccessException">DB接続エラーが発生しました。</exception>
        public IEnumerable<Model.DeviceRouting> Enumerate(Model.DeviceVlan model)
        {
            // The null check sits inside the lambda, so it runs within EnumerateModel together
            // with the query.
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_DeviceRoutingTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// デバイスポートに紐付いている経路を列挙します。
        /// </summary>
        /// <param name="model">DevicePort モデル</param>
        /// <returns>デバイス経路の列挙子</returns>
        /// <exception cref="ADP_NullPointerException">modelがNullです。</exception>
        /// <exception cref="ADP_NoDataFoundException">一致するデータがありません。</exception>
        /// <exception cref="ADP_DBAccessException">DB接続エラーが発生しました。</exception>
        public IEnumerable<Model.DeviceRouting> Enumerate(Model.DevicePort model)
        {
            // Routings tied to one port, selected by the adapter's DevicePort overload.
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_DeviceRoutingTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// デバイスポート経路情報を結合します。
        /// </summary>
        /// <param name="model"> DevicePortモデル </param>
        /// <param name="list">結び付けるデバイス経路の列挙子</param>
        /// <exception cref="ADP_NullPointerException">modelもしくはlistがNullです。</exception>
        /// <exception cref="ADP_DBAccessException">リレーションの登録に失敗しました。</exception>
        public void Connect(Model.DevicePort model, IEnumerable<Model.DeviceRouting> list)
        {
            // The port, VLAN and network device overloads all forward to the same generic helper
            // and differ only in the model type passed.
            ConnectRouting(model, list);
        }

        /// <summary>
        /// 結合したデバイスポート経路情報を切り離します。
        /// </summary>
        /// <param name="model">DevicePortモデル</param>
        /// <param name="list">切り離すデバイス経路の列挙子</param>
        /// <exception cref="ADP_NullPointerException">modelもしくはlistがNullです。</exception>
        /// <exception cref="ADP_DBAccessException">リレーションの削除に失敗しました。</exception>
        public void Disconnect(Model.DevicePort model, IEnumerable<Model.DeviceRouting> list)
        {
            DisconnectRouting(model, list);
        }

        /// <summary>
        /// デバイスポート経路情報を結合します。
        /// </summary>
        /// <param name="model">DeviceVlanモデル</param>
        /// <param name="list">結び付けるデバイス経路の列挙子</param>
        /// <exception cref="ADP_NullPointerException">modelもしくはlistがNullです。</exception>
        /// <exception cref="ADP_DBAccessException">リレーションの登録に失敗しました。</exception>
        public void Connect(Model.DeviceVlan model, IEnumerable<Model.DeviceRouting> list)
        {
            ConnectRouting(model, list);
        }

        /// <summary>
        /// 結合したデバイスポート経路情報を切り離します。
        /// </summary>
        /// <param name="model">DeviceVlanモデル</param>
        /// <param name="list">切り離すデバイス経路の列挙子</param>
        /// <exception cref="ADP_NullPointerException">modelもしくはlistがNullです。</exception>
        public void Disconnect(Model.DeviceVlan model, IEnumerable<Model.DeviceRouting> list)
        {
            // Same removal path as the port overload, applied to a VLAN's ElementId.
            DisconnectRouting(model, list);
        }

        /// <summary>
        /// NetworkDeviceに紐づくDeviceRoutingを取得する
        /// </summary>
        /// <param name="model">NetworkDeviceモデル</param>
        /// <returns>DeviceRoutingメモリーテーブル</returns>
        /// <exception cref="ADP_NullPointerException">modelがNullです。</exception>
        /// <exception cref="ADP_NoDataFoundException">一致するデータがありません。</exception>
        /// <exception cref="ADP_DBAccessException">DB接続エラーが発生しました。</exception>
        public IEnumerable<Model.DeviceRouting> Enumerate(Model.NetworkDevice model)
        {
            // Routings tied to a network device, through the adapter's NetworkDevice overload.
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_DeviceRoutingTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// NetworkDeviceと結びつきを
        /// 定義します。
        /// </summary>
        /// <param name="model">NetworkDeviceモデル</param>
        /// <param name="list">結びつけるDeviceRoutingの配列</param>
        /// <exception cref="ADP_NullPointerException">modelもしくはlistがNullです。</exception>
        public void Connect(Model.NetworkDevice model, IEnumerable<Model.DeviceRouting> list)
        {
            ConnectRouting(model, list);
        }

        /// <summary>
        /// NetworkDeviceに定義されているDeviceRoutingを
        /// 削除します。
        /// </summary>
        /// <param name="model">NetworkDeviceモデル</param>
        /// <param name="list">結び付きを削除するDeviceRoutingの配列</param>
        /// <exception cref="ADP_NullPointerException">modelもしくはlistがNullです。</exception>
        public void Disconnect(Model.NetworkDevice model, IEnumerable<Model.DeviceRouting> list)
        {
            DisconnectRouting(model, list);
        }

        #endregion

        #region Private

        /// <summary>
        /// デバイスポート・VLAN・NetworkDeviceの経路を結合します。
        /// </summary>
        /// <typeparam name="T">モデルの型</typeparam>
        /// <param name="model">DevicePort/DeviceVlan/NetworkDeviceモデル</param>
        /// <param name="list">結合するデバイス経路の列挙子</param>
        private void ConnectRouting<T>(T model, IEnumerable<Model.DeviceRouting> list)
            where T : Model.ModelBase
        {
            // Creates one RoutingRelation per routing in list inside a single ModifyModel call, so
            // an empty list creates nothing.
            ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                var relationDao = Session.GetDao<RoutingRelation>();

                // ElementId, not Identifier, is what links a routing to the model. It is reached
                // through ModelBase, which is why T is constrained to it, and this lets one body
                // serve DevicePort, DeviceVlan and NetworkDevice.
                var elementId = model.ElementId;

                foreach (var item in list)
                {
                    // The routing identifier goes first and the element id second;
                    // DisconnectRouting builds the pair in this same order to match the row it
                    // deletes.
                    var relation = new Model.RoutingRelation(item.Identifier, elementId);
                    relationDao.Create(relation);
                }
            });
        }

        /// <summary>
        /// デバイスポート・VLAN・NetworkDeviceの経路を切り離します。
        /// </summary>
        /// <typeparam name="T">モデルの型</typeparam>
        /// <param name="model">DevicePort/DeviceVlan/NetworkDeviceモデル</param>
        /// <param name="list">切り離すデバイス経路の列挙子</param>
        private void DisconnectRouting<T>(T model, IEnumerable<Model.DeviceRouting> list)
            where T : Model.ModelBase
        {
            // Mirror of ConnectRouting. Each routing in list yields one Delete with the same pair,
            // so disconnecting two routings from a VLAN issues two Delete calls against that
            // VLAN's ElementId.
            ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                var relationDao = Session.GetDao<RoutingRelation>();

                var elementId = model.ElementId;

                foreach (var item in list)
                {
                    var relation = new Model.RoutingRelation(item.Identifier, elementId);
                    relationDao.Delete(relation);
                }
            });
        }
        #endregion

    }
}
