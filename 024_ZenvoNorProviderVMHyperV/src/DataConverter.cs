namespace ZenvoNor.Model
{
    /// <summary>
    /// Value conversions that the Hyper-V provider calls as ZenvoNor.Model.DataConverter (written from
    /// its callers: a WMI flag field masked with a disk type bit reads as set when non-zero).
    /// </summary>
    internal static class DataConverter
    {
        internal static bool IntToBool(int value)
        {
            return value != 0;
        }
    }
}
