using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System.Threading;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.Storage
{/// <summary>
 /// ModifyDiskArray is DiskArray modify operation class.
 /// </summary>
    public class ModifyDiskArray : StorageCommonOperationBase, IModifyDiskArray
    {
        /// <summary>
        /// Updated DiskArray instance.
        /// </summary>
        public DiskArray DiskArray
        {
            get;
            protected set;
        }

        /// <summary>
        /// Whether or not password updates are execute
        /// </summary>
        public bool UpdatePassword
        {
            get;
            protected set;
        }

        /// <summary>
        /// Constructor for CLARiXAggregator reserved diskArray data refresh.
        /// </summary>
        /// <param name="diskArray">DiskArray to update.</param>
        /// <param name="updatePassword">Whether or not password updates are execute.</param>
        /// <param name="opeLock">lock object for Operation</param>
        /// <param name="logging">Log output processing</param>
        public ModifyDiskArray(
            DiskArray diskArray,
            bool updatePassword,
            object opeLock,
            Action<string, DLevel, string, Exception> logging)
            : base(null, opeLock, logging)
        {
            this.DiskArray = diskArray;
            this.UpdatePassword = updatePassword;
        }

        /// <summary>
        ///  Constructor for CLARiXAggregator reserved diskArray data refresh.
        /// </summary>
        /// <param name="diskArray">DiskArray to update.</param>
        /// <param name="updatePassword">Whether or not password updates are execute.</param>
        /// <param name="addDel">lock object for RM/AddStorageObject</param>
        /// <param name="collect">lock object for CLARiXAggregator/collector</param>
        /// <param name="logging">Log output processing</param>
        public ModifyDiskArray(
            DiskArray diskArray,
            bool updatePassword,
            Object addDel,
            Object collect,
            Action<string, DLevel, string, Exception> logging)
            : base(null, null, addDel, collect, logging)
        {
            this.DiskArray = diskArray;
            this.UpdatePassword = updatePassword;
        }

        /// <summary>
        /// Modifies DiskArray
        /// </summary>
        protected override void Worker()
        {
            try
            {
                //Start-up message of process output.
                this.Logging(
                    Name,
                    DLevel.TRACE,
                    string.Format(Resources.TraceModifyDiskArray, Resources.Start));

                // The whole read-check-update runs under opeLockObj when one is given, so
                // operations sharing that lock do not interleave.
                Action work = () =>
                {
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.DiskArray diskArrayDao = session.GetDao<Dao.DiskArray>();
                        //Get the DiskArray information from Cmdb.
                        DiskArray da = diskArrayDao.Read(DiskArray.Identifier);
                        if (null == da)
                        {
                            //The set  DiskArray information is not registered .
                            this.Logging(
                                Name,
                                DLevel.ERROR,
                                Resources.ErrorNotExistDiskArray);
                            throw new OperationException(
                                Resources.ErrorNotExistDiskArray);
                        }
                        // Enable or disable of IOPS function is reflected.
                        if ((DiskArray.UsesCapability & ZenvoNor.StorageCapability.DiskArrayIopsCollector) == 0x0)
                        {
                            da.UsesCapability &= ~ZenvoNor.StorageCapability.DiskArrayIopsCollector;
                            this.Logging(Name, DLevel.TRACE,
                                string.Format(Resources.InformatinFunctionUsesSuspended, da.Name, StorageCapability.DiskArrayIopsCollector.ToString()));
                            //The suspension of continuation collect is reported to the system administrator. 
                            this.NotifyMessage(EventHistoryLevel.INFORMATIONAL,
                                Resources.InformatinFunctionUsesSuspended, da.Name, StorageCapability.DiskArrayIopsCollector.ToString());
                        }
                        else
                        {
                            //Try acquireing serial number from CLARiX model check if set value had mistake
                            iSMCLISshConnection connection = new iSMCLISshConnection(da.IpAddress.ToString());
                            using (connection)
                            {
                                iSMview view = new iSMview(connection);
                                view.InvokeCommand();
                                // A mismatch means the address points at a different array, so
                                // nothing is written.
                                if (da.SerialNumber != view.SerialNumber)
                                {
                                    this.Logging(
                                        Name,
                                        DLevel.ERROR,
                                        string.Format(Resources.ErrorInvalidDiskArray, da.IpAddress, view.SerialNumber));
                                    throw new OperationException(string.Format(Resources.ErrorInvalidDiskArray, da.IpAddress, view.SerialNumber));
                                }
                                // Both NotSupported and Unavailable clear the IOPS bit; any other
                                // result sets it.
                                if (view.CapabilityOfIops == iSMview.CapabilityOfIOPS.NotSupported)
                                {
                                    //There is no Enabler for iops function
                                    da.UsesCapability &= ~ZenvoNor.StorageCapability.DiskArrayIopsCollector;
                                    this.Logging(
                                        Name,
                                        DLevel.WARNING,
                                        string.Format(Resources.WarningFunctioNotSupported, da.Name, StorageCapability.DiskArrayIopsCollector.ToString()));
                                    this.NotifyMessage(
                                        EventHistoryLevel.WARNING,
                                        string.Format(Resources.WarningFunctioNotSupported, da.Name, StorageCapability.DiskArrayIopsCollector.ToString()));
                                }
                                else if (view.CapabilityOfIops == iSMview.CapabilityOfIOPS.Unavailable)
                                {
                                    //The LICENSE for iops function is invalid
                                    da.UsesCapability &= ~ZenvoNor.StorageCapability.DiskArrayIopsCollector;
                                    this.Logging(
                                        Name,
                                        DLevel.WARNING,
                                        string.Format(Resources.WarningFunctionLicenseInvalid, da.Name, StorageCapability.DiskArrayIopsCollector.ToString()));
                                    this.NotifyMessage(
                                        EventHistoryLevel.WARNING,
                                        string.Format(Resources.WarningFunctionLicenseInvalid, da.Name, StorageCapability.DiskArrayIopsCollector.ToString()));
                                }
                                else
                                {
                                    da.UsesCapability |= ZenvoNor.StorageCapability.DiskArrayIopsCollector;
                                }
                            }
                        }
                        // Only the write and commit are held under collectLockObj, so the
                        // collector is blocked only briefly, not during the array query.
                        Action action = () =>
                        {
                            diskArrayDao.Update(da, this.UpdatePassword);
                            //It is reflected in the CMDB.  
                            session.Commit();
                        };
                        // The constructor that takes opeLock leaves collectLockObj null, and the
                        // other leaves opeLockObj null, so each path takes only one of the locks.
                        if (null != this.collectLockObj)
                        {
                            lock (this.collectLockObj)
                            {
                                action();
                            }
                        }
                        else
                        {
                            action();
                        }
                    }
                };

                if (null != this.opeLockObj)
                {
                    lock (this.opeLockObj)
                    {
                        work();
                    }
                }
                else
                {
                    work();
                }

                //End output of process.
                this.Logging(
                    Name,
                    DLevel.TRACE,
                    string.Format(Resources.TraceModifyDiskArray, Resources.End));
            }
            catch (ThreadAbortException)
            {
                //Cancel process - exit unilaterally
                this.Logging(Name, DLevel.TRACE, string.Format(Resources.TraceOperationCanceled, Name));
                // A cancel is reported as completed and is not rethrown through ParseException.
                this.OperationCompleted(true, null);
            }
            catch (Exception exp)
            {
                throw this.ParseException(Name, exp);
            }
        }
    }
}
