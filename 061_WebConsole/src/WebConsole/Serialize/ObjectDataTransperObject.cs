/*
 * Numbers tree change kinds from Empty = 0, and node severity from Normal to Error.
 */
namespace WebConsole.Serialize
{
    /// <summary>
    /// Treeに対する非同期更新
    /// </summary>
    public enum TALTANORTreeUpdateNodeType
    {
        Empty = 0, Added = 1, Deleted = 2, Updated = 3
    };
    public enum TreeNodeStatus
    {
        Normal = 0, Warning = 1, Error = 2
    };
}
