using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Win32;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.ActionSequenceParts
{
    // 022's SyncLDAPUser as the service runs it (the connector's ReflectLDAPUserInformation order):
    // the stand-alone part has 026's InformationCollectors bind as the user to the directory of
    // the LDAP settings (LdapConfig.xml, registry base\LDAP), here Debian's slapd on 127.0.0.1
    // with a directory of its own, and update the user's LDAP account in the CMDB. A wrong
    // password fails the action and leaves the account as it was.
    public class SyncLDAPUserTests : IDisposable
    {
        private const string LdapKey = @"SOFTWARE\CALTETIX\PVM\base\LDAP";
        private readonly string folder = Path.Combine(Path.GetTempPath(), "zn-ldap-" + Guid.NewGuid().ToString("N"));
        private readonly object previousPath;
        private readonly Process slapd;
        private readonly M.UserAccount account = new M.UserAccount();
        private readonly string userDn;

        public SyncLDAPUserTests()
        {
            account.Name = "ldap-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            userDn = "uid=" + account.Name + ",dc=zenvonor,dc=test";
            Directory.CreateDirectory(Path.Combine(folder, "db"));
            int port = FreePort();
            string conf = Path.Combine(folder, "slapd.conf");
            File.WriteAllText(conf,
                "include /etc/ldap/schema/core.schema\ninclude /etc/ldap/schema/cosine.schema\ninclude /etc/ldap/schema/inetorgperson.schema\n" +
                "modulepath /usr/lib/ldap\nmoduleload back_mdb\ndatabase mdb\nsuffix \"dc=zenvonor,dc=test\"\n" +
                "rootdn \"cn=admin,dc=zenvonor,dc=test\"\ndirectory " + Path.Combine(folder, "db") + "\n");
            File.WriteAllText(Path.Combine(folder, "init.ldif"),
                "dn: dc=zenvonor,dc=test\nobjectClass: dcObject\nobjectClass: organization\ndc: zenvonor\no: ZenvoNor\n\n" +
                "dn: " + userDn + "\nobjectClass: inetOrgPerson\nuid: " + account.Name + "\ncn: " + account.Name + "\nsn: Test\n" +
                "mail: " + account.Name + "@zenvonor.test\ndescription: directory user\nuserPassword: dirpass\n");
            using (Process add = Process.Start(new ProcessStartInfo("slapadd", "-f " + conf + " -l " + Path.Combine(folder, "init.ldif")) { UseShellExecute = false }))
            {
                add.WaitForExit();
                Assert.Equal(0, add.ExitCode);
            }
            slapd = Process.Start(new ProcessStartInfo("slapd", "-d 0 -f " + conf + " -h ldap://127.0.0.1:" + port + "/") { UseShellExecute = false });
            WaitForPort(port);

            File.WriteAllText(Path.Combine(folder, "LdapConfig.xml"),
                "<LdapConfig><Version>1</Version><LDAP><General><Name>test</Name><Enable>true</Enable></General>" +
                "<Connection><LDAPType>0</LDAPType><Host>127.0.0.1</Host><Port>" + port + "</Port>" +
                "<UserDnPattern>uid={0},dc=zenvonor,dc=test</UserDnPattern></Connection></LDAP></LdapConfig>");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(LdapKey))
            {
                previousPath = key.GetValue("ConfigFilePath");
                key.SetValue("ConfigFilePath", folder);
            }

            ZenvoNor.ActionSequence.ActionSequenceJobMain.Instance.Load();
            ListenerRegistry.GetInstance(typeof(IJobListener)).AddListener(JobListener.Instance);
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            account.Type = UserType.Web;
            account.CertificationType = CertificationType.Ldap;
            account.Authority = UserAccountType.View;
            account.Password = ZenvoNor.Encoding.Encode("cached");
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.UserAccount>().Create(account);
                tx.Commit();
            }
        }

        public void Dispose()
        {
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.UserAccount>().Delete(account);
                tx.Commit();
            }
            ListenerRegistry.GetInstance(typeof(IJobListener)).RemoveListener(JobListener.Instance);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(LdapKey))
            {
                if (previousPath == null) key.DeleteValue("ConfigFilePath", false); else key.SetValue("ConfigFilePath", previousPath);
            }
            slapd.Kill();
            slapd.WaitForExit();
            Directory.Delete(folder, true);
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void WaitForPort(int port)
        {
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (TcpClient client = new TcpClient("127.0.0.1", port)) { return; }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("slapd did not listen on " + port);
        }

        private ActionFrame Run(string password)
        {
            Job job = new Job(new EventBase[] { new ResourceEvent() },
                ActionOrder.SyncLDAPUserOrder(Guid.Empty, 0, new M.SyncLDAPLoginUserInfo(account.Name, password)));
            job.DoJob(true);
            ActionFrame frame = job.GetActionFrame()[0];
            Assert.True(frame.Resulted);
            return frame;
        }

        private M.UserAccount Stored()
        {
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                return tx.GetDao<Dao.UserAccount>().Read(account.Identifier);
            }
        }

        [Fact]
        public void TheSyncBindsAsTheUserAndUpdatesItsAccountAndAWrongPasswordChangesNothing()
        {
            Assert.NotNull(Run("wrong").HappenedException);
            Assert.Equal("cached", ZenvoNor.Encoding.Decode(Stored().Password));

            Assert.Null(Run("dirpass").HappenedException);
            M.UserAccount stored = Stored();
            Assert.Equal("dirpass", ZenvoNor.Encoding.Decode(stored.Password));
            Assert.Equal(userDn, stored.DomainName);
            Assert.Equal(account.Name + "@zenvonor.test", stored.EmailAddress);
            Assert.NotNull(stored.CertificatedDate);
        }
    }
}
