/*
 * Fetches the pair of source and target scenarios of a duplication, keyed by the target scenario's
 * identifier or by the scenario object. Both Read overloads check their input and read through the
 * Duplicate DAO of a transaction from Cmdb.Default. They dispose that transaction and then return
 * the model through TryInvoke and an as cast.
 */
using System;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.DataAccess
{
    public class Duplicate : DataAccessBase<Model.Duplicate, Model.DuplicateCollection>
    {
        /// <summary>
        /// 複製元、複製先のシナリオ集合を取得します。
        /// </summary>
        /// <param name="targetId">複製先のシナリオの識別子</param>
        /// <returns>複製元、複製先のシナリオ集合</returns>
        public static Model.Duplicate Read(Guid targetId)
        {
            return TryInvoke(new ModifyCommand(() =>
            {
                // An empty Guid is refused with ArgumentNullException before a transaction is
                // opened.
                if (targetId == Guid.Empty)
                {
                    throw new ArgumentNullException("targetId");
                }
                Model.Duplicate duplicate;
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    Dao.Duplicate duplicateDao = transaction.GetDao<Dao.Duplicate>();
                    duplicate = duplicateDao.Read(targetId);
                }
                return duplicate;
            })) as Model.Duplicate;
        }

        /// <summary>
        /// 複製元、複製先のシナリオ集合を取得します。
        /// </summary>
        /// <param name="scenario">複製先のシナリオ</param>
        /// <returns>複製元、複製先のシナリオ集合</returns>
        public static Model.Duplicate Read(Model.Scenario scenario)
        {
            return TryInvoke(new ModifyCommand(() =>
            {
                if (scenario == null)
                {
                    throw new ArgumentNullException("scenario");
                }
                // Unlike the Guid overload, this one also requires a non-null scenario to have a
                // set Identifier. The message is Resource.NOT_APPOINT_IDENTIFIER filled with the
                // property path.
                if (scenario.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(Resource.NOT_APPOINT_IDENTIFIER, "scenario.Identifier"));
                }
                Model.Duplicate duplicate;
                // Starting at null lets the finally block skip Dispose when GetTransaction itself
                // throws, while a failure in the DAO read still releases the transaction, as the
                // using block does in the other overload.
                Transaction transaction = null;
                try
                {
                    transaction = Cmdb.Default.GetTransaction();

                    Dao.Duplicate duplicateDao = transaction.GetDao<Dao.Duplicate>();
                    duplicate = duplicateDao.Read(scenario);
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
                return duplicate;
            })) as Model.Duplicate;
        }
    }
}
