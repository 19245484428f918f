/*
 * Runs a job that collects the firewall setting state and returns the job ID. InvokeImpl takes the
 * single order from GetActionOrder, pairs it with the current EventData in a Job, runs the job
 * with the IsSync mode and passes it to GetResult. When IsSync is set, GetResult rethrows the
 * first exception recorded on any action frame, so callers see the failure instead of just an ID.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Core;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ファイアウォールの設定状態を取得するクラス。(要ジョブコントロール)
    /// </summary>
    internal class CollectFirewall : JobOperation<string>
    {
        /// <summary>
        /// 権限
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.OperationAndUtility; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CollectFirewall()
            : base()
        {
        }

        /// <summary>
        /// アクションの構築に使用するアクションオーダーの取得処理
        /// </summary>
        protected override ActionOrder[] GetActionOrder()
        {
            List<ActionOrder> actOrders = new List<ActionOrder>();
            // The order is built with Guid.Empty and 0 as its two arguments; no target is named
            // here.
            ActionOrder actOrder = ActionOrder.CollectFirewallOrder(Guid.Empty, 0);

            actOrders.Add(actOrder);

            return actOrders.ToArray();
        }

        /// <summary>
        /// 本処理
        /// </summary>
        /// <returns>ジョブ要求ID</returns>
        protected override string InvokeImpl()
        {
            EventBase[] events = new EventBase[] { EventData };
            ActionOrder[] actOrders = GetActionOrder();

            // This class's GetActionOrder always returns one order, so the null return is reached
            // only if an override yields none.
            if (actOrders == null || actOrders.Length <= 0)
            {
                return null;
            }

            Job job = new Job(events, actOrders);

            OutputInformationLog();

            job.DoJob(IsSync);

            if (Logging)
            {
                Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);
            }

            return GetResult(job);
        }

        /// <summary>
        /// 戻り値の取得
        /// </summary>
        /// <param name="job">ジョブ</param>
        /// <returns>結果</returns>
        protected override string GetResult(Job job)
        {
            // 同期
            if (IsSync)
            {
                // Frames are checked in order and the first non-null HappenedException is rethrown
                // as it is, so exceptions on later frames are not reported.
                for (int i = 0; i < job.GetActionFrame().Length; i++)
                {
                    // 例外が存在する場合
                    Exception he = job.GetActionFrame()[i].HappenedException;
                    if (he != null)
                    {
                        throw he;
                    }
                }
            }

            // In asynchronous mode no frame is inspected; only the ID is returned.
            return job.JobId;
        }
    }
}
