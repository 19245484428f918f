/*
 * Declared for API versions v20130406 to v20160708, this operation lists disk arrays. InvokeImpl
 * takes IStorageLogic from LogicFactory and wraps whatever EnumerateDiskArray returns in a
 * v20130406 DiskArrayList response.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;

using LogicFactory = ZenvoNor.WebConnector.Logics.LogicFactory;
using Res = ZenvoNor.WebConnector.Models.Responses.v20130406;

namespace ZenvoNor.WebConnector.Api.DiskArrays
{
    [SupportedVersion(ApiVersion.v20130406, ApiVersion.v20160708)]
    internal class EnumerateDiskArray : WebOperationBase<Res.DiskArrayList>
    {
        #region Constructor.

        public EnumerateDiskArray()
        {
        }

        #endregion Constructor.

        internal override Res.DiskArrayList InvokeImpl()
        {
            var logic = LogicFactory.Get<IStorageLogic>();
            return new Res.DiskArrayList { DiskArrays = logic.EnumerateDiskArray() };
        }
    }
}
