namespace ZenvoNor.Provider
{
    /// <summary>
    /// ディスクボリュームの設定を変更する操作です。
    /// </summary>
    public interface IModifyDiskVolume : IOperation
    {
    }
}
