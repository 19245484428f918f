/*
 * Reads the address ranges belonging to a pool, looked up by the pool's Identifier; IpAddressPool
 * uses it to load, create, update and delete its ranges.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter.IpAddressRangeTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao {
    public class IpAddressRange : Element<Model.IpAddressRange> {
        internal IpAddressRange(Transaction session) : base(session) {
            TableAdapter = session.GetAdapter<TBL_IpAddressRangeTableAdapter>();
        }

        /// <summary>
        /// Only the pool's Identifier reaches the adapter, so the pool's own IpAddressRanges list
        /// plays no part in the result.
        /// </summary>
        public IEnumerable<Model.IpAddressRange> Enumerate(Model.IpAddressPool model) {
            return EnumerateModel<Model.IpAddressRange>(() => {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_IpAddressRangeTableAdapter)TableAdapter).Enumerate(model.Identifier);
            });
        }
    }
}
