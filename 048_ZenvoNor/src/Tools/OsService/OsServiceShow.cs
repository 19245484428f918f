/*
 * Shows the OS service information of one machine, chosen by -name or -uuid, in CSV or vertical
 * form. ParseCommonParams checks those options and -vertical and stores them in fields. The
 * derived update command shares it, along with GetTargetMachine. Invoke resolves the machine and
 * passes it with the display mode to ShowUtility.ShowOsService, raising ArgumentException when
 * that call returns false.
 */
namespace ZenvoNor.Tools.OsService
{
    using Machine = ZenvoNor.Model.Machine;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using ZenvoNor.Tools;
    using ZenvoNor.Tools.Util;
    using System;
    using System.Globalization;

    /// <summary>
    /// OS重要サービスの表示
    /// </summary>
    [CommandAttribute("osserviceshow", Alias = "osservice show")]
    [CommandAttribute("show osservice", Alias = "osservice show")]
    [CommandAttribute("osservice show", Help = "COMMANDShowOsService", Description = "TargetShowOsService")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 3, Options = new string[] { KeyVertical, KeyName, KeyUuid })]
    internal class OsServiceShow : CommandBase
    {
        // These keys are constants so the CommandConstants attribute can list them as options.
        private const string KeyVertical = "-vertical";
        private const string KeyName = "-name";
        private const string KeyUuid = "-uuid";
        // Name stays null unless -name is given; the null check below relies on this.
        protected string Name;
        // Output is CSV by default. -vertical clears this to null before it is passed to
        // ShowOsService.
        private string ShowMode = ShowUtility.showMode_CSV;
        // Guid.Empty stands for "-uuid not given".
        protected Guid Uuid = Guid.Empty;

        protected override bool ParseParams(string[] args)
        {
            // No positional values are accepted; the machine is chosen only by option.
            if (CommandParams.Length != 0)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            if (!ParseCommonParams())
            {
                return false;
            }

            return true;
        }

        protected bool ParseCommonParams()
        {
            // -name（MayFile:false）
            if (OptionParamTable.ContainsKey(KeyName))
            {
                // -name needs exactly one value. No value gives OptionError, several give
                // NotSpecifiedTwoOrMore, and a blank one gives FormatError.
                if (OptionParamTable[KeyName].Length == 0)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, KeyName);
                    return false;
                }

                if (OptionParamTable[KeyName].Length != 1)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, KeyName);
                    return false;
                }

                if (string.IsNullOrWhiteSpace(OptionParamTable[KeyName][0]))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, KeyName, OptionParamTable[KeyName][0]);
                    return false;
                }

                Name = OptionParamTable[KeyName][0];
            }

            // -uuid（MayContainsFile:false）
            if (OptionParamTable.ContainsKey(KeyUuid))
            {
                if (OptionParamTable[KeyUuid].Length == 0)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, KeyUuid);
                    return false;
                }

                if (OptionParamTable[KeyUuid].Length != 1)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, KeyUuid);
                    return false;
                }

                // The value is parsed straight into the Uuid field. Text that is not a GUID gives
                // FormatError.
                if (!Guid.TryParse(OptionParamTable[KeyUuid][0], out Uuid))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, KeyUuid, OptionParamTable[KeyUuid][0]);
                    return false;
                }
            }

            // -vertical
            if (OptionParamTable.ContainsKey(KeyVertical))
            {
                // -vertical must have no value. If one is given, it is reported as invalid.
                if (OptionParamTable[KeyVertical].Length != 0)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, KeyVertical, OptionParamTable[KeyVertical][0]);
                    return false;
                }
                ShowMode = null;
            }

            // At least one of -name or -uuid is required.
            if (string.IsNullOrWhiteSpace(Name) && Uuid == Guid.Empty)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.SpecifiedError, KeyName, KeyUuid);
                return false;
            }

            // Giving both is refused. A blank Name cannot reach here, since it was rejected above.
            if ((Name != null) && Uuid != Guid.Empty)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, KeyName, KeyUuid);
                return false;
            }

            return true;
        }

        protected override string Invoke()
        {
            Machine machine = GetTargetMachine();

            // A false result raises NotFound3, quoting the name or, without one, the UUID text.
            if (!ShowUtility.ShowOsService(machine, ShowMode))
            {
                throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, Name ?? Uuid.ToString()));
            }

            return null;
        }

        protected Machine GetTargetMachine()
        {
            // The UUID is checked first; the name is used only when no UUID is set. The third
            // SearchMachineModel argument differs between the two calls.
            if (Uuid != Guid.Empty)
            {
                return Utility.SearchMachineModel(Uuid.ToString(), ViewType.VirtualView, true);
            }
            else if (!string.IsNullOrWhiteSpace(Name))
            {
                return Utility.SearchMachineModel(Name, ViewType.VirtualView, false);
            }
            
            // Reached only if neither identifier is set, which ParseCommonParams already refuses.
            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Internal Error."));
        }
    }
}
