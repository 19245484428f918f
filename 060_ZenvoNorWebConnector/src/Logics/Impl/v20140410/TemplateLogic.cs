using System.ServiceModel;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Responses.v20121020;

namespace ZenvoNor.WebConnector.Logics.Impl.v20140410
{
    /// <summary>
    /// Builds the v20140410 template detail; the rest comes from the v20121020 logic.
    /// </summary>
    class TemplateLogic : Impl.v20121020.TemplateLogic
    {
        internal override TemplateDetailBase CreateTemplateDetail()
        {
            return new Models.Responses.v20140410.TemplateDetail();
        }
    }
}
