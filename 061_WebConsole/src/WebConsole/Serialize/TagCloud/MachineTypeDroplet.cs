/*
 * Translates a machine-type keyword into localized tag text through a one-to-one switch over nine
 * MachineType values. There is no AbnormalityInfo override, so the base method keeps every
 * machine-type tag normal.
 */
namespace WebConsole.Serialize.TagCloud
{
    using ZenvoNor;
    using WebConsole.Web.Util;

    public class MachineTypeDroplet : TALTANORTagCloudDroplet
    {
        public override string GetDisplay()
        {
            MachineType val = (MachineType)TALTANORUtility.ConvertStringToEnum(typeof(MachineType), this.Keyword);
            switch (val)
            {
                case MachineType.Unitary:
                    return Resources.Messages.Tag_MachineType_Unitary;

                case MachineType.Blade:
                    return Resources.Messages.Tag_MachineType_Blade;

                case MachineType.VirtualMachine:
                    return Resources.Messages.Tag_MachineType_VirtualMachine;

                case MachineType.LostVirtualMachine:
                    return Resources.Messages.Tag_MachineType_LostVirtualMachine;

                case MachineType.VMServer:
                    return Resources.Messages.Tag_MachineType_VMServer;

                case MachineType.HyperV:
                    return Resources.Messages.Tag_MachineType_HyperV;

                case MachineType.Xen:
                    return Resources.Messages.Tag_MachineType_Xen;

                case MachineType.VMware:
                    return Resources.Messages.Tag_MachineType_VMware;

                case MachineType.Kvm:
                    return Resources.Messages.Tag_MachineType_Kvm;

                // Any value without its own case, including an enum member added later, shows the
                // Tag_MachineType_None text until a case is written for it.
                default:
                    return Resources.Messages.Tag_MachineType_None;        
            }
        }
    }
}
