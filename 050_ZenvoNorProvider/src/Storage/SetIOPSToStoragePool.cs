/*
 * Applies pool-level IOPS settings from a StorageProfile to a storage pool on the array and to the
 * configuration database. Worker first validates the boolean and GUID parameters into fields. It
 * then reads the array and the pool chosen by StoragePoolIdentifier inside one CMDB transaction
 * and works out which values differ from the DB copy. Over an SSH CLI connection it reads the live
 * pool state, seizes the array, sends mode, threshold and default commands only where the live
 * state differs, and then releases the seize. The DB pool is written and committed only if
 * something changed; CLI errors do not abort the operation but end in a warning notification.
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
    using StoragePool = ZenvoNor.Model.StoragePool;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;

    /// <summary>
    /// Implements set IOPS setting to storage pool.
    /// </summary>
    public class SetIOPSToStoragePool : StorageCommonOperationBase, ISetIOPSToStoragePool
    {
        /// <summary>Parameter to set IOPS setting.</summary>
        private const string IOPS_PARAM = "IOPS";
        /// <summary>Parameter to specify storage pool identifier.</summary>
        private const string IOPS_PARAM_POOL_IDENTIFIER = "StoragePoolIdentifier";
        /// <summary>Parameter to set IOPS guide.</summary>
        private const string IOPS_PARAM_IOPS_GUIDE = "IOPSGuide";
        /// <summary>Parameter to set limit enable setting.</summary>
        private const string IOPS_PARAM_LIMIT_ENABLE = "LimitEnable";
        /// <summary>Parameter to set resavation enable setting.</summary>
        private const string IOPS_PARAM_RESAVATION_ENABLE = "ReservationEnable";
        /// <summary>Parameter to set resavation threshold.</summary>
        private const string IOPS_PARAM_RESAVATION_THRESHOLD = "ReservationControlThreshold";
        /// <summary>Parameter to set initial limit value.</summary>
        private const string IOPS_PARAM_LIMIT_DEFAULT = "LimitDefault";
        /// <summary>Parameter to initial resavation value.</summary>
        private const string IOPS_PARAM_RESAVATION_DEFAULT = "ReservationDefault";

        /// <summary>StorageProfile treated by this operation.</summary>
        private ZenvoNor.Model.StorageProfile storageProfile;
 
        /// <summary>Value specified by LimitEnable param.</summary>
        private bool? limitEnable = null;
 
        /// <summary>Value specified by ReservationEnable param.</summary>
        private bool? reservationEnable = null;
 
        /// <summary>StoragePool identifier.</summary>
        private Guid poolIdentifier = Guid.Empty;

        /// <summary>
        /// Initializes a new instance of the SetIOPSToStoragePool class.
        /// </summary>
        /// <param name="manager">Manager.</param>
        /// <param name="profile">StorageProfile.</param>
        /// <param name="opeLock">Object for exclusive(locked object).</param>
        /// <param name="logging">Logging defined by instancer(delegation).</param>
        public SetIOPSToStoragePool(
            ZenvoNor.Model.Manager manager,
            ZenvoNor.Model.StorageProfile profile,
            object opeLock,
            Action<string, DLevel, string, Exception> logging)
            : base(manager, opeLock, logging)
        {
            // ValidateParameter later fills limitEnable, reservationEnable and poolIdentifier from
            // this profile's extended parameters.
            this.storageProfile = profile;
        }
 
        /// <summary>
        /// Initializes a new instance of the SetIOPSToStoragePool class.
        /// </summary>
        /// <param name="manager">Manager.</param>
        /// <param name="profile">StorageProfile.</param>
        /// <param name="opeLock">Object for exclusive(locked object).</param>
        /// <param name="addDel">Object for exclusive(locked object).</param>
        /// <param name="collect">Object for exclusive(locked object).</param>
        /// <param name="logging">Logging defined by instancer(delegation).</param>
        public SetIOPSToStoragePool(
            ZenvoNor.Model.Manager manager,
            ZenvoNor.Model.StorageProfile profile,
            object opeLock,
            object addDel,
            object collect,
            Action<string, DLevel, string, Exception> logging)
            : base(manager, opeLock, addDel, collect, logging)
        {
            // Also hands the add/delete and collect locks to the base class; Worker takes them,
            // when not null, around the CLI changes and the DB write.
            this.storageProfile = profile;
        }
 
        /// <summary>
        /// Implements main logic for setting IOPS to StoragePool.
        /// </summary>
        protected override void Worker()
        {
            // Every failure leaves through ParseException in the last catch: OperationException
            // from validation or missing objects, and FormatException or OverflowException from
            // the numeric parses below.
            try
            {
                this.Logging(Name, DLevel.INFO, string.Format(Resources.TraceSetIOPSToStoragePool, Resources.Start));
                Action method = () =>
                {
                    // If IOPS parameter is not specified, the process is skipped.
                    if (!this.storageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM))
                    {
                        // Unlike the volume operation there is no CREATE shortcut here; any IOPS
                        // value proceeds to validation.
                        this.Logging(Name, DLevel.INFO, "The process skipped. (IOPS parameter was not specified)");
                        return;
                    }
 
                    // Parameter check.
                    ValidateParameter();
 
                    // All reads and the single Commit, which is in the update delegate, share this
                    // transaction.
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.DiskArray diskArrayDao = session.GetDao<Dao.DiskArray>();
                        Dao.StoragePool poolDao = session.GetDao<Dao.StoragePool>();                        
                        DiskArray array = diskArrayDao.Read(this.storageProfile.TargetGuid);
                        // The pool is chosen by the identifier ValidateParameter parsed, while the
                        // profile's TargetGuid selects only the array; if StoragePoolIdentifier is
                        // absent, the field keeps its initializer value.
                        StoragePool targetPool = poolDao.Read(this.poolIdentifier);
 
                        // Not exist Disk Array and Storde Pool.
                        if (array == null)
                        {
                            this.Logging(Name, DLevel.ERROR, Resources.ErrorNotExistDiskArray);
                            throw new OperationException(Resources.ErrorNotExistDiskArray);
                        }
 
                        if (targetPool == null)
                        {
                            this.Logging(Name, DLevel.ERROR, Resources.ErrorStoragePoolNotExist);
                            throw new OperationException(Resources.ErrorStoragePoolNotExist);
                        }

                        this.Logging(Name, DLevel.INFO, string.Format("DB    : {0}, {1}, {2}, {3}, {4}, {5}", targetPool.IOPSGuide, targetPool.LimitEnable, targetPool.ReservationEnable, targetPool.ReservationControlThreshold, targetPool.LimitDefault, targetPool.ReservationDefault));
                        // isUpdate decides whether the DB is written at all; isFailed records a
                        // CLI error, which is reported as a warning at the end instead of failing
                        // the operation.
                        bool isUpdate = false;
                        bool isFailed = false;
                        long? iopsGuide = null;
                        // IOPSGuide is stored only in the DB pool and is never sent to the array.
                        // It marks an update only when it differs; for example, DB 30000 with
                        // parameter "30000" changes nothing. Convert.ToInt64 throws on non-numeric
                        // text.
                        if (this.storageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_IOPS_GUIDE))
                        {
                            iopsGuide = Convert.ToInt64(this.storageProfile.ExtendedParameters[IOPS_PARAM_IOPS_GUIDE]);
                            if (targetPool.IOPSGuide != iopsGuide.Value)
                            {
                                targetPool.IOPSGuide = iopsGuide.Value;
                                isUpdate = true;
                            }
                        }
 
                        bool? limitControl = null;
                        bool? reservationControl = null;
                        // limitControl and reservationControl are set only when the parsed flag
                        // differs from the DB, so a flag that already matches the DB is never
                        // sent, even if the array itself disagrees.
                        if ( limitEnable!=null && limitEnable.Value != targetPool.LimitEnable )
                        {
                            limitControl = limitEnable.Value;
                        }
 
                        if (reservationEnable != null && reservationEnable.Value != targetPool.ReservationEnable)
                        {
                            reservationControl = reservationEnable.Value;
                        }
 
                        int? threshold = null;
                        // Threshold, LimitDefault and ReservationDefault follow one rule: each is
                        // parsed with int.Parse, which throws on bad text, and kept only when it
                        // differs from the DB. For example, DB threshold 80 with parameter "90"
                        // yields threshold 90, while "80" leaves it null.
                        if (this.storageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_RESAVATION_THRESHOLD))
                        {
                            int value = int.Parse(this.storageProfile.ExtendedParameters[IOPS_PARAM_RESAVATION_THRESHOLD]);
                            if (value != targetPool.ReservationControlThreshold)
                            {
                                threshold = value;
                            }
                        }
 
                        int? limitDefault = null;
                        if (this.storageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_LIMIT_DEFAULT))
                        {
                            int value = int.Parse(this.storageProfile.ExtendedParameters[IOPS_PARAM_LIMIT_DEFAULT]);
                            if (value!=targetPool.LimitDefault)
                            {
                                limitDefault = value;
                            }
                        }
 
                        int? reservationDefault = null;
                        if (this.storageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_RESAVATION_DEFAULT))
                        {
                            int value = int.Parse(this.storageProfile.ExtendedParameters[IOPS_PARAM_RESAVATION_DEFAULT]);
                            if (value != targetPool.ReservationDefault)
                            {
                                reservationDefault = value;
                            }
                         }
 
                        this.Logging(Name, DLevel.INFO, string.Format("INPUT : {0}, {1}, {2}, {3}, {4}, {5}", iopsGuide, limitControl, reservationControl, threshold, limitDefault, reservationDefault));
                        // Assigned by the live read below; used to skip array commands whose
                        // values already match.
                        iSMiocShow.IOPSStoragePool iopsPool = null;
                        // Writes the in-memory pool, already changed by the steps below, and
                        // commits; it runs only when isUpdate is true.
                        Action update = () =>
                        {
                            poolDao.Update(targetPool);
                            session.Commit();
                        };

                        using (iSMCLISshConnection conn = new iSMCLISshConnection(array.IpAddress.ToString()))
                        {
                            // Reads the pool's live mode, threshold and defaults by name before
                            // any change.
                            var command = new iSMiocShow(conn, targetPool.Name);
                            command.InvokeCommand();
                            iopsPool = command.IOPSPool;
                            this.Logging(Name, DLevel.INFO, string.Format("REAL  : -, {0}, {1}, {2}, {3}, {4}", 
                                iopsPool.LimitControl, iopsPool.ReservationControl, iopsPool.Threshold, iopsPool.LimitDefault, iopsPool.ReservationDefault));
                            // Seize is taken even when no command turns out to be needed, and the
                            // finally releases it whether or not a command throws.
                            var seize = new iSMcfgSetseize(conn);
                            seize.Mode = iSMcfgSetseize.SeizeMode.on;
                            seize.InvokeCommand();
                            try
                            {
                                Action methodAddDel = () =>
                                {
                                    // Each step below writes its value into targetPool and sets
                                    // isUpdate even when the array already holds it, so the DB
                                    // catches up with a matching array without a command being
                                    // sent.
                                    try
                                    {
                                        if (limitControl != null || reservationControl != null)
                                        {
                                            // Mode is sent when either requested flag differs from
                                            // the live state; both nullable values go in one
                                            // command, so a flag that was not requested stays
                                            // null.
                                            if ((limitControl != null && iopsPool.LimitControl != limitControl.Value) ||
                                                (reservationControl != null && iopsPool.ReservationControl != reservationControl.Value))
                                            {
                                                new iSMiocSetMode(conn, targetPool.Name)
                                                {
                                                    LimitControl = limitControl,
                                                    ReservationControl = reservationControl
                                                }.InvokeCommand();
                                            }


                                            if (limitControl != null)
                                            {
                                                targetPool.LimitEnable = limitControl.Value;
                                            }

                                            if (reservationControl != null)
                                            {
                                                targetPool.ReservationEnable = reservationControl.Value;
                                            }

                                            isUpdate = true;
                                        }

                                        if (threshold != null)
                                        {
                                            // Compares the nullable threshold with the live value;
                                            // for example, live 90 with requested 90 skips
                                            // iocSetThre but still stores 90 in the DB.
                                            if (iopsPool.Threshold != threshold)
                                            {
                                                new iSMiocSetThre(conn, targetPool.Name)
                                                {
                                                    Threshold = threshold.Value
                                                }.InvokeCommand();
                                            }

                                            targetPool.ReservationControlThreshold = threshold.Value;
                                            isUpdate = true;
                                        }

                                        if (limitDefault != null || reservationDefault != null)
                                        {
                                            // The default limit and the default reservation share
                                            // one command, sent when either requested value
                                            // differs from the array's.
                                            if ((limitDefault != null && limitDefault.Value != iopsPool.LimitDefault) ||
                                                (reservationDefault != null && reservationDefault.Value != iopsPool.ReservationDefault))
                                            {
                                                new iSMiocSetDfltLimit(conn, targetPool.Name)
                                                {
                                                    LimitDefault = limitDefault,
                                                    ReservationDefault = reservationDefault
                                                }.InvokeCommand();
                                            }

                                            if (limitDefault != null)
                                            {
                                                targetPool.LimitDefault = limitDefault.Value;
                                            }

                                            if (reservationDefault != null)
                                            {
                                                targetPool.ReservationDefault = reservationDefault.Value;
                                            }

                                            isUpdate = true;
                                        }
                                    }
                                    catch (iSMCLIException ice)
                                    {
                                        // A CLI error stops the remaining steps but is not
                                        // rethrown. Changes already copied into targetPool stay
                                        // there and, if isUpdate was set, are committed below; for
                                        // example, a successful mode change followed by a failing
                                        // threshold command saves only the new mode.
                                        isFailed = true;
                                        this.Logging(Name, DLevel.WARN, ice);
                                    }
                                };

                                // addDelLockObj, when given, serialises all of this operation's
                                // CLI changes with other holders of that lock.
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
                        }

                        // When nothing changed, the transaction ends without a Commit.
                        if (isUpdate)
                        {
                            Action methodCollect = () =>
                            {
                                update();
                            };

                            // collectLockObj, when given, serialises the DB write.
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

                        // Notify because IOPS setting failed.
                        if (isFailed)
                        {
                            // Raised after the DB write, so the saved part of the change is kept
                            // while the user still learns that the array settings were not fully
                            // applied.
                            this.NotifyMessage(EventHistoryLevel.Warn_S, Resources.WarningIOPSSettingFailure);
                        }
                     }
                };
 
                // opeLockObj, when given, spans the whole read, change and write, and the
                // add/delete and collect locks are nested inside it.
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
 
                this.Logging(Name, DLevel.INFO, string.Format(Resources.TraceSetIOPSToStoragePool, Resources.End));
            }
            catch (ThreadAbortException)
            {
                // A thread abort is logged as a cancellation and reported as a completed operation
                // rather than as an error.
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
            // One result variable is reused for both boolean parses, and each parsed value is
            // copied into its own nullable field. A field stays null when its key is absent, so
            // Worker leaves that mode untouched.
            bool result = false;
            if (this.storageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_LIMIT_ENABLE))
            {
                if (!bool.TryParse(this.storageProfile.ExtendedParameters[IOPS_PARAM_LIMIT_ENABLE], out result))
                {
                    this.Logging(Name, DLevel.ERROR, string.Format(Resources.ErrorIllegalParameter, IOPS_PARAM_LIMIT_ENABLE));
                    throw new OperationException(string.Format(Resources.ErrorIllegalParameter, IOPS_PARAM_LIMIT_ENABLE));
                }

                this.limitEnable = result;
            }
 
            if (this.storageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_RESAVATION_ENABLE))
            {
                if (!bool.TryParse(this.storageProfile.ExtendedParameters[IOPS_PARAM_RESAVATION_ENABLE], out result))
                {
                    this.Logging(Name, DLevel.ERROR, string.Format(Resources.ErrorIllegalParameter, IOPS_PARAM_RESAVATION_ENABLE));
                    throw new OperationException(string.Format(Resources.ErrorIllegalParameter, IOPS_PARAM_RESAVATION_ENABLE));
                }

                this.reservationEnable = result;
            }
 
            if (this.storageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_POOL_IDENTIFIER))
            {
                // The GUID is parsed directly into poolIdentifier; Guid.TryParse rejects text that
                // is not in a GUID format, and the resulting error names StoragePoolIdentifier.
                if (!Guid.TryParse(this.storageProfile.ExtendedParameters[IOPS_PARAM_POOL_IDENTIFIER], out this.poolIdentifier))
                {
                    this.Logging(Name, DLevel.ERROR, string.Format(Resources.ErrorIllegalParameter, IOPS_PARAM_POOL_IDENTIFIER));
                    throw new OperationException(string.Format(Resources.ErrorIllegalParameter, IOPS_PARAM_POOL_IDENTIFIER));
                }
            }
        }
    }
}
