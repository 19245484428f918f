using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

using ZenvoNor.Model;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// PolicySetting テーブルの機能
    /// PolicySetting テーブルへのアクセス機能を実装しています。
    /// </summary>
    public class PolicySetting : DataAccessBase<ZenvoNor.Model.PolicySetting, PolicySettingCollection>
    {
    }
}//namespace ZenvoNor.DataAccess
