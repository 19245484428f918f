/*
 * Stores one job identifier per thread behind a static property.
 */
using System;

namespace ZenvoNor {
    /// <summary>
    /// スレッド固有のデータを管理する、スレッドスタティックのメソッドを持つクラスです。
    /// </summary>
    public static class ThreadLocal {

        #region Private メンバ変数

        /// <summary>
        /// Each thread sees its own copy, which stays null until that thread sets it.
        /// </summary>
        [ThreadStatic]
        private static string jobId;

        #endregion

        #region Public メソッド

        /// <summary>
        /// JobIdにアクセスします。
        /// </summary>
        public static string JobId {
            get { return ThreadLocal.jobId; }
            set { ThreadLocal.jobId = value; }
        }

        #endregion

    }
}
