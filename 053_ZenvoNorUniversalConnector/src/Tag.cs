/*
 * Replaces the keyword tags attached to one parent element. The SetTagKeyword constructor stores
 * the parent id in ParameterList under a key supplied by the subclass. InvokeImpl opens a
 * transaction, runs SetTagKeywordImpl and commits. SetTagKeywordImpl checks that the parent
 * exists, deletes all its existing tags, and creates new ones parsed from the keyword string. Each
 * subclass supplies the element type, the parameter key, the not-found message key and the
 * existence check for a disk volume, host, machine or storage pool. All but the machine variant
 * also supply role-permission data for that one resource.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// キーワード保存契約の抽象基底クラス
    /// </summary>
    internal abstract class SetTagKeyword : OperationContract<object>
    {
        /// <summary>
        /// キーワード
        /// </summary>
        private string keywords;

        /// <summary>
        /// 親の種類をしめす列挙値
        /// </summary>
        protected abstract ElementType ParentType { get; }

        /// <summary>
        /// 親のIDを取得するためのキーワード
        /// </summary>
        protected abstract string ParentIdentifierKey { get; }

        /// <summary>
        /// 親が見つからなかった通知のリソースキー
        /// </summary>
        protected abstract string ParentNotFoundResourceKey { get; }

        /// <summary>
        /// 親のIDを取りする
        /// </summary>
        protected Guid ParentIdentifier { get { return (Guid)ParameterList[ParentIdentifierKey]; } }

        /// <summary>
        /// 親が存在するか
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        internal abstract bool IsParentExist(Transaction session);

        /// <summary>
        /// 権限の取得
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.Administrators; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="keywords">キーワード</param>
        /// <param name="parentIdentifier">親のID</param>
        internal SetTagKeyword(string keywords, Guid parentIdentifier)
        {
            // ParentIdentifierKey is an abstract property called here, before the subclass
            // constructor body runs. Overrides must therefore return values that do not depend on
            // subclass fields, as the literal strings below do.
            ParameterList[ParentIdentifierKey] = parentIdentifier;
            this.keywords = keywords;
        }

        /// <summary>
        /// キーワード保存の実行
        /// </summary>
        /// <returns></returns>
        protected override object InvokeImpl()
        {
            // ParentIdentifier reads back the value stored under ParentIdentifierKey by the
            // constructor.
            Logger.DebugLogging(DLevel.normal, "ParentId             : " + ParentIdentifier);

            // If SetTagKeywordImpl throws, Commit is skipped and the transaction is only disposed.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                this.SetTagKeywordImpl( session );
                session.Commit();
            }
            // The contract has no result value.
            return null;
        }

        /// <summary>
        /// Does the work inside a transaction the caller owns and never commits, so it can be
        /// combined with other changes in one commit.
        /// </summary>
        internal void SetTagKeywordImpl( Transaction session )
        {
            // 親の存在チェック
            ConfigurationManagement.Dao.Tag dao = session.GetDao<ConfigurationManagement.Dao.Tag>();
            // The parent is checked before anything is deleted. A missing parent raises an
            // ArgumentException with the subclass's localized message and leaves existing tags
            // untouched.
            if ( !this.IsParentExist( session ) )
            {
                throw new ArgumentException(GetLocalizedMessage(ParentNotFoundResourceKey));
            }

            // 親のキーワードを削除して
            dao.Delete(ParentIdentifier);

            // 新規に作成する
            IEnumerable<Model.Tag> tags = Model.Tag.CreateFromKeywords(keywords, ParentIdentifier, ParentType);
            // Each tag built from the keyword string is created separately. If the string yields
            // no tags, the parent ends with none, because the old ones were already deleted.
            foreach (Model.Tag tag in tags)
            {
                dao.Create(tag);
            }        
        }

    }

    /// <summary>
    /// キーワード保存契約 ( DiskVolume ID指定版 )
    /// </summary>
    internal class SetTagByDiskVolumeId : SetTagKeyword
    {
        /// <summary>
        /// Kept separately from ParameterList because TargetResourceIdList reads it. It is only
        /// assigned after the base constructor has run.
        /// </summary>
        private Guid diskVolumeIdentifier = Guid.Empty;

        protected override ElementType ParentType { get {return ElementType.DiskVolume;} }
        protected override string ParentIdentifierKey { get { return "diskVolumeIdentifier"; } }
        protected override string ParentNotFoundResourceKey { get { return "ArgumentExceptionMessageDiskVolumeNotFound"; } }
        /// <summary>
        /// Turns on the role check for the "propertygroupsetting" privilege on this disk volume.
        /// </summary>
        protected override bool CheckRolePermission { get { return true; } }
        protected override string PrivilegeKeyword { get { return "propertygroupsetting"; } }
        /// <summary>
        /// Builds a new one-element list on each read.
        /// </summary>
        protected override System.Collections.Generic.List<Guid> TargetResourceIdList { get { return new System.Collections.Generic.List<Guid> { diskVolumeIdentifier }; } }
        protected override ElementType TargetResourceType { get { return ElementType.DiskVolume; } }

        internal SetTagByDiskVolumeId(string keywords, Guid diskVolumeId)
            : base(keywords, diskVolumeId)
        {
            diskVolumeIdentifier = diskVolumeId;
        }

        internal override bool IsParentExist(Transaction session)
        {
            ConfigurationManagement.Dao.DiskVolume dao = session.GetDao<ConfigurationManagement.Dao.DiskVolume>();
            // The disk volume exists when Read returns a non-null object.
            return dao.Read(ParentIdentifier) != null;
        }
    }

    /// <summary>
    /// キーワード保存契約 ( Host ID指定版 )
    /// </summary>
    internal class SetTagByHostId : SetTagKeyword
    {
        /// <summary>
        /// Host id kept for TargetResourceIdList. It is assigned in the constructor body after the
        /// base constructor stores the same value.
        /// </summary>
        private Guid hostId = Guid.Empty;

        protected override ElementType ParentType { get {return ElementType.ServerDefinition;} }
        protected override string ParentIdentifierKey { get { return "hostIdentifier"; } }
        protected override string ParentNotFoundResourceKey{ get {return "ArgumentExceptionMessageServerDefinitionNotFound";} }
        /// <summary>
        /// Role check against "propertygroupsetting" on the host's ServerDefinition.
        /// </summary>
        protected override bool CheckRolePermission { get { return true; } }
        protected override string PrivilegeKeyword { get { return "propertygroupsetting"; } }
        protected override System.Collections.Generic.List<Guid> TargetResourceIdList { get { return new System.Collections.Generic.List<Guid> { hostId }; } }
        protected override ElementType TargetResourceType { get { return ElementType.ServerDefinition; } }

        internal SetTagByHostId(string keywords, Guid hostIdentifier)
            : base(keywords, hostIdentifier)
        {
            hostId = hostIdentifier;
        }

        internal override bool IsParentExist(Transaction session)
        {
            ConfigurationManagement.Dao.ServerDefinition dao = session.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
            // The host exists when its ServerDefinition can be read.
            return dao.Read(ParentIdentifier) != null;
        }
    }

    /// <summary>
    /// キーワード保存契約（物理サーバID指定版）
    /// </summary>
    internal class SetTagByMachineId : SetTagKeyword
    {
        /// <summary>
        /// Overrides only the three members the base class requires and leaves the role-permission
        /// properties to the base contract.
        /// </summary>
        protected override ElementType ParentType { get { return ElementType.Machine; } }
        protected override string ParentIdentifierKey { get { return "machineIdentifier"; } }
        protected override string ParentNotFoundResourceKey { get { return "ArgumentExceptionMessageServerNotFound"; } }

        internal SetTagByMachineId(string keywords, Guid machineIdentifier)
            : base(keywords, machineIdentifier)
        {
        }

        internal override bool IsParentExist(Transaction session)
        {
            ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
            // The existence check reads the Machine record, matching ElementType.Machine used for
            // the new tags.
            return dao.Read(ParentIdentifier) != null;
        }
    }

    /// <summary>
    /// キーワード保存契約 ( StoragePool ID指定版 )
    /// </summary>
    internal class SetTagByStoragePoolId : SetTagKeyword
    {
        /// <summary>
        /// Storage pool id kept for TargetResourceIdList, assigned after the base constructor runs.
        /// </summary>
        private Guid storagePoolIdentifier = Guid.Empty;

        protected override ElementType ParentType { get {return ElementType.StoragePool;} }
        protected override string ParentIdentifierKey { get { return "storagePoolIdentifier"; } }
        protected override string ParentNotFoundResourceKey{ get {return "ArgumentExceptionMessageStoragePoolNotFound";} }
        /// <summary>
        /// Role check against "propertygroupsetting" on this storage pool.
        /// </summary>
        protected override bool CheckRolePermission { get { return true; } }
        protected override string PrivilegeKeyword { get { return "propertygroupsetting"; } }
        protected override System.Collections.Generic.List<Guid> TargetResourceIdList { get { return new System.Collections.Generic.List<Guid> { storagePoolIdentifier }; } }
        protected override ElementType TargetResourceType { get { return ElementType.StoragePool; } }

        internal SetTagByStoragePoolId(string keywords, Guid storagePoolId)
            : base(keywords, storagePoolId)
        {
            storagePoolIdentifier = storagePoolId;
        }

        internal override bool IsParentExist(Transaction session)
        {
            ConfigurationManagement.Dao.StoragePool dao = session.GetDao<ConfigurationManagement.Dao.StoragePool>();
            // The storage pool exists when Read returns a non-null object.
            return dao.Read(ParentIdentifier) != null;
        }
    }
}
