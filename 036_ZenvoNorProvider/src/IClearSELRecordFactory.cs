/*
 * Factory contract building an IClearSELRecord from a manager and a machine.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IClearSELRecordFactory : IOperationFactory
    {
        IClearSELRecord ClearSELRecord(Manager manager, Machine machine);
    }
}
