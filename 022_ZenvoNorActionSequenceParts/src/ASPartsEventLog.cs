/*
 * Checks whether a machine's server definition lists more distinct NIC numbers than the machine
 * has registered NIC parts, and writes a warning event when it does. Invoke requires the Machine
 * parameter and accepts an optional ServerDefinition. Without one, it reads the definition stored
 * for the machine. It then gathers the unique NicNumber values from that definition's IP address
 * definitions and compares their count with the machine's NIC part count. The constructor
 * registers both parameter keys and a write lock target on the machine key.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using Dao = ZenvoNor.DataAccess;

namespace ZenvoNor.ActionSequence.Parts
{
    public class ASPartsEventLog : PartBase
    {
        #region #define
        private const string MACHINE = "Machine";
        private const string SERVERDEFINITION = "ServerDefinition";
        #endregion #define

        #region constructor
        public ASPartsEventLog()
        {
            PartsDescription = Resource.ASPartsEventLog_PartsDescription;
            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERDEFINITION, typeof(ServerDefinition)));
            LockTarget.AddLockTargetKey(MACHINE, ZenvoNor.ActionSequence.ASLockManager.LockAction.Write, true);
        }
        #endregion

        // Invoke method.
        public override void Invoke()
        {
            Machine machine = (PartsParams[MACHINE] as Machine);
            if (machine == null)
            {
                ThrowArgumentNullException(MACHINE);
            }

            ServerDefinition serverDefinition = PartsParams[SERVERDEFINITION] as ServerDefinition;
            // A missing ServerDefinition parameter is not an error: the stored definition for the
            // machine is used instead, and the part fails only when that read also yields null.
            if (serverDefinition == null)
            {
                serverDefinition = Dao.ServerDefinition.Read(machine);
                if (serverDefinition == null)
                {
                    ThrowFailStatusException(Resource.ASPartsEventLog_FailedToGetServerDefinition);
                }
            }

            // Distinct NIC numbers: IP address definitions with NicNumbers 1, 1, 2 give [1, 2], so
            // two NICs are expected even though three addresses are defined.
            List<int> ipAddressDefinitionList = new List<int>();
            foreach (IpAddressDefinition ipAddressDefinition in Dao.IPAddressDefinition.Enumerate(serverDefinition))
            {
                if (!ipAddressDefinitionList.Contains(ipAddressDefinition.NicNumber))
                {
                    ipAddressDefinitionList.Add(ipAddressDefinition.NicNumber);
                }
            }

            // Search Machine Definition
            // Get the number of registered NIC.
            {
                PartsCollection partsCollection = Dao.Parts.Enumerate(machine, PartsType.NIC);
                // Only a shortage raises the warning; for example, 1 NIC part against 2 distinct
                // definition NICs writes event 2079 with both counts, while equal or surplus NIC
                // parts produce no output and Invoke ends normally.
                int partsCount = partsCollection.Count;

                // The number of ServerDefinition is more than the number of Machine.
                if (partsCount < ipAddressDefinitionList.Count)
                {
                    // For debugging LOG
                    PartsLog.Logger(DLevel.Action, "There is more NIC of the ServerDefinition than the number of the NIC of the Machine.");

                    // Log output.
                    PartsLog.PutEventLog(String.Format(Resource.EventLog_2079_Warning_ASPartsEventLog, partsCount, machine.Name, serverDefinition.HostName, ipAddressDefinitionList.Count),
                        System.Diagnostics.EventLogEntryType.Warning, 2079);
                }
            }
        }
    }
}
