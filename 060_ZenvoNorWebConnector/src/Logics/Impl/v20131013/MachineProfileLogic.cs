using System.Collections.Generic;
using System.Linq;

using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Models.Base;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using ZenvoNor.WebConnector.Models.Common.v20131013;

namespace ZenvoNor.WebConnector.Logics.Impl.v20131013
{
	/// <summary>
	/// /machine-profiles に使用するビジネスロジック
	/// </summary>
	public partial class MachineProfileLogic : v20110902.MachineProfileLogic
	{
		/// <summary>
		/// オブジェクトパス
		/// </summary>
		public string VMServerVirtualViewPath { get; set; }

		/// <summary>
		/// DiskProfilesを生成する
		/// </summary>
		/// <param name="r"></param>
		/// <param name="disks"></param>
		protected override void SetDiskProfiles( MachineProfileBase r, IEnumerable<Models.Common.v20110902.DiskProfile> disks )
		{
			( (Models.Common.v20131013.MachineProfile)r ).Disks = ConvertDiskProfiles2( disks );
		}

		/// <summary>
		/// SANCloneプロファイルを変換する
		/// </summary>
		/// <param name="disks"></param>
		/// <returns></returns>
		protected Models.Common.v20131013.DiskProfiles ConvertDiskProfiles2( IEnumerable<Models.Common.v20110902.DiskProfile> disks )
		{
			// An empty disk list gives null, not an empty collection, so the field is left out of
			// the response.
			if ( disks.IsEmpty() )
			{
				return null;
			}

			// The cast requires every element to be this version's DiskProfile, which
			// CreateDiskProfile provides.
			return disks.Cast<Models.Common.v20131013.DiskProfile>().ToCollection<Models.Common.v20131013.DiskProfiles, Models.Common.v20131013.DiskProfile>();
		}

		/// <summary>
		/// DiskProfileを変換する
		/// </summary>
		/// <param name="diskProfile"></param>
		/// <param name="tags"></param>
		/// <returns></returns>
		protected override Models.Common.v20110902.DiskProfile ConvertDiskProfile( Model.StorageProfile diskProfile, StringCollection tags )
		{
			IDatastoreLogic DsLogic = LogicFactory.Get<IDatastoreLogic>();

			// The base builds the profile through CreateDiskProfile, so the cast below holds while
			// that override returns this version's type.
			Models.Common.v20110902.DiskProfile ret = base.ConvertDiskProfile( diskProfile, tags );
			Models.Common.v20131013.DiskProfile dp = (Models.Common.v20131013.DiskProfile)ret;

			// Raw devices and normal disks fill different fields.
			if ( diskProfile.DiskType.IsRaw() )
			{
				SetRawDiskProfile( dp, diskProfile );
			}
			else
			{
				SetNormalDiskProfile( dp, diskProfile );
			}

			return ret;
		}

		/// <summary>
		/// A raw device is shown by its name and the unique id of its disk volume.
		/// </summary>
		protected virtual void SetRawDiskProfile( Models.Common.v20131013.DiskProfile r, StorageProfile diskProfile )
		{
			r.Name = diskProfile.Name;
			r.UniqueId = diskProfile.UniqueId;
		}

		/// <summary>
		/// RAWデバイス以外のディスクプロファイルを設定する
		/// </summary>
		/// <param name="r"></param>
		/// <param name="diskProfile"></param>
		protected virtual void SetNormalDiskProfile( Models.Common.v20131013.DiskProfile r, StorageProfile diskProfile )
		{
			IDatastoreLogic DsLogic = LogicFactory.Get<IDatastoreLogic>();
			r.Name = diskProfile.Name;
			// Location is turned into a full datastore path under VMServerVirtualViewPath.
			r.Datastore = DsLogic.GetDatastoreFullPath( VMServerVirtualViewPath, diskProfile.Location );
		}


		/// <summary>
		/// MachineProfileを生成する
		/// </summary>
		/// <returns></returns>
		protected override MachineProfileBase CreateMachineProfile()
		{
			return new Models.Common.v20131013.MachineProfile();
		}

		/// <summary>
		/// DiskProfileを生成する
		/// </summary>
		/// <returns></returns>
		protected override Models.Common.v20110902.DiskProfile CreateDiskProfile()
		{
			return new Models.Common.v20131013.DiskProfile();
		}
	}
}
