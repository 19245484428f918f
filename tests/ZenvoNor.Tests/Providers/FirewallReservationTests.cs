using System;
using System.IO;
using Xunit;
using ZenvoNor;
using ZenvoNor.Provider.FirewallProvider;

namespace ZenvoNor.Tests.Providers
{
    // The firewall provider (021) holds the elements it configures in the host's reservation
    // table (the service keeps it in Host mode) under its own owner name while it works on them.
    public class FirewallReservationTests : IDisposable
    {
        private readonly Reservation host;

        public FirewallReservationTests()
        {
            try { this.host = new Reservation(MappedFileMode.Host); }
            catch (IOException) { } // another host (a running service) holds the table
        }

        public void Dispose()
        {
            if (this.host != null) this.host.Dispose();
        }

        [Fact]
        public void AnElementLockedByTheProviderIsFreeOnlyAfterItsUnlock()
        {
            var device = new ZenvoNor.Model.NetworkDevice { ElementId = Guid.NewGuid() };

            Assert.True(CmdbUtility.Lock(device));
            Assert.False(CmdbUtility.Lock(device));
            CmdbUtility.Unlock(device);
            Assert.True(CmdbUtility.Lock(device));
            CmdbUtility.UnlockAll();
            Assert.True(CmdbUtility.Lock(device));
            CmdbUtility.Unlock(device);
        }

        [Fact]
        public void AnElementReservedByAnotherOwnerIsNotReleasedByTheProvider()
        {
            var device = new ZenvoNor.Model.NetworkDevice { ElementId = Guid.NewGuid() };
            using (var table = new Reservation(MappedFileMode.Client))
            {
                Assert.True(table.TryCreate(new ZenvoNor.Model.Reservation(device.ElementId, "someone else")));
                Assert.False(CmdbUtility.Lock(device));
                CmdbUtility.Unlock(device);
                CmdbUtility.UnlockAll();
                Assert.Equal("someone else", table.Read(device.ElementId).Owner);
                table.Delete(table.Read(device.ElementId));
            }
        }
    }
}
