using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;
using ZenvoNor;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Tests.DataAccess
{
    // ReserveResource (008) reserves models in the host's reservation table, which the service
    // holds in Host mode; callers (041, 022, 053) retry on InvalidOperationException.
    public class ReserveResourceTests : IDisposable
    {
        private readonly Reservation host;

        public ReserveResourceTests()
        {
            try { this.host = new Reservation(MappedFileMode.Host); }
            catch (IOException) { } // another host (a running service) holds the table
        }

        public void Dispose()
        {
            if (this.host != null) this.host.Dispose();
        }

        private static ZenvoNor.Model.Machine NewMachine()
        {
            return new ZenvoNor.Model.Machine { Identifier = Guid.NewGuid() };
        }

        private static ZenvoNor.Model.Reservation Read(Guid id)
        {
            using (var table = new Reservation(MappedFileMode.Client)) return table.Read(id);
        }

        [Fact]
        public void AReservationHoldsTheModelAgainstOthersUntilDisposed()
        {
            var machine = NewMachine();
            using (new ReserveResource(machine))
            {
                Assert.NotNull(Read(machine.Identifier));
                var other = Task.Run(() => new ReserveResource(machine));
                Assert.Throws<InvalidOperationException>(() => other.GetAwaiter().GetResult());
            }
            Assert.Null(Read(machine.Identifier));
            using (new ReserveResource(machine)) { }
        }

        [Fact]
        public void AConflictOnOneModelReleasesTheOnesAlreadyTaken()
        {
            ZenvoNor.Model.Machine free = NewMachine(), held = NewMachine();
            using (new ReserveResource(held))
            {
                Assert.Throws<InvalidOperationException>(() => new ReserveResource(free, held));
                Assert.Null(Read(free.Identifier));
            }
        }
    }
}
