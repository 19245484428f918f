/*
 * Chooses a host machine for a create or delete step, working through a shared dictionary: FindVMS
 * builds a finder around a manager and dispatches on the requested mode. For Create, the finder
 * reads the template list from the "Template" key and, when a matching partition is found, adds
 * the host under "VMS" and the partition under "VMFS". For Delete, it reads candidates from
 * "VMList" and stores the chosen entry, or null, under "DeleteVM". The return value tells whether
 * a result was produced; the Delete path returns true whenever it completes, even when it stores
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    internal class VMSFinder
    {
        public enum FindIdentify
        {
            Create,
            Delete,
        }

        private Manager virtualCenter;

        public VMSFinder(Manager vc)
        {
            this.virtualCenter = vc;
        }

        /// <summary>
        /// A new finder is built per call, so no state carries over between calls; an identify
        /// value outside the two named members returns false.
        /// </summary>
        public static bool FindVMS(FindIdentify identify, Manager vc, Dictionary<string, object> foundId)
        {
            VMSFinder vmsFinder = new VMSFinder(vc);

            switch (identify)
            {
                case FindIdentify.Create:
                    return vmsFinder.FindCreateVMS(foundId);
                case FindIdentify.Delete:
                    return vmsFinder.FindDeleteVMS(foundId);
                default:
                    break;
            }
            return false;
        }

        // VMS取得条件
        // 1. TemplateのLocation情報で指定されているVMFSが所属する物理サーバであること
        // 2. 空き容量が最も大きいVMFSが優先される
        private bool FindCreateVMS(Dictionary<string, object> foundId)
        {
            PartsLog.Logger(DLevel.INFO, "FindCreateVMS");
            if (this.virtualCenter == null)
                return false;

            // Without a Template entry the search fails at once and the dictionary is left
            // unchanged.
            if (!foundId.ContainsKey("Template"))
                return false;

            // Only the first scenario of the collection is used as the template; its Location is
            // matched by name against partitions.
            ScenarioCollection templates = foundId["Template"] as ScenarioCollection;
            if (templates.Count <= 0)
                return false;

            Scenario template = templates[0];

            PartsLog.Logger(DLevel.INFO, "MachineCollection");
            MachineCollection vmsCollection = new MachineCollection();
            //VirtualCenterからインストール先の装置を取得する
            vmsCollection.Add(DataAccess.Machine.Read(virtualCenter.InstalledMachineId)); //２０１２年８月時点では、該当するVirtualCenterは１つのみであること。

            if (vmsCollection.Count <= 0)
                return false;

            Machine targetVMS = null;
            DiskPartition targetVMFS = null;
            DiskVolume targetDataStore = null;
            int free = 0;

            // Walks controller, then volume, then partition for each host, collecting every
            // partition whose Name equals the template's Location.
            foreach (Machine vms in vmsCollection)
            {
                DiskPartitionCollection vmfsCollection = new DiskPartitionCollection();

                DiskControllerCollection controllers = DataAccess.DiskController.Enumerate(vms);
                foreach (DiskController controller in controllers)
                {
                    PartsLog.Logger(DLevel.INFO, controller.Name);
                    DiskVolumeCollection dataStores = DataAccess.DiskVolume.Enumerate(controller);
                    foreach (DiskVolume dataStore in dataStores)
                    {
                        PartsLog.Logger(DLevel.INFO, dataStore.Name);
                        DiskPartitionCollection vmfses = DataAccess.DiskPartition.Enumerate(dataStore);
                        foreach (DiskPartition vmfs in vmfses)
                        {
                            PartsLog.Logger(DLevel.INFO, vmfs.Name);
                            if (template.Location == vmfs.Name)
                            {
                                PartsLog.Logger(DLevel.INFO, "vmfsList add.");
                                vmfsCollection.Add(vmfs);
                            }
                        }
                    }
                }
                if (vmfsCollection.Count > 0)
                {
                    targetVMS = vms;
                    targetVMFS = vmfsCollection[0]; // 検索条件の中で、部品が持つ指定が1つだけのため、[0]で良い。
                    targetDataStore = DataAccess.DiskVolume.Read(targetVMFS.DiskVolumeId);
                    // Free space is the volume's Size minus Usage; the first matching partition's
                    // volume is the starting candidate, and the loop below replaces it only with a
                    // strictly larger value. Example: volumes with 50 and 80 free pick the second;
                    // two with 80 free keep the first.
                    free = targetDataStore.Size - targetDataStore.Usage;
                    foreach (DiskPartition vmfs in vmfsCollection)
                    {
                        PartsLog.Logger(DLevel.INFO, vmfs.Name);
                        DiskVolume dataStore = DataAccess.DiskVolume.Read(vmfs.DiskVolumeId);
                        int tempFree = dataStore.Size - dataStore.Usage;
                        if (free < tempFree)
                        {
                            targetVMS = vms;
                            targetVMFS = vmfs;
                            targetDataStore = dataStore;
                            free = tempFree;
                        }
                    }
                }
            }
            // Fails when no partition name matched the template Location, leaving the dictionary
            // untouched.
            if (targetVMS == null || targetVMFS == null)
                return false;

            PartsLog.Logger(DLevel.INFO, "FindCreateVMS End");
            foundId.Add("VMS", targetVMS);
            foundId.Add("VMFS", targetVMFS);
            return true;
        }

        // VMS取得条件
        // 1. マネージャのインストール先装置の空きキャパシティが最も小さいこと
        // 2. 1が同じ場合、使用キャパシティが大きい方が優先される
        // 3. 2が同じ場合、マネージャ配下の装置数が多い方が優先される
        // 4. 3が同じ場合、物理サーバのキャパシティが小さい方が優先される
        private bool FindDeleteVMS(Dictionary<string, object> foundId)
        {
            List<GetTargetGroupAndServerListElm> vmElmList = null;

            if (foundId.ContainsKey("VMList"))
                vmElmList = foundId["VMList"] as List<GetTargetGroupAndServerListElm>;

            // A missing or wrongly typed VMList is not an error: DeleteVM is set to null and the
            // call reports success.
            if (vmElmList == null)
            {
                foundId["DeleteVM"] = null;
                return true;
            }

            // Values for the current best candidate; they only matter once pickElm is set, because
            // the first candidate with a manager is taken unconditionally.
            int nowMachineCount = -1;
            int nowVmCount = -1;
            int nowFree = -1;
            int Capacity = -1;
            GetTargetGroupAndServerListElm pickElm = null;

            try
            {
                foreach (GetTargetGroupAndServerListElm vmElm in vmElmList)
                {
                    int freeCapacity = 0;
                    int machineCount = 0;
                    int usedCount = 0;

                    int temmCapacity = 0;
                    int vcCapacity = 0;

                    Machine vms = vmElm.PhysicalServer;
                    // Tries the manager types in this fixed order and keeps the first type that
                    // yields any manager for the physical server; servers with none of them are
                    // skipped.
                    ManagerCollection vcCollection = DataAccess.Manager.Enumerate(vms, ManagerType.VIRTUAL_CENTER);

                    if (vcCollection.Count <= 0)
                        vcCollection = DataAccess.Manager.Enumerate(vms, ManagerType.MANAGEMENT_SERVER);
                    if (vcCollection.Count <= 0)
                        vcCollection = DataAccess.Manager.Enumerate(vms, ManagerType.HYPERV_MANAGER);
                    if (vcCollection.Count <= 0)
                        vcCollection = DataAccess.Manager.Enumerate(vms, ManagerType.HYPERV_JOINED_CLUSTER_MOD_MANAGER);
                    if (vcCollection.Count <= 0)
                        vcCollection = DataAccess.Manager.Enumerate(vms, ManagerType.XENSERVER_MANAGER);

                    if (vcCollection.Count > 0)
                    {
                        // VC側の機体を取得
                        Manager vc = vcCollection[0];
                        Machine vcMachine = DataAccess.Machine.Read(vc.InstalledMachineId);

                        // usedCount sums the Capacity of every machine returned for the manager,
                        // and machineCount is how many there are.
                        MachineCollection test = DataAccess.Machine.Enumerate(vc);
                        machineCount = test.Count;
                        foreach (Machine m in test)
                        {
                            usedCount += m.Capacity;
                        }

                        temmCapacity = vmElm.PhysicalServer.Capacity;
                        vcCapacity = vcMachine.Capacity;

                        // Example: a manager host with Capacity 100 and managed machines of 30 and
                        // 40 gives usedCount 70 and freeCapacity 30.
                        freeCapacity = vcCapacity - usedCount;

                        // 最初は必ず入る 以降は条件判断
                        if (pickElm == null ||
                            nowFree > freeCapacity ||
                            (nowFree == freeCapacity && (nowVmCount < usedCount ||
                                                      (nowVmCount == usedCount && (nowMachineCount < machineCount ||
                                                                                    (nowMachineCount == machineCount && Capacity > temmCapacity))))))
                        {
                            // Against a current pick with free 30, a candidate with free 20 wins;
                            // one with free 30 wins only with a larger usedCount, then a larger
                            // machineCount, then a smaller physical server Capacity. A full tie
                            // keeps the earlier entry.
                            pickElm = vmElm;
                            Capacity = temmCapacity;
                            nowVmCount = usedCount;
                            nowMachineCount = machineCount;
                            nowFree = freeCapacity;
                        }
                    }
                }
                foundId["DeleteVM"] = pickElm;
            }
            catch (DataAccessException)
            {
                // A data access or argument error stops the scan but still stores the best
                // candidate found so far, which is null if the error came before any pick.
                foundId["DeleteVM"] = pickElm;
            }
            catch (ArgumentException)
            {
                foundId["DeleteVM"] = pickElm;
            }

            return true;
        }
    }
}
