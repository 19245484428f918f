using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// Finds the storage profiles that name a datastore file (written from the part that calls it:
    /// a profile names its file in Name and its datastore in Location).
    /// </summary>
    public static class StorageProfileAccess
    {
        /// <summary>The storage profiles whose file is the given one (the case of letters aside).</summary>
        public static IEnumerable<Model.StorageProfile> FindIsRelatedTargetByName(string name)
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                return session.GetDao<ConfigurationManagement.Dao.StorageProfile>().Enumerate()
                    .Where(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                    .ToList();
            }
        }
    }
}
