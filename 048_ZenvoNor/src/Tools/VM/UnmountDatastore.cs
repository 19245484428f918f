/*
 * Unmounts a datastore from a VM server, given the datastore name and the server name as its two
 * positional parameters. ParseParams only stores both values and relies on the command attribute
 * to enforce the parameter count. Invoke normalizes the server name to a full path and resolves it
 * to one machine id. It then scans that machine's disk partitions for a datastore-type partition
 * whose name matches, and hands both ids to the proxy's UnmountDatastore call, whose result
 * becomes the command's return value.
 */
using System;
using System.ComponentModel;
using ZenvoNor.Model;
using System.Globalization;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Tools.VM
{
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    using Utility = ZenvoNor.Tools.Util.Utility;
    #region -Method UnmountDatastore-
    /// <summary>Command to unmount datastore.</summary>
    [Command("unmount datastore", Help = "COMMANDUnmountDatastore", Description = "TargetUnmountDatastore")]
    [CommandConstants(MaxParamNumber = 2, MinParamNumber = 2)]
    internal class UnmountDatastore : CommandBase
    {
        #region Private member

        private string datastoreName;
        private string vmsName;

        #endregion

        #region First Level Methods

        /// <summary>Parse command parameters including command name. </summary>
        /// <param name="args">Parameters include command name.</param>
        /// <returns>True when parse successfully.</returns>
        protected override Boolean ParseParams(String[] args)
        {
            Logger.StartMessage();
            // No count check is made here; exactly two parameters are guaranteed by the
            // CommandConstants attribute.
            this.datastoreName = CommandParams[0];
            this.vmsName = CommandParams[1];
            Logger.CompleteMessage();
            return true;
        }

        /// <summary>Detach datastore from disk control machine.</summary>
        /// <returns>Task guid.</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();
            ViewType viewType;
            // Forward slashes are converted to backslashes before resolution, so "dc/host1" is
            // resolved as "dc\host1"; an empty result is reported as a format error.
            string vmsFullPath = Utility.GetFullPath(vmsName.Replace("/", "\\"), out viewType);
            if (string.IsNullOrEmpty(vmsFullPath))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "VmsName", vmsName));
            }
            Int32 objectsCount;
            Guid dcmachineId = Utility.GetVMServerIdByVmsName(vmsFullPath, out objectsCount);
            // A server name that matches more than one object is rejected rather than resolved to
            // one of them.
            if (objectsCount > 1)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "VmsName", vmsName));
            }

            // Error will be caught if datastore not found.
            Guid datastoreId = Guid.Empty;
            foreach (DiskPartition disk in Context.Instance.Proxy.EnumerateDiskPartitionByMachineId(dcmachineId))
            {
                // Only partitions that have the DataStore flag and a non-empty name are compared,
                // using an ordinal case-insensitive match; the first match wins.
                if ((disk.Type & DiskType.DataStore) == DiskType.DataStore && !String.IsNullOrEmpty(disk.Name))
                {
                    Logger.DebugLogging("Datastore Name : " + disk.Name);
                    if (disk.Name.Equals(datastoreName, StringComparison.OrdinalIgnoreCase))
                    {
                        datastoreId = disk.Identifier;
                        break;
                    }
                }
            }

            // Guid.Empty is the not-found marker, because it is the initial value and no match
            // replaced it.
            if (datastoreId == Guid.Empty)
            {
                // datastore not found.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "DatastoreName", datastoreName));
            }

            Logger.CompleteMessage();
            // The proxy's result string, a task guid according to the method's own summary, is
            // returned as the command output.
            return Context.Instance.Proxy.UnmountDatastore(dcmachineId, datastoreId);
        }

        #endregion

    }
    #endregion
}
