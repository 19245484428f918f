/*
 * Acquires a resource lock through a lock agent, retrying while the lock cannot be obtained. The
 * PartBase overload logs the caller's part name and then uses that part's LockTarget as the agent.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ActionSequence.Parts
{
    class PartsUtility
    {
        /// <summary>
        /// LockResourceを必要回数のリトライを行いロックする。
        /// 指定回数ロックに失敗した場合例外を通知する。
        /// </summary>
        /// <param name="caller">ロックを行うActionSequence部品</param>
        /// <param name="id">ロックするリソースのID</param>
        /// <param name="action">取得するロックの種類</param>
        /// <param name="dblock">True:設計データをロックする、False:更新情報をロックする</param>
        public static void LockResourceWithRetry(PartBase caller, Guid id, ASLockManager.LockAction action, bool dblock)
        {
            PartsLog.Logger(DLevel.INFO, "caller = {0}", caller.PartsName);
            LockResourceWithRetry(caller.LockTarget, id, action, dblock);
        }

        /// <summary>
        /// LockResourceを必要回数のリトライを行いロックする。
        /// 指定回数ロックに失敗した場合例外を通知する。
        /// </summary>
        /// <param name="agent">ロックを行うActionSequence部品が持っているLockAgent</param>
        /// <param name="id">ロックするリソースのID</param>
        /// <param name="action">取得するロックの種類</param>
        /// <param name="dblock">True:設計データをロックする、False:更新情報をロックする</param>
        public static void LockResourceWithRetry(LockAgent agent, Guid id, ASLockManager.LockAction action, bool dblock)
        {
            // With count starting at 0 and the check at >= 30, a lock that never frees is tried 31
            // times with 30 one-second waits, about 30 seconds, before the last exception is
            // rethrown.
            int count = 0;
            PartsLog.Logger(DLevel.INFO, "Request lock request guid = {0}", id.ToString());
            while (true)
            {
                try
                {
                    // Only LockResourceException and ReserveResourceException are retried; any
                    // other exception leaves the loop at once.
                    agent.LockResource(id, action, dblock);
                    break;
                }
                catch (LockResourceException)
                {
                    //ロック取得失敗
                    if (count >= 30)
                    {
                        //リトライ回数上限を超えた場合リトライ回数超過を通知する。
                        throw;
                    }
                }
                catch (ReserveResourceException)
                {
                    if (count >= 30)
                    {
                        //リトライ回数上限を超えた場合リトライ回数超過を通知する。
                        throw;
                    }
                }

                PartsLog.Logger(DLevel.INFO, "Resource conflict, waiting.");
                // The calling thread is blocked for one second between attempts.
                System.Threading.Thread.Sleep(1000);
                count++;
            }
        }
    }
}
