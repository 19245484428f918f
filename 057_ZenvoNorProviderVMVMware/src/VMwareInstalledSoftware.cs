/*
 * Creates installed-software models in three ways. A VM gives its guest operating system, with an
 * empty version. A host gives its hypervisor product, with the version and build. A machine gives
 * an entry whose type, name and version are supplied by the caller. The VM and host variants are
 * always typed OperatingSystem, and GetOperatingSystem returns the name only for that type.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    public class VMwareInstalledSoftware : InstalledSoftwareStructure
    {
        #region private Constructor

        private VMwareInstalledSoftware(VirtualMachine vm)
            : base()
        {
            Model.Type = SoftwareType.OperatingSystem;
            Model.Name = vm.GuestFullName;
            Model.Version = string.Empty;
        }
        private VMwareInstalledSoftware(HostSystem host)
            : base()
        {
            Model.Type = SoftwareType.OperatingSystem;
            Model.Name = host.Product.name;
            // Version combines product version and build, for example "7.0.3 Build-12345".
            Model.Version = host.Product.version + " Build-" + host.Product.build;
        }

        /// <summary>
        /// This is the only constructor that sets TargetId, taken from the caller's machine
        /// identifier.
        /// </summary>
        private VMwareInstalledSoftware(Guid targetId, SoftwareType type, string name, string version)
        {
            Model.TargetId = targetId;
            Model.Type = type;
            Model.Name = name;
            Model.Version = version;
        }

        #endregion
        #region internal method
        /// <summary>
        /// ソフトウェアがOSかどうかを判定する
        /// </summary>
        /// <returns>OSならサフトウェア名、OSでなければnull</returns>
        internal string GetOperatingSystem()
        {
            if (Model.Type == SoftwareType.OperatingSystem)
            {
                return Model.Name;
            }

            return null;
        }
        #endregion

        #region public static Method
        internal static VMwareInstalledSoftware Convert(VirtualMachine vm)
        {
            Logger.Information.Trace5("called : " + vm.Name);

            var sw = new VMwareInstalledSoftware(vm);

            return sw;
        }
        /// <summary>
        /// Any exception while building from the host, such as missing product data, is swallowed
        /// and null is returned.
        /// </summary>
        internal static VMwareInstalledSoftware Convert(HostSystem host)
        {
            try
            {
                Logger.Information.Trace5("called : " + host.Name);
                var sw = new VMwareInstalledSoftware(host);
                return sw;
            }
            catch { }

            return null;
        }
        internal static VMwareInstalledSoftware Convert(Machine machine,
                                                        SoftwareType type,
                                                        string name,
                                                        string version)
        {
            // Only the name and version are logged, not the target machine.
            Logger.Information.Trace5("called: {0}/{1}", name, version);

            var sw = new VMwareInstalledSoftware(machine.Identifier, type, name, version);

            return sw;
        }
        #endregion
    }
}
