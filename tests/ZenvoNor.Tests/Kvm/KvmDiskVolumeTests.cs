using System.Xml.Linq;

using Xunit;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Tests.Kvm
{
    // The disk jobs make a VM's disk as a volume of a storage pool from the XML that
    // LibvirtStorageVolume.CreateXml builds: a file volume in a directory pool gets a target
    // format, raw when none is asked for. libvirt's test driver holds the directory pool
    // "default-pool".
    public class KvmDiskVolumeTests
    {
        private static byte[] Z(string s) { return System.Text.Encoding.UTF8.GetBytes(s + "\0"); }

        [Theory]
        [InlineData(null, "raw")]
        [InlineData("qcow2", "qcow2")]
        public void DiskVolumeIsCreatedInTheDirectoryPoolWithItsFormat(string format, string expected)
        {
            VirConnectPtr conn = LibvirtWrapperBase.virConnectOpen(Z("test:///default"));
            try
            {
                VirStoragePoolPtr ptr = LibvirtWrapperBase.virStoragePoolLookupByName(conn, Z("default-pool"));
                var pool = new LibvirtStoragePool("default-pool", ptr);
                string xml = LibvirtStorageVolume.CreateXml("disk-" + expected, 1073741824UL, 0UL, format, pool);

                VirStorageVolPtr vol = LibvirtWrapperBase.virStorageVolCreateXML(ptr, Z(xml), 0);
                Assert.False(vol.IsInvalid, vol.IsInvalid ? VirErrorPtr.GetMessage(LibvirtWrapperBase.virGetLastError().Value) : null);
                XElement made = XElement.Parse(LibvirtWrapperBase.Convert(LibvirtWrapperBase.virStorageVolGetXMLDesc(vol, 0)));
                Assert.Equal("1073741824", (string)made.Element("capacity"));
                Assert.Equal(expected, (string)made.Element("target").Element("format").Attribute("type"));
            }
            finally
            {
                LibvirtWrapperBase.virConnectClose(conn);
            }
        }
    }
}
