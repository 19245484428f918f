/*
 * Groups installed-software records by machine for every machine registered under the VM manager
 * that owns a given VM server. InvokeImpl reads the server from the id in ParameterList, requires
 * it to exist and carry the IsVMServer flag, finds its manager and collects the ids of that
 * manager's machines. It then scans all installed-software records and keeps only those whose
 * TargetId is in that id list. All reads share one transaction.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.UniversalConnector;
using System.Globalization;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>外部化管理対象ハードにインストールされているソフトウェア一覧リストを返す</summary>
    class EnumerateVMMachineInstalledSoftwareByVMServerId : OperationContract<Dictionary<Guid, List<InstalledSoftware>>>
    {
        private const string id = "vmsMachineId";

        protected override UserAccountType Authority { get { return UserAccountType.LimitedReadWrite; } }

        public EnumerateVMMachineInstalledSoftwareByVMServerId(Guid vmsMachineId)
        {
            ParameterList[id] = vmsMachineId;
        }

        protected override Dictionary<Guid, List<InstalledSoftware>> InvokeImpl()
        {
            Dictionary<Guid, List<InstalledSoftware>> installedSoftwares = new Dictionary<Guid, List<InstalledSoftware>>();
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao = transaction.GetDao<Dao.Machine>();
                Dao.Manager managerDao = transaction.GetDao<Dao.Manager>();
                Dao.InstalledSoftware installedSoftwareDao = transaction.GetDao<Dao.InstalledSoftware>();
                //VMサーバー取得
                Machine vmsMachine = machineDao.Read((Guid)ParameterList[id]);
                // A missing machine and a machine without the IsVMServer bit both end here with
                // the same not-found message.
                if (!(vmsMachine != null && ((vmsMachine.Type & MachineType.IsVMServer) == MachineType.IsVMServer)))
                {
                    throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "vmsMachine")); //VMサーバーが存在しない場合
                }
                //VMマネージャー取得
                Manager manager = managerDao.Find(vmsMachine);
                // A VM server that no manager lists is refused the same way.
                if (manager == null)
                {
                    throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "vmsMachine")); //どのVMマネージャーにも登録されていないVMサーバーだったら
                }
                //配備先機器一覧
                List<Guid> targetMachineIds = new List<Guid>();
                foreach (var machine in machineDao.Enumerate(manager)) //VMマネージャーに登録されている、外部管理対象ハード一覧
                {
                    targetMachineIds.Add(machine.Identifier);
                }
                //インストールソフトウェア情報取得
                foreach (var installedSoftware in installedSoftwareDao.Enumerate())
                {
                    // Every record in the store is read and filtered in memory. E.g. machines A
                    // and B with records (A,x), (A,y), (C,z) give {A: [x, y]}, and B, having no
                    // records, gets no key at all.
                    if (targetMachineIds.Contains(installedSoftware.TargetId))
                    {
                        if (installedSoftwares.ContainsKey(installedSoftware.TargetId))
                        {
                            installedSoftwares[installedSoftware.TargetId].Add(installedSoftware);
                        }
                        else
                        {
                            installedSoftwares.Add(installedSoftware.TargetId, new List<InstalledSoftware> { installedSoftware });
                        }
                    }
                }
            }
            return installedSoftwares;
        }
    }
}
