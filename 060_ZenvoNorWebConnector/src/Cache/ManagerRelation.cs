/*
 * A CmdbCache pairing the ManagerRelation model with its DAO type.
 */
using ZenvoNor.Model;
namespace ZenvoNor.WebConnector.Cache
{
    class ManagerRelation : CmdbCache<ZenvoNor.Model.ManagerRelation, ConfigurationManagement.Dao.ManagerRelation>
    {
    }
}
