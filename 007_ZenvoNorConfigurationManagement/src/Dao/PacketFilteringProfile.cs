/*
 * Reads packet filtering profile rows by their owning firewall profile or firewall setting, and
 * deletes a profile after checking it by handing it to the inherited Delete.
 */
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class PacketFilteringProfile : Element<Model.PacketFilteringProfile>
    {
        private static DaoBase<Model.PacketFilteringProfile>.ModifyCommand dll;

        internal PacketFilteringProfile(Transaction session)
            : base(session)
        {
            // The adapter is stored in the inherited TableAdapter field and cast back to its
            // concrete type in each Enumerate method.
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.PacketFilteringProfileTableAdapters.TBL_PacketFilteringProfileTableAdapter>();
        }

        /// <summary>
        /// 削除する（継承）
        /// </summary>
        public override void Delete(ZenvoNor.Model.PacketFilteringProfile model)
        {
            // A null model throws here, before any ModifyModel call or the base delete.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            ModifyModel(
                () =>
                {
                    
                }
            );

            base.Delete(model);
        }

		/// <summary>
		/// パケットフィルタリングプロファイル情報一覧を取得する。
		/// パケットフィルタリングプロファイル識別子
		/// </summary>
		public IEnumerable<ZenvoNor.Model.PacketFilteringProfile> Enumerate(ZenvoNor.Model.FirewallProfile model)
		{
			// The two Enumerate overloads are chosen by the static type of model, so a null
			// argument must still be typed for the compiler to pick one.
			return EnumerateModel<Model.PacketFilteringProfile>(
				() =>
				{
					Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
					return ((Adapter.PacketFilteringProfileTableAdapters.TBL_PacketFilteringProfileTableAdapter)TableAdapter).Enumerate(model);
				});
		}
        /// <summary>
        /// パケットフィルタリングプロファイル情報一覧を取得する。
        /// パケットフィルタリング情報識別子
        /// </summary>
        public IEnumerable<ZenvoNor.Model.PacketFilteringProfile> Enumerate(ZenvoNor.Model.FirewallSetting model)
        {
            return EnumerateModel<Model.PacketFilteringProfile>(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    return ((Adapter.PacketFilteringProfileTableAdapters.TBL_PacketFilteringProfileTableAdapter)TableAdapter).Enumerate(model);
                });
        }
    }
}
