/*
 * Implements charge show, which prints either the machine ids that have access history or the
 * maintenance settings with a history summary per type. ParseParams only records which of
 * -machineId or -info was given, with the last one winning; Invoke reads the data from the proxy
 * and writes it to the console.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ZenvoNor.Tools.AccessHistory
{
    /// <summary>
    /// charge show  command
    /// </summary>
    [Command("charge show", Help = "COMMANDshowCharge")]
    class ShowCharge : CommandBase
    {
        /// <summary>
        /// ParseParams never sets chargeId, so only machineId and info reach an output branch.
        /// </summary>
        enum optParamType
        {
            none,
            chargeId,
            machineId,
            info
        };
        optParamType optParam = optParamType.none;
        Guid[] getIds;
        protected override bool ParseParams(string[] args)
        {
            // Any argument other than the two flags fails, and "-info -machineId" shows machine
            // ids.
            this.optParam = optParamType.none;
            foreach (string arg in args)
            {
                if (arg.Equals("-machineId", StringComparison.CurrentCultureIgnoreCase))
                {
                    this.optParam = optParamType.machineId;
                    continue;
                }
                if (arg.Equals("-info", StringComparison.CurrentCultureIgnoreCase))
                {
                    this.optParam = optParamType.info;
                    continue;
                }
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.InvalidValueError, "Parameter", arg);
                return false;
            }
            return true;
        }

        protected override string Invoke()
        {
            string showRes = null;
            switch (this.optParam)
            {
                case optParamType.machineId:
                    //## enumarate MachineID of History
                    getIds = Context.Instance.Proxy.EnumerateMachineIdOfAccessHistory();
                    // One id per line, in the order the proxy returns them.
                    foreach (Guid getId in getIds)
                    {
                        Console.WriteLine(getId.ToString());
                    }
                    return null;

                case optParamType.info:
                    //## show info
                    //#    maintenanceMode  auto or 
                    //#                     keepdays    days
                    Dictionary<string, string> settings;
                    settings = Context.Instance.Proxy.EnumerateEnvironmentSettings();

                    // Uses the same mode and keepdays text as changehistory set, so both commands
                    // show the settings alike, including the auto and 90-day values assumed for
                    // missing settings.
                    foreach (string viewStr in SetCharge.GetHistoryMaintenaceMode(settings))
                    {
                        Console.WriteLine(viewStr);
                    }

                    //#    history num sum   for each type
                    Model.MachineHistorySummary[] summary;
                    summary = Context.Instance.Proxy.GetMachineAccessHistorySummary();
                    // One line per history type, with its total, available and unavailable counts.
                    foreach (Model.MachineHistorySummary sum in summary)
                    {
                        showRes = string.Format(CultureInfo.CurrentCulture,
                            "History summary Type:{0}  Total={1}  Available={2}  Unavailable={3}",
                            sum.Type.ToString(), sum.Total.ToString(),
                            sum.Available.ToString(), sum.Unavailable.ToString());
                        Console.WriteLine(showRes);
                    }
                   
                    return null;

                // With no arguments optParam stays none and lands here, reporting that -machineId
                // or -info is required.
                default:
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.SpecifiedError, "-machineId", "-info"));
            }
        }
    }
}
