/*
 * Prints a comma-separated table of every disk array's managed and discovered volumes, showing for
 * each one whether a host uses it.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.Storage
{
    /// <summary>
    /// Class that control the showstorage command.
    /// </summary>
    [Command("show storage", Help = "COMMANDShowDiskVolume", Description = "TargetShowStorage")]
    [Command("showstorage", Alias = "show storage")]
    [Command("ls storage", Alias = "show storage")]
    [Command("lsstorage", Alias = "show storage")]
    [CommandConstants(MaxParamNumber = 0)]
    internal class ShowStorage : CommandBase
    {
        /// <summary>
        /// Show the disk volume status in all disk array.
        /// </summary>
        /// <returns>Message.</returns>
        protected override string Invoke()
        {
            var proxy = Context.Instance.Proxy;

            // The header starts with # and names the four columns printed for each volume below.
            Console.WriteLine("#{0},{1},{2},{3}", "ManagedStatus", "DiskArrayName", "DiskVolumeName", "UsedStatus");

            foreach (DiskArray array in proxy.EnumerateDiskArray())
            {
                // Get managed volumes.
                ZenvoNor.Model.DiskVolumeCollection volumes = proxy.EnumerateDiskVolumeByDiskArrayIdAndManaged(array.Identifier, ManagedStatus.Managed);

                // Get discovered volumes.
                volumes.AddRange(proxy.EnumerateDiskVolumeByDiskArrayIdAndManaged(array.Identifier, ManagedStatus.Discovered));

                // Sorted by name in ascending order.
                volumes.Sort(
                    (DiskVolume comp1, DiskVolume comp2) =>
                    {
                        // Managed and discovered volumes are sorted together by name, ignoring
                        // case, so the two statuses interleave in the output.
                        return string.Compare(comp1.Name, comp2.Name, StringComparison.CurrentCultureIgnoreCase);
                    });

                foreach (DiskVolume volume in volumes)
                {
                    string onUsed = "0";

                    // Only a HostUsedFlag value of 1 prints Used; any other value, or a missing
                    // key, prints NotUsed.
                    volume.ExtendedParameters.TryGetValue("HostUsedFlag", out onUsed);

                    // ManagedStatus is padded to ten characters so the first column lines up.
                    Console.WriteLine(volume.ManagedStatus.ToString().PadRight(10) + ", " + array.Name + ", " + volume.Name + "," + (onUsed == "1" ? "Used" : "NotUsed"));
                }
            }

            return null;
        }
    }
}
