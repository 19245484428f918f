/*
 * Helper routines for event collection and configuration. They create an event history collector
 * and register a property filter on its latestPage, read the next batch of events and turn it into
 * VMwareEvent objects, list the VC-type managers recorded in the configuration database, and read
 * a value from the local machine registry. getEvents reads from the collector reference that
 * initializedEventHistoryCollector returns.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class EventUtil
    {
        internal static VimApi.ManagedObjectReference initializedEventHistoryCollector(Connection conn)
        {
            Logger.Out.Trace5("in");
            VimApi.ManagedObjectReference collector;
            try
            {
                // The collector must exist before the filter, because setPropertyFilter watches
                // that collector's reference. Either failure is rethrown after the exit trace.
                collector = VmpSDK.createEventHistoryCollector(conn);

                collector = VmpSDK.setPropertyFilter(collector, conn);
            }
            catch (Exception)
            {
                Logger.Out.Trace5("out");
                throw;
            }

            Logger.Out.Trace5("out");

            return collector;
        }

        internal static List<VMwareEvent> getEvents(VimApi.ManagedObjectReference mobj, bool returnFlag, Connection conn,EventMonitor monitor)
        {
            Logger.Out.Trace5("in");
            List<VMwareEvent> eventList = new List<VMwareEvent>();

            // The batch size comes from EventManage.Instance.MaxEventCount. readNextEvents returns
            // null when the server call fails.
            int eventsCount = EventManage.Instance.MaxEventCount;
            VimApi.Event[] vimEvents = VmpSDK.readNextEvents(mobj, eventsCount, conn);

            // Events are read even when returnFlag is false, so the collector still moves past
            // them, but an empty list is returned. A failed read also gives an empty list.
            if (!returnFlag || vimEvents == null || vimEvents.Length == 0)
            {
                Logger.Out.Trace5("out");
                return eventList;
            }

            eventList = VMwareEvent.Create(EventManage.Instance, monitor, vimEvents);
            Logger.Out.Trace5("out");
            return eventList;
        }

        internal static List<ZenvoNor.Model.Manager> getConnectInfo()
        {
            Logger.Out.Trace5("in");
            List<ZenvoNor.Model.Manager> managerList = null;
            // The list is copied inside the transaction, so the enumeration finishes before the
            // transaction is disposed.
            using (var cmdbTransaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Manager daoManager = cmdbTransaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                managerList = new List<ZenvoNor.Model.Manager>(daoManager.Enumerate());
            }


            // When there are no managers at all the method returns null. When managers exist but
            // none is of VC type, it returns an empty list.
            if (managerList == null || managerList.Count == 0)
            {
                Logger.Out.Trace5("Can not find Manager");
                Logger.Out.Trace5("out");
                return null;
            }

            List<ZenvoNor.Model.Manager> retData = new List<ZenvoNor.Model.Manager>();
            foreach (ZenvoNor.Model.Manager vm in managerList)
            {
                if (ZenvoNor.ManagerType.VC == vm.Type)
                {
                    retData.Add(vm);
                }
            }

            Logger.Out.Trace5("out");
            return retData;
        }

        internal static object GetRegistryValue(string path, string key, object defaultValue)
        {
            Logger.Out.Trace5("in");
            object ret = defaultValue;
            // OpenSubKey returns null for a missing subkey. The GetValue call then throws inside
            // the try, the exception is swallowed, and defaultValue is returned.
            using (Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path))
            {
                try
                {
                    ret = reg.GetValue(key, defaultValue);
                }
                catch (Exception)
                {
                }
            }

            Logger.Out.Trace1(key + " : " + ret);
            Logger.Out.Trace5("out");
            return ret;
        }
    }
}
