/*
 * Operation contract whose sole member is the target Machine, read-only.
 */
namespace ZenvoNor.Provider
{
    public interface IDeleteMachine : IOperation
    {
        Model.Machine Machine { get; }
    }
}
