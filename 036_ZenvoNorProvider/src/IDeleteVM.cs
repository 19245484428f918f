namespace ZenvoNor.Provider
{
    /// <summary>
    /// VM deletion; whether the virtual disk files are removed is chosen per call.
    /// </summary>
    public interface IDeleteVM : IOperation
    {
        /// <summary>
        /// 削除の対象とするVMです。
        /// </summary>
        Model.Machine VM { get; }

        /// <summary>
        /// VMが使用している仮想ディスクファイルを削除するか否かを指定した値を保持するプロパティです。
        /// trueの時／削除する、falseの時／削除しません
        /// </summary>
        bool DeleteVirtualDisk { get; }
    }
}
