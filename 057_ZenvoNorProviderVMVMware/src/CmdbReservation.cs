/*
 * Wraps a CMDB reservation record as a lock held for the lifetime of a disposable object. Each Get
 * overload builds a reservation model from a machine, OS service setting or installed software
 * identifier plus a fixed owner name. It then asks the supplied Reservation store to create the
 * record, and throws CmdbOperationException when creation fails. On success the caller gets an
 * instance whose Dispose deletes that same model from that same store, so a using block holds the
 * lock for its scope. IsReserved only checks whether a record exists.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
    class CmdbReservation : IDisposable
    {
        /// <summary>
        /// Owner name written into every reservation this class creates.
        /// </summary>
        const string OwnerName = "VMwareProvider";

        /// <summary>
        /// Store the record was created in; Dispose deletes through it, so the caller must keep
        /// this store usable until the lock is disposed.
        /// </summary>
        Reservation targetReservation;
        ZenvoNor.Model.Reservation targetReservationModel;

        /// <summary>
        /// Private, so an instance only exists after TryCreate has succeeded in one of the Get
        /// overloads.
        /// </summary>
        private CmdbReservation(Reservation reservation, ZenvoNor.Model.Reservation model) {
            this.targetReservation = reservation;
            this.targetReservationModel = model;

            Logger.Out.Trace1("Locked. {0}", this.targetReservationModel.Identifier);
        }

        #region IDisposable メンバ

        /// <summary>
        /// Releases the lock by deleting the exact model instance that was passed to TryCreate.
        /// </summary>
        public void Dispose()
        {
            this.targetReservation.Delete(this.targetReservationModel);

            Logger.Out.Trace1("UnLocked. {0}", this.targetReservationModel.Identifier);
        }

        #endregion

        /// <summary>
        /// Opens its own read-mode store and disposes it on return. It scans records in order and
        /// matches on identifier alone, ignoring the owner. An empty store gives false.
        /// </summary>
        static private bool IsReserved(Guid identifier) {
            using (Reservation r = new Reservation(MappedFileMode.Read)) {
                foreach (ZenvoNor.Model.Reservation item in r.Enumerate()) {
                    if (item.Identifier == identifier) {
                        return true;
                    }
                }
            }

            return false;
        }

        internal static CmdbReservation Get(Reservation reservation, Machine machine) {
            ZenvoNor.Model.Reservation model = new ZenvoNor.Model.Reservation(machine.Identifier, OwnerName);
            // Failure surfaces as an exception rather than null, so every returned instance holds
            // a created record.
            if (!reservation.TryCreate(model)) {
                throw new CmdbOperationException(
                    string.Format("Can not get cmdb lock {0}({1}).",
                        machine.Name,
                        machine.Identifier));
            }

            return new CmdbReservation(reservation, model);
        }

        internal static CmdbReservation Get(Reservation reservation, OsServiceSetting setting) {
            ZenvoNor.Model.Reservation model = new ZenvoNor.Model.Reservation(setting.Identifier, OwnerName);
            if (!reservation.TryCreate(model)) {
                throw new CmdbOperationException(
                    string.Format("Can not get cmdb lock {0}({1}).",
                        setting.Name,
                        setting.Identifier));
            }

            return new CmdbReservation(reservation, model);
        }

        internal static CmdbReservation Get(Reservation reservation, InstalledSoftware software) {
            ZenvoNor.Model.Reservation model = new ZenvoNor.Model.Reservation(software.Identifier, OwnerName);
            if (!reservation.TryCreate(model)) {
                throw new CmdbOperationException(
                    string.Format("Can not get cmdb lock {0}({1}).",
                        software.Name,
                        software.Identifier));
            }

            return new CmdbReservation(reservation, model);
        }

        /// <summary>
        /// Takes no lock, so the answer can change before a later Get call for the same machine.
        /// </summary>
        internal static bool IsReserved(Machine machine) {
            return CmdbReservation.IsReserved(machine.Identifier);
        }
    }
}
