/*
 * Reads and updates software records, each stored as a scenario, for the connector service.
 * UpdateSoftwareDetail and SetSoftwareAll each run as a delegate under an access wrapper
 * (administrators or operators). Each opens a Cmdb transaction, gets its DAOs from it, commits
 * only after every check and write has passed, and then writes an action log entry through the
 * event found under the current managed thread id. UpdateSoftwareDetail also locks on the class
 * type and reserves the scenario and any master machines before changing them. GetSoftwareDetail
 * reads a scenario together with its profile, manager, image, master machine and deploy-file
 * permission, without committing. GetSoftwareSummary counts scenarios by type into string values.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.IO;
using System.Xml.Serialization;

using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;

using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using ScenarioDao = ZenvoNor.ConfigurationManagement.Dao.Scenario;
using CustomProfileDao = ZenvoNor.ConfigurationManagement.Dao.CustomProfile;
using OsCustomSettingDao = ZenvoNor.ConfigurationManagement.Dao.OsCustomSetting;
using ScenarioImageDao = ZenvoNor.ConfigurationManagement.Dao.ScenarioImage;
using DeployFilePermissionDao = ZenvoNor.ConfigurationManagement.Dao.DeployFilePermission;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
using MachineProfileDao = ZenvoNor.ConfigurationManagement.Dao.MachineProfile;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using Owner = ZenvoNor.MaintenanceOwner;
using PvmLog = ZenvoNor.UniversalConnector;

namespace ZenvoNor.UniversalConnector
{
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        #region SetSoftware Method

        /// <summary>
        /// software(Master)情報を更新します。
        /// </summary>
        /// <param name="softwareDetail">
        /// software(Master)情報が設定されたインスタンスを指定します。<br/>
        /// nullを指定した場合、ArgumentExceptionの例外がスローされます。</param>
        /// <param name="isUpdateRootPassword">root/Administratorパスワードの更新を行うかどうか（更新時）</param>
        public void UpdateSoftwareDetail(SoftwareDetail softwareDetail, bool isUpdateRootPassword)
        {
            // メソッドパラメータの整合性をチェック
            TryInvokeAdministrators(delegate()
            {
                // 引数の確認
                if (softwareDetail == null ||
                    String.IsNullOrEmpty(softwareDetail.Name))
                {
                    // [{0}]に、null が指定されました。
                    throw new ArgumentNullException(
                        String.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessage,
                            "softwareDetail"));
                }

                // The custom property names are checked and tagged as Software before the lock and
                // the transaction are taken, so this step does no database work.
                if (softwareDetail.MachineProfile != null && softwareDetail.MachineProfile.CustomSettingProfile != null)
                {
                    CustomPropertyUtility.CheckNameRegulation(softwareDetail.MachineProfile.CustomSettingProfile.Properties);
                    CustomPropertyUtility.SetCustomPropertyType(softwareDetail.MachineProfile.CustomSettingProfile.Properties, CustomPropertyType.Software);
                }

                // Both values are set only just before the scenario update; if targetType is still
                // empty after the lock block, no action log entry is written.
                String targetType = String.Empty;
                String target = String.Empty;

                // Locking on the Type object makes every update through this method in the process
                // run one at a time, across all server instances, while the scenario is read,
                // checked and rewritten.
                lock (typeof(UniversalConnectorServer))
                {
                    // データベース接続を確立する
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        // トランザクションオブジェクトの取得
                        MachineDao machineDao = transaction.GetDao<MachineDao>();
                        // Every DAO comes from the same transaction, so all their writes commit
                        // together at the end or are discarded when the using block disposes the
                        // transaction.
                        ScenarioDao scenarioDao = transaction.GetDao<ScenarioDao>();
                        CustomProfileDao customProfileDao = transaction.GetDao<CustomProfileDao>();
                        OsCustomSettingDao osCustomSettingDao = transaction.GetDao<OsCustomSettingDao>();
                        ScenarioImageDao scenarioImageDao = transaction.GetDao<ScenarioImageDao>();

                        // 更新対象のsoftwareを取得する
                        Model.Scenario readscenario = scenarioDao.Read(softwareDetail.Identifier);

                        // リソースのロックを取得
                        using (ReserveResource reserveResource = new ReserveResource(readscenario))
                        {
                            // The scenario is read again after the reservation is in place, and
                            // this second copy is the one that is checked and updated.
                            Model.Scenario scenario = scenarioDao.Read(softwareDetail.Identifier);
                            // A missing scenario is reported with the same null-argument message
                            // as a missing softwareDetail.
                            if (scenario == null)
                            {
                                // [{0}]に、null が指定されました。
                                throw new ArgumentNullException(
                                    String.Format(
                                        System.Globalization.CultureInfo.CurrentCulture,
                                        Resource.ArgumentExceptionMessage,
                                        "softwareDetail"));
                            }

                            // software名変更可否チェック
                            // Sofwareレコードで更新時
                            if (softwareDetail.Name.ToUpper() != scenario.Name.ToUpper())
                            {
                                // OSイメージの場合は更新不可
                                if (((softwareDetail.Type & ScenarioType.DeployOsCollection) == ScenarioType.DeployOsCollection)
                                  && ((softwareDetail.Type & ScenarioType.SystemBackup) != ScenarioType.SystemBackup))
                                {
                                    // {0}は削除できません。
                                    throw new ArgumentException(
                                        String.Format(
                                            System.Globalization.CultureInfo.CurrentCulture,
                                            Resource.ExecuteExceptionCannotDelete,
                                            softwareDetail.Name));
                                }

                                // The duplicate check runs only when the name changes other than
                                // by case and isSoftwareNameCheck is set. Because the stored name
                                // differs from the new one in upper case, the scenario cannot
                                // match itself here.
                                if (this.isSoftwareNameCheck)
                                {
                                    // Software重複チェック
                                    foreach (Model.Scenario item in scenarioDao.Enumerate())
                                    {
                                        // Names are compared after ToUpper in the current culture,
                                        // so "Base" and "BASE" count as the same name.
                                        if (item.Name.ToUpper() == softwareDetail.Name.ToUpper())
                                        {
                                            // {0}という名前は、すでに登録されています。
                                            throw new ArgumentException(
                                                String.Format(
                                                    System.Globalization.CultureInfo.CurrentCulture,
                                                    Resource.ArgumentExceptionMessageAlreadyRegistered,
                                                    softwareDetail.Name));
                                        }
                                    }
                                }

                                // 管理対象外software名称チェック
                                if ((softwareDetail.Type & ScenarioType.DeployOsCollection) == ScenarioType.DeployOsCollection)
                                {
                                    // For OS-collection software the new name must be 1 to 80
                                    // characters long. This character class matches any character
                                    // other than a space, ASCII digits and letters, hyphen,
                                    // underscore and parentheses, and Utility.IsFreeString applies
                                    // it to the name.
                                    String checkString = "[^ 0-9a-zA-Z\\-_()]";
                                    if (softwareDetail.Name.Length <= 0 || softwareDetail.Name.Length > 80 ||
                                        Utility.IsFreeString(softwareDetail.Name, checkString))
                                    {
                                        // {0}には、$LimitString$字以下の文字列を、半角英数字()-_の中から指定してください。
                                        throw new ArgumentException(
                                            String.Format(
                                                System.Globalization.CultureInfo.CurrentCulture,
                                                Resource.ArgumentExceptionMessageDataIsTooLong,
                                                softwareDetail.Name));
                                    }
                                }
                            }

                            // 状態、サブ状態のチェック
                            IsVirtualCenterManaged(transaction, scenario);

                            // OSイメージの場合
                            if ((softwareDetail.Type & ScenarioType.DeployOsCollection) == ScenarioType.DeployOsCollection
                              && (softwareDetail.CustomProfile != null && softwareDetail.CustomProfile.OsCustomSetting != null))
                            {
                                // CustomProfile生成
                                // カスタムプロパティの再定義
                                if (softwareDetail.CustomProfile.OrganizedDefinition != null)
                                {
                                    // The incoming OrganizedDefinition is rebuilt from the
                                    // incoming profile before it is copied into the stored profile
                                    // further down.
                                    softwareDetail.CustomProfile.OrganizedDefinition = ProfileUtility.GenerateTargetOrganizedDefinition(softwareDetail.CustomProfile);
                                }

                                // 既存のカスタムプロファイル取得
                                CustomProfile profile = customProfileDao.GetCustomProfile(scenario);

                                // 既存のカスタムプロファイルが存在するときは、削除する
                                if (profile != null)
                                {
                                    // An existing profile is deleted here and created again below
                                    // from the same object, so its child setting and definition
                                    // instances are reused as the targets of the Copy calls.
                                    customProfileDao.Delete(profile);
                                }
                                else
                                {
                                    // インスタンスだけ生成
                                    profile = new CustomProfile();
                                    // A profile that does not exist yet gets empty setting and
                                    // definition objects so that the Copy calls below have
                                    // something to copy into.
                                    profile.OsCustomSetting = new OsCustomSetting();
                                    profile.OrganizedDefinition = new OrganizedDefinition();
                                }

                                // カスタム情報のExportファイルから取り込んだOSカスタム設定
                                profile.OsCustomSetting.Copy(softwareDetail.CustomProfile.OsCustomSetting);
                                // The copied OS setting is marked as imported, and its source name
                                // is the new software name.
                                profile.OsCustomSetting.Source = ProfileSource.Import;
                                profile.OsCustomSetting.SourceName = softwareDetail.Name;

                                // OsCustomDefinitionとOrganizedDefinitionは新たにインスタンスを生成、あればコピー
                                if (softwareDetail.CustomProfile.OrganizedDefinition == null)
                                {
                                    // With no incoming OrganizedDefinition the stored one is
                                    // replaced by a blank instance; otherwise the existing
                                    // instance receives a copy.
                                    profile.OrganizedDefinition = new OrganizedDefinition();
                                }
                                else
                                {
                                    profile.OrganizedDefinition.Copy(softwareDetail.CustomProfile.OrganizedDefinition);
                                }
                                // OsCustomDefinition follows the same rule: a blank instance when
                                // none is supplied, otherwise a copy into the profile's instance.
                                if (softwareDetail.CustomProfile.OsCustomDefinition == null)
                                {
                                    profile.OsCustomDefinition = new OsCustomDefinition();
                                }
                                else
                                {
                                    profile.OsCustomDefinition.Copy(softwareDetail.CustomProfile.OsCustomDefinition);
                                }

                                // ターゲットに習合し、DBを更新する
                                customProfileDao.Create(profile);
                                // After the profile is created, its OS setting is connected to the
                                // scenario identifier.
                                osCustomSettingDao.Connect(scenario.Identifier, profile.OsCustomSetting);
                            }

                            //OSカスタム情報が存在しないので削除
                            if (softwareDetail.CustomProfile == null)
                            {
                                // Only a null CustomProfile removes the stored profile. A profile
                                // without an OsCustomSetting, or software outside the OS
                                // collection, leaves the stored profile as it is.
                                CustomProfile profile = customProfileDao.GetCustomProfile(scenario);
                                if (profile != null)
                                {
                                    customProfileDao.Delete(profile);
                                }
                            }

                            //For 管理対象名称変更機能
                            if ((softwareDetail.Type & ScenarioType.SystemBackup) == ScenarioType.SystemBackup)
                            {
                                // For system-backup software the managed name follows the new
                                // display name.
                                scenario.ManagedName = softwareDetail.Name;
                            }

                            // root/Administratorパスワードの更新の場合のみのチェック
                            if (softwareDetail.ScenarioImage != null)
                            {
                                // The image link is replaced only when an image is supplied; a
                                // null image keeps the current ScenarioImageId.
                                scenario.ScenarioImageId = softwareDetail.ScenarioImage.Identifier;
                            }
                            // The password update reads the stored image again and changes only
                            // its MasterMachinePassword before writing it back with the flag.
                            if (isUpdateRootPassword == true)
                            {
                                ScenarioImage readSceImg = scenarioImageDao.Read(softwareDetail.ScenarioImage.Identifier);
                                if (readSceImg == null)
                                {
                                    // [{0}]が存在しないか、既に削除されています。
                                    throw new ArgumentException(
                                        String.Format(
                                            System.Globalization.CultureInfo.CurrentCulture,
                                            Resource.ArgumentExceptionMessageSpecifyNotExistOrAlreadyDeleted,
                                            (softwareDetail.ScenarioImage.Name == null ? "null" : softwareDetail.ScenarioImage.Name)));
                                }

                                // マスタコンピュータのパスワード(Linux)更新
                                string encryptLinuxPassword = softwareDetail.ScenarioImage.MasterMachinePassword;

                                // A null password clears the stored master machine password.
                                if (encryptLinuxPassword == null)
                                {
                                    readSceImg.MasterMachinePassword = null;
                                }
                                else
                                {
                                    // The incoming value is checked by CheckLinuxPassword and then
                                    // stored in the form returned by Encoding.Encode.
                                    Utility.CheckLinuxPassword(encryptLinuxPassword);
                                    readSceImg.MasterMachinePassword =
                                        Encoding.Encode(softwareDetail.ScenarioImage.MasterMachinePassword);
                                }

                                // root/Administratorパスワードを更新する
                                scenarioImageDao.Update(readSceImg, isUpdateRootPassword);
                            }

                            //配信サイトの場合
                            if ((scenario.Type & ScenarioType.DeployFile) == ScenarioType.DeployFile)
                            {
                                //DeployFilePermissionを取得
                                DeployFilePermissionDao perDao = transaction.GetDao<DeployFilePermissionDao>();
                                // For deploy-file software the permission is taken from the
                                // request. This branch tests the stored scenario type, not the
                                // incoming one.
                                if (softwareDetail.DeployFilePermission != null)
                                {
                                    // An empty identifier marks a new permission record to create;
                                    // any other identifier updates the existing record.
                                    if (softwareDetail.DeployFilePermission.Identifier == Guid.Empty)
                                    {
                                        perDao.Create(softwareDetail.DeployFilePermission);
                                    }
                                    else
                                    {
                                        perDao.Update(softwareDetail.DeployFilePermission);
                                    }
                                }
                                else
                                {
                                    // When no permission is supplied, the one stored for the
                                    // request's scenario image is looked up and deleted if
                                    // present.
                                    DeployFilePermission per = perDao.Read(softwareDetail.ScenarioImage);
                                    if (per != null)
                                    {
                                        perDao.Delete(per);
                                    }
                                }
                            }

                            // リソースのロック 
                            ReserveResource reserveScenario = null;
                            // These reservations cover the old and new master machines. They are
                            // taken only when the master changes and are released in the finally
                            // block, whether the commit happens or an exception is thrown.
                            ReserveResource reserveMachine = null;

                            try
                            {
                                // Changing the master machine is allowed only for disk-template or
                                // diff types. For example, a scenario carrying neither flag throws
                                // as soon as a different MachineId is requested.
                                if (scenario.MachineId != softwareDetail.MachineId)
                                {
                                    // masterVM指定可否のチェック
                                    if ((scenario.Type & ScenarioType.DeployOsDiskTemplate) != ScenarioType.DeployOsDiskTemplate &&
                                        (scenario.Type & ScenarioType.DeployOsDiff) != ScenarioType.DeployOsDiff)
                                    {
                                        // マスタコンピュータの設定で指定された種別(running状態のSoftware)はマスタコンピュータとして設定できません。
                                        throw new ArgumentException(
                                            String.Format(
                                                System.Globalization.CultureInfo.CurrentCulture,
                                                Resource.MasterVmSetOnlyDiffAndDiskTemplate,
                                                scenario.Name));
                                    }

                                    // 旧マスタコンピュータ、新規マスタコンピュータを取得する
                                    // 旧マスタコンピュータ
                                    Machine oldMaster = null;
                                    // Guid.Empty means the scenario has no current master, so
                                    // oldMaster stays null and nothing is reserved for it.
                                    if (scenario.MachineId != Guid.Empty)
                                    {
                                        oldMaster = machineDao.Read(scenario.MachineId);
                                        reserveScenario = new ReserveResource(oldMaster);
                                    }

                                    // 指定されたマスターVM
                                    Machine newMaster = null;
                                    // An empty MachineId in the request removes the master:
                                    // newMaster stays null when it is passed to ExchangeMasterVm.
                                    if (softwareDetail.MachineId != Guid.Empty)
                                    {
                                        newMaster = machineDao.Read(softwareDetail.MachineId);
                                        reserveMachine = new ReserveResource(newMaster);
                                    }

                                    // マスタコンピュータの入れ替え
                                    Utility.ExchangeMasterVm(machineDao, scenario, oldMaster, newMaster);
                                }

                                // software名前変更
                                scenario.Name = softwareDetail.Name;

                                // 備考変更
                                scenario.Cost = softwareDetail.Cost;

                                // 概要変更
                                scenario.Description = softwareDetail.Description;

                                // ログ用にIDを取得
                                target = softwareDetail.Name;
                                // The log target is the new name, labelled with the type string
                                // derived from the incoming type.
                                targetType = ActionLog.GetScenarioTypeString(softwareDetail.Type);

                                // SoftwareDetailを更新する
                                scenarioDao.Update(scenario);

                                //カスタムプロパティ（OS情報）
                                CustomPropertyUtility.UpdateCustomProperty(transaction, scenario, (softwareDetail.MachineProfile == null || softwareDetail.MachineProfile.CustomSettingProfile == null) ? null : softwareDetail.MachineProfile.CustomSettingProfile.Properties);

                                // データベースへの保存が完了、コミット
                                transaction.Commit();
                            }
                            finally
                            {
                                // The machine reservations are released here. The reservation on
                                // the scenario itself is released afterwards by its using block.
                                if (reserveScenario != null)
                                {
                                    reserveScenario.Dispose();
                                }
                                if (reserveMachine != null)
                                {
                                    reserveMachine.Dispose();
                                }
                            }
                        } // using (ReserveResource)

                    } // using
                } // lock

                // Logging happens after the lock has been released and the transaction disposed,
                // so the log call is never made while the lock is held.
                if (!String.IsNullOrEmpty(targetType))
                {
                    // ログを出力
                    UniversalConnectorEvent currentThread = activeEventList[Thread.CurrentThread.ManagedThreadId];
                    // The event is looked up by the current thread's managed id, so this must run
                    // on the same thread that called the operation.
                    ManagementLog.InformationLog(currentThread.ID, EventHistoryLevel.Normal,
                    ActionLog.GetMessageWithTarget(
                        currentThread.EventHistory,
                        targetType,
                        target,
                        Resource.ActionEdit));
                }
                // The delegate returns true; the public method returns nothing, and failures reach
                // the caller only as exceptions.
                return true;
            }
            );
        }

        /// <summary>
        /// software関連情報を設定します。
        /// </summary>
        /// <param name="targetIdentifier">関連情報を設定する対象の識別子を指定します。</param>
        /// <param name="scenarioRelationList">ターゲットに設定する関連情報を指定します。</param>
        [UniversalConnectorServer.RoleEffective]
        public void SetSoftwareAll(Guid targetIdentifier, ScenarioRelationCollection scenarioRelationList)
        {

            // ログ出力用のデータ情報
            string targetName = string.Empty;

            // targetName is declared outside the delegate so that the lookup code inside can set
            // the name later used in the log message.
            TryInvokeOperators(delegate()
            {
                // メソッドパラメータの整合性をチェック
                if (targetIdentifier == Guid.Empty)
                {
                    // [{0}]に、空のGUIDが指定されました。
                    throw new ArgumentException(
                        String.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessage,
                            "targetIdentifier"));
                }
                // All relation writes share one transaction, which is committed only after every
                // ScenarioPoint has been processed.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    // initialize for Scenario Point
                    Type scenariopointtype = typeof(ScenarioPoint);
                    // Enum.GetValues yields every ScenarioPoint value. The loop below visits each
                    // one, so a point missing from the input is related to an empty set, which
                    // clears it.
                    Array scenariopointarray = Enum.GetValues(scenariopointtype);

                    // for パラメータなし判定
                    Dictionary<ScenarioPoint, List<ScenarioRelation>> scenarioRelationListDic = new Dictionary<ScenarioPoint, List<ScenarioRelation>>();

                    // Append All ScenarioPoint
                    if (scenarioRelationList != null)
                    {
                        // Relations are grouped by their ScenarioPoint, keeping their input order
                        // within each group; a null collection leaves every group empty.
                        foreach (ScenarioRelation scenarioRelation in scenarioRelationList)
                        {
                            if (scenarioRelationListDic.ContainsKey(scenarioRelation.ScenarioPoint))
                            {
                                scenarioRelationListDic[scenarioRelation.ScenarioPoint].Add(scenarioRelation);
                            }
                            else
                            {
                                scenarioRelationListDic.Add(scenarioRelation.ScenarioPoint, new List<ScenarioRelation>() { scenarioRelation });
                            }
                        }
                    }

                    // get data
                    MachineDao machineDao = transaction.GetDao<MachineDao>();
                    // The target identifier may name a machine, a server group, or a server
                    // definition; the machine lookup is tried first.
                    Machine machine = machineDao.Read(targetIdentifier);

                    // 指定されたコンピュータの運用状態が稼動中(BootStatus=on & RunningStatus=running）の場合はエラー
                    if (machine != null)
                    {
                        // A running machine is rejected unless its MaintenanceOwner includes
                        // OSOpe.
                        if (machine.RunningStatus == RunningStatus.Running &&
                            (machine.MaintenanceOwner & Owner.OSOpe) == 0)
                        {
                            // 指定された操作が、運用状態に依存して実行不可
                            throw new ExecuteException(Resource.ExecuteExceptionRunning);
                        }
                    }

                    // 権限チェック
                    ElementType elementType = ElementType.Unknown;
                    // groupId starts as the target identifier itself, which is the value checked
                    // for a machine target.
                    Guid groupId = new Guid(targetIdentifier.ToString());

                    if (machine == null)
                    {
                        // When no machine matches, the target is read as a server group, or else
                        // as a server definition whose owning group is then looked up.
                        ServerGroupDao serverGroupDao = transaction.GetDao<ServerGroupDao>();
                        ServerDefinitionDao serverDefinitionDao = transaction.GetDao<ServerDefinitionDao>();

                        ServerGroup serverGroup = serverGroupDao.Read(targetIdentifier);
                        if (serverGroup == null)
                        {
                            ServerDefinition serverDefinition = serverDefinitionDao.Read(targetIdentifier);
                            serverGroup = serverGroupDao.GetOwner(serverDefinition);
                            targetName = serverDefinition.HostName;
                        }
                        else
                        {
                            targetName = serverGroup.Name;
                        }

                        // A group found either way makes the authority check run at machine level.
                        // For a group that is not Ideal, the check uses its parent group instead.
                        if (serverGroup != null)
                        {
                            elementType = ElementType.Machine;
                            groupId = serverGroup.Identifier;

                            // Ideal以外はグループの上位を取る
                            if (serverGroup.Type != ServerGroupType.Ideal)
                            {
                                groupId = serverGroup.ParentGroupId;
                            }
                        }
                    }
                    else
                    {
                        elementType = ElementType.Machine;
                        targetName = machine.Name;
                    }

                    // If no machine or group was found, elementType stays Unknown and the
                    // authority check is skipped.
                    if (elementType != ElementType.Unknown)
                    {
                        // The check gets a one-item list holding groupId and requires the
                        // Operators account type.
                        RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3), new List<Guid>() { groupId }, elementType, UserAccountType.Operators, true);
                    }

                    ScenarioDao scenarioDao = transaction.GetDao<ScenarioDao>();

                    // Relation設定
                    foreach (ScenarioPoint scenarioPoint in scenariopointarray)
                    {
                        // A fresh dictionary per point maps each scenario id to the image id
                        // chosen for it.
                        Dictionary<Guid, Guid> scenarioStockDictionary = new Dictionary<Guid, Guid>();
                        if (!scenarioRelationListDic.ContainsKey(scenarioPoint))
                        {
                            scenarioDao.Relate(targetIdentifier, scenarioStockDictionary, scenarioPoint);
                        }
                        else
                        {
                            // The group is copied and sorted with ScenarioPriorityCompare; this
                            // order decides which entry wins when one scenario id appears more
                            // than once.
                            List<ScenarioRelation> scenarioRelationSortList = new List<ScenarioRelation>(scenarioRelationListDic[scenarioPoint]);
                            scenarioRelationSortList.Sort(new ScenarioPriorityCompare());

                            // The lost or delete-pending test on the machine runs only for points
                            // that have relations, so an empty request clears all points even for
                            // such a machine.
                            if (machine != null)
                            {
                                // [ManagedSubStatus]==MarkedForLost or MarkedForDelete
                                if (((int)machine.ManagedSubStatus & (int)ManagedSubStatus.MarkedForLost) == (int)ManagedSubStatus.MarkedForLost ||
                                    ((int)machine.ManagedSubStatus & (int)ManagedSubStatus.MarkedForDelete) == (int)ManagedSubStatus.MarkedForDelete)
                                {
                                    // {0}は欠番、または削除予定のため、この操作は実行できません。
                                    throw new ArgumentException(
                                        String.Format(
                                            System.Globalization.CultureInfo.CurrentCulture,
                                            Resource.ArgumentExceptionMessageLostOrDeletePending,
                                            machine.Name));
                                }
                            }

                            // Every listed scenario must exist and must not be marked for delete,
                            // or the whole call fails before commit.
                            foreach (ScenarioRelation scenarioRelation in scenarioRelationSortList)
                            {
                                Model.Scenario scenario = scenarioDao.Read(scenarioRelation.ScenarioId);
                                if (scenario == null || ((int)scenario.ManagedSubStatus & (int)ManagedSubStatus.MarkedForDelete) == (int)ManagedSubStatus.MarkedForDelete)
                                {
                                    throw new ArgumentException(
                                        String.Format(
                                            System.Globalization.CultureInfo.CurrentCulture,
                                            Resource.ArgumentExceptionMessageLostOrDeletePending,
                                            scenario == null ? "software" : scenario.Name));
                                }
                                // When a scenario id repeats within a point, the first entry in
                                // sorted order keeps its ScenarioImageId and later ones are
                                // ignored.
                                if (!scenarioStockDictionary.ContainsKey(scenarioRelation.ScenarioId))
                                {
                                    scenarioStockDictionary.Add(scenarioRelation.ScenarioId, scenarioRelation.ScenarioImageId);
                                }
                            }

                            // Relate receives the full set for this point, which replaces what the
                            // target had there.
                            scenarioDao.Relate(targetIdentifier, scenarioStockDictionary, scenarioPoint);
                        }
                    }

                    // データベースへの保存が完了、コミット
                    transaction.Commit();

                } // using

                // ログを出力
                UniversalConnectorEvent currentThread = activeEventList[Thread.CurrentThread.ManagedThreadId];
                // The log names the software tab, using the machine name, group name or host name
                // resolved above.
                ManagementLog.InformationLog(currentThread.ID, EventHistoryLevel.Normal,
                    ActionLog.GetMessageWithTarget(
                    currentThread.EventHistory,
                    Resource.TargetSoftwareTab,
                    targetName,
                    Resource.ActionUpdate));
                // The delegate always returns true; errors reach the caller only as exceptions.
                return true;

            } //ModifyCommand
            );
        }

        /// <summary>
        /// software関連情報を取得
        /// </summary>
        /// <param name="scenarioIdentifier">software識別子</param>
        private SoftwareDetail GetSoftwareDetail(Guid scenarioIdentifier)
        {
            // An empty identifier is rejected before any database access.
            if (scenarioIdentifier == Guid.Empty)
            {
                // [{0}]に、空のGUIDが指定されました。
                throw new ArgumentException(
                    String.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessage,
                        "scenarioIdentifier"));
            }

            // 返却用
            SoftwareDetail softwareDetail = new SoftwareDetail();

            // The transaction is used only for reads and is never committed.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ScenarioDao scenarioDao = transaction.GetDao<ScenarioDao>();
                // The scenario read here becomes the base of the returned SoftwareDetail, which
                // then has its related records added.
                Model.Scenario scenario = scenarioDao.Read(scenarioIdentifier);

                CustomProfileDao customProfileDao = transaction.GetDao<CustomProfileDao>();
                ScenarioImageDao scenarioImageDao = transaction.GetDao<ScenarioImageDao>();
                ManagerDao managerDao = transaction.GetDao<ManagerDao>();
                // 1つ以上のManagerが結び付いているといた時はMasterManagerをManagerIDにセットする
                ManagerCollection managerList = new ManagerCollection();

                MachineDao machineDao = transaction.GetDao<MachineDao>();
                // The manager shown defaults to the first one enumerated. For OS-collection
                // software, the last manager that IsVMServerManager accepts wins; for example,
                // with managers A (not VM), B (VM) and C (VM) the index ends at 2 and C is chosen.
                int mainManagerIndex = 0;

                // SoftwareDetailにoverride
                softwareDetail = new SoftwareDetail(scenario);

                // CustomProfileを取得
                CustomProfile profile = customProfileDao.GetCustomProfile(scenario);
                // GetCustomProfileメソッド(DBアクセス)をコールしたため、インスタンスをそのままセットする
                softwareDetail.CustomProfile = profile;

                // Managerを取得
                softwareDetail.ManagerIdentifier = Guid.Empty;
                // Without any manager, the identifier stays Guid.Empty and the name stays empty.
                softwareDetail.ManagerName = "";
                foreach (Manager manager in managerDao.Enumerate(scenario))
                {
                    managerList.Add(manager);
                    if ((scenario.Type & ScenarioType.DeployOsCollection) == ScenarioType.DeployOsCollection)
                    {
                        if (ManagerUtility.IsVMServerManager(manager))
                        {
                            mainManagerIndex = managerList.Count - 1;
                        }
                    }
                }
                // The chosen manager supplies both the identifier and the host name.
                if (managerList.Count >= 1)
                {
                    Manager manager = managerList[mainManagerIndex];
                    if (manager != null)
                    {
                        softwareDetail.ManagerIdentifier = manager.Identifier;
                        softwareDetail.ManagerName = manager.HostName;
                    }
                }

                // ScenarioImageを取得
                ScenarioImage scenarioImage = scenarioImageDao.Read(scenario.ScenarioImageId);
                // The image is set only when it exists; otherwise the detail keeps whatever image
                // its constructor set.
                if (scenarioImage != null)
                {
                    softwareDetail.ScenarioImage = scenarioImage;
                }

                // Machine名称取得
                if (softwareDetail.MachineId != Guid.Empty)
                {
                    // The master machine name is filled in only when the id is set and the machine
                    // still exists.
                    Machine masterMachine = machineDao.Read(softwareDetail.MachineId);
                    if (masterMachine != null)
                    {
                        softwareDetail.MachineName = masterMachine.Name;
                    }
                }

                // カスタムプロパティ情報(OS情報)を取得
                MachineProfileDao machineProfileDao = transaction.GetDao<MachineProfileDao>();
                // The machine profile carries the custom properties stored for the scenario.
                softwareDetail.MachineProfile = machineProfileDao.GetMachineProfileByScenario(scenario);

                // DeployFilePermissionを取得
                // for ScenarioType.DeployFile
                if ((scenario.Type & ScenarioType.DeployFile) == ScenarioType.DeployFile)
                {
                    DeployFilePermissionDao perDao = transaction.GetDao<DeployFilePermissionDao>();
                    // For deploy-file software the permission is reset to null, then read from the
                    // image if there is one.
                    softwareDetail.DeployFilePermission = null;
                    if (scenarioImage != null)
                    {
                        softwareDetail.DeployFilePermission = perDao.Read(scenarioImage);
                    }
                    if (softwareDetail.DeployFilePermission != null)
                    {
                        // The deploy path is written to the debug log only when a permission was
                        // found.
                        PvmLog.Logger.DebugLogging(DLevel.Variables, "DeployPath   : " + softwareDetail.DeployFilePermission.DeployPath);
                    }
                }

            }  // using

            return softwareDetail;
        }

        /// <summary>
        /// Software件数を取得
        /// </summary>
        /// <returns>取得したSoftware件数をディクショナリに格納して返します</returns>
        public Dictionary<string, string> GetSoftwareSummary()
        {
            // The delegate's result comes back as an object and is cast back to the string
            // dictionary.
            return TryInvokeUsers(delegate()
            {
                // These eight strings are the keys of the returned dictionary.
                String osImage = "OSImage";
                String template = "Template";
                String createBackup = "CreateBackup";
                String others = "DPM(Other)";
                String script = "Script";
                String deployFile = "DeployFile";
                String other = "Other";
                String backupImage = "BackupImage";

                // Every key starts at zero, so all eight always appear in the result, even when
                // there are no scenarios.
                Dictionary<string, int> wkskDictionary = new Dictionary<string, int>();
                wkskDictionary.Add(osImage, 0);
                wkskDictionary.Add(template, 0);
                wkskDictionary.Add(createBackup, 0);
                wkskDictionary.Add(others, 0);
                wkskDictionary.Add(script, 0);
                wkskDictionary.Add(deployFile, 0);
                wkskDictionary.Add(other, 0);
                wkskDictionary.Add(backupImage, 0);

                // 取得
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ScenarioDao scenarioDao = transaction.GetDao<ScenarioDao>();
                    foreach (Model.Scenario item in scenarioDao.Enumerate())
                    {
                        // The branches are tested in order and only the first match counts. For
                        // example, a type with Script and DeployOsPatch is counted under
                        // CreateBackup, not DPM(Other), because that test comes first.
                        if (((item.Type & ScenarioType.DeployOsImage) == ScenarioType.DeployOsImage) && ((item.Type & ScenarioType.Script) == ScenarioType.Script))
                        {
                            wkskDictionary[osImage] += 1;
                        }
                        else if ((item.Type & ScenarioType.DeployOsCollection) == ScenarioType.DeployOsCollection)
                        {
                            wkskDictionary[template] += 1;
                        }
                        else if (((item.Type & ScenarioType.Script) == ScenarioType.Script) && ((item.Type & ScenarioType.DeployOsPatch) == ScenarioType.DeployOsPatch))
                        {
                            wkskDictionary[createBackup] += 1;
                        }
                        else if ((item.Type & ScenarioType.Script) == ScenarioType.Script)
                        {
                            wkskDictionary[others] += 1;
                        }
                        else if ((item.Type & ScenarioType.RestoreSoftware) == ScenarioType.RestoreSoftware ||
                            (item.Type & ScenarioType.BackupSoftware) == ScenarioType.BackupSoftware)
                        {
                            // Restore and backup software are counted under the Script key.
                            wkskDictionary[script] += 1;
                        }
                        else if ((item.Type & ScenarioType.DeployFile) == ScenarioType.DeployFile)
                        {
                            wkskDictionary[deployFile] += 1;
                        }
                        else
                        {
                            wkskDictionary[other] += 1;
                        }

                        // Backup image information for OS Backup
                        if (item.ManagedName == "System_Backup")
                        {
                            ScenarioImageDao scenarioImageDao = transaction.GetDao<ScenarioImageDao>();
                            foreach (ScenarioImage scenarioImage in scenarioImageDao.Enumerate(item))
                            {
                                wkskDictionary[backupImage] += 1;
                            }
                        }
                    }
                }

                // The counts are turned into strings with ToString under the same keys before they
                // are returned.
                Dictionary<string, string> ret = new Dictionary<string, string>();
                foreach (string str in wkskDictionary.Keys)
                {
                    ret.Add(str, wkskDictionary[str].ToString());
                }

                return ret;
            }
            ) as Dictionary<string, string>;
        }
        #endregion
    }
}
