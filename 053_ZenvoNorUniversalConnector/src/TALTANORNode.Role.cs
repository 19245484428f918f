// The role and no-access flags of a tree node that RoleUtility sets and reads (053's TALTANORNode holds
// them; 001's copy is the one built), added to the built TALTANORNode.
namespace ZenvoNor.UniversalConnector
{
    public partial class TALTANORNode
    {
        /// <summary>
        /// ロール設定と権限設定の有効判定（初期値false）
        /// </summary>
        public bool IsRoleEffective { get; set; }
        /// <summary>
        /// ロール設定を継承しているかの判定（初期値false）
        /// </summary>
        public bool IsRoleTakeOver { get; set; }
        /// <summary>
        /// 権限外ノードの判定
        /// </summary>
        public bool IsNoAccessEffective { get; set; }
        /// <summary>
        /// 権限外ノードを継承しているかの判定
        /// </summary>
        public bool IsNoAccessTakeOver { get; set; }
    }
}
