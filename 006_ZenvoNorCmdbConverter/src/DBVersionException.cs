using System;

namespace ZenvoNor.CmdbConverter
{
    /// <summary>
    /// DBバージョンの更新に失敗したときに返却される例外です。
    /// </summary>
    class DBVersionException : Exception
    {

    }
}
