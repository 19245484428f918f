/*
 * Wraps a server-side alarm reference so its definition can be read, refreshed and registered
 * again, and finds an alarm by name among those the alarm manager returns. Lookups go through
 * AlarmManager.GetAlarm, which builds Alarm objects through the connection. Each candidate's info
 * property is refreshed before its name is compared. Server call failures other than thread aborts
 * are logged and rethrown as OperationException.
 */
using ZenvoNor.Provider;
using System;
using System.Collections.Generic;
using Resource = ZenvoNor.Provider.VM.VMware.Resource;

namespace ZenvoNor.Provider.VM.VMware
{
    public class Alarm : ManagedObject
    {

        /// <summary>
        /// アラーム定義の再定義を行います。<br/>
        /// 取得したアラーム定義を変更し、同一名称のアラーム定義を登録することで再定義を行えます。
        /// </summary>
        /// <param name="spec">再定義するアラーム情報</param>
        public void ReconfigureAlarm(VimApi.AlarmSpec spec)
        {
            ManagedClass.Info.Log("called");

            // Thread aborts are rethrown unchanged so they are not wrapped. Every other failure is
            // logged and rethrown as OperationException, carrying the formatted resource message
            // and the original exception.
            try
            {
                Conn.VimService.ReconfigureAlarm(this.Self, spec);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("VMware ReconfigureAlarm API failed. Reason : " + ex.Message);
                String message = String.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        public static Alarm FindAlarmByName(Connection conn, string name, ManagedEntity entity)
        {
            // Forwards entity.Self, so entity must not be null.
            return FindAlarmByName(conn, name, entity.Self);
        }

        /// <summary>
        /// アラーム定義を取得します。
        /// </summary>
        /// <param name="conn">[IN]VCへの接続情報</param>
        /// <param name="name">[IN]検索対象であるアラーム名称</param>
        /// <param name="mor">[IN]オブジェクト</param>
        /// <returns></returns>
        public static Alarm FindAlarmByName(Connection conn, string name, VimApi.ManagedObjectReference mor = null)
        {
            ManagedClass.Info.Log("called");

            // A new AlarmManager is built on each call from the connection's service content. The
            // mor, null included, is passed to GetAlarm as it stands.
            AlarmManager alarmMgr = new AlarmManager(conn, conn.ServiceContent.alarmManager);
            Alarm[] alarm = alarmMgr.GetAlarm(mor);
            if (alarm == null || alarm.Length == 0)
            {
                ManagedClass.Trace.Log("Not Found Alarm Definition");
                return null;
            }

            // Alarms are checked in the order the server returned them, and each one is refreshed
            // before its name is read. The first exact, case-sensitive name match wins and later
            // duplicates are never examined. With three alarms and a match at the second, two
            // refreshes are made.
            foreach (Alarm tmp in alarm)
            {
                tmp.RefreshAlarmInfo();
                if (tmp.AlarmInfo.name == name)
                {
                    return tmp;
                }
            }

            ManagedClass.Trace.Log("Not Found Target Alarm");
            return null;
        }

        public static String CLASS
        {
            get { return "Alarm"; }
        }

        public Alarm(Connection conn, VimApi.ManagedObjectReference mor) : base(conn, mor)
        {
        }

        public Alarm(Connection conn, VimApi.ObjectContent oc) : base(conn, oc.obj)
        {
            UpdateProperties(oc.propSet);
        }

        /// <summary>
        /// The key added here must equal PROP_AlarmInfo, which AlarmInfo, RefreshAlarmInfo and
        /// TouchAlarmInfo pass to the base class.
        /// </summary>
        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> tbl = base.CreatePropertyTable();
            tbl.Add("info", typeof(VimApi.AlarmInfo));
            return tbl;
        }

        public static Alarm[] CreateArray(Connection conn, VimApi.ManagedObjectReference[] mors)
        {
            // Array.ConvertAll throws on a null array, so callers check for null first, as
            // AlarmManager.GetAlarm does.
            return Array.ConvertAll<VimApi.ManagedObjectReference, Alarm>(mors, conn.CreateAlarm);
        }

        public static Alarm[] CreateArray(Connection conn, VimApi.ObjectContent[] ocs)
        {
            return Array.ConvertAll<VimApi.ObjectContent, Alarm>(ocs, conn.CreateAlarm);
        }

        public static String PROP_AlarmInfo
        {
            get { return "info"; }
        }

        public VimApi.AlarmInfo AlarmInfo
        {
            get
            {
                Object obj = GetProperty(PROP_AlarmInfo);
                return (VimApi.AlarmInfo)obj;
            }
        }

        public VimApi.AlarmInfo RefreshAlarmInfo()
        {
            Object newValue = Refresh(PROP_AlarmInfo);
            return (VimApi.AlarmInfo)newValue;
        }

        public void TouchAlarmInfo()
        {
            Touch(PROP_AlarmInfo);
        }
    }
}
