/*
 * A CmdbCache pairing the DiskPartitionRelation model with its DAO type.
 */
using ZenvoNor.Model;

namespace ZenvoNor.WebConnector.Cache
{
    class DiskPartitionRelation : CmdbCache<ZenvoNor.Model.DiskPartitionRelation, ConfigurationManagement.Dao.DiskPartitionRelation>
    {
    }
}
