namespace ZenvoNor.Tools.Util
{
    /// <summary>
    /// Indicate exe Type.
    /// </summary>
    internal enum ExeType
    {
        /// <summary>
        /// Indicate export type.
        /// </summary>
        Export,

        /// <summary>
        /// Indicate import type.
        /// </summary>
        Import
    }
}
