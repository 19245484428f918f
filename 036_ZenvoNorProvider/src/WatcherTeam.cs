/*
 * Keeps a list of watchers of one type. RegisterWatcher adds a watcher only if its IsRegistered
 * flag is false, and WatchAll calls Watch on members that have not expired. AbortAll aborts every
 * member, and UnregisterExpiredWatcher removes expired members and clears their flag.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// IWatcher を実装したクラスのインスタンスをまとめて管理するクラスです。
    /// 
    /// </summary>
    public class WatcherTeam<TWatcher> where TWatcher : class, IWatcher
    {
       List<TWatcher> memberList = new List<TWatcher>();
        /// <summary>
        /// Returns the list object itself, so anything added through Members skips the IsRegistered
        /// check in RegisterWatcher.
        /// </summary>
        public ICollection<TWatcher> Members
        {
            get { return memberList; }
        }

        public int Count
        {
            get { return memberList.Count; }
}

        /// <summary>
        /// WatcherTeam に登録された IWatcher インスタンスに対し、
        /// 処理対象の IWatcher インスタンスのメソッドを順次呼び出します。
        /// 
        /// </summary>
        public void WatchAll()
        {
            foreach (TWatcher watcher in memberList)
            {
                // Expired watchers stay in the list until UnregisterExpiredWatcher runs, and this
                // check skips them in the meantime.
                if (!watcher.IsExpired)
                {
                    watcher.Watch();
                }
            }
        }

        /// <summary>
        /// WatcherTeam に登録された IWatcher インスタンスに対し、
        /// 処理対象の IWatcher インスタンスのメソッドを順次呼び出します。
        /// 
        /// </summary>
        public void AbortAll()
        {
            foreach (TWatcher watcher in memberList)
            {
                // Unlike WatchAll, this also aborts expired members, and it removes none of them.
                watcher.Abort();
            }
        }

        /// <summary>
        /// WatcherTeam に IWatcher インスタンスを登録します。
        /// 
        /// </summary>
        /// <param name="watcher">WatcherTeam で管理を引き受ける IWatcher インスタンス</param>
        public void RegisterWatcher(TWatcher watcher)
        {
            // A watcher already flagged, whether by this team or by another, is ignored, so the
            // same instance is never added twice through this method.
            if (watcher.IsRegistered)
            {
                // 処理なしで戻る。
                return;
            }

            memberList.Add(watcher);
            // 成功した時だけ、公開する状態更新
            watcher.IsRegistered = true;
        }

        /// <summary>
        /// Static predicate shared by every call to RemoveAll; it applies the same IsExpired test
        /// as the collecting loop.
        /// </summary>
        private static Predicate<TWatcher> extractExpired
            = delegate(TWatcher watcher) { return watcher.IsExpired; };

        /// <summary>
        /// WatcherTeam から監視終了済の IWatcher インスタンスを取り除きます。
        /// </summary>
        public void UnregisterExpiredWatcher()
        {
            // The expired watchers are collected first because RemoveAll returns only a count, and
            // the removed watchers still need their flag cleared afterwards.
            List<TWatcher> extractList = new List<TWatcher>();
            foreach (TWatcher watcher in memberList)
            {
                if (watcher.IsExpired)
                {
                    extractList.Add(watcher);
                }
            }
            // 2点ループを嫌って、事前に無効なもののリストを作る方式にしました。
            memberList.RemoveAll(extractExpired);

            // 後始末
            foreach (TWatcher watcher in extractList)
            {
                // Clearing the flag lets the same watcher be registered again later.
                watcher.IsRegistered = false;
                Logger.Trace(Resource.Watcher_Unregistered, watcher.GetHashCode());
            }
        }
    }
}
