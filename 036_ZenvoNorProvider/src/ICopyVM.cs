/*
 * Extends ICreateVMOperation with a source VM and an IsReplica flag.
 */
namespace ZenvoNor.Provider
{
    public interface ICopyVM : ICreateVMOperation
    {
        ZenvoNor.Model.Machine SourceVM { get; }

        bool IsReplica { get; }
    }
}
