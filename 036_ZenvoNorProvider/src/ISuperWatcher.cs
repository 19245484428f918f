using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// <see cref="ISubWatcher"/>を登録して管理するワッチャを表します。
    /// </summary>
    public interface ISuperWatcher : IWatcher
    {
        /// <summary>
        /// サブワッチャをスーパーワッチャに登録し、サブワッチャを開始させます。
        /// </summary>
        /// <param name="watcher">スーパーワッチャに登録するサブワッチャ</param>
        void RegisterAndStart(ISubWatcher watcher);
    }
}
