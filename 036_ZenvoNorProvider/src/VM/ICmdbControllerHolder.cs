using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM
{
    /// <summary>
    /// CMDB コントローラーを保持するクラスとするインターフェースです。
    /// </summary>
    internal interface ICmdbControllerHolder
    {
        /// <summary>
        /// CMDB コントローラーへの参照を取得し、あるいは設定します。
        /// </summary>
        CmdbController Cmdb
        {
            // Kept settable so that the holder can be given a CMDB controller after it is built
            // rather than only at construction.
            get;
            set;
        }
    }
}
