/*
 * Makes a chosen image the default image of a software template by pointing the template's
 * ScenarioImageId at it. InvokeImpl reserves the template through LockResource, then reads and
 * checks the template and the image, updates and commits in one transaction. The reservation is
 * released in finally whether or not that succeeded. The event log entry is written only after a
 * successful commit, because any exception leaves InvokeImpl before it.
 */
using System;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using DfDao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	class ChangeDefaultImage : OperationContract<object>
	{
		private const string softwareIdParamKey = "softwareId";
		private const string scenarioImageIdParamKey = "scenarioImageId";

		/// <summary>
		/// 操作を実行する権限を取得します。
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.OperationGroup; }
		}

		/// <summary>
		/// アイテム画面で行った操作をイベントログに登録するかどうかを示す値を取得します。
		/// </summary>
		protected sealed override bool UseEvent
		{
			// Sealed, so subclasses cannot turn off event logging for this operation.
			get { return true; }
		}

		/// <summary>
		/// 他のイメージをデフォルトのイメージにするコンストラクタです。
		/// </summary>
		/// <param name="softwareId">イメージを変更するソフトウェアID</param>
		/// <param name="scenarioImageId">デフォルトのイメージにするイメージID</param>
		public ChangeDefaultImage(Guid softwareId, Guid scenarioImageId)
		{
			this.ParameterList[softwareIdParamKey] = softwareId;
			this.ParameterList[scenarioImageIdParamKey] = scenarioImageId;
		}

		/// <summary>
		/// デフォルトのイメージを変更します。
		/// </summary>
		protected override object InvokeImpl()
		{
            Guid softwareId = (Guid)this.ParameterList[softwareIdParamKey];

            // リソース解放ロックは対象ソフトウェア分
            Guid[] targetIds = new Guid[] { softwareId };

			Guid newId = (Guid)this.ParameterList[scenarioImageIdParamKey];
			string scenarioName = string.Empty;

            // The reservation is taken before the transaction opens and covers only the software
            // ID, not the image.
            Model.Reservation[] reservations = LockResource(targetIds);

            try
            {
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    DfDao.Scenario scenarioDao = tran.GetDao<DfDao.Scenario>();
                    DfDao.ScenarioImage scenarioImageDao = tran.GetDao<DfDao.ScenarioImage>();

                    // Template （Software のこと）の取得
                    Model.Scenario scenario = scenarioDao.Read(softwareId);

                    if (scenario == null)
                    {
                        throw new ArgumentException(
                            String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageSoftwareNotFound));
                    }

                    // Only templates with the Software flag may have their default changed; the
                    // message names "Software" rather than the template itself.
                    if ((scenario.Type & ScenarioType.Software) != ScenarioType.Software)
                    {
                        throw new ArgumentException(
                            String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageSpecifyNotUsed, "Software"));
                    }

                    // ScenarioImage の取得
                    ScenarioImage scenarioImage = scenarioImageDao.Read(newId);
                    if (scenarioImage == null)
                    {
                        throw new ArgumentException(
                            String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Image"));
                    }

                    // The image only has to exist for the change to go ahead. scenarioName is
                    // captured here so the log written after the transaction can name the
                    // template.
                    scenario.ScenarioImageId = scenarioImage.Identifier;
					scenarioName = scenario.Name;
                    scenarioDao.Update(scenario);
                    tran.Commit();
                }
            }
            finally
            {
                // リソース解放
                this.UnlockResource(reservations);
            }


			// イベントログを記録する
			this.InformationLog(EventHistoryLevel.High,
				ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetTemplate, scenarioName, Resource.ActionEdit));

			// Returns null because the operation has no result value.
			return null;
		}
	}
}
