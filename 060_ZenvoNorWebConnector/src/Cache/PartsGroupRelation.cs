/*
 * A CmdbCache pairing the PartsGroupRelation model with its DAO type.
 */
using ZenvoNor.Model;
namespace ZenvoNor.WebConnector.Cache
{
    class PartsGroupRelation : CmdbCache<ZenvoNor.Model.PartsGroupRelation, ConfigurationManagement.Dao.PartsGroupRelation>
    {
    }
}
