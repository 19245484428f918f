namespace WebConsole.Plugins
{
    /// <summary>
    /// Treeにおいて特定のオブジェクトを排除する場合に使用される
    /// 
    /// どのオブジェクトを非表示にするかは、NodeFilterが知っているため
    /// Treeから特定のオブジェクトのUIを削除するタイミングでNodeFilterを使用してデータを削除する。
    /// </summary>
    public interface ITreeNodeFilter
    {
        /// <summary>
        /// 特定のオブジェクトを排除する
        /// 
        /// 戻り値はないので、TreeNodeから削除(このTreeにおいては表示しない)を行う。
        /// </summary>
        /// <param name="obj"></param>
        void SetTreeNodeInvisable(object obj);
        /// <summary>
        /// Reports whether obj is excluded, without removing anything.
        /// </summary>
        bool IsFiltered(object obj);
    }
}
