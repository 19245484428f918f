/*
 * Prints every disk array with its details, its ports and its controller IP addresses, either as
 * CSV by default or as vertical key-value blocks when -vertical is given. ParseParams accepts no
 * positional values and a -vertical without a value, which clears showMode. Invoke fetches the
 * array details and builds a dictionary of labelled values for each array. It also fetches that
 * array's ports and passes the dictionary to ShowUtility. In CSV mode the ports collapse into a
 * single "Port" column; in vertical mode they print as numbered sub-blocks followed by the
 * controller IP line.
 */
using System;
using System.Data.SqlTypes;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using DiskControllerModel=ZenvoNor.Model.DiskController;

namespace ZenvoNor.Tools.Storage
{
    [CommandConstants(MinParamNumber = 0, MaxParamNumber = 1, Options = new string[] { "-vertical" })]
    [Command("showdiskarray", Alias = "show diskarray")]
    [Command("show diskarray",Help="COMMANDShowDiskArray",Description="TargetShowDiskArray")]
    internal class ShowDiskArray : CommandBase
    {
        // Holding showMode_CSV means CSV output; Invoke treats any other value, including the
        // empty string set by -vertical, as vertical output.
        private string showMode = ShowUtility.showMode_CSV;
        private CultureInfo culture = CultureInfo.CurrentCulture;

        protected override bool ParseParams(string[] args)
        {
            // A stray positional value is reported as an unknown option under its own text.
            if (this.CommandParams.Length != 0)
            {
                this.ParameterCheckErrorString = string.Format(
                    this.culture,
                    Resource.OptionNoExistError, this.CommandParams[0]);
                return false;
            }

            if (this.OptionParamTable.ContainsKey("-vertical"))
            {
                if (this.OptionParamTable["-vertical"].Length != 0)
                {
                    this.ParameterCheckErrorString = string.Format(
                    this.culture,
                    Resource.ParameterNumberError);
                    return false;
                }
                this.showMode = "";
            }
            return true;
        }

        protected override string Invoke()
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            DiskArrayDetail[] results = proxy.EnumerateDiskArrayDetail();
            int index = 1;
            string formatKeyValue = "    {0,-22} : {1}";

            // These keys must match the keys used when filling eachValue below, including
            // IP_Address, because ShowUtility looks values up by them.
            List<string> formatterParam = new List<string>
            {
                 "DiskArrayName",
                 "SerialNumber",
                 "Type",
                 "Number",
                 "ManagedStatus",
                 "StoragePoolCount",
                 "AllDiskVolumeCount",
                 "DiskVolumeCount(Managed)",
                 IP_Address,
                 "UsesCapability"
            };

            List<string> ExtendedSetting = new List<string>();
            string resultTitle = "DiskArray";

            // In CSV mode the Port and ControllerIPAddress columns are added and the header is
            // printed once, before any row. In vertical mode ControllerIPAddress is kept back in
            // ExtendedSetting so that it prints after the port blocks.
            if (this.showMode == ShowUtility.showMode_CSV)
            {
                formatterParam.Add("Port");
                formatterParam.Add("ControllerIPAddress");
                ShowUtility.ShowFormatHeader(formatterParam);
            }
            else
            {
                ExtendedSetting.Add("ControllerIPAddress");
            }

            // formatter lists every key that vertical mode shows, and it is passed to both
            // ShowKeyValue calls.
            List<string> formatter = new List<string>();
            formatter.AddRange(formatterParam);
            formatter.AddRange(ExtendedSetting);
            
            // The index width format is derived from the number of arrays.
            string indexShowFormat = ShowUtility.GetShowLengthFormat(results.Length);
            foreach (DiskArrayDetail entity in results)
            {
                string displayIndex = resultTitle + "-" + string.Format(indexShowFormat, index);

                Dictionary<string, string> eachValue = new Dictionary<string, string>();
                eachValue.Add("DiskArrayName", entity.Name);
                eachValue.Add("SerialNumber", entity.SerialNumber);
                eachValue.Add("Type", entity.Type);
                eachValue.Add("Number", entity.Number);
                eachValue.Add("ManagedStatus", entity.ManagedStatus.ToString());
                eachValue.Add("StoragePoolCount", entity.StoragePoolCount.ToString());
                eachValue.Add("AllDiskVolumeCount", entity.AllDiskVolumeCount.ToString());
                eachValue.Add("DiskVolumeCount(Managed)", entity.DiskVolumeCount.ToString());
                eachValue.Add(IP_Address, entity.IpAddress == null ? "" : entity.IpAddress.ToString());
                eachValue.Add("UsesCapability", ShowUtility.GetStorageCapabilityString(entity.UsesCapability));
                
                // Ports are fetched separately for each array, one call per array.
                DevicePort[] ports =
                    proxy.EnumerateDevicePortByDiskArrayId(entity.Identifier);                
                if (this.showMode == ShowUtility.showMode_CSV)
                {
                    // Each port gives its name and address in turn, so ports P0/A and P1/B become
                    // "P0,A,P1,B".
                    string portInformation = string.Join(",", ports.Select(x => string.Format("{0},{1}", x.Name, x.PermanentAddress)).ToArray());
                    eachValue.Add("Port", portInformation);
                }

                // The key is always added so both modes can find it, and trailing commas are
                // trimmed, turning "a,b," into "a,b".
                eachValue.Add("ControllerIPAddress", "");
                if (entity.ExtendedParameters.ContainsKey("ControllerIPAddress"))
                {
                    eachValue["ControllerIPAddress"] = entity.ExtendedParameters["ControllerIPAddress"].TrimEnd(",".ToCharArray());
                }

                if (this.showMode == ShowUtility.showMode_CSV)
                {
                    ShowUtility.ShowData(this.showMode, eachValue, formatterParam, displayIndex);
                }
                else
                {
                    ShowUtility.ShowKeyValue(eachValue, formatterParam, displayIndex, formatter);
                }
                index++;

                if (this.showMode != ShowUtility.showMode_CSV)
                {
                    int portIndex = 0;
                    string portIndexFormat = ShowUtility.GetShowLengthFormat(ports.Length);
                    foreach (DevicePort port in ports)
                    {
                     // Port numbers start at 1 through the pre-increment and are padded to a width
                     // based on the port count.
                     Console.WriteLine("  [{0}-{1}]", "Port", string.Format(portIndexFormat, ++portIndex));
                     Console.WriteLine(formatKeyValue, "Port", port.Name);
                     Console.WriteLine(formatKeyValue, "Address", port.PermanentAddress);
                    }

                    // The blank separator line is printed only when at least one port was listed.
                    if (ports.Length != 0)
                    {
                        Console.WriteLine();
                    }

                    // This call uses an empty title and only the ExtendedSetting keys, so it
                    // prints just the controller IP line under the port blocks.
                    ShowUtility.ShowKeyValue(eachValue, ExtendedSetting, string.Empty, formatter);
                }
            }
            // All output has already been written to the console, so null is returned.
            return null;
        }

    }
}
