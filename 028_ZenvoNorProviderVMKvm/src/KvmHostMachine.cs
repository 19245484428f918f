/*
 * Assembles a KVM host machine's configuration from a live connection. Convert refreshes node
 * information, builds the machine model, installed software and parts, then, when a stored machine
 * is given or found by Uuid, zeroes CPU and memory parts whose stored sub-status has certain flags
 * set. Finally it attaches the host manager with its switches and, when updateVM is true, its VMs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using Converter = ZenvoNor.Provider.VM.Kvm.Converter;

namespace ZenvoNor.Provider.VM.Kvm
{
    using Logger = ZenvoNor.Provider.VM.Kvm.Libvirt.Logger;

    /// <summary>
    /// VMホスト構成情報クラスです
    /// </summary>
    public class KvmHostMachine : VMServerMachineStructure
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model">機器モデルクラス</param>
        private KvmHostMachine(Model.Machine model)
            : base(model)
        {
        }

        /// <summary>
        /// 機器情報取得
        /// </summary>
        /// <param name="vmServerManager">VMホスト管理情報オブジェクト</param>
        /// <param name="connection">コネクション</param>
        /// <param name="machine">物理サーバー情報</param>
        /// <param name="updateVM">VM情報更新フラグ</param>
        /// <returns></returns>
        internal static KvmHostMachine Convert(Model.Manager vmServerManager, KvmConnection connection, Model.Machine machine, bool updateVM = false)
        {
            Logger.Trace.Log("Convert Start: {0}", vmServerManager.HostName);
            // Must run first: ToMachine, KvmPartsGroup and the other conversions read
            // connection.Node.
            connection.UpdateNode(RequiredNodeInfo.Collect);
            var model = Converter.ToMachine(connection.Node);
            var obj = new KvmHostMachine(model);
            obj.InstalledSoftware = KvmInstalledSoftware.Convert(connection);
            obj.PartsGroup = KvmPartsGroup.Convert(connection);

            if (machine == null)
            {
                // Falls back to the stored machine with the same Uuid; if none is found, FixParts
                // is skipped and parts keep their live values.
                machine = DaoUtility.GetMachineByUuid(model.Uuid);
            }
            if (machine != null)
            {
                obj.FixParts(machine);
            }

            obj.VMServerManager = KvmHostManager.Convert(connection, vmServerManager, updateVM);
            Logger.Trace.Log("Convert End: {0}", vmServerManager.HostName);
            
            return obj;
        }

        private void FixParts(Model.Machine machine)
        {
            ClearParts(DaoUtility.GetCpus(machine));
            ClearParts(DaoUtility.GetMemory(machine));
        }

        private void ClearParts(List<Model.Parts> parts)
        {
            foreach (var p in parts)
            {
                // Tests bits 0xff0000 of ManagedSubStatus while ignoring 0x400000; for example
                // 0x410000 masks to 0x010000 and the part is zeroed, while 0x400000 alone masks to
                // 0 and the part is kept.
                if (((int)p.ManagedSubStatus & ~0x400000 & 0xff0000) != 0)
                {
                    // Only the first live part with the same Name is changed.
                    var cpu = PartsGroup.PartsCollection.FirstOrDefault(
                        s => s.Model.Name.Equals(p.Name));
                    if (cpu != null && cpu.Model != null)
                    {
                        // The part stays in PartsCollection; only its Spec and Quantity become 0.
                        cpu.Model.Spec = 0;
                        cpu.Model.Quantity = 0;
                    }
                }
            }
        }
    }
}
