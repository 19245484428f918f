/*
 * Implements charged set, which marks access history entries as charged by passing charge GUIDs to
 * SetMachineChargedById. ParseParams accepts exactly one of -chargeId, -chargeIdFile or
 * -machineIdFile and gathers the ids, reading the file through readIdFile during parsing. Invoke
 * then sends the whole list in one call. -machineIdFile is accepted as a flag but ends in an
 * OptionNoExistError: from ParseParams when a value follows it, and from Invoke otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;

namespace ZenvoNor.Tools.AccessHistory
{
    /// <summary>
    /// Replaced by access history to charged
    /// </summary>
    [Command("charged set", Help = "COMMANDsetCharged")]
    class SetCharged : CommandBase
    {
        /// <summary>
        /// Input analysis results
        /// Parameter error
        /// Not input
        /// Specify ChargeId
        ///Designate the file
        ///To the subordinate machine group file (must MachineID, Revision the same File Format)
        /// </summary>
        enum optParamType
        {
            none,
            chargeId,
            chargeIdFile,
            machineIdAndRevisionFile,
        };
        /// <summary>
        /// Null until an id is added; Invoke treats null as no ids given.
        /// </summary>
        List<Guid> chargeIds = null;
        optParamType optParam = optParamType.none;
        string chargeIdFilename = null;

        protected override bool ParseParams(string[] args)
        {
            this.optParam = optParamType.none;
            // True while the chosen option still takes values: -chargeId keeps it set for any
            // number of GUIDs, and -chargeIdFile clears it after one file name.
            bool iniSet = false;
            foreach (string arg in args)
            {
                if (arg.Equals("-chargeId", StringComparison.CurrentCultureIgnoreCase))
                {
                    // A second option, whether the same one or another, is rejected, so only one
                    // source of ids is used.
                    if (this.optParam == optParamType.none)
                    {
                        this.optParam = optParamType.chargeId;
                        iniSet = true;
                        continue;
                    }
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                            Resource.InvalidValueError, "Parameter", arg);
                    return false;
                }
                if (arg.Equals("-chargeIdFile", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (this.optParam == optParamType.none)
                    {
                        this.optParam = optParamType.chargeIdFile;
                        iniSet = true;
                        continue;
                    }
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                            Resource.InvalidValueError, "Parameter", arg);
                    return false;
                }
                if (arg.Equals("-machineIdFile", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (this.optParam == optParamType.none)
                    {
                        this.optParam = optParamType.machineIdAndRevisionFile;
                        iniSet = true;
                        continue;
                    }
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                            Resource.InvalidValueError, "Parameter", arg);
                    return false;
                }

                // A value before any option, or a second file name, reaches the error at the end
                // of the loop.
                if (iniSet)
                {
                    Guid guidtmp;
                    switch (this.optParam)
                    {
                        case optParamType.chargeId:
                            // Each value must parse as a GUID or the constructor throws; empty
                            // GUIDs and repeats are dropped, so "-chargeId A B A" yields A and B.
                            guidtmp = new Guid(arg);
                            if (Guid.Empty == guidtmp)
                            {
                                continue;
                            }
                            if (null == this.chargeIds)
                            {
                                this.chargeIds = new List<Guid>();
                            }
                            if (this.chargeIds.Contains(guidtmp))
                            {
                                continue;
                            }
                            this.chargeIds.Add(guidtmp);
                            continue;
                        case optParamType.chargeIdFile:
                            this.chargeIdFilename = arg;
                            iniSet = false;
                            // The file is read here during parsing, so a missing or malformed file
                            // fails before Invoke runs.
                            this.chargeIds = readIdFile(this.chargeIdFilename);
                            continue;
                        case optParamType.machineIdAndRevisionFile:
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.OptionNoExistError, "-machineIdFile");
                            return false;
                    }
                }

                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                            Resource.InvalidValueError, "Parameter", arg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Open File get GUID for charge
        /// </summary>
        /// <param name="filename">reading file</param>
        /// <returns>GUID Array</returns>
        private List<Guid> readIdFile(string filename)
        {
            // Each line must hold one GUID: a blank or malformed line makes the Guid constructor
            // throw, and a missing file throws ArgumentException. Unlike -chargeId values, empty
            // GUIDs and repeats are kept. An empty file yields an empty list rather than null.
            List<Guid> retList = new List<Guid>();
            FileInfo fileInfo = new FileInfo(filename);
            if (!fileInfo.Exists)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                    Resource.NotFound, "FileName", filename));
            }
            StreamReader sr = fileInfo.OpenText();
            using (sr)
            {
                while (!sr.EndOfStream)
                {
                    Guid guidTemp = new Guid(sr.ReadLine());
                    retList.Add(guidTemp);
                }
            }
            
            return retList;
        }

        protected override string Invoke()
        {
            switch (this.optParam)
            {
                case optParamType.chargeId:
                case optParamType.chargeIdFile:
                    // Null when -chargeId had no usable values; an empty list from an empty file
                    // passes this check and is sent as an empty array.
                    if(null == chargeIds)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.NotFound3, "ChargeId"));
                    }
                    Context.Instance.Proxy.SetMachineChargedById(this.chargeIds.ToArray());
                    break;
                case optParamType.machineIdAndRevisionFile:
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.OptionNoExistError, this.optParam));
                // No option was given, so the error names the two options that work.
                case optParamType.none:
                default:
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.SpecifiedError, "-chargeid", "-chargeidfile"));
            }
            return null;

        }
    }
}
