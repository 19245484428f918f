/*
 * Builds, reads, updates and deletes a device VLAN's stored configuration together with its
 * traffic shaping policies, filling in the hooks that StructureBuilderBase calls. Create first
 * rereads the virtual switch so its VLAN list is current, then updates a matching VLAN or creates
 * a new one. Delete cuts any remaining device links before deleting the structure and its
 * dependents. Entity hooks go straight to the DeviceVlan DAO, while the lower-structure hooks hand
 * the TrafficShapingPolicyCollection to the traffic shaping policy builder. Matching for update
 * uses type, name, VLAN ID and secondary ID.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.VM
{
    using DeviceVlan = ZenvoNor.Model.DeviceVlan;
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;
    using TrafficShapingPolicy = ZenvoNor.Model.TrafficShapingPolicy;
    /// <summary>
    /// VlanStructureの集合を操作する構造ビルダです
    /// </summary>
    internal sealed class DeviceVlanBuilder : StructureBuilderBase<DeviceVlan, DeviceVlanStructure, NetworkDevice>
    {
        #region 公開メソッド
        /// <summary>
        /// DeviceVlanStructureの構成を更新を行います
        /// ネットワーク機器間のリンクは更新されません
        /// </summary>
        /// <param name="create">ネットワーク機器に作成された同名のVLANが更新されます。そうでない場合は作成されます</param>
        /// <param name="vswitch">VLANが登録された仮想スイッチ</param>
        public void Create(DeviceVlanStructure create, NetworkDevice vswitch)
        {
            //一度リフレッシュを行わないと
            //vswitchの配下VLANはVLANを作成して間もない場合は更新されていない
            VirtualSwitchStructure switchStruct=Cmdb.Builder.VMServerSwitch.ReadStructure(vswitch);
            // The search runs against the freshly read switch structure; a non-null result is
            // taken as the existing VLAN that create should update.
            DeviceVlanStructure update = Cmdb.Builder.DeviceVlan.SearchSameForUpdate(create, switchStruct.DeviceVlanCollection);
            if (update != null)
            {
                //既にネットワーク機器に登録済みの名前と同じ名前のVLANが作成される
                UpdateWork(update, create);
            }
            else
            {
                // With no match, CreateWork is given vswitch as the upper device for the new VLAN.
                CreateWork(create, vswitch);
            }
        }
        /// <summary>
        /// DeviceVlanStructureの構成を削除を行います
        /// </summary>
        /// <param name="vlan">削除するモデル</param>
        public void Delete(DeviceVlan vlan)
        {
            //何らかのリンクが残っていたら関連を削除
            foreach (NetworkDevice link in Cmdb.Dao.NetworkDevice.Enumerate(vlan))
            {
                // Links are cut first because DeleteEntity requires relations to be removed before
                // the model itself is deleted.
                Cmdb.Dao.Disconnect(vlan, link);
            }
            // Reading the structure gathers the stored traffic shaping policies so DeleteWork can
            // remove them along with the VLAN; null is passed as the upper device because the
            // links are already gone.
            DeviceVlanStructure target = ReadStructure(vlan);
            //関連するモデルも削除する
            DeleteWork(target, null, true);
        }

        #endregion
        #region 　抽象メソッドの実装(アクセスお調整のためpublicに変更 )
        #region 抽象メソッドの実装
        /// <summary>
        /// リソースモデルDeviceVlanを作成します
        /// </summary>
        /// <param name="model">DeviceVlanモデル</param>
        protected override sealed void CreateEntity(DeviceVlan model)
        {
            Cmdb.Dao.DeviceVlan.Create(model);
        }
        /// <summary>
        /// DeviceVlanモデルを削除します
        /// 削除にあたって、リンクの関連を先に削除しておく必要があります
        /// </summary>
        /// <param name="model">DeviceVlanモデル</param>
        protected override sealed void DeleteEntity(DeviceVlan model)
        {
            Cmdb.Dao.DeviceVlan.Delete(model);
        }
        /// <summary>
        ///モデルを更新します
        /// </summary>
        /// <param name="target">DeviceVlanモデル</param>
        /// <param name="update">DeviceVlanモデル</param>
        protected override sealed bool UpdateEntity(DeviceVlan target, DeviceVlan update)
        {
            // Changes are applied to a fresh copy read from the store rather than to target. If
            // the record no longer exists, false is returned and nothing is written.
            DeviceVlan tmp = Cmdb.Dao.DeviceVlan.Read(target.Identifier);
            if (tmp == null)
            {
                return false;
            }
            bool changed = false;


                //コネクタ情報の変更
            if (IsSameExtendedParameters(tmp, target))
            {
                // Extended parameters are refreshed only when the stored values still match
                // target; changed takes the result of RefreshExtendedParameters here.
                changed = RefreshExtendedParameters(tmp, update);

            }

            //種類
            if (tmp.PortGroupType == target.PortGroupType
            && tmp.PortGroupType != update.PortGroupType)
            {
                // Each field below follows one rule: it changes only when the stored value equals
                // target and update differs. Stored A, target A, update B gives B; stored B,
                // target A, update C leaves B.
                tmp.PortGroupType = update.PortGroupType;
                changed = true;
            }
            //仮想インタフェースの場合IPを変更可能にしておく
            if (object.Equals(tmp.IpAddress, target.IpAddress)
                && update.IpAddress != null
                && !object.Equals(tmp.IpAddress, update.IpAddress))
            {
                // Unlike PortGroupType, a null update IP never replaces the stored address, and
                // object.Equals lets two nulls compare equal.
                tmp.IpAddress = update.IpAddress;
                changed = true;
            }
            if (object.Equals(tmp.NetMask, target.NetMask)
                && update.NetMask != null
                && !object.Equals(tmp.NetMask, update.NetMask))
            {
                // NetMask follows the same null-keeping rule as IpAddress.
                tmp.NetMask = update.NetMask;
                changed = true;
            }
            //ネットワーク上の物理機器とのリンクアドレス
            if (tmp.ExternalId == target.ExternalId
            && tmp.ExternalId != update.ExternalId)
            {
                // ExternalId uses the plain stored-equals-target rule with no null guard on
                // update.
                tmp.ExternalId = update.ExternalId;
                changed = true;
            }

            if (changed)
                {
                    // One Update call writes all accumulated field changes, and nothing is written
                    // when no field changed.
                    Cmdb.Dao.DeviceVlan.Update(tmp);
                }
                return changed;
        }

        /// <summary>
        /// 指定モデルの存在を調べます
        /// </summary>
        /// <param name="model">DeviceVlanモデル</param>
        protected override sealed bool ExistsEntity(DeviceVlan model)
        {
            return Cmdb.Dao.DeviceVlan.Read(model.Identifier) != null;
        }
        /// <summary>
        /// 現在の構成をVlanStructureオブジェクトにして返します
        /// </summary>
        /// <param name="model">DeviceVlanモデル</param>
        public override sealed DeviceVlanStructure ReadStructure(DeviceVlan model)
        {
            // A null model gives a null structure instead of an exception.
            if (model == null)
            {
                return null;
            }
            DeviceVlanStructure ret = new DeviceVlanStructure(model);
            TrafficShapingPolicyStructure tsps;


                // Each stored policy of the VLAN is read through the policy builder; null results
                // are skipped, so the collection can hold fewer entries than the enumeration
                // yields.
                foreach (TrafficShapingPolicy tsp in Cmdb.Dao.TrafficShapingPolicy.Enumerate(model))
                {
                    tsps = Cmdb.Builder.TrafficShapingPolicy.ReadStructure(tsp);
                    if (tsps != null)
                    {
                        ret.TrafficShapingPolicyCollection.Add(tsps);
                    }
                }

            return ret;
        }
        /// <summary>
        /// 指定モデルに対し、与えられた網接続先デバイスとの関連を結びます
        /// </summary>
        /// <param name="target">resource DeviceVlanStructureモデル</param>
        /// <param name="upper">指定するネットワーク機器</param>
        protected override sealed void ConnectToUpper(DeviceVlanStructure target, NetworkDevice upper)
        {
            Cmdb.Dao.Connect(target.Model, upper);
        }
        /// <summary>
        /// 指定モデルに対し、与えられた網接続先デバイスとの関連を削除します
        /// </summary>
        /// <param name="target">resource DeviceVlanStructureモデル</param>
        /// <param name="upper">指定するネットワーク機器</param>
        protected override sealed void DisconnectFromUpper(DeviceVlanStructure target, NetworkDevice upper)
        {
            Cmdb.Dao.Disconnect(target.Model, upper);
        }
        /// <summary>
        /// スキャナによる構成を作成時のみ読み込みます
        /// </summary>
        /// <param name="create">resource DeviceVlanStructureモデル</param>
        protected override sealed void ScanCreateLowerStructures(DeviceVlanStructure create)
        {
            // Scan-time creation is delegated entirely to the policy builder.
            Cmdb.Builder.TrafficShapingPolicy.ScanCreateStructures(create.TrafficShapingPolicyCollection);
        }
       
        /// <summary>
        /// スキャナによる構成を作成更新時のみ読み込みます
        /// </summary>
        /// <param name="target">target DeviceVlanStructureモデル</param>
        /// <param name="update">update DeviceVlanStructureモデル</param>
        protected override sealed void ScanUpdateLowerStructures(DeviceVlanStructure target, DeviceVlanStructure update)
        {
            //トラフィックシェーピングポリシーはポートスキャン、及びVLANスキャンにより取得されるため、取扱いには十分注意する必要がある
            Cmdb.Builder.TrafficShapingPolicy.ScanUpdateStructures(target.TrafficShapingPolicyCollection, update.TrafficShapingPolicyCollection, target.Model);
        }
        /// <summary>
        /// 下位の構成　以下に依存する構成を作成します
        /// </summary>
        /// <param name="create">DeviceVlanStructureモデル</param>
        /// <param name="upper">網接続先デバイスモデル</param>
        protected override sealed void CreateLowerStructures(DeviceVlanStructure create, NetworkDevice upper)
        {
            // Policies are created with the VLAN model passed as their parent.
            Cmdb.Builder.TrafficShapingPolicy.CreateStructures(create.TrafficShapingPolicyCollection, create.Model);
        }
        /// <summary>
        /// 下位の構成　以下に依存する構成を削除します
        /// </summary>
        protected override sealed void DeleteLowerStructures(DeviceVlanStructure target)
        {
            // null is passed as the second argument, matching the way Delete calls DeleteWork.
            Cmdb.Builder.TrafficShapingPolicy.DeleteStructures(target.TrafficShapingPolicyCollection, null);
        }
        /// <summary>
        /// 下位の構成 以下に依存する構成を更新します
        /// </summary>
        /// <param name="target">Vlanモデル</param>
        /// <param name="update">Vlanモデル</param>
        /// <param name="upper">ネットワーク機器モデル</param>
        protected override sealed void UpdateLowerStructures(DeviceVlanStructure target, DeviceVlanStructure update, NetworkDevice upper)
        {
            //下位の構成を更新する
            //下位の構成を削除した場合updateの内容により再作成され、コネクタの有無でランクリンクがされたり削除される為
            Cmdb.Builder.TrafficShapingPolicy.UpdateStructures(target.TrafficShapingPolicyCollection, update.TrafficShapingPolicyCollection, target.Model,true);

        }
        /// <summary>
        /// 更新で用いられる等価性を判定します。
        /// このメソッドをオーバーライドしていない場合、Equalsメソッドを用いるが、
        /// ビルダごとに更新の等価性の判定基準が異なる場合はオーバループさせる必要がある
        /// </summary>
        public override sealed bool IsSameForUpdate(DeviceVlanStructure s1, DeviceVlanStructure s2)
        {
            if (s1 == null)
            {
                throw new System.ArgumentNullException("s1");
            }
            if (s2 == null)
            {
                throw new System.ArgumentNullException("s2");
            }
            // The two structures match only if all four keys are equal. The same name and VLAN ID
            // with a different SecondaryId count as different VLANs, so Create would create a new
            // one rather than update.
            return (s1.Model.Type == s2.Model.Type &&
                s1.Model.Name == s2.Model.Name &&
		            s1.Model.VlanId == s2.Model.VlanId &&
                s1.Model.SecondaryId == s2.Model.SecondaryId);
        }
        #endregion
        #endregion

    }
}
