/*
 * Converts three kinds of network adapter into NIC parts: emulated VM adapters, synthetic VM
 * adapters and physical host adapters. The caller supplies the index that numbers them, and
 * HyperVPartsGroup starts that index at 1.
 */
using System;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;
using ZenvoNor.Provider.VM.HyperV;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVNic : PartsStructure
    {
        private HyperVNic(Parts model)
            : base(model)
        { }
        internal static HyperVNic Convert(int index, EmulatedNIC nic)
        {
            Logger.TraceAll.Log("EmulatedNIC: {0}({1})", nic.address, nic.network);
            HyperVNic nice = new HyperVNic(Converter.ToPartsNic(index, nic));
            return nice;
        }
        internal static HyperVNic Convert(int index, SyntheticNIC nic)
        {
            Logger.TraceAll.Log("SyntheticNIC: {0}({1})", nic.address, nic.network);
            HyperVNic nice = new HyperVNic(Converter.ToPartsNic(index, nic));
            // Only synthetic adapters can carry a traffic shaping policy. When the converter
            // yields none, the policy collection is left empty.
            HyperVTrafficShapingPolicy policy = HyperVTrafficShapingPolicy.Convert(nic);
            if (policy != null)
            {
                nice.TrafficShapingPolicyCollection.Add(policy);
            }
            return nice;
        }
        internal static HyperVNic Convert(int index, PhysicalNicInfo nic)
        {
            Logger.TraceAll.Log("NIC: {0}({1})", nic.Name, nic.Mac);
            HyperVNic nice = new HyperVNic(Converter.ToPartsNic(index, nic));
            return nice;
        }
    }
}
