namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// アクションユニットを受け取る処理の型を定義する。
    /// </summary>
    /// <typeparam name="UnitType">処理の型</typeparam>
    public interface IActionRequestReceiver<in UnitType> : IActionRequestOwner, IRunable
        where UnitType : IActionUnit
    {
        /// <summary>
        /// アクション処理を追加する。
        /// </summary>
        /// <param name="action">処理</param>
        void Put(UnitType action);
    }
}
