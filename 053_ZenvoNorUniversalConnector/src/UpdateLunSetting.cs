/*
 * Replaces the tags on one LUN disk partition with the keywords in a LunSetting. Under a
 * process-wide lock and a resource reservation, it reads the partition, deletes its tags,
 * recreates them from TagName and commits, then releases the reservation.
 */
using System;
using System.ServiceModel;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// Lun設定を更新する処理を定義します。
	/// </summary>
	/// <remarks>
	/// このクラスでは、次のような処理を行います。<br />
	/// - Lun設定を更新<br />
	/// </remarks>
	/// <seealso cref="ZenvoNor.UniversalConnector.OperationContract" />
	internal class UpdateLunSetting : OperationContract<LunSetting>
	{
		Model.LunSetting targetLunSetting;

		/// <summary>
		/// <see cref="ZenvoNor.UniversalConnector.UpdateLunSetting"/> オブジェクトを初期化します。
		/// </summary>
		/// <param name="targetLunSetting">更新するLun設定。</param>
		public UpdateLunSetting( ZenvoNor.Model.LunSetting targetLunSetting )
		{
			this.targetLunSetting = targetLunSetting;
		}

		/// <summary>
		/// ユーザアカウントの権限種別を取得します。
		/// </summary>
		protected override UserAccountType Authority
		{
			get
			{
				return UserAccountType.ResourceAdmin;
			}
		}

		/// <summary>
		/// Null settings or an empty DiskPartitionId are rejected before any database work.
		/// </summary>
		protected override void ValidateParameter()
		{
			if ( this.targetLunSetting is null || this.targetLunSetting.DiskPartitionId == Guid.Empty)
			{
				throw new ArgumentException( 
						  string.Format( Culture,
										 Resource.ArgumentExceptionMessage,
										 "LunSetting" ) );
			}
		}

		protected override LunSetting InvokeImpl()
		{
			var result = this.targetLunSetting;

			// The lock on the server type serializes this update with other code locking the same
			// type in this process.
			lock ( typeof( UniversalConnectorServer ) )
			{
				Model.Reservation[] reservations = null;
				try
				{
					using ( var session = Cmdb.Default.GetTransaction() )
					{
						var diskDao = session.GetDao<ConfigurationManagement.Dao.DiskPartition>();
						var tagDao = session.GetDao<ConfigurationManagement.Dao.Tag>();

						var disk = diskDao.Read( this.targetLunSetting.DiskPartitionId );
						if ( disk is null )
						{
							throw new ArgumentException( 
									  string.Format( Culture,
													 Resource.ArgumentExceptionMessageSpecifyNotUsed,
													 "Lun" ) );
						}

						//多重処理を防ぐためにリソースをロックする
						reservations = this.LockResource( disk.Identifier );

						// The partition is read again after the reservation is taken, and a
						// missing row at that point also raises ArgumentException.
						var target = diskDao.Read( this.targetLunSetting.DiskPartitionId );
						if ( target is null )
						{
							throw new ArgumentException( 
									  string.Format( Culture,
													 Resource.ArgumentExceptionMessageSpecifyNotUsed,
													 "Lun" ) );
						}

						//TagNameの解除
						tagDao.Delete( target.Identifier);
						// Old tags are deleted first, so an empty TagName leaves the partition
						// with no tags.
						if ( !string.IsNullOrEmpty( this.targetLunSetting.TagName ) )
						{
							var taglist = ZenvoNor.Model.Tag.CreateFromKeywords( this.targetLunSetting.TagName,
															 target.Identifier,
															 ElementType.DiskPartition );
							//TagNameの復活
							foreach ( var t in taglist )
                            	tagDao.Create( t );
						}

						// Commit is reached only when every step above succeeded.
						session.Commit();
					}
				}
				finally
				{
					// Runs on success and failure; reservations is still null when the failure
					// came before LockResource.
					this.UnlockResource( reservations );
				}
			}
			return result;
		}
	}
}
