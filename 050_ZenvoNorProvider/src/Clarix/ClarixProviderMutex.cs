using System;

namespace ZenvoNor.Provider.Clarix
{
    /// <summary>
    /// Mutexクラス
    /// </summary>
    static class ClarixProviderMutex
    {
        /// <summary>
        /// ロックオブジェクト
        /// </summary>
        internal static object collect = new Object();
    }
}
