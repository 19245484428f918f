namespace ZenvoNor.ConfigurationManagement.Adapter.NetworkDeviceTableAdapters {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The network devices of the given identifiers.
    /// </summary>
    internal partial class TBL_NetworkDeviceTableAdapter {
        internal IEnumerable<ZenvoNor.Model.NetworkDevice> Enumerate(IEnumerable<Guid> ids) {
            return Select(Utility.EnumerateModelCommand(Session, "TBL_NetworkDevice", ids, this.m_SortKey));
        }
    }
}
