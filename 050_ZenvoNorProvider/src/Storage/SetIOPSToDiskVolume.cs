/*
 * Pushes per-volume IOPS limit, reservation and limit-report settings from a StorageProfile to a
 * disk volume on the array, then to the configuration database. Worker checks the profile's
 * extended parameters and parses LimitReport into the limitReport field through ValidateParameter.
 * It then reads the array, the volume and the volume's pool inside one CMDB transaction, and reads
 * the live IOPS values over an SSH CLI connection. Only when the live values differ from the
 * requested ones does it seize the array, send the new settings and re-read the pool; after that
 * the DB copies of the volume and the pool totals are updated and committed. Three optional lock
 * objects serialise the whole operation, the CLI change and the DB write respectively.
 */
namespace ZenvoNor.Provider.Storage
{
    using ZenvoNor;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Model;
    using System;
    using System.Threading;
    using DiskArray = ZenvoNor.Model.DiskArray;
    using DiskVolume = ZenvoNor.Model.DiskVolume;
    using StoragePool = ZenvoNor.Model.StoragePool;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
 
    /// <summary>
    /// Implements set IOPS setting to disk volume.
    /// </summary>
    public class SetIOPSToDiskVolume : StorageCommonOperationBase, ISetIOPSToDiskVolume
    {
        /// <summary>Parameter to set IOPS setting.</summary>
        private const string IOPS_PARAM = "IOPS";
        /// <summary>Parameter to set limit enable setting.</summary>
        private const string IOPS_PARAM_LIMIT_ENABLE = "LimitEnable";
        /// <summary>Parameter to set resavation enable setting.</summary>
        private const string IOPS_PARAM_RESAVATION_ENABLE = "ReservationEnable";
        /// <summary>Parameter to set limit report setting.</summary>
        private const string IOPS_PARAM_LIMIT_REPORT = "LimitReport";
 
        /// <summary>StorageProfile treated by this operation.</summary>
        private ZenvoNor.Model.StorageProfile storageProfile;
 
        /// <summary>Value specified by LimitReport param.</summary>
        private bool limitReport = false;

        /// <summary>
        /// Initializes a new instance of the SetIOPSToDiskVolume class.
        /// </summary>
        /// <param name="manager">Manager.</param>
        /// <param name="profile">StorageProfile.</param>
        /// <param name="opeLock">Object for exclusive(locked object).</param>
        /// <param name="logging">Logging defined by instancer(delegation).</param>
        public SetIOPSToDiskVolume(
            ZenvoNor.Model.Manager manager,
            ZenvoNor.Model.StorageProfile profile,
            object opeLock,
            Action<string, DLevel, string, Exception> logging)
            : base(manager, opeLock, logging)
        {
            // Worker reads TargetGuid, Number, Limit, Reservation and ExtendedParameters from the
            // stored profile; Worker checks addDelLockObj and collectLockObj for null and runs the
            // CLI change and the DB write without a lock in that case.
            this.storageProfile = profile;
        }
 
        /// <summary>
        /// Initializes a new instance of the SetIOPSToDiskVolume class.
        /// </summary>
        /// <param name="manager">Manager.</param>
        /// <param name="profile">StorageProfile.</param>
        /// <param name="opeLock">Object for exclusive(locked object).</param>
        /// <param name="addDel">Object for exclusive(locked object).</param>
        /// <param name="collect">Object for exclusive(locked object).</param>
        /// <param name="logging">Logging defined by instancer(delegation).</param>
        public SetIOPSToDiskVolume(
            ZenvoNor.Model.Manager manager,
            ZenvoNor.Model.StorageProfile profile,
            object opeLock,
            object addDel,
            object collect,
            Action<string, DLevel, string, Exception> logging)
            : base(manager, opeLock, addDel, collect, logging)
        {
            // Like the other constructor, but also passes the add/delete and collect lock objects,
            // so the CLI change and the DB write can be serialised with other operations that
            // share them.
            this.storageProfile = profile;
        }
 
        /// <summary>
        /// Implements main logic for setting IOPS to DiskVolume.
        /// </summary>
        protected override void Worker()
        {
            // Any failure in the body is converted by ParseException in the last catch and
            // rethrown, including the OperationException raised for a missing object or a bad
            // LimitReport value.
            try
            {
                this.Logging(Name, DLevel.INFO, string.Format(Resources.TraceSetIOPSToDiskVolume, Resources.Start));
                // The work is wrapped in a delegate so the same body can run either under
                // opeLockObj or without a lock, as chosen below.
                Action method = () =>
                {
                    // If IOPS parameter is not specified, the process is skipped.
                    if (!this.storageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM))
                    {
                        this.Logging(Name, DLevel.INFO, "The process skipped. (IOPS parameter was not specified)");
                        return;
                    }

                    // On creation without any IOPS setting, the pool default is used.
                    if (this.storageProfile.ExtendedParameters[IOPS_PARAM] == "CREATE" &&
                        !this.storageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_LIMIT_ENABLE) &&
                        !this.storageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_RESAVATION_ENABLE) &&
                        !this.storageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_LIMIT_REPORT))
                    {
                        this.Logging(Name, DLevel.INFO, "The process skipped. (Uses Pool default)");
                        return;
                    }
 
