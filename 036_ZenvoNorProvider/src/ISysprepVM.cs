/*
 * Sysprep operation exposing, read-only, the VM, a custom profile and a machine profile.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ISysprepVM : IOperation
    {
        Machine VM
        {
            get;
        }
        CustomProfile CustomProfile
        {
            get;
        }
        MachineProfile MachineProfile
        {
            get;
        }
    }
}
