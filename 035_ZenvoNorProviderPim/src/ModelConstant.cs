namespace ZenvoNor.Model
{
    /// <summary>
    /// Constants of the machine model that the out-of-band providers test (035 PimProvider).
    /// </summary>
    public static class ModelConstant
    {
        /// <summary>A calculation (computing) server: the connector's MachineSubType.ComputingServer.</summary>
        public const MachineSubType MachineSubModelTypeCalcServer = MachineSubType.ComputingServer;
    }
}
