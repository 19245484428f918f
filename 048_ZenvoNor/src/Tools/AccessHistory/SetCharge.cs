/*
 * Implements changehistory set, which reads or changes how access history is maintained, through
 * environment settings stored by the proxy. ParseParams takes one mode flag first and, only after
 * -auto, -keepdays with a number. Invoke then either prints the current status or sends just the
 * changed keys to UpdateEnvironmentSettings. GetHistoryMaintenaceMode turns the stored settings
 * into display lines, assuming auto and 90 days when values are missing or unusable, and the
 * charge show command uses it too.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ZenvoNor.Tools.AccessHistory
{
    /// <summary>
    /// Set charge mode 
    /// </summary>
    [Command("changehistory set", Help = "COMMANDsetCharge",
        Description = "TargetSetCharge")]
    class SetCharge : CommandBase
    {
        private const string deleteChargedIntervalKey = "CmdbDeleteChargedInterval";
        /// <summary>
        /// Setting keys read and written through the proxy's environment settings; the mode key
        /// takes auto, manual or disabled.
        /// </summary>
        private const string UseModeOfAccessHistoryToChargeKey = "CmdbUseModeOfAccessHistoryToCharge";
        private const string deleteAutoChargeDayKey = "CmdbAutoDeleteChargeDay";

        /// <summary>
        /// Input analysis results
        /// Parameter error
        /// Not input
        /// </summary>
        enum optParamType
        {
            none,
            setAuto,
            setManual,
            setdisabled,
        };
        optParamType optParam = optParamType.none;
        bool setDeleteDays = false;
        /// <summary>
        /// Only meaningful when setDeleteDays is true; it is -1 after a bare -keepdays so that
        /// Invoke can reject it.
        /// </summary>
        int deleteDays;

        /// <summary>
        /// Variable initialization
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        protected override bool ParseParams(string[] args)
        {
            // The first argument must be a mode flag and every later argument is checked against
            // that mode, so "-manual -auto" fails on its second argument.
            optParam = optParamType.none;
            setDeleteDays = false;
            foreach (string arg in args)
            {
                if (optParam == optParamType.none)
                {
                    if (arg.Equals("-manual", StringComparison.CurrentCultureIgnoreCase))
                    {
                        optParam = optParamType.setManual;
                        continue;
                    }
                    else if (arg.Equals("-disabled", StringComparison.CurrentCultureIgnoreCase))
                    {
                        optParam = optParamType.setdisabled;
                        continue;
                    }
                    else if (arg.Equals("-auto", StringComparison.CurrentCultureIgnoreCase))
                    {
                        optParam = optParamType.setAuto;
                        continue;
                    }
                    //No option to specify
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.InvalidValueError, "Parameter", arg);
                    return false;
                }

                //Parameter option to parse
                if (optParam == optParamType.setAuto)
                {
                    // -keepdays and its number are only accepted after -auto. A repeated -keepdays
                    // resets the count to -1 and each further integer overwrites it, so "-auto
                    // -keepdays 30 40" stores 40.
                    if (arg.Equals("-keepdays", StringComparison.CurrentCultureIgnoreCase))
                    {
                        setDeleteDays = true;
                        deleteDays = -1;
                        continue;
                    }
                    else if (setDeleteDays && int.TryParse(arg, out deleteDays))
                    {
                        continue;
                    }
                }

                //No option to specify
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.InvalidValueError, "Parameter", arg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determination of whether delete
        /// -auto -keepdays Invalid condition
        /// </summary>
        protected override string Invoke()
        {
            // Rejects -keepdays with no number (still -1) or with a negative one; 0 is accepted
            // and stored as "0".
            if (this.setDeleteDays && (this.deleteDays < 0))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                    Resource.InvalidValueError, "-keepdays", this.deleteDays));
            }

            Context.Instance.Proxy.EnumerateEnvironmentSettings();
            Dictionary<string, string> settings = new Dictionary<string, string>();

            // Only the keys for the chosen mode go into the update, so without -keepdays the
            // stored day count is not sent.
            switch (this.optParam)
            {
                case optParamType.none:
                    // With no arguments the command only reports and changes nothing.
                    showCurrentStatus();
                    return null;
                case optParamType.setAuto:
                    // -auto [-keepdays <number>]
                    // -auto [-keepdays]  <- error
                    settings.Add(UseModeOfAccessHistoryToChargeKey, "auto");
                    if (this.setDeleteDays)
                    {
                        settings.Add(deleteAutoChargeDayKey, this.deleteDays.ToString());
                    }
                    break;
                case optParamType.setManual:
                    // -manual
                    settings.Add(UseModeOfAccessHistoryToChargeKey, "manual");
                    break;
                case optParamType.setdisabled:
                    // -disabled
                    settings.Add(UseModeOfAccessHistoryToChargeKey, "disabled");
                    break;

                default:
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.OptionNoExistError, this.optParam));
            }

                Context.Instance.Proxy.UpdateEnvironmentSettings(settings);
            
            return null;
        }

        /// <summary>
        /// Builds the display lines for the stored mode and, for auto, the retention days. The mode
        /// comparison ignores case through ToLower, and any value other than manual or disabled,
        /// including "auto" itself, is shown as -auto.
        /// </summary>
        public static string[] GetHistoryMaintenaceMode(Dictionary<string,string> settings)
        {
            List<string> strs = new List<string>();

            string valueStr = "History maintenance : ";
            string modeStr = null;
            bool isNeedDays = false;
            if (settings.ContainsKey(UseModeOfAccessHistoryToChargeKey))
            {
                modeStr = settings[UseModeOfAccessHistoryToChargeKey];
            }
            if (string.IsNullOrEmpty(modeStr))
            {// no setting -> auto
                isNeedDays = true;
                valueStr += "-auto";
            }
            else if (modeStr.ToLower() == "manual")
            {
                valueStr += "-manual";
            }
            else if (modeStr.ToLower() == "disabled")
            {
                valueStr += "-disabled";
            }
            else
            {// invalid -> auto
                isNeedDays = true;
                valueStr += "-auto";
            }
            strs.Add(valueStr);

            // Reused here for the day-count text.
            modeStr = null;
            if (settings.ContainsKey(deleteAutoChargeDayKey))
            {
                modeStr = settings[deleteAutoChargeDayKey];
            }
            int days = 90;
            // TryParse sets days to 0 when the key is missing or not a number, which overrides the
            // 90 above, so the check below is what yields 90; a stored "0" also shows as 90, while
            // "30" shows 30[Day].
            int.TryParse(modeStr, out days);
            if(1>days)
            {// no setting -> 90day
                days = 90;
            }
            // The days line appears only in auto mode, including when auto is assumed.
            if (isNeedDays)
            {
                valueStr = "          keepdays  : " + days + "[Day]";
                strs.Add(valueStr);
            }

            return strs.ToArray();
        }

        /// <summary>
        /// Confirm the current state
        /// </summary>
        void showCurrentStatus()
        {
            // Prints the mode lines, then one line per summary entry with its type and its total,
            // available and unavailable counts; charge show -info prints the same output.
            Dictionary<string, string> settings =
                Context.Instance.Proxy.EnumerateEnvironmentSettings();

            foreach (string viewStr in GetHistoryMaintenaceMode(settings))
            {
                Console.WriteLine(viewStr);
            }

            // Summarize access history
            Model.MachineHistorySummary[] summary =
                Context.Instance.Proxy.GetMachineAccessHistorySummary();
            string showRes = null;
            foreach (Model.MachineHistorySummary sum in summary)
            {
                showRes = string.Format(CultureInfo.CurrentCulture,
                    "History summary Type:{0}  Total={1}  Available={2}  Unavailable={3}",
                    sum.Type.ToString(), sum.Total.ToString(),
                    sum.Available.ToString(), sum.Unavailable.ToString());
                Console.WriteLine(showRes);
            }
        }
    }
}
