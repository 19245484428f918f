using System;
using System.Diagnostics.CodeAnalysis;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>Un-describe configuration of Hardware FAIL to discharge the lock of the server</summary>
    internal class ReadHardwarePartsStatus : OperationContract<object>
    {
        /// <summary>Machine IDENTIFIER</summary>
        private Guid machineId = Guid.Empty;

        /// <summary>Authority</summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }
        
        /// <summary>Constructor</summary>
        /// <param name="machineId">Check</param>
        public ReadHardwarePartsStatus(Guid machineId)
        {
            this.machineId = machineId;
        }
        
        /// <summary>Do telling Hardware FAIL</summary>
        /// <returns>Retuns null</returns>
        protected override object InvokeImpl()
        {
            // An empty identifier is rejected before any transaction is opened.
            if (this.machineId == Guid.Empty)
            {
                throw new ArgumentNullException("machineId");
            }

            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                Dao.Machine mDao = t.GetDao<Dao.Machine>();
                Machine srv = mDao.Read(this.machineId);
                if (srv == null)
                {
                    throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                }

                //Hardware FAIL to discharge registration of the lock which simply the server in manner that the server be failed
                if (!srv.ManagedSubStatus.HasFlag(ManagedSubStatus.ErrorConfirmation))
                {
                    return null;
                }
                                
                Model.Reservation[] reservations = null;
                try
                {
                    // The lock is taken only when the error-confirmation flag is set; an unflagged
                    // machine returns at once without locking.
                    reservations = this.LockResource(this.machineId);

                    // The record is read again after the lock is taken so the flag is cleared on
                    // the current state, not on the copy read before locking.
                    srv = mDao.Read(this.machineId);
                    if (srv == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                    }
                    //Hardware FAIL to leave alone Status as FAIL for example FAIL to include when in ChassisView when FAIL, so be clear Flag in managedStatus
                    srv.ManagedSubStatus &= ~ManagedSubStatus.ErrorConfirmation;
                    mDao.Update(srv);
                    
                    // Any exception before this commit is logged and swallowed, so a failed clear
                    // still returns null to the caller.
                    t.Commit();
                }
                catch (Exception ex)
                {
                    // Exception to be applicable to processing in [finally]
                    Logger.DebugLogging(DLevel.ERROR, "PartsStatusNotified was not cleared : " + ex.Message);
                }
                finally
                {
                    // Runs on success and failure alike; reservations stays null if LockResource
                    // threw, so the unlock must tolerate null.
                    this.UnlockResource(reservations);
                }
            }
            return null;
        }
    }
}
