/*
 * Exposes static lookups of Model.Manager records, each keyed by a related model object, an
 * identifier or a ManagerType. Every method takes the same path: it builds an anonymous delegate,
 * hands it to the inherited TryInvoke wrapped in a ModifyCommand, and casts whatever TryInvoke
 * returns with 'as'. Inside the delegate, the argument is checked first. Then a transaction is
 * opened from Cmdb.Default and the Manager DAO is fetched from it. The results are copied out
 * before the transaction is disposed. The class keeps no state of its own, so the methods can be
 * called in any order.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ConfigurationManagement = ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// Managerデータアクセスクラス
    /// </summary>
    public class Manager : DataAccessBase<Model.Manager, ZenvoNor.Model.ManagerCollection>
    {
        #region メソッド

        #region Enumarate

        /// <summary>
        /// Filters in memory rather than asking the DAO for a type: it walks the whole list
        /// returned by the inherited parameterless Enumerate and keeps only entries whose Type
        /// equals the argument. For example, if that list holds three managers and two carry the
        /// requested type, the delegate returns a collection of two. If none match, the delegate
        /// returns an empty collection rather than null. No transaction is opened here; all data
        /// access happens inside the inner Enumerate call.
        /// </summary>
        public static ManagerCollection Enumerate(ManagerType type)
        {
            // The lookup runs only as the body of the delegate passed to TryInvoke. Apart from
            // casting the result, this method does no work outside it.
            object result = TryInvoke(new ModifyCommand(
                delegate
                {
                    ManagerCollection managerCollection = new ManagerCollection();
                    foreach (Model.Manager manager in Enumerate())
                    {
                        if (manager.Type == type)
                        {
                            managerCollection.Add(manager);
                        }
                    }

                    return managerCollection;
                }));

            // 'as' turns a result that is not a ManagerCollection, including null, into null
            // instead of raising InvalidCastException, so callers must be ready for a null return.
            return result as ManagerCollection;
        }

        /// <summary>
        /// 物理グループ情報を指定して、管理対象コンポーネント情報一覧を取得する。
        /// </summary>
        /// <param name="physicalGroup">物理グループ情報</param>
        /// <returns>管理対象コンポーネント情報一覧</returns>
        public static ManagerCollection Enumerate(Model.PhysicalGroup physicalGroup)
        {
            object result = TryInvoke(new ModifyCommand(
                delegate
                {
                    // Both argument checks run inside the delegate, not before TryInvoke is
                    // called. The exceptions are therefore raised within TryInvoke, and how they
                    // reach the caller depends on it.
                    if (physicalGroup == null)
                    {
                        throw new ArgumentNullException("physicalGroup");
                    }

                    // A non-null group whose Identifier is Guid.Empty is rejected as well, before
                    // any transaction is opened. The message comes from the NOT_APPOINT_IDENTIFIER
                    // resource, formatted with the property path as its only argument.
                    if (physicalGroup.Identifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "physicalGroup.Identifier"));
                    }

                    ManagerCollection managerCollection = new ManagerCollection();

                    // Results are copied into managerCollection inside the using block, so the
                    // DAO's sequence is read to the end while the transaction is still open.
                    // Returning that sequence directly could delay reading until after disposal if
                    // it is produced lazily.
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.Manager dao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();

                        foreach (Model.Manager manager in dao.Enumerate(physicalGroup))
                        {
                            managerCollection.Add(manager);
                        }
                    }

                    return managerCollection;
                }));

            return result as ManagerCollection;
        }

        /// <summary>
        /// 物理サーバ情報を指定して、管理対象コンポーネント情報一覧を取得する。
        /// </summary>
        /// <param name="machine">物理サーバ情報</param>
        /// <returns>管理対象コンポーネント情報一覧</returns>
        public static ManagerCollection Enumerate(Model.Machine machine)
        {
            object result = TryInvoke(new ModifyCommand(
                delegate
                {
                    if (machine == null)
                    {
                        throw new ArgumentNullException("machine");
                    }

                    if (machine.Identifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "machine.Identifier"));
                    }

                    ManagerCollection managerCollection = new ManagerCollection();

                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.Manager dao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();

                        foreach (Model.Manager manager in dao.Enumerate(machine))
                        {
                            managerCollection.Add(manager);
                        }
                    }

                    return managerCollection;
                }));

            return result as ManagerCollection;
        }

        /// <summary>
        /// Unlike Enumerate(ManagerType), the type filter is passed to the DAO together with the
        /// machine rather than applied in memory over every manager. The machine gets the same null
        /// and empty-identifier checks as the single-argument overload; type itself is not
        /// validated.
        /// </summary>
        public static ManagerCollection Enumerate(Model.Machine machine, ManagerType type)
        {
            object result = TryInvoke(new ModifyCommand(
                  delegate
                  {
                      if (machine == null)
                      {
                          throw new ArgumentNullException("machine");
                      }

                      if (machine.Identifier == Guid.Empty)
                      {
                          throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "machine.Identifier"));
                      }

                      ManagerCollection managerCollection = new ManagerCollection();

                      using (Transaction transaction = Cmdb.Default.GetTransaction())
                      {
                          ConfigurationManagement.Dao.Manager dao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();

                          // The DAO receives both arguments in one call, so only managers matching
                          // machine and type together come back; an empty result yields an empty
                          // collection.
                          foreach (Model.Manager manager in dao.Enumerate(machine, type))
                          {
                              managerCollection.Add(manager);
                          }
                      }

                      return managerCollection;
                  }));

            return result as ManagerCollection;
        }


        /// <summary>
        /// シナリオ情報を指定して、管理対象コンポーネント情報一覧を取得する。
        /// </summary>
        /// <param name="scenario">シナリオ情報</param>
        /// <returns>管理対象コンポーネント情報一覧</returns>
        public static ManagerCollection Enumerate(Model.Scenario scenario)
        {
            object result = TryInvoke(new ModifyCommand(
                delegate
                {
                    if (scenario == null)
                    {
                        throw new ArgumentNullException("scenario");
                    }

                    if (scenario.Identifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "scenario.Identifier"));
                    }

                    // The collection is created before the transaction opens, so a scenario with
                    // no related managers still returns an empty collection rather than null.
                    ManagerCollection managerCollection = new ManagerCollection();

                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.Manager dao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();

                        foreach (Model.Manager manager in dao.Enumerate(scenario))
                        {
                            managerCollection.Add(manager);
                        }
                    }

                    return managerCollection;
                }));

            return result as ManagerCollection;
        }

        /// <summary>
        /// 管理対象コンポーネント情報を指定して、管理対象コンポーネント情報一覧を取得する。
        /// </summary>
        /// <param name="manager">管理対象コンポーネント情報</param>
        /// <returns>管理対象コンポーネント情報一覧</returns>
        public static ManagerCollection Enumerate(Model.Manager manager)
        {
            // Takes a manager and returns the managers that the DAO relates to it. The input
            // itself is neither added to nor removed from the result here.
            object result = TryInvoke(new ModifyCommand(
                delegate
                {
                    if (manager == null)
                    {
                        throw new ArgumentNullException("manager");
                    }

                    if (manager.Identifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "manager.Identifier"));
                    }

                    ManagerCollection managerCollection = new ManagerCollection();

                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.Manager dao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();

                        // The loop variable is named responseManager because the parameter manager
                        // is still in scope inside the anonymous delegate, and C# forbids a local
                        // of the same name there.
                        foreach (Model.Manager responseManager in dao.Enumerate(manager))
                        {
                            managerCollection.Add(responseManager);
                        }
                    }

                    return managerCollection;
                }));

            return result as ManagerCollection;
        }

        #endregion

        #region Read

        /// <summary>
        /// 識別子を指定して、管理対象コンポーネント情報を取得する。
        /// </summary>
        /// <param name="id">識別子</param>
        /// <returns>管理対象コンポーネント情報</returns>
        public static Model.Manager Read(Guid id)
        {
            object result = TryInvoke(new ModifyCommand(
                delegate
                {
                    // An empty Guid is rejected with ArgumentNullException naming id, whereas the
                    // overloads taking model objects use ArgumentException for an empty
                    // identifier.
                    if (id == Guid.Empty)
                    {
                        throw new ArgumentNullException("id");
                    }

                    Model.Manager response;
                    using (Transaction transaction = ConfigurationManagement.Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.Manager dao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();

                        // Whatever dao.Read returns for this id is passed straight through and
                        // cast with 'as' by the outer method.
                        response = dao.Read(id);
                    }
                    return response;
                }));

            return result as Model.Manager;
        }

        #endregion

        #region Reload

        /// <summary>
        /// 管理対象コンポーネント情報を指定して、管理対象コンポーネント情報を再取得する。
        /// </summary>
        /// <param name="manager">管理対象コンポーネント情報</param>
        /// <returns>管理対象コンポーネント情報</returns>
        public static Model.Manager Reload(Model.Manager manager)
        {
            object result = TryInvoke(new ModifyCommand(
                delegate
                {
                    // Only the identifier is validated here, and an empty one raises
                    // ArgumentNullException before any transaction is opened.
                    if (manager.Identifier == Guid.Empty)
                    {
                        throw new ArgumentNullException("manger.Identifier");
                    }

                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.Manager dao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();

                        dao.Reload(manager);
                    }

                    // The delegate returns the very object it was given, after dao.Reload has run
                    // on it, not a new instance from the DAO. Callers holding the original
                    // reference therefore see whatever dao.Reload did to it.
                    return manager;
                }));

            return result as Model.Manager;
        }

        /// <summary>
        /// 物理サーバ情報を指定して、管理対象コンポーネント情報を取得する。
        /// </summary>
        /// <param name="machine">物理サーバ情報</param>
        /// <returns>管理対象コンポーネント情報</returns>
        public static Model.Manager Find(Model.Machine machine)
        {
            // Unlike Enumerate(Model.Machine), which collects every related manager, this asks the
            // DAO for a single manager tied to the machine and passes its answer back unchanged.
            object result = TryInvoke(new ModifyCommand(
                delegate
                {
                    if (machine == null)
                    {
                        throw new ArgumentNullException("machine");
                    }

                    if (machine.Identifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "machine.Identifier"));
                    }

                    Model.Manager response;

                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.Manager dao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();

                        // The response is assigned inside the using block but returned after it,
                        // so the transaction is disposed before the value leaves the delegate.
                        response = dao.Find(machine);
                    }

                    return response;
                }));

            return result as Model.Manager;
        }

        #endregion

        /// <summary>
        /// ディスクアレイを指定して、管理対象コンポーネント情報一覧を取得する。
        /// </summary>
        /// <param name="diskArray">ディスクアレイ情報。identifierは必須です。</param>
        /// <returns>管理対象コンポーネント情報一覧</returns>
        public static ManagerCollection Enumerate(Model.DiskArray diskArray)
        {
            object result = TryInvoke(new ModifyCommand(
                delegate
                {
                    if (diskArray == null)
                    {
                        throw new ArgumentNullException("diskarray");
                    }

                    // The same null-then-empty-identifier order applies as in the other keyed
                    // overloads, so a null disk array never reaches the Identifier access.
                    if (diskArray.Identifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "diskarray.Identifier"));
                    }

                    ManagerCollection managerCollection = new ManagerCollection();

                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.Manager dao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();

                        foreach (Model.Manager manager in dao.Enumerate(diskArray))
                        {
                            managerCollection.Add(manager);
                        }
                    }

                    return managerCollection;
                }));

            return result as ManagerCollection;
        }

        /// <summary>
        /// ネットワークデバイスに付属するManagerを取得する
        /// </summary>
        /// <param name="networkDevice">ネットワークデバイス。identifierは必須です。</param>
        /// <returns>Manager一覧</returns>
        public static ManagerCollection Enumerate(Model.NetworkDevice networkDevice)
        {
            object result = TryInvoke(new ModifyCommand(
                delegate
                {
                    if (networkDevice == null)
                    {
                        throw new ArgumentNullException("networkDevice");
                    }

                    if (networkDevice.Identifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "networkDevice.Identifier"));
                    }

                    ManagerCollection managerCollection = new ManagerCollection();

                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.Manager dao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();

                        // var takes its type from dao.Enumerate(networkDevice); each element is
                        // added to a ManagerCollection, so it must be compatible with
                        // Model.Manager.
                        foreach (var manager in dao.Enumerate(networkDevice))
                        {
                            managerCollection.Add(manager);
                        }
                    }

                    return managerCollection;
                }));

            return result as ManagerCollection;
        }

        #endregion
    }
}
