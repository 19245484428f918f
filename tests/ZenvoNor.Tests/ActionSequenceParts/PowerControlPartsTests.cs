using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;
using ZenvoNor.ActionSequence;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using ZenvoNor.Tests.Kvm;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.ActionSequenceParts
{
    // 022's power control part run as the service runs it: the job hands the action order to the
    // action sequence engine, which reads the sequence file and runs PowerOffTarget with the
    // order's TargetMachine. The part makes a power-off unit for the machine; the unit takes the
    // power-off operations the providers offer for the machine's managers (the KVM provider, as a
    // service with that provider loaded has it, over libvirt's test driver) and records the
    // result in the CMDB. A machine no provider can power off fails the action with the unit's
    // message.
    public class PowerControlPartsTests : IClassFixture<LibvirtDaemon>, IDisposable
    {
        private const string Sequence =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<ActionSequence>\n" +
            "  <Description CultureInfo=\"en\">Power the machines off</Description>\n" +
            "  <Summary>\n" +
            "    <Syntax>\n" +
            "      <Parameter Name=\"TargetMachines\" Category=\"Model.Machine[]\" Usage=\"IN\" />\n" +
            "      <Parameter Name=\"TargetMachine\" Category=\"Model.Machine\" Usage=\"TARGET\" />\n" +
            "      <Parameter Name=\"RequestOnly\" Category=\"System.Boolean\" Usage=\"IN\" />\n" +
            "    </Syntax>\n" +
            "    <Variable />\n" +
            "  </Summary>\n" +
            "  <Action Method=\"Parts\" Stage=\"1\">\n" +
            "    <Function>PowerOffTarget</Function>\n" +
            "    <Parameter>TargetMachines</Parameter>\n" +
            "    <Parameter>TargetMachine</Parameter>\n" +
            "    <Parameter>RequestOnly</Parameter>\n" +
            "  </Action>\n" +
            "  <Exception />\n" +
            "  <Archives />\n" +
            "</ActionSequence>\n";

        private static readonly Guid TestDomainUuid = new Guid("6695eb01-f6a4-8304-79aa-97f2502e193f");
        private static readonly FieldInfo Providers = typeof(OperationFactory).GetField("providerList", BindingFlags.NonPublic | BindingFlags.Static);

        private readonly string folder = Path.Combine(Path.GetTempPath(), "zn-power-" + Guid.NewGuid().ToString("N"));
        private readonly object previousPath;
        private readonly object previousProviders;
        private readonly VirConnectPtr conn;
        private readonly M.Manager host = new M.Manager();
        private readonly M.Manager kvm = new M.Manager();
        private readonly M.Machine vm = new M.Machine();

        public PowerControlPartsTests(LibvirtDaemon daemon)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "UnregisterPortToVLAN.xml"), Sequence);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\CALTETIX\PVM\ActionSequence"))
            {
                previousPath = key.GetValue("ASPath");
                key.SetValue("ASPath", folder);
            }
            ActionSequenceJobMain.Instance.Load();
            ListenerRegistry.GetInstance(typeof(IJobListener)).AddListener(JobListener.Instance);

            // The providers the service loaded: the KVM provider.
            previousProviders = Providers.GetValue(null);
            Providers.SetValue(null, new List<IProvider> { new KvmProvider() });

            // libvirt's test driver keeps its state while a connection is open.
            conn = LibvirtWrapperBase.virConnectOpen(System.Text.Encoding.UTF8.GetBytes(daemon.Url.AbsoluteUri + "\0"));
            Assert.False(conn.IsInvalid);
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            host.Identifier = Guid.NewGuid();
            host.Type = ManagerType.VMServer;
            // The provider keeps one connection per host name; this host's is this daemon's.
            host.HostName = "localhost";
            host.Url = daemon.Url;
            kvm.Identifier = Guid.NewGuid();
            kvm.Type = ManagerType.Kvm;
            kvm.HostName = "kvm-" + kvm.Identifier.ToString("N").Substring(0, 8);
            vm.Name = "test";
            vm.Uuid = TestDomainUuid;
            vm.Type = MachineType.VM | MachineType.KvmVirtualMachine;
            vm.PowerStatus = PowerStatus.On;
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Manager>().Create(host);
                tx.GetDao<Dao.Manager>().Create(kvm);
                tx.GetDao<Dao.Machine>().Create(vm);
                tx.GetDao<Dao.Machine>().Connect(host, vm, vm.Uuid.ToString());
                tx.GetDao<Dao.Machine>().Connect(kvm, vm, vm.Uuid.ToString());
                tx.Commit();
            }
        }

        public void Dispose()
        {
            // The provider keeps its connection to the host, so the domain is put back running.
            if (DomainState() == VirDomainState.VIR_DOMAIN_SHUTOFF) LibvirtWrapperBase.virDomainCreate(Domain());
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.ManagerRelation>().DeleteRelated(vm.Identifier);
                tx.GetDao<Dao.Machine>().Delete(vm);
                tx.GetDao<Dao.Manager>().Delete(kvm);
                tx.GetDao<Dao.Manager>().Delete(host);
                tx.Commit();
            }
            LibvirtWrapperBase.virConnectClose(conn);
            Providers.SetValue(null, previousProviders);
            ListenerRegistry.GetInstance(typeof(IJobListener)).RemoveListener(JobListener.Instance);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\CALTETIX\PVM\ActionSequence"))
            {
                if (previousPath == null) key.DeleteValue("ASPath", false); else key.SetValue("ASPath", previousPath);
            }
            Directory.Delete(folder, true);
        }

        private static ActionFrame Run(M.Machine machine)
        {
            ActionOrder order = new ActionOrder(Guid.Empty, 0, "UnregisterPortToVLAN", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "TargetMachines", ActionParameterType.Object, null),
                new ActionParameter(1, "TargetMachine", ActionParameterType.Object, machine),
                new ActionParameter(2, "RequestOnly", ActionParameterType.Bool, false));
            Job job = new Job(new EventBase[] { new ResourceEvent() }, order);
            job.DoJob(true);
            ActionFrame frame = job.GetActionFrame()[0];
            Assert.True(frame.Resulted);
            return frame;
        }

        private VirDomainPtr Domain()
        {
            return LibvirtWrapperBase.virDomainLookupByName(conn, System.Text.Encoding.UTF8.GetBytes("test\0"));
        }

        private VirDomainState DomainState()
        {
            VirDomainPtr dom = Domain();
            var info = new VirDomainInfo();
            Assert.Equal(0, LibvirtWrapperBase.virDomainGetInfo(dom, info));
            dom.Free();
            return info.state;
        }

        [Fact]
        public void ThePowerOffPartPowersTheMachineOffThroughItsProviderAndRecordsIt()
        {
            ActionFrame frame = Run(vm);

            Assert.Null(frame.HappenedException);
            Assert.Equal(VirDomainState.VIR_DOMAIN_SHUTOFF, DomainState());
            M.Machine stored = ZenvoNor.DataAccess.Machine.Read(vm.Identifier);
            Assert.Equal(PowerStatus.Off, stored.PowerStatus);
            Assert.Equal(OperatingSystemStatus.Off, stored.OperatingSystemStatus);
        }

        [Fact]
        public void AMachineNoProviderCanPowerOffFailsTheAction()
        {
            M.Machine bare = new M.Machine();
            bare.Name = "bare-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            bare.Type = MachineType.VM;
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Machine>().Create(bare);
                tx.Commit();
            }
            try
            {
                ActionFrame frame = Run(bare);

                Assert.NotNull(frame.HappenedException);
                Assert.Contains(bare.Name, frame.HappenedException.Message);
                Assert.Equal(VirDomainState.VIR_DOMAIN_RUNNING, DomainState());
            }
            finally
            {
                using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.Machine>().Delete(bare);
                    tx.Commit();
                }
            }
        }
    }
}
