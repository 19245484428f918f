using System;

namespace ZenvoNor.Model
{
    /// <summary>
    /// メンテナンスモードのオーナー状態を変更する際に使用される情報を管理する
    /// </summary>
    public class MaintenanceOwnerSpec
    {
        /// <summary>
        /// モードを維持する必要があるオーナー。
        ///  CashBack: スレッドからCashBackに依頼された時に設定
        ///  Error: エラーの場合に設定
        ///  Technician: 作業員がメンテナンスモードの解除を指示するとnullが設定される
        /// </summary>
        public MaintenanceOwner Owner { get; set; }

        /// <summary>
        /// 解除の場合はfalse、それ以外はtrue
        /// </summary>
        public Boolean Set { get; set; }
    }
}
