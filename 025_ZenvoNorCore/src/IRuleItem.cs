namespace ZenvoNor.Core
{
    /// <summary>
    /// ルールのインターフェース
    /// </summary>
    public interface IRuleItem
    {
        /// <summary>
        /// 設定ファイル名を取得する
        /// </summary>
        string _Name { get; }
    }

}
