namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// Speed is zero, so an unset allocation type means allocation by speed.
    /// </summary>
    internal enum WebVcpuAllocationType : int
    {
        /// <summary>
        /// 速度指定での vCPU 割り当て
        /// </summary>
        Speed = 0,

        /// <summary>
        /// コア指定での vCPU 割り当て
        /// </summary>
        PerCore = 1,
    }
}
