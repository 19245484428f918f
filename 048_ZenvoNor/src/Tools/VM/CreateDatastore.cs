/*
 * Implements the "create datastore" command, which takes a datastore name and a VMS name and asks
 * the domain proxy to create a datastore on that server. ParseParams requires exactly two
 * positional parameters and decides from the options how the storage is identified: a LUN and HBA
 * number pair, a path ID, a unique ID, or an NFS folder and server pair. It rejects options of
 * different kinds given together and binds any -property values. Invoke reads the fields
 * ParseParams fills, so it needs a successful parse first. It resolves the VMS name to one server
 * ID, refuses a datastore name already used on that server, and looks up the HBA when a number was
 * given. It then sends a StorageProfile built from all the fields to CreateDatastoreEx.
 */
using System;
using System.Globalization;
using System.Collections.Generic;

using ZenvoNor.Tools.Util;
using ZenvoNor.Model;
using Parts = ZenvoNor.Model.Parts;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Tools.VM
{
    using Parts = ZenvoNor.Model.Parts;
    using Utility = ZenvoNor.Tools.Util.Utility;
    using CustomProperty = ZenvoNor.Model.CustomProperty;
    /// <summary>
    /// create datastore
    /// </summary>
    [CommandConstants(MinParamNumber = 4, Options = new string[] {                     
                                                                "-lun",                                                                
                                                                "-hbano", 
                                                                "-pathid",
                                                                "-uniqueid",
                                                                "-folder",
                                                                "-server",
                                                                keyProperty
                                                                })]
    [Command("create datastore", Help = "COMMANDCreateDatastore", Description = "TargetCreateDatastore")]
    internal class CreateDatastore : CommandBase
    {
        /// <summary>
        /// -property option
        /// </summary>
        private const string keyProperty = "-property";

        /// <summary>
        /// datastore name
        /// </summary>
        private string datastoreName;

        /// <summary>
        /// full path of VMS
        /// </summary>
        private string vmsName;

        /// <summary>
        /// lun no
        /// </summary>
        private int lunNo = -1;

        /// <summary>
        /// HBA No
        /// </summary>
        private int hbaNo = -1;

        /// <summary>
        /// path id
        /// </summary>
        private string pathId;        

        /// <summary>
        /// unique id
        /// </summary>
        private string uniqueId;

        /// <summary>
        /// If No is specified, true 
        /// </summary>
        private bool isNo = false;

        /// <summary>
        /// If PathId is specified true
        /// </summary>
        private bool isPath = false;

        /// <summary>
        /// If UniqueID is specified true
        /// </summary>
        private bool isUnique = false;

        /// <summary>
        /// If NfsFileSystem is specified true
        /// </summary>
        private bool isNfs = false;

        /// <summary>
        /// NFS Server Mount Folder
        /// </summary>
        private string folder;

        /// <summary>
        ///  NFS Server FQDN
        /// </summary>
        private string server;

        /// <summary>
        /// Storage Properties
        /// </summary>
        private CustomProperty[] properties = null;

        /// <summary>
        /// Parse the parameters
        /// </summary>
        /// <param name="args">Parameters to be analyzed</param>
        /// <returns>True if analysis is successful</returns>
        protected override bool ParseParams(string[] args)
        {
            // Pairs with CompleteMessage at the end of the method; every early return of false
            // skips that closing log entry.
            Logger.StartMessage();

            // Check the number of arguments
            if (CommandParams.Length != 2)
            {
                // Exactly two positional parameters are required: the datastore name and the VMS
                // name, which are read at the end of this method.
                this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.ParameterNumberError);
                return false;
            }

            // Check parameters
            isNo             = OptionParamTable.ContainsKey("-lun")      && OptionParamTable.ContainsKey("-hbano");            
            // The LUN mode counts only when both -lun and -hbano are present, and the NFS mode
            // only when both -folder and -server are; a lone half of either pair falls through to
            // the final else, which reports the missing partner.
            isPath           = OptionParamTable.ContainsKey("-pathid");
            isUnique         = OptionParamTable.ContainsKey("-uniqueid");
            isNfs            = OptionParamTable.ContainsKey("-folder")   && OptionParamTable.ContainsKey("-server");

            // The modes are tried in this order, so the first one found decides which options
            // count as conflicts; for example, -pathid with -uniqueid enters the path branch and
            // fails there.
            if (isNo)
            {
                if (this.isPath || this.isUnique || OptionParamTable.ContainsKey("-folder") || OptionParamTable.ContainsKey("-server"))
                {
                    // Names the first conflicting option in a fixed order; with -lun 3 -hbano 1
                    // -folder f -server s the message reports -folder.
                    string invalidKey = isPath ? "-pathid" : isUnique ? "-uniqueid" : OptionParamTable.ContainsKey("-folder") ? "-folder" : "-server";
                    this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.NotSpecifyWith, invalidKey, "-lun");
                    return false;
                }

                // Each option must carry exactly one value; a missing value or an extra one is a
                // format error.
                if (OptionParamTable["-lun"].Length != 1)
                {
                    this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.FormatError, "Parameter", "-lun");
                    return false;
                }

                // TryParse leaves 0 in lunNo when it fails, but parsing stops here, so that value
                // is never used.
                if (!int.TryParse(OptionParamTable["-lun"][0], out this.lunNo))
                {
                    this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.IllegalValueError, "Parameter", "-lun");
                    return false;
                }

                if (OptionParamTable["-hbano"].Length != 1)
                {
                    this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.FormatError, "Parameter", "-hbano");
                    return false;
                }

                // Outside this branch hbaNo keeps its -1 default, and Invoke treats -1 as "no HBA"
                // and skips the HBA lookup.
                if (!int.TryParse(OptionParamTable["-hbano"][0], out this.hbaNo))
                {
                    this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.IllegalValueError, "Parameter", "-hbano");
                    return false;
                }
            }           
            else if (this.isPath)
            {
                // Each option is checked on its own, so even half of a LUN or NFS pair conflicts
                // with -pathid.
                if (OptionParamTable.ContainsKey("-lun") || OptionParamTable.ContainsKey("-hbano") || OptionParamTable.ContainsKey("-folder") || OptionParamTable.ContainsKey("-server"))
                {
                    string invalidKey = OptionParamTable.ContainsKey("-lun") ? "-lun" : OptionParamTable.ContainsKey("-hbano") ? "-hbano" : OptionParamTable.ContainsKey("-folder") ? "-folder" : "-server";
                    this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.NotSpecifyWith, invalidKey, "-pathid");
                    return false;
                }

                // A path ID and a unique ID together are rejected, and the message names -pathid
                // as the option that -uniqueid may not accompany.
                if (this.isUnique)
                {
                    this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.NotSpecifyWith, "-uniqueid", "-pathid");
                    return false;
                }

                if (OptionParamTable["-pathid"].Length != 1)
                {    
                    this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.FormatError, "Parameter", "-pathid");
                    return false;
                }

                // Only the path ID is stored; the other storage fields stay null or -1 and reach
                // the StorageProfile that way.
                this.pathId = OptionParamTable["-pathid"][0];
            }
            else if (this.isUnique)
            {
                // This branch is reached only when -pathid is absent, so that option is not among
                // the conflicts listed here.
                if (OptionParamTable.ContainsKey("-lun") || OptionParamTable.ContainsKey("-hbano") || OptionParamTable.ContainsKey("-folder") || OptionParamTable.ContainsKey("-server"))
                {
                    string invalidKey = OptionParamTable.ContainsKey("-lun") ? "-lun" : OptionParamTable.ContainsKey("-hbano") ? "-hbano" : OptionParamTable.ContainsKey("-folder") ? "-folder" : "-server";
                    this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.NotSpecifyWith, invalidKey, "-uniqueid");
                    return false;
                }

                if (OptionParamTable["-uniqueid"].Length != 1)
                {
                    this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.FormatError, "Parameter", "-uniqueid");
                    return false;
                }

                // As in the path branch, the unique ID is the only storage field set in this mode.
                this.uniqueId = OptionParamTable["-uniqueid"][0];
            }
            else if (isNfs)
            {
                // You can not combine with more than one SAN Storage Options
                
                if (OptionParamTable.ContainsKey("-lun") || OptionParamTable.ContainsKey("-hbano") || OptionParamTable.ContainsKey("-pathid") || OptionParamTable.ContainsKey("-uniqueid"))
                {
                    // The message always names -folder as the option that cannot be combined, even
                    // when -server is the one being checked.
                    string invalidKey = OptionParamTable.ContainsKey("-lun") ? "-lun" : OptionParamTable.ContainsKey("-hbano") ? "-hbano" : OptionParamTable.ContainsKey("-pathid") ? "-pathid" : "-uniqueid";
                    this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.NotSpecifyWith, invalidKey, "-folder");
                    return false;
                }

                // (-folder "FolderPath")
                if (OptionParamTable["-folder"].Length != 1)
                {
                    this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.FormatError, "Parameter", "-folder");
                    return false;
                }

                // The folder is stored before -server is validated; if that check fails, parsing
                // still returns false.
                this.folder = OptionParamTable["-folder"][0];

                // (-server "FolderServer")
                if (OptionParamTable["-server"].Length != 1)
                {
                    this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.FormatError, "Parameter", "-server");
                    return false;
                }
                // The count check above ensures this first value is the only one.
                this.server = OptionParamTable["-server"][0];                 
            }
            else
            {
                // If option is not specified
                if (OptionParamTable.Count == 0)
                {
                    // With no options at all, none of the storage modes applies, so the command is
                    // refused.
                    this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.NotOmissible, "Option");
                    return false;
                }

                // If you specify the "-lun" or "-hbano", and is not specified at the same time, an error occurs.
                // Conversely, If you specify the "-folder" or "-server", and is not specified at the same time, an error occurs.
                // If "-lun" and "-hbano" are specified at the same time not, down the "PathId" and the error "UniqueId", Check's Unless error
                // Therefore, the processing is different depending on the parameters, Be "-lun" or "-hbano" check for null for each.

                if (OptionParamTable.ContainsKey("-lun") || OptionParamTable.ContainsKey("-hbano"))
                {
                    // Names the partner that is missing: -lun alone reports -hbano, and -hbano
                    // alone reports -lun.
                    string key = OptionParamTable.ContainsKey("-lun") ? "-hbano" : "-lun";
                    this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.NotOmissible, key);
                    return false;
                }

                if (OptionParamTable.ContainsKey("-folder") || OptionParamTable.ContainsKey("-server"))
                {
                    // Works the same way for the NFS pair: -folder alone reports -server, and
                    // -server alone reports -folder.
                    string key = OptionParamTable.ContainsKey("-folder") ? "-server" : "-folder";
                    this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.NotOmissible, key);
                    return false;
                }
            }

            // Analysys -property option
            if (this.OptionParamTable.ContainsKey(keyProperty))
            {
                // The helper receives this command and the raw -property values and binds them as
                // StorageProfile custom properties; a null result ends parsing with failure, and
                // this method sets no error string of its own.
                this.properties = CustomPropertyUtility.BindCustomProperties(keyProperty, this, this.OptionParamTable[keyProperty], ElementType.StorageProfile);
                if (this.properties == null)
                {
                    return false;
                }
            }

            // Indexes 0 and 1 are valid because the count was checked to be exactly two at the
            // start.
            this.datastoreName  = this.CommandParams[0];
            this.vmsName        = this.CommandParams[1];

            Logger.CompleteMessage();
            return true;
        }

        /// <summary>
        /// Execute process of "create datastore"
        /// </summary>
        /// <returns>result of calling method in Domain layer</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            Guid machineId = Guid.Empty;
            ViewType viewType = ViewType.None;
            // Forward slashes in the VMS name become backslashes before it is resolved; only a
            // non-empty result matters here, and the ID lookup below receives the name as typed.
            string fullPath = Utility.GetFullPath(this.vmsName.Replace("/", "\\"), out viewType);
            if (string.IsNullOrEmpty(fullPath))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "VmsName", this.vmsName));
            }

            int recordCount = 0;
            // machineId is used only after the count checks below confirm that exactly one server
            // matched.
            machineId = Utility.GetVMServerIdByVmsName(this.vmsName, out recordCount);
            // A name with no match or an ambiguous name is rejected here.
            if (recordCount == 0)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "VmsName", this.vmsName));
            }

            if (recordCount > 1)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "VmsName", this.vmsName));
            }

            // Only partitions of the resolved server are scanned, so the same datastore name may
            // exist on another server.
            var partitions = Context.Instance.Proxy.EnumerateDiskPartitionByMachineId(machineId);             
            foreach (var dataStore in partitions)
            {
                // Type is tested as a flag, so a partition whose type combines DataStore with
                // other bits still counts; unnamed partitions are skipped.
                if ((dataStore.Type & DiskType.DataStore) == DiskType.DataStore && !string.IsNullOrEmpty(dataStore.Name))
                {
                    Logger.DebugLogging("Datastore Name : " + dataStore.Name);
                    // The comparison ignores case under the current culture, so MyStore and
                    // mystore collide.
                    if (dataStore.Name.Equals(this.datastoreName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "DatastoreName", this.datastoreName));
                    }
                }
            }

            List<Parts> hba = null;
            // -1 means no HBA number was parsed, as in the path ID, unique ID and NFS modes.
            if (this.hbaNo != -1)
            {
                var hbaPartsList = Context.Instance.Proxy.EnumeratePartsByMachineIdAndType(machineId, PartsType.Hba);
                if (hbaPartsList.Count == 0)
                {
                    // Separates a server with no HBA at all from one where no HBA sits at the
                    // given number.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.HBANotFound));
                }

                hba = hbaPartsList.FindAll(
                    delegate(Parts hbaParts)
                    {
                        // An HBA matches when its Location text equals the number as text; for
                        // hbaNo 2 the Location must be "2".
                        return hbaParts.Location.Equals(this.hbaNo.ToString(), StringComparison.OrdinalIgnoreCase);
                    });

                // FindAll returns an empty list when nothing matches, so the count test catches an
                // unknown number.
                if (hba == null || hba.Count == 0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "-hbano", this.hbaNo));
                }

                // More than one HBA at the same location is ambiguous, so the command refuses to
                // pick one.
                if (hba.Count > 1)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "-hbano", this.hbaNo));
                }
            }

            // Every field is copied whatever the mode; the ones the chosen mode did not set go in
            // as null or -1.
            StorageProfile profile = new StorageProfile();
            profile.Name = this.datastoreName;
            profile.IndexId = this.lunNo;
            profile.Number = this.hbaNo;
            profile.DevicePath = this.pathId;
            profile.UniqueId = this.uniqueId;
            profile.MountPoint = this.folder;
            profile.RemoteHostName = this.server;
            if (hba != null)
            {
                // Exactly one HBA remains in the list at this point, so index 0 is the matched
                // adapter; both of its addresses are copied into the profile.
                profile.Address = hba[0].Address;
                profile.ExtendedAddress = hba[0].ExpandedAddress;
            }
            if (this.isNfs)
            {
                // Only the NFS mode sets a file system type; the other modes leave the profile's
                // default.
                profile.FileSystemType = FileSystemType.Nfs;
            }

            // Properties is null when -property was not given.
            ZenvoNor.UniversalConnector.CreateDatastoreSpec spec = new ZenvoNor.UniversalConnector.CreateDatastoreSpec { MachineId = machineId,  StorageProfile = profile, Properties = this.properties};

            // The completion message is logged before the remote call, so it appears even if
            // CreateDatastoreEx throws; the call's string result becomes the command result.
            Logger.CompleteMessage();
            return Context.Instance.Proxy.CreateDatastoreEx(spec);
        }
    }
}
