namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// VM電源ステータスの定数クラスです。
    /// プログラムで使用する定数を独自に定義しています。
    /// </summary>
    public enum VMPowerStatus
    {
        /// <summary>
        /// '電源ＯＮ'
        /// </summary>
        ON   = 0,
        /// <summary>
        /// '電源ＯＦＦ'
        /// </summary>
        OFF  = 1,
    }


    /// <summary>
    /// Members carry implicit values from zero in declaration order, so inserting or reordering
    /// them changes the numbers of every later member.
    /// </summary>
    public enum  VmConditionType{
        /// <summary>
        /// VM稼働状態がOFFリソースを探索する。
        /// </summary>
        Off,
        /// <summary>
        /// VM稼働状態がOFF、未作成のリソースを探索する。
        /// </summary>
        OffCreate,
        /// <summary>
        /// VM稼働状態がサスペンドのリソースを探索する。
        /// </summary>
        Suspended,
        /// <summary>
        /// VM稼働状態がサスペンド、OFFのリソースを探索する。
        /// </summary>
        SuspendedAndOff,
        /// <summary>
        /// VM稼働状態がサスペンド、OFF、未作成のリソースを探索する。
        /// </summary>
        SuspendedAndOffCreate
    }

}
