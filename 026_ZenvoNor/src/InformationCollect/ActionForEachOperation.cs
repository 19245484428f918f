using ZenvoNor.Provider;

namespace ZenvoNor.InformationCollect
{
    /// <summary>
    /// Callback run on one target operation at a time.
    /// </summary>
    public delegate void ActionForEachOpearionDelegate(IOperation targetOperation);

    /// <summary>
    /// デバックログ出力デリゲートメソッド定義
    /// </summary>
    /// <param name="level"></param>
    /// <param name="logMessage"></param>
    public delegate void DebugLogDelegate( DLevel level, string logMessage);

    /// <summary>
    /// アクティブとなる操作対象のオペレーションを選択する処理を外部化。
    /// </summary>
    /// <param name="pendingOperations"></param>
    /// <param name="operationsInProcess"></param>
    /// <returns>選択したオペレーション</returns>
    public delegate IOperation SelectTargetOperaionDelegate(IOperation[] pendingOperations, IOperation[] operationsInProcess);
}
