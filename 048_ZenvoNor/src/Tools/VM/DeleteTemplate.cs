using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.VM
{
    using Scenario = ZenvoNor.Model.Scenario;
    // [Description]
    // 1. delete template
    //   Deletes templates.
    //
    // [Command format]
    // taltanor delete template [-vmserver <vmServerName>] <templateName1> [templateName2 ...]
    //   -vmserver <vmServerName>
    //       Specifies the VMServer name that created the logical VM,
    //       if specify a VMServer name, there will be deleted the template that is created by VMServer.
    //   <templateName1> <templateName2...>
    //       Specifies template name.
    //
    // [Outputs]
    //       A standard message string is output.

    /// <summary>
    /// Processes a delete-template subcommand.
    /// </summary>
    [CommandConstants(MinParamNumber = 1, PollingInterval=5 * 1000,
        Options = new string[] { "-vmserver" })]
    [Command("delete template", Help = "COMMANDDeleteTemplate", Description = "TargetDeleteTemplate")]
    class DeleteTemplate : CommandBase
    {
        // template name
        List<string> templateNameList = new List<string>();
        // VMServer name
        string vmsName;

        /// <summary>
        /// Gets and checks the command parameters.
        /// </summary>
        /// <param name="args">Command parameters.</param>
        /// <returns>true for normal, false for error.</returns>
        protected override bool ParseParams(string[] args)
        {
            const string option = "-vmserver";

            if (CommandParams.Length < 1)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.NotOmissible, "TemplateName");
                return false;
            }

            // VMServer name
            bool bExistVMServerOption = OptionParamTable.ContainsKey(option);
            // "-vmserver" needs exactly one value; both no value and several values are rejected
            // below.
            if (bExistVMServerOption && (OptionParamTable[option].Length == 0))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.OptionError, option);
                return false;
            }

            if (bExistVMServerOption && (OptionParamTable[option].Length > 1))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.NotSpecifiedTwoOrMore, option);
                return false;
            }

            // Template name ignore case
            foreach (string name in CommandParams)
            {
                // Names are lower-cased and de-duplicated, so "Tpl" and "tpl" given together are
                // deleted only once.
                if (!string.IsNullOrEmpty(name)
                    && !templateNameList.Contains(name.ToLower()))
                {
                    templateNameList.Add(name.ToLower());
                }
            }
            // Parameters that are all empty leave the list empty, which is reported as a missing
            // template name.
            if (templateNameList.Count == 0)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.NotOmissible, "TemplateName");
                return false;
            }

            if (bExistVMServerOption)
            {
                vmsName = OptionParamTable[option][0];
            }

            return base.ParseParams(args);
        }

        /// <summary>
        /// Performs the processing of the subcommand delete-template.
        /// </summary>
        /// <returns>A standard message.</returns>
        protected override string Invoke()
        {
            // Get the name and ID of the specified template.
            List<Guid> templates = new List<Guid>();

            ScenarioCollection allTemplates = null;
            // Without "-vmserver" templates are searched across all software; with it, only among
            // that VMServer's entries.
            if (vmsName == null)
            {
                allTemplates = Context.Instance.Proxy.EnumerateSoftware();
            }
            else
            {
                Guid vmsId = ManagerUtility.GetVmsIdentifier(vmsName);
                allTemplates = new ScenarioCollection();
                allTemplates.AddRange(
                    Context.Instance.Proxy.EnumerateSoftwareDetailByVMServerId(vmsId));
            }
            foreach (string template in templateNameList)
            {
                List<Scenario> matchsTemplates = allTemplates.FindAll(
                    delegate (Scenario sc)
                    {
                        // Only entries flagged as templates match, and names are compared ignoring
                        // case.
                        return (sc.Type & ScenarioType.Template) != 0
                            && sc.Name.Equals(template, StringComparison.OrdinalIgnoreCase);
                    }
                );
                // Every name is resolved before the delete call, so one unknown or ambiguous name
                // aborts the whole batch.
                if (null == matchsTemplates || matchsTemplates.Count == 0)
                {
                    throw new TaltanorCliArgumentException(
                        string.Format(CultureInfo.CurrentCulture,
                                      Resource.NotFound, "TemplateName",
                                      template));
                }
                else if (1 < matchsTemplates.Count)
                {
                    throw new TaltanorCliArgumentException(
                        string.Format(CultureInfo.CurrentCulture,
                                      Resource.DuplicateSpecify, "TemplateName",
                                      template));
                }
                templates.Add(matchsTemplates[0].Identifier);
            }

            // All resolved templates are sent in one call, and its result string is returned as
            // the command output.
            return Context.Instance.Proxy.DeleteTemplate(templates.ToArray());
        }
    }
}
