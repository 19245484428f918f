/*
 * Updates a datacenter group of a manager in the CMDB after the same checks used when creating
 * one. The group must be of datacenter type, must have a non-blank name and must not share its
 * trimmed name with any other group of the manager. The check and CmdbUtility.UpdatePhysicalGroup
 * both run under the Datacenter lock, so a concurrent create or rename cannot take the name in
 * between.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider.VM.VMware.Esx;
using PhysicalGroupDao = ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// This is provider to modify PhysicalGroup (Datacenter).
    /// </summary>
    public class ModifyDatacenter : EntityOperation, IModifyDatacenter
    {
        private ZenvoNor.Model.PhysicalGroup datacenter;

        public PhysicalGroup Datacenter
        {
            get { return datacenter; }
        }

        public ModifyDatacenter(ZenvoNor.Model.Manager manager, PhysicalGroup datacenter)
            : base(manager, 60)
        {
            this.datacenter = datacenter;
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + datacenter.Name);
            lock (VMwareMutex.Datacenter)
            {
                // 名前重複チェック
                CheckDatacenter();

                CmdbUtility.UpdatePhysicalGroup(datacenter);
            }

            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + datacenter.Name);
        }

        /// <summary>
        /// 引数で渡されたパラメータに不正な値がないかどうかをチェックする
        /// <exception cref="NullReferenceException">Datacenterオブジェクトが存在しなかった場合</exception>
        /// <exception cref="OperationException">物理的グループの種類がデータセンターでない場合</exception>
        /// </summary>
        private void CheckDatacenter()
        {
            if (datacenter.Type != PhysicalGroupType.Datacenter)
            {
                throw new OperationException(Resource.InvalidDatacenter);
            }
            // A null name, or one that is blank after Trim, is rejected before the CMDB is opened.
            if ((datacenter.Name == null)
                || (datacenter.Name.Trim() == String.Empty))
            {
                throw new OperationException(Resource.DCNameNotPresent);
            }
            using (Transaction trn = Cmdb.Default.GetTransaction())
            {
                PhysicalGroupDao dcDao = trn.GetDao<PhysicalGroupDao>();

                foreach (ZenvoNor.Model.PhysicalGroup existDc in dcDao.Enumerate(Manager))
                {
                    // The group being modified is skipped by identifier, so keeping its current
                    // name is not reported as a duplicate.
                    if (existDc.Identifier == datacenter.Identifier)
                    {
                        continue;
                    }
                    // The comparison is ordinal and done after Trim: renaming to " DC2" clashes
                    // with an existing "DC2", but "dc2" does not.
                    if (existDc.Name.Trim() != datacenter.Name.Trim())
                    {
                        continue;
                    }
                    throw new OperationException(string.Format(Resource.DuplicateName, datacenter.Name));
                }
            }
        }

    }
}
