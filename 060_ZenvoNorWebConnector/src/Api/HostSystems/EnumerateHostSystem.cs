/*
 * Provides three versioned variants of the host system listing. The base class covers v20121020 to
 * v20130406, EnumerateHostSystem2 covers v20131013 alone, and EnumerateHostSystem3 covers
 * v20140410 to v20160708. Each variant calls its own IVmsLogic enumeration method and builds the
 * HostSystemList of a matching response namespace. Each derived InvokeImpl replaces the inherited
 * one without calling it, so the variants share only the class chain and the object result type.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using LogicFactory = ZenvoNor.WebConnector.Logics.LogicFactory;
using Res = ZenvoNor.WebConnector.Models.Responses.v20121020;
using Res2 = ZenvoNor.WebConnector.Models.Responses.v20131013;
using Res3 = ZenvoNor.WebConnector.Models.Responses.v20140410;

namespace ZenvoNor.WebConnector.Api.HostSystems
{
    [SupportedVersion(ApiVersion.v20121020, ApiVersion.v20130406)]
    internal class EnumerateHostSystem : WebOperationBase<object>
    {
        #region Constructor.

        public EnumerateHostSystem()
        {
        }

        #endregion Constructor.

        internal override object InvokeImpl()
        {
            var logic = LogicFactory.Get<IVmsLogic>();
            return new Res.HostSystemList { HostSystems = logic.EnumerateHostSystemList() };
        }
    }

    /// <summary>
    /// Min and max are the same value, so this variant is declared for that single version.
    /// </summary>
    [SupportedVersion(ApiVersion.v20131013, ApiVersion.v20131013)]
    internal class EnumerateHostSystem2 : EnumerateHostSystem 
    {
        #region Constructor.

        public EnumerateHostSystem2()
        {
        }

        #endregion Constructor.

        internal override object InvokeImpl()
        {
            var logic = LogicFactory.Get<IVmsLogic>();
            return new Res2.HostSystemList { HostSystems = logic.EnumerateHostSystemList2() };
        }
    }

    [SupportedVersion(ApiVersion.v20140410, ApiVersion.v20160708)]
    internal class EnumerateHostSystem3 : EnumerateHostSystem2
    {
        #region Constructor.

        public EnumerateHostSystem3()
        {
        }

        #endregion Constructor.

        internal override object InvokeImpl()
        {
            var logic = LogicFactory.Get<IVmsLogic>();
            // Res3 resolves to the v20140410 responses, so this list type differs from the ones
            // built by the two earlier variants.
            return new Res3.HostSystemList { HostSystems = logic.EnumerateHostSystemList3() };
        }
    }
}
