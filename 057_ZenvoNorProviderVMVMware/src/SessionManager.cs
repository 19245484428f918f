/*
 * Wraps the server's session manager, offering the clone call plus typed accessors for
 * currentSession, defaultLocale and supportedLocaleList. The clone call goes to the server each
 * time. On failure it traces the reason and wraps it in OperationException, while thread aborts
 * are rethrown unchanged. The three properties are registered with their types in
 * CreatePropertyTable, read through the base cache with GetProperty, fetched again with Refresh
 * and marked for re-reading with Touch.
 */
using System;
using System.Collections.Generic;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class SessionManager : ManagedObject
    {
        public string AcquireCloneTicket()
        {
            try
            {
                // Returns, unchanged, the string the server issues for this connection's session,
                // which another client can present to clone that session.
                return this.Conn.VimService.AcquireCloneTicket(this.Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                ManagedClass.Trace.Log("VMware AcquireCloneTicket API failed. Reason : " + e.Message);
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new Provider.OperationException(message, e);
            }
        }


        #region CLASS

        /// <summary>
        /// SessionManager のタイプ名を表します。
        /// </summary>
        public static string CLASS { get { return "SessionManager"; } }

        #endregion

        #region INSTANCE

        /// <summary>
        /// SessionManager オブジェクトを構築します。
        /// </summary>
        /// <param name="conn">接続</param>
        /// <param name="mor">ManagedObjectReference</param>
        public SessionManager(Connection conn, ManagedObjectReference mor) : base(conn, mor) { }
        /// <summary>
        /// Takes the reference from oc.obj and stores the delivered property values from oc.propSet
        /// in the cache.
        /// </summary>
        public SessionManager(Connection conn, ObjectContent oc) : base(conn, oc.obj)
        {
            this.UpdateProperties(oc.propSet);
        }

        #endregion

        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> propTable = base.CreatePropertyTable();

            // Registers currentSession as UserSession and the two locale values as string and
            // string array. Dictionary.Add throws if the base table already has one of these
            // names.
            propTable.Add(SessionManager.PROP_CurrentSession, typeof(UserSession));
            propTable.Add(SessionManager.PROP_DefaultLocale, typeof(String));
            propTable.Add(SessionManager.PROP_SupportedLocaleList, typeof(String[]));

            return propTable;
        }

        #region CreateArray

        /// <summary>
        /// SessionManager[] を作成します。
        /// </summary>
        /// <param name="conn">接続</param>
        /// <param name="mors">ManagedObjectReference</param>
        /// <returns>SessionManager[]</returns>
        public static SessionManager[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            // Converts each reference through conn.CreateSessionManager in order; a null array
            // makes Array.ConvertAll throw ArgumentNullException.
            return Array.ConvertAll<ManagedObjectReference, SessionManager>(mors, conn.CreateSessionManager);
        }
        /// <summary>
        /// SessionManager[] を作成します。
        /// </summary>
        /// <param name="conn">接続</param>
        /// <param name="ocs">ObjectContent</param>
        /// <returns>SessionManager[]</returns>
        public static SessionManager[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            return Array.ConvertAll<ObjectContent, SessionManager>(ocs, conn.CreateSessionManager);
        }
        #endregion

        #region Properties
        /// <summary>
        /// SessionManager の CurrentSession のプロパティ名を取得します。
        /// </summary>
        public static string PROP_CurrentSession { get { return "currentSession"; } }
        /// <summary>
        /// currentSessionプロパティ
        /// </summary>
        public UserSession CurrentSession
        {
            get
            {
                // Reads the cached UserSession, which reflects the session as of the last fetch;
                // RefreshCurrentSession shows changes made since.
                object obj = GetProperty(SessionManager.PROP_CurrentSession);
                return (UserSession)obj;
            }
        }
        /// <summary>
        /// 情報プロパティ設定用キャッシュから SOAP 通信で取得し、情報プロパティを再設定します。
        /// </summary>
        /// <returns>情報プロパティ</returns>
        public UserSession RefreshCurrentSession()
        {
            object obj = Refresh(SessionManager.PROP_CurrentSession);
            return (UserSession)obj;
        }
        /// <summary>
        /// 情報プロパティ設定用キャッシュの情報プロパティを再取得したい場合に呼び出します。
        /// </summary>
        public void TouchCurrentSession()
        {
            Touch(SessionManager.PROP_CurrentSession);
        }

        public static string PROP_DefaultLocale { get { return "defaultLocale"; } }
        public string DefaultLocale
        {
            get
            {
                // A null cached value comes back as null, since casting null to string succeeds.
                object obj = GetProperty(SessionManager.PROP_DefaultLocale);
                return (String)obj;
            }
        }
        public String RefreshDefaultLocale()
        {
            object obj = Refresh(SessionManager.PROP_DefaultLocale);
            return (String)obj;
        }
        public void TouchDefaultLocale()
        {
            Touch(SessionManager.PROP_DefaultLocale);
        }

        public static string PROP_SupportedLocaleList { get { return "supportedLocaleList"; } }
        public String[] SupportedLocaleList
        {
            get
            {
                object obj = GetProperty(SessionManager.PROP_SupportedLocaleList);
                return (String[])obj;
            }
        }
        public String[] RefreshSupportedLocaleList()
        {
            object obj = Refresh(SessionManager.PROP_SupportedLocaleList);
            // Fetches supportedLocaleList again through Refresh and returns the array that came
            // back.
            return (String[])obj;
        }
        public void TouchSupportedLocaleList()
        {
            Touch(SessionManager.PROP_SupportedLocaleList);
        }

        #endregion


    }
}
