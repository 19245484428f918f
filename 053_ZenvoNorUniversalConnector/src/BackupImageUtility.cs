/*
 * Finds the backup images for a backup software. GetBackupImagesBySoftwareId picks the first
 * manager linked to the software. GetBackupImagesByManager then finds that manager's built-in
 * backup scenario through GetBuitinBackupScenario and returns the images listed under it. Every
 * lookup that finds nothing yields an empty collection, except GetBuitinBackupScenario, which
 * returns null.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using DfDao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// バックアップイメージに関するユーティリティクラスです。
	/// </summary>
	class BackupImageUtility
	{
		/// <summary>
		/// バックアップ用ソフトウェアIDからバックアップイメージの一覧を取得します。
		/// </summary>
		/// <param name="softwareId">バックアップ用ソフトウェアID</param>
		/// <returns>バックアップイメージの一覧</returns>
		public static ScenarioImageCollection GetBackupImagesBySoftwareId(Guid softwareId)
		{
			Manager manager = null;

			if (softwareId == Guid.Empty)
			{
				// ソフトウェアが未指定であったら対応するイメージは無い
				return new ScenarioImageCollection();
			}

			// ソフトウェアIDから該当バックアップソフトウェアを取得
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				DfDao.Scenario dao = tran.GetDao<DfDao.Scenario>();
				DfDao.Manager dao2 = tran.GetDao<DfDao.Manager>();

				Model.Scenario backupSoftware = dao.Read(softwareId);
				if (backupSoftware == null)
				{
					return new ScenarioImageCollection();
				}

				// Only the first manager the DAO enumerates is used; if there is none, manager
				// stays null and an empty collection results.
				foreach (Manager targetManager in dao2.Enumerate(backupSoftware))
				{
					// 最初のマネージャを処理の最後に返す
					manager = targetManager;
					break;
				}
			}

			// バックアップイメージを取得して返す
			return GetBackupImagesByManager(manager);
		}


		/// <summary>
		/// マネージャからバックアップイメージの一覧を取得します。
		/// </summary>
		/// <param name="manager">該当バックアップマネージャ</param>
		/// <returns>バックアップイメージの一覧</returns>
		public static ScenarioImageCollection GetBackupImagesByManager(Manager manager)
		{
			ScenarioImageCollection images = new ScenarioImageCollection();

			if (manager == null)
			{
				return images;
			}

			// 該当マネージャのバックアップ用のビルトインシナリオからイメージを取得する
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				DfDao.ScenarioImage dao = tran.GetDao<DfDao.ScenarioImage>();

				// This call opens its own transaction, separate from tran, which is used here only
				// for the image DAO.
				Model.Scenario scenario = BackupImageUtility.GetBuitinBackupScenario(manager);
				if (scenario == null)
				{
					return images;
				}

				foreach (ScenarioImage image in dao.Enumerate(scenario))
				{
					// バックアップイメージを返却用リストに登録
					images.Add(image);
				}
			}
			return images;
		}


		public static Model.Scenario GetBuitinBackupScenario(Manager manager)
		{
			// ビルトインバックアップシナリオを探す
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				DfDao.Scenario dao = tran.GetDao<DfDao.Scenario>();
				foreach (Model.Scenario scenario in dao.Enumerate(manager))
				{
					// 管理対象名の先頭の'/'の前が、ビルトインバックアップシナリオ名と等しくなければ対象外
					string[] parts = scenario.ManagedName.Split('/');
					// Only the text before the first slash is compared. "System_Backup/daily" and
					// "System_Backup" both match, but "System_Backup2/x" does not; the first match
					// in enumeration order wins.
					if (parts[0] == "System_Backup")
					{
						return scenario;
					}
				}
			}
			return null;
		}

	}
}
