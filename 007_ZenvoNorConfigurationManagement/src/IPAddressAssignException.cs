using System;
using System.Collections.Generic;

namespace ZenvoNor
{
    /// <summary>
    /// IP アドレスプールから IP アドレスを割り当てられなかったときに投げる例外。メッセージはリソースの書式に引数を埋めたもの。
    /// </summary>
    [Serializable]
    public class IPAddressAssignException : DataAccessException
    {
        /// <summary>
        /// <paramref name="format"/> に <paramref name="args"/> を埋めたメッセージで例外を作る。
        /// </summary>
        /// <param name="methodName">例外を投げたメソッド名</param>
        /// <param name="format">メッセージの書式</param>
        /// <param name="args">書式に埋める値</param>
        public IPAddressAssignException(string methodName, string format, params object[] args)
            : base(methodName, format, args)
        {
        }

        /// <summary>
        /// 割り当てられなかった IP アドレスプールを NIC 番号ごとに持つ例外を作る。
        /// </summary>
        /// <param name="methodName">例外を投げたメソッド名</param>
        /// <param name="format">メッセージの書式</param>
        /// <param name="failedIpPools">NIC 番号ごとの、空きアドレスのなかったプール</param>
        /// <param name="args">書式に埋める値</param>
        public IPAddressAssignException(string methodName, string format, Dictionary<int, List<Model.IpAddressPool>> failedIpPools, params object[] args)
            : base(methodName, format, args)
        {
            this.failedIpPools = failedIpPools;
        }

        /// <summary>
        /// NIC 番号ごとの、空きアドレスのなかったプール
        /// </summary>
        [NonSerialized]
        public Dictionary<int, List<Model.IpAddressPool>> failedIpPools;
    }
}
