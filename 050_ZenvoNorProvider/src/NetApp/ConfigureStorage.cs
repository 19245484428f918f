/*
 * Applies a machine profile's storage changes by sorting each StorageProfile by its Request into
 * an add set and a delete set. It then runs an AddStorage operation and after it a RemoveStorage
 * operation, both against the same manager. Both sub-operations share this operation's notified
 * events and the input's ComputerSystemProfile. A failure in either sub-operation is rethrown from
 * Worker, so a failed add keeps the removal from running.
 */
using System;
using System.Linq;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// Performs Storage Configuration.
    /// </summary>
    public class ConfigureStorage : NetAppOperationBase, IConfigureStorage
    {
        #region Properties

        /// <summary>
        /// Machine Profile
        /// </summary>
        protected MachineProfile machineProfile;
        
        public MachineProfile MachineProfile
        {
            get { return this.machineProfile; }
        }

        #endregion

        
        #region Constructor

        /// <summary>
        /// Create new instance of ConfigureStorage.
        /// </summary>
        /// <param name="manager">
        /// The manager of the target hypervisor for the operation.
        /// </param>
        /// <param name="machineProfile">
        /// Instructions for configuring Storage.
        /// </param>
        public ConfigureStorage(Manager manager, MachineProfile machineProfile)
            : base(manager, false)
        {
            this.machineProfile = machineProfile;
        }

        #endregion

        
        #region Implementation of abstract members of OperationBase class

        /// <summary>
        /// Invokes configureStorage operation.
        /// </summary>
        protected override void Worker()
        {
            // Declared outside the try so the add and remove steps after it can read the results
            // of the split.
            MachineProfile addProfile = null;
            MachineProfile deleteProfile = null;

            try
            {
                // Var init
                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceConfigureStorage, Resources.Start));

                // Both new profiles take the same ComputerSystemProfile as the input, so each
                // sub-operation targets the same machine but sees only its own subset of storage
                // profiles.
                addProfile = new MachineProfile();
                addProfile.ComputerSystemProfile = machineProfile.ComputerSystemProfile;
                deleteProfile = new MachineProfile();
                deleteProfile.ComputerSystemProfile = machineProfile.ComputerSystemProfile;

                // Example: profiles A (ADD), B (DELETE) and C (any other request) give addProfile
                // [A] and deleteProfile [B]. C is only logged and reported at DEBUG_ONLY level and
                // is never applied.
                foreach (StorageProfile sprof in machineProfile.StorageProfiles)
                {
                    if (sprof.Request.Equals(ProfileRequest.ADD))
                    {
                        addProfile.StorageProfiles.Add(sprof);
                    }
                    else if (sprof.Request.Equals(ProfileRequest.DELETE))
                    {
                        deleteProfile.StorageProfiles.Add(sprof);
                    }
                    else
                    {
                        // Error
                        NetAppProviderLog.DebugLog(Name, DLevel.NORMAL, string.Format(Resources.ErrorInvalidSettingDiskVolume, sprof.Name));
                        NotifyMessage(EventHistoryLevel.DEBUG_ONLY, string.Format(Resources.ErrorInvalidSettingDiskVolume, sprof.Name));
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceOperationCanceled, Name));

                OperationCompleted(true, null);
            }
            catch (Exception e)
            {
                // Any other failure while splitting is converted by ParseException and thrown, so
                // neither sub-operation runs.
                throw ParseException(Name, e);
            }

            // AddStorage Invoke
            if (0 < addProfile.StorageProfiles.Count)
            {
                AddStorage addOperation = new AddStorage(this.Manager, addProfile);
                // Copying the notified events lets the child operation report through the same
                // event history as this one.
                addOperation.CopyNotifiedEvents(this);
                addOperation.Invoke();

                // The child's failure is read from its Exception property after Invoke returns and
                // is rethrown here, which also skips the removal block below.
                if (addOperation.Exception != null)
                {
                    throw addOperation.Exception;
                }
            }

            // RemoveStorage Invoke
            if (0 < deleteProfile.StorageProfiles.Count)
            {
                RemoveStorage deleteOperation = new RemoveStorage(this.Manager, deleteProfile);
                deleteOperation.CopyNotifiedEvents(this);
                deleteOperation.Invoke();

                if (deleteOperation.Exception != null)
                {
                    throw deleteOperation.Exception;
                }
            }
            
            // Reached only when neither sub-operation reported an exception.
            NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceConfigureStorage, Resources.End));
        }

        #endregion
    }
}
