/*
 * A loadable module that starts the ResourcePoolMonitor singleton on Load and stops it on Unload.
 * It also exposes the OptimalPlacementEvent singleton's enabled flag and event list through
 * IResourceEventFilter. Install and Uninstall do no work and report success.
 */
using System;

using ZenvoNor.Core;

namespace ZenvoNor.OptimalPlacement
{
    [Module("OptimalPlacementEventManager", RequiredLicenses = OptionLicenses.VirtualQuota)]
    public class OptimalPlacementEventManager : IModule, IResourceEventFilter, IEventListener
    {
        #region IModule implements

        /// <summary>
        /// Name and Version come from the assembly that holds this class, not from the Module
        /// attribute.
        /// </summary>
        public string Name
        {
            get { return GetType().Assembly.GetName().Name; }
        }

        public Version Version
        {
            get { return GetType().Assembly.GetName().Version; }
        }

        public bool Install()
        {
            return true;
        }

        public bool Uninstall()
        {
            return true;
        }

        public bool Load()
        {
            ResourcePoolMonitor.Instance.Start();
            return true;
        }

        public bool Unload()
        {
            ResourcePoolMonitor.Instance.Stop();
            return true;
        }

        #endregion

        #region IListener implements

        /// <summary>
        /// Registers this object only as an IResourceEventFilter listener.
        /// </summary>
        public Type[] GetListenerInterface()
        {
            return new Type[] { typeof(IResourceEventFilter) };
        }

        #endregion

        #region IEventListener implements

        public string[] GetBaseModuleName()
        {
            return new string[0];
        }

        #endregion

        #region IResourceEventFilter implements

        /// <summary>
        /// Writes under a lock on the singleton itself; the getter below reads without that lock.
        /// </summary>
        public void EventEnable(bool mode)
        {
            lock (OptimalPlacementEvent.Instance)
            {
                OptimalPlacementEvent.Instance.Enabled = mode;
            }
        }

        public bool EventEnable()
        {
            return OptimalPlacementEvent.Instance.Enabled;
        }

        public ResourceEvent[] AllEvents()
        {
            return OptimalPlacementEvent.Instance.EventList;
        }

        public ResourceEvent[] Filter()
        {
            return null;
        }

        public void AddEnableEvents(ResourceEvent[] item)
        {
        }

        public void RemoveEnableEvents(ResourceEvent[] item)
        {
        }

        #endregion
    }
}
