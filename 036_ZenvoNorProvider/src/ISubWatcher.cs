using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// Super Watcherによるサブワッチャの監視対象になるインターフェースであり、これを実装しているクラスを サブワッチャ と呼びます。
    /// </summary>
    public interface ISubWatcher : IWatcher
    {
        #region プロパティ

        /// <summary>
        /// サブワッチャが登録されたスーパーワッチャの参照を取得します。
        /// </summary>
        ISuperWatcher SuperWatcher { get; }

        #endregion
    }
}
