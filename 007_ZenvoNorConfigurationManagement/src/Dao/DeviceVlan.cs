/*
 * Stores and queries device VLAN elements, and keeps up the relation rows that tie each VLAN to
 * network devices, logical resources, VLAN groups, device ports, overlay VLAN settings and
 * management servers. Apart from the final base.Delete call, every public method runs its work
 * inside a delegate passed to a base-class wrapper: ModifyModel for writes, EnumerateModel or
 * ReadModel for queries, and GetType for the boolean check. Queries go through the table adapter
 * taken in the constructor. Link writes go through other DAOs fetched from the same Session with
 * GetDao. List-taking Connect overloads create one relation per listed VLAN and Disconnect
 * overloads delete one per listed VLAN, while Delete clears a VLAN's relations and access links
 * before the VLAN itself is removed.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter.DeviceVlanTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// デバイスVLANを管理します。
    /// </summary>
    public class DeviceVlan : Element<ZenvoNor.Model.DeviceVlan>
    {
        /// <summary>
        /// Internal, so only code in this assembly can build the DAO; the Transaction goes to the
        /// base class and also supplies the adapter below.
        /// </summary>
        internal DeviceVlan(Transaction session)
            : base(session)
        {
            // Stored as the base TableAdapter; every query below casts it back to
            // TBL_DeviceVlanTableAdapter to reach VLAN-specific lookups such as
            // EnumerateByTargetId.
            this.TableAdapter = session.GetAdapter<TBL_DeviceVlanTableAdapter>();
        }

        /// <summary>
        /// データベースからデバイスVLANを削除します。
        /// </summary>
        /// <param name="model">デバイスVLANモデル。</param>
        /// <remarks>
        /// 関連オブジェクトは全て削除されます。
        /// 他のオブジェクトと関連付けられているデバイスVLANは削除できません。
        /// </remarks>
        public override void Delete(ZenvoNor.Model.DeviceVlan model)
        {
            // Checked here, outside the delegate, so a null model is caught before any related
            // rows are touched.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // Related rows are removed first, inside one ModifyModel delegate, and only then does
            // base.Delete remove the VLAN record. The remarks say a VLAN still tied to other
            // objects cannot be deleted, so this order clears those ties beforehand.
            this.ModifyModel(() =>
            {
                ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation deviceVlanRelationDao = Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation>();
                // Only the VLAN's Identifier is passed; DeviceVlanRelation removes rows where that
                // id is the VLAN side and also rows where it is the target side.
                deviceVlanRelationDao.DeleteRelated(model.Identifier);
                // Routing relations are cleared the same way, keyed by the VLAN's Identifier
                // alone.
                ZenvoNor.ConfigurationManagement.Dao.RoutingRelation routingRelationDao = Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.RoutingRelation>();
                routingRelationDao.DeleteRelated(model.Identifier);
                // ACL relations follow, again keyed only by the VLAN's Identifier.
                ZenvoNor.ConfigurationManagement.Dao.AclRelation aclRelationDao = Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.AclRelation>();
                aclRelationDao.DeleteRelated(model.Identifier);
                ZenvoNor.ConfigurationManagement.Dao.AccessLink accessLinkDao = Session.GetDao<ConfigurationManagement.Dao.AccessLink>();

                // Access links are not removed by id; they are enumerated for this VLAN model and
                // deleted one at a time through the AccessLink DAO.
                foreach (var accessVlan in accessLinkDao.Enumerate(model))
                {
                    accessLinkDao.Delete(accessVlan);
                }
            });
            // Runs after the delegate, outside ModifyModel, and removes the device VLAN record
            // itself through the base Element implementation.
            base.Delete(model);
        }
        /// <summary>
        /// ネットワーク機器に関連した、デバイスVLANを返します。
        /// </summary>
        /// <param name="model">ネットワーク機器のモデルです。</param>
        /// <returns>ネットワーク機器に関連したデバイスVLAN情報</returns>
        public IEnumerable<ZenvoNor.Model.DeviceVlan> Enumerate(ZenvoNor.Model.NetworkDevice model)
        {
            // The null check sits inside the delegate, so it runs only when EnumerateModel invokes
            // it, not at the moment this method is called.
            return this.EnumerateModel<ZenvoNor.Model.DeviceVlan>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // Matches rows by the device's Identifier as a target id. The logical resource,
                // VLAN group, port and overlay overloads run this same query with their own
                // Identifier, so the model's type plays no part in the lookup.
                return ((TBL_DeviceVlanTableAdapter)this.TableAdapter).EnumerateByTargetId(model.Identifier);
            });
        }

        /// <summary>
        /// ネットワーク機器にデバイスVLANを紐づけます。 
        /// </summary>
        /// <param name="model">ネットワーク機器のモデルです。</param>
        /// <param name="list">紐づけをおこなうデバイスVLAN情報のリストです。</param>
        /// <returns>なし</returns>
        /// <remarks>紐づけを行うデバイスVLAN情報は、トランク回線として紐づけを行います。アクセス回線として紐づけを行う場合には、アクセス回線情報のConnectメソッドを実行してください。</remarks>
        public void Connect(ZenvoNor.Model.NetworkDevice model, IEnumerable<ZenvoNor.Model.DeviceVlan> list)
        {
            // Both null checks and all relation writes happen inside one ModifyModel delegate.
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation dao = Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation>();

                // One relation row is created per VLAN, in list order; an empty list creates
                // nothing, and a null element fails when its Identifier is read.
                foreach (var vlan in list)
                {
                    // The VLAN id comes first and the device id second, and the link is marked
                    // BindStatus.BindTagVlan; the remarks point to the access-link Connect for
                    // access links.
                    ZenvoNor.Model.DeviceVlanRelation relation = new ZenvoNor.Model.DeviceVlanRelation(vlan.Identifier, model.Identifier,BindStatus.BindTagVlan);
                    dao.Create(relation);
                }
            });

        }

        /// <summary>
        /// ネットワーク機器とデバイスVLANの紐づけ（関連）を解除します。
        /// </summary>
        /// <param name="model">ネットワーク機器モデル。</param>
        /// <param name="list">紐づけを解除するデバイスVLAN情報のリストです。</param>
        public void Disconnect(ZenvoNor.Model.NetworkDevice model, IEnumerable<ZenvoNor.Model.DeviceVlan> list)
        {
            // Mirrors the network-device Connect, but deletes one relation per listed VLAN instead
            // of creating it.
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation deviceVlanRelationDao = Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation>();

                foreach (var vlan in list)
                {
                    // The deletion key holds the same two ids in the same order as in Connect, but
                    // is built without a bind status.
                    ZenvoNor.Model.DeviceVlanRelation relation = new ZenvoNor.Model.DeviceVlanRelation(vlan.Identifier, model.Identifier);
                    deviceVlanRelationDao.Delete(relation);
                }
            });

        }

        /// <summary>
        /// 論理リソースに関連した、デバイスVLANを返します。
        /// </summary>
        /// <param name="model">論理リソースのモデルです。</param>
        /// <returns>論理リソースに関連したデバイスVLAN情報</returns>
        public IEnumerable<ZenvoNor.Model.DeviceVlan> Enumerate(ZenvoNor.Model.LogicalDeviceInfo model)
        {
            // Same target-id lookup as the network-device overload; LogicalDeviceInfo is matched
            // only by its Identifier.
            return this.EnumerateModel<ZenvoNor.Model.DeviceVlan>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_DeviceVlanTableAdapter)this.TableAdapter).EnumerateByTargetId(model.Identifier);
            });
        }
        /// <summary>
        /// 論理リソースにデバイスVLANを紐づけます。 
        /// </summary>
        /// <param name="model">論理リソースのモデルです。</param>
        /// <param name="list">紐づけをおこなうデバイスVLAN情報のリストです。</param>
        /// <returns>なし</returns>
        public void Connect(ZenvoNor.Model.LogicalDeviceInfo model, IEnumerable<ZenvoNor.Model.DeviceVlan> list)
        {
            // Same flow as the network-device Connect: null checks, then one relation per VLAN
            // inside ModifyModel.
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation dao = Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation>();

                foreach (var vlan in list)
                {
                    // As with network devices, the VLAN id comes first and the link is marked
                    // BindTagVlan.
                    ZenvoNor.Model.DeviceVlanRelation relation = new ZenvoNor.Model.DeviceVlanRelation(vlan.Identifier, model.Identifier,BindStatus.BindTagVlan);
                    dao.Create(relation);
                }
            });

        }

        /// <summary>
        /// 論理リソースとデバイスVLANの紐づけ（関連）を解除します。
        /// </summary>
        /// <param name="model">論理リソースモデル。</param>
        /// <param name="list">紐づけを解除するデバイスVLAN情報のリストです。</param>
        public void Disconnect(ZenvoNor.Model.LogicalDeviceInfo model, IEnumerable<ZenvoNor.Model.DeviceVlan> list)
        {
            // Removes one relation per listed VLAN; an empty list deletes nothing.
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation deviceVlanRelationDao = Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation>();

                foreach (var vlan in list)
                {
                    // The deletion key is the VLAN id and the logical resource id, with no bind
                    // status.
                    ZenvoNor.Model.DeviceVlanRelation relation = new ZenvoNor.Model.DeviceVlanRelation(vlan.Identifier, model.Identifier);
                    deviceVlanRelationDao.Delete(relation);
                }
            });

        }
        /// <summary>
        /// VLANグループに関連したデバイスVLANを返します。
        /// </summary>
        /// <param name="model">VLANグループのモデルです。</param>
        /// <returns>VLANグループに関連したデバイスVLAN情報</returns>
        /// <remarks>使用していない機能のため、オブソリートメソッドで定義しています。</remarks>
        [Obsolete]
        public IEnumerable<ZenvoNor.Model.DeviceVlan> Enumerate(ZenvoNor.Model.VlanGroup model)
        {
            // Marked Obsolete; the lookup is the same target-id query, keyed by the group's
            // Identifier.
            return this.EnumerateModel<ZenvoNor.Model.DeviceVlan>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_DeviceVlanTableAdapter)this.TableAdapter).EnumerateByTargetId(model.Identifier);
            });
        }
        /// <summary>
        /// VLANグループにデバイスVLANを紐づけます。 
        /// </summary>
        /// <param name="model">VLANグループのモデルです。</param>
        /// <param name="list">紐づけをおこなうデバイスVLAN情報のリストです。</param>
        /// <returns>なし</returns>
        /// <remarks>使用していない機能のため、オブソリートメソッドで定義しています。</remarks>
        [Obsolete]
        public void Connect(ZenvoNor.Model.VlanGroup model, IEnumerable<ZenvoNor.Model.DeviceVlan> list)
        {
            // Marked Obsolete; still creates one relation per listed VLAN inside ModifyModel.
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation dao = Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation>();

                foreach (var vlan in list)
                {
                    // Unlike the other list-taking Connect overloads, this one uses the
                    // two-argument constructor, so no BindStatus is passed for VLAN group links.
                    ZenvoNor.Model.DeviceVlanRelation relation = new ZenvoNor.Model.DeviceVlanRelation(vlan.Identifier, model.Identifier);
                    dao.Create(relation);
                }
            });

        }

        /// <summary>
        /// VLANグループとデバイスVLANの紐づけ（関連）を解除します。
        /// </summary>
        /// <param name="model">VLANグループモデル。</param>
        /// <param name="list">紐づけを解除するデバイスVLAN情報のリストです。</param>
        /// <remarks>使用していない機能のため、オブソリートメソッドで定義しています。</remarks>
        [Obsolete]
        public void Disconnect(ZenvoNor.Model.VlanGroup model, IEnumerable<ZenvoNor.Model.DeviceVlan> list)
        {
            // Marked Obsolete; removes one relation per listed VLAN.
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation deviceVlanRelationDao = Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation>();

                foreach (var vlan in list)
                {
                    // The deletion key holds the VLAN id and the group id, in the same order used
                    // by Connect.
                    ZenvoNor.Model.DeviceVlanRelation relation = new ZenvoNor.Model.DeviceVlanRelation(vlan.Identifier, model.Identifier);
                    deviceVlanRelationDao.Delete(relation);
                }
            });

        }
        /// <summary>
        /// ネットワーク機器（対象）に関連していて、かつ、渡されたネットワーク機器と別のネットワーク機器に関連しているかチェックを行います。
        /// </summary>
        /// <param name="vlan">チェックを行う対象のデバイスVLANです。</param>
        /// <param name="device">渡される別のネットワーク機器。</param>
        /// <returns>関連：True，未関連：false</returns>
        public bool IsRelatedOthers(ZenvoNor.Model.DeviceVlan vlan, ZenvoNor.Model.NetworkDevice device)
        {
            // Devices are compared only by Identifier, and the result is computed inside the
            // GetType wrapper.
            return this.GetType<bool>(() =>
            {
                ZenvoNor.ConfigurationManagement.Dao.NetworkDevice daoDevice = Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();

                // Lists every network device related to this VLAN through the NetworkDevice DAO.
                foreach (ZenvoNor.Model.NetworkDevice ndev in daoDevice.Enumerate(vlan))
                {
                    // Example: with the VLAN linked to devices A and B and device set to A, B
                    // differs and the result is true at once. With only A linked, or none at all,
                    // the loop ends and the result is false.
                    if (ndev.Identifier != device.Identifier)
                    {
                        //別のNWデバイスが見つかった場合、trueを返します。
                        return true;
                    }
                }

                // Reached only when every linked device has the same Identifier as device, or when
                // no device is linked.
                return false;
            });

        }
        /// <summary>
        /// 管理サーバに関連したデバイスVLANを返します。
        /// </summary>
        /// <param name="model">管理モデルです。</param>
        /// <returns>管理サーバに関連したデバイスVLAN情報</returns>
        public IEnumerable<ZenvoNor.Model.DeviceVlan> Enumerate(ZenvoNor.Model.Manager model)
        {
            // The null check runs inside the delegate, as in the other Enumerate overloads.
            return this.EnumerateModel<ZenvoNor.Model.DeviceVlan>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // Unlike the target-id overloads, the whole Manager model is handed to the
                // adapter's Enumerate, not just its Identifier.
                return ((TBL_DeviceVlanTableAdapter)this.TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// 管理キーを指定して、管理サーバをデバイスVLANに紐づけます。 
        /// </summary>
        /// <param name="model">管理サーバのモデルです。</param>
        /// <param name="vlan">紐づけをおこなうデバイスVLANモデルです。</param>
        /// <param name="managementKey">管理サーバ作成時に発行される管理キーです。</param>
        public void Connect(ZenvoNor.Model.Manager model, ZenvoNor.Model.DeviceVlan vlan, string managementKey)
        {
            // Links a single VLAN, not a list, and records the management key on the relation.
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), vlan, "vlan");
                // The key gets the same null check as the two models.
                Utility.ThrowNullException(Utility.GetMethodName(), managementKey, "managementKey");

                ZenvoNor.ConfigurationManagement.Dao.ManagerRelation dao = Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ManagerRelation>();

                // ManagerRelation takes the manager id first and the VLAN id second, the reverse
                // of DeviceVlanRelation, followed by the key.
                ZenvoNor.Model.ManagerRelation relation = new ZenvoNor.Model.ManagerRelation(model.Identifier, vlan.Identifier, managementKey);
                dao.Create(relation);
            });
        }

        /// <summary>
        /// 管理サーバにデバイスVLANを紐づけます。
        /// 紐づけを解除するには、<see cref="Disconnect(ZenvoNor.Model.Manager, IEnumerable{ZenvoNor.Model.DeviceVlan})"/>メソッドを使用してください。
        /// </summary>
        /// <param name="model">管理サーバのモデルです。</param>
        /// <param name="list">紐づけをおこなうデバイスVLAN情報のリストです。</param>
        public void Connect(ZenvoNor.Model.Manager model, IEnumerable<ZenvoNor.Model.DeviceVlan> list)
        {
            // Creates one manager relation per listed VLAN; an empty list creates nothing.
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                ZenvoNor.ConfigurationManagement.Dao.ManagerRelation dao = Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ManagerRelation>();

                foreach (var vlan in list)
                {
                    // Same id order as the keyed Connect, but built without a management key.
                    ZenvoNor.Model.ManagerRelation relation = new ZenvoNor.Model.ManagerRelation(model.Identifier, vlan.Identifier);
                    dao.Create(relation);
                }
            });
        }

        /// <summary>
        /// 管理サーバとデバイスVLANの紐づけ（関連）を解除します。
        /// </summary>
        /// <param name="model">管理サーバモデル。</param>
        /// <param name="list">紐づけを解除するデバイスVLAN情報のリストです。</param>
        public void Disconnect(ZenvoNor.Model.Manager model, IEnumerable<ZenvoNor.Model.DeviceVlan> list)
        {
            // Disconnect for management servers, working through the ManagerRelation DAO rather
            // than DeviceVlanRelation.
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                ZenvoNor.ConfigurationManagement.Dao.ManagerRelation deviceVlanRelationDao = Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ManagerRelation>();

                foreach (var vlan in list)
                {
                    // The deletion key holds the manager id, then the VLAN id, matching the order
                    // used when the links were created.
                    ZenvoNor.Model.ManagerRelation relation = new ZenvoNor.Model.ManagerRelation(model.Identifier, vlan.Identifier);
                    deviceVlanRelationDao.Delete(relation);
                }
            });
        }
        /// <summary>
        /// デバイス接続口に関連したデバイスVLANを返します。
        /// </summary>
        /// <param name="model">デバイス接続口のモデルです。</param>
        /// <returns>デバイス接続口に関連したデバイスVLAN情報</returns>
        public IEnumerable<ZenvoNor.Model.DeviceVlan> Enumerate(ZenvoNor.Model.DevicePort model)
        {
            // Ports use the same target-id lookup, keyed by the port's Identifier.
            return this.EnumerateModel<ZenvoNor.Model.DeviceVlan>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_DeviceVlanTableAdapter)this.TableAdapter).EnumerateByTargetId(model.Identifier);
            });
        }

        /// <summary>
        /// デバイス接続口にデバイスVLANを紐づけます。 
        /// </summary>
        /// <param name="model">デバイス接続口のモデルです。</param>
        /// <param name="list">紐づけをおこなうデバイスVLAN情報のリストです。</param>
        public void Connect(ZenvoNor.Model.DevicePort model, IEnumerable<ZenvoNor.Model.DeviceVlan> list)
        {
            // Same flow as the other list-taking Connect overloads, writing through the
            // DeviceVlanRelation DAO.
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation dao = Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation>();

                foreach (var vlan in list)
                {
                    // Port links are marked BindTagVlan, like the device and logical-resource
                    // links, with the VLAN id first.
                    ZenvoNor.Model.DeviceVlanRelation relation = new ZenvoNor.Model.DeviceVlanRelation(vlan.Identifier, model.Identifier,BindStatus.BindTagVlan);
                    dao.Create(relation);
                }
            });
        }

        /// <summary>
        /// デバイス接続口とデバイスVLANの紐づけ（関連）を解除します。
        /// </summary>
        /// <param name="model">デバイス接続口モデル。</param>
        /// <param name="list">紐づけを解除するデバイスVLAN情報のリストです。</param>
        public void Disconnect(ZenvoNor.Model.DevicePort model, IEnumerable<ZenvoNor.Model.DeviceVlan> list)
        {
            // Removes one port relation per listed VLAN.
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation deviceVlanRelationDao = Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation>();

                foreach (var vlan in list)
                {
                    // The deletion key is the VLAN id and the port id, with no bind status.
                    ZenvoNor.Model.DeviceVlanRelation relation = new ZenvoNor.Model.DeviceVlanRelation(vlan.Identifier, model.Identifier);
                    deviceVlanRelationDao.Delete(relation);
                }
            });

        }
        /// <summary>
        /// ネットワーク機器IDを指定して、ネットワーク機器に関連したデバイスVLANを返します。
        /// </summary>
        /// <param name="model">ネットワーク機器のモデルです。</param>
        /// <returns>ネットワーク機器に関連したデバイスVLAN情報</returns>
        public IEnumerable<ZenvoNor.Model.DeviceVlan> EnumerateDeviceVlan(ZenvoNor.Model.NetworkDevice model)
        {
            // Unlike Enumerate(NetworkDevice), which matches by target id, this method asks the
            // adapter for rows by network device id.
            return this.EnumerateModel<ZenvoNor.Model.DeviceVlan>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // Only the device's Identifier is passed to EnumerateByNetworkDeviceId.
                return ((TBL_DeviceVlanTableAdapter)this.TableAdapter).EnumerateByNetworkDeviceId(model.Identifier);
            });
        }

        /// <summary>
        /// 仮想マシンサーバに関連したデバイスVLANを返します。
        /// </summary>
        /// <param name="model">仮想マシンサーバのモデルです。</param>
        /// <returns>仮想マシンサーバに関連したデバイスVLAN情報</returns>
        public IEnumerable<ZenvoNor.Model.DeviceVlan> EnumerateByVMServer(ZenvoNor.Model.Machine model)
        {

            // Machine is treated as a VM server here; its Identifier is the only value sent to the
            // adapter.
            return this.EnumerateModel<ZenvoNor.Model.DeviceVlan>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // Uses the adapter's VM server lookup, not the generic target-id query.
                return ((TBL_DeviceVlanTableAdapter)this.TableAdapter).EnumerateByVMServer(model.Identifier);
            });
        }

        /// <summary>
        /// トラヒック制御ポリシーに関連したデバイスVLAN情報を返します。
        /// </summary>
        /// <param name="model">トラヒック制御ポリシーのモデルです。</param>
        /// <returns>トラヒック制御ポリシーに関連するデバイスVLAN情報</returns>
        public ZenvoNor.Model.DeviceVlan Read(ZenvoNor.Model.TrafficShapingPolicy model)
        {
            // ReadModel is used here instead of EnumerateModel, so the result is one DeviceVlan
            // rather than a sequence.
            return this.ReadModel<ZenvoNor.Model.DeviceVlan>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // The policy's Identifier is the only key passed to the lookup.
                return ((TBL_DeviceVlanTableAdapter)this.TableAdapter).ReadByTrafficShapingPolicyId(model.Identifier);
            });
        }

        /// <summary>
        /// 外部リソースIDに関連したデバイスVLANを返します。
        /// </summary>
        /// <param name="externalid">外部リソースIDです。</param>
        /// <returns>外部リソースIDにより取得したデバイスVLAN情報</returns>
        public IEnumerable<ZenvoNor.Model.DeviceVlan> EnumerateByExternalId(string externalid)
        {
            // Takes a plain string instead of a model, and passes it to the adapter as is.
            return this.EnumerateModel<ZenvoNor.Model.DeviceVlan>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), externalid, "externalid");

                // The external id goes straight to EnumerateByExternalId.
                return ((TBL_DeviceVlanTableAdapter)this.TableAdapter).EnumerateByExternalId(externalid);

            });
        }

        /// <summary>
        /// オーバーレイVLAN定義に関連したデバイスVLANを返します。
        /// </summary>
        /// <param name="model">オーバーレイVLAN定義モデルです。</param>
        /// <returns>オーバーレイVLAN定義に関連したデバイスVLAN情報</returns>
        public IEnumerable<ZenvoNor.Model.DeviceVlan> Enumerate(ZenvoNor.Model.OverlayVlanSetting model)
        {
            // Overlay VLAN settings share the target-id lookup used by devices, logical resources,
            // groups and ports.
            return this.EnumerateModel<ZenvoNor.Model.DeviceVlan>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // Keyed only by the overlay setting's Identifier.
                return ((TBL_DeviceVlanTableAdapter)this.TableAdapter).EnumerateByTargetId(model.Identifier);
            });
        }

        /// <summary>
        /// オーバーレイVLAN定義にデバイスVLANを紐づけます。 
        /// </summary>
        /// <param name="model">オーバーレイVLAN定義のモデルです。</param>
        /// <param name="list">紐づけをおこなうデバイスVLAN情報のリストです。</param>
        /// <returns>なし</returns>
        public void Connect(ZenvoNor.Model.OverlayVlanSetting model, IEnumerable<ZenvoNor.Model.DeviceVlan> list)
        {
            // Creates one relation per listed VLAN inside ModifyModel.
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation dao = Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation>();

                foreach (var vlan in list)
                {
                    // Overlay links are also marked BindTagVlan, with the VLAN id first and the
                    // setting id second.
                    ZenvoNor.Model.DeviceVlanRelation relation = new ZenvoNor.Model.DeviceVlanRelation(vlan.Identifier, model.Identifier, BindStatus.BindTagVlan);
                    dao.Create(relation);
                }
            });

        }

        /// <summary>
        /// オーバーレイVLAN定義とデバイスVLANの紐づけ（関連）を解除します。
        /// </summary>
        /// <param name="model">オーバーレイVLAN定義モデル。</param>
        /// <param name="list">紐づけを解除するデバイスVLAN情報のリストです。</param>
        public void Disconnect(ZenvoNor.Model.OverlayVlanSetting model, IEnumerable<ZenvoNor.Model.DeviceVlan> list)
        {
            // Removes one overlay relation per listed VLAN; an empty list deletes nothing.
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation deviceVlanRelationDao = Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation>();

                foreach (var vlan in list)
                {
                    // The deletion key is the VLAN id and the overlay setting id, without a bind
                    // status.
                    ZenvoNor.Model.DeviceVlanRelation relation = new ZenvoNor.Model.DeviceVlanRelation(vlan.Identifier, model.Identifier);
                    deviceVlanRelationDao.Delete(relation);
                }
            });

        }




    }
}
