/*
 * Creates an IWaitForJobComplete from a job reference alone, with no manager parameter, unlike
 * most factories here.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// Manager上で動作しているジョブ完了を待つオブジェクトを生成するファクトリのインターフェースを表します。
    /// </summary>
    public interface IWaitForJobCompleteFactory : IOperationFactory
    {
        IWaitForJobComplete WaitForJobComplete(JobReference reference);
    }
}
