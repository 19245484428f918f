/*
 * Reads and removes overlay VLAN setting rows, found by identifier, by device VLAN or by virtual
 * network scope. The DeviceVlanFlag property decides whether each loaded setting also gets its
 * device VLANs appended to PortGroupList through the DeviceVlan DAO. With the flag off, the lists
 * are left as the adapter returned them. The two Delete overloads first find the settings, then
 * clear their device VLAN relations, and then pass each setting to the inherited Delete. Because
 * the flag is instance state, it stays in effect for later calls on the same DAO.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// ---------------------------------------------
    /// <summary>
    /// オーバレイ型VLAN設定 取得・更新処理
    /// </summary>
    public class OverlayVlanSetting : Element<Model.OverlayVlanSetting>
    {
        /// <summary>
        /// Defaults to false, so reads skip the device VLAN lookup unless a caller turns it on.
        /// </summary>
        private bool m_DeviceVlanFlag;

        internal OverlayVlanSetting(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.OverlayVlanSettingTableAdapters.TBL_OverlayVlanSettingTableAdapter>();
        }

        public bool DeviceVlanFlag
        {
            get { return m_DeviceVlanFlag; }
            set { m_DeviceVlanFlag = value; }
        }
		/// <summary>
		/// 仮想ネットワーク範囲に紐づくオーバレイ型VLAN設定情報を削除する
		/// 仮想ネットワーク範囲モデル
		/// </summary>
		public void Delete(ZenvoNor.Model.VirtualNetworkScope model_vns)
		{
			Utility.ThrowArgumentException(Utility.GetMethodName(), model_vns, "model_vns");

            //仮想ネットワーク範囲に紐づくオーバレイ型VLAN設定情報を取得
            //デバイスVLAN関連付けインスタンス
            var dao_dv = Session.GetDao<DeviceVlanRelation>();
            
            // Uses the same Enumerate that callers use, so DeviceVlanFlag applies here too.
            foreach (Model.OverlayVlanSetting child in Enumerate(model_vns))
            {
                // 既存のデータを論理削除する
                dao_dv.DeleteRelated(child.Identifier);
                // For each setting, its relations go first and then the setting row; if the scope
                // has no settings, nothing is deleted.
                base.Delete(child);
            }

		}

		/// <summary>
		/// デバイスVLANに紐づくオーバレイ型VLAN設定情報を削除する
		/// デバイスVLANモデル
		/// </summary>
		public void Delete(ZenvoNor.Model.DeviceVlan model_dv)
		{
			Utility.ThrowArgumentException(Utility.GetMethodName(), model_dv, "model_dv");

            //デバイスVLAN関連付けインスタンス
            var dao_dv = Session.GetDao<DeviceVlanRelation>();
            
            //デバイスVLANに紐づくオーバレイ型VLAN設定情報を取得
            Model.OverlayVlanSetting child = ((Adapter.OverlayVlanSettingTableAdapters.TBL_OverlayVlanSettingTableAdapter)TableAdapter).ReadByDeviceVlan(model_dv.Identifier);

            // The adapter returns a single setting or null; on null, nothing is deleted and no
            // error is raised.
            if (child != null)
            {
                // 既存のデータを論理削除する
                dao_dv.DeleteRelated(child.Identifier);
                base.Delete(child);
            }
		}

        /// <summary>
		/// オーバレイ型VLAN設定情報を取得する
		/// 識別子
		/// </summary>
		public override ZenvoNor.Model.OverlayVlanSetting Read(System.Guid identifier)
        {
            return ReadModel<Model.OverlayVlanSetting>(
				() =>
				{
					// A null result is returned unchanged, and the device VLAN lookup is skipped.
					Model.OverlayVlanSetting ret = ((Adapter.OverlayVlanSettingTableAdapters.TBL_OverlayVlanSettingTableAdapter)TableAdapter).Read(identifier);
					DeviceVlan dao = Session.GetDao<DeviceVlan>();

                    if (DeviceVlanFlag && ret != null)
                    {
                        foreach (Model.DeviceVlan child2 in dao.Enumerate(ret))
                        {
                            // Example: with the flag on and two device VLANs listed for the
                            // setting, each is passed to Utility.Append in turn, after whatever
                            // PortGroupList already held.
                            ret.PortGroupList = Utility.Append(ret.PortGroupList, child2);
                        }
                    }
					return ret;
				});
		}

		/// <summary>
		/// オーバレイ型VLAN設定情報を取得する
		/// デバイスVLANモデル
		/// </summary>
		public ZenvoNor.Model.OverlayVlanSetting Read(ZenvoNor.Model.DeviceVlan model_dv)
		{
			return ReadModel<Model.OverlayVlanSetting>(
				() =>
				{
					// This check runs inside the delegate, before model_dv.Identifier is read.
					Utility.ThrowArgumentException(Utility.GetMethodName(), model_dv, "model_dv");
					DeviceVlan dao = Session.GetDao<DeviceVlan>();
					Model.OverlayVlanSetting ret = ((Adapter.OverlayVlanSettingTableAdapters.TBL_OverlayVlanSettingTableAdapter)TableAdapter).ReadByDeviceVlan(model_dv.Identifier);

                    if (ret != null)
                    {
                        if (DeviceVlanFlag)
                        {
                            foreach (Model.DeviceVlan child2 in dao.Enumerate(ret))
                            {
                                ret.PortGroupList = Utility.Append(ret.PortGroupList, child2);
                            }
                        }
                    }

					return ret;
				});
		}

		/// <summary>
		/// オーバレイ型VLAN設定情報一覧を取得する
		/// 仮想ネットワーク範囲モデル
		/// </summary>
		public IEnumerable<ZenvoNor.Model.OverlayVlanSetting> Enumerate(ZenvoNor.Model.VirtualNetworkScope model_vns)
		{
			return EnumerateModel<Model.OverlayVlanSetting>(
				() =>
				{
					Utility.ThrowNullException(Utility.GetMethodName(), model_vns, "model_vns");

					// 戻り値
					List<Model.OverlayVlanSetting> result = new List<Model.OverlayVlanSetting>();
					DeviceVlan dao = Session.GetDao<DeviceVlan>();

					// 仮想ネットワーク範囲に紐づくオーバレイ型VLAN設定情報を取得
					foreach (Model.OverlayVlanSetting child in ((Adapter.OverlayVlanSettingTableAdapters.TBL_OverlayVlanSettingTableAdapter)TableAdapter).EnumerateByTargetId(model_vns.Identifier))
					{
                        // The flag is checked for each row; with it off, the rows are returned
                        // exactly as the adapter built them.
                        if (DeviceVlanFlag)
                        {
                            // デバイスVLANセッティング
                            foreach (Model.DeviceVlan child2 in dao.Enumerate(child))
                            {
                                child.PortGroupList = Utility.Append(child.PortGroupList, child2);
                            }
                        }

						result.Add(child);
					}

					// The result is a fully built list rather than a deferred sequence, so the
					// adapter query has already run when the delegate returns.
					return result;
				});
        }
    }
}
