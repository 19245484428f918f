/*
 * Abstract base directly under ParamCondition for OobAddress and OobUser, which build where
 * filters on macact columns.
 */
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    //機器アカウント
    public abstract class MachineAccount : ParamCondition
    {
        public MachineAccount(ElementType elementType) : base(elementType) { }
    }
}
