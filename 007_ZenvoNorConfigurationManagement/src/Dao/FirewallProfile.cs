/*
 * Persists firewall profiles together with their packet filtering rules and their links to
 * firewall settings. Create, Update and Delete wrap the base Element operations and use the
 * session's PacketFilteringProfile and FirewallSettingRelation DAOs for the dependent rows. Every
 * rule that is written gets FirewallProfileId set to its profile's Identifier. The reads
 * (Enumerate, Read and Enumerate by setting) go through ReadRules, so a returned profile carries
 * its rules. Connect writes setting-to-profile relation rows with a caller-given number.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.FirewallProfileTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// ファイアウォールプロファイルDBアクセスクラス
	/// </summary>
	public class FirewallProfile : Element<ZenvoNor.Model.FirewallProfile>
	{
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="session">assignはAssign.cs</param>
		internal FirewallProfile(Transaction session)
			: base(session)
		{
			this.TableAdapter = session.GetAdapter<TBL_FirewallProfileTableAdapter>();
		}

		/// <summary>
		/// ファイアウォールプロファイルモデルを作成する
		/// </summary>
		/// <param name="model">ファイアウォールプロファイルモデル</param>
		public override void Create(ZenvoNor.Model.FirewallProfile model)
		{
			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

			// The profile row is written first, and its rules follow, each pointing back through
			// FirewallProfileId.
			base.Create(model);

			this.ModifyModel(delegate
				{
					PacketFilteringProfile packetFilteringProfile = this.Session.GetDao<PacketFilteringProfile>();
					this.CreatePacketFilteringProfiles(packetFilteringProfile, model);
				});
		}

		/// <summary>
		/// ファイアウォールプロファイルモデルを更新する
		/// </summary>
		/// <param name="model">ファイアウォールプロファイルモデル</param>
		public override void Update(ZenvoNor.Model.FirewallProfile model)
		{
			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

			this.ModifyModel(delegate
			{
		        // DBのパケットフィルタリングプロファイルを全て削除し、更新対象の内容で作成し直す
				PacketFilteringProfile dao = this.Session.GetDao<PacketFilteringProfile>();
				// The rules are copied into a List first, so every current rule is read before any
				// of them is deleted.
				List<ZenvoNor.Model.PacketFilteringProfile> remainProfiles = new List<ZenvoNor.Model.PacketFilteringProfile>(dao.Enumerate(model));
				remainProfiles.ForEach(delegate(ZenvoNor.Model.PacketFilteringProfile ramainProfile)
					{
						dao.Delete(ramainProfile);
					});

				// Rules are rewritten wholesale from model.PacketFilteringProfiles. If the model
				// holds 3 rules and the database holds 5, all 5 are deleted and 3 are inserted; an
				// empty list leaves the profile with no rules.
				this.CreatePacketFilteringProfiles(dao, model);
			});

			// The profile row itself is updated only after its rules have been rewritten.
			base.Update(model);
		}

		/// <summary>
		/// ファイアウォールプロファイルモデルを削除する
		/// </summary>
		/// <param name="model">ファイアウォールプロファイルモデル</param>
		public override void Delete(ZenvoNor.Model.FirewallProfile model)
		{
			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

			this.ModifyModel(delegate
			{
				// Relations and rules are removed before base.Delete removes the profile row, so
				// no relation or rule row is left naming a deleted profile.
				this.DeleteFirewallSettingRelation(model);
				this.DeletePacketFilteringProfile(model);
			});

			base.Delete(model);
		}

		/// <summary>
		/// ファイアウォールプロファイルモデルを、そのパケットフィルタリングプロファイルとともに列挙する
		/// (Update writes a profile's rules again from its model, so a profile is read with them).
		/// </summary>
		/// <returns>ファイアウォールプロファイルモデルの列挙</returns>
		public override IEnumerable<ZenvoNor.Model.FirewallProfile> Enumerate()
		{
			// The base result is materialized into a List so that ReadRules fills the same model
			// instances that are returned.
			List<ZenvoNor.Model.FirewallProfile> profiles = new List<ZenvoNor.Model.FirewallProfile>(base.Enumerate());
			profiles.ForEach(this.ReadRules);
			return profiles;
		}

		/// <summary>
		/// A firewall profile with its packet filtering rules, as Enumerate() reads them (053 QueryFirewallProfile,
		/// the console's edit form, reads a profile here).
		/// </summary>
		public override ZenvoNor.Model.FirewallProfile Read(Guid elementId)
		{
			ZenvoNor.Model.FirewallProfile profile = base.Read(elementId);
			// Read can return null for an unknown id. Rules are loaded only for a profile that was
			// found, and null is passed through.
			if (profile != null)
			{
				this.ReadRules(profile);
			}
			return profile;
		}

		/// <summary>
		/// Adds a profile's packet filtering rules to its model.
		/// </summary>
		private void ReadRules(ZenvoNor.Model.FirewallProfile profile)
		{
			// Rules are appended without clearing, so this relies on the profile coming straight
			// from a read; calling it twice on one model would list each rule twice.
			foreach (ZenvoNor.Model.PacketFilteringProfile rule in new List<ZenvoNor.Model.PacketFilteringProfile>(this.Session.GetDao<PacketFilteringProfile>().Enumerate(profile)))
			{
				profile.PacketFilteringProfiles.Add(rule);
			}
		}

		/// <summary>
		/// 指定したファイアウォール設定に関連付けられた
		/// ファイアウォールプロファイルモデルを列挙する
		/// </summary>
		/// <param name="model">ファイアウォール設定モデル</param>
		/// <returns>ファイアウォールプロファイルモデルの列挙</returns>
		public IEnumerable<ZenvoNor.Model.FirewallProfile> Enumerate(ZenvoNor.Model.FirewallSetting model)
		{
			// with their packet filtering rules, as Enumerate() reads them (a network's REST reply and the setting's
			// update, which rewrites the rules from the model, read them here)
			List<ZenvoNor.Model.FirewallProfile> profiles = new List<ZenvoNor.Model.FirewallProfile>(this.EnumerateModel<ZenvoNor.Model.FirewallProfile>(delegate
					{
						Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

						return ((TBL_FirewallProfileTableAdapter)this.TableAdapter).Enumerate(model);
					}));
			// As in Enumerate(), the list is materialized so the rules land on the returned
			// instances.
			profiles.ForEach(this.ReadRules);
			return profiles;
		}

		/// <summary>
		/// ファイアウォールプロファイルとファイアウォール設定の関連付けを行う
		/// </summary>
		/// <param name="model">指定したファイアウォール設定モデル</param>
		/// <param name="list">ファイアウォールプロファイルモデルのリスト</param>
		/// <param name="number">ファイアウォールプロファイル適用順</param>
		public void Connect(ZenvoNor.Model.FirewallSetting model, IEnumerable<ZenvoNor.Model.FirewallProfile> list, int number)
		{
			this.ModifyModel(delegate
			{
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

				// Each profile in the list gets its own relation row, all sharing the same number;
				// an empty list writes nothing.
				this.CreateFirewallSettingRelation(model, list, number);
			});
		}

		/// <summary>
		/// パケットフィルタリングプロファイルを作成する
		/// </summary>
		/// <param name="dao">パケットフィルタリングプロファイルDAO</param>
		/// <param name="model">FirewallProfileモデル</param>
		private void CreatePacketFilteringProfiles(PacketFilteringProfile dao, ZenvoNor.Model.FirewallProfile model)
		{
			foreach (ZenvoNor.Model.PacketFilteringProfile packetFilteringProfile in model.PacketFilteringProfiles)
			{
				// The rule is pointed at this profile before insert, overwriting any
				// FirewallProfileId it carried, so rules taken from another profile are stored
				// under this one.
				packetFilteringProfile.FirewallProfileId = model.Identifier;
				dao.Create(packetFilteringProfile);
			}
		}

		/// <summary>
		/// パケットフィルタリングプロファイルを削除する
		/// </summary>
		/// <param name="model">Firewallプロファイルモデル</param>
		private void DeletePacketFilteringProfile(ZenvoNor.Model.FirewallProfile model)
		{
			// 対象のパケットフィルタリングプロファイルを削除する
			PacketFilteringProfile packetFileringProfileDao = this.Session.GetDao<PacketFilteringProfile>();
			foreach (ZenvoNor.Model.PacketFilteringProfile packetFilteringProfile in packetFileringProfileDao.Enumerate(model))
			{
				packetFileringProfileDao.Delete(packetFilteringProfile);
			}
		}

		/// <summary>
		/// Firewall設定リレーションを作成する
		/// </summary>
		/// <param name="model">指定したファイアウォール設定モデル</param>
		/// <param name="list">ファイアウォールプロファイルモデルのリスト</param>
		/// <param name="number">ファイアウォールプロファイル適用順</param>
		private void CreateFirewallSettingRelation(ZenvoNor.Model.FirewallSetting model, IEnumerable<ZenvoNor.Model.FirewallProfile> list, int number)
		{
			// ファイアウォール設定リレーションを作成する
			FirewallSettingRelation relDao = this.Session.GetDao<FirewallSettingRelation>();

			foreach (ZenvoNor.Model.FirewallProfile profile in list)
			{
				ZenvoNor.Model.FirewallSettingRelation relation =
					new ZenvoNor.Model.FirewallSettingRelation(model.Identifier, profile.Identifier);
				// Every relation written in one call shares this number. FirewallSetting passes a
				// single-profile list on each call so that each profile gets its own position.
				relation.RuleNumber = number;
				relDao.Create(relation);
			}
		}

		/// <summary>
		/// Firewall設定リレーションを削除する
		/// </summary>
		private void DeleteFirewallSettingRelation(ZenvoNor.Model.FirewallProfile model)
		{
			// Firewallに関係するリレーションを削除する
			FirewallSettingRelation relDao = this.Session.GetDao<FirewallSettingRelation>();
			// DeleteRelated matches the id against both relation columns, so passing a profile id
			// clears every relation that names this profile.
			relDao.DeleteRelated(model.Identifier);
		}

		/// <summary>
		/// 変更するデータかどうか取得する
		/// </summary>
		private bool IsModifyData(ZenvoNor.Model.FirewallProfile model, List<ZenvoNor.Model.PacketFilteringProfile> remainProfiles)
		{
			foreach (ZenvoNor.Model.PacketFilteringProfile packetFilteringProfile in model.PacketFilteringProfiles)
			{
				// Identitiferが存在しなかったら変更
				if (packetFilteringProfile.Identifier == Guid.Empty)
				{
					return true;
				}

				// Remainと一致するか確認、一致しなかったら変更
				bool match = false;
				foreach (ZenvoNor.Model.PacketFilteringProfile remainProfile in remainProfiles)
				{
					if (IsMatchData(packetFilteringProfile, remainProfile))
					{
						// 一致したら変更しない
						remainProfiles.Remove(remainProfile);
						match = true;
						break;
					}
				}
				
				if (!match)
				{
					return true;
				}
			}

			return (remainProfiles.Count != 0);
		}

		/// <summary>
		/// データがマッチするか取得する 
		/// </summary>
		private bool IsMatchData(ZenvoNor.Model.PacketFilteringProfile profile, ZenvoNor.Model.PacketFilteringProfile remainProfile)
		{
			return profile.Number == remainProfile.Number
				&& profile.Protocol == remainProfile.Protocol
				&& profile.IpVersion == remainProfile.IpVersion
				&& profile.SourceIpAddress == remainProfile.SourceIpAddress
				&& profile.SourcePort == remainProfile.SourcePort
				&& profile.DestinationIpAddress == remainProfile.DestinationIpAddress
				&& profile.DestinationPort == remainProfile.DestinationPort
				&& profile.Handling == remainProfile.Handling;
		}

	}
}
