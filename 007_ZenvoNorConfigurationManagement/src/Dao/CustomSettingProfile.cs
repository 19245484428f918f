/*
 * Persists custom setting profiles as a resource allocation record plus a set of custom property
 * rows keyed by the profile's identifier. Create and Update run inside ModifyModel and use the
 * ResourceAllocationBase and CustomProperty data access objects from the same session. Update
 * deletes all of the profile's existing properties, recreates them from the model, and then
 * updates the allocation record. Construct works in the other direction: it copies an allocation
 * record into a new profile model and loads that record's properties. ReconstructCustomProperty
 * replaces a machine profile's custom settings by deleting the old profile and creating a fresh
 * one from a property list.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// カスタム設定プロファイル情報にアクセスするための、<c>カスタム設定プロファイル</c>クラスを定義します。
    /// </summary>
    /// <remarks>
    /// カスタム設定プロファイル情報にアクセスするための、<c>カスタム設定プロファイル</c>クラスを提供します。
    /// </remarks>
    [HasAdapterAttribute( false )]
    public class CustomSettingProfile : Element<ZenvoNor.Model.CustomSettingProfile>
    {
        /// <summary>
        /// クラスを初期化します。
        /// </summary>
        /// <param name="session">トランザクション。</param>
        internal CustomSettingProfile(Transaction session) : base( session ){}
        /// <summary>
        /// カスタム設定プロファイル情報をデータベースに登録します。
        /// </summary>
        //--------------------------------
        /// <param name="profile">カスタム設定プロファイル情報入力情報。</param>
        //--------------------------------
        /// <exception cref="System.ArgumentNullException"><paramref name="profile"/> が指定されていません。(<c>profile</c>:Model.CustomProperty.Create)</exception>
        /// <exception cref="System.ArgumentException"><paramref name="profile"/> ( Name=<c> ( <paramref name="profile"/> as ZenvoNor.Model.CustomSettingProfile ).Name </c> ) は既に登録されています。(<c>DataItemAlreadyExistsException</c>:Model.CustomProperty.Create)</exception>
        //--------------------------------
        //　重複キー：
        //　　Name
        public override void
        Create( ZenvoNor.Model.CustomSettingProfile profile )
        {
            // The null check runs outside the command, before ModifyModel is called.
            Utility.ThrowNullException( Utility.GetMethodName(), profile, "profile" );
            ModifyModel(
                new ModifyCommand(
                    () => {
                        // The allocation record is created first, and then one property row is
                        // inserted for each entry in profile.Properties.
                        var raDao = Session.GetDao<ResourceAllocationBase>();
                        raDao.Create( profile );
                        var customPropertyDao = Session.GetDao<CustomProperty>();
                        foreach( var customProperty in profile.Properties ){
                            // Each property is rebound to this profile's identifier and to the
                            // CustomProfile target type before insertion, overwriting whatever
                            // TargetId and TargetType it carried.
                            customProperty.TargetId = profile.Identifier;
                            customProperty.TargetType = ElementType.CustomProfile;
                            customPropertyDao.Create( customProperty );
                        }
                    }
                )
            );
        }
        /// <summary>
        /// カスタム設定プロファイル情報を更新します。
        /// </summary>
        //--------------------------------
        /// <param name="profile">カスタム設定プロファイル情報入力情報。</param>
        //--------------------------------
        /// <exception cref="System.ArgumentNullException"><paramref name="profile"/> が指定されていません。(<c>profile</c>:Model.CustomProperty.Update)</exception>
        //--------------------------------
        public override void
        Update( ZenvoNor.Model.CustomSettingProfile profile )
        {
            Utility.ThrowNullException( Utility.GetMethodName(), profile, "profile" );
            ModifyModel(
                new ModifyCommand(
                    () => {
                        var customPropertyDao = Session.GetDao<CustomProperty>();
                        // Clears every stored property for this profile, of any type, so that
                        // after the loop the stored set matches the model exactly; an empty
                        // Properties list therefore removes them all.
                        customPropertyDao.DeleteByTarget( profile.Identifier );
                        foreach( var customProperty in profile.Properties ){
                            customProperty.TargetId = profile.Identifier;
                            customProperty.TargetType = ElementType.CustomProfile;
                            customPropertyDao.Create( customProperty );
                        }
                        // The allocation record is updated only after the properties have been
                        // rewritten.
                        var raDao = Session.GetDao<ResourceAllocationBase>();
                        raDao.Update( profile );
                    }
                )
            );
        }
        /// <summary>
        /// カスタム設定プロファイル情報を削除します。
        /// </summary>
        //--------------------------------
        /// <param name="profile">カスタム設定プロファイル情報入力情報。</param>
        public override void
        Delete( ZenvoNor.Model.CustomSettingProfile profile )
        {
            Utility.ThrowNullException( Utility.GetMethodName(), profile, "profile" );
            ModifyModel(
                new ModifyCommand(
                    () => {
                        var raDao = Session.GetDao<ResourceAllocationBase>();
                        raDao.Delete( profile );
                    }
                )
            );
            return;
        }

        /// <summary>
        /// Builds a profile model from an existing allocation record. Copy takes over the record's
        /// fields, Source and SourceName record where the profile came from, and the properties
        /// stored under the record's identifier are appended. The method is static and reads
        /// through the session it is given.
        /// </summary>
        internal static ZenvoNor.Model.CustomSettingProfile
        Construct( Transaction session, ZenvoNor.Model.ResourceAllocationBase rabase, ProfileSource sourceType, string sourceName )
        {
            var cspModel = new ZenvoNor.Model.CustomSettingProfile();
            cspModel.Copy( rabase );
            cspModel.Source = sourceType;
            cspModel.SourceName = sourceName;
            var dao = session.GetDao<CustomProperty>();
            foreach( var customProperty in dao.EnumerateByTarget( rabase.Identifier ) ){
                cspModel.Properties.Add( customProperty );
            }
            return cspModel;
        }

        #region 展開
        /// <summary>
        /// Replaces the machine profile's custom setting profile. An existing profile is deleted
        /// and cleared first, and a new one is created only when properties has at least one entry,
        /// so a null or empty list leaves CustomSettingProfile set to null.
        /// </summary>
        public void
        ReconstructCustomProperty( ZenvoNor.Model.MachineProfile machineProfile, IList<ZenvoNor.Model.CustomProperty> properties ){
            Utility.ThrowNullException( Utility.GetMethodName(), machineProfile, "machineProfile" );
            if( machineProfile.CustomSettingProfile != null ){
                this.Delete( machineProfile.CustomSettingProfile );
                machineProfile.CustomSettingProfile = null;
            }
            if( (properties == null) || (properties.Count == 0) ){
                return;
            }
            // The new profile is parented to the machine profile and typed as MachineProfile
            // before Create, and Create in turn binds each property to the new profile's
            // identifier.
            machineProfile.CustomSettingProfile = new ZenvoNor.Model.CustomSettingProfile();
            machineProfile.CustomSettingProfile.ParentId = machineProfile.Identifier;
            machineProfile.CustomSettingProfile.ResourceType = ResourceType.MachineProfile;
            machineProfile.CustomSettingProfile.Properties = properties;
            this.Create( machineProfile.CustomSettingProfile );
        }
        #endregion

        #region データベースアクセス用メソッド
        #endregion
    }
}
