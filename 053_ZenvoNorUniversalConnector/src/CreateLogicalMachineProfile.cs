/*
 * Registers an unnamed computer-system profile for one server definition that is not in use. The
 * constructor stores the server definition ID, the profile and the overwrite flag in
 * ParameterList. ValidateParameter checks the profile's required fields. InvokeImpl reads the same
 * three entries back by key and does all database work in one transaction. It first checks the
 * server definition, its owner group and that the profile name is unique, then locks the server
 * definition while it replaces any existing unnamed profile and creates and connects the new one.
 */
using System;
using System.ServiceModel;
using System.Globalization;
using CMGrp = ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;
using ZenvoNor.DataAccess;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 非割当リソースの論理装置プロファイルを生成するコントラクト
    /// </summary>
    internal class CreateLogicalMachineProfile : OperationContract<Object>
    {
        #region パラメータキー
        /// <summary>
        /// 論理装置プロファイルを生成する対象のサーバ定義IDを指定するためのキー
        /// </summary>
        const string targetHostIdParamKey = "serverDefinitionId";

        /// <summary>
        /// 論理装置プロファイル情報を指定するためのキー
        /// </summary>
        const string profileParamKey = "profile";

        /// <summary>
        /// 登録済のデータを上書きするかどうかを指定するためのキー
        /// </summary>
        const string forceUpdateParamKey = "forceUpdate";
        #endregion

        #region プロパティ
        /// <summary>
        /// 認可されたユーザー領域クラス。（権限ベースのイベントログ送出）
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.SystemManagerModifiable; }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// インスタンスを初期化する。
        /// </summary>
        /// <param name="serverDefinitionId">論理装置プロファイルを生成する対象のサーバ定義ID</param>
        /// <param name="profile">生成するプロファイル情報</param>
        /// <param name="forceUpdate">登録済のデータを上書きするかどうか</param>
        internal CreateLogicalMachineProfile(Guid serverDefinitionId, Model.MachineProfile profile, Boolean forceUpdate)
        {
            // The three values are stored under the keys that ValidateParameter and InvokeImpl
            // later cast them back from, so the key constants and the casts to Guid,
            // MachineProfile and Boolean must stay in step.
            ParameterList[targetHostIdParamKey] = serverDefinitionId;
            ParameterList[profileParamKey] = profile;
            ParameterList[forceUpdateParamKey] = forceUpdate;
        }
        #endregion

        #region ValidateParameter
        protected override void ValidateParameter()
        {
            // The base validation runs before the profile-specific checks below.
            base.ValidateParameter();

            // ComputerSystemProfileのチェック
            Model.MachineProfile profile = (Model.MachineProfile)ParameterList[profileParamKey];
            // Each failed check throws ArgumentException formatted with the name of the missing
            // field, so only the first missing one of ComputerSystemProfile, Name, ProfileName or
            // Uuid is reported.
            if (profile.ComputerSystemProfile == null)
            {
                throw new ArgumentException(
                    string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "ComputerSystemProfile"));
            }
            if (String.IsNullOrEmpty(profile.ComputerSystemProfile.Name))
            {
                throw new ArgumentException(
                    string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "Name"));
            }
            // IsNullOrEmpty rejects null and empty alike; this ProfileName is the value later
            // compared against the profiles of other servers.
            if (String.IsNullOrEmpty(profile.ComputerSystemProfile.ProfileName))
            {
                throw new ArgumentException(
                    string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "ProfileName"));
            }
            // A Uuid equal to Guid.Empty counts as missing; any other GUID passes.
            if (profile.ComputerSystemProfile.Uuid == Guid.Empty)
            {
                throw new ArgumentException(
                    string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "Uuid"));
            }
        }
        #endregion

        #region InvokeImpl
        /// <summary>処理の本体</summary>
        protected override Object InvokeImpl()
        {
            Guid serverDefinitionId = (Guid)ParameterList[targetHostIdParamKey];
            Model.MachineProfile profile = (Model.MachineProfile)ParameterList[profileParamKey];
            Boolean forceUpdate = (Boolean)ParameterList[forceUpdateParamKey];

            // All reads, the delete, the create and the connect share this one transaction; Commit
            // is the last step inside the try, so an exception thrown earlier never reaches
            // Commit.
            using (CMGrp.Transaction transaction = CMGrp.Cmdb.Default.GetTransaction())
            {
                Dao.ServerGroup serverGroupDao = transaction.GetDao<Dao.ServerGroup>();
                Dao.ServerDefinition serverDefinitionDao = transaction.GetDao<Dao.ServerDefinition>();
                Dao.ComputerSystemProfile computerSystemProfileDao = transaction.GetDao<Dao.ComputerSystemProfile>();

                // 指定されたサーバ定義が存在するか
                Model.ServerDefinition serverDefinition = serverDefinitionDao.Read(serverDefinitionId);
                // The server definition must exist and its UsedFlag must be false, so the profile
                // is only changed for a server that is not in use; either failure throws
                // ArgumentException before any lock is taken.
                if (serverDefinition == null)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerDefinitionNotFound));
                }
                // 指定されたサーバ定義に対応するマシンが稼働中
                if (serverDefinition.UsedFlag)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture,
                            Resource.ExecuteExceptionIsHostRunning, serverDefinition.HostName));
                }
                // サーバ定義の所有グループが存在するか
                Model.ServerGroup generalGroup = serverGroupDao.Read(serverDefinition.OwnerGroupId);
                // The owner group is read so that its other server definitions can be enumerated
                // for the duplicate-name check below.
                if (generalGroup == null)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageGeneralGroupNotFound));
                }

                // 他のサーバ固有情報と、指定されたプロファイル名が重複していないか
                foreach (Model.ServerDefinition other in serverDefinitionDao.Enumerate(generalGroup))
                {
                    // The target server itself is skipped, so its own unnamed profile never counts
                    // as a duplicate; that profile is handled by the overwrite logic further down.
                    if (other.Identifier == serverDefinition.Identifier)
                    {
                        continue;
                    }
                    foreach (Model.ComputerSystemProfile computerSystemProfile in computerSystemProfileDao.Enumerate(other))
                    {
                        // Only unnamed profiles (NamedFlag false) of other servers in the same
                        // owner group are compared, using a culture-sensitive, case-sensitive
                        // match on ProfileName; for example, an existing unnamed "web01" on
                        // another server blocks a new "web01", while "Web01" passes.
                        if (!computerSystemProfile.NamedFlag
                            && computerSystemProfile.ProfileName.Equals(profile.ComputerSystemProfile.ProfileName, StringComparison.CurrentCulture))
                        {
                            throw new ArgumentException(
                                string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageProfileAlreadyUsed, profile.ProfileName, other.HostName));
                        }
                    }
                }

                // The lock is taken only after all read-only checks pass, and the finally block
                // releases this same reservation list whether the writes succeed or throw.
                Model.Reservation[] guardList =
                    LockResource(new Guid[] { serverDefinition.Identifier });
                try
                {
                    //  指定したサーバ定義に紐付いている固有情報のうち、名前付きでない固有情報を探す
                    Model.ComputerSystemProfile updateTarget = null;
                    // Only the first unnamed profile found is taken as the replacement target;
                    // named profiles linked to this server are left untouched.
                    foreach (Model.ComputerSystemProfile current in computerSystemProfileDao.Enumerate(serverDefinition))
                    {
                        if (!current.NamedFlag)
                        {
                            updateTarget = current;
                            break;
                        }
                    }

                    // 見つかった場合、強制的に上書きするかどうか
                    if (updateTarget != null)
                    {
                        // With forceUpdate false, an existing unnamed profile makes the call fail
                        // before anything is written; with true, the old profile is deleted before
                        // the new one is created and connected.
                        if (!forceUpdate)
                        {
                            throw new ArgumentException(
                                string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageAlreadyRegistered, updateTarget.ProfileName));
                        }
                        computerSystemProfileDao.Delete(updateTarget);
                    }
                    // プロファイルの新規作成
                    computerSystemProfileDao.Create(profile.ComputerSystemProfile);

                    // profileとの紐付け
                    computerSystemProfileDao.Connect(serverDefinition, profile.ComputerSystemProfile);

                    // Commit runs only after the delete, create and connect have all succeeded,
                    // making them one unit.
                    transaction.Commit();
                }
                finally
                {
                    // UnlockResource receives the exact array that LockResource returned.
                    UnlockResource(guardList);
                }
            }
        
            // No result value is produced; success means returning without an exception.
            return null;
        }
        #endregion
    }
}
