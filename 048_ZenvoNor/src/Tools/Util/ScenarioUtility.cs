/*
 * Looks up scenarios through Context.Instance.Proxy and tests their type flags for template,
 * linked-clone and full-clone templates. FindTemplate searches by name either within one VM
 * server's software or among all template scenarios, and it reports the resolved server id through
 * its out parameter.
 */
using System;
using System.Linq;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
namespace ZenvoNor.Tools.Util
{
    using Scenario = ZenvoNor.Model.Scenario;
    internal static class ScenarioUtility
    {
        /// <summary>
        /// A linked-clone template must have all three of these flags set.
        /// </summary>
        public const ScenarioType DiffCloneTemplate = (ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.LinkedClone);
        public const ScenarioType DiskCloneTemplate = (ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.FullClone);

        public static Scenario[] FindTemplate(string templateName, string vmServerName, out Guid vmServerMachineId)
        {
            vmServerMachineId = Guid.Empty;
            // When a server name is given, only that server's software is searched. That list is
            // not filtered with IsTemplate.
            if (vmServerName != null)
            {
                vmServerMachineId = ManagerUtility.GetVmsIdentifier(vmServerName);
                if (vmServerMachineId == Guid.Empty)
                {
                    // An unknown server name throws instead of returning an empty result.
                    throw new System.ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotFound, "VMServerName", vmServerName));
                }
                UniversalConnectorServerClient proxy = Context.Instance.Proxy;
                SoftwareDetail[] softwareDetails = proxy.EnumerateSoftwareDetailByVMServerId(vmServerMachineId);
                if (softwareDetails != null)
                {
                    // All case-insensitive name matches are returned, so callers must handle zero
                    // or several.
                    return (from t in softwareDetails
                            where string.Equals(t.Name, templateName, StringComparison.CurrentCultureIgnoreCase)
                            select t).ToArray();
                }
                else
                {
                    return new Scenario[0];
                }
            }

            // Without a server name, vmServerMachineId stays Guid.Empty and every template
            // scenario is searched.
            return (from t in RetreiveTemplateAll()
                    where string.Equals(t.Name, templateName, StringComparison.CurrentCultureIgnoreCase)
                    select t).ToArray();
        }

        public static Scenario[] RetreiveAll()
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            ScenarioCollection scenarios = proxy.EnumerateSoftware();
            if (scenarios != null)
            {
                return scenarios.ToArray();
            }
            return new Scenario[0];
        }

        public static Scenario[] RetreiveTemplateAll()
        {
            return (from s in RetreiveAll()
                    where IsTemplate(s)
                    select s).ToArray();
        }

        public static bool IsTemplate(Scenario scenario)
        {
            // Any scenario with the Template bit set counts, whatever its other flags.
            return (scenario.Type & ScenarioType.Template) > 0;
        }

        public static bool IsDiffCloneTemplate(Scenario scenario)
        {
            // Template|VMScenario without LinkedClone leaves the masked value unequal to the mask,
            // so the result is false.
            return (scenario.Type & DiffCloneTemplate) == DiffCloneTemplate;
        }
        public static bool IsDiskCloneTemplate(Scenario scenario)
        {
            return (scenario.Type & DiskCloneTemplate) == DiskCloneTemplate;
        }
    }
}
