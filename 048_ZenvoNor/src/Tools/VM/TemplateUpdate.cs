/*
 * Updates one existing template by loading its record from the server, applying each given option
 * to that record in memory, and sending it back. Almost all of the work happens in ParseParams. It
 * first resolves exactly one template by case-insensitive name, optionally scoped to one VM server
 * through -vmserver, and only then applies options in a fixed order: name, cost, master VM
 * password, scenario image, OS customization and master VM. Each option rejects a missing or
 * repeated value. Invoke only writes debug logs and makes one UpdateSoftwareDetail call, passing a
 * flag that says whether the password was touched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System.Globalization;

namespace ZenvoNor.Tools.VM
{
    using ScenarioImage = ZenvoNor.Model.ScenarioImage;
    using Machine = ZenvoNor.Model.Machine;
    using Utility = ZenvoNor.Tools.Util.Utility;
    #region -Method TemplateUpdate-
    /// <summary>
    /// Template update methods of this class.
    /// </summary>
    [Command("template update", Help = "COMMANDTemplateUpdate", Description = "TargetTemplateUpdate")]
    [CommandConstants(MinParamNumber = 2,
        Options =
            new String[] {"-name", "-cost", "-mastervmpasswd",
                          "-image",
                          "-ostype", "-osname", "-ownername", "-orgname", "-timezone", "-productkey", "-license", "-del",
                          "-vmserver", "-mastervm"}
                )]
    [ConcealLog(Options = new String[] { "-mastervmpasswd" })]

    // alias support
    [Command("update template", Alias = "template update")]
    internal class TemplateUpdate : CommandBase
    {
        // Option key for choosing the master VM; it accepts "reset", "name=<value>" or
        // "uuid=<value>".
        private const String keyMasterVm = "-mastervm";

        #region - Field -
        // The template record found on the server; ParseParams changes it in place, and Invoke
        // sends it back unchanged from that point.
        private SoftwareDetail template;
        // Becomes true whenever the password option is present, including when it has no value,
        // which leaves the password null.
        private Boolean isUpdatePasswd = false;
        #endregion - Field -
        #region - Method -
        /// <summary>
        /// Parsing the input arguments
        /// </summary>
        /// <param name="args">argument at command execution</param>
        /// <returns>True : Successful parsing / False : Parse failed</returns>
        protected override Boolean ParseParams(String[] args)
        {
            // Exactly one positional template name is accepted; zero and two or more are reported
            // with different messages.
            if (CommandParams.Length <=0)
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "TemplateName");
                return false;
            }
            if (CommandParams.Length > 1)
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "TemplateName");
                return false;
            }

            #region -Scope VMserver-

            // A -vmserver value is turned into a server id here, and any exception thrown during
            // that lookup becomes the parse error message instead of propagating.
            string targetvms = String.Empty;
            Guid vmsId = Guid.Empty;
            if (OptionParamTable.ContainsKey("-vmserver"))
            {
                if (OptionParamTable["-vmserver"].Length <= 0)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-vmserver");
                    return false;
                }
                if (OptionParamTable["-vmserver"].Length > 1)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-vmserver");
                    return false;
                }
                targetvms = OptionParamTable["-vmserver"][0];
                try
                {
                    vmsId = ManagerUtility.GetVmsIdentifier(targetvms);
                }
                catch (Exception ex)
                {
                    ParameterCheckErrorString = ex.Message;
                    return false;
                }
            }

            #endregion -Scope VMserver-

            #region -Check specified TemplateName-
            List<SoftwareDetail> allSfts = new List<SoftwareDetail>();
            // Guid.Empty means no server was given, so templates from every server are searched.
            if (vmsId == Guid.Empty)
            {
                allSfts.AddRange(Context.Instance.Proxy.EnumerateSoftwareDetail());
            }
            else
            {
                allSfts.AddRange(Context.Instance.Proxy.EnumerateSoftwareDetailByVMServerId(vmsId));
            }

            foreach (SoftwareDetail sft in allSfts)
            {
                // Only entries carrying the Template flag take part, compared with lower-cased
                // names, so "Base" matches "base".
                if ((sft.Type & ScenarioType.Template) == ScenarioType.Template
                    && sft.Name.ToLower() == CommandParams[0].ToLower())
                {
                    // A second match is an error, for example two servers each holding "Base" when
                    // no -vmserver is given.
                    if (template != null)
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "TemplateName", CommandParams[0]);
                        return (false);
                    }
                    template = sft;
                }
            }
            if (template == null)
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "TemplateName", CommandParams[0]);
                return (false);
            }
            #endregion

            #region - Parameter conversion -
            if (OptionParamTable.ContainsKey("-name"))
            {
                if (OptionParamTable["-name"].Length <= 0)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-name");
                    return false;
                }

                if (OptionParamTable["-name"].Length > 1)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-name");
                    return false;
                }
                // Renaming is allowed only for templates whose type includes the VMScenario flag.
                if ((template.Type & ScenarioType.VMScenario) != ScenarioType.VMScenario)
                {
                    ParameterCheckErrorString = Resource.NotModifiedTemplateName;
                    return false;
                }
                template.Name = OptionParamTable["-name"][0];
            }

            if (OptionParamTable.ContainsKey("-cost"))
            {
                if (OptionParamTable["-cost"].Length <= 0)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-cost");
                    return false;
                }
                if (OptionParamTable["-cost"].Length > 1)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-cost");
                    return false;
                }
                int cost = 0;
                // Non-numeric input such as "abc" fails TryParse; numeric input must then fall
                // within 1 to 1000 inclusive, so "0" and "1001" are rejected while "1000" is
                // accepted.
                if (Int32.TryParse(OptionParamTable["-cost"][0], out cost) == false)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-cost", OptionParamTable["-cost"][0]);
                    return false;
                }
                if (1 > cost || cost > 1000)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-cost", cost);
                    return false;
                }
                template.Cost = cost;
            }


            // set master vm password
            if (OptionParamTable.ContainsKey(MASTERVMPASSWD))
            {
                // The password is stored on ScenarioImage, so that object is created first when
                // the template has none.
                if (template.ScenarioImage == null)
                {
                    template.ScenarioImage = new ScenarioImage();
                }

                // The password is cleared first, so giving the option without a value sends null;
                // with a value, CheckPassword must accept it and the first value is used.
                template.ScenarioImage.MasterMachinePassword = null;
                if (OptionParamTable[MASTERVMPASSWD].Length != 0)
                {
                    if (!CheckPassword(OptionParamTable[MASTERVMPASSWD], MASTERVMPASSWD))
                    {
                        return false;
                    }
                    template.ScenarioImage.MasterMachinePassword = OptionParamTable[MASTERVMPASSWD][0];
                }
                isUpdatePasswd = true;
            }

            #region -Scenarioimage-

            // -image takes exactly one image name and applies only to templates with the
            // LinkedClone or FullClone flag.
            if (OptionParamTable.ContainsKey("-image"))
            {
                if (OptionParamTable["-image"].Length <= 0)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-image");
                    return false;
                }
                if (OptionParamTable["-image"].Length > 1)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-image");
                    return false;
                }

                // Full or HW profile

                if ((template.Type & ScenarioType.LinkedClone) == ScenarioType.LinkedClone ||
                    (template.Type & ScenarioType.FullClone) == ScenarioType.FullClone)
                {
                    // Nothing to do.
                }
                else
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecify2, "Full Clone, HW Profile Clone", "-image");
                    return false;
                }

                ScenarioImage si = null;
                // Only the keys of the returned pairs are used; the first image whose lower-cased
                // name matches the argument is taken.
                foreach (KeyValuePair<ScenarioImage, Int32> i
                    in Context.Instance.Proxy.EnumerateScenarioImageOfTemplate(template.Identifier))
                {
                    if (i.Key.Name.ToLower() == OptionParamTable["-image"][0].ToLower())
                    {
                        si = i.Key;
                        break;
                    }
                }
                if (si == null)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "-image", OptionParamTable["-image"][0]);
                    return false;
                }
                if (template.ScenarioImage == null)
                {
                    template.ScenarioImage = new ScenarioImage();
                }
                // Only the image Identifier is copied onto the template's existing ScenarioImage,
                // so a password set just above on the same object is kept.
                template.ScenarioImage.Identifier = si.Identifier;
            }
            #endregion


            // Any of the eight OS options triggers this block, which is refused for templates with
            // the HardwareProfileClone flag.
            if (this.IsOsSetting())
            {
                if ((this.template.Type & ScenarioType.HardwareProfileClone) == ScenarioType.HardwareProfileClone)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecify2, "HW Profile Clone", "-ostype, -osname, -ownername, -orgname, -timezone, -productkey, -license, -del");
                    return false;
                }
                if (template.CustomProfile == null)
                {
                    template.CustomProfile = new CustomProfile();
                }

                string error = null;
                // SetOrganizedDefinition applies the OS options to the template's CustomProfile
                // and reports any failure through error.
                if (!OrganizedDefinitionUtil.SetOrganizedDefinition(this.OptionParamTable, this.template.CustomProfile, out error))
                {
                    ParameterCheckErrorString = error;
                    return (false);
                }
                // If no operating system type remains after the options are applied, the whole
                // custom profile is dropped by setting it to null.
                if (template.CustomProfile == null || template.CustomProfile.OsCustomSetting == null
                    || template.CustomProfile.OsCustomSetting.OperatingSystemType == OperatingSystemType.None)
                {
                    this.template.CustomProfile = null;
                }
            }

            if (OptionParamTable.ContainsKey(keyMasterVm))
            {
                if (OptionParamTable[keyMasterVm].Length == 0)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.OptionError, keyMasterVm);
                    return false;
                }
                if (OptionParamTable[keyMasterVm].Length > 1)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, keyMasterVm);
                    return false;
                }
                string mstp = OptionParamTable[keyMasterVm][0];
                // "reset" in any letter case clears both the master machine id and its name.
                if (String.Equals(mstp, "reset", StringComparison.CurrentCultureIgnoreCase))
                {
                    this.template.MachineId = Guid.Empty;
                    this.template.MachineName = null;
                }
                else
                {
                    // The value is split only at the first '=', so "name=a=b" searches for "a=b";
                    // a value with no '=' or with a key other than name or uuid is invalid.
                    string[] spl = mstp.Split(new char[] { '=' }, 2);
                    if (spl.Length < 2)
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, keyMasterVm, mstp);
                        return false;
                    }
                    Machine master = null;
                    if (String.Equals(spl[0], "name", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The last argument is false for a lookup by name and true for a lookup by
                        // uuid.
                        master = Utility.SearchMachineModel(spl[1], ViewType.VirtualView, false);
                    }
                    else if (String.Equals(spl[0], "uuid", StringComparison.CurrentCultureIgnoreCase))
                    {
                        master = Utility.SearchMachineModel(spl[1], ViewType.VirtualView, true);
                    }
                    else
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, keyMasterVm, mstp);
                        return false;
                    }
                    // Both the id and the display name of the chosen master machine are written to
                    // the template.
                    template.MachineId = master.Identifier;
                    template.MachineName = master.Name;
                }
            }


            return true;
            #endregion - Parameter conversion -
        }
        /// <summary>
        /// processing to update the template is executed.
        /// </summary>
        /// <returns>The invoke command.</returns>
        protected override String Invoke()
        {

            // The debug logs cover only the name, cost, type and OS or organization fields; the
            // password is never logged here.
            Logger.DebugLogging(String.Format(CultureInfo.CurrentCulture, " * Template Name : {0}, Cost : {1}, Type : {2}",
                this.template.Name, this.template.Cost.ToString(), this.template.Type.ToString()));
            if (this.template.CustomProfile != null && this.template.CustomProfile.OsCustomSetting != null)
            {
                Logger.DebugLogging(String.Format(CultureInfo.CurrentCulture, " * OperatingSystemType : {0}, OSNameCode : {1}",
                    this.template.CustomProfile.OsCustomSetting.OperatingSystemType.ToString(), this.template.CustomProfile.OsCustomSetting.OperatingSystemNameCode.ToString()));
                if (this.template.CustomProfile.OrganizedDefinition != null)
                {
                    Logger.DebugLogging(String.Format(CultureInfo.CurrentCulture, " * OrganizedDefinition : Owner : {0}, Organization : {1}, TimezoneCustomCode : {2}, ProductId : {3}, LicenseMode : {4}, MaxConnection : {5}",
                        this.template.CustomProfile.OrganizedDefinition.Owner, this.template.CustomProfile.OrganizedDefinition.Organization,
                        this.template.CustomProfile.OrganizedDefinition.TimezoneCustomCode, this.template.CustomProfile.OrganizedDefinition.ProductId,
                        this.template.CustomProfile.OrganizedDefinition.LicenseMode.ToString(), this.template.CustomProfile.OrganizedDefinition.MaxConnection.ToString()));
                }
            }

            // The single server call applies every change collected during parsing; isUpdatePasswd
            // controls whether the password field is part of the update.
            Context.Instance.Proxy.UpdateSoftwareDetail(this.template, isUpdatePasswd);

            return null;
        }

        // Returns true when any of the eight OS customization option keys is present, whatever
        // their values are.
        private Boolean IsOsSetting()
        {
            return this.OptionParamTable.ContainsKey("-ostype") || this.OptionParamTable.ContainsKey("-osname") ||
            this.OptionParamTable.ContainsKey("-ownername") || this.OptionParamTable.ContainsKey("-orgname") ||
            this.OptionParamTable.ContainsKey("-timezone") || this.OptionParamTable.ContainsKey("-productkey") ||
            this.OptionParamTable.ContainsKey("-license") || this.OptionParamTable.ContainsKey("-del");
        }
        #endregion - Method -
    }
    #endregion - Method TemplateUpdate -
}
