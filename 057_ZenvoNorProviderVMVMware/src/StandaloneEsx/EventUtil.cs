/*
 * Static helpers for the standalone ESX event monitor: creating and reading the event history
 * collector, raising host connection events, reading registry values, and finding managers in the
 * configuration database. The collector helpers wrap VmpSDK calls for EventMonitor. Each
 * GetManager overload opens its own transaction and filters the results in memory.
 */
using System;
using System.Collections.Generic;
using VimApi;
using dao = ZenvoNor.ConfigurationManagement.Dao;

using ZenvoNor.Provider;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using obj = ZenvoNor.Provider.VM.VMware.StandaloneEsx.ObjectDefinition;
using ZenvoNor;
using Event = VimApi.Event;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    static class EventUtil
    {
        #region MethodFor_getAllEvents

        /// <summary>
        /// EventHistoryCollectorを作成
        /// </summary>
        /// <param name="conn"></param>
        internal static ManagedObjectReference initializedEventHistoryCollector(Connection conn)
        {
            Logger.Out.Trace5("in");

            ManagedObjectReference ret;
            try
            {
                // create history collector
                ret = VmpSDK.createEventHistoryCollector(conn);

                // set properties
                ret = VmpSDK.setPropertyFilter(ret, conn);
            }
            catch (Exception)
            {
                Logger.Out.Trace5("out");
                throw;
            }
            Logger.Out.Trace5("out");
            return ret;
        }

        /// <summary>
        /// DBからESXの情報を取得
        /// </summary>
        internal static List<Manager> getConnectInfo()
        {
            Logger.Out.Trace5("in");

            List<Manager> vrmList = GetManager(ManagerType.VirtualCenter); //マネージャ名取得
            List<Manager> ESXs = new List<Manager>();
            vrmList.ForEach(delegate(Manager target)
            {
                List<Manager> temp = GetManager(target, ManagerType.HypervisorManager);
                if (temp.Count != 0)
                {
                    ESXs.AddRange(temp);
                }
            });

            Logger.Out.Trace5("out");
            return ESXs;
        }

        /// <summary>
        /// Enumerates every manager inside a transaction, then filters by type after the
        /// transaction is disposed.
        /// </summary>
        internal static List<Manager> GetManager(ManagerType type)
        {
            List<Manager> managers = null;

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Manager manager = transaction.GetDao<dao.Manager>();
                managers = new List<Manager>(manager.Enumerate());
            }

            return managers.FindAll(delegate(Manager target) { return target.Type == type; });
        }

        /// <summary>
        /// Machines without a manager are skipped, so the result can be shorter than the machine
        /// list.
        /// </summary>
        internal static List<Manager> GetManager(Manager manager)
        {
            List<Manager> managers = new List<Manager>();

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                dao.Manager managerDao = transaction.GetDao<dao.Manager>();
                dao.Machine machineDao = transaction.GetDao<dao.Machine>();

                // VirutalCenterにアタッチされているマシンを取得
                List<Machine> machines = new List<Machine>(machineDao.Enumerate(manager));
                machines.ForEach(delegate(Machine machine) 
                {
                    // マシンのマネージャを取得
                    Manager _manager = managerDao.Find(machine);

                    if (_manager != null)
                    {
                        managers.Add(_manager);
                    }
                
                });
            }

            return managers;
        }

        internal static List<Manager> GetManager(Manager manager, ManagerType type)
        {
            List<Manager> managers = GetManager(manager);
            return managers.FindAll(delegate(Manager target) { return target.Type == type; });
        }

        /// <summary>
        /// ホスト接続イベントを発生させる
        /// </summary>
        /// <param name="eventMonitor"></param>
        /// <param name="color"></param>
        internal static void SendHostConnectionEvent(EventMonitor eventMonitor, obj.Color color)
        {
            Logger.Out.Trace5("in");

            VMwareEvent e = null;
            if (obj.Color.red == color)
            {
                VMwareEventIdentifier id = obj.EventId.HostConnectGreenRedEvent;
                if (!EventManage.Instance.EventTable.ContainsKey(id))
                {
                    return;
                }
                VMwareEventDefinition eventDefinition = EventManage.Instance.EventTable[id];
                VMwareEventTargetBase target = VMwareEventTargetBase.Create(eventMonitor, null);
                e = new VMwareEvent(eventDefinition, target, null);
                e.CreatedTime = DateTime.UtcNow;
                e.UserName = eventMonitor.Manager.HostName;

                if (eventDefinition.ResourceEventMapping == null)
                {
                    return;
                }
                ZenvoNor.Core.ResourceEvent resourceEvent = eventDefinition.ResourceEventMapping.ConvertTo(EventManage.Instance);
                // The message is the id of the mapped resource event detail, not formatted text.
                e.Message = resourceEvent.Detail.Id;
            }
            else if (obj.Color.green == color)
            {
                VMwareEventIdentifier id = obj.EventId.HostConnectRedGreenEvent;
                if (!EventManage.Instance.EventTable.ContainsKey(id))
                {
                    return;
                }
                VMwareEventDefinition eventDefinition = EventManage.Instance.EventTable[id];
                VMwareEventTargetBase target = VMwareEventTargetBase.Create(eventMonitor, null);
                e = new VMwareEvent(eventDefinition, target, null);
                e.CreatedTime = DateTime.UtcNow;
                e.UserName = eventMonitor.Manager.HostName;

                if (eventDefinition.ResourceEventMapping == null)
                {
                    return;
                }

                ZenvoNor.Core.ResourceEvent resourceEvent = eventDefinition.ResourceEventMapping.ConvertTo(EventManage.Instance);
                e.Message = resourceEvent.Detail.Id;
            }
            else
            {
                Logger.Out.Trace1("Not Action");
                return;
            }

            eventMonitor.ExecuteAction(EventManage.Instance, e);
            Logger.Out.Trace5("out");
        }

        /// <summary>
        /// Reads under HKEY_LOCAL_MACHINE and returns defaultValue when the value is absent. It
        /// also returns defaultValue when the subkey is missing: OpenSubKey returns null and the
        /// resulting exception is swallowed.
        /// </summary>
        internal static object GetRegistryValue(string path, string key, object defaultValue)
        {
            Logger.Out.Trace5("in");
            object value = defaultValue;
            using (Microsoft.Win32.RegistryKey regkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path))
            {
                try
                {
                    value = regkey.GetValue(key, defaultValue);
                }
                catch
                {
                }
            }
            Logger.Out.Trace1(key + " : " + value);
            Logger.Out.Trace5("out");
            return value;
        }

        /// <summary>
        /// EventHistoryCollectorを使用してイベント情報の作成
        /// </summary>
        /// <param name="mobj"></param>
        /// <param name="returnFlag"></param>
        /// <param name="conn"></param>
        /// <param name="monitor"></param>
        internal static List<VMwareEvent> getEvents(ManagedObjectReference mobj, bool returnFlag, Connection conn, EventMonitor monitor)
        {
            Logger.Out.Trace5("in");
            List<VMwareEvent> list = new List<VMwareEvent>();
            int num = EventManage.Instance.MaxEventCount;
            //HEAD取得
            Event[] evtarray = VmpSDK.readNextEvents(mobj, num, conn);
            if (!returnFlag || evtarray == null || evtarray.Length == 0)
            {
                Logger.Out.Trace5("out");
                return list;
            }
            list = VMwareEvent.Create(EventManage.Instance, monitor, evtarray);
            Logger.Out.Trace5("out");
            return list;
        }

        #endregion
    }
}
