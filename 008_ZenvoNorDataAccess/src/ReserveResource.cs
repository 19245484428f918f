using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// 資源を予約します。The given models are reserved in the host's reservation table
    /// (<see cref="ZenvoNor.Reservation"/>, the table the action sequences' lock agents reserve in)
    /// for as long as this object lives; Dispose releases them. When one of them is already reserved,
    /// the constructor releases what it took and throws InvalidOperationException, which callers
    /// retry on.
    /// </summary>
    public class ReserveResource : IDisposable
    {
        private readonly List<ZenvoNor.Model.Reservation> reserved = new List<ZenvoNor.Model.Reservation>();

        /// <summary>
        /// Reserves every model; null models and models without an identifier are skipped.
        /// </summary>
        public ReserveResource(params ZenvoNor.Model.ModelBase[] targets)
        {
            if (targets == null)
            {
                return;
            }

            string owner = Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture);
            IEnumerable<Guid> ids = targets.Where(t => t != null && t.ElementId != Guid.Empty).Select(t => t.ElementId).Distinct();

            using (ZenvoNor.Reservation table = new ZenvoNor.Reservation(ZenvoNor.MappedFileMode.Client))
            {
                foreach (Guid id in ids)
                {
                    ZenvoNor.Model.Reservation reservation = new ZenvoNor.Model.Reservation(id, owner);
                    if (!table.TryCreate(reservation))
                    {
                        Release(table);
                        throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "The resource {0} is reserved.", id));
                    }
                    this.reserved.Add(reservation);
                }
            }
        }

        /// <summary>
        /// Releases the reservations.
        /// </summary>
        public void Dispose()
        {
            if (this.reserved.Count == 0)
            {
                return;
            }

            using (ZenvoNor.Reservation table = new ZenvoNor.Reservation(ZenvoNor.MappedFileMode.Client))
            {
                Release(table);
            }
        }

        private void Release(ZenvoNor.Reservation table)
        {
            foreach (ZenvoNor.Model.Reservation reservation in this.reserved)
            {
                table.Delete(reservation);
            }
            this.reserved.Clear();
        }
    }
}
