/*
 * Persists firewall settings and the ordered list of firewall profiles each setting applies.
 * Profiles flagged DirectFlag belong to the setting and are created and deleted with it; other
 * profiles are only linked. Every profile in model.FirewallProfiles gets a relation row numbered
 * by its position, starting at 1. Update skips the rebuild when the stored profile ids match the
 * model in count and order. Otherwise it deletes the direct profiles and all relations and writes
 * them again. The network-based Enumerate fills each setting's FirewallProfiles, including their
 * rules.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.FirewallSettingTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// ファイアウォール設定DBアクセスクラス
	/// </summary>
	public class FirewallSetting : Element<ZenvoNor.Model.FirewallSetting>
	{

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="session">assignはAssign.cs</param>
		internal FirewallSetting(Transaction session)
			: base(session)
		{
			this.TableAdapter = session.GetAdapter<TBL_FirewallSettingTableAdapter>();
		}

		/// <summary>
		/// ファイアウォール設定モデルを作成する
		/// </summary>
		/// <param name="model">ファイアウォール設定モデル</param>
		public override void Create(ZenvoNor.Model.FirewallSetting model)
		{
			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
			// The setting row is written before its profiles and relations.
			base.Create(model);

			this.ModifyModel(delegate
			{
				FirewallProfile dao = this.Session.GetDao<FirewallProfile>();

				// ファイアウォールプロファイルを作成する
				CreateFirewallProfiles(dao, model);
			});
		}

		/// <summary>
		/// ファイアウォール設定モデルを更新する
		/// </summary>
		/// <param name="model">ファイアウォール設定モデル</param>
		public override void Update(ZenvoNor.Model.FirewallSetting model)
		{
			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

			this.ModifyModel(delegate
			{
				FirewallProfile dao = this.Session.GetDao<FirewallProfile>();
				List<ZenvoNor.Model.FirewallProfile> remainProfiles = new List<ZenvoNor.Model.FirewallProfile>(dao.Enumerate(model));

				FirewallSettingRelation relDao = this.Session.GetDao<FirewallSettingRelation>();

				// 変更するデータかチェックする、変更するものがなければ更新処理を抜ける
				if (this.IsModifyData(relDao, model, remainProfiles) == false)
				{
					// This return only leaves the delegate, so base.Update below still writes the
					// setting row even when the profile list is unchanged.
					return;
				}
				
				// Directのプロファイルとリレーションを削除し、プロファイルとリレーションを作成し直す
				this.DeleteDirectProfile(dao, model);
				relDao.DeleteRelated(model.Identifier);
				this.CreateFirewallProfiles(dao, model);
			});

			base.Update(model);
		}

		/// <summary>
		/// ファイアウォール設定モデルを削除する
		/// </summary>
		/// <param name="model">ファイアウォール設定モデル</param>
		public override void Delete(ZenvoNor.Model.FirewallSetting model)
		{
			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

			this.ModifyModel(delegate
			{
				FirewallProfile firewallProfileDao = this.Session.GetDao<FirewallProfile>();

				// 対象のFirewallプロファイルを削除する
				DeleteDirectProfile(firewallProfileDao, model);

				// Firewallに関係するリレーションを削除する
				FirewallSettingRelation relDao = this.Session.GetDao<FirewallSettingRelation>();
				// This runs after the direct profiles are gone and clears the remaining relation
				// rows of this setting, including links to shared profiles, which themselves stay.
				relDao.DeleteRelated(model.Identifier);
			});

			base.Delete(model);
		}

		/// <summary>
		/// ネットワークに関連したファイアウォール設定モデルを列挙する
		/// </summary>
		/// <param name="model">指定したネットワークモデル</param>
		/// <returns>ファイアウォール設定モデルの列挙</returns>
		public IEnumerable<ZenvoNor.Model.FirewallSetting> Enumerate(ZenvoNor.Model.Network model)
		{
			// with their firewall profiles: a network setting written back (the shell's network commands, REST) keeps
			// them, where Update rebuilt the relations from an empty list
			List<ZenvoNor.Model.FirewallSetting> settings = new List<ZenvoNor.Model.FirewallSetting>(this.EnumerateModel<ZenvoNor.Model.FirewallSetting>(delegate
					{
						Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

						return ((TBL_FirewallSettingTableAdapter)this.TableAdapter).Enumerate(model);
					}));
			FirewallProfile dao = this.Session.GetDao<FirewallProfile>();
			foreach (ZenvoNor.Model.FirewallSetting setting in settings)
			{
				// dao.Enumerate(setting) also loads each profile's rules, so a setting comes back
				// with its profiles and their rules.
				foreach (ZenvoNor.Model.FirewallProfile profile in dao.Enumerate(setting))
				{
					// Profiles are appended without clearing, which relies on the settings being
					// freshly read from the adapter above.
					setting.FirewallProfiles.Add(profile);
				}
			}
			return settings;
		}

		/// <summary>
		/// ファイアウォールプロファイルに関連したファイアウォール設定モデルを列挙する
		/// </summary>
		/// <param name="model">指定したファイアウォールプロファイルモデル</param>
		/// <returns>ファイアウォール設定モデルの列挙</returns>
		public IEnumerable<ZenvoNor.Model.FirewallSetting> Enumerate(ZenvoNor.Model.FirewallProfile model)
		{
			return this.EnumerateModel<ZenvoNor.Model.FirewallSetting>(delegate
					{
						Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

						return ((TBL_FirewallSettingTableAdapter)this.TableAdapter).Enumerate(model);
					});
		}

		/// <summary>
		/// ファイアウォールプロファイルを作成する
		/// </summary>
		/// <param name="dao">プロファイルDAO</param>
		/// <param name="model">ファイアウォール設定モデル</param>
		private void CreateFirewallProfiles(FirewallProfile dao, ZenvoNor.Model.FirewallSetting model)
		{
			// The counter starts at 0 and is pre-incremented, so three profiles get the numbers 1,
			// 2 and 3 in list order.
			int number = 0;
			foreach (ZenvoNor.Model.FirewallProfile profile in model.FirewallProfiles)
			{
				// Non-direct profiles are taken to exist already, so only their relation is
				// written.
				if (profile.DirectFlag)
				{
					dao.Create(profile);
				}

				// 常にリレーションを作成する
				ZenvoNor.Model.FirewallProfileCollection profiles = new ZenvoNor.Model.FirewallProfileCollection();
				profiles.Add(profile);
				// A one-item collection is passed so that each profile gets its own number rather
				// than one number for all of them.
				dao.Connect(model, profiles, ++number);
			}
		}

		/// <summary>
		/// Directフラグの立っている対象のファイアウォールプロファイルを削除する
		/// </summary>
		private void DeleteDirectProfile(FirewallProfile profileDao, ZenvoNor.Model.FirewallSetting model)
		{
			List<ZenvoNor.Model.FirewallProfile> remainProfiles = new List<ZenvoNor.Model.FirewallProfile>(profileDao.Enumerate(model));

			remainProfiles.ForEach(delegate(ZenvoNor.Model.FirewallProfile profile)
				{
					if (profile.DirectFlag)
					{
						profileDao.Delete(profile);
					}
				});
		}

		/// <summary>
		/// 変更するデータかどうか取得する
		/// </summary>
		private bool IsModifyData(FirewallSettingRelation dao, ZenvoNor.Model.FirewallSetting model, List<ZenvoNor.Model.FirewallProfile> remainProfiles)
		{
			// ファイアウォールプロファイル数をチェックする
			if (model.FirewallProfiles.Count != remainProfiles.Count)
			{
				// 異なれば、変更データあり
				return true;
			}

			// ファイアウォールプロファイル生存数が同じ場合それぞれのID比較を行う
			for (int i = 0; i < model.FirewallProfiles.Count; i++)
			{
				// Ids are compared position by position against the adapter's order. A model of
				// [A, B] against stored [B, A] counts as a change, as does a new profile without a
				// matching id.
				if (model.FirewallProfiles[i].Identifier != remainProfiles[i].Identifier)
				{
					// 異なれば、変更データあり
					return true;
				}
			}

			// 変更する項目がない場合
			return false;
		}
	}
}
