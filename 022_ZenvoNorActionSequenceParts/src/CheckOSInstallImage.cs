/*
 * Decides whether a machine's deployment includes an OS install scenario, and returns the answer
 * as the IsOSInstall boolean. Invoke gathers the machine, its server definition and its server
 * group. When the definition or the group is not passed in, it reads the definition from the
 * machine and uses the group running on the machine. It then calls the static IsInstallScenario.
 * That method collects the compulsory scenarios for the group, its parent group if there is one,
 * and the definition. It answers true as soon as one scenario carries both the BootRecordTL and
 * ServerHardwareParameterSetting type flags.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.Model;

    /// <summary>
    /// OSインストールイメージチェック
    /// </summary>
    public class CheckOSInstallImage : PartBase
    {
        private const string MACHINE = "Machine";
        private const string ISOSINSTALL = "IsOSInstall";
        private const string MODELGROUP = "ModelGroup";
        private const string SERVERDEFINITION = "ServerDefinition";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CheckOSInstallImage()
        {
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.CheckOSInstallImage_PartsDescription;
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MODELGROUP, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERDEFINITION, typeof(ServerDefinition)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(ISOSINSTALL, typeof(bool)));

            this.LockTarget.AddLockTargetKey(MACHINE, ASLockManager.LockAction.Write, true);
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override void Invoke()
        {
            Machine machine = this.PartsParams[MACHINE] as Machine;
            if (machine == null)
            {
                this.ThrowArgumentNullException(MACHINE);
            }

            ServerDefinition serverDefinition = this.PartsParams[SERVERDEFINITION] as ServerDefinition;
            if (serverDefinition == null)
            {
                // A server definition passed as a parameter takes precedence; it is read from the
                // machine only when the parameter is absent.
                serverDefinition = DataAccess.ServerDefinition.Read(machine);
                if (serverDefinition == null)
                {
                    this.ThrowArgumentNullException(MACHINE);
                }
            }

            // マシンからServerDefinitionを呼ぶとき、デッドロックエラー（サブトラクション復元処理で発生）を起こすことがある為、
            // ログに出力させる。
            this.Logger(DLevel.TRACE, "ServerDefinition(HostName:{0}/Guid:{1})", serverDefinition.HostName, serverDefinition.Identifier.ToString());

            ServerGroup serverGroup = this.PartsParams[MODELGROUP] as ServerGroup;
            if (serverGroup == null)
            {
                // With no ModelGroup parameter, the group currently running on the machine is
                // used; if that read also returns null, IsInstallScenario throws
                // ArgumentNullException.
                serverGroup = DataAccess.ServerGroup.GetRunning(machine);
            }

            if (IsInstallScenario(serverGroup, serverDefinition, machine))
            {
                this.SetReturnValue(ISOSINSTALL, true);
            }
            else
            {
                this.SetReturnValue(ISOSINSTALL, false);
            }
        }

        /// <summary>
        /// OSインストールイメージチェック
        /// </summary>
        public static bool IsInstallScenario(
                ServerGroup serverGroup, ServerDefinition serverDefinition, Machine machine)
        {
            // モデルグループに紐づくシナリオにOSのインストールシナリオがあれば、True
            if (serverGroup == null)
            {
                // Arguments are checked in the order group, definition, machine, so the first
                // missing one decides which error is logged and thrown.
                PartsLog.Logger(DLevel.ERROR, "IsScenarioRelationOnServerGroup Error");
                string message = String.Format(ZenvoNor.ActionSequence.Resource.Part_ArgumentException, ZenvoNor.ActionSequence.Resource.Part_ServerGroupInfo);
                throw new ArgumentNullException(message);
            }

            if (serverDefinition == null)
            {
                PartsLog.Logger(DLevel.ERROR, "IsScenarioRelationOnServerDefinition Error");
                string message = String.Format(ZenvoNor.ActionSequence.Resource.Part_ArgumentException, ZenvoNor.ActionSequence.Resource.Part_ServerDefinitionInfo);
                throw new ArgumentNullException(message);
            }

            if (machine == null)
            {
                PartsLog.Logger(DLevel.ERROR, "IsScenarioRelationOnMachine Error");
                string message = String.Format(ZenvoNor.ActionSequence.Resource.Part_ArgumentException, ZenvoNor.ActionSequence.Resource.Part_MachineInfo);
                throw new ArgumentNullException(message);
            }

            // サーバ定義の親を取得
            ServerGroup parentGroup = null;
            bool IsServerDefinitionDetachSamePackage = false;
            // The parent is looked up only when ParentGroupId is non-empty. The detach flag passed
            // to the scenario query is true exactly when a parent was found.
            if( serverGroup.ParentGroupId != Guid.Empty )
            {
                parentGroup = DataAccess.ServerGroup.GetParent( serverGroup );
            }
            if( parentGroup != null )
            {
                IsServerDefinitionDetachSamePackage = true;
            }

            List<DataAccess.SoftwareDetail> scenarioList = DataAccess.DeploymentUtl.GetScenarioListFromServerGroup(machine, serverGroup, parentGroup,
                serverDefinition, DataAccess.AS_DEPLOY_LINE.COMPULSION, IsServerDefinitionDetachSamePackage, false, true );

            // A null list and a list with no matching entry both give false, and each case is
            // logged at INFO.
            if (scenarioList == null)
            {
                PartsLog.Logger(DLevel.INFO, "IsInstallScenario : false");
                return false;
            }

            // The test needs both flags set. A Type of BootRecordTL alone masks to BootRecordTL,
            // which differs from the combined mask, so that scenario is skipped. BootRecordTL |
            // ServerHardwareParameterSetting, with or without other bits, matches and returns true
            // at once.
            foreach (DataAccess.SoftwareDetail search in scenarioList)
            {
                // シナリオ種別がパーティション・ブートレコードイメージ[TL]ならば
                if ((search.Type &
                    (ScenarioType.BootRecordTL | ScenarioType.ServerHardwareParameterSetting))
                    == (ScenarioType.BootRecordTL | ScenarioType.ServerHardwareParameterSetting))
                {
                    PartsLog.Logger(DLevel.INFO, "IsInstallScenario : true");
                    return true;
                }
            }

            PartsLog.Logger(DLevel.INFO, "IsInstallScenario : false");
            return false;
        }

    }
}