                    // Parameter check.
                    ValidateParameter();
 
                    // All reads and the final write share this one transaction; the only Commit is
                    // in the update delegate below.
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.DiskArray diskArrayDao = session.GetDao<Dao.DiskArray>();
                        Dao.DiskVolume volDao = session.GetDao<Dao.DiskVolume>();
                        Dao.StoragePool poolDao = session.GetDao<Dao.StoragePool>();
                        // The array is looked up by the profile's TargetGuid, and the volume by
                        // that same GUID plus the profile's volume Number.
                        DiskArray array = diskArrayDao.Read(this.storageProfile.TargetGuid);
                        DiskVolume targetVol = volDao.ReadByNumber(this.storageProfile.TargetGuid, this.storageProfile.Number);
                        StoragePool targetPool = null;
                        // The pool lookup needs the volume's Identifier, so it is skipped when the
                        // volume is missing; the null checks below then report the first missing
                        // object in the order array, volume, pool.
                        if (targetVol != null)
                        {
                            targetPool = poolDao.ReadByDiskVolumeId(targetVol.Identifier);
                        }
 
                        // Not exist Disk Array,Disk Volume and Storde Pool.
                        if (array == null)
                        {
                            this.Logging(Name, DLevel.ERROR, Resources.ErrorNotExistDiskArray);
                            throw new OperationException(Resources.ErrorNotExistDiskArray);
                        }
 
                        if (targetVol == null)
                        {
                            this.Logging(Name, DLevel.ERROR,
                                 string.Format(Resources.ErrorNotExistDiskVolumeForModify, this.storageProfile.Number));
                            throw new OperationException(string.Format(Resources.ErrorNotExistDiskVolumeForModify, this.storageProfile.Number));
                        }
 
                        if (targetPool == null)
                        {
                            this.Logging(Name, DLevel.ERROR, Resources.ErrorStoragePoolNotExist);
                            throw new OperationException(Resources.ErrorStoragePoolNotExist);
                        }
 
