using System;
using System.Collections.Generic;
using Microsoft.Win32;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using CmdbDao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// transmit of value of servergroup for loop.
    /// </summary>
    public class GetDistributionSettingFromGroup : PartBase
    {
        /// <summary>
        /// Server group
        /// </summary>
        private const string SERVERGROUP = "ServerGroup";

        /// <summary>
        /// Sequential or Parallel. 
        /// If true, Sequential.
        /// </summary>
        private const string ISSEQUENTIAL = "isSequential";

        /// <summary>
        /// Normal status machines
        /// </summary>
        private const string NORMAL_MACHINES = "NormalMachines";

        /// <summary>
        /// Abnormal status machines
        /// </summary>
        private const string MACHINES = "Machines";

        /// <summary>
        /// Number of unit

        /// </summary>
        private const string THREADCOUNTLIMIT = "ThreadCountLimit";

        /// <summary>
        /// Abnormal condition to execute the quantity
        /// </summary>
        private const string THREADCOUNTLIMITABNORMAL = "ThreadCountLimitAbnormal";

        /// <summary>
        /// Deploy to normal status machines?
        /// </summary>
        private const string ISDEPLOYNORMAL = "IsDeployNormal";

        /// <summary>
        /// Deploy to abnormal status machines?
        /// </summary>
        private const string ISDEPLOYABNORMAL = "IsDeployAbnormal";

        /// <summary>
        /// Fallback cap on simultaneous distributions, used when the registry value cannot be read.
        /// </summary>
        private const int MAX_THREADCOUNTLIMIT = 100;
        /// <summary>
        /// Constructor
        /// </summary>
        public GetDistributionSettingFromGroup()
        {
            PartsDescription = ZenvoNor.ActionSequence.Resource.SysDeploymentServerGroupAll_PartsDescription;
            ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGROUP, typeof(ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ISSEQUENTIAL, typeof(Boolean)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(NORMAL_MACHINES, typeof(Machine[])));
            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINES, typeof(Machine[])));
            ParamKeyList.Add(new KeyValuePair<string, Type>(THREADCOUNTLIMIT, typeof(int)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(THREADCOUNTLIMITABNORMAL, typeof(int)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ISDEPLOYNORMAL, typeof(Boolean)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ISDEPLOYABNORMAL, typeof(Boolean)));
            // The group is locked for update so that no other sequence changes its membership
            // while the limits are computed.
            LockTarget.AddLockTargetKey(SERVERGROUP, LockAction.UPDATE, true);
        }

        /// <summary>
        /// Main logic
        /// </summary>
        public override void Invoke()
        {
            // Server group(required)
            ServerGroup group = PartsParams[SERVERGROUP] as ServerGroup;
            // ThrowArgumentNullException is expected to end the part here, so the null group is
            // never dereferenced below.
            if (group == null)
            {
                ThrowArgumentNullException(SERVERGROUP);
            }

            // Update groups are rejected outright; only general groups and their children can be
            // distributed to.
            if (group.Type == ServerGroupType.UpdateGroup)
            {
                string error_text = string.Format(ZenvoNor.ActionSequence.Resource.GroupNotSupported, ServerGroupType.UpdateGroup.ToString());
                ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_GroupName, error_text);
            }

            ServerGroup targetGeneralGroup = group;
            // The scale-out settings live on the general group, so a child group is resolved to
            // its parent before they are read.
            if (group.Type != ServerGroupType.GeneralGroup)
            {
                targetGeneralGroup = DataAccess.ServerGroup.GetParent(group);
            }

            // Reached only if a non-general group has no resolvable parent.
            if (targetGeneralGroup == null)
            {
                ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.FailedToGetGeneralGrioupFromModel, group.Name);
            }
            // Sequential or Parallel
            Boolean isSequential = (Boolean)PartsParams[ISSEQUENTIAL];

            List<Machine> normalMachines = new List<Machine>();
            List<Machine> abnormalMachines = new List<Machine>();
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                CmdbDao.Machine machineDao = transaction.GetDao<CmdbDao.Machine>();

                List<Machine> targetMachineList = new List<Machine>();

                // Get running machines in server group
                targetMachineList.AddRange(machineDao.EnumerateRunningAll(group));

                // An empty group is a failure rather than a no-op, so the caller never runs a
                // distribution loop over nothing.
                if (targetMachineList.Count <= 0)
                {
                    ThrowFailStatusException(
                        ZenvoNor.ActionSequence.Resource.SysDeploymentServerGroupAll_NotRunningMachine);
                }

                // Separate to normal/abnormal machines
                foreach (Machine machine in targetMachineList)
                {
                    // A machine counts as normal only if it is both Normal in summary and powered
                    // on; anything else, including Normal but off, goes to the abnormal list.
                    if (machine.SummaryStatus == SummaryStatus.Normal &&
                        machine.PowerStatus == PowerStatus.On)
                    {
                        normalMachines.Add(machine);
                    }
                    else
                    {
                        abnormalMachines.Add(machine);
                    }
                }
            }
            // Machine list for distribution scenario execution (normal machine status)
            SetReturnValue(NORMAL_MACHINES, normalMachines.ToArray());
            // Machine list for distribution scenario execution (abormal machine status)
            SetReturnValue(MACHINES, abnormalMachines.ToArray());

            // Execution permission(normal machine status)
            SetReturnValue(ISDEPLOYNORMAL, normalMachines.Count > 0);
            // Execution permission(abnormal machine status)
            SetReturnValue(ISDEPLOYABNORMAL, abnormalMachines.Count > 0);

            // Read once and used for both limits, so normal and abnormal runs share the same
            // registry cap.
            int intMaxThreadCountLimit = GetMaxThreadCountLimitFromRegistry();

            // Number of threads (normal machine status)
            SetReturnValue(THREADCOUNTLIMIT, (isSequential ? 1 : intMaxThreadCountLimit));
            // Number of threads (abnormal machine status)
            SetReturnValue(THREADCOUNTLIMITABNORMAL, intMaxThreadCountLimit);

            // Except scale out group
            if (!targetGeneralGroup.ScaleOutGroup)
            {
                // Outside a scale-out group the limits set above are final.
                return;
            }

            int runningMachineCount = normalMachines.Count;

            // With no normal machines there is nothing for the scale-out rule to restrict.
            if (runningMachineCount <= 0)
            {
                return;
            }

            // The count is taken again at the general-group level, so it can differ from the
            // per-group normal count above.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {

                // Get target machine count
                runningMachineCount = transaction.GetDao<CmdbDao.Machine>().GetRunningMachineCount(targetGeneralGroup);
            }

            // Exception.
            // 1. When ScaleOutGroupMinRunningMachineCount (Minimum number of running page)=0, 
            // no effect on the upper limit.
            // 2. If the lower limit >= current value, 
            // distribute a unit of only one, and issue the information.

            if (targetGeneralGroup.MinRunningCount != 0 &&
                runningMachineCount <= targetGeneralGroup.MinRunningCount)
            {
                // At or below the minimum running count, one machine at a time is still allowed,
                // with a warning instead of a stop. Only the normal limit drops to 1; the abnormal
                // limit keeps the registry value.
                StatusDescriptionWithLevel(this, new MessageEventArgs(
                    ZenvoNor.ActionSequence.Resource.GetDistributionSettingFromGroup_NotDistributeMinMachineCount,
                    EventHistoryLevel.WarningStatus, Progress));
                SetReturnValue(THREADCOUNTLIMIT, 1);
                return;
            }


            // Sequential runs already have a limit of 1, which the scale-out rule cannot lower.
            if (isSequential)
            {
                return;
            }

            // The parallel limit is the smaller of the cap and the machines above the minimum.
            // Example: cap 100, 10 running, minimum 4 gives 6.
            if (intMaxThreadCountLimit < runningMachineCount - targetGeneralGroup.MinRunningCount)
            {
                SetReturnValue(THREADCOUNTLIMIT, intMaxThreadCountLimit);
            }
            else
            {
                SetReturnValue(THREADCOUNTLIMIT, runningMachineCount - targetGeneralGroup.MinRunningCount);
            }
        }

        /// <summary>
        /// Any failure here (missing key, missing value, value that is not a DWORD) falls back to
        /// MAX_THREADCOUNTLIMIT.
        /// </summary>
        private int GetMaxThreadCountLimitFromRegistry()
        {
            try
            {
                using (RegistryKey regVolume = Registry.LocalMachine.OpenSubKey("SOFTWARE\\CALTETIX\\PVM\\ActionSequence"))
                {
                    // The cast is to int, so a value stored as a string throws and takes the
                    // fallback.
                    return (int)regVolume.GetValue("MaxNumberSimultaneousDistribution");
                }
            }
            catch
            {
                // not initialized
                return MAX_THREADCOUNTLIMIT;
            }

        }
    }
}
