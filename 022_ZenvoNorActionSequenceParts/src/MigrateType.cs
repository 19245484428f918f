using System;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 取り込んだModel上のグループの配下リソースが現在何処に配置されているかを示す値。
    /// </summary>
    [Flags]
    internal enum MigrateType
    {
        /// <summary>
        /// 対象グループ配下既存 VMグループと変更なし
        /// </summary>
        NONE             = 0,
        /// <summary>
        /// ホットマイグレート
        /// </summary>
        MIGRATE  = 0b0001,
        /// <summary>
        /// コールドマイグレート
        /// </summary>
        MOVE     = 0b0010,
        /// <summary>
        /// ポート移動
        /// </summary>
        FAILOVER = 0b0100,
        /// <summary>
        /// ホットマイグレート ＋ コールドマイグレート
        /// </summary>
        MIGRATEANDMOVE     = 0b0011,
        /// <summary>
        /// ホットマイグレードアンドフェールオーバー
        /// </summary>
        MIGRATEANDFAILOVER = 0b0101,
        /// <summary>
        /// コールドマイグレード＋フェールオーバー
        /// </summary>
        MOVEANDFAILOVER    = 0b0110,
        /// <summary>
        /// ALL true
        /// </summary>
        ALL = 0b0111
    }
}
