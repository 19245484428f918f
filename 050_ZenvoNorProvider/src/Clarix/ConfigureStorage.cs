/*
 * Splits the storage profiles of the given machine profile into an add group and a delete group by
 * each profile's Request value, then runs an AddStorage operation for the add group and a
 * RemoveStorage operation for the delete group. Both groups carry the same ComputerSystemProfile
 * reference as the input. Profiles with any other Request are reported and skipped. The add step
 * always runs before the delete step, and a failed add stops the operation before any delete is
 * tried. Every error leaves through ParseException under this operation's name.
 */
using System;
using System.Reflection;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.Clarix
{
    /// <summary>
    /// Add Storage (New, Exec)
    /// Corresponding WebAPI AddStorage
    /// </summary>
    internal class ConfigureStorage : ClarixProviderBase, IConfigureStorage
    {
        /// <summary>
        /// Storage Profile
        /// </summary>
        private MachineProfile machineProfile;

        /// <summary>
        /// Argument:Storage Profile
        /// </summary>
        public MachineProfile MachineProfile
        {
            get { return machineProfile; }
        }

        /// <summary>
        /// Operation Constructor
        /// </summary>
        /// <param name="manager">Manager(=NULL)</param>
        /// <param name="machineProfile">Machine Profile</param>
        public ConfigureStorage(Manager manager, MachineProfile machineProfile)
            : base(manager, false)
        {
            this.machineProfile = machineProfile;
        }

        /// <summary>
        /// Operation Execution
        /// </summary>
        protected override void Worker()
        {
            try
            {
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceConfigureStorage, Resources.Start));

                // Each group gets the input's own ComputerSystemProfile object, not a copy, so
                // both sub-operations see one shared instance.
                MachineProfile machineProfileAdd = new MachineProfile();
                machineProfileAdd.ComputerSystemProfile = new ComputerSystemProfile();
                machineProfileAdd.ComputerSystemProfile = machineProfile.ComputerSystemProfile;
                MachineProfile machineProfileDel = new MachineProfile();
                machineProfileDel.ComputerSystemProfile = new ComputerSystemProfile();
                machineProfileDel.ComputerSystemProfile = machineProfile.ComputerSystemProfile;

                // The StorageProfile items are not copied. Each one is placed as is into exactly
                // one of the two groups, or into neither.
                foreach (StorageProfile item in this.machineProfile.StorageProfiles)
                {
                    if (item.Request.Equals(ProfileRequest.Add))
                    {
                        machineProfileAdd.StorageProfiles.Add(item);
                    }
                    else if (item.Request.Equals(ProfileRequest.Del))
                    {
                        machineProfileDel.StorageProfiles.Add(item);
                    }
                    else
                    {
                        // Request has an invalid value assigned to it. Messages to this effect are to be output.
                        ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorInvalidSettingDiskVolume, item.Name));
                        // An invalid Request is logged and notified but does not throw, so the
                        // remaining profiles are still grouped and processed.
                        NotifyMessage(EventHistoryLevel.NONE, string.Format(Resources.ErrorInvalidSettingDiskVolume, item.Name));
                    }
                }

                // Add(Execute add if Request is "Add" in profile.)
                if (0 < machineProfileAdd.StorageProfiles.Count)
                {
                    // This step is skipped when no profile asked for Add. That keeps AddStorage
                    // from being invoked with an empty list.
                    AddStorage process = new AddStorage(this.Manager, machineProfileAdd);
                    process.CopyNotifiedEvents(this);
                    process.Invoke();
                    // Failure of the sub-operation is read from its Exception property after
                    // Invoke. Rethrowing it here means the delete step below is never reached once
                    // the add fails.
                    if (null != process.Exception)
                    {
                        throw process.Exception;
                    }
                }

                // Delete(Execute delete if Request is "Del" in profile.)
                if (0 < machineProfileDel.StorageProfiles.Count)
                {
                    // This step runs only when at least one profile asked for Del, and only after
                    // any add step has finished without an exception.
                    RemoveStorage process = new RemoveStorage(this.Manager, machineProfileDel);
                    process.CopyNotifiedEvents(this);
                    process.Invoke();
                    if (null != process.Exception)
                    {
                        throw process.Exception;
                    }
                }

                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceConfigureStorage, Resources.End));
            }
            catch (Exception e)
            {
                // The caught exception, whether from this method or from a sub-operation, is
                // passed to ParseException together with this operation's name. The result is what
                // leaves Worker.
                throw ParseException(this.Name, e);
            }
        }
    }
}
