/*
 * Collects the virtual-network NIC profiles from a profile array into a dictionary sorted by NIC
 * index, then checks, logs and queries them. PrepareObjectImpl fills the dictionary from the
 * array, keeping only VirtualNetwork entries. ValidateImpl and the log and lookup helpers all read
 * that dictionary. ValidateImpl therefore gives the right answer only after preparation: with an
 * empty dictionary it reports that no virtual network was specified.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class NetworkDeviceConfigBuilderModel : ConfigSpecBuilderModel
    {
        bool force;
        NetworkProfile[] networkProfiles;
        /// <summary>
        /// Keyed by NIC index; the sorted order lets the highest index be read as the last key.
        /// </summary>
        SortedDictionary<int,NetworkProfile> networkProfilesDict;

        internal bool Force
        {
            get { return force; }
        }

        /// <summary>
        /// Counts only the entries placed in the dictionary, not the whole input array.
        /// </summary>
        internal int VirtualNicCount
        {
            get
            {
                if (networkProfilesDict == null)
                {
                    return -1;
                }

                return networkProfilesDict.Count;
            }
        }

        internal int VirtualNetworkMaxNicIndex
        {
            get
            {
                if (networkProfilesDict == null)
                {
                    return -1;
                }

                if (networkProfilesDict.Count == 0)
                {
                    return -1;
                }

                // SortedDictionary yields keys in ascending order, so the last key in the copied
                // list is the largest index.
                List<int> indiceList = new List<int>(networkProfilesDict.Keys);

                return indiceList[indiceList.Count - 1];
            }
        }

        /// <summary>
        /// Uses Int32.MaxValue as the priority and turns validation on.
        /// </summary>
        internal NetworkDeviceConfigBuilderModel(
            NetworkProfile[] networkProfiles,
            bool force,
            VMwareOperation.NotifyMessageMethod method)
            : this(networkProfiles, force, method, Int32.MaxValue, true)
        {
        }

        internal NetworkDeviceConfigBuilderModel(
            NetworkProfile[] networkProfiles,
            bool force,
            VMwareOperation.NotifyMessageMethod method,
            int priority,
            bool doValidate)
            : base(method, priority, doValidate)
        {
            this.force = force;
            this.networkProfiles = networkProfiles;
            this.networkProfilesDict = new SortedDictionary<int, NetworkProfile>();
        }

        protected override void PrepareObjectImpl()
        {
            if (networkProfiles == null)
            {
                return;
            }

            // Profiles of any other network type are dropped here and never reach the dictionary.
            List<NetworkProfile> vNetworkProfileList = new List<NetworkProfile>(networkProfiles).FindAll(
                delegate(NetworkProfile networkProfile)
                {
                    return Object.Equals(networkProfile.Type, NetworkType.VirtualNetwork);
                }
            );

            if ((vNetworkProfileList == null) || (vNetworkProfileList.Count == 0))
            {
                return;
            }

            vNetworkProfileList.ForEach(
                delegate(NetworkProfile networkProfile)
                {
                    // Assigning through the indexer means a later profile with the same IndexId
                    // replaces an earlier one, without an error.
                    networkProfilesDict[networkProfile.IndexId] =
                        networkProfile;
                }
            );
            return;
            
        }

        protected override void PrintLogObjectImpl()
        {
            foreach (KeyValuePair<int, NetworkProfile> entry in networkProfilesDict)
            {
                // A null or empty connected device is shown as "Unknown Network", the same text
                // GetPortgroupNameDict returns.
                string adapter = string.IsNullOrEmpty(entry.Value.ConnectedDevice) ? "Unknown Network" : entry.Value.ConnectedDevice;
                VMwareLogger.Trace1.Log(
                    string.Format(
                        "Network : Request[{0}] Index[{1}] ConnectedDevice[{2}] ActiveState[{3}]", 
                        entry.Value.Request,
                        entry.Value.IndexId, 
                        adapter, 
                        entry.Value.ActiveState
                    )
                );
                foreach(TrafficShapingPolicy policy in entry.Value.TrafficShapingPolicies)
                {
                    VMwareLogger.Trace1.Log(
                        string.Format(
                            "          Control[{0}] Type[{1}] Ave[{2}] Peak[{3}] Burst[{4}]",
                            policy.BandControl,
                            policy.Type,
                            policy.AverageBandwidth,
                            policy.PeakBandwidth,
                            policy.BurstSize
                            )
                        );
                }
            }
        }

        /// <summary>
        /// The checks run in order, and the first failure throws an OperationException.
        /// </summary>
        protected override void ValidateImpl()
        {
            if (networkProfiles == null)
            {
                throw new OperationException("Network profiles is not specified.");
            }

            if (VirtualNicCount == 0)
            {
                throw new OperationException(Resource.VNetDefNoSpecified);
            }

            // Index keys are unique, so the check passes only when the largest index equals the
            // entry count. For example, indexes 1, 2, 3 give count 3 and maximum 3 and pass, while
            // 1, 2, 4 give count 3 and maximum 4 and fail.
            if ((VirtualNicCount == -1) || (VirtualNetworkMaxNicIndex != VirtualNicCount))
            {
                throw new OperationException(Resource.VNetDefInvalidSettings);
            }
        }

        /// <summary>
        /// Returns null when the input array is empty, even if entries were added later through
        /// AddNetworkProfile, and also when the index is absent.
        /// </summary>
        internal NetworkProfile GetNetworkProfile(int index)
        {
            if ((networkProfilesDict == null) ||
                (networkProfiles.Length == 0))
            {
                return null;
            }

            if (networkProfilesDict.ContainsKey(index))
            {
                return networkProfilesDict[index];
            }
            return null;
        }

        /// <summary>
        /// The index is taken from the caller and is not checked against model.IndexId or the
        /// network type. Unlike PrepareObjectImpl, which overwrites, this method keeps the first
        /// profile stored for an index and returns false for any later one.
        /// </summary>
        internal bool AddNetworkProfile(int index, NetworkProfile model)
        {
            if (networkProfilesDict == null)
            {
                return false;
            }

            if (networkProfilesDict.ContainsKey(index))
            {
                //このindexを持つ、NetworkProfileはすでに登録済み
                return false;
            }
            //新たに、情報を登録する
            networkProfilesDict[index] = model;
            return true;
        }

        /// <summary>
        /// Builds a new dictionary from NIC index to connected device name, with "Unknown Network"
        /// where the name is null or empty.
        /// </summary>
        internal Dictionary<int, string> GetPortgroupNameDict()
        {
            Dictionary<int, string> result = new Dictionary<int, string>();
            if (networkProfilesDict == null)
            {
                return result;
            }
            foreach (KeyValuePair<int, NetworkProfile> entry in networkProfilesDict)
            {
                result[entry.Key] = entry.Value.ConnectedDevice;
                if(string.IsNullOrEmpty(entry.Value.ConnectedDevice))
                {
                    result[entry.Key] = "Unknown Network";
                }
            }
            return result;
        }

        /// <summary>
        /// Lists in ascending order every index from 1 to MaxVirtualNicNumber that has no profile.
        /// For example, with a maximum of 4 and profiles at 1 and 3, the result is {2, 4}. Keys
        /// below 1 or above the maximum are never reported.
        /// </summary>
        internal int[] GetInvalidNicIndexes()
        {
            List<int> result = new List<int>();
            if (networkProfilesDict == null)
            {
                return result.ToArray();
            }

            for (int i = 1; i <= VirtualMachineConfigSpecBuilder.MaxVirtualNicNumber; i++)
            {
                if (!networkProfilesDict.ContainsKey(i))
                {
                    result.Add(i);
                }
            }

            return result.ToArray();

        }


    }
}
