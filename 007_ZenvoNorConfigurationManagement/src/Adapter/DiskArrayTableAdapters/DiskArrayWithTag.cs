using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Adapter.DiskArrayTableAdapters
{
    /// <summary>
    /// 返却値リストを格納するクラス
    /// </summary>
    class DiskArrayWithTag : DiskArray
    {
        /// <summary>
        /// タグ名
        /// </summary>
        public string TagName { get; set; }
        
    }
}
