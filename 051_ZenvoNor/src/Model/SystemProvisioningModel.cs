using System;

namespace ZenvoNor.Model
{
    /// <summary>
    /// Shared settings of the model's data contracts (written from its callers).
    /// </summary>
    public static class SystemProvisioningModel
    {
        /// <summary>
        /// The data contract namespace of the model classes, the one the generated client copies name.
        /// </summary>
        public const string DataContractNamespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model";
    }
}
