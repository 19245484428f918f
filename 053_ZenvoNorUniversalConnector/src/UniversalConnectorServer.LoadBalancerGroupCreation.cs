/*
 * Checks a load balancer group request against the stored network device, logs it, and builds a
 * job through ActionOrder.CreateLoadBalancerGroup. The device read, the sub-status check, the job
 * creation and the scan of its action frames all run inside one lock on the
 * UniversalConnectorServer type. Concurrent calls in this process that take the same lock
 * therefore run one after another. The event registered for the current thread is read from
 * activeEventList and becomes the job's only event. The first exception found on any action frame
 * is rethrown to the caller.
 */
using System;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using NetworkDeviceDao = ZenvoNor.ConfigurationManagement.Dao.NetworkDevice;
using LoggingMethodParameter = ZenvoNor.DLevel;

namespace ZenvoNor.UniversalConnector
{
    partial class UniversalConnectorServer
    {
        /// <summary>
        /// Create the Load Balancer group.
        /// </summary>
        /// <param name="loadBalancerGroup">
        /// Load balancer group.
        /// </param>
        /// <param name="loadBalancerIdentifier">
        /// Load balancer identifier.
        /// </param>
        ///  <exception cref="FaultException">
        /// The SystemProvisioning Exception.
        /// </exception>
        [APIAttribute(Outline = "CreateLoadBalancerGroup")]
        public void CreateLoadBalancerGroup(LoadBalancerGroup loadBalancerGroup, Guid loadBalancerIdentifier)
        {
            // The work is a delegate handed to TryInvokeAdministrators. The delegate returns true
            // when it finishes, but this method returns void and drops that value.
            this.TryInvokeAdministrators(() =>
            {
                if (loadBalancerGroup == null)
                {
                    throw new ArgumentNullException("loadBalancerGroup");
                }

                // An empty Guid is treated like a missing argument and raised as
                // ArgumentNullException, the same as a null group.
                if (loadBalancerIdentifier == Guid.Empty)
                {
                    throw new ArgumentNullException("loadBalancerIdentifier");
                }

                // The event is looked up by the current managed thread id, so this must run on the
                // thread whose event was stored in activeEventList.
                UniversalConnectorEvent ev = activeEventList[System.Threading.Thread.CurrentThread.ManagedThreadId];
                EventBase[] events = new EventBase[] { ev };

                NetworkDevice switchInfo = null;
                // Locking on the type object serializes this block against every other caller in
                // the process that locks the same type.
                lock (typeof(UniversalConnectorServer))
                {
                    // The transaction is disposed as soon as the device has been read and checked.
                    // The switchInfo object is still used after that, outside the transaction but
                    // inside the lock.
                    using (Transaction transObject = Cmdb.Default.GetTransaction())
                    {
                        NetworkDeviceDao networkDeviceDao = transObject.GetDao<NetworkDeviceDao>();

                        switchInfo = networkDeviceDao.Read(loadBalancerIdentifier);
                        if (switchInfo == null)
                        {
                            throw new ArgumentException(
                                String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, loadBalancerIdentifier.ToString("B")));
                        }

                        // The mask test passes only when every bit of LostOrDeletePending is set
                        // in the device's sub-status. In that case the request is rejected, and
                        // the message carries the device name.
                        if ((switchInfo.ManagedSubStatus & ManagedSubStatus.LostOrDeletePending) == ManagedSubStatus.LostOrDeletePending)
                        {
                            throw new ArgumentException(
                                String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageLostOrDeletePending, switchInfo.Name));
                        }
                    }

                    // Null or empty names are replaced by empty strings before formatting. For
                    // example, device sw1 with an unnamed group logs "Device : sw1, Load Balancer
                    // : ".
                    string targetDeviceName = String.IsNullOrEmpty(switchInfo.Name) ? "" : switchInfo.Name;
                    string targetLoadBalancerGroupName = String.IsNullOrEmpty(loadBalancerGroup.Name) ? "" : loadBalancerGroup.Name;

                    string message = String.Format(System.Globalization.CultureInfo.CurrentCulture, "Device : {0}, Load Balancer : {1}", targetDeviceName, targetLoadBalancerGroupName);

                    ZenvoNor.DataAccess.ManagementLog.InformationLog(ev.ID, EventHistoryLevel.Info,
                        String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} ({1})", (null != ev.EventHistory ? ev.EventHistory.Message : ""), message));

                    // Generate ActionOrder of the create LoadBalancer group.
                    ZenvoNor.Core.Job job = ActionOrder.CreateLoadBalancerGroup(Guid.Empty, events, true, switchInfo.Identifier, loadBalancerGroup);
                    Logger.DebugLogging(LoggingMethodParameter.THIRD_ARGUMENT, String.Format(System.Globalization.CultureInfo.CurrentCulture, "ActionOrder.CreateLoadBalancerGroup: {0}", loadBalancerGroup.Name));

                    Logger.LoadBalancerGroupLogging(loadBalancerGroup);

                    // Frames are checked in order, and the first recorded exception is rethrown
                    // while the lock is still held. Frames after it are not inspected, and a job
                    // with no frames is treated as success.
                    if (job.GetActionFrame().Length > 0)
                    {
                        for (int i = 0; i < job.GetActionFrame().Length; i++)
                        {
                            Exception e = job.GetActionFrame()[i].HappenedException;
                            if (e != null)
                            {
                                throw e;
                            }
                        }
                    }
                }

                return true;
            });
        }
    }
}
