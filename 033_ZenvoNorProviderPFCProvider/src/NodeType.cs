/*
 * Node kinds, numbered upward from zero.
 */
namespace ZenvoNor.Provider.PFCProvider
{
    /// <summary>
    /// ノード種別定義
    /// </summary>
    public enum NodeType
    {
        /// <summary>
        /// Zero, so an unassigned NodeType defaults to None.
        /// </summary>
        None = 0,
        
        Bridge,
        
        Router,
        
        External
    }
}
