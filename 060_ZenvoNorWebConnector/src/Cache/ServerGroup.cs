using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.WebConnector.Cache
{
    /// <summary>
    /// グループのフルパスのキャッシュ: each group's full path (slash separated), read from the
    /// CMDB once per factory.
    /// </summary>
    class ServerGroup : CmdbCacheBase
    {
        private readonly Dictionary<Guid, string> fullPaths = new Dictionary<Guid, string>();

        /// <summary>
        /// グループのフルパスを取得する (null when no such group exists)
        /// </summary>
        internal string GetGroupFullPath(Transaction session, Guid groupId)
        {
            string path;
            if (!fullPaths.TryGetValue(groupId, out path))
            {
                var dao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                var group = dao.Read(groupId);
                path = group == null ? null : dao.GetFullPath(group, false);
                fullPaths[groupId] = path;
            }
            return path;
        }
    }
}
