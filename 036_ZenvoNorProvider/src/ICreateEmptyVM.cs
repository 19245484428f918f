/*
 * Extends ICreateVMOperation with a machine profile and OS name details, both declared as
 * read-only getters.
 */
namespace ZenvoNor.Provider
{
    public interface ICreateEmptyVM : ICreateVMOperation
    {
        Model.MachineProfile MachineProfile { get; }

        /// <summary>
        /// VM登録時のOS名、仮想マシン名を決定するためOSインストールを
        /// 実施するマシンのプロパティOS詳細情報を保持しています。
        /// </summary>
        OsNameInformation OsNameInfo { get; }
    }
}
