/*
 * Stores manager records through Cmdb.Dao.Manager and handles the template structures attached to
 * them through Cmdb.Builder.Template. UpdateEntity reads the stored record again and copies each
 * property from update only while the stored value still equals the one in target. A value changed
 * elsewhere since target was read is therefore left alone. The protected *LowerStructuresCommon
 * helpers are building blocks for derived builders: the scan steps first drop templates that
 * IsValidTemplate rejects and then pre-register the rest, while create, update and delete pass the
 * template collection on with the manager model as owner or with null.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM
{
    /// <summary>
    /// 管理ソフトの作成、更新、削除の動作を定義します。
    /// </summary>
    /// <typeparam name="TStructure">管理ソフことを表現するモデル集約の型。</typeparam>
    /// <typeparam name="TUpperModel">管理ソフの関連を持つ上位オブジェクトの型。</typeparam>
    internal abstract class ManagerBuilderBase<TStructure, TUpperModel>
        : StructureBuilderBase<Manager, TStructure, TUpperModel>
        where TStructure : ManagerStructureBase
        where TUpperModel : ModelBase, new()
    {
        /// <summary>
        /// 管理ソフの登録処理を行います。
        /// </summary>
        /// <param name="model">管理ソフを表現するモデルの参照。</param>
        protected sealed override void CreateEntity(Manager model)
        {
            Cmdb.Dao.Manager.Create(model);
        }

        /// <summary>
        /// 管理ソフの削除処理を行います。
        /// </summary>
        /// <param name="model">管理ソフを表現するモデルの参照。</param>
        protected sealed override void DeleteEntity(Manager model)
        {
            Cmdb.Dao.Manager.Delete(model);
        }

        /// <summary>
        /// 管理ソフの更新処理を行います。
        /// </summary>
        /// <param name="target">対象となる管理ソフの参照。</param>
        /// <param name="update">プロパティ更新情報を持つ管理ソフの参照。</param>
        /// <returns>処理中に管理ソフのプロパティに変化があったときは true、なかったときは false。</returns>
        protected override bool UpdateEntity(Manager target, Manager update)
        {
            // 管理ソフの再取得
            Manager res = Cmdb.Dao.Manager.Read(target.Identifier);
            // If the manager is no longer stored, nothing is written and the method reports no
            // change.
            if (res == null)
                return false;

            bool changed = false;

            // Extended parameters are refreshed only when the stored set still equals target's.
            // Their result is the starting value of changed, and the field checks below can only
            // turn it to true.
            if (this.IsSameExtendedParameters(res, target))
                changed = this.RefreshExtendedParameters(res, update);


            // Url, IpAddress and NetMask are compared with Object.Equals so that null is handled
            // on either side. A null value in update means no value and never clears the stored
            // one.
            if (Object.Equals(res.Url, target.Url)
                && update.Url != null && !Object.Equals(res.Url, update.Url))
            {
                res.Url = update.Url;
                changed = true;
            }

            // Example: stored "a", target "a", update "b" gives "b". If the stored value were "c"
            // because it changed since target was read, it is kept. An empty update.HostName is
            // ignored.
            if (res.HostName == target.HostName
                && !IsEmpty(update.HostName) && res.HostName != update.HostName)
            {
                res.HostName = update.HostName;
                changed = true;
            }

            if (Object.Equals(res.IpAddress, target.IpAddress)
                && update.IpAddress != null && !Object.Equals(res.IpAddress, update.IpAddress))
            {
                res.IpAddress = update.IpAddress;
                changed = true;
            }

            if (Object.Equals(res.NetMask, target.NetMask)
                && update.NetMask != null && !Object.Equals(res.NetMask, update.NetMask))
            {
                res.NetMask = update.NetMask;
                changed = true;
            }

            // PortNo and ConnectionStatus have no emptiness check, so any differing value in
            // update is written, including a default one.
            if (res.PortNo == target.PortNo && res.PortNo != update.PortNo)
            {
                res.PortNo = update.PortNo;
                changed = true;
            }

            if (res.ProductName == target.ProductName
                && !IsEmpty(update.ProductName) && res.ProductName != update.ProductName)
            {
                res.ProductName = update.ProductName;
                changed = true;
            }


            if (res.Version == target.Version
                && !IsEmpty(update.Version) && res.Version != update.Version)
            {
                res.Version = update.Version;
                changed = true;
            }

            if (res.ConnectionStatus == target.ConnectionStatus
                && res.ConnectionStatus != update.ConnectionStatus)
            {
                res.ConnectionStatus = update.ConnectionStatus;
                changed = true;
            }

            // この処理より前に、変更を反映させてください。

            if (res.Type != update.Type)
            {
                // テンプレートにまつわる判別が困難なので、タイプの変更時は 
                // 別枠で処理する。
                res.Type = update.Type;
                // A type change clears UserId and Password and stores the record with true as the
                // second argument. It returns true whatever changed holds, and it returns early,
                // so every property edit must already be on res.
                res.UserId = null;
                res.Password = null;
                Cmdb.Dao.Manager.Update(res, true);
                return true;
            }

            // Without a type change, the record is stored only when something changed, with false
            // as the second argument.
            if (changed)
                Cmdb.Dao.Manager.Update(res, false);

            return changed;
        }

        /// <summary>
        /// 管理ソフの存在確認処理を行います。
        /// </summary>
        /// <param name="model">管理ソフを表現するモデルの参照。</param>
        /// <returns>対象となる管理ソフが存在するとき、true。</returns>
        protected sealed override bool ExistsEntity(Manager model)
        {
            return Cmdb.Dao.Manager.Read(model.Identifier) != null;
        }

        /// <summary>
        /// Fills the structure's TemplateCollection with the template of each scenario enumerated
        /// for the manager.
        /// </summary>
        protected void SetLowerStructuresCommon(Manager model, TStructure structure)
        {
            TemplateStructure temp;

            // テンプレートを設定します。
            foreach (Scenario s in Cmdb.Dao.Scenario.Enumerate(model))
            {
                temp = Cmdb.Builder.Template.ReadStructure(s);
                // ReadStructure can return null for a scenario, and those scenarios add nothing.
                if (temp != null)
                    structure.TemplateCollection.Add(temp);
            }
        }

        protected void ScanCreateLowerStructuresCommon(TStructure create)
        {
            // The manager is marked with SubstanceFlag before its invalid templates are dropped
            // and the rest are pre-registered.
            create.Model.SubstanceFlag = true;
            this.RemoveInvalidTemplate(create.TemplateCollection);
            Cmdb.Builder.Template.ScanCreateStructures(create.TemplateCollection);
        }

        protected void ScanUpdateLowerStructuresCommon(TStructure target, TStructure update)
        {
            this.RemoveInvalidTemplate(update.TemplateCollection);
            Cmdb.Builder.Template.ScanUpdateStructures(
                target.TemplateCollection, update.TemplateCollection, target.Model);
        }

        protected void CreateLowerStructuresCommon(TStructure create)
        {
            Cmdb.Builder.Template.CreateStructures(create.TemplateCollection, create.Model);

        }

        protected void DeleteLowerStructuresCommon(TStructure target)
        {
            // Deletes the templates with a null owner, whereas CleanupInUse passes the manager
            // model.
            Cmdb.Builder.Template.DeleteStructures(target.TemplateCollection, null);
        }

        protected void UpdateLowerStructuresCommon(TStructure target, TStructure update)
        {
            Cmdb.Builder.Template.UpdateStructures(
                target.TemplateCollection, update.TemplateCollection, target.Model, true);
        }

        public override void CleanupInUse(TStructure target)
        {
            Cmdb.Builder.Template.DeleteStructures(target.TemplateCollection, target.Model);
        }

        protected override bool CheckDeleteTargetInUse(TStructure target)
        {
            bool ret = false;

            foreach (TemplateStructure t in target.TemplateCollection)
            {
                // The |= asks every template even after one reports it is in use. The result is
                // true if any template is in use, and false for an empty collection.
                ret |= Cmdb.Builder.Template.IsDeleteTargetInUse(t);
            }

            return ret;
        }

        private void RemoveInvalidTemplate(ICollection<TemplateStructure> templateCollection)
        {
            // Invalid templates are gathered first and removed after the loop, because removing
            // from a collection while enumerating it makes the enumerator throw.
            List<TemplateStructure> removes = new List<TemplateStructure>();

            foreach (TemplateStructure t in templateCollection)
            {
                if (!Cmdb.Builder.Template.IsValidTemplate(t))
                    removes.Add(t);
            }

            foreach (TemplateStructure t in removes)
                templateCollection.Remove(t);
        }
    }
}
