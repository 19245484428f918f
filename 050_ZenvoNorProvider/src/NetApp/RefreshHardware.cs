/*
 * Refreshes one hardware device by running a storage collection when the device is a NetApp disk
 * array registered in the configuration database. Worker looks up a DiskArray record by the
 * device's ElementId. If no record exists, or its Type is not the NetApp storage type, it only
 * logs and skips. Otherwise a CollectStorage for that array runs with this operation's notified
 * events, and the child's outcome becomes this operation's outcome.
 */
using System;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using DiskArrayDao = ZenvoNor.ConfigurationManagement.Dao.DiskArray;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// Refresh to fetch disk array resources by NetApp.
    /// </summary>
    public class RefreshHardware : NetAppOperationBase, IRefreshHardware
    {
        #region Properties
        /// <summary>
        /// The target Hardware
        /// </summary>
        private ModelBase device;

        public ModelBase HardwareDevice
        {
            get { return this.device; }
        }

        #endregion


        #region Constructors

        /// <summary>
        /// Create a new RefreshHardware object
        /// </summary>
        public RefreshHardware(ModelBase hardwareDevice)
            : base(null, true)
        {
            this.device = hardwareDevice;
        }

        #endregion


        #region Implementation of abstract members of OperationBase class

        /// <summary>
        /// Invokes CollectStorage operation.
        /// </summary>
        protected override void Worker()
        {
            try
            {
                DiskArray target = null;
                // Var init
                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceRefreshHardware, Resources.Start));
                try
                {
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        DiskArrayDao dao = transaction.GetDao<DiskArrayDao>();
                        // Any model can be passed in. A device that is not a disk array finds no
                        // record here and is skipped below.
                        target = dao.Read(device.ElementId);
                    }
                }
                catch (Exception e)
                {
                    throw ParseException(Name, e);
                }

                if (target != null)
                {
                    // A disk array record of another Type is left alone, and the operation ends
                    // without error.
                    if (target.Type.Equals(Resources.NetAppStorage))
                    {
                        CollectStorage collect = new CollectStorage(target);
                        collect.CopyNotifiedEvents(this);
                        collect.Invoke();
                        // The child's cancellation and exception are handed to OperationCompleted
                        // instead of being thrown. The end trace below is therefore still logged
                        // even when collection failed.
                        OperationCompleted(collect.Canceled, collect.Exception);
                    }
                    else
                    {
                        NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format("Skip Refresh, because target diskarray is not NetAppStorage ({0})", target.Name));
                    }
                }
                else
                {
                    NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format("Skip Refresh, because target Hardware is not Diskarray ({0})", device.ToString()));
                }
                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceRefreshHardware, Resources.End));
            }
            catch (System.Threading.ThreadAbortException)
            {
                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceOperationCanceled, Name));

                // A thread abort is reported as a cancellation through OperationCompleted rather
                // than as a failure.
                OperationCompleted(true, null);
            }
            catch (Exception e)
            {
                throw ParseException(Name, e);
            }
        }

        #endregion
    }
}
