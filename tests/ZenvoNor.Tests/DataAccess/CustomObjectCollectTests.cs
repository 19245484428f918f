using System;
using System.IO;
using System.Net;
using Microsoft.Win32;
using Xunit;
using ZenvoNor.Core;

namespace ZenvoNor.Tests.DataAccess
{
    // 041 CustomObjectManagement.Collect (the collection job of 022 CollectAll): each definition file
    // under <ConfPath>\customobject\ whose managedstatus is "on" becomes a custom object in the CMDB,
    // its identifier stored as the object's IP address; a file that is not "on" is skipped.
    public class CustomObjectCollectTests
    {
        private const string PvmKey = @"SOFTWARE\CALTETIX\PVM";

        private static string Definition(string name, string ip, string managedStatus)
        {
            return "<customobject version=\"1.0\"><name>" + name + "</name><identifier>" + ip + "</identifier>"
                + "<class>switch</class><managedstatus>" + managedStatus + "</managedstatus></customobject>";
        }

        [Fact]
        public void CollectRegistersTheDefinitionsThatAreOnWithTheirAddress()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            string conf = Path.Combine(Path.GetTempPath(), "zn-coj-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(conf, "customobject"));
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            Random random = new Random();
            string ip = "10." + random.Next(256) + "." + random.Next(256) + "." + random.Next(1, 255);
            File.WriteAllText(Path.Combine(conf, "customobject", "on.xml"), Definition("coj-" + tag, ip, "on"));
            File.WriteAllText(Path.Combine(conf, "customobject", "off.xml"), Definition("off-" + tag, "10.255.255.254", "off"));
            object previous;
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(PvmKey))
            {
                previous = key.GetValue("ConfPath");
                key.SetValue("ConfPath", conf);
            }
            try
            {
                CustomObjectManagement.Collect();
            }
            finally
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(PvmKey))
                {
                    if (previous == null) key.DeleteValue("ConfPath", false); else key.SetValue("ConfPath", previous);
                }
                Directory.Delete(conf, true);
            }

            ZenvoNor.Model.CustomObject registered = ZenvoNor.DataAccess.CustomObject.Read("coj-" + tag);
            Assert.NotNull(registered);
            Assert.Equal(IPAddress.Parse(ip), registered.IPAddress);
            Assert.Equal(ManagedStatus.Registered, registered.ManagedStatus);
            Assert.Null(ZenvoNor.DataAccess.CustomObject.Read("off-" + tag));
        }
    }
}
