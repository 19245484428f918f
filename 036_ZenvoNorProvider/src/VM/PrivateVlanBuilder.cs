/*
 * Stores private VLAN records through Cmdb.Dao.PrivateVlan. Apart from extended parameters, Name
 * is the only property updated, and it follows the same rule: the stored value is overwritten only
 * while it still equals target's and update's value is non-empty. ReadStructure wraps the model
 * without child structures. The parent relation is the NetworkDeviceId field on the VLAN itself,
 * written and stored directly. Two VLANs are considered the same when PrivateType, PrimaryId and
 * SecondaryId all match.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM
{
    internal sealed class PrivateVlanBuilder
        : StructureBuilderBase<PrivateVlan, PrivateVlanStructure, NetworkDevice>
    {
        /// <summary>
        /// プライベートVLANの登録処理を行います。
        /// </summary>
        /// <param name="model">プライベートVLANを表現するモデルの参照。</param>
        protected sealed override void CreateEntity(PrivateVlan model)
        {
            Cmdb.Dao.PrivateVlan.Create(model);
        }

        /// <summary>
        /// プライベートVLANの削除処理を行います。
        /// </summary>
        /// <param name="model">プライベートVLANを表現するモデルの参照。</param>
        protected sealed override void DeleteEntity(PrivateVlan model)
        {
            Cmdb.Dao.PrivateVlan.Delete(model);
        }

        /// <summary>
        /// プライベートVLANの更新処理を行います。
        /// </summary>
        /// <param name="target">更新する対象のプライベートVLANの参照。</param>
        /// <param name="update">プロパティ更新情報を持つプライベートVLANの参照。</param>
        /// <returns>処理中にプライベートVLANのプロパティに変化があったときは true、なかったときは false。</returns>
        protected sealed override bool UpdateEntity(PrivateVlan target, PrivateVlan update)
        {

            // プライベートVLANを再取得
            PrivateVlan res = Cmdb.Dao.PrivateVlan.Read(target.Identifier);
            // A VLAN that is no longer stored gives false, and nothing is written.
            if (res == null)
                return false;

            bool changed = false;

            if (this.IsSameExtendedParameters(res, target))
                changed = this.RefreshExtendedParameters(res, update);

            // Example: stored "a", target "a", update "b" gives "b". An empty update name, or a
            // stored name that changed since target was read, is kept.
            if (res.Name == target.Name
                && !IsEmpty(update.Name) && res.Name != update.Name)
            {
                res.Name = update.Name;
                changed = true;
            }

            if (changed)
                Cmdb.Dao.PrivateVlan.Update(res);

            return changed;
      
        }

        /// <summary>
        /// プライベートVLANの存在確認処理を行います。
        /// </summary>
        /// <param name="model">プライベートVLANを表現するモデルの参照。</param>
        /// <returns>対象となるプライベートVLANが存在するとき、true。</returns>
        protected sealed override bool ExistsEntity(PrivateVlan model)
        {
            return Cmdb.Dao.PrivateVlan.Read(model.Identifier) != null;
        }

        /// <summary>
        /// プライベートVLANに関連した下位オブジェクトを再帰的に取得します。
        /// </summary>
        /// <param name="model">プライベートVLANを表現するモデルの参照。</param>
        /// <returns>プライベートVLANに関連する下位オブジェクトを表現する構造ベースの参照。</returns>
        public sealed override PrivateVlanStructure ReadStructure(PrivateVlan model)
        {
            if (model == null)
                return null;

            // The structure wraps the model only, since no child objects are read.
            return new PrivateVlanStructure(model);
        }

        /// <summary>
        /// プライベートVLANと親の間の関連を作成、または再編成します。
        /// </summary>
        /// <param name="target">プライベートVLANを表現する集約の参照。</param>
        /// <param name="upper">PVMP を主体とするネットワーク機器を表現するモデルの参照。</param>
        /// <remarks>
        /// プライベートVLANは、親の入れ替え等はないと判断する。
        /// よって、アップロード時にUUIDでの照合に失敗し、IsSameForUpdate でfalse を
        /// 返した場合、呼び出し元はこのメソッドを使用する。
        /// </remarks>
        protected sealed override void ConnectToUpper(
            PrivateVlanStructure target, NetworkDevice upper)
        {
            // Setting NetworkDeviceId replaces any earlier parent, and the record is stored at
            // once.
            target.Model.NetworkDeviceId = upper.Identifier;
            Cmdb.Dao.PrivateVlan.Update(target.Model);
        }

        /// <summary>
        /// プライベートVLANスキャンのときに、対象となる２つの集約が同一のものであると判断するかを確認します。
        /// </summary>
        /// <param name="s1">プライベートVLANの集約ベースの参照。</param>
        /// <param name="s2">プライベートVLANの集約ベースの参照。</param>
        /// <returns>対象となる集約が一致すると思われるとき、true、そうでないとき、false。</returns>
        /// <exception cref="ArgumentNullException">指定した引数が null。</exception>
        public sealed override bool IsSameForUpdate(PrivateVlanStructure s1, PrivateVlanStructure s2)
        {
            if (s1 == null)
                throw new ArgumentNullException("s1");
            if (s2 == null)
                throw new ArgumentNullException("s2");

            // Name and Identifier are not compared, so two records with different names but the
            // same PrivateType and IDs are treated as one.
            return s1.Model.PrivateType == s2.Model.PrivateType
                && s1.Model.PrimaryId == s2.Model.PrimaryId
                && s1.Model.SecondaryId == s2.Model.SecondaryId;
        }
    }
}
