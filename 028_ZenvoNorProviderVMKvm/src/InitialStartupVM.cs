/*
 * Powers on a VM exactly as PowerOn does; it only adds a CustomProfile that is stored and exposed,
 * and this class itself never reads it.
 */
namespace ZenvoNor.Provider.VM.Kvm
{
    using ZenvoNor;
    using ZenvoNor.Model;

    public class InitialStartupVM : PowerOn, IInitialStartupVM, IOperation
    {
        private CustomProfile customProfile;

        public Machine VM
        {
            get { return this.Machine; }
        }

        public CustomProfile CustomProfile
        {
            get { return this.customProfile; }
        }

        public InitialStartupVM(Manager manager, Machine machine, CustomProfile customProfile)
            : base(manager, machine)
        {
            this.customProfile = customProfile;
        }
    }
}
