/*
 * Resolves a running machine to its model group, that group's parent general group and its server
 * definition. Each one is locked through GetTargetGroupAndServerUtl, and the locked copies are
 * published as return values under the same keys as the parameters. Invoke must run the steps in
 * this order, because each lookup starts from the object found in the step before. A missing or
 * unlockable object ends the part with a failure status. When the check_rpc flag is set, the
 * locked server definition is then passed to ConfirmReconstruct inside a CMDB transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// GetSettingFromMachine implements class
    /// </summary>
    public class GetSettingFromMachine : PartBase
    {
        #region Const

        /// <summary>
        /// const name of ParamKeyList
        /// </summary>
        private const string MACHINE = "machine";
        /// <summary>
        /// const name of ParamKeyList
        /// </summary>
        private const string GENERALGROUP = "GeneralGroup";
        /// <summary>
        /// const name of ParamKeyList
        /// </summary>
        private const string MODELGROUP = "ModelGroup";
        /// <summary>
        /// const name of ParamKeyList
        /// </summary>
        private const string HOST = "host";

        /// <summary>
        /// const name of ParamKeyList（New）
        /// </summary>
        private const string IS_CHECK_RESOURCEPOOL = "check_rpc";

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary> 
        public GetSettingFromMachine()
        {
            PartsDescription = ZenvoNor.ActionSequence.Resource.GetSettingFromMachine_PartsDescription;

            // Invoke reads MACHINE and check_rpc as inputs; GENERALGROUP, MODELGROUP and HOST are
            // only written by it, through SetReturnValue.
            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(ZenvoNor.Model.Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(IS_CHECK_RESOURCEPOOL, typeof(Boolean)));

            ParamKeyList.Add(new KeyValuePair<string, Type>(GENERALGROUP, typeof(ZenvoNor.Model.ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(MODELGROUP, typeof(ZenvoNor.Model.ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(HOST, typeof(ZenvoNor.Model.ServerDefinition)));
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Method to execute the Part
        /// </summary>
        /// <exception cref="FailedException">Failed in execution of Parts.</exception>
        public override void Invoke()
        {
            Machine specifiedMachine = PartsParams[MACHINE] as Machine;
            if (specifiedMachine == null)
            {
                ThrowArgumentNullException(MACHINE);
            }

            // The using block disposes the utility only after all four locks have been requested.
            // For each TryLock, the out value, not the argument, is what gets published, and the
            // locked machine is the one used for the later lookups.
            using (GetTargetGroupAndServerUtl target = new GetTargetGroupAndServerUtl(this))
            {
                Machine serverTaget;

                // Every target in this method is locked with the same action, ReadWriteTogether.
                if (!target.TryLock(specifiedMachine, ASLockManager.LockAction.ReadWriteTogether, out serverTaget))
                {
                    ThrowFailStatusException(string.Format(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, specifiedMachine.Name));
                }

                // The locked machine replaces the caller's machine under the same key, so later
                // parts see the instance obtained under the lock.
                SetReturnValue(MACHINE, serverTaget);

                // Only a machine whose RunningStatus is Running goes on to the group lookups.
                if (serverTaget.RunningStatus != RunningStatus.Running)
                {
                    ThrowFailStatusException(string.Format(ZenvoNor.ActionSequence.Resource.Search_FailedToGetModelGroup, serverTaget.Name));
                }

                // The flag is read here but only used at the end; a null or non-bool value under
                // this key makes the unboxing cast throw.
                bool IsCheckResoursePool = (bool)PartsParams[IS_CHECK_RESOURCEPOOL];

                // The model group is found from the locked machine and is then locked in turn.
                ServerGroup modelGroup = ZenvoNor.DataAccess.ServerGroup.GetRunning(serverTaget);
                if (modelGroup == null)
                {
                    ThrowFailStatusException(string.Format(ZenvoNor.ActionSequence.Resource.Search_FailedToGetModelGroup, serverTaget.Name));
                }

                ServerGroup md_svrgrp;

                if (!target.TryLock(modelGroup, ASLockManager.LockAction.ReadWriteTogether, out md_svrgrp))
                {
                    ThrowFailStatusException(string.Format(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, modelGroup.Name));
                }

                SetReturnValue(MODELGROUP, md_svrgrp);


                // The general group is looked up from the model group as GetRunning returned it,
                // not from the locked copy md_svrgrp.
                ServerGroup svrgrp = ZenvoNor.DataAccess.ServerGroup.GetParent(modelGroup);
                if (svrgrp == null)
                {
                    ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.FailedToGetGeneralGrioupFromModel, modelGroup.Name);
                }

                ServerGroup svrgrp_gn;

                if (!target.TryLock(svrgrp, ASLockManager.LockAction.ReadWriteTogether, out svrgrp_gn))
                {
                    ThrowFailStatusException(string.Format(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, svrgrp.Name));
                }

                SetReturnValue(GENERALGROUP, svrgrp_gn);

                // Get server definition information
                ServerDefinition svrdef = ZenvoNor.DataAccess.ServerDefinition.Read(serverTaget);
                if (svrdef == null)
                {
                    ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.UnregisterServerFromLB_NotServerDefinition);
                }

                ServerDefinition svrdef_srv;

                if (!target.TryLock(svrdef, ASLockManager.LockAction.ReadWriteTogether, out svrdef_srv))
                {
                    ThrowFailStatusException(string.Format(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, svrdef.HostName));
                }

                SetReturnValue(HOST, svrdef_srv);

                //Reset check flag of reconstruct of ServerDefinition

                if (IsCheckResoursePool)
                {
                    // The reconstruct confirmation works on the locked definition svrdef_srv, in a
                    // transaction that is opened only when the flag is true.
                    using (Transaction t = Cmdb.Default.GetTransaction())
                    {
                        ZenvoNor.ConfigurationManagement.Dao.ServerDefinition dao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();
                        dao.ConfirmReconstruct(svrdef_srv);
                    }
                }
            }
        }
        #endregion
    }
}
