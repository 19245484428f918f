/*
 * Changes the settings of one registered disk array (IP address, account, password, scope and the
 * IOPS capability) and sends the changed array to the server. ParseParams checks each option and
 * records every requested change as a value plus a flag, with the IP address itself acting as its
 * own flag. Invoke looks the array up by name, optionally narrowed by serial number, and requires
 * it to be managed. It checks the options against the array's manufacturer and manager type, then
 * copies only the flagged values onto the fetched DiskArray. It logs the change and passes the
 * object to the proxy, so properties that were not requested keep the values read from the server.
 */
using System;
using System.Net;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Storage
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// UpdateDiskArray
    /// </summary> 
    [Command("updatediskarray", Alias = "update diskarray")]
    [Command("update diskarray", Help = "COMMANDUpdateDiskArray", Description = "TargetUpdateDiskArray")]
    [CommandConstants(MaxParamNumber = 11, Options = new string[] { "-ip", "-account", "-p", "-scope", "-iops", "-serialno" })]
    [ConcealLog(Options = new string[] { "-p" })]
    internal class UpdateDiskArray : CommandBase
    {
        #region Private Members
        private const string IPADDRESS = "-ip";
        private const string ACCOUNT = "-account";
        private const string PASSWORD = "-p";
        private const string SCOPE = "-scope";
        private const string IOPS = "-iops";
        private const string SERIALNO = "-serialno";

        private string diskArrayName = "";
        // Stays null unless -ip is given and parses; Invoke checks for null instead of keeping a
        // separate flag.
        private IPAddress hardwareIp = null;
        private string account = "";
        // May legitimately stay empty while isUpdatePassword is true, when -p is given without a
        // value.
        private string password = "";
        private bool isUpdateAccount = false;
        private bool isUpdatePassword = false;
        private bool isUpdateScope = false;
        // Accepted range is 0 to 2; it is written to the array only when the manager type is
        // Clarix.
        private int scope = 0;
        // isUpdateIOPS records that -iops was given, and IOPSFlag holds whether it asked for on or
        // off.
        private bool isUpdateIOPS = false;
        private bool IOPSFlag = false;
        private string serialNum = "";

        private System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        #endregion
        #region Protected Methods
        /// <summary>
        /// Parameter checking.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        protected override bool ParseParams(string[] args)
        {
            // Exactly one positional argument, the disk array name, is required.
            if (this.CommandParams.Length != 1)
            {
                this.ParameterCheckErrorString = String.Format(culture, Resource.ParameterNumberError);
                return false;
            }

            diskArrayName = CommandParams[0];
            if (string.IsNullOrEmpty(diskArrayName))
            {
                this.ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, "DiskArrayName");
                return false; 
            }


            // At least one of -ip, -account, -p, -scope or -iops must be given; -serialno alone
            // does not satisfy this check.
            if (this.OptionParamTable.ContainsKey(IPADDRESS) == false
                && this.OptionParamTable.ContainsKey(ACCOUNT) == false
                && this.OptionParamTable.ContainsKey(PASSWORD) == false
                && this.OptionParamTable.ContainsKey(SCOPE) == false
                && this.OptionParamTable.ContainsKey(IOPS) == false)
            {
                this.ParameterCheckErrorString = String.Format(culture, Resource.ParameterNumberError);
                return false;
            }

            if (this.OptionParamTable.ContainsKey(IPADDRESS))
            {
                if (this.OptionParamTable[IPADDRESS].Length == 0
                    || string.IsNullOrEmpty(this.OptionParamTable[IPADDRESS][0]))
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.OptionError, IPADDRESS);
                    return false;
                }
                if (this.OptionParamTable[IPADDRESS].Length > 1)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, new string[] { IPADDRESS, this.OptionParamTable[IPADDRESS][1] });
                    return false;
                }
                if (IPAddress.TryParse(this.OptionParamTable[IPADDRESS][0], out this.hardwareIp) == false)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, new string[] { IPADDRESS, this.OptionParamTable[IPADDRESS][0] });
                    return false;
                }
            }

            // -account needs exactly one non-empty value, which is stored as the new user name.
            if (this.OptionParamTable.ContainsKey(ACCOUNT))
            {
                if (this.OptionParamTable[ACCOUNT].Length == 0
                    || string.IsNullOrEmpty(this.OptionParamTable[ACCOUNT][0]))
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.OptionError, ACCOUNT);
                    return false;
                }
                if (this.OptionParamTable[ACCOUNT].Length > 1)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, new string[] { ACCOUNT, this.OptionParamTable[ACCOUNT][1] });
                    return false;
                }
                this.isUpdateAccount = true;
                this.account = this.OptionParamTable[ACCOUNT][0];
            }

            // Unlike the other options, -p may be given with no value. The flag is still set and
            // password stays empty, so Invoke writes an empty password.
            if (this.OptionParamTable.ContainsKey(PASSWORD))
            {
                if (this.OptionParamTable[PASSWORD].Length > 1)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, new string[] { PASSWORD, this.OptionParamTable[PASSWORD][1] });
                    return false;
                }
                this.isUpdatePassword = true;
                if (this.OptionParamTable[PASSWORD].Length == 1)
                {
                    this.password = this.OptionParamTable[PASSWORD][0];
                }
            }


            // -scope needs exactly one value.
            if (this.OptionParamTable.ContainsKey(SCOPE))
            {
                if (this.OptionParamTable[SCOPE].Length == 0
                    || string.IsNullOrEmpty(this.OptionParamTable[SCOPE][0]))
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.OptionError, SCOPE);
                    return false;
                }
                if (this.OptionParamTable[SCOPE].Length > 1)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, new string[] { SCOPE, this.OptionParamTable[SCOPE][1] });
                    return false;
                }
                // The value must be an integer from 0 to 2, e.g. "1" is accepted while "3", "-1"
                // and "x" fail here.
                if (int.TryParse(this.OptionParamTable[SCOPE][0], out this.scope) == false
                    || this.scope < 0
                    || this.scope > 2)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.IllegalValueError, new string[] { SCOPE, this.OptionParamTable[SCOPE][0] });
                    return false;
                }
                this.isUpdateScope = true;
            }

            // -iops needs exactly one value, either on or off.
            if (this.OptionParamTable.ContainsKey(IOPS))
            {
                if (this.OptionParamTable[IOPS].Length == 0
                    || string.IsNullOrEmpty(this.OptionParamTable[IOPS][0]))
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.OptionError, IOPS);
                    return false;
                }
                if (this.OptionParamTable[IOPS].Length > 1)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, new string[] { IOPS, this.OptionParamTable[IOPS][1] });
                    return false;
                }

                this.isUpdateIOPS = true;
                // The value is lower-cased with the current culture first, so "ON" and "On" both
                // count as on; anything else is an error.
                string value = this.OptionParamTable[IOPS][0].ToLower();
                if (value.Equals("on"))
                {
                    this.IOPSFlag = true;
                }
                else if (value.Equals("off"))
                {
                    this.IOPSFlag = false;
                }
                else
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, new string[] { IOPS, this.OptionParamTable[IOPS][0] });
                    return false;
                }
            }

            // The serial number only narrows the lookup in Invoke and is never written to the
            // array.
            if (this.OptionParamTable.ContainsKey(SERIALNO))
            {
                if (this.OptionParamTable[SERIALNO].Length == 0
                    || string.IsNullOrEmpty(this.OptionParamTable[SERIALNO][0]))
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.OptionError, SERIALNO);
                    return false;
                }
                if (this.OptionParamTable[SERIALNO].Length > 1)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, new string[] { SERIALNO, this.OptionParamTable[SERIALNO][1] });
                    return false;
                }

                this.serialNum = this.OptionParamTable[SERIALNO][0];
            }


            return true;
        }

        /// <summary>
        /// Processing when CommandBase.Execute method is called.
        /// </summary>
        /// <returns>Results shown on console</returns>
        protected override string Invoke()
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            int hit = 0;
            // hit returns the number of arrays matching the name and serial number; more than one
            // match is refused as ambiguous.
            DiskArray diskArrayRet = StorageUtility.GetDiskArrayByName(diskArrayName, this.serialNum, ref hit);
            if (diskArrayRet == null)
            {
                throw new ArgumentException(String.Format(culture, Resource.NotFound, new string[] { "DiskArrayName", diskArrayName }));
            }
            if (hit > 1)
            {
                throw new ArgumentException(string.Format(culture, Resource.DuplicateHit2, "DiskArrayName", diskArrayName));
            }

            // Only arrays whose ManagedStatus is Managed can be updated.
            if (diskArrayRet.ManagedStatus != ManagedStatus.Managed)
            {
                throw new ArgumentException(String.Format(culture, Resource.NotManaged, new string[] { "DiskArrayName", diskArrayName }));
            }

            ManufacturerId manId;
            // A manufacturer string that does not name an enum member is treated as Unknown, which
            // fails every CALTETIX check below.
            if (!Enum.TryParse(diskArrayRet.Manufacturer, out manId))
            {
                manId = ManufacturerId.Unknown;
            }

            // NECの機器でないのに-iopsオプションが指定されたらエラー
            if (this.isUpdateIOPS
                && manId != ManufacturerId.CALTETIX)
            {
                // -iops is accepted only for CALTETIX arrays, while -ip, -account and -p are
                // refused for them. Each error names the array and the option that was rejected.
                throw new ArgumentException(String.Format(culture, Resource.NotSpecify2, new string[] { diskArrayName, UpdateDiskArray.IOPS }));
            }
            // NECの機器なのに-ipオプションが指定されたらエラー
            if (hardwareIp != null
                && manId == ManufacturerId.CALTETIX)
            {
                throw new ArgumentException(String.Format(culture, Resource.NotSpecify2, new string[] { diskArrayName, UpdateDiskArray.IPADDRESS }));
            }
            // NECの機器なのに-accountが指定されたらエラー
            if (isUpdateAccount
                && manId == ManufacturerId.CALTETIX)
            {
                throw new ArgumentException(String.Format(culture, Resource.NotSpecify2, new string[] { diskArrayName, UpdateDiskArray.ACCOUNT }));
            }
            // NECの機器なのに-pが指定されたらエラー
            if (isUpdatePassword
                && manId == ManufacturerId.CALTETIX)
            {
                throw new ArgumentException(String.Format(culture, Resource.NotSpecify2, new string[] { diskArrayName, UpdateDiskArray.PASSWORD }));
            }

            // The manager type decides below whether the array can be changed at all and whether
            // scope is applied.
            ManagerType managerType = Utility.GetStorageTypeByDiskArry(diskArrayRet);
            // Symmetrix arrays, and non-CALTETIX arrays under the SMI-S service, cannot be modified
            // through this command at all.
            if (managerType == ManagerType.Symmetrix || (managerType == ManagerType.SmisService && manId != ManufacturerId.CALTETIX))
            {
                throw new ArgumentException(String.Format(culture, Resource.NotModified, new string[] { diskArrayName }));
            }

            // Only the requested changes are copied onto the fetched object; every other property
            // keeps the value read from the server.
            if (this.hardwareIp != null)
            {
                diskArrayRet.IpAddress = this.hardwareIp;
            }
            if (this.isUpdateAccount)
            {
                diskArrayRet.UserId = this.account;
            }
            if (this.isUpdatePassword)
            {
                diskArrayRet.Password = this.password;
            }
            if (this.isUpdateIOPS)
            {
                if (this.IOPSFlag)
                {
                    // The IOPS bit is set or cleared without touching the other capability bits,
                    // e.g. A|IOPS with the bit cleared becomes A.
                    diskArrayRet.UsesCapability |= StorageCapability.IOPS;
                }
                else
                {
                    diskArrayRet.UsesCapability &= ~StorageCapability.IOPS;
                }
            }
            // Scope is checked for every array but written only when the manager type is Clarix;
            // otherwise it is dropped without an error.
            if (this.isUpdateScope && managerType == ManagerType.Clarix)
            {
                diskArrayRet.Scope = this.scope;
            }

            // The debug line holds the IP address, account, scope and IOPS flag but not the
            // password. Values that were not given show as their defaults, e.g. an empty IP, scope
            // 0 and False.
            string item1 = string.Format(culture, "DiskArray Id: {0}, DiskArray Name : {1}", new object[] { diskArrayRet.Identifier, diskArrayRet.Name });
            string item2 = string.Format(culture, "IPAddress : {0}", new object[] { this.hardwareIp });
            string item3 = string.Format(culture, "UserName : {0}", new object[] { this.account });
            string item4 = string.Format(culture, "Scope : {0}", new object[] { this.scope });
            string item5 = string.Format(culture, "IOPS : {0}", new object[] { this.IOPSFlag });

            string logMessage = string.Format(culture, "{0}, {1}, {2}, {3}, {4}", new object[] { item1, item2, item3, item4, item5 });
            Logger.DebugLogging(logMessage, "Update DiskArray");

            // The password flag goes along with the array, because Password alone cannot show
            // whether -p was given without a value and so set it to an empty string.
            string retMessage = proxy.UpdateDiskArray(diskArrayRet, this.isUpdatePassword);

            // The server's reply message is returned as the command's console output.
            return retMessage;
        }
        #endregion
    }
}
