/*
 * Base class for the Xen data factories: it reads XenAPI objects either from an optional ApiCache
 * or directly from the server through a session. Each lookup helper first checks whether the cache
 * has a dictionary for the requested type. If it does, the helper reads from it, and it falls back
 * to the caller-supplied XenAPI delegate when the cache has no dictionary or is missing the entry.
 * XenAPI.Failure errors are logged and turned into null, default or empty results rather than
 * thrown. Derived factories pass static XenAPI methods as the delegates, typed by the nested
 * delegate types.
 */
namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// Xen API 取得処理の基底クラス
    /// </summary>
    internal abstract class FactoryBase
    {
        /// <summary>
        /// Set once by a constructor. With the session-only constructor cache stays null, so every
        /// lookup goes to the server.
        /// </summary>
        private XenApiFactory factory = null;
        private XenAPI.Session session = null;
        private ApiCache cache;

        /// <summary>
        /// XEN API 取得処理の基底クラス コンストラクタ
        /// </summary>
        /// <param name="session">XEN セッション</param>
        /// <param name="factory">XEN オブジェクト工場</param>
        internal FactoryBase(XenAPI.Session session, XenApiFactory factory)
        {
            this.session = session;
            this.factory = factory;
        }

        /// <summary>
        /// XEN API 取得処理の基底クラス コンストラクタ
        /// </summary>
        /// <param name="cache">XEN キャッシュ</param>
        /// <param name="factory">XEN オブジェクト工場</param>
        internal FactoryBase(ApiCache cache, XenApiFactory factory)
        {
            this.cache = cache;
            // The session is taken from the cache, so cached reads and server fallbacks use the
            // same connection.
            this.session = cache.Session;
            this.factory = factory;
        }

        /// <summary>
        /// XEN オブジェクト工場プロパティ
        /// </summary>
        protected XenApiFactory Factory
        {
            get { return factory; }
        }

        /// <summary>
        /// リザルト取得
        /// </summary>
        /// <param name="reference">タスクのリファレンス</param>
        /// <returns>リザルト</returns>
        protected string GetResult(XenAPI.XenRef<XenAPI.Task> reference)
        {
            // Reads the finished task's record and returns its result with the XML value wrapper
            // removed, for example "<value>abc</value>" gives "abc". A task record that cannot be
            // read leaves task null.
            XenAPI.Task task = this.GetApi<XenAPI.Task>(
                XenAPI.Task.get_record,
                reference);

            return task.result.Replace("<value>", "").Replace("</value>", "");
        }

        /// <summary>
        /// 有効なリファレンスかチェック
        /// </summary>
        /// <param name="reference">リファレンス</param>
        /// <returns>有効かどうか</returns>
        protected bool IsNotEmptyReference(string reference)
        {
            return XenApiUtility.IsNotEmptyReference(reference);
        }

        /// <summary>
        /// api取得デリゲート
        /// </summary>
        /// <typeparam name="T">api</typeparam>
        /// <param name="reference">リファレンス</param>
        /// <returns>リファレンス</returns>
        protected delegate T GetAPI<T>(XenAPI.XenRef<T> reference)
            where T : XenAPI.XenObject;

        /// <summary>
        /// XenAPI.XenRef取得（uuid指定）
        /// </summary>
        /// <typeparam name="T">XenAPIの型</typeparam>
        /// <param name="method">メソッド</param>
        /// <param name="uuid">uuid</param>
        /// <returns>XenRef</returns>
        protected XenAPI.XenRef<T> GetReference<T>(GetByUuid<T> method, string uuid)
            where T : XenAPI.XenObject
        {
            // A null or empty uuid returns null without touching the cache or the server.
            if (uuid == null
                || "" == uuid)
            {
                return null;
            }

            XenAPI.XenRef<T> reference = null;
            // If the cache holds a dictionary for T, the cache alone answers the uuid lookup and
            // the server is not asked.
            if (cache != null
                && cache.GetDictionary<T>() != null)
            {
                reference = cache.GetByUuid<T>(uuid);
            }
            else
            {
                try
                {
                    // On a server failure the warning is logged and the method returns null.
                    reference = method.Invoke(session, uuid);
                }
                catch (XenAPI.Failure f)
                {
                    Logger.Warning.Log(XenApiUtilities.CreateErrorMessage(f));
                }
            }

            return reference;
        }

        /// <summary>
        /// XenAPI.XenObject取得（XenRef指定）
        /// </summary>
        /// <typeparam name="T">XenAPIの型</typeparam>
        /// <param name="method">メソッド</param>
        /// <param name="reference">Reference</param>
        /// <returns>XenObject</returns>
        protected T GetApi<T>(GetRecord<T> method, XenAPI.XenRef<T> reference)
            where T : XenAPI.XenObject
        {
            // A null or empty reference returns default(T), which is null for these class types.
            if (reference == null
                || "" == (string)reference)
            {
                return default(T);
            }

            T tObj = default(T);
            if (cache != null
                && cache.GetDictionary<T>() != null)
            {
                try
                {
                    // Cache entries are keyed by the reference's ServerOpaqueRef. A missing key is
                    // ignored so that the server fallback below runs.
                    tObj = cache.GetDictionary<T>()[reference.ServerOpaqueRef];
                }
                catch (System.Collections.Generic.KeyNotFoundException)
                {
                    // nothing to do.
                }
            }

            // Cacheに存在しなかった場合
            if (tObj == null)
            {
                try
                {
                    tObj = method.Invoke(session, (string)reference);
                }
                catch (XenAPI.Failure f)
                {
                    // HANDLE_INVALID means the referenced object no longer exists, which is
                    // expected when objects are deleted between listing and reading, so it is
                    // logged only at trace level. Other failures are logged as warnings. Both
                    // leave tObj null.
                    if (f.ErrorDescription != null
                        && f.ErrorDescription.Contains("HANDLE_INVALID"))
                    {
                        // 対象のAPIが存在しない
                        Logger.TraceAll.Log(XenApiUtilities.CreateErrorMessage(f));
                    }
                    else
                    {
                        Logger.Warning.Log(XenApiUtilities.CreateErrorMessage(f));
                    }
                }
            }

            return tObj;
        }

        /// <summary>
        /// XenAPI.XenRef取得
        /// </summary>
        /// <typeparam name="T">XenAPIの型</typeparam>
        /// <param name="method">メソッド</param>
        /// <returns>XenRef</returns>
        protected System.Collections.Generic.List<XenAPI.XenRef<T>> GetAllReference<T>(GetAll<T> method)
            where T : XenAPI.XenObject
        {
            System.Collections.Generic.List<XenAPI.XenRef<T>> referenceList = null;
            if (cache != null
                && cache.GetDictionary<T>() != null)
            {
                try
                {
                    // A KeyNotFoundException from the cache is ignored, which leaves the list null
                    // and triggers the server call.
                    referenceList = cache.GetAllReference<T>();
                }
                catch (System.Collections.Generic.KeyNotFoundException)
                {
                    // nothing to do.
                }
            }

            if (referenceList == null)
            {
                try
                {
                    // On failure this method returns null rather than an empty list, so callers
                    // must check for null.
                    referenceList = method.Invoke(session);
                }
                catch (XenAPI.Failure f)
                {
                    Logger.Warning.Log(XenApiUtilities.CreateErrorMessage(f));
                }
            }

            return referenceList;
        }

        protected delegate System.Collections.Generic.List<XenAPI.XenRef<T>> GetAll<T>(XenAPI.Session session) where T : XenAPI.XenObject;
        protected delegate XenAPI.XenRef<T> GetByUuid<T>(XenAPI.Session session, string uuid) where T : XenAPI.XenObject;
        protected delegate T GetRecord<T>(XenAPI.Session session, string reference) where T : XenAPI.XenObject;

        /// <summary>
        /// XenAPI.XenObjectリスト取得
        /// </summary>
        /// <typeparam name="T">XenAPIの型</typeparam>
        /// <param name="method">メソッド</param>
        /// <returns>XenObjectリスト</returns>
        protected System.Collections.Generic.List<T> GetAllApi<T>(GetAllRecord<T> method)
            where T : XenAPI.XenObject
        {
            // Unlike GetAllReference, this method never returns null: failures give an empty list.
            System.Collections.Generic.List<T> apiList = null;
            if (cache != null
                && cache.GetDictionary<T>() != null)
            {
                try
                {
                    apiList = cache.GetList<T>();
                }
                catch (System.Collections.Generic.KeyNotFoundException)
                {
                    // nothing to do.
                }
            }

            if (apiList == null)
            {
                // records starts as an empty dictionary, so if the server call throws, the loop
                // adds nothing and the result stays empty.
                apiList = new System.Collections.Generic.List<T>();

                System.Collections.Generic.Dictionary<XenAPI.XenRef<T>, T> records
                    = new System.Collections.Generic.Dictionary<XenAPI.XenRef<T>, T>();

                try
                {
                    records = method.Invoke(session);
                }
                catch (XenAPI.Failure f)
                {
                    Logger.Warning.Log(XenApiUtilities.CreateErrorMessage(f));
                }

                // Only the values are kept. The references that keyed them are dropped.
                foreach (System.Collections.Generic.KeyValuePair<XenAPI.XenRef<T>, T> pair in records)
                {
                    apiList.Add(pair.Value);
                }
            }

            return apiList;
        }

        protected delegate System.Collections.Generic.Dictionary<XenAPI.XenRef<T>, T> GetAllRecord<T>(XenAPI.Session session) where T : XenAPI.XenObject;

        /// <summary>
        /// XenAPIリストの取得
        /// </summary>
        /// <typeparam name="T">XenAPIの型</typeparam>
        /// <param name="referenceList">リファレンス</param>
        /// <param name="getApi">API取得デリゲート</param>
        /// <returns>XenAPIリスト</returns>
        protected System.Collections.Generic.List<T> GetApiList<T>(System.Collections.Generic.List<XenAPI.XenRef<T>> referenceList,
            GetAPI<T> getApi)
            where T : XenAPI.XenObject
        {
            // A null reference list gives an empty list, not null.
            System.Collections.Generic.List<T> apiList = new System.Collections.Generic.List<T>();
            if (referenceList == null)
            {
                return apiList;
            }

            foreach (XenAPI.XenRef<T> reference in referenceList)
            {
                try
                {
                    T api = default(T);
                    if (cache != null
                        && cache.GetDictionary<T>() != null)
                    {
                        try
                        {
                            // Each reference is looked up in the cache by ServerOpaqueRef first.
                            // getApi is called only when the cache has no dictionary for T or has
                            // no entry for that reference.
                            api = cache.GetDictionary<T>()[reference.ServerOpaqueRef];
                        }
                        catch (System.Collections.Generic.KeyNotFoundException)
                        {
                            // nothing to do.
                        }
                    }
                    if (api == null)
                    {
                        api = getApi(reference);
                    }

                    // Duplicates are skipped by List.Contains, which uses T's equality, so a
                    // reference listed twice yields one entry.
                    if (!apiList.Contains(api))
                    {
                        apiList.Add(api);
                    }
                }
                catch (XenAPI.Failure f)
                {
                    Logger.Warning.Log(XenApiUtilities.CreateErrorMessage(f));
                }

            }

            return apiList;
        }
    }
}
