using System;
using System.Globalization;

namespace ZenvoNor
{
    /// <summary>
    /// リソース情報管理データベースへのアクセスで問題が起きたときに投げる例外 (ConfigurationManagement の DAO, Cmdb)。
    /// メッセージはリソースの書式に引数を埋めたもの。SQL Server の例外は内部例外に持つ。
    /// </summary>
    [Serializable]
    public class DataAccessException : Exception
    {
        /// <summary>
        /// <paramref name="format"/> に <paramref name="args"/> を埋めたメッセージで例外を作る。
        /// </summary>
        /// <param name="methodName">例外を投げたメソッド名</param>
        /// <param name="format">メッセージの書式</param>
        /// <param name="args">書式に埋める値</param>
        public DataAccessException(string methodName, string format, params object[] args)
            : base(FormatMessage(format, args))
        {
        }

        /// <summary>
        /// <paramref name="format"/> に <paramref name="args"/> を埋めたメッセージと、原因の例外で例外を作る。
        /// </summary>
        /// <param name="methodName">例外を投げたメソッド名</param>
        /// <param name="format">メッセージの書式</param>
        /// <param name="innerException">原因の例外</param>
        /// <param name="args">書式に埋める値</param>
        public DataAccessException(string methodName, string format, Exception innerException, params object[] args)
            : base(FormatMessage(format, args), innerException)
        {
        }

        private static string FormatMessage(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(CultureInfo.CurrentCulture, format, args);
        }
    }
}
