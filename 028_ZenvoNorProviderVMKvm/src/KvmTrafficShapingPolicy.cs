/*
 * Turns a VM NIC's bandwidth settings into traffic shaping policies. Convert returns a list
 * holding an Inbound policy when nic.Inbound is set and an Outbound policy when nic.Outbound is
 * set, in that order. The list therefore has zero, one or two entries and is returned even when
 * empty.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using Converter = ZenvoNor.Provider.VM.Kvm.Converter;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// TrafficShapingPolicyクラスです
    /// </summary>
    public class KvmTrafficShapingPolicy : TrafficShapingPolicyStructure
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model">モデルクラス</param>
        private KvmTrafficShapingPolicy(Model.TrafficShapingPolicy model) : base(model) { }

        /// <summary>
        /// 機器情報取得
        /// </summary>
        /// <param name="nic">対象</param>
        /// <returns>policy</returns>
        internal static List<KvmTrafficShapingPolicy> Convert(LibvirtVNic nic)
        {
            var ret = new List<KvmTrafficShapingPolicy>();
            // A null direction adds no policy, not an empty placeholder.
            if (nic.Inbound != null)
            {
                ret.Add(new KvmTrafficShapingPolicy(
                    Converter.ToTrafficShapingPolicy(
                        nic.Inbound, TrafficShapingType.Inbound)));
            }
            if (nic.Outbound != null)
            {
                ret.Add(new KvmTrafficShapingPolicy(
                    Converter.ToTrafficShapingPolicy(
                        nic.Outbound, TrafficShapingType.Outbound)));
            }
            return ret;
        }
    }
}
