/*
 * Wraps a template VM as a scenario model, built by Converter.ToScenario from the VM and the SR
 * list that factory.SR.GetApiListOnlyDisk returns for it. The session overload only obtains a
 * factory and delegates.
 */
using ZenvoNor.Model;
using XenAPI;
using ZenvoNor.Provider.VM.Xen;

namespace ZenvoNor.Provider.VM.Xen
{
    public class XenTemplate : TemplateStructure
    {
        private XenTemplate(Scenario model)
            : base(model)
        {
        }

        internal static XenTemplate Convert(XenAPI.Session session, XenAPI.VM vm)
        {
            XenApiFactory factory = XenApiFactory.GetInstance(session);

            return Convert(factory, vm);
        }

        internal static XenTemplate Convert(XenApiFactory factory, XenAPI.VM vm)
        {
            System.Collections.Generic.List<SR> srList = factory.SR.GetApiListOnlyDisk(vm);
            XenTemplate scenario = new XenTemplate(Converter.ToScenario(vm, srList));

            Logger.TraceAll.Log("Uuid [" + scenario.Model.Uuid + "]\n");
            Logger.TraceAll.Log("Name [" + scenario.Model.Name + "]\n");

            return scenario;
        }
    }
}
