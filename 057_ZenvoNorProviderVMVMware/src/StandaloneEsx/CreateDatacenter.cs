/*
 * Adds a datacenter group under a manager in the CMDB. While holding the Datacenter lock, it
 * checks the group's type, requires a non-blank name and rejects a name already used by another
 * group of the same manager. It then marks the group as normally managed and stores it with
 * CmdbUtility.CreateDatacenter. ModifyDatacenter repeats the same validation.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider.VM.VMware.Esx;
using PhysicalGroupDao = ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// This is provider to create PhysicalGroup (Datacenter).
    /// </summary>
    public class CreateDatacenter : EntityOperation, ICreateDatacenter
    {
        private ZenvoNor.Model.PhysicalGroup datacenter;

        public PhysicalGroup Datacenter
        {
            get { return datacenter; }
        }

        /// <summary>Constructor require ESX Manager and Physgroup Instance!!
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="datacenter"></param>
        public CreateDatacenter(ZenvoNor.Model.Manager manager, PhysicalGroup datacenter)
            : base(manager, 60)
        {
            this.datacenter = datacenter;
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + datacenter.Name);
            // The Datacenter lock covers both the name check and the insert, so two concurrent
            // creates cannot both see a name as free.
            lock (VMwareMutex.Datacenter)
            {
                // 名前重複チェック
                CheckDatacenter();

                // ManagedStatus is set to Normal on the caller's own object before it is wrapped,
                // so the caller's instance matches what is stored.
                datacenter.ManagedStatus = ManagedStatus.Normal;
                DatacenterStructure structure = new DatacenterStructure(datacenter);
                CmdbUtility.CreateDatacenter(structure, Manager, NotifyMessage);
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
            // A null name, or one that is empty after Trim such as "   ", is rejected before any
            // CMDB access.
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
                    // The group's own identifier is skipped, so a group never counts as a
                    // duplicate of itself.
                    if (existDc.Identifier == datacenter.Identifier)
                    {
                        continue;
                    }
                    // Names are compared after Trim with ordinal, case-sensitive inequality, so
                    // "DC1 " collides with "DC1" but "dc1" does not.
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
