using System;
using System.Globalization;

namespace ZenvoNor
{
    /// <summary>
    /// ライセンスの確認で違反が見つかったときに投げる例外 (Model.License, ConfigurationManagement.Dao.License)。
    /// メッセージはリソースの書式に引数を埋めたもの。
    /// </summary>
    [Serializable]
    public class LicenseException : Exception
    {
        /// <summary>
        /// <paramref name="format"/> に <paramref name="args"/> を埋めたメッセージで例外を作る。
        /// </summary>
        /// <param name="methodName">例外を投げたメソッド名</param>
        /// <param name="format">メッセージの書式</param>
        /// <param name="args">書式に埋める値</param>
        public LicenseException(string methodName, string format, params object[] args)
            : base(args == null || args.Length == 0 ? format : string.Format(CultureInfo.CurrentCulture, format, args))
        {
        }
    }
}
