/*
 * Builds and validates the libvirt connection URI for a KVM host on top of the shared libvirt
 * wrapper. A URI configured on the manager is checked and used as is. Otherwise one is assembled
 * from the registry transport, the host name and an optional port, always ending in the system
 * path. GetVM then resolves a configuration machine to its libvirt domain by UUID.
 */
using System;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.Kvm
{
    class KvmConnection : LibvirtWrapper
    {
        static readonly string KEY_TRANSPORT = "Transport";
        /// <summary>
        /// Used when the registry has no Transport value or an empty one.
        /// </summary>
        static readonly string defaultTransport = "tcp";

        internal KvmConnection(Model.Manager manager)
            : base(manager)
        {}

        protected override void SetUri(Model.Manager manager)
        {
            if (manager.Url != null)
            {
                CheckUri(manager.Url);
                uri = manager.Url;
            }
            else
            {
                string transport = KvmOperation.GetRegistryString(KEY_TRANSPORT, defaultTransport);
                CheckTransport(transport);
                string hostport = string.Empty;
                if (manager.PortNo > 0)
                {
                    hostport = ":" + manager.PortNo;
                }
                uri = new Uri(string.Format("{0}+{1}://{2}{3}/{4}", DRIVER_QEMU, transport, hostName, hostport, "system"));
            }
        }

        /// <summary>
        /// Accepts a scheme that equals DRIVER_QEMU exactly, or DRIVER_QEMU followed by "+" and a
        /// supported transport. A bare "+" with nothing after it, or any other prefix, throws.
        /// </summary>
        private void CheckUri(Uri url)
        {
            if (url.Scheme != null)
            {
                if (!url.Scheme.StartsWith(DRIVER_QEMU))
                {
                    throw new OperationException(Resources.MSG_INVALID_URL_FORMAT);
                }
                else if (url.Scheme.Length > DRIVER_QEMU.Length)
                {
                    if (!url.Scheme.Substring(DRIVER_QEMU.Length, 1).Equals("+")
                    || url.Scheme.Length == DRIVER_QEMU.Length + 1)
                    {
                        throw new OperationException(Resources.MSG_INVALID_URL_FORMAT);
                    }
                    else
                    {
                        CheckTransport(url.Scheme.Substring(DRIVER_QEMU.Length + 1));
                    }
                }
            }
        }

        private void CheckTransport(string tranport)
        {
            // Exact, case-sensitive comparison against the two supported transport names.
            if (!tranport.Equals(TRANSPORT_TCP) && !tranport.Equals(TRANSPORT_TLS))
            {
                throw new OperationException(string.Format(Resources.MSG_TRANSPORT_UNSUPORTED, tranport));
            }
        }

        internal LibvirtDomain GetVM(Model.Machine machine, RequiredDomainInfo r)
        {
            return GetDomain(machine.Uuid, r);
        }
    }
}
