/*
 * Sets the wait-for-startup flag of one OS service on a machine chosen by -name or -uuid. It
 * reuses OsServiceShow's option parsing and GetTargetMachine, and takes the service name as its
 * single positional value. It finds that service among the machine's settings by name or display
 * name, changes the flag and sends the setting back through the proxy.
 */
namespace ZenvoNor.Tools.OsService
{
    using ZenvoNor.Model;
    using System;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// OS重要サービスの設定
    /// </summary>
    [CommandAttribute("osserviceupdate", Alias = "osservice update")]
    [CommandAttribute("update osservice", Alias = "osservice update")]
    [CommandAttribute("osservice update", Help = "COMMANDUpdateOsService", Description = "TargetUpdateOsService")]
    [CommandConstants(MinParamNumber = 5, MaxParamNumber = 5, Options = new string[] { "-name", "-uuid", "-waitforstartup" })]
    internal class OsServiceUpdate : OsServiceShow
    {
        private const string KeyWaitForStartup = "-waitforstartup";
        private string ServiceName;
        private bool WaitForStartup;

        protected override bool ParseParams(string[] args)
        {
            // Exactly one positional value, the service name, is required.
            if (CommandParams.Length != 1)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }
            ServiceName = CommandParams[0];

            if (!ParseCommonParams())
            {
                return false;
            }

            // -waitforstartup 
            if (OptionParamTable.ContainsKey(KeyWaitForStartup))
            {
                if (OptionParamTable[KeyWaitForStartup].Length == 0)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, KeyWaitForStartup);
                    return false;
                }

                if (OptionParamTable[KeyWaitForStartup].Length != 1)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, KeyWaitForStartup);
                    return false;
                }

                // bool.TryParse accepts "true" or "false" in any letter case. When the option is
                // absent, WaitForStartup stays false, and that false is what gets written below.
                if (!bool.TryParse(OptionParamTable[KeyWaitForStartup][0], out WaitForStartup))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, KeyWaitForStartup, OptionParamTable[KeyWaitForStartup][0]);
                    return false;
                }
            }
            return true;
        }

        protected override string Invoke()
        {
            Machine machine = GetTargetMachine();
            // A setting matches when its Name or DisplayName equals the given text exactly.
            OsServiceSetting[] setting = Context.Instance.Proxy.EnumerateOsServiceSettingByMachineId(machine.Identifier).Where(s => s.Name == ServiceName || s.DisplayName == ServiceName).ToArray();

            // Zero matches, or more than one, raise NotFound3, so an ambiguous name changes
            // nothing.
            if (setting.Length != 1)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, ServiceName));
            }
            // Only the flag is changed before the whole setting is sent back.
            setting[0].WaitForStartup = WaitForStartup;
            Context.Instance.Proxy.UpdateOsServiceSetting(setting[0]);
            return null;
        }
    }
}
