using System;
using System.Collections.Generic;
using Xunit;
using ZenvoNor.ActionSequence;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.ActionSequenceParts
{
    // 022's parts lock what they write before a sequence invokes them (032 ASLockManager): another job then can't lock
    // it for the same work until they are unlocked.
    public class PartLockTests : IDisposable
    {
        // The reservation table that the parts reserve their targets in, which the service holds in Host mode.
        private readonly Reservation host;

        public PartLockTests()
        {
            try { this.host = new Reservation(MappedFileMode.Host); }
            catch (System.IO.IOException) { } // another host (a running service) holds the table
        }

        public void Dispose()
        {
            if (this.host != null) this.host.Dispose();
        }

        // 95.31: a second job's SetDegradedStatus on the same machine is refused while the first holds it (both took
        // read locks and wrote the machine's status at once).
        [Fact]
        public void SetDegradedStatusHoldsItsMachineAgainstAnotherJobsSetDegradedStatus()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            var machine = new M.Machine { Identifier = Guid.NewGuid(), Name = "lock-part-" + Guid.NewGuid().ToString("N").Substring(0, 6), ManagedStatus = ManagedStatus.Managed };
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Machine>().Create(machine);
                tx.Commit();
            }
            var first = new ZenvoNor.ActionSequence.Parts.SetDegradedStatus();
            var second = new ZenvoNor.ActionSequence.Parts.SetDegradedStatus();
            first.SetPartsParameter("lock-part-1", 1, new Dictionary<string, object> { { "Machine", machine } });
            second.SetPartsParameter("lock-part-2", 1, new Dictionary<string, object> { { "Machine", machine } });
            first.Lock();
            try
            {
                Assert.Throws<LockResourceException>(() => second.Lock());
            }
            finally
            {
                second.Unlock();
                first.Unlock();
                using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.Machine>().Delete(machine);
                    tx.Commit();
                }
            }
        }

        // 95.29: ModifyManager locks a manager of type All that lists no managers (its lock ran only for each listed one).
        [Fact]
        public void ModifyManagerLocksAnAllManagerThatListsNoManagers()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            var manager = new M.Manager { Type = ManagerType.All, HostName = "lock-all-" + Guid.NewGuid().ToString("N").Substring(0, 6) };
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Manager>().Create(manager);
                tx.Commit();
            }
            var part = new ZenvoNor.ActionSequence.Parts.ModifyManager();
            part.SetPartsParameter("lock-part-3", 1, new Dictionary<string, object> { { "Manager", manager }, { "UpdatePassword", false } });
            bool free;
            part.Lock();
            try
            {
                free = ASLockManager.GetInstance().CanLock("lock-part-4", manager.Identifier, ASLockManager.LockAction.Read);
            }
            finally
            {
                part.Unlock();
                using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.Manager>().Delete(manager);
                    tx.Commit();
                }
            }
            Assert.False(free);
        }
    }
}
