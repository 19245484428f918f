namespace ZenvoNor.ConfigurationManagement.Adapter.StoragePoolTableAdapters {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The network devices of the given identifiers.
    /// </summary>
    internal partial class TBL_StoragePoolTableAdapter {
        internal IEnumerable<ZenvoNor.Model.StoragePool> Enumerate(IEnumerable<Guid> ids) {
            return Select(Utility.EnumerateModelCommand(Session, "TBL_StoragePool", ids, this.m_SortKey));
        }
    }
}
