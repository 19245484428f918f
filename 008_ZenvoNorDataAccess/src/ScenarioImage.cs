/*
 * Loads scenario image records from the configuration database into new model collections, running
 * each query inside TryInvoke. Each public method checks its arguments inside the delegate, opens
 * a transaction from the default Cmdb, gets the ScenarioImage DAO from it, and copies every record
 * the DAO yields into a new collection before the transaction is disposed. The delegate's Object
 * result is cast back with as, so a result of any other type reaches the caller as null.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// The base class takes the model item type and the model collection type that these static
    /// lookups return.
    /// </summary>
    public class ScenarioImage :
        DataAccessBase<ZenvoNor.Model.ScenarioImage,
            ZenvoNor.Model.ScenarioImageCollection>
    {
        #region operator

        /// <summary>
        /// データベースからシナリオのイメージ情報を取得します。
        /// </summary>
        /// <param name="scenario">シナリオのインスタンス。</param>
        /// <returns>ScenarioImageCollectionのインスタンス。</returns>
        public static Model.ScenarioImageCollection Enumerate(Model.Scenario scenario)
        {
            Object result = TryInvoke(delegate()
            {
                if (scenario == null)
                {
                    throw new ArgumentNullException("scenario");
                }
                // A non-null scenario must also carry an identifier; Guid.Empty is rejected with a
                // message built from the resource text and the path scenario.Identifier.
                if (scenario.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(
                        String.Format(null, Resource.NOT_APPOINT_IDENTIFIER,
                            "scenario.Identifier"));
                }

                Model.ScenarioImageCollection coll = new Model.ScenarioImageCollection();

                using (ConfigurationManagement.Transaction trans =
                    ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.ScenarioImage dao =
                        trans.GetDao<ConfigurationManagement.Dao.ScenarioImage>();

                    // The DAO's sequence is fully consumed here, inside the using block, so the
                    // returned collection keeps its items after the transaction is disposed.
                    foreach (ZenvoNor.Model.ScenarioImage i in
                        dao.Enumerate(scenario))
                    {
                        coll.Add(i);
                    }
                }

                return coll;
            });
            return result as Model.ScenarioImageCollection;
        }

        /// <summary>
        /// データベースから指定されたマシン・フェーズが対象のシナリオの
        /// 適用済みイメージ情報を取得します。
        /// </summary>
        /// <param name="machine">マシンのインスタンス。</param>
        /// <param name="scenarioPoint">シナリオフェーズのインスタンス。</param>
        /// <returns>ScenarioImageCollectionのインスタンス。</returns>
        public static Model.ScenarioImageCollection EnumerateInstalled(Model.Machine machine, ScenarioPoint scenarioPoint)
        {
            Object result = TryInvoke(delegate()
            {
                if (machine == null)
                {
                    throw new ArgumentNullException("machine");
                }
                // Only the machine is checked; scenarioPoint goes to the DAO as given, null
                // included.
                if (machine.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(
                        String.Format(null, Resource.NOT_APPOINT_IDENTIFIER,
                            "machine.Identifier"));
                }

                Model.ScenarioImageCollection coll = new Model.ScenarioImageCollection();

                using (ConfigurationManagement.Transaction trans =
                    ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.ScenarioImage dao =
                        trans.GetDao<ConfigurationManagement.Dao.ScenarioImage>();

                    foreach (ZenvoNor.Model.ScenarioImage i in
                        dao.EnumerateInstalled(machine, scenarioPoint))
                    {
                        coll.Add(i);
                    }
                }

                return coll;
            });
            return result as Model.ScenarioImageCollection;
        }

        #endregion
    }

}
