/*
 * Fetches the detail of one named template in two versioned forms. Image and host system values
 * come along and are passed through unchecked. GetTemplate.InvokeImpl requires a template name,
 * logs all three inputs and delegates to the virtual GetTemplateImpl. GetTemplate2 keeps that
 * validation and logging and overrides only GetTemplateImpl, so that it calls
 * ISoftwareLogic.GetTemplate2. Both versions return through the v20121020 TemplateDetailBase type.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using BaseExtensions = ZenvoNor.WebConnector.Base.Extensions;
using BaseExtension = ZenvoNor.WebConnector.Base.Extensions.Extensions;
using LogicFactory = ZenvoNor.WebConnector.Logics.LogicFactory;
using Res = ZenvoNor.WebConnector.Models.Responses.v20121020;
using Res2 = ZenvoNor.WebConnector.Models.Responses.v20140410;

namespace ZenvoNor.WebConnector.Api.Templates
{
    [SupportedVersion(ApiVersion.v20121020, ApiVersion.v20131013)]
    internal class GetTemplate : WebOperationBase<Res.TemplateDetailBase>
    {
        #region Variables

        /// <summary>
        /// Template.
        /// </summary>
        public string Template { get; set; }

        /// <summary>
        /// Image.
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// Host system.
        /// </summary>
        public string HostSystem { get; set; }

        #endregion Variables

        #region Constructor.

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="template">Template.</param>
        /// <param name="image">Image</param>
        /// <param name="hostSystem">Host system.</param>
        public GetTemplate(string template, string image, string hostSystem)
        {
            Template = template;
            Image = image;
            HostSystem = hostSystem;
        }

        #endregion Constructor.

        internal override Res.TemplateDetailBase InvokeImpl()
        {
            // Only Template is required. Image and HostSystem may be null or blank and reach the
            // logic unchanged.
            if (Template.IsBlank())
            {
                throw new HttpBadRequestException("Missing template parameter.");
            }
            // Each input is logged on its own line; the null or blank optional values are logged
            // too.
            Logger.Info("Name: {0}", Template);
            Logger.Info("Image: {0}", Image);
            Logger.Info("HostSystem: {0}", HostSystem);
            return GetTemplateImpl();
        }

        /// <summary>
        /// This is the hook that derived versions override. Anything reaching it has already passed
        /// the template check and been logged.
        /// </summary>
        internal virtual Res.TemplateDetailBase GetTemplateImpl()
        {
            var logic = LogicFactory.Get<ISoftwareLogic>();
            return logic.GetTemplate(Template, Image, HostSystem);
        }
    }

    [SupportedVersion(ApiVersion.v20140410, ApiVersion.v20160708)]
    internal class GetTemplate2 : GetTemplate
    {
        #region Constructor.

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="template">Template.</param>
        /// <param name="image">Image</param>
        /// <param name="hostSystem">Host system.</param>
        public GetTemplate2(string template, string image, string hostSystem)
            : base(template, image, hostSystem)
        {
        }

        #endregion Constructor.

        /// <summary>
        /// Returns through the base signature, so GetTemplate2's result has to be a
        /// Res.TemplateDetailBase or a subtype of it.
        /// </summary>
        internal override Res.TemplateDetailBase GetTemplateImpl()
        {
            var logic = LogicFactory.Get<ISoftwareLogic>();
            return logic.GetTemplate2(Template, Image, HostSystem);
        }
    }
}
