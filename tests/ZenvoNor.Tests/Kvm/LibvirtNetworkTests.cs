using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Xunit;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Tests.Kvm
{
    // ConfigureNetwork's host side: the provider builds the bridge XML that it defines on the host
    // and reads the host's networks through LibvirtNetwork. libvirt's test driver (test:///default)
    // holds a network "default" without port groups. (Its interfaces can't be read back here: the
    // test driver refuses the INACTIVE flag that LibvirtInterface asks with.)
    public class LibvirtNetworkTests
    {
        private static byte[] Z(string s) { return System.Text.Encoding.UTF8.GetBytes(s + "\0"); }

        [Fact]
        public void BondBridgeSpecIsAcceptedByLibvirtWithEachNicEnslavedInOrder()
        {
            var nics = new List<LibvirtInterface>
            {
                new LibvirtInterface(XElement.Parse("<interface type='ethernet' name='em2'><mac address='52:54:00:00:00:02'/></interface>")),
                new LibvirtInterface(XElement.Parse("<interface type='ethernet' name='em1'><mac address='52:54:00:00:00:01'/></interface>")),
            };
            string xml = LibvirtInterface.CreateBridgeBondXml("br7", "bond7", nics);

            XElement bond = XElement.Parse(xml).Descendants("bond").Single();
            Assert.Equal("active-backup", (string)bond.Attribute("mode"));
            Assert.Equal(new[] { "em2", "em1" }, bond.Elements("interface").Select(x => (string)x.Attribute("name")));

            VirConnectPtr conn = LibvirtWrapperBase.virConnectOpen(Z("test:///default"));
            try
            {
                Assert.False(LibvirtWrapperBase.virInterfaceDefineXML(conn, Z(xml), 0).IsInvalid);
                Assert.False(LibvirtWrapperBase.virInterfaceLookupByName(conn, Z("br7")).IsInvalid);
            }
            finally
            {
                LibvirtWrapperBase.virConnectClose(conn);
            }
        }

        [Fact]
        public void NetworkWithoutPortGroupsHasNone()
        {
            VirConnectPtr conn = LibvirtWrapperBase.virConnectOpen(Z("test:///default"));
            try
            {
                var net = new LibvirtNetwork("default", LibvirtWrapperBase.virNetworkLookupByName(conn, Z("default")));
                Assert.NotEqual(Guid.Empty, net.Uuid);
                Assert.False(net.HasPortGroup("default"));
            }
            finally
            {
                LibvirtWrapperBase.virConnectClose(conn);
            }
        }
    }
}
