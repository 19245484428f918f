/*
 * Returns the Guids of the machines under a smart group, identified by a group path and a smart
 * group path given as strings, by handing both paths to one command.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 対象に含むマシンに関しての動作を定義します。
    /// </summary>
    public partial class UniversalConnectorServer
    {
        /// <summary>
        /// スマートサーチ配下のマシンのGUIDリスト一覧取得 (Interface呼び出し用) 
        /// </summary>
        /// <param name="groupPath">グループパス</param>
        /// <param name="smartGroupPath">スマートグループパス</param>
        /// <returns>マシンのGUIDリスト</returns>
        public IEnumerable<Guid> EnumerateHostIdBySmartGroupPath(string groupPath, string smartGroupPath)
        {
            // Both paths are forwarded as given; resolving them is left to the command.
            return new EnumerateHostIdBySmartGroupPath(groupPath, smartGroupPath).Invoke();
        }
    }
}
