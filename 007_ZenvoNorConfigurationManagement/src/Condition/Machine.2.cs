/*
 * Abstract base under MachineSettings for OperatingSystemStatus, PowerStatus and RunningStatus; it
 * only passes the element type on.
 */
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    //表示機器
    public abstract class Machine : MachineSettings
    {
        public Machine(ElementType elementType) : base(elementType) { }
    }
}
