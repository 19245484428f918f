/*
 * Lists software templates in two versioned forms. EnumerateTemplate serves v20121020 to v20131013
 * from ISoftwareLogic.EnumerateTemplateList in the v20121020 model. EnumerateTemplate2 serves
 * v20140410 to v20160708 from EnumerateTemplateList2 in the v20140410 model.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using LogicFactory = ZenvoNor.WebConnector.Logics.LogicFactory;
using Res = ZenvoNor.WebConnector.Models.Responses.v20121020;
using Res2 = ZenvoNor.WebConnector.Models.Responses.v20140410;

namespace ZenvoNor.WebConnector.Api.Templates
{
    [SupportedVersion(ApiVersion.v20121020, ApiVersion.v20131013)]
    class EnumerateTemplate : WebOperationBase<object>
    {
        #region Constructor.

        /// <summary>
        /// Constructor.
        /// </summary>
        public EnumerateTemplate()
        {
        }

        #endregion 

        /// <summary>
        /// Returning object rather than a fixed list type lets the derived version return a
        /// different TemplateList model.
        /// </summary>
        internal override object InvokeImpl()
        {
            var logic = LogicFactory.Get<ISoftwareLogic>();
            return new Res.TemplateList { Templates = logic.EnumerateTemplateList() };
        }
    }

    [SupportedVersion(ApiVersion.v20140410, ApiVersion.v20160708)]
    class EnumerateTemplate2 : EnumerateTemplate
    {
        #region Constructor.

        /// <summary>
        /// Constructor.
        /// </summary>
        public EnumerateTemplate2()
        {
        }

        #endregion 

        /// <summary>
        /// Replaces the base InvokeImpl completely; nothing from the base method runs for the newer
        /// versions.
        /// </summary>
        internal override object InvokeImpl()
        {
            var logic = LogicFactory.Get<ISoftwareLogic>();
            return new Res2.TemplateList { Templates = logic.EnumerateTemplateList2() };
        }
    }
}
