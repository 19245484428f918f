/*
 * Builds NIC parts for host node devices and for VM virtual NICs, each numbered by an index the
 * caller supplies. For a VM NIC, any inbound and outbound bandwidth settings are added as traffic
 * shaping policies on the part.
 */
using System;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using Converter = ZenvoNor.Provider.VM.Kvm.Converter;

namespace ZenvoNor.Provider.VM.Kvm
{
    using Logger = ZenvoNor.Provider.VM.Kvm.Libvirt.Logger;

    /// <summary>
    /// NICクラスです
    /// </summary>
    public class KvmNic : PartsStructure
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model">機器モデルクラス</param>
        private KvmNic(Model.Parts model)
            : base(model)
        {
        }

        /// <summary>
        /// 機器情報取得
        /// </summary>
        /// <param name="index"></param>
        /// <param name="nic"></param>
        /// <returns></returns>
        internal static KvmNic Convert(int index, LibvirtNodeDevice nic)
        {
            Logger.TraceAll.Log("Nic: {0}", nic.Address);
            var obj = new KvmNic(Converter.ToPartsNic(index, nic));
            return obj;
        }

        /// <summary>
        /// 機器情報取得
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <param name="nic">NIC情報</param>
        /// <returns>nic</returns>
        internal static KvmNic Convert(int index, LibvirtVNic nic)
        {
            Logger.TraceAll.Log("Nic: {0} {1} {2} {3} {4}",
                nic.Address, nic.Network, nic.PortGroup, nic.Model, nic.IsDown);
            var self = new KvmNic(Converter.ToPartsNic(index, nic));

            // Gives zero, one or two policies, one per direction set on the NIC, and each is added
            // to the part.
            var policy = KvmTrafficShapingPolicy.Convert(nic);
            policy.ForEach(x =>
                {
                    self.TrafficShapingPolicyCollection.Add(x);
                });
            return self;
        }
    }
}
