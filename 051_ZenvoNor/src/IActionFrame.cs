using System;

namespace ZenvoNor
{
    /// <summary>
    /// Identifies an action by name together with the job it runs under.
    /// </summary>
    public interface IActionFrame
    {
        /// <summary>
        /// ActionName
        /// </summary>
        String ActionName { get; }
        /// <summary>
        /// JobID
        /// </summary>
        string JobId { get; }
    }
}
