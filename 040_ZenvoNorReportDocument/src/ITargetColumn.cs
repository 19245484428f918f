/*
 * Lets any implementing class expose a readable and writable TargetColumn string.
 */
namespace ZenvoNor.ReportDocument
{
    /// <summary>
    /// TargetColumn属性を持つクラスのインターフェース
    /// </summary>
    public interface ITargetColumn
    {
        string TargetColumn { get; set; }
    }
}
