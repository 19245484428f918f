/*
 * Edits a server definition's computer-system profile and the NIC and storage sub-profiles it
 * holds, and can optionally create missing sub-profiles. The constructor stores the definition id,
 * the requested MachineProfile and the withCreate flag in ParameterList. It also keeps the id in a
 * field, so role checks can see the target resource. ValidateParameter rejects a request that
 * repeats a NIC index or storage number. InvokeImpl then locks the definition and picks a profile,
 * either by explicit id or the first unnamed one. It applies only non-empty profile fields,
 * updates or creates each sub-profile, and commits once at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Role-based access is enforced through CheckRolePermission, PrivilegeKeyword,
    /// TargetResourceIdList and TargetResourceType together.
    /// </summary>
    internal class UpdateLogicalMachineProfile : OperationContract<Object>
    {
        private const string targetHostIdParamKey = "serverDefinitionId";
        private const string machineProfileParamKey = "machineProfile";
        private const string withCreateParamKey = "withCreate";

        /// <summary>
        /// The id is mirrored here because TargetResourceIdList needs it; the constructor sets both
        /// copies in one assignment.
        /// </summary>
        Guid targetHostId = Guid.Empty;

        /// <summary>
        /// 契約情報が用いるUserAccountTypeを取得します。
        /// </summary>
        /// <value>System</value>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.System; }
        }

        /// <summary>
        /// 契約情報がユーザのロールによるアクセス制限を行うかどうかのフラグを取得します。
        /// </summary>
        /// <value>True:ロールによるアクセス制限を行う</value>
        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        /// <summary>
        /// 操作権限キーワードを取得します。
        /// </summary>
        protected override string PrivilegeKeyword
        {
            get { return "setmachineprofile"; }
        }

        /// <summary>
        /// 対象のリソースIDを取得します。
        /// </summary>
        /// <value>対象の仮想リソースID</value>
        protected override List<Guid> TargetResourceIdList
        {
            // A new single-item list is built on each read, so changes to a returned list do not
            // affect this object.
            get { return new List<Guid> { targetHostId }; }
           
        }

        /// <summary>
        /// 対象のリソースの種類を取得します。
        /// </summary>
        protected override ElementType TargetResourceType
        {
            get { return ElementType.ComputerSystemProfile; }
        }

        /// <summary>
        /// 操作コントラクトのコンストラクタです。
        /// </summary>
        /// <param name="serverDefinitionId">サーバ定義識別子</param>
        /// <param name="machineProfile">更新論理構成</param>
        /// <param name="withCreate">作成を含むのフラグ</param>
        internal UpdateLogicalMachineProfile(Guid serverDefinitionId, Model.MachineProfile machineProfile, bool withCreate)
            : base()
        {
            // The chained assignment keeps the field and the parameter entry equal.
            ParameterList[targetHostIdParamKey]= targetHostId = serverDefinitionId;
            ParameterList[machineProfileParamKey] = machineProfile;
            ParameterList[withCreateParamKey] = withCreate;
        }

        /// <summary>
        /// Checks duplicates only within the request; conflicts with stored profiles are checked
        /// later in InvokeImpl when withCreate is set.
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            HashSet<int> indexSet = new HashSet<int>();
            Model.MachineProfile machineProfile = (Model.MachineProfile)ParameterList[machineProfileParamKey];

            indexSet.Clear();
            foreach (Model.NetworkProfile networkProfile in machineProfile.NetworkProfiles)
            {
                // -1 marks an unassigned index and is skipped, so any number of NICs may carry -1.
                if (networkProfile.IndexId != -1)
                {
                    // Overlaps with a one-item array acts as a membership test. Example: indexes
                    // 1, 2, 1 throw on the third entry.
                    if (indexSet.Overlaps(new int[] { networkProfile.IndexId }))
                    {
                        throw new ArgumentException(
                            String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageProfileAlreadyUpdate)
                        );
                    }
                    indexSet.Add(networkProfile.IndexId);
                }
            }
            // The set is cleared so that NIC indexes and storage numbers are checked
            // independently; a NIC index 1 and a storage number 1 may coexist.
            indexSet.Clear();
            foreach (Model.StorageProfile storageProfile in machineProfile.StorageProfiles)
            {
                if (storageProfile.Number != -1)
                {
                    if (indexSet.Overlaps(new int[] { storageProfile.Number }))
                    {
                        throw new ArgumentException(
                            String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageProfileAlreadyUpdate)
                        );
                    }
                    indexSet.Add(storageProfile.Number);
                }
            }
        }

        /// <summary>
        /// 実際の処理を行うメソッドです。
        /// </summary>
        /// <returns>処理結果</returns>
        protected override Object InvokeImpl()
        {
            // These values were stored by the constructor and have already passed
            // ValidateParameter.
            Guid serverDefinitionId = (Guid)ParameterList[targetHostIdParamKey];
            Model.MachineProfile updateProfile = (Model.MachineProfile)ParameterList[machineProfileParamKey];
            bool withCreate = (bool)ParameterList[withCreateParamKey];

            // 編集
            using (ConfigurationManagement.Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.ServerDefinition serverDefinitionDao = transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                ConfigurationManagement.Dao.ComputerSystemProfile computerSystemProfileDao = transaction.GetDao<ConfigurationManagement.Dao.ComputerSystemProfile>();
                ConfigurationManagement.Dao.NetworkProfile networkProfileDao = transaction.GetDao<ConfigurationManagement.Dao.NetworkProfile>();
                ConfigurationManagement.Dao.StorageProfile storageProfileDao = transaction.GetDao<ConfigurationManagement.Dao.StorageProfile>();

                Model.ServerDefinition serverDefinition = serverDefinitionDao.Read(serverDefinitionId);
                if (serverDefinition == null)
                {
                    throw new ArgumentException(
                        String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerDefinitionNotFound)
                    );
                }
                if (serverDefinition.UsedFlag)
                {
                    throw new ArgumentException(
                        String.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionIsHostRunning, serverDefinition.HostName)
                    );
                }
                // The lock covers every profile change and is released in finally, even when an
                // argument error is thrown.
                var reservations = LockResource(new Guid[] { serverDefinition.Identifier });
                try
                {
                    // サーバ構成情報の登録
                    Model.ComputerSystemProfile computerSystemProfile = null;
                    // An explicit profile id selects that profile directly; an empty id means
                    // editing the definition's one unnamed profile.
                    if (updateProfile.Identifier != Guid.Empty)
                    {
                        // Read may return null for an unknown id, which the check below reports as
                        // missing or deleted.
                        computerSystemProfile = computerSystemProfileDao.Read(updateProfile.Identifier);
                    }
                    else
                    {
                        // プロファイル論理識別子の指定がない場合(未適用構成1件のみを保有する)
                        foreach (Model.ComputerSystemProfile profile in computerSystemProfileDao.Enumerate(serverDefinition))
                        {
                            if (!profile.NamedFlag)
                            {
                                //既存の未適用構成を見つけた場合は、それを編集する。
                                computerSystemProfile = profile;
                                break;
                            }
                        }
                    }
                    // Both selection paths end here, so either an unknown id or the lack of an
                    // unnamed profile raises the same error.
                    if (computerSystemProfile == null)
                    {
                        throw new ArgumentException(
                            String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageProfileNotExistOrAlreadyDeleted)
                        );
                    }
                    // 各プロファイル
                    if (updateProfile.ComputerSystemProfile != null)
                    {
                        // サーバ構成情報の更新
                        if (!String.IsNullOrEmpty(updateProfile.ComputerSystemProfile.ProfileName))
                        {
                            // Fields are updated only when supplied: an empty name or UUID keeps
                            // the stored value, so a partial update is possible.
                            computerSystemProfile.ProfileName = updateProfile.ComputerSystemProfile.ProfileName;
                        }
                        if (!String.IsNullOrEmpty(updateProfile.ComputerSystemProfile.Name))
                        {
                            computerSystemProfile.Name = updateProfile.ComputerSystemProfile.Name;
                        }
                        if (updateProfile.ComputerSystemProfile.Uuid != Guid.Empty)
                        {
                            computerSystemProfile.Uuid = updateProfile.ComputerSystemProfile.Uuid;
                        }
                        // Update runs whenever ComputerSystemProfile is supplied, even if no field
                        // changed.
                        computerSystemProfileDao.Update(computerSystemProfile);
                    }
                    // ネットワークプロファイル
                    foreach (Model.NetworkProfile updateNetworkProfile in updateProfile.NetworkProfiles)
                    {
                        // This check runs only when creation is allowed and the NIC has an
                        // assigned index.
                        if (withCreate && updateNetworkProfile.IndexId != -1)
                        {
                            // NICポートのIndexの重複を確認する
                            foreach (Model.NetworkProfile profile in networkProfileDao.Enumerate(computerSystemProfile.Identifier, ResourceType.NIC, updateNetworkProfile.IndexId))
                            {
                                // Another profile already holding this index counts as a duplicate
                                // only if its address differs, case-insensitively; the same
                                // address with the same index is accepted.
                                if (!updateNetworkProfile.Address.Equals(profile.Address, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    throw new ArgumentException(
                                        String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyDuplicated)
                                    );
                                }
                            }
                        }

                        // Existing NICs are matched by address within the selected profile; the
                        // index is not used to find them.
                        Model.NetworkProfile networkProfile = networkProfileDao.Read(computerSystemProfile.Identifier, ResourceType.NIC, updateNetworkProfile.Address);

                        if (networkProfile == null && withCreate == false)
                        {
                            throw new ArgumentException(
                                String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotExistOrAlreadyDeleted, updateNetworkProfile.Address));
                        }
                        else if ((networkProfile == null) && (withCreate == true))
                        {
                            // A new NIC is attached to the selected profile, and its address is
                            // upper-cased before Create; its IndexId is stored as given.
                            updateNetworkProfile.ParentId = computerSystemProfile.Identifier;
                            if (!String.IsNullOrEmpty(updateNetworkProfile.Address))
                            {
                                updateNetworkProfile.Address = updateNetworkProfile.Address.ToUpper();
                            }
                            networkProfileDao.Create(updateNetworkProfile);
                        }
                        else
                        {
                            // Indexの更新
                            if (updateNetworkProfile.IndexId >= 1)
                            {
                                // An IndexId of 1 or more is copied to the stored NIC.
                                networkProfile.IndexId = updateNetworkProfile.IndexId;
                            }
                            else
                            {
                                // Any IndexId below 1 becomes -1. For example, a request with 0
                                // leaves the stored NIC unassigned.
                                networkProfile.IndexId = -1;
                            }
                            // Only the index changes on an existing NIC; its address is the lookup
                            // key and stays as stored.
                            networkProfileDao.Update(networkProfile);
                        }
                    }
                    // ストレージプロファイル
                    foreach (Model.StorageProfile updateStorageProfile in updateProfile.StorageProfiles)
                    {
                        // Storage uses the same duplicate rule as NICs, keyed by port number
                        // instead of index.
                        if (withCreate && updateStorageProfile.Number != -1)
                        {
                            // ストレージのポートNoの重複を確認する
                            foreach (Model.StorageProfile profile in storageProfileDao.Enumerate(computerSystemProfile.Identifier, ResourceType.Storage, updateStorageProfile.Number))
                            {
                                if (!updateStorageProfile.Address.Equals(profile.Address, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    throw new ArgumentException(
                                        String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyDuplicated)
                                    );
                                }
                            }
                        }

                        // Storage entries are also matched by address within the selected profile.
                        Model.StorageProfile storageProfile = storageProfileDao.Read(computerSystemProfile.Identifier, ResourceType.Storage, updateStorageProfile.Address);

                        if (storageProfile == null && withCreate == false)
                        {
                            throw new ArgumentException(
                                String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotExistOrAlreadyDeleted, updateStorageProfile.Address));
                        }
                        else if ((storageProfile == null) && (withCreate == true))
                        {
                            // A new storage entry gets the profile as parent, and both its address
                            // and extended address are upper-cased when present.
                            updateStorageProfile.ParentId = computerSystemProfile.Identifier;
                            if (!String.IsNullOrEmpty(updateStorageProfile.Address))
                            {
                                updateStorageProfile.Address = updateStorageProfile.Address.ToUpper();
                            }
                            if (!String.IsNullOrEmpty(updateStorageProfile.ExtendedAddress))
                            {
                                updateStorageProfile.ExtendedAddress = updateStorageProfile.ExtendedAddress.ToUpper();
                            }
                            storageProfileDao.Create(updateStorageProfile);
                        }
                        else
                        {
                            // Numberの更新
                            if (updateStorageProfile.Number >= 0)
                            {
                                // Unlike NIC indexes, a storage Number of 0 is kept; only negative
                                // values become -1.
                                storageProfile.Number = updateStorageProfile.Number;
                            }
                            else
                            {
                                storageProfile.Number = -1;
                            }
                            // The extended address is replaced only when supplied, and it is
                            // upper-cased to match how new entries are stored.
                            if (!String.IsNullOrEmpty(updateStorageProfile.ExtendedAddress))
                            {
                                storageProfile.ExtendedAddress = updateStorageProfile.ExtendedAddress.ToUpper();
                            }
                            storageProfileDao.Update(storageProfile);
                        }
                    }

                    // One commit covers the profile and every sub-profile change. Any exception
                    // thrown earlier in the loops skips it.
                    transaction.Commit();
                }
                finally
                {
                    // The lock is released after Commit, so other operations do not see the
                    // definition unlocked before the changes are written.
                    UnlockResource(reservations);
                }
            }

            return null;
        }
    }
}
