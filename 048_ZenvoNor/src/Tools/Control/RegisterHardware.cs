/*
 * Registers a network device or a storage array named by two positional parameters: a type, and a
 * name or IP address. ParseParams resolves the type first as a network device type and otherwise
 * as one of five storage manager types, then checks each option against that type and stores
 * everything in fields. Invoke branches on the same fields. For the types IsSearchHardware
 * accepts, it looks up existing hardware and marks it as managed; for the others, it builds a new
 * model object from the parameters and asks the proxy to create it. Storage arrays are created
 * under the first manager of their type.
 */
using System;
using System.Globalization;
using System.Net;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;
using DiskArray = ZenvoNor.Model.DiskArray;
using NetworkDevice = ZenvoNor.Model.NetworkDevice;


namespace ZenvoNor.Tools.Control
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Register hardware.
    /// </summary>
    [Command("register hardware", Help = "COMMANDRegisterHardware", Description = "TargetRegisterHardware")]
    [Command("add hardware", Alias = "register hardware")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 8, Options = new string[] { ACCOUNT, PASSWORD, SCOPE, SERIALNO })]
    [ConcealLog(Options = new string[] { PASSWORD })]
    class RegisterHardware : CommandBase
    {
        #region Const definition

        // Labels used in error messages for the first and second positional parameters.
        private const string HW_TYPE = "Type";
        private const string HW_NAME = "HardwareName";
        private const string ACCOUNT = "-account";
        // The ConcealLog attribute keeps this option's value out of logs.
        private const string PASSWORD = "-p";
        private const string SCOPE = "-scope";
        private const string SERIALNO = "-serialno";

        #endregion

        // None when the first parameter is not a network device type, which sends ParseParams and
        // Invoke to the storage checks.
        private NetworkDeviceType deviceType;
        private ManagerType storageType;
        private string hardwareName = string.Empty;
        // Null when the name is not an IP literal; a host name is then used only through
        // hardwareName.
        private IPAddress hardwareIp;
        private string account = string.Empty;
        private string password = string.Empty;
        private string serialNumber = string.Empty;
        // Accepted only for Clarix and only in the range 0 to 2; stays 0 when -scope is omitted.
        private int scope;

        protected override bool ParseParams(string[] args)
        {
            // Only the type and the name are positional, so a third positional parameter is
            // rejected.
            if (CommandParams.Length > 2)
            {
                ParameterCheckErrorString = Resource.ParameterNumberError;
                return false;
            }

            if (CommandParams.Length < 1)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, HW_TYPE);
                return false;
            }

            deviceType = Utility.GetNetworkDeviceType(CommandParams[0]);
            if (deviceType == NetworkDeviceType.None)
            {
                this.storageType = Utility.IsManagerType(CommandParams[0]);
                // Only these five storage types can be registered. Any other manager type, or a
                // string that matches neither enumeration, is an illegal value.
                if (this.storageType != ManagerType.SeldaTor &&
                    this.storageType != ManagerType.Symmetrix &&
                    this.storageType != ManagerType.SmisService&&
                    this.storageType != ManagerType.Clarix &&
                    this.storageType != ManagerType.NetAppStorage)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, HW_TYPE, CommandParams[0]);
                    return false;
                }
            }

            if (CommandParams.Length < 2)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, HW_NAME);
                return false;
            }

            // The name may be a host name. Firewalls, Clarix and NetAppStorage, however, are built
            // from the parameters with the IP address, so for them it must be an IP literal.
            if (!IPAddress.TryParse(CommandParams[1], out hardwareIp))
            {
                if (deviceType == NetworkDeviceType.Firewall ||
                    this.storageType == ManagerType.Clarix ||
                    this.storageType == ManagerType.NetAppStorage)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NecessaryIPAddress, HW_TYPE, CommandParams[0]);
                    return false;
                }
            }

            // The raw text is kept even when it parsed as an address, since the device search
            // compares both the name and the IP.
            hardwareName = CommandParams[1];

            if (OptionParamTable.ContainsKey(ACCOUNT))
            {
                // Searched hardware is only switched to managed, so credentials cannot apply to
                // it.
                if (this.IsSearchHardware())
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify2, CommandParams[0], ACCOUNT);
                    return false;
                }
                else
                {
                    if (OptionParamTable[ACCOUNT].Length < 1)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, ACCOUNT);
                        return false;
                    }
                    else
                    {
                        // Only the first value of the option is used.
                        account = OptionParamTable[ACCOUNT][0];
                    }
                }
            }

            if (OptionParamTable.ContainsKey(PASSWORD))
            {
                if (this.IsSearchHardware())
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify2, CommandParams[0], PASSWORD);
                    return false;
                }
                else
                {
                    if (OptionParamTable[PASSWORD].Length < 1)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, PASSWORD);
                        return false;
                    }
                    else
                    {
                        this.password = OptionParamTable[PASSWORD][0];
                    }
                }
            }

            if (OptionParamTable.ContainsKey(SCOPE))
            {
                // Scope is only copied onto Clarix arrays.
                if (this.storageType != ManagerType.Clarix)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, CommandParams[0], SCOPE);
                    return false;
                }
                if (OptionParamTable[SCOPE].Length < 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, SCOPE);
                    return false;
                }
                // The value must be an integer from 0 to 2; for example, "3" or "two" is rejected.
                if (!int.TryParse(OptionParamTable[SCOPE][0], out this.scope) || (scope < 0) || (2 < scope))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, SCOPE, OptionParamTable[SCOPE][0]);
                    return false;
                }
            }

            if (OptionParamTable.ContainsKey(SERIALNO))
            {
                // Among storage types, a serial number is allowed only for the searched ones
                // (SeldaTor, Symmetrix and SmisService), where it goes along with the name into
                // the array lookup.
                if ((this.storageType == ManagerType.None) || (!this.IsSearchHardware()))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, CommandParams[0], SERIALNO);
                    return false;
                }
                else
                {
                    if (OptionParamTable[SERIALNO].Length < 1)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, SERIALNO);
                        return false;
                    }
                    else
                    {
                        this.serialNumber = OptionParamTable[SERIALNO][0];
                    }
                }
            }

            return true;
        }

        protected override string Invoke()
        {
            Logger.StartMessage();

            // Network device types take precedence; the storage branch runs only when deviceType
            // is None.
            if (this.deviceType != NetworkDeviceType.None)
            {
                if (this.IsSearchHardware())
                {
                    NetworkDevice device = GetNetworkDevice();
                    UpdateManagementStatus(device);
                }
                else
                {
                    NetworkDevice device = ConstructNetworkDeivce();
                    CreateHardware(device);
                }
            }
            else if (this.storageType != ManagerType.None)
            {
                if (this.IsSearchHardware())
                {
                    DiskArray diskArray;
                    diskArray = GetStorageDevice();

                    // Only arrays not yet managed are updated, so a second run of the same command
                    // sends nothing.
                    if (diskArray.ManagedStatus != ManagedStatus.Managed)
                    {
                        Context.Instance.Proxy.ChangeDiskArrayManagedStatus(ManagedStatus.Managed, new Guid[] { diskArray.Identifier });
                    }
                }
                else
                {
                    DiskArray diskArray;
                    diskArray = this.ConstructStorageDevice();
                    // The new array is registered under the first manager of the chosen type; with
                    // no such manager registered, the command fails.
                    ManagerCollection manager = Context.Instance.Proxy.EnumerateManagerByType(this.storageType);
                    if (manager.Count < 1)
                    {
                       throw new ArgumentException(Resource.SubsystemIsNotRegistered);
                    }
                    Context.Instance.Proxy.CreateDiskArray(diskArray, manager[0].Identifier);
                }
            }

            Logger.CompleteMessage();
            return null;
        }

        // The account and password stay empty strings when their options were omitted.
        private NetworkDevice ConstructNetworkDeivce()
        {
            NetworkDevice device = new NetworkDevice();
            device.Type = this.deviceType;
            device.Name = this.hardwareName;
            device.IpAddress = this.hardwareIp;
            device.Account = this.account;
            device.LogOnPassword = this.password;
            return device;
        }

        private NetworkDevice GetNetworkDevice()
        {
            List<NetworkDevice> resultList = new List<NetworkDevice>(Context.Instance.Proxy.EnumerateNetworkDevice());

            // A device matches on name (compared ignoring case) or on IP address, and must also
            // have the requested type. The first match is returned, or null when there is none.
            return resultList.Find((device) =>
                ((device.Name.Equals(this.hardwareName, StringComparison.CurrentCultureIgnoreCase)) || (device.IpAddress.Equals(this.hardwareIp))) &&
                (device.Type == this.deviceType));
        }

        private void UpdateManagementStatus(NetworkDevice device)
        {
            if (device == null)
            {
                // The message shows the IP address when one was parsed, otherwise the name.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound2, HW_NAME, this.hardwareIp == null ? this.hardwareName : this.hardwareIp.ToString(), deviceType));
            }

            // Already managed devices are left as they are, and no update is sent.
            if (device.ManagedStatus == ManagedStatus.Managed)
            {
                // Do nothing.
                return;
            }

            device.ManagedStatus = ManagedStatus.Managed;

            // Only the device whose status changed is sent back.
            Context.Instance.Proxy.UpdateNetworkDevice(new NetworkDevice[] { device }, false);
        }

        private void CreateHardware(NetworkDevice device)
        {
            // Only firewalls are passed to the proxy here.
            if (device.Type == NetworkDeviceType.Firewall)
            {
                Context.Instance.Proxy.CreateFirewall(device);
            }
        }

        // These five types name hardware that already exists and is looked up; the remaining
        // accepted types are created from the parameters.
        private bool IsSearchHardware()
        {
            return
                deviceType == NetworkDeviceType.GeneralSwitch ||
                deviceType == NetworkDeviceType.LoadBalancer ||
                this.storageType == ManagerType.SeldaTor ||
                this.storageType == ManagerType.Symmetrix ||
                this.storageType == ManagerType.SmisService;
        }

        private DiskArray GetStorageDevice()
        {
            int count = 0;
            // count receives the number of arrays the lookup hit; serialNumber is an empty string
            // when -serialno was omitted.
            DiskArray diskArray = StorageUtility.GetDiskArrayByName(this.hardwareName, this.serialNumber, ref count);

            // More than one hit is reported as a duplicate rather than picking one; for example,
            // two arrays sharing the given name give this error.
            if (count > 1)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.DuplicateHit2, HW_NAME, this.hardwareName));
            }

            // An array of a different manager type counts as not found, even when the name
            // matches.
            if ((diskArray == null) || (Utility.IsManagerType(diskArray.Type) != this.storageType))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, HW_NAME, this.hardwareName));
            }

            return diskArray;
        }

        private DiskArray ConstructStorageDevice()
        {
            // The array is described only by address, credentials and scope; hardwareName is not
            // copied onto it.
            DiskArray diskArray = new DiskArray();
            diskArray.IpAddress = this.hardwareIp;
            diskArray.UserId = this.account;
            diskArray.Password = this.password;
            diskArray.Scope = this.scope;
            return diskArray;
        }
    }
}
