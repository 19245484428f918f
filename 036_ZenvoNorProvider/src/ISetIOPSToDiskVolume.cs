namespace ZenvoNor.Provider
{
    /// <summary>
    /// ディスクボリュームに IOPS を設定する操作です。
    /// </summary>
    public interface ISetIOPSToDiskVolume : IOperation
    {
    }
}
