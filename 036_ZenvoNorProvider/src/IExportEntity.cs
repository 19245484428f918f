/*
 * Base export contract exposing DirectoryContents; IExportTemplate and IExportVM extend it.
 */
namespace ZenvoNor.Provider
{
    public interface IExportEntity : IOperation
    {
        ZenvoNor.Model.DirectoryContents Contents { get; }
    }
}
