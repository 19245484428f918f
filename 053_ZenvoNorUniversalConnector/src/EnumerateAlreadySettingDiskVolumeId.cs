/*
 * Lists the IDs of disk volumes on one disk array that are already assigned to a server or server
 * group. The constructor stores both IDs in ParameterList. InvokeImpl resolves the parent ID first
 * as a server definition, then as a server group, and picks a ProfileSource that marks which
 * assignment level to leave out. It then queries the volume-detail DAO for exactly two of three
 * sources and keeps only volumes whose DiskArrayId matches.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using DiskVolume = ZenvoNor.Model.DiskVolume;
using DiskVolumeDetailDao = ZenvoNor.ConfigurationManagement.Dao.DiskVolumeDetail;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 割当済みディスクボリュームID一括制御.
    /// 本クラスは、UniversalConnectorサーバが受け付けたリソース情報を取得する処理を行います.
    /// </summary>
    internal class EnumerateAlreadySettingDiskVolumeId : OperationContract<Guid[]>
    {
        /// <summary>
        /// These two constants are resource keys passed to GetLocalizedMessage, not message texts.
        /// </summary>
        private const string ArgumentExceptionMessageSpecifyNotExistOrAlreadyDeleted = "ArgumentExceptionMessageSpecifyNotExistOrAlreadyDeleted";
        private const string ArgumentExceptionMessageSpecifyNotUsed = "ArgumentExceptionMessageSpecifyNotUsed";
        /// <summary>
        /// Parameter keys under which the constructor stores the array ID and the parent ID.
        /// </summary>
        private const string DiskArrayId = "DiskArrayId";
        private const string ParentId = "ParentId";

        /// <summary>
        /// アクセス権限.
        /// </summary>        
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Reference; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="diskArrayId">ディスクアレイID</param>
        /// <param name="parentId">サーバまたはグループID</param>
        public EnumerateAlreadySettingDiskVolumeId(Guid diskArrayId, Guid parentId)
        {
            this.ParameterList[DiskArrayId] = diskArrayId;
            this.ParameterList[ParentId] = parentId;
        }

        /// <summary>
        /// パラメータの検証
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();
        }

        /// <summary>
        /// 該当ディスクアレイに存在する割当済みボリュームの情報一覧を返す.
        /// </summary>
        /// <returns>該当ディスクアレイに存在する割当済みボリュームの情報一覧</returns>
        protected override Guid[] InvokeImpl()
        {
            // Getパラメータ取得
            ProfileSource destProfileSource = ProfileSource.Unknown;
            // Stays null unless a branch below sets it; it is the group passed to every
            // detailDao.Enumerate call.
            ServerGroup parentGroup = null;
            Guid destDiskArrayId = (Guid)this.ParameterList[DiskArrayId];
            List<Guid> diskVolumeIdList = new List<Guid>();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // Dao
                ServerDefinitionDao hostDao = session.GetDao<ServerDefinitionDao>();
                ServerGroupDao serverGroupDao = session.GetDao<ServerGroupDao>();
                DiskVolumeDetailDao detailDao = session.GetDao<DiskVolumeDetailDao>();

                // 親情報を取得
                ServerDefinition parentHost =
                    hostDao.Read((Guid)this.ParameterList[ParentId]);
                // A server match takes precedence: the ID is looked up as a server first, and the
                // server's owner group becomes the query group.
                if (parentHost != null)
                {
                    // With the ServerDefinition source, the Standalone query below is skipped and
                    // the Model and General queries run.
                    parentGroup = serverGroupDao.Read(parentHost.OwnerGroupId);
                    // あってもモデルからのみに。（仮にサーバグループから割当てられていてもモデルに含まれる形にされている）
                    destProfileSource = ProfileSource.ServerDefinition;
                }
                else
                {
                    // Reached only when the ID is not a server; an ID that is neither a server nor
                    // a group fails with a localized argument message.
                    ServerGroup parent = serverGroupDao.Read((Guid)this.ParameterList[ParentId]);    // データストアのセットは「グループ」または「モデル」
                    if (parent == null)
                    {
                        throw new ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionMessageSpecifyNotExistOrAlreadyDeleted), "parentId"));
                    }
                    // (this version's general group is the group level, its models (VM, VMServer, Physical) the model level)
                    if (parent.Type == ServerGroupType.HostDefinition || parent.Type == ServerGroupType.General)
                    {
                        // グループの名前使用時
                        parentGroup = parent;
                        // Group-level parents query the group itself and skip the General source.
                        destProfileSource = ProfileSource.HostDefinition;
                    }
                    else if (parent.Type == ServerGroupType.ServerGroup ||
                             parent.Type == ServerGroupType.Root ||
                             parent.Type == ServerGroupType.InstanceGroup || ZenvoNor.Utility.IsModel(parent.Type))
                    {
                        // モデルの名前使用時.（なお、モデルはない前提）
                        parentGroup = serverGroupDao.Read(parent.ParentGroupId);
                        // For these types the queries move up to the parent group, and the Model
                        // source is skipped.
                        destProfileSource = ProfileSource.ServerGroup;
                    }
                    else
                    {
                        // Any other group type is refused, with the group's name in the message.
                        throw new ArgumentException(
                            string.Format(GetLocalizedMessage(ArgumentExceptionMessageSpecifyNotUsed), parent.Name));
                    }
                }

                // サーバのDsVoの固有名 (the DAO's sources: a group's hosts Standalone, its models Model, itself General)
                if (destProfileSource != ProfileSource.ServerDefinition)
                {
                    // Example: a general group parent (HostDefinition source) runs this Standalone
                    // query and the Model query; a server parent runs the Model and General
                    // queries.
                    foreach (DiskVolume disk in detailDao.Enumerate(parentGroup, ProfileSource.Standalone))
                    {
                        if (disk.DiskArrayId == destDiskArrayId)
                        {
                            diskVolumeIdList.Add(disk.Identifier);
                        }
                    }
                }
                // サーバグループのDsVoの固有名
                if (destProfileSource != ProfileSource.ServerGroup)
                {
                    foreach (DiskVolume disk in detailDao.Enumerate(parentGroup, ProfileSource.Model))
                    {
                        if (disk.DiskArrayId == destDiskArrayId)
                        {
                            diskVolumeIdList.Add(disk.Identifier);
                        }
                    }
                }
                // ホストモデルのDsVoの固有名
                if (destProfileSource != ProfileSource.HostDefinition)
                {
                    foreach (DiskVolume disk in detailDao.Enumerate(parentGroup, ProfileSource.General))
                    {
                        if (disk.DiskArrayId == destDiskArrayId)
                        {
                            diskVolumeIdList.Add(disk.Identifier);
                        }
                    }
                }
            }
            // An empty array means no assigned volume on that disk array was found at the chosen
            // levels.
            return diskVolumeIdList.ToArray();
        }
    }
}
