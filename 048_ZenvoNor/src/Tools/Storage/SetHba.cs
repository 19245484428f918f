/*
 * Sends an HBA entry for a named disk controller of a named disk array to the connector's SetHba
 * call and returns the string that call gives back. ParseParams accepts exactly three positional
 * values (array name, controller name, WWPN) plus the optional -wwnn and -serialno, each with
 * exactly one non-empty value, and stores them in fields. Invoke depends on ParseParams having
 * succeeded first, since it reads those fields. It resolves the array by name, and also by serial
 * number when one is given, then finds the controller on that array and submits the assembled
 * Parts.
 */
using System;
using System.Data.SqlTypes;
using System.Globalization;
using System.ServiceModel;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using DiskControllerModel=ZenvoNor.Model.DiskController;
using DiskArrayModel=ZenvoNor.Model.DiskArray;
using ZenvoNor.UniversalConnector;
namespace ZenvoNor.Tools.Storage
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// The bounds fit three positional values alone (3) up to those values plus both options with
    /// one value each (3 + 2 × 2 = 7).
    /// </summary>
    [CommandConstants(MinParamNumber = 3, MaxParamNumber = 7, Options = new string[] { "-wwnn", "-serialno" })]
    [Command("set hba", Help="COMMANDSetHba",Description="TargetSetHba")]
    [Command("sethba", Alias = "set hba")]
    internal class SetHba:CommandBase
    {
        // These fields are filled by ParseParams and read by Invoke; wwnn and serialNumber stay
        // null when their option is absent.
        private string wwpn;
        private string wwnn;
        private string diskcontroller;
        private string diskarray;
        private string serialNumber;

        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            // Exactly three positional values are required whatever options are present; any other
            // count sets the parameter-count message and parsing fails.
            if (this.CommandParams.Length != 3)
            {
                this.ParameterCheckErrorString =
                    string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.ParameterNumberError);
                return false;
            }

            // An empty positional value fails with a message that names the generic word
            // "Parameter", not which of the three was empty.
            foreach (string parameter in this.CommandParams)
            {
                if (string.IsNullOrEmpty(parameter))
                {
                    this.ParameterCheckErrorString =
                        string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.NotOmissible,"Parameter");
                    return false;
                }
            }

            // The positional order is fixed as array, controller, WWPN, and the value that
            // Utility.Logging returns for each labelled argument is what gets stored.
            diskarray = Utility.Logging("DiskArray     ", this.CommandParams[0]);
            diskcontroller = Utility.Logging("DiskController", this.CommandParams[1]);
            wwpn = Utility.Logging("WWPN          ", this.CommandParams[2]);
            // Each option must carry exactly one non-empty value, and the name is lower-cased
            // before matching, so "-WWNN" is accepted; any other key reaches the default branch
            // and fails.
            foreach (string option in this.OptionParamTable.Keys)
            {
                if (this.OptionParamTable[option].Length != 1)
                {
                    this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture,
  						Resource.ParameterNumberError);
                    return false;
                }
                if (string.IsNullOrEmpty(this.OptionParamTable[option][0]))
                {
                    this.ParameterCheckErrorString =
                        string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.OptionError,option);
                    return false;
                }

                switch (option.ToLower())
                {
                    case "-wwnn":
                        wwnn = Utility.Logging("WWNN          ", this.OptionParamTable[option][0]);
                        break;
                    case "-serialno":
                        this.serialNumber = Utility.Logging("SerialNumber  ", this.OptionParamTable[option][0]);
                        break;
                    default:
                        this.ParameterCheckErrorString =
                            string.Format(
                            CultureInfo.CurrentCulture,
  							Resource.OptionNoExistError, option);
                        return false;
                }
            }
            Logger.CompleteMessage();
            return true;
        }

        protected override string Invoke()
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            // 操作実行
            DiskArrayModel diskArray = null;
            DiskControllerModel diskController = null;

            // Names are compared case-insensitively, and an empty serialNumber lets any serial
            // match. For example, two arrays named "A" with serials S1 and S2 give DuplicateHit
            // without -serialno, while "-serialno S2" selects the second array.
            foreach (DiskArrayModel getDiskArray in proxy.EnumerateDiskArray())
            {
                if (diskarray.Equals(getDiskArray.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (string.IsNullOrEmpty(this.serialNumber)
                        || this.serialNumber.Equals(getDiskArray.SerialNumber, StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (diskArray != null)
                        {
                            throw new ArgumentException(
                                string.Format(
                                    CultureInfo.CurrentCulture,
                                    Resource.DuplicateHit));
                        }
                        diskArray = getDiskArray;
                    }
                }
            }

            // When no array matched, NotFound3 is raised with the name as it was typed.
            if (diskArray == null)
            {
                throw new ArgumentException(
                string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.NotFound3, diskarray));
            }

            // The controller search covers only the chosen array, and same-named controllers are
            // not rejected here, so the last match is kept.
            foreach (DiskControllerModel getDiskController in proxy.EnumerateDiskControllerByDiskArrayId(diskArray.Identifier))
            {
                if (diskcontroller.Equals(getDiskController.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    diskController = getDiskController;
                }
            }

            if (diskController == null)
            {
                throw new ArgumentException(
                string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.NotFound3, diskcontroller));
            }

            // Address carries the WWPN and ExpandedAddress the WWNN, which is null when -wwnn was
            // omitted; the entry is always sent as Managed.
            Parts parts = new Parts();
            parts.Type = PartsType.Hba;
            parts.Address = wwpn;
            parts.ExpandedAddress = wwnn;
            parts.ManagedStatus = ManagedStatus.Managed;

            string result = proxy.SetHba(diskArray.Identifier,diskController.Identifier, parts);
            return result;
        }
    }
}
