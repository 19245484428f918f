using System;
using System.Collections.Generic;

namespace ZenvoNor.Model
{
    /// <summary>
    /// Extended parameters interface to support the extended parameters for model.
    /// </summary>
    public interface IExtendedParameters
    {
        /// <summary>
        /// Get extended parameters.
        /// </summary>
        Dictionary<string, string> ExtendedParameters { get; }

        /// <summary>
        /// Get the element ID.
        /// </summary>
        Guid ElementId { get; set; }
    }
}
