namespace ZenvoNor.Tools.Util
{
    using System;

    /// <summary>
    /// Indicate CustomProperty Target Type.
    /// </summary>
    internal enum CustomPropertyTargetType
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Group.
        /// </summary>
        Group = 1,

        /// <summary>
        /// Host.
        /// </summary>
        Host = 2,

        /// <summary>
        /// Machine Profile.
        /// </summary>
        MachineProfile = 3,

        /// <summary>
        /// Named Machine Profile.
        /// </summary>
        NamedMachineProfile = 4,

        /// <summary>
        /// Template.
        /// </summary>
        Template = 5,

        /// <summary>
        /// Machine.
        /// </summary>
        Machine = 6
    }
}
