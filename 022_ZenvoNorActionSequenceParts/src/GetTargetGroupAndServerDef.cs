namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 対象グループ、サーバ抽出　定義取り込みクラス
    /// </summary>
    static class GetTargetGroupAndServerDef
    {
        /// <summary>
        /// サーバリソース検索モード
        /// </summary>
        public enum SRVREF_SRV_RSC
        {
            /// <summary>
            /// Each search enumeration uses -1 as its error value, so a valid value is never
            /// negative.
            /// </summary>
            UNKNOWN = -1,   // Error
            REAL    = 0,    // REAL
            VM      = 1,    // 仮想マシン
            VMS     = 2,    // VMS
        }

        /// <summary>
        /// 対象グループ文脈判定 検索範囲設定
        /// </summary>
        public enum SRVREF_RANGE
        {
            UNKNOWN = -1,   // Error
            /// <summary>
            /// The range values run upward from 0 in declaration order, so inserting a member
            /// changes the numbers of those after it.
            /// </summary>
            CATEGORY= 0,    // 目的カテゴリ以下
            WORKGROUP,      // ワークグループ以下
            MODELGROUP,     // モデルグループ以下
        }

        /// <summary>
        /// 優先付与段階
        /// </summary>
        public enum SRVREF_PRI_STEP
        {
            UNKNOWN = -1,   // Error
            HIGH    = 0,    // 高優先
            LOW     = 1,    // 低優先
        }

        /// <summary>
        /// ネットワーク検索条件
        /// </summary>
        public enum SRVREF_NET_CHKMODE
        {
            UNKNOWN = -1,   // Error
            USEFUL  = 0,    // ネットワーク値有効
            MATCHED = 1,    // ネットワーク一致
        }

        /// <summary>
        /// サーバの状態
        /// </summary>
        public enum SRVREF_SRV_STS
        {
            UNKNOWN = -1,
            /// <summary>
            /// The values from 0 to 3 pair own or other target group with pool or work; NON_GRP
            /// covers servers in no target group.
            /// </summary>
            MY_GRP_POOL = 0,                                                                            // 自対象グループ配下　プール
            MY_GRP_WORK = 1,                                                                            // 自対象グループ配下　ワーク
            DUP_GRP_POOL= 2,                                                                            // 他対象グループ配下　プール
            DUP_GRP_WORK= 3,                                                                            // 他対象グループ配下　ワーク
            NON_GRP     = 4,
            // 022 parts: members of another version
            GRP_POOL = 287,
        }

        /// <summary>
        /// 検索条件（サーバ選択条件）
        /// </summary>
        public enum SRVREF_COND_CHK
        {
            UNKNOWN = -1,   // Error
            TYPE_A = 0,
            TYPE_B = 1,
            TYPE_C = 2,
            TYPE_D = 3,
            TYPE_ON = 4,
            TYPE_OFF = 5,
            // 022 parts: members of another version
            MNT_WHCH_NWGRP = 720,
            NON = 721,
        }

        /// <summary>
        /// リスト種別
        /// </summary>
        public enum SRVREF_LIST_KIND
        {
            UNKNOWN = -1,   // Error
            /// <summary>
            /// 自対象グループ配下の使用中サーバ
            /// </summary>
            GRP_P_SRV = 0,                                                                              // 自対象グループ配下の使用中サーバ
            /// <summary>
            /// 自対象グループ配下の予備サーバリスト
            /// </summary>
            GRP_L_SRV = 1,                                                                              // 自対象グループ配下の予備サーバリスト
            /// <summary>
            /// 自対象グループ以外の配下の使用中サーバリスト
            /// </summary>
            NONGRP_P_SRV = 2,                                                                           // 自対象グループ以外の配下の使用中サーバリスト
            /// <summary>
            /// モデルグループリスト
            /// </summary>
            MODEL_GRP = 3,                                                                              // モデルグループリスト
            /// <summary>
            /// 自対象グループ配下から選出されたのVMSのサーバの予備サーバリスト
            /// </summary>
            VM_GRP_L_SRV = 4,                                                                           // VMS限定指定≪自対象グループ配下から選出されたのVMSのサーバの予備サーバリスト（リソースはVMS）
            /// <summary>
            /// マスタ定義配下から選出されたのVMSのサーバのモデルグループリスト
            /// </summary>
            VM_MODEL_GRP = 5,                                                                           // VMS限定指定≪マスタ定義配下から選出されたのVMSのサーバのモデルグループリスト（リソースはVMS）
            /// <summary>
            /// すべての資源の予備サーバ
            /// </summary>
            ALL_GRP_L_SRV = 6,                                                                          // ≪すべての資源の予備サーバ≫
        }

        /// <summary>
        /// サーバ検索 使用条件　modeｌ
        /// </summary>
        public const int SRVREF_MODE_ALSO_SHARED_POOL                           = 0;                    // ワークグループのスペア
        /// <summary>
        /// サーバ検索 使用条件　mode
        /// </summary>
        public const int SRVREF_MODE_MY_POOL_ONLY                               = 1;                    // 対象グループ（コンフィグANOTHER_GROUP_ORG_SPARE＝０対象）

        // Written from the server search's callers (another version's names):
        // return codes that tell "nothing to search" apart from a read error (Error.FAILURE)
        public enum SRVREF_RC
        {
            ERR_NO_LIST = -10,      // no server list
            ERR_NO_SCENARIO = -11,  // no scenario
            ERR_NO_MODEL = -12,     // no model group
            ERR_NO_WORK = -13,      // no work group
        }

        // the search modes of a group (PoolRange: GroupAndShared 0, GroupOnly 1)
        public enum SRVREF_MODE
        {
            SPARE_POOL = SRVREF_MODE_ALSO_SHARED_POOL,  // the work group's spares too
        }

        public static class SRVREF_CLASS
        {
            public static class SERVER_REFERENCE_MODE
            {
                public const int SHARED_SEARCH = SRVREF_MODE_ALSO_SHARED_POOL;
            }
        }
    }
}