                        this.Logging(Name, DLevel.INFO, string.Format("DB    : {0}, {1}, {2}", targetVol.Limit, targetVol.Reservation, targetVol.LimitReport));
                        int? limit = null;
                        // A limit is sent when LimitEnable is present or when the profile's Limit
                        // differs from the DB. For example, DB Limit 500 and profile Limit 1000
                        // yield limit = 1000 even without LimitEnable, while equal values and no
                        // key leave limit null, so that setting is left alone.
                        if (this.storageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_LIMIT_ENABLE) ||
                            targetVol.Limit != this.storageProfile.Limit)
                        {
                            limit = this.storageProfile.Limit;
                        }
 
                        int? reservation = null;
                        // Reservation follows the same rule as the limit, keyed on
                        // ReservationEnable.
                        if (this.storageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_RESAVATION_ENABLE) ||
                            targetVol.Reservation != this.storageProfile.Reservation)
                        {
                            reservation = this.storageProfile.Reservation;
                        }
 
                        bool? report = null;
                        // The report flag is sent only when LimitReport was given; its value is
                        // the one ValidateParameter parsed earlier, which is why that call has to
                        // come first.
                        if (this.storageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_LIMIT_REPORT))
                        {
                            report = this.limitReport;
                        }
 
                        this.Logging(Name, DLevel.INFO, string.Format("INPUT : {0}, {1}, {2}", limit, reservation, report));
                        // Assigned by the first iocShow and refreshed after a change; the update
                        // delegate copies its pool totals into the DB pool, so update must not run
                        // before the connection block assigns it.
                        iSMiocShow.IOPSStoragePool iopsPool = null;
                        // Finds the array's entry for this volume by comparing its LD number with
                        // the DB volume's Number.
                        Predicate<iSMiocShow.IOPSDiskVolume> predicate = vol => vol.LDNumber.Equals(targetVol.Number);
                        // Applies only the settings chosen above to the DB objects, taking the
                        // pool TotalLimit and TotalReservation from the array's reported totals
                        // rather than computing them. Both rows are updated and committed even
                        // when nothing on the array changed.
                        Action update = () =>
                        {
                            if (limit != null)
                            {
                                targetPool.TotalLimit = iopsPool.TotalLimit;
                                targetVol.Limit = limit.Value;
                            }
 
                            if (reservation != null)
                            {
                                targetPool.TotalReservation = iopsPool.TotalReservation;
                               targetVol.Reservation = reservation.Value;
                            }
 
                            if (report != null)
                            {
                                targetVol.LimitReport = report.Value;
                            }
 
                            poolDao.Update(targetPool);
                            volDao.Update(targetVol);
                            session.Commit();
                        };
 
                        // The SSH connection is addressed by the array's IP address and is
                        // disposed at the end of the block, after the refresh read.
                        using (iSMCLISshConnection conn = new iSMCLISshConnection(array.IpAddress.ToString()))
                        {
                            // Reads the live IOPS state of the target pool and its volumes,
                            // selected by pool name.
                            var command = new iSMiocShow(conn, targetPool.Name);
                            command.InvokeCommand();
                            iopsPool = command.IOPSPool;
                            var vol = command.IOPSVolumes.Find(predicate);
                            // A volume that exists in the DB but is not reported by the array is
                            // treated as missing, and the operation fails before any change.
                            if (vol == null)
                            {
                                this.Logging(Name, DLevel.ERROR, string.Format(Resources.ErrorNotExistDiskVolumeForModify, this.storageProfile.Number));
                                throw new OperationException(string.Format(Resources.ErrorNotExistDiskVolumeForModify, this.storageProfile.Number));
                            }
 
                            this.Logging(Name, DLevel.INFO, string.Format("REAL  : {0}, {1}, {2}", vol.Limit, vol.Reservation, vol.LimitReport));
                            // The array is changed only when at least one requested value differs
                            // from what it reports. For example, limit 1000 against a live 1000,
                            // with reservation and report null, skips the seize and the set
                            // entirely.
                            if ((limit != null && vol.Limit != limit.Value) ||
                                (reservation != null && vol.Reservation != reservation.Value) ||
                                (report != null && vol.LimitReport != report.Value))
                            {
                                // Seize mode is switched on before the change and off in the
                                // finally, so a failing set command still releases it.
                                var seize = new iSMcfgSetseize(conn);
                                seize.Mode = iSMcfgSetseize.SeizeMode.on;
                                seize.InvokeCommand();
                                try
                                {
                                    Action methodAddDel = () =>
                                    {
                                        new iSMiocSetLimit(conn, targetVol.Number)
                                        {
                                            Limit = limit,
                                            Reservation = reservation,
                                            LimitReport = report
                                        }.InvokeCommand();
                                    };
 
                                    // addDelLockObj, when given, serialises this set command with
                                    // other holders of the same lock; opeLockObj is already held
                                    // at this point.
                                    if (this.addDelLockObj != null)
                                    {
                                        lock (this.addDelLockObj)
                                        {
                                            methodAddDel();
                                        }
                                    }
                                    else
                                    {
                                        methodAddDel();
                                    }
                                }
                                finally
                                {
                                    seize.Mode = iSMcfgSetseize.SeizeMode.off;
                                    seize.InvokeCommand();
                                }
 
                                // Re-reads the pool after the change so that the totals copied
                                // into the DB reflect the new volume settings.
                                command.InvokeCommand();
                                iopsPool = command.IOPSPool;
                            }
                        }
 
                        // The DB write runs under collectLockObj when one is given.
                        Action methodCollect = () =>
                        {
                            update();
                        };
 
                        if (this.collectLockObj != null)
                        {
                            lock (this.collectLockObj)
                            {
                                methodCollect();
                            }
                        }
                        else
                        {
                            methodCollect();
                        }
                    }
                };
 
                // opeLockObj, when given, is held for the whole read, change and write sequence,
                // so the add/delete and collect locks are always taken inside it.
                if (this.opeLockObj != null)
                {
                    lock (this.opeLockObj)
                    {
                        method();
                    }
                }
                else
                {
                    method();
                }
 
                this.Logging(Name, DLevel.INFO, string.Format(Resources.TraceSetIOPSToDiskVolume, Resources.End));
            }
            catch (ThreadAbortException)
            {
                // A cancellation by thread abort is logged and reported as a completed operation
                // with true and null, rather than being parsed as a failure.
                this.Logging(Name, DLevel.INFO, string.Format(Resources.TraceOperationCanceled, this.Name));
                this.OperationCompleted(true, null);
            }
            catch (Exception e)
            {
                throw this.ParseException(this.Name, e);
            }
        }

        /// <summary>
        /// Check parameters that are specified by StorageProfile.
        /// </summary>
        private void ValidateParameter()
        {
            if (this.storageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_LIMIT_REPORT))
            {
                // The parsed value goes directly into the limitReport field. bool.TryParse accepts
                // only "true" or "false", ignoring case and surrounding whitespace, so anything
                // else fails with ErrorIllegalParameter naming LimitReport.
                if (!bool.TryParse(this.storageProfile.ExtendedParameters[IOPS_PARAM_LIMIT_REPORT], out this.limitReport))
                {
                    throw new OperationException(string.Format(Resources.ErrorIllegalParameter, IOPS_PARAM_LIMIT_REPORT));
                }
            }
        }
    }
}
