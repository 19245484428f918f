using System;

using Xunit;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Tests.Kvm
{
    // The KVM provider's collect and power jobs read libvirt's structures through
    // LibvirtWrapperBase's DllImports; libvirt's built-in test driver (test:///default) answers
    // with fixed values: one node of 16 CPUs and 3 GiB, and one running domain named "test".
    public class LibvirtBindingTests
    {
        [Fact]
        public void NodeAndDomainInfoReadWithLibvirtsWidths()
        {
            VirConnectPtr conn = LibvirtWrapperBase.virConnectOpen(System.Text.Encoding.UTF8.GetBytes("test:///default\0"));
            Assert.False(conn.IsInvalid);
            try
            {
                var node = new VirNodeInfo();
                Assert.Equal(0, LibvirtWrapperBase.virNodeGetInfo(conn, node));
                Assert.Equal(16u, node.cpus);
                Assert.Equal(3145728u, node.memory);

                VirDomainPtr dom = LibvirtWrapperBase.virDomainLookupByName(conn, System.Text.Encoding.UTF8.GetBytes("test\0"));
                Assert.False(dom.IsInvalid);
                var info = new VirDomainInfo();
                Assert.Equal(0, LibvirtWrapperBase.virDomainGetInfo(dom, info));
                Assert.Equal(VirDomainState.VIR_DOMAIN_RUNNING, info.state);
                dom.Free();

                VirDomainPtr missing = LibvirtWrapperBase.virDomainLookupByName(conn, System.Text.Encoding.UTF8.GetBytes("no-such-domain\0"));
                Assert.True(missing.IsInvalid);
                Assert.Contains("not found", VirErrorPtr.GetMessage(LibvirtWrapperBase.virGetLastError().Value));
            }
            finally
            {
                LibvirtWrapperBase.virConnectClose(conn);
            }
        }
    }
}
