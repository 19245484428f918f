/*
 * Calls the server's alarm manager to create alarm definitions on a scope object, to list the
 * alarm references for an object, and to pick state alarm expressions out of the manager's default
 * expressions. Server replies become Alarm objects bound to the same connection. The default
 * expressions and the description are read by key through the property table that
 * CreatePropertyTable registers. Server call failures other than thread aborts are logged and
 * rethrown as OperationException with the formatted resource message.
 */
using ZenvoNor.Provider;
using System;
using System.Collections.Generic;
using Resource = ZenvoNor.Provider.VM.VMware.Resource;

namespace ZenvoNor.Provider.VM.VMware
{
    public class AlarmManager : ManagedObject
    {
        #region メソッド
        /// <summary>
        /// アラーム定義を作成します。
        /// </summary>
        /// <param name="entity">アラーム定義設定対象</param>
        /// <param name="spec">アラーム定義情報</param>
        /// <returns>アラーム</returns>
        public Alarm CreateAlarm(ManagedEntity entity, VimApi.AlarmSpec spec)
        {
            // Forwards entity.Self as the scope, so entity must not be null.
            return CreateAlarm(entity.Self, spec);
        }

        /// <summary>
        /// アラーム定義を作成します。
        /// </summary>
        /// <param name="mor">スコープオブジェクト</param>
        /// <param name="spec">アラーム定義情報</param>
        /// <returns>アラーム</returns>
        public Alarm CreateAlarm(VimApi.ManagedObjectReference mor, VimApi.AlarmSpec spec)
        {
            ManagedClass.Info.Log("called");

            VimApi.ManagedObjectReference result = null;
            try
            {
                // The call is made on this alarm manager's own reference, and mor is the entity
                // the new alarm is attached to.
                result = Conn.VimService.CreateAlarm(this.Self, mor, spec);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("VMware CreateAlarm API failed. Reason : " + ex.Message);
                String message = String.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
            // The reply must not be null. The new Alarm is built from the reference alone, with no
            // property set applied, unlike the ObjectContent constructor.
            ManagedClass.Trace.AssertNotNull(result, "alarmRef");

            return new Alarm(this.Conn, result);
        }

        /// <summary>
        /// アラーム定義の一覧を取得します。
        /// </summary>
        /// <remarks>非推奨です.GetAlarm(VimApi.ManagedObjectReference mor)を使用してください。</remarks>
        /// <param name="entity">取得対象のオブジェクト</param>
        /// <returns>アラームの一覧</returns>
        public Alarm[] GetAlarm(ManagedEntity entity)
        {
            return GetAlarm(entity.Self);
        }

        /// <summary>
        /// アラーム定義の一覧を取得します。
        /// </summary>
        /// <param name="mor">取得対象のオブジェクト</param>
        /// <returns>アラームの一覧</returns>
        public Alarm[] GetAlarm(VimApi.ManagedObjectReference mor = null)
        {
            ManagedClass.Info.Log("called");

            VimApi.ManagedObjectReference[] array = null;
            try
            {
                // A null mor is passed to the server unchanged.
                array = Conn.VimService.GetAlarm(Self, mor);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("VMware CreateAlarm API failed. Reason : " + ex.Message);
                String message = String.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
            // A null reply gives null, not an empty array. Alarm.FindAlarmByName treats both the
            // same way.
            if (array == null) return null;
            return Alarm.CreateArray(Conn, array);
        }

        /// <summary>
        /// 状態アラームの監視対象情報を取得します。
        /// </summary>
        /// <param name="statePath">状態アラームの種類</param>
        /// <returns>状態アラーム情報</returns>
        public VimApi.StateAlarmExpression[] FindStateAlarmExpressions(string statePath)
        {
            ManagedClass.Info.Log("called");

            // 状態アラームの検索
            VimApi.AlarmExpression[] alarmExpressions = Array.FindAll(DefaultExpression, delegate (VimApi.AlarmExpression target)
            {
                return (target is VimApi.StateAlarmExpression);
            });
            if (alarmExpressions == null || alarmExpressions.Length == 0) return null;
            ManagedClass.Info.Log("StateAlarm Count : " + alarmExpressions.Length);

            // 状態アラームクラスへの型変換
            VimApi.StateAlarmExpression[] stateAlarmExpressions = Array.ConvertAll(alarmExpressions, delegate (VimApi.AlarmExpression target)
            {
                return (target as VimApi.StateAlarmExpression);
            });
            if (stateAlarmExpressions == null || stateAlarmExpressions.Length == 0) return null;

            // 状態アラームの種類検索
            return Array.FindAll(stateAlarmExpressions, delegate (VimApi.StateAlarmExpression target)
            {
                if (target.statePath == statePath)
                {
                    return true;
                }
                return false;
            });
        }
        #endregion

        public static String CLASS
        {
            get { return "AlarmManager"; }
        }

        public AlarmManager(Connection conn, VimApi.ManagedObjectReference mor) : base(conn, mor)
        {
        }

        public AlarmManager(Connection conn, VimApi.ObjectContent oc) : base(conn, oc.obj)
        {
            this.UpdateProperties(oc.propSet);
        }

        /// <summary>
        /// Both keys must equal PROP_DefaultExpression and PROP_Description, which the typed
        /// getters and the Refresh and Touch methods pass to the base class. The registered types
        /// are the ones those getters cast to.
        /// </summary>
        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            var tbl = base.CreatePropertyTable();
            tbl.Add("defaultExpression", typeof(VimApi.AlarmExpression[]));
            tbl.Add("description", typeof(VimApi.AlarmDescription));
            return tbl;
        }

        public static AlarmManager[] CreateArray(Connection conn, VimApi.ManagedObjectReference[] mors)
        {
            // Each reference becomes an AlarmManager through the connection. A null array makes
            // Array.ConvertAll throw.
            return Array.ConvertAll(mors, conn.CreateAlarmManager);
        }

        public static AlarmManager[] CreateArray(Connection conn, VimApi.ObjectContent[] ocs)
        {
            return Array.ConvertAll(ocs, conn.CreateAlarmManager);
        }

        public static String PROP_DefaultExpression
        {
            get { return "defaultExpression"; }
        }

        public VimApi.AlarmExpression[] DefaultExpression
        {
            get
            {
                Object obj = GetProperty(PROP_DefaultExpression);
                return (VimApi.AlarmExpression[])obj;
            }
        }

        public VimApi.AlarmExpression[] RefreshDefaultExpression()
        {
            Object newValue = Refresh(PROP_DefaultExpression);
            return (VimApi.AlarmExpression[])newValue;
        }

        public void TouchDefaultExpression()
        {
            Touch(PROP_DefaultExpression);
        }

        public static String PROP_Description
        {
            get { return "description"; }
        }

        public VimApi.AlarmDescription Description
        {
            get
            {
                Object obj = GetProperty(PROP_Description);
                return (VimApi.AlarmDescription)obj;
            }
        }

        public VimApi.AlarmDescription RefreshDescription()
        {
            Object newValue = Refresh(PROP_Description);
            return (VimApi.AlarmDescription)newValue;
        }

        public void TouchDescription()
        {
            Touch(PROP_Description);
        }
    }
}
