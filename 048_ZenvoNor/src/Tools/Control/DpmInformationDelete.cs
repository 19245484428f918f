/*
 * Deletes DPM information for the machines named with -machine. ParseParams rejects positional
 * parameters and sets two flags from the -machine and -force options. Invoke then reads the
 * Machine objects already converted into OptionConversionParamTable. Unless -force is given, it
 * rejects virtual machines and counts powered-on ones for a single warning. All collected
 * identifiers go to the proxy in one call, whose string result is returned; without -machine
 * nothing is deleted and null is returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.Tools.Util;
using ZenvoNor.Tools.Conversion;


namespace ZenvoNor.Tools.Control
{
    using Machine = ZenvoNor.Model.Machine;
    /// <summary>
    /// Delete DPM Information.
    /// </summary>
    [Command("dpminformation delete", Help = "COMMANDDpmInformationDelete", Description = "TargetDpmInformationDelete")]
    [Command("delete dpminformation", Alias = "dpminformation delete")]
    [Command("dpminfo delete", Alias = "dpminformation delete")]
    [Command("dpminfo del", Alias = "dpminformation delete")]
    [CommandParameter(OptionName = keyMachine, ParamType = "Machine")]
    [CommandConstants(MinParamNumber = 2, Options = new string[] { keyMachine, keyForce })]
    class DpmInformationDelete : CommandBase
    {
        private const string keyMachine = "-machine";
        private const string keyForce = "-force";
        // Set only when -machine carries at least one value; Invoke does nothing without it.
        private bool isMachine;
        // Set when -force appears as a bare flag. It turns off both per-machine checks in Invoke
        // and is also passed to the proxy.
        private bool isForce;

        /// <summary>
        /// Check Parameter.
        /// </summary>
        /// <param name="args">Option.</param>
        /// <returns>Result of Parameter Check.</returns>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            // Parameter Check.
            if (CommandParams.Length > 0)
            {
                // Every input must come through options, so even one positional parameter is a
                // format error.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalFormatError);
                return false;
            }

            // Machine Parameter Check.
            if (OptionParamTable.ContainsKey(keyMachine))
            {
                // "-machine" given with no value counts as an error rather than as an empty
                // machine list.
                if (OptionParamTable[keyMachine].Length < 1)
                {
                    // -machine " " or "-machine"
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "parameter", keyMachine);
                    return false;
                }
                else
                {
                    isMachine = true;
                }
            }
            if (OptionParamTable.ContainsKey(keyForce))
            {
                // -force takes no value, so "-force yes" is rejected.
                if (OptionParamTable[keyForce].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "parameter", keyForce);
                    return false;
                }
                else
                {
                    isForce = true;
                }
            }

            Logger.CompleteMessage();

            return true;
        }

        /// <summary>
        /// Delete DPM Information.
        /// </summary>
        /// <returns>Result.</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            string result = null;
            int cntRunninfStatus = 0;

            // Delete Target Search.
            if (isMachine)
            {
                List<Guid> lstMachine = new List<Guid>();

                // lstMachine set.
                foreach (object objMachine in OptionConversionParamTable[keyMachine])
                {
                    // The -machine option is declared with ParamType Machine, and the entries are
                    // cast to that model type here.
                    Machine machine = (Machine)objMachine;
                    if (!isForce)
                    {
                        // Not VM check.
                        if ((machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
                        {
                            // A single virtual machine aborts the whole command before anything is
                            // deleted. The message names the unit name when one is set, otherwise
                            // the machine name.
                            Exception e = new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError,
                                "machine", !String.IsNullOrEmpty(machine.UnitName) ? machine.UnitName : machine.Name));
                            throw e;
                        }

                        // Running Status On check.
                        if (machine.RunningStatus == RunningStatus.On)
                        {
                            // Powered-on machines do not block the delete; they are only counted
                            // for the warning below.
                            cntRunninfStatus++;
                        }
                    }

                    // With -force every machine is added without checks.
                    lstMachine.Add(machine.Identifier);
                }

                // Running On machine warnning.
                if (cntRunninfStatus > 0)
                {
                    // One warning is printed however many machines are on; for example, three
                    // running machines still give one line.
                    Logger.ConsoleWriteLine(string.Format(Resource.ExistRunningMachine), null);
                }

                // DPM Information delete.
                result = Context.Instance.Proxy.DeleteDpmInformationOfMachines(lstMachine.ToArray(), true, isForce, null);
            }

            Logger.CompleteMessage();

            // Holds the proxy's answer, or null when -machine was not given.
            return result;
        }
    }
}
