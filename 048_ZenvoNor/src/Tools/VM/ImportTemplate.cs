/*
 * Implements a command that imports a template from a zip file onto a datastore of a named VM
 * server. ParseParams checks the three positional parameters (zip path, VM server name, datastore
 * name) and the options, and stores the results in the instance fields. Every failed check sets
 * ParameterCheckErrorString and returns false. Invoke only reads those fields, so it relies on
 * ParseParams having run and succeeded first. It looks up the VM server manager and the datastore
 * through the proxy, builds an ImportTemplateSpec, and returns the string from the proxy's
 * ImportTemplate call.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.UniversalConnector;
using System.Collections.Generic;

namespace ZenvoNor.Tools.VM
{
    using Scenario = ZenvoNor.Model.Scenario;
    using ScenarioImage = ZenvoNor.Model.ScenarioImage;
    using Utility = ZenvoNor.Tools.Util.Utility;
    using Machine = ZenvoNor.Model.Machine;
    /// <summary>
    /// Template名/ImageName/Default画像/MasterVM/仮想ネットワークを指定してTemplateをImportします。
    /// </summary>
    [CommandConstants(MinParamNumber = 3, MaxParamNumber = 22,
        Options=new string[] { keyTemplate, keyImage, keyNotDefault, keyMasterVm, keyVmNet, keyForce })]
    [Command("import template", Help = "COMMANDImportTemplate", Description = "TargetImportTemplate")]
    [Command("template import", Alias = "import template")]
    class ImportTemplate : CommandBase
    {
        // These option keys match the Options list in CommandConstants and are the keys looked up
        // in OptionParamTable.
        private const string keyTemplate = "-template";
        private const string keyImage = "-image";
        private const string keyNotDefault = "-notdefault"; // default:ImageをDefault画像にしない。指定しない場合はtrue
        private const string keyMasterVm = "-mastervm";
        private const string keyVmNet = "-vnet";
        private const string keyForce = "-force";

        private string filePath; // Parameter -> 対象zipの場所
        private string vmServerName; // Parameter -> VMServer
        private string datastoreName; // Parameter ->データストア
        private string templateName; // Option -> TemplateName
        private string imageName; // Option -> ImageName
        // Stays true unless the -notdefault flag is present, and is passed to the spec as
        // IsUseDefaultImage.
        private bool isDefault = true; // Option ->Imageを Default画像にするか
        private Machine masterVm; // Option -> MasterVM
        // Holds the -vnet values in the order given. It stays null when the option is absent, and
        // then Invoke sends no machine profile.
        private string[] VirtualNetworks; //Option -> 仮想ネットワーク
        // Only the -force flag sets this, so it is false by default.
        private bool force; // Option -> 強制実行をするか

        // Checks run in a fixed order and the first failure decides the error message; later
        // options are not examined once one check fails.
        protected override bool ParseParams(string[] args)
        {
            // Indexes 0 to 2 are read below, so fewer than three positional parameters would
            // otherwise index out of range.
            if (CommandParams.Length < 3)
            {
                ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // ファイル場所の指定チェック
            if (string.IsNullOrEmpty(CommandParams[0]))
            {
                ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", CommandParams[0]);
                return false;
            }
            // GetFullPath resolves a relative path against the current directory, so Invoke can
            // split an absolute path into its directory and file name.
            filePath = Path.GetFullPath(CommandParams[0]);
            if (!File.Exists(filePath))
            {
                ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.NotFound, "Parameter", CommandParams[0]);
                return false;
            }
            // 拡張子チェック
            if (Path.GetExtension(filePath) != ".zip")
            {
                ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", CommandParams[0]);
                return false;
            }

            // VMServer指定チェック
            if (string.IsNullOrEmpty(CommandParams[1]))
            {
                ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", CommandParams[1]);
                return false;
            }
            vmServerName = CommandParams[1];

            // データストア指定チェック
            if (string.IsNullOrEmpty(CommandParams[2]))
            {
                ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", CommandParams[2]);
                return false;
            }
            datastoreName = CommandParams[2];

            // オプションチェック
            // -template
            if (OptionParamTable.ContainsKey(keyTemplate))
            {
                // An option given without a value is an error, and more than one value is a
                // separate error; -image below follows the same rule.
                if (OptionParamTable[keyTemplate].Length == 0)
                {
                    ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.OptionError, keyTemplate);
                    return false;
                }

                if (OptionParamTable[keyTemplate].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, keyTemplate);
                    return false;
                }

                templateName = OptionParamTable[keyTemplate][0];
            }


            // -image
            if (OptionParamTable.ContainsKey(keyImage))
            {
                if (OptionParamTable[keyImage].Length == 0)
                {
                    ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.OptionError, keyImage);
                    return false;
                }

                if (OptionParamTable[keyImage].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, keyImage);
                    return false;
                }

                imageName = OptionParamTable[keyImage][0];
            }

            // -notdefault
            if (OptionParamTable.ContainsKey(keyNotDefault))
            {
                // -notdefault is a flag. Any value, e.g. "-notdefault yes", is rejected and the
                // first value is shown in the message.
                if (OptionParamTable[keyNotDefault].Length != 0)
                {
                    ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.InvalidValueError,
                        keyNotDefault, OptionParamTable[keyNotDefault][0]);
                    return false;

                }
                isDefault = false;
            }

            // -mastervm
            if (OptionParamTable.ContainsKey(keyMasterVm))
            {
                if (OptionParamTable[keyMasterVm].Length == 0)
                {
                    ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.OptionError,
                        keyMasterVm);
                    return false;
                }

                if (OptionParamTable[keyMasterVm].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, keyMasterVm);
                    return false;
                }

                string keyValue = OptionParamTable[keyMasterVm][0];
                // The count of 2 splits only at the first '='. For example, "name=vm=01" yields
                // "name" and "vm=01". A value with no '=' yields one element and fails the check
                // below.
                string[] keys = keyValue.Split(new char[] { '=' }, 2);
                if (keys.Length < 2)
                {
                    ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.InvalidValueError, keyMasterVm, keyValue);
                    return false;
                }

                // The key is matched case-insensitively, so "NAME=" and "Uuid=" are both accepted.
                // The last argument chooses lookup by uuid (true) or by name (false).
                if (string.Equals(keys[0], "name", StringComparison.CurrentCultureIgnoreCase))
                {
                    masterVm = Utility.SearchMachineModel(
                        keys[1], ViewType.VirtualView, false);
                }
                else if (string.Equals(keys[0], "uuid", StringComparison.CurrentCultureIgnoreCase))
                {
                    masterVm = Utility.SearchMachineModel(
                        keys[1], ViewType.VirtualView, true);
                }
                else
                {
                    ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.InvalidValueError, keyMasterVm, keyValue);
                    return false;
                }

                // This is a flag test: the machine's Type must include the VirtualMachine bit, so
                // other machine kinds are rejected as the master VM.
                if ((masterVm.Type & MachineType.VirtualMachine) != MachineType.VirtualMachine)
                {
                    ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.InvalidValueError, keyMasterVm, keyValue);
                    return false;
                }

            }

            // -vnet
            if (OptionParamTable.ContainsKey(keyVmNet))
            {
                // Unlike -template and -image, -vnet accepts one or more values; only an empty
                // list is rejected.
                if (OptionParamTable[keyVmNet].Length == 0 )
                {
                    ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.OptionError, keyVmNet);
                    return false;
                }

                VirtualNetworks = OptionParamTable[keyVmNet];
            }

            // -force
            if (OptionParamTable.ContainsKey(keyForce))
            {
                // -force is a flag like -notdefault and takes no value.
                if (OptionParamTable[keyForce].Length != 0)
                {
                    ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.InvalidValueError,
                        keyForce, OptionParamTable[keyForce][0]);
                    return false;
                }
                force = true;
            }
            return true;
        }

        // The VM server is resolved by name to a machine id, and that id is used for both the
        // manager and the datastore lookups.
        protected override string Invoke()
        {
            int machineType;
            var vmsId = Utility.GetVMServerIdByVmsName(vmServerName, out machineType);
            var vmServerManager = Context.Instance.Proxy.GetVMServerManagerByVmsMachineId(vmsId);
            if (vmServerManager == null)
            {
                // A missing manager is reported as an ArgumentNullException carrying the NotFound
                // message for the server name.
                throw new ArgumentNullException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Parameter", vmServerName));
            }

            var availableDatastore = Context.Instance.Proxy.EnumerateDatastoreDetailByVMServerMachineId(vmsId);
            // Names must match exactly and case-sensitively; if several datastores share the name,
            // the first one enumerated is used.
            var usingDatastore = availableDatastore.FirstOrDefault(d => d.Datastore.Name == datastoreName);
            if (usingDatastore == null)
            {
                // A datastore name that is not on this VM server fails here with the NotFound
                // message.
                throw new ArgumentNullException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Parameter", datastoreName));
            }

            // The zip is described as a base directory plus one relative file name, taken from the
            // absolute path built in ParseParams.
            var contents = new DirectoryContents();
            contents.BaseFullPath = Path.GetDirectoryName(filePath); // zipファイルが置かれているディレクトリ名
            contents.RelativeFilePathList = new string[] { Path.GetFileName(filePath) }; // zipファイルのファイル名

            MachineProfile machineProfile = null;
            // A machine profile is built only when -vnet was given; otherwise null is passed in
            // the spec.
            if (VirtualNetworks != null)
            {
                machineProfile = new MachineProfile();
                List<NetworkProfile> networkProfiles = new List<NetworkProfile>();
                for(int i = 0; i < VirtualNetworks.Length; i++)
                {
                    // IndexId is one-based and follows the option order, so "-vnet netA netB"
                    // gives netA index 1 and netB index 2.
                    var tmpNetworkProfile = new NetworkProfile()
                    {
                        ConnectedDevice = VirtualNetworks[i],
                        IndexId = i+1,
                        ResourceType = ResourceType.EthernetAdapter,
                        Type = NetworkType.NetworkAdapter
                    };
                    networkProfiles.Add(tmpNetworkProfile);
                }
                machineProfile.NetworkProfiles.SetItems(networkProfiles.ToArray());
            }

            var scenario = new Scenario()
            {
                MachineId = (masterVm != null) ? masterVm.Identifier : Guid.Empty,
                ManagedName = templateName,
                Name = templateName
            };

            // imageName is null when -image was omitted.
            var scenarioImage = new ScenarioImage()
            {
                Name = imageName
            };

            // Every choice from ParseParams comes together here; the datastore and the server
            // manager are passed by identifier, not by name.
            var spec = new ImportTemplateSpec()
            {
                Contents = contents,
                DiskPartitionId = usingDatastore.Datastore.Identifier,
                Force = this.force,
                IsUseDefaultImage = this.isDefault,
                MachineProfile = machineProfile,
                Scenario = scenario,
                ScenarioImage = scenarioImage,
                VmServerManagerId = vmServerManager.Identifier
            };

            // The proxy's result string is returned unchanged as the command output.
            return Context.Instance.Proxy.ImportTemplate(spec);
        }
    }
}
