/*
 * Lists storage pools, optionally narrowed to one disk array, one pool number or a set of pool
 * tags, and prints them either as a CSV table or as vertical per-pool blocks. ParseParams checks
 * the single positional disk array name and the options, then stores the results in fields that
 * Invoke reads. Invoke turns the array name into an identifier and asks the proxy for a map from
 * each pool to its disk volumes, using the Ex call only when -iops was given. It then prints a
 * header and one entry per pool. When a pool number is given, each pool instead gets its own
 * [StoragePool] section, followed by a [DiskVolume] section listing that pool's volumes.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Storage
{
    /// <summary>
    /// showstoragepool 
    /// </summary>
    [Command("show storagepool", Help = "COMMANDShowStoragePool", Description = "TargetShowStoragePool")]
    [Command("showstoragepool", Alias = "show storagepool")]
    [CommandConstants(MinParamNumber = 1, Options = new string[] { "-num", "-serialno", "-vertical", "-pooltag", "-iops" })]
    internal class ShowStoragePool : CommandBase
    {
        // Empty means no array filter; Invoke then passes Guid.Empty to the proxy instead of
        // resolving a name.
        private string diskArrayName = "";
        // Pool number from -num; when non-empty, Invoke switches to sectioned output with disk
        // volumes.
        private string poolId = "";
        private string serialNum = "";
        // Set only in Invoke, once a pool number is known; ParseParams never touches it.
        private bool csvSection = false;
        // -vertical sets this to an empty string, and any value other than showMode_CSV makes
        // Invoke build a header for each pool.
        private string showMode = ShowUtility.showMode_CSV;
        // True when -pooltag passed validation; it adds a DiskArray column to every header.
        private bool showByTag = false;
        private System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // Distinct, non-empty tags from -pooltag in the order given; it goes to the proxy as an
        // array, which is empty when no tags were given.
        private List<string> tagList = new List<string>();
        // The nine IOPS column names, filled only by -iops; when empty, AddRange leaves every
        // header unchanged.
        private List<string> iopsHeaderList = new List<string>();
        // Stays null unless -iops is given; it picks the proxy call in Invoke and is passed to
        // GetStorageProfileInfo so IOPS values are filled in.
        private Dictionary<string, object> option;

        /// <summary>
        /// Parameter checking.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        protected override bool ParseParams(string[] args)
        {
            // More than one positional argument is rejected before any option is examined.
            if (this.CommandParams.Length > 1)
            {
                this.ParameterCheckErrorString = String.Format(culture, Resource.ParameterNumberError);
                return false;
            }

            // Without an array name, -pooltag is required, and -num and -serialno are refused.
            if (this.CommandParams.Length == 0)
            {
                if (this.OptionParamTable.ContainsKey("-pooltag") == false)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.NotOmissible, "-pooltag");
                    return false; 
                }
                if (this.OptionParamTable.ContainsKey("-num"))
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.NotSpecify, "-num");
                    return false; 
                }
                if (this.OptionParamTable.ContainsKey("-serialno"))
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.NotSpecify, "-serialno");
                    return false; 
                }
            }
            else if (this.CommandParams.Length == 1)
            {
                this.diskArrayName = CommandParams[0];
                if (string.IsNullOrEmpty(this.diskArrayName))
                {
                    this.ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, "DiskArrayName");
                    return false; 
                }

                // A name with no options ends checking here, keeping the defaults: CSV mode and
                // all pools of that array.
                if (OptionParamTable == null || OptionParamTable.Count == 0)
                {
                    return true;
                }
            }

            // -num and -pooltag cannot be combined in any case, whether or not an array name is
            // given.
            if (this.OptionParamTable.ContainsKey("-num") && this.OptionParamTable.ContainsKey("-pooltag"))
            {
                this.ParameterCheckErrorString = String.Format(culture, Resource.NotSpecifyWith2, new string[] { "-num", "-pooltag" });
                return false; 
            }

            // -num needs exactly one non-empty value; with extra values, the second one is quoted
            // in the error.
            if (this.OptionParamTable.ContainsKey("-num"))
            {
                if (this.OptionParamTable["-num"].Length == 0)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.OptionError, "-num");
                    return false;
                }
                if (this.OptionParamTable["-num"].Length > 1)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, new string[] { "-num", this.OptionParamTable["-num"][1] });
                    return false;
                }
                if (String.IsNullOrEmpty(this.OptionParamTable["-num"][0]))
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.NotOmissible, "-num");
                    return false;
                }
                this.poolId = this.OptionParamTable["-num"][0];
            }

            if (this.OptionParamTable.ContainsKey("-pooltag"))
            {
                // Empty strings and repeats are dropped, e.g. "-pooltag a a b" gives [a, b], while
                // a tag list holding only empty strings leaves the list empty and fails below.
                foreach (var name in this.OptionParamTable["-pooltag"])
                {
                    if (String.IsNullOrEmpty(name) == false
                        && this.tagList.Contains(name) == false)
                    {
                        tagList.Add(name);
                    }
                }
                if (this.tagList.Count == 0)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.OptionError, "-pooltag");
                    return false; 
                }
                this.showByTag = true;
            }
            // -vertical is a bare flag, so giving it any value is reported as a parameter count
            // error.
            if (this.OptionParamTable.ContainsKey("-vertical"))
            {
                if (this.OptionParamTable["-vertical"].Length != 0)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.ParameterNumberError);
                    return false;
                }
                this.showMode = "";
            }

            // -serialno needs exactly one non-empty value; Invoke uses it only to narrow the array
            // name lookup.
            if (this.OptionParamTable.ContainsKey("-serialno"))
            {
                if (this.OptionParamTable["-serialno"].Length == 0)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.OptionError, "-serialno");
                    return false;
                }
                if (this.OptionParamTable["-serialno"].Length > 1)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, new string[] { "-serialno", this.OptionParamTable["-serialno"][1] });
                    return false;
                }
                if (string.IsNullOrEmpty(this.OptionParamTable["-serialno"][0]))
                {
                    this.ParameterCheckErrorString = string.Format(culture, Resource.OptionError, "-serialno");
                    return false;
                }

                this.serialNum = this.OptionParamTable["-serialno"][0];
            }
            // -iops takes no value. The key "IOPS" with a null value is what asks the proxy for
            // IOPS data.
            if (this.OptionParamTable.ContainsKey("-iops"))
            {
                if (OptionParamTable["-iops"].Length > 0)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, new string[] { "-iops", this.OptionParamTable["-iops"][0] });
                    return false;
                }
                this.option = new Dictionary<string, object>();
                option.Add("IOPS", null);

                iopsHeaderList.AddRange(new string[] { ShowUtility.csvType_PoolIOPSGuide,
                                                       ShowUtility.csvType_PoolIOPSLimitControlMode,
                                                       ShowUtility.csvType_PoolIOPSReservationControlMode,
                                                       ShowUtility.csvType_PoolIOPSTotalLimit,
                                                       ShowUtility.csvType_PoolIOPSTotalReservation,
                                                       ShowUtility.csvType_PoolIOPSReservationControlThreshold,
                                                       ShowUtility.csvType_PoolIOPSReservationControlStatus,
                                                       ShowUtility.csvType_PoolIOPSDefaultLimitOfLD,
                                                       ShowUtility.csvType_PoolIOPSDefaultReservationOfLD});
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
            Guid diskarrayId = Guid.Empty;
            int hit;
            DiskArray diskArray;

            // Only a named array is resolved; the serial number narrows the match, and hit counts
            // how many arrays matched. No match or more than one both end the command.
            if (this.diskArrayName != "")
            {
                hit = 0;
                diskArray = StorageUtility.GetDiskArrayByName(this.diskArrayName, this.serialNum, ref hit);
                if (diskArray == null)
                {
                    throw new ArgumentException(string.Format(culture, Resource.NotFound, "DiskArrayName", diskArrayName));
                }
                if (hit > 1)
                {
                    throw new ArgumentException(string.Format(culture, Resource.DuplicateHit2, "DiskArrayName", diskArrayName));
                }
                diskarrayId = diskArray.Identifier;
            }

            // Keys are pools and values are their disk volume collections; the Ex variant also
            // receives the option dictionary.
            var infoList = this.option == null ? proxy.EnumerateStoragePoolByDiskArrayId(diskarrayId, this.poolId, this.tagList.ToArray())
                                               : proxy.EnumerateStoragePoolByDiskArrayIdEx(diskarrayId, this.poolId, this.tagList.ToArray(), option);
            // An empty result raises an error instead of printing an empty table.
            if (infoList.Count <= 0)
            {
                throw new ArgumentException(string.Format(culture, Resource.NoMoreData));
            }

            // Naming a pool number turns on sectioned output even though at most that pool is
            // expected.
            if (string.IsNullOrEmpty(this.poolId) == false)
            {
                this.csvSection = true;
            }

            var csvSectionTitle = "StoragePool";
            List<string> headerCaption = null;
            int no = 1;
            // Format string chosen from the pool count and used to render each pool's running
            // number in its title, e.g. StoragePool-1.
            var formatLength = ShowUtility.GetShowLengthFormat(infoList.Count);
            // Plain CSV prints one shared header before the loop; sectioned and vertical modes
            // build their headers inside it.
            if (this.csvSection == false
                && this.showMode == ShowUtility.showMode_CSV)
            {
                if (this.showByTag)
                {
                    // With tags, the DiskArray column is added, because tagged pools may come from
                    // several arrays.
                    List<string> order = new List<string> { ShowUtility.csvMode_ThinPool, ShowUtility.csvMode_PoolType, ShowUtility.csvMode_Tag, ShowUtility.csvMode_DiskArray };
                    headerCaption = ShowUtility.GetFormatHeader(null, ElementType.StoragePool, order);
                }
                else
                {
                    List<string> order = new List<string> { ShowUtility.csvMode_ThinPool, ShowUtility.csvMode_PoolType, ShowUtility.csvMode_Tag };
                    headerCaption = ShowUtility.GetFormatHeader(null, ElementType.StoragePool, order);
                }
                headerCaption.AddRange(iopsHeaderList);

                ShowUtility.ShowFormatHeader(headerCaption);
            }

            string formatTitle;
            foreach (var key in infoList.Keys)
            {
                // From the second pool on, a blank line separates the sections.
                if (this.csvSection
                    && no > 1)
                {
                    Console.WriteLine();
                }

                formatTitle = csvSectionTitle + "-" + string.Format(formatLength, no);
                // In vertical mode the header is rebuilt for each pool, because the ThinPool
                // column is included only when the pool's type is Thin.
                if (this.showMode != ShowUtility.showMode_CSV)
                {
                    headerCaption = new List<string>();
                    if (key.PoolType == StoragePoolType.Thin)
                    {
                        headerCaption.Add(ShowUtility.csvMode_ThinPool);
                    }
                    if (this.showByTag)
                    {
                        headerCaption.Add(ShowUtility.csvMode_DiskArray);
                    }
                    headerCaption.Add(ShowUtility.csvMode_PoolType);
                    headerCaption.Add(ShowUtility.csvMode_Tag);
                    headerCaption = ShowUtility.GetFormatHeader(null, ElementType.StorageProfile, headerCaption);
                    headerCaption.AddRange(this.iopsHeaderList);
                }
                else if (this.csvSection)
                {
                    // In sectioned CSV, each pool repeats its title and header, because the
                    // previous pool's disk volume section sits between them.
                    Console.WriteLine("[{0}]", csvSectionTitle);
                    if (this.showByTag)
                    {
                        List<string> order = new List<string> { ShowUtility.csvMode_ThinPool, ShowUtility.csvMode_PoolType, ShowUtility.csvMode_Tag, ShowUtility.csvMode_DiskArray };
                        headerCaption = ShowUtility.GetFormatHeader(null, ElementType.StoragePool, order);
                    }
                    else
                    {
                        List<string> order = new List<string> { ShowUtility.csvMode_ThinPool, ShowUtility.csvMode_PoolType, ShowUtility.csvMode_Tag };
                        headerCaption = ShowUtility.GetFormatHeader(null, ElementType.StoragePool, order);
                    }
                    headerCaption.AddRange(iopsHeaderList);

                    ShowUtility.ShowFormatHeader(headerCaption);
                }
                Dictionary<string, string> infoDict = ShowUtility.GetStorageProfileInfo(key, option);

                // headerCaption is the shared header, the per-pool header or the section header,
                // depending on which branch ran above.
                ShowUtility.ShowData(this.showMode, infoDict, headerCaption, formatTitle);


                if (this.csvSection)
                {
                    // In sectioned mode, a pool's volumes are printed right after the pool row.
                    ShowDiskVolumeData(new List<DiskVolume>(infoList[key]));
                }
                no++;
            }

            // Everything is already written to the console, so nothing is returned for display.
            return null;
        }

        /// <summary>
        /// ShowDiskVolumeData
        /// </summary>
        private void ShowDiskVolumeData(List<DiskVolume> diskvolumeList)
        {
            // Prints one pool's disk volumes, numbered from 1 with a width taken from the volume
            // count, as DiskVolume-n.
            var csvSectionTitle = "DiskVolume";
            List<string> headerCaption = new List<string> { ShowUtility.csvMode_Tag };
            headerCaption = ShowUtility.GetFormatHeader(null, ElementType.DiskVolume, headerCaption);
            // Only CSV mode prints the header line once; vertical mode gives the header to
            // ShowData for each volume.
            if (this.showMode == ShowUtility.showMode_CSV)
            {
                // Invoke calls this method only when csvSection is true, so the section title is
                // printed in CSV mode.
                if (this.csvSection)
                {
                    Console.WriteLine("[{0}]", csvSectionTitle);
                }
                ShowUtility.ShowFormatHeader(headerCaption);
            }

            int no = 1;
            var formatLength = ShowUtility.GetShowLengthFormat(diskvolumeList.Count);
            foreach (var data in diskvolumeList)
            {
                string formatTitle = csvSectionTitle + "-" + string.Format(formatLength, no);
                Dictionary<string, string> dict = ShowUtility.GetDiskVolumeInfo(data);
                ShowUtility.ShowData(this.showMode, dict, headerCaption, formatTitle);

                no++;
            }
        }
    }
}
