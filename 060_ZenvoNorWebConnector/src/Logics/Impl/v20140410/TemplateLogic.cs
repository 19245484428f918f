/*
 * Extends the v20121020 template builder so that template details are v20140410 models. Their
 * machine profile comes from IProfileLogic, built from the software's machine profile, the VM
 * server named by the image's host name and that server's virtual view path.
 */
using System.ServiceModel;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Responses.v20121020;

namespace ZenvoNor.WebConnector.Logics.Impl.v20140410
{
    class TemplateLogic : Impl.v20121020.TemplateLogic
    {
        internal override TemplateDetailBase CreateTemplateDetail()
        {
            return new Models.Responses.v20140410.TemplateDetail();
        }

        /// <summary>
        /// This version's machine profile names the datastores under the image's VM server.
        /// </summary>
        internal override void SetTemplateDetailData(TemplateDetailBase r, ZenvoNor.DataAccess.SoftwareDetail software, ScenarioImage image)
        {
            Machine vms = null;
            string vmsVirtualViewPath = null;
            // Without an image, or with a blank host name, vms and vmsVirtualViewPath stay null
            // and are passed on as null.
            if (image != null && image.HostName.IsNotBlank())
            {
                vms = LogicFactory.Get<IVmsLogic>().GetVMServer(image.HostName);
                // The CMDB transaction covers only the path lookup and is disposed as soon as it
                // returns; GetVMServer runs outside it.
                using (var session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    vmsVirtualViewPath = LogicFactory.Get<IVirtualViewLogic>().GetMachineVirtualViewPath(session, vms);
                }
            }
            ((Models.Responses.v20140410.TemplateDetail)r).MachineProfile = LogicFactory.Get<IProfileLogic>().CreateTemplateMachineProfileFromCmdbModel(software.MachineProfile, vms, vmsVirtualViewPath);
        }
    }
}
