namespace ZenvoNor.Tools.Util
{
    /// <summary>
    /// Indicate ModelName.
    /// </summary>
    internal enum ModelName
    {
        /// <summary>
        /// Model name : Other
        /// </summary>
        Other = 0,
        /// <summary>
        /// Model name: Machine
        /// </summary>
        Machine = 1,
        /// <summary>
        /// Model name: Rack
        /// </summary>
        Rack = 2,
        /// <summary>
        /// Model name: DiskArray
        /// </summary>
        DiskArray = 3,
        /// <summary>
        /// Model name: Switch
        /// </summary>
        Switch = 4,
        /// <summary>
        /// Model name: CustomObject
        /// </summary>
        CustomObject = 5,
        /// <summary>
        /// Model name: FCSwitch
        /// </summary>
        FCSwitch = 6,
        /// <summary>
        /// Model name: UPS
        /// </summary>
        UPS = 7,
        /// <summary>
        /// Model name: EMCard
        /// </summary>
        EMCard = 8,
    }
}
