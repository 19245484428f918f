/*
 * Checks license capacity inside a CMDB transaction. Confirm checks only machines that are both
 * Managed and Running. It finds the machine's running group and the owner group of its server
 * definition, then loads the owner's custom profile. It applies a license check chosen by the
 * running group's type, and other group types raise NotSupportedException. PreConfirm checks a
 * hardware license type against the total license in a separate transaction.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using System.Text.RegularExpressions;
using ZenvoNor.ActionSequence;
using ConfigurationManagement = ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// The class holds only static methods. Confirm takes the calling part as an argument so it can
    /// log through it.
    /// </summary>
    internal class LicenseUtility
    {
        /// <summary>
        /// ライセンス確認を行いライセンス不足の場合は常駐のエラーを出す
        /// </summary>
        /// <param name="instance">Action Sequenceのインスタンス</param>
        /// <param name="machine">確認を行うライセンスの機器</param>
        /// <exception cref="ConfigurationManagement.DataOperationException">DBでエラーが出力された時にスローされる</exception>
        /// <exception cref="FailStatusException">ライセンスが不足していた時</exception>
        public static void Confirm(PartBase instance, Machine machine)
        {
            // 管理対象かつ稼動中ではない場合、ライセンスチェックを行わない。
            if (machine.ManagedStatus != ManagedStatus.Managed
                || machine.RunningStatus != RunningStatus.Running)
            {
                // For example, a Managed machine that is not Running returns here without opening
                // a transaction.
                return;
            }

            using (ConfigurationManagement.Transaction transaction = ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                // グループ情報のDaoを作成・LicenseModelの取得
                ConfigurationManagement.Dao.ServerGroup daoServerGroup = transaction.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                // The running group's type chooses the check below, while the OS type comes from
                // the owner group's profile; these two lookups are made separately.
                ServerGroup group = daoServerGroup.GetRunning(machine);

                // サーバ情報の取得
                ConfigurationManagement.Dao.ServerDefinition daoServerDefinition = transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                ServerDefinition serverdefinition = daoServerDefinition.Read(machine);
                // The owner group is found through the server definition, and it supplies both the
                // custom profile and the VM server license mode.
                ServerGroup owner = daoServerGroup.GetOwner(serverdefinition);

                // This log entry is written at WARN level on every checked machine.
                instance.Logger(DLevel.WARN, "OS license will be checked. Group model is {0}.", @group.Type.ToString());

                // OSの種類を取得するDaoを作成・OsTypeの取得
                ConfigurationManagement.Dao.CustomProfile daoCustomProfile = transaction.GetDao<ConfigurationManagement.Dao.CustomProfile>();
                CustomProfile customProfile = daoCustomProfile.GetCustomProfile(owner);
                if (customProfile == null)
                {
                    // A missing profile is reported with the owner group's name in the message.
                    throw new FailStatusException(string.Format(Resource.DataRead_InformationNotFound, string.Format("CustomProfile of {0}", owner.Name)));
                }

                // ライセンス情報のDaoを作成・ライセンス情報の取得
                ConfigurationManagement.Dao.License daoLicense = transaction.GetDao<ConfigurationManagement.Dao.License>();
                // The total license is needed by the VmServer and Basic branches; the
                // VmMoveMachine branch checks through the DAO instead.
                License license = daoLicense.GetTotalLicense();

                // Modelで利用されているライセンスの取得
                switch (@group.Type)
                {
                case ServerGroupType.VmServer:
                    // VM server groups are checked by the owner group's license mode, not by the
                    // OS type.
                    license.ConfirmVMServer(owner.VmsLicenseMode);
                    break;
                case ServerGroupType.VmMoveMachine:
                    // VM move groups are checked through the DAO, together with the machine and
                    // its OS type.
                    daoLicense.ConfirmVM(machine, customProfile.OsCustomSetting.OperatingSystemType);
                    break;
                case ServerGroupType.Basic:
                    // Basic groups are checked by the OS type from the owner's profile.
                    license.Confirm(customProfile.OsCustomSetting.OperatingSystemType);
                    break;
                default:
                    // Any other group type is rejected with the machine's name in the message.
                    string message = string.Format(
                        Resource.ConfirmLicense_InvalidMachine, machine.Name);
                    NotSupportedException e = new NotSupportedException(message);
                    throw e;
                }
            }
        }

        /// <summary>
        /// ハードウェア占有ライセンスを事前に確認する
        /// </summary>
        /// <param name="HWLicenseType">ハードウェアライセンス種別</param>
        public static void PreConfirm(HardwareLicense HWLicenseType)
        {
            // PreConfirm opens its own transaction and does not depend on any machine or group
            // state.
            using (ConfigurationManagement.Transaction transaction = ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                // ライセンス情報のDaoを作成・ライセンス情報の取得
                ConfigurationManagement.Dao.License daoLicense = transaction.GetDao<ConfigurationManagement.Dao.License>();
                // Only the total license is read; no group, server definition or profile is
                // involved.
                License license = daoLicense.GetTotalLicense();

                // ライセンスの確認
                license.Confirm(HWLicenseType, false); // ライセンス不足時には例外なし

            }
        }
    }
}
