using Microsoft.Win32;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// レジストリ情報への処理を行うクラス
    /// </summary>
    internal class RegistrySysmonPerf
    {
        /// <summary>
        /// リソースプールモニタリング情報
        /// </summary>
        public ResourcePool ResourcePool { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegistrySysmonPerf()
        {
            // The registry is read as soon as the object is built, so the values are fixed from
            // then on.
            ResourcePool = new ResourcePool();
            ResourcePool.ReadRegistryValue();
        }
    }  // end of class
}
