using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{   
    /// <summary> 
    /// Implementation class of acquisition of GroupSetting(GetParameterFromGroup.cxx) . 
    /// </summary> 
    public class GetSettingFromGroup : PartBase
    {
        #region Const

        /// <summary>
        /// Const name of ParamKeyList
        /// </summary>
        private const string SERVERGROUP  = "ServerGroup";

        /// <summary>
        /// Const name of ParamKeyList
        /// </summary>
        private const string ISSCALEOUT = "IsScaleOut";

        /// <summary>
        /// Const name of ParamKeyList
        /// </summary>
        private const string ISCHKMAXMIN = "IsChkMaxMin";

        /// <summary>
        /// Const name of ParamKeyList
        /// </summary>
        private const string ISVMGROUP = "IsVMGroup";

        /// <summary>
        /// Const name of ParamKeyList
        /// </summary>
        private const string LOOPCONDITION = "LoopCondition";

        /// <summary>
        /// Const name of ParamKeyList
        /// </summary>
        private const string POWERFLAG = "PowerFlag";

        /// <summary>
        /// Const name of ParamKeyList
        /// </summary>
        private const string ISFORCERELEASE = "isForceRelease";

        #endregion

        #region Constructor

        /// <summary> 
        /// Constructor
        /// </summary> 
        public GetSettingFromGroup()
        {
            // Parameter order here is the order the keys are registered. ServerGroup, IsScaleOut
            // and IsChkMaxMin are read by Invoke. LoopCondition, IsVMGroup, PowerFlag and
            // isForceRelease are written by it.
            PartsDescription = ZenvoNor.ActionSequence.Resource.GetSettingFromGroup_PartsDescription;
            ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGROUP, typeof(ZenvoNor.Model.ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ISSCALEOUT, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ISCHKMAXMIN, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(LOOPCONDITION, typeof(Int32)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ISVMGROUP, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(POWERFLAG, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ISFORCERELEASE, typeof(bool)));
        }

        #endregion

        /// <summary> 
        /// Method for lock resource(server group, machine). 
        /// </summary>
        /// <exception cref="AcquireLockFailedException"></exception> 
        public override void Lock()
        {
            ServerGroup serverGroup = PartsParams[SERVERGROUP] as ServerGroup;
            if (serverGroup == null)
            {
                ThrowArgumentNullException(SERVERGROUP);
            }

            // Category and model-group (general) selections are read-locked as given. Any other
            // type is treated as a member group, and its parent is locked instead, because Invoke
            // reads the scaling settings from that parent.
            if (serverGroup.Type == ServerGroupType.Category || serverGroup.Type == ServerGroupType.ModelGroup)
            {
                // The server group which specified by declination is locked.
                LockTarget.AddLockTargetId(serverGroup.Identifier, ASLockManager.LockAction.Read, true);
            }
            else
            {
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    // If no parent is found, ThrowFailStatusException is expected to end the
                    // method. Otherwise parentSG.Identifier below would dereference null.
                    ServerGroup parentSG = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>().GetParent(serverGroup);
                    if (parentSG == null)
                    {
                        ThrowFailStatusException(string.Format(ZenvoNor.ActionSequence.Resource.FailedToGetGeneralGrioupFromModel, serverGroup.Name));
                    }

                    // The parent server group of the specified server group is locked.
                    LockTarget.AddLockTargetId(parentSG.Identifier, ASLockManager.LockAction.Read, true);
                }
            }

            // The base lock runs only after the group identifier has been queued in LockTarget.
            base.Lock();
        }

        /// <summary> 
        /// Method to execute the Part. 
        /// </summary> 
        /// <exception cref="FailedException">Failed in execution of Parts.</exception>
        /// <exception cref="NotSupportedException">Restricted function has been executed.</exception>
        public override void Invoke()
        {
            ServerGroup specifiedServerGroup = PartsParams[SERVERGROUP] as ServerGroup;
            if (specifiedServerGroup == null)
            {
                ThrowArgumentNullException(SERVERGROUP);
            }

            // These casts throw if either flag is missing or null. Both must be supplied as real
            // bools.
            bool isScaleOut = (bool)PartsParams[ISSCALEOUT];
            bool isChkMaxMin = (bool)PartsParams[ISCHKMAXMIN];

            //Update ServerGroup by locked one.
            Reload(ref specifiedServerGroup);

            //Determine server group type of selected item
            if (specifiedServerGroup.Type == ServerGroupType.Category)
            {
                //Trace.
                Logger(DLevel.TRACE, "Category[{0}] was specified. Loop condition is 1.", specifiedServerGroup.Name);

                //Preserve loop condition in Param.
                PartsParams[LOOPCONDITION] = 1;

                //Preserve virtual machine flag in Param (true: virtual machine, false: physical server).
                PartsParams[ISVMGROUP] = false;

                //Return normally.
                return;
            }

            // After the branches below, parentSG is the group whose ScaleOutGroup, ScaleInMode and
            // count limits drive the whole calculation.
            ServerGroup parentSG = null;

            if (specifiedServerGroup.Type == ServerGroupType.ModelGroup)
            {
                //Trace.
                Logger(DLevel.TRACE, "General group[{0}] was specified.", specifiedServerGroup.Name);

                //Preserve specified server group in variable.
                parentSG = specifiedServerGroup;

                //Get first model group in variable.
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    // Only the first child group decides IsVMGroup. If the model group has no
                    // children, IsVMGroup is not written here and keeps whatever value it already
                    // had.
                    foreach (ServerGroup serverGroup in t.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>().Enumerate(specifiedServerGroup))
                    {
                        //Preserve virtual server type flag in Param.
                        PartsParams[ISVMGROUP] = (serverGroup.Type == ServerGroupType.VirtualServerGroup);
                        // Stopping after the first child assumes all children of one model group
                        // share the same server type.
                        break;
                    }
                }
            }
            else
            {
                //Trace.
                Logger(DLevel.TRACE, "Model group[{0}] was specified.", specifiedServerGroup.Name);

                //Preserve virtual server type flag in Param.
                PartsParams[ISVMGROUP] = specifiedServerGroup.Type == ServerGroupType.VirtualServerGroup;

                //Get General group in variable.
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    // The parent is read in its own short transaction. The locked reload applies
                    // only to the specified group.
                    parentSG = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>().GetParent(specifiedServerGroup);
                    if (parentSG == null)
                    {
                        ThrowFailStatusException(string.Format(ZenvoNor.ActionSequence.Resource.FailedToGetGeneralGrioupFromModel, specifiedServerGroup.Name));
                    }
                }
            }

            //Check scaling out mode.
            if (!parentSG.ScaleOutGroup)
            {
                // Groups not set up for scaling are rejected before any count or loop condition is
                // written.
                ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.GetSettingFromGroup_NotSupport);
            }

            //Determine stopped machine of power flag setting (activation) of scaling out mode.
            if (isScaleOut)
            {
                // PowerFlag is true when scaling out or when scale-in shuts machines down. It is
                // false only for the other scale-in modes.
                PartsParams[POWERFLAG] = true;
            }
            else if(parentSG.ScaleInMode == ScaleInMode.Shutdown)
            {
                //Determine stopped machine when setting (activation) of scaling out mode.
                PartsParams[POWERFLAG] = true;
            }
            else
            {
                PartsParams[POWERFLAG] = false;
            }

            //Check scaling in mode.
            if (parentSG.ScaleInMode == ScaleInMode.NoShutdown)
            {
                // isForceRelease is true only for the NoShutdown scale-in mode, whatever the
                // direction.
                PartsParams[ISFORCERELEASE] = true;
            }
            else
            {
                PartsParams[ISFORCERELEASE] = false;
            }

            //Obtain machine number of operation.
            int machinecont = 0;

            //Trace.
            if (isScaleOut || parentSG.ScaleInMode == ScaleInMode.Shutdown)
            {
                // Scale-out and shutdown scale-in use the DAO's running count. The other scale-in
                // modes count the list from EnumerateRunningAll instead, so the two numbers may
                // come from different queries.
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    machinecont = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>().GetRunningMachineCount(parentSG);
                    Logger(DLevel.TRACE, "Running machine number is {0}.", machinecont.ToString());
                }
            }
            else
            {
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    List<Machine> MachineGroupList = new List<Machine>();
                    MachineGroupList.AddRange(t.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>().EnumerateRunningAll(parentSG));
                    
                    machinecont = MachineGroupList.Count;
                    Logger(DLevel.TRACE, "Running machine number is {0}.", machinecont.ToString());
                }

            }

            // LoopCondition ends up as the number of machines to add or remove, clamped to the
            // group's limits. A configured count of zero or less is treated as 1.
            if (isScaleOut)
            {
                //Obtain scale-in-number or scale-out-number from general group.
                int scaleOutCount = parentSG.ScaleOutCount <= 0 ? 1 : parentSG.ScaleOutCount;
                //Trace.
                Logger(DLevel.TRACE, "scaleOutCount is {0}. MaxRunningCount is {1}", scaleOutCount.ToString(), parentSG.MaxRunningCount.ToString());

                //Check Scaling out mode.
                if (parentSG.MaxRunningCount <= 0 || !isChkMaxMin)
                {
                    //Set scaling-out number to Loop Condition.
                    PartsParams[LOOPCONDITION] = scaleOutCount;
                    //Trace.
                    Logger(DLevel.TRACE, "Loop condition is {0}.", PartsParams[LOOPCONDITION].ToString());
                    //Return normally.
                    return;
                }
                else
                {
                    // With Max=5 and 5 or more already running, nothing is added (LoopCondition
                    // 0).
                    if (parentSG.MaxRunningCount > 0 && machinecont >= parentSG.MaxRunningCount)
                    {
                        //When upper limit number of unit of operation is less than total number of units of operation, set 0(20) to the Loop condition.
                        PartsParams[LOOPCONDITION] = 0;
                        //Trace.
                        Logger(DLevel.TRACE, "Loop condition is {0}.", PartsParams[LOOPCONDITION].ToString());
                        //Return normally.
                        return;
                    }
                    else if (parentSG.MaxRunningCount > 0 && machinecont < parentSG.MaxRunningCount)
                    {
                        // The addition is capped at the headroom. With Max=5, running=3 and
                        // ScaleOutCount=4, LoopCondition becomes 2. With ScaleOutCount=1, it
                        // becomes 1.
                        if (parentSG.MaxRunningCount - machinecont >= scaleOutCount)
                        { 
                            //When subtraction value of Maximum operation number and total number of units of operation is more than scaling-out number, scaling-out number is set to the Loop condition.
                            PartsParams[LOOPCONDITION] = scaleOutCount;
                        }
                        else
                        {
                            //When subtraction value of Maximum operation number and total number of units of operation is less than scaling-out number, subtraction value is set to the Loop condition.
                            PartsParams[LOOPCONDITION] = parentSG.MaxRunningCount - machinecont;
                        }
                        //Trace.
                        Logger(DLevel.TRACE, "Loop condition is {0}.", PartsParams[LOOPCONDITION].ToString());
                        //Return normally.
                        return;
                    }
                }
            }
            else
            {
                //Obtain scale-in-number or scale-out-number from general group.
                int scaleInCount = parentSG.ScaleInCount <= 0 ? 1 : parentSG.ScaleInCount;

                //Trace.
                Logger(DLevel.TRACE, "scaleInCount is {0}. MinRunningCount is {1}", scaleInCount.ToString(), parentSG.MinRunningCount.ToString());

                //Check scaling in mode.
                if (machinecont <= 0)
                {
                    //When total number of units of operation is 0, set 0(20) to the Loop condition.
                    PartsParams[LOOPCONDITION] = 0;
                    //Trace.
                    Logger(DLevel.TRACE, "Loop condition is {0}.", PartsParams[LOOPCONDITION].ToString());
                    //Return normally.
                    return;
                }
                else if (parentSG.MinRunningCount <= 0 || !isChkMaxMin)
                {
                    //When Scalein-number is equal to or lass than total number of units of operation, scaling-in number is set to Loop condition
                    if (scaleInCount <= machinecont)
                    {
                        // Without a minimum check, the removal is still capped at the running
                        // count. With 3 running and ScaleInCount=5, LoopCondition becomes 3.
                        PartsParams[LOOPCONDITION] = scaleInCount;
                    }
                    else
                    {
                        PartsParams[LOOPCONDITION] = machinecont;
                    }

                    //Trace.
                    Logger(DLevel.TRACE, "Loop condition is {0}.", PartsParams[LOOPCONDITION].ToString());
                    //Return normally.
                    return;
                }
                else if (parentSG.MinRunningCount > 0 && machinecont <= parentSG.MinRunningCount)
                {
                    //When Lower limit number of unit of operation is equal to or more than total number of units of operation, set 0(20) to the Loop condition.
                    PartsParams[LOOPCONDITION] = 0;
                    //Trace.
                    Logger(DLevel.TRACE, "Loop condition is {0}.", PartsParams[LOOPCONDITION].ToString());
                    //Return normally.
                    return;
                }
                else if (parentSG.MinRunningCount > 0 && machinecont > parentSG.MinRunningCount)
                {
                    // The machines left may not go below the minimum. With Min=2, running=5 and
                    // ScaleInCount=4, LoopCondition becomes 3. With ScaleInCount=2, it becomes 2.
                    if (machinecont - parentSG.MinRunningCount >= scaleInCount)
                    {
                        //When subtraction value of total number of units of operation and Lower limit number of unit of operation is equal to or greater than scaling-in number, scaling-in number is set to the Loop condition.
                        PartsParams[LOOPCONDITION] = scaleInCount;
                    }
                    else
                    {
                        //When subtraction value of total number of units of operation and Lower limit number of unit of operation is less than scaling-in number, set subtraction value to the loop condition.
                        PartsParams[LOOPCONDITION] = machinecont - parentSG.MinRunningCount;
                    }

                    //Trace.
                    Logger(DLevel.TRACE, "Loop condition is {0}.", PartsParams[LOOPCONDITION].ToString());
                }
            }
        }
    }
}
