/*
 * Lets any implementing class expose a readable and writable SourceColumn string.
 */
namespace ZenvoNor.ReportDocument
{
    /// <summary>
    /// SourceColumn属性を持つクラスのインターフェース
    /// </summary>
    public interface ISourceColumn
    {
        string SourceColumn { get; set; }
    }
}
