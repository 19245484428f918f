/*
 * Runs an endless polling loop that reads a license expiry date from the configuration database
 * and reports the remaining day count. Results go to the log, the event log and the management-log
 * history. The loop waits the interval GetInterval returns for the key set in the constructor.
 * Output happens only when the day count changes, and an identical error repeated over several
 * rounds is logged once.
 */
using System;
using System.Threading;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Core
{
    /// <summary>
    /// ジョブマネージャのライセンス処理クラス
    /// </summary>
    public class CheckLicense : ScheduleThreadBase
    {
        /// <summary>
        /// ライセンス処理クラス
        /// </summary>
        public CheckLicense()
            : base()
        {
            // General-parameter key GetInterval looks up; when that row is missing or unusable,
            // the 30-minute default is stored and used.
            intervalKey= "CheckLicenseIntervalKey";
            intervalDafaultMinute = 30;
        }

		/// <summary>
		/// ライセンス処理クラスの実施メソッド
		/// </summary>
		public void Invoke()
		{
			// Read once before the loop, so a changed parameter value only takes effect when
			// Invoke is called again.
			int interval = this.GetInterval();
 
			JobListener.Logger(DLevel.INFO, "start CheckLisence thread");
			int beforeCheckDate = Int32.MinValue;
			string beforeErrorMsg = "";
			try
			{
				while (true)
				{
					string outputMsg="";

					try
					{
						int afterCheckDate = CheckLicenseLimit();
						// Output Log
						if ((beforeCheckDate == Int32.MinValue) || (beforeCheckDate != afterCheckDate))
						{
							if (afterCheckDate < 100)
								JobListener.Logger(DLevel.INFO,
									String.Format("Days of the remainder of time limit ={0}", afterCheckDate.ToString(System.Globalization.CultureInfo.CurrentCulture))
									);
							
							// Days 1 to 7 raise the approaching-limit event and 0 or less raises
							// the expired event. Counts of 8 and above produce no message, so
							// nothing reaches the history block below.
							if (afterCheckDate <= 7 && afterCheckDate >= 1)
							{
								// Output Event Log and History
								outputMsg = ZenvoNor.Core.PvmEventLog.OutputEventLogAndGetMessage(
											ZenvoNor.Core.PvmEventLog.EventLogID.LicenseLimitApproaches,
											new object[]{ afterCheckDate.ToString(System.Globalization.CultureInfo.CurrentCulture) });
							}
							else if (afterCheckDate < 1)
							{
								// Output Event Log and History
								outputMsg = ZenvoNor.Core.PvmEventLog.OutputEventLogAndGetMessage(
											ZenvoNor.Core.PvmEventLog.EventLogID.LicenseLimitExpired);
							}
							beforeCheckDate = afterCheckDate;
						}
						// 前回発行チェック日付と同一の場合は更新しない

						if (!String.IsNullOrEmpty(outputMsg))
						{
							// システム履歴
							ScheduleEvent ev = new ScheduleEvent("Check License Limit", "Scheduler");
							ev.CreateEventHistory();
							ZenvoNor.DataAccess.ManagementLog.InformationLog(ev.EventNumber, EventHistoryLevel.Normal, outputMsg);

							// 発行済みのメッセージ出力
							JobListener.Logger(DLevel.INFO, outputMsg);
						}

						beforeErrorMsg = "";
					}
					catch (Exception ex)
					{
						// ライセンス確認エラー
						outputMsg = "License limit check error..." + ex.Message;
						if(beforeErrorMsg != outputMsg)
						{
							JobListener.Logger(DLevel.INFO, outputMsg);
						}
						beforeErrorMsg = outputMsg;
					}
					// ライセンス確認間隔(分)待機する
					Thread.Sleep(interval * 60 * 1000);
				}
			}
			catch
			{
			}
		}

		private static int CheckLicenseLimit()
		{
			// 最短期限のライセンスの期限を求める

			ZenvoNor.Model.License minLimitLicense;
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				ZenvoNor.ConfigurationManagement.Dao.License dao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.License>();

				minLimitLicense = dao.GetTotalLicense();

			}

			// 現在日付との差分を日単位で求める
            TimeSpan diffDate = minLimitLicense.Limit.Subtract(DateTime.Now.AddDays(-1));
			// 0:00現時点までの日数
			int minLimitDate = diffDate.Days;

			// The result is the limit minus (now minus one day), truncated to whole days. A limit
			// 2.5 days ahead gives 3.5 days, so 3. A limit 1.5 days past gives -0.5, which
			// truncates to 0 and counts as expired.
			return(minLimitDate);
		}
    }
}
