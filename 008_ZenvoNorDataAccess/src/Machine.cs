/*
 * Reads and updates physical-server records in the configuration database through static methods
 * that share one pattern. Each method that goes through `TryInvoke` first checks its arguments
 * inside the lambda it hands to `TryInvoke`. It then opens a transaction from `Cmdb.Default`,
 * takes the data-access objects it needs from that transaction and copies their results into a
 * fresh collection, list or dictionary. Methods that change data (moving a server to running, pool
 * or shared pool, exchanging, connecting and disconnecting) call `Commit` before the `using` block
 * disposes the transaction; reads never commit. The type checks `IsVMServer`, `IsVirtualMachine`
 * and `IsManaged` only test flags on a machine already in memory, and the storage check and the VM
 * status update are built on other public methods rather than on a transaction of their own.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// 物理サーバに関するデータベース操作を行います。
    /// </summary>
    public class Machine : DataAccessBase<Model.Machine, MachineCollection>
    {

        /// <summary>
        /// 物理サーバを列挙します。
        /// </summary>
        /// <param name="model">管理コントローラです。nullを指定した場合は、全て取得します。</param>
        /// <returns>物理サーバのコレクションです。</returns>
        public static MachineCollection Enumerate(Model.Manager model)
        {
            // The lambda's result comes back from `TryInvoke` as an object; the `as` cast turns
            // anything that is not a `MachineCollection` into null rather than throwing.
            return TryInvoke(() =>
            {
                // A new collection is built on every call, so callers can add to or change the
                // result without touching what the DAO yielded.
                MachineCollection returnItem = new MachineCollection();
                // The transaction lives only for the `using` block; the query never calls `Commit`
                // because it changes nothing.
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // The DAO is taken from this session, so its queries run inside the same
                    // transaction that is disposed below.
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    // Items are copied one by one while the session is still open, so the
                    // enumeration is fully drained before the transaction is disposed.
                    foreach (Model.Machine item in dao.Enumerate(model))
                    {
                        returnItem.Add(item);
                    }
                }
                // The collection is returned after the `using` block ends, so the caller never
                // holds anything tied to the live transaction.
                return returnItem;
            }) as MachineCollection;
        }

        /// <summary>
        /// 物理サーバを列挙します。
        /// </summary>
        /// <param name="model">物理グループです。nullを指定した場合は、全て取得します。</param>
        /// <returns>物理サーバのコレクションです。</returns>
        public static MachineCollection Enumerate(Model.PhysicalGroup model)
        {
            // Same pattern as the manager overload; the physical group, even null, is passed
            // straight to the DAO without a check here.
            return TryInvoke(() =>
            {
                MachineCollection returnItem = new MachineCollection();
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    foreach (Model.Machine item in dao.Enumerate(model))
                    {
                        returnItem.Add(item);
                    }
                }
                return returnItem;
            }) as MachineCollection;
        }

        /// <summary>
        /// 部品情報に関連する物理サーバを列挙します。
        /// </summary>
        /// <param name="model">対象となる部品情報です。nullは指定できません。</param>
        /// <returns>物理サーバのコレクションです。</returns>
        public static MachineCollection Enumerate(Model.Parts model)
        {
            // Unlike the manager and physical-group overloads, this one rejects null before any
            // transaction is opened.
            return TryInvoke(() =>
            {
                // The check runs inside the `TryInvoke` lambda, so the `ArgumentNullException` is
                // raised within `TryInvoke` and not before it is called.
                if (model == null)
                {
                    throw new ArgumentNullException("model");
                }
                MachineCollection returnItem = new MachineCollection();
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    foreach (Model.Machine item in dao.Enumerate(model))
                    {
                        returnItem.Add(item);
                    }
                }
                return returnItem;
            }) as MachineCollection;
        }

        /// <summary>
        /// ポートに関連する物理サーバを列挙します。
        /// </summary>
        /// <param name="model">対象となるポートです。nullは指定できません。</param>
        /// <returns>物理サーバのコレクションです。</returns>
        public static MachineCollection Enumerate(Model.DevicePort model)
        {
            // The port overload follows the same steps: null check, one read-only transaction,
            // then a copy of every machine the DAO yields for that port.
            return TryInvoke(() =>
            {
                if (model == null)
                {
                    throw new ArgumentNullException("model");
                }
                MachineCollection returnItem = new MachineCollection();
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    foreach (Model.Machine item in dao.Enumerate(model))
                    {
                        returnItem.Add(item);
                    }
                }
                return returnItem;
            }) as MachineCollection;
        }

        /// <summary>
        /// パーティションに関連する物理サーバを列挙します。
        /// </summary>
        /// <param name="model">対象となるパーティションです。nullは指定できません。</param>
        /// <returns>物理サーバのコレクションです。</returns>
        public static MachineCollection Enumerate(Model.DiskPartition model)
        {
            // The partition overload follows the same steps: null check, one read-only
            // transaction, then a copy of every machine the DAO yields for that partition.
            return TryInvoke(() =>
            {
                if (model == null)
                {
                    throw new ArgumentNullException("model");
                }
                MachineCollection returnItem = new MachineCollection();
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    foreach (Model.Machine item in dao.Enumerate(model))
                    {
                        returnItem.Add(item);
                    }
                }
                return returnItem;
            }) as MachineCollection;
        }

        /// <summary>
        /// 系（現用）サーバを列挙します。
        /// </summary>
        /// <returns>系（現用）サーバのコレクションです。</returns>
        public static MachineCollection EnumerateRunning()
        {
            // Takes no filter; the DAO's parameterless `EnumerateRunning` decides the scope, and
            // the result is copied into a new collection.
            return TryInvoke(() =>
            {
                MachineCollection returnItem = new MachineCollection();
                using (Transaction session = Cmdb.Default.GetTransaction())
				{
					ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
					foreach (Model.Machine item in dao.EnumerateRunning())
					{
						returnItem.Add(item);
					}
				}
                return returnItem;
            }) as MachineCollection;
        }

        /// <summary>
        /// 系（現用）サーバを列挙します。
        /// </summary>
        /// <param name="serverGroup">サーバグループです。nullは指定できません。</param>
        /// <returns>系（現用）サーバのコレクションです。</returns>
        public static MachineCollection EnumerateRunning(Model.ServerGroup serverGroup)
        {
            // Group-scoped variant; a null group is rejected before a transaction is opened.
            return TryInvoke(() =>
            {
                if (serverGroup == null)
                {
                    throw new ArgumentNullException("serverGroup");
                }
                MachineCollection returnItem = new MachineCollection();
                using (Transaction session = Cmdb.Default.GetTransaction())
				{
					ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
					foreach (Model.Machine item in dao.EnumerateRunning(serverGroup))
					{
						returnItem.Add(item);
                    }
                }
                return returnItem;
            }) as MachineCollection;
        }

        /// <summary>
        /// システム（現用）サーバを列挙します。
        /// </summary>
        /// <param name="serverGroupPath">サーバグループのパスです。nullまたは空文字列は指定できません。</param>
        /// <returns>コレクションです。</returns>
        public static MachineCollection EnumerateRunning(string serverGroupPath)
        {
            // Resolves the group from a path and lists its running machines, with the lookup and
            // the listing done in one transaction.
            return TryInvoke(() =>
            {
                // An empty string is refused the same way as null, both with
                // `ArgumentNullException`.
                if (string.IsNullOrEmpty(serverGroupPath))
                {
                    throw new ArgumentNullException("serverGroupPath");
                }
                MachineCollection returnItem = new MachineCollection();
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // The path lookup reuses this session, so the group and its machines are read
                    // inside the same transaction.
                    Model.ServerGroup serverGroup = ServerGroup.GetGroupFromPath(serverGroupPath, session);
                    // A path that matches no group is not an error here: the method returns an
                    // empty collection instead of throwing.
                    if (serverGroup != null)
                    {
                        ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                        foreach (Model.Machine item in dao.EnumerateRunning(serverGroup))
                        {
                            returnItem.Add(item);
                        }
                    }
                }
                return returnItem;
            }) as MachineCollection;
        }

        /// <summary>
        /// 予備系サーバを列挙します。
        /// </summary>
        /// <returns>予備系サーバのコレクションです。</returns>
		public static MachineCollection EnumeratePool()
        {
            // Lists machines through the DAO's parameterless `EnumeratePool`, copying each one
            // into a new collection.
            return TryInvoke(() =>
            {
                MachineCollection returnItem = new MachineCollection();
                using (Transaction session = Cmdb.Default.GetTransaction())
				{
					ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
					foreach (Model.Machine item in dao.EnumeratePool())
					{
						returnItem.Add(item);
					}
				}
                return returnItem;
            }) as MachineCollection;
        }

        /// <summary>
        /// 予備系サーバを列挙します。
        /// </summary>
        /// <param name="serverGroup">サーバグループです。nullは指定できません。</param>
        /// <returns>予備系サーバのコレクションです。</returns>
		public static MachineCollection EnumeratePool(Model.ServerGroup serverGroup)
        {
            // Group-scoped pool listing; a null group is rejected, and the DAO filters by that
            // group.
            return TryInvoke(() =>
            {
                if (serverGroup == null)
                {
                    throw new ArgumentNullException("serverGroup");
                }
                MachineCollection returnItem = new MachineCollection();
                using (Transaction session = Cmdb.Default.GetTransaction())
				{
					ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
					foreach (Model.Machine item in dao.EnumeratePool(serverGroup))
					{
						returnItem.Add(item);
                    }
                }
                return returnItem;
            }) as MachineCollection;
        }

        /// <summary>
        /// システム予備系サーバを列挙します。
        /// </summary>
        /// <param name="serverGroupPath">サーバグループのパスです。nullまたは空文字列は指定できません。</param>
        /// <returns>コレクションです。</returns>
        public static MachineCollection EnumeratePool(string serverGroupPath)
        {
            // Mirrors the path-based `EnumerateRunning`, but lists the group's pool machines
            // instead of its running ones.
            return TryInvoke(() =>
            {
                if (string.IsNullOrEmpty(serverGroupPath))
                {
                    throw new ArgumentNullException("serverGroupPath");
                }
                MachineCollection returnItem = new MachineCollection();
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // Both the path resolution and the pool query run in the same session; an
                    // unknown path yields an empty collection.
                    Model.ServerGroup serverGroup = ServerGroup.GetGroupFromPath(serverGroupPath, session);
                    if (serverGroup != null)
                    {
                        ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                        foreach (Model.Machine item in dao.EnumeratePool(serverGroup))
                        {
                            returnItem.Add(item);
                        }
                    }
                }
                return returnItem;
            }) as MachineCollection;
        }

		/// <summary>
		/// 共有サーバを列挙します。
		/// </summary>
		/// <returns>共有サーバのコレクションです。</returns>
		public static MachineCollection EnumerateSharedPool()
		{
			// Takes no filter; whatever the DAO's `EnumerateSharedPool` yields is copied into a
			// new collection inside one read-only transaction.
			return TryInvoke(() =>
			{
				MachineCollection returnItem = new MachineCollection();
				using (Transaction session = Cmdb.Default.GetTransaction())
				{
					ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
					foreach (Model.Machine item in dao.EnumerateSharedPool())
					{
						returnItem.Add(item);
					}
				}
				return returnItem;
			}) as MachineCollection;
		}

        /// <summary>
        /// MACアドレスを列挙します。
        /// </summary>
        /// <param name="machine">物理サーバです。この値はnullにできません。</param>
        /// <returns>MACアドレスのコレクション</returns>
        public static ReadOnlyCollection<string> EnumerateMacAddress(Model.Machine machine)
        {
            // The machine must be non-null; its MAC addresses are copied into a list and handed
            // out as a read-only wrapper.
            return TryInvoke(() =>
            {
                if (machine == null)
                {
                    throw new ArgumentNullException("machine");
                }
                List<string> returnItem = new List<string>();
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    // `AddRange` drains the DAO's enumeration while the session is still open.
                    returnItem.AddRange(dao.EnumerateMacAddress(machine));
                }
                // `AsReadOnly` wraps the list without copying it; the list is local, so nothing
                // else can change it.
                return returnItem.AsReadOnly();
            }) as ReadOnlyCollection<string>;
        }

        /// <summary>
        /// プライマリのMACアドレス情報を取得します。
        /// </summary>
        /// <param name="machine">物理サーバです。この値はnullにできません。</param>
        /// <returns>取得したプライマリのMACアドレス情報です。存在しない場合は、nullを返します。</returns>
        public static string GetPrimaryMacAddress(Model.Machine machine)
        {
            // A direct `(string)` cast is used here; a null result from `TryInvoke` stays null,
            // which the documented "not found" case relies on.
            return (string)TryInvoke(() =>
            {
                if (machine == null)
                {
                    throw new ArgumentNullException("machine");
                }
                string returnItem;
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    // The DAO's answer is stored in a local before the session closes, then
                    // returned outside the `using` block.
                    returnItem = dao.GetPrimaryMacAddress(machine);
                }
                return returnItem;
            });
        }

        /// <summary>
        /// 指定された識別子による物理サーバを取得します。
        /// </summary>
        /// <param name="id">取得を行う識別子です。guid.Emptyは指定できません。</param>
        /// <returns>取得した物理サーバです。存在しない場合はnullを返します。</returns>
        public static Model.Machine Read(Guid id)
        {
            // Reads one machine by identifier in a read-only transaction; the `as` cast keeps a
            // null (not found) result as null.
            return TryInvoke(() =>
            {
                // An empty identifier is rejected with `ArgumentNullException`, not
                // `ArgumentException`, even though a `Guid` cannot be null.
                if (id == Guid.Empty)
                {
                    throw new ArgumentNullException("id");
                }
                Model.Machine returnItem;
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    returnItem = dao.Read(id);
                }
                return returnItem;
            }) as Model.Machine;
        }

        /// <summary>
        /// 指定された物理サーバインスタンスを再取得します。
        /// </summary>
        /// <param name="machine">再取得を行う物理サーバのインスタンスです。</param>
        /// <returns>再取得した物理サーバのインスタンスです。値が取得できなかった場合は指定したインスタンスそのものを返します。</returns>
        public static Model.Machine Reload(Model.Machine machine)
        {
            // No null check on the machine itself: `Identifier` is read straight away, so a null
            // argument ends in a `NullReferenceException` inside `TryInvoke`.
            return TryInvoke(() =>
            {
                if (machine.Identifier == Guid.Empty)
                {
                    throw new ArgumentNullException("machine.Identifier");
                }
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    // The DAO gets the caller's own instance, and its return value is not used, so
                    // any changes it makes land on the object passed in.
                    dao.Reload(machine);
                }
                // The same reference is always returned, so `Reload(m)` and `m` are the same
                // object afterwards.
                return machine;
            }) as Model.Machine;
        }

        /// <summary>
        /// 指定されたサーバ定義属性情報から、物理サーバを取得します。
        /// </summary>
        /// <param name="serverDefinition">取得を行うサーバ定義属性情報です。nullは指定できません</param>
        /// <returns>取得した物理サーバです。存在しない場合はnullを返します。</returns>
        public static Model.Machine Read(Model.ServerDefinition serverDefinition)
        {
            // Looks up the machine tied to a server definition; a null definition is rejected and
            // a missing machine comes back as null.
            return TryInvoke(() =>
            {
                if (serverDefinition == null)
                {
                    throw new ArgumentNullException("serverDefinition");
                }
                Model.Machine returnItem;
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    returnItem = dao.Read(serverDefinition);
                }
                return returnItem;
            }) as Model.Machine;
        }

        /// <summary>
        /// 稼働状態を取得します。
        /// </summary>
        /// <param name="machine">物理サーバです。この値はnullにできません。</param>
        /// <returns>取得した稼動状態です。</returns>
        public static bool IsRunning(Model.Machine machine)
        {
            // The `(bool)` cast unboxes `TryInvoke`'s object result; a null result would throw at
            // this cast rather than read as false.
            return (bool)TryInvoke(() =>
            {
                if (machine == null)
                {
                    throw new ArgumentNullException("machine");
                }
                bool returnItem;
                using (Transaction session = Cmdb.Default.GetTransaction())
				{
					ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
					returnItem = dao.IsRunning(machine);
				}
                return returnItem;
            });
        }

        /// <summary>
        /// 物理サーバを系（現用）に移動します。
        /// </summary>
        /// <param name="machine">移動を行う物理サーバです。</param>
        /// <param name="serverGroup">物理サーバを所属させるサーバグループです。</param>
        /// <param name="serverDefinition">物理サーバに定義させたいサーバ定義属性です。</param>
        public static void ToRunning(Model.Machine machine, Model.ServerGroup serverGroup, Model.ServerDefinition serverDefinition)
        {
            // All three arguments are checked for null before the transaction opens; the lambda
            // returns `true` only so it has a value for `TryInvoke`.
            TryInvoke(() =>
            {
                if (machine == null)
                {
                    throw new ArgumentNullException("machine");
                }
                if (serverGroup == null)
                {
                    throw new ArgumentNullException("serverGroup");
                }
                if (serverDefinition == null)
                {
                    throw new ArgumentNullException("serverDefinition");
                }
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    dao.ToRunning(machine, serverGroup, serverDefinition);
                    // `Commit` is called inside the `using` block, so the move is committed before
                    // the transaction is disposed; if the DAO call throws first, `Commit` is never
                    // reached.
                    session.Commit();
                }
                // The result is thrown away by this void method; `true` only gives the lambda a
                // return value.
                return true;
            });
        }

        /// <summary>
        /// 物理サーバを指定されたサーバグループの予備系に移動します。
        /// </summary>
        /// <param name="machine">移動を行う物理サーバです。</param>
        /// <param name="serverGroup">物理サーバを所属させるサーバグループです。</param>
        public static void ToPool(Model.Machine machine, Model.ServerGroup serverGroup)
        {
            // Same shape as `ToRunning`, without a server definition: check machine and group,
            // call the DAO, commit.
            TryInvoke(() =>
            {
                if (machine == null)
                {
                    throw new ArgumentNullException("machine");
                }
                if (serverGroup == null)
                {
                    throw new ArgumentNullException("serverGroup");
                }
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    dao.ToPool(machine, serverGroup);
                    // The commit is the last step inside the `using` block; leaving the block
                    // without it, as happens when `ToPool` throws, skips the commit.
                    session.Commit();
                }
                return true;
            });
        }

		/// <summary>
		/// 物理サーバを指定されたサーバグループの共有予備系に移動します。
		/// </summary>
		/// <param name="machine">移動を行う物理サーバです。</param>
		/// <param name="serverGroup">物理サーバを所属させるサーバグループです。</param>
		public static void ToSharedPool(Model.Machine machine, Model.ServerGroup serverGroup)
		{
			// Same shape as `ToPool` but calls the DAO's `ToSharedPool`; the commit follows in the
			// same transaction.
			TryInvoke(() =>
			{
				if (machine == null)
				{
					throw new ArgumentNullException("machine");
				}
				if (serverGroup == null)
				{
					throw new ArgumentNullException("serverGroup");
				}
				using (Transaction session = Cmdb.Default.GetTransaction())
				{
					ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
					dao.ToSharedPool(machine, serverGroup);
					// A single `Commit` covers the shared-pool move, so the DAO's changes are
					// committed together.
					session.Commit();
				}
				return true;
			});
		}

        /// <summary>
        /// 系（現用）と予備系を交換します。
        /// </summary>
        /// <param name="serverGroup">対象となるサーバグループです。nullは指定できません。</param>
        /// <param name="operateMachine">交換元の物理サーバです</param>
        /// <param name="poolMachine">交換先の物理サーバです。</param>
        public static void Exchange(Model.ServerGroup serverGroup, Model.Machine operateMachine, Model.Machine poolMachine)
        {
            // All three arguments must be non-null; the swap between the running and the pool
            // machine is done by one DAO call in one transaction.
            TryInvoke(() =>
            {
                if (serverGroup == null)
                {
                    throw new ArgumentNullException("serverGroup");
                }
                if (operateMachine == null)
                {
                    throw new ArgumentNullException("operateMachine");
                }
                if (poolMachine == null)
                {
                    throw new ArgumentNullException("poolMachine");
                }
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    dao.Exchange(serverGroup, operateMachine, poolMachine);
                    // One `Commit` after the single `Exchange` call, so the changes that call
                    // makes are committed together rather than step by step.
                    session.Commit();
                }
                return true;
            });
        }

        /// <summary>
        /// リソースプールに含まれない物理サーバ、およびリソースプールに含まれる物理サーバ、RCI管理対象になっている物理サーバを区別します。
        /// </summary>
        /// <param name="targetId">対象となる物理サーバです</param>
        /// <returns>種別のコレクションです。</returns>
        [Obsolete("使用しないで下さい")]
        public static ReadOnlyCollection<MachineType> GetType(Guid targetId)
        {
            // Marked obsolete. It classifies a machine by which kinds of managers and groups it is
            // linked to, adding one `MachineType` entry per match and falling back to `None`.
            return TryInvoke(() =>
            {
                List<MachineType> returnItem = new List<MachineType>();

                if (targetId == Guid.Empty)
                {
                    throw new ArgumentNullException("targetId");
                }
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    ConfigurationManagement.Dao.Manager daoManager = session.GetDao<ConfigurationManagement.Dao.Manager>();
                    ConfigurationManagement.Dao.PhysicalGroup daoPhyGroup = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
                    // The machine is re-read by identifier; the arguments say nothing about
                    // whether it exists, so a miss is handled below.
                    Model.Machine target = dao.Read(targetId);

                    // A missing record raises `ArgumentException` with the resource message rather
                    // than returning an empty list.
                    if ((target == null) || (target.Identifier == Guid.Empty))
                    {
                        throw new ArgumentException(string.Format(Resource.NOT_APPOINT_IDENTIFIER, "machine.Identifier"));
                    }

                    bool serverExist = false;
                    // Each of these loops only tests whether any manager of the given kind exists:
                    // the first hit sets the flag and `break` stops the enumeration.
                    foreach (Model.Manager managers in
                                    daoManager.Enumerate(target, ManagerType.Camp))
                    {
                        serverExist = true;
                        break;
                    }
                    if (serverExist)
                    {
                        // Blade machines are reported as `BladeCamp` and all others as `Camp`; the
                        // machine form is queried again at each such branch.
                        if (dao.GetMachineForm(target) == MachineFormType.Blade)
                        {
                            returnItem.Add(MachineType.BladeCamp);
                        }
                        else
                        {
                            returnItem.Add(MachineType.Camp);
                        }
                    }

                    bool serverExistS = false;
                    // An info manager leads to the same `Camp`/`BladeCamp` choice as the block
                    // above; when both kinds of manager exist, that value is added a second time.
                    foreach (Model.Manager managers in
                                    daoManager.Enumerate(target, ManagerType.InfoMgr))
                    {
                        serverExistS = true;
                        break;
                    }
                    if (serverExistS)
                    {
                        if (dao.GetMachineForm(target) == MachineFormType.Blade)
                        {
                            returnItem.Add(MachineType.BladeCamp);
                        }
                        else
                        {
                            returnItem.Add(MachineType.Camp);
                        }
                    }

                    bool vserverExist = false;
                    bool vserverExistOp = false;
                    bool vserverExistGr = false;
                    bool vserverExistId = false;

                    Model.Manager resourcePoolOP = null;
                    Model.Manager resourcePoolGR = null;

                    // Only the first resource-pool operation manager is kept in `resourcePoolOP`;
                    // the check further down compares its installed machine alone.
                    foreach (Model.Manager managers in
                                    daoManager.Enumerate(target, ManagerType.ResourcePoolOperation))
                    {
                        vserverExistOp = true;
                        resourcePoolOP = managers;
                        break;
                    }
                    // As above, only the first grouping manager is kept in `resourcePoolGR`.
                    foreach (Model.Manager managers in
                                    daoManager.Enumerate(target, ManagerType.ResourcePoolGrouping))
                    {
                        vserverExistGr = true;
                        resourcePoolGR = managers;
                        break;
                    }
                    // A virtual manager linked to the machine is the extra condition for reporting
                    // `Vmsvr`.
                    foreach (Model.Manager managers in
                                    daoManager.Enumerate(target, ManagerType.VirtualMgr))
                    {
                        vserverExist = true;
                        break;
                    }
                    // Membership in any VM-images physical group is the extra condition for
                    // reporting `Vm`.
                    foreach (Model.PhysicalGroup daoPhyGroups in
                                    daoPhyGroup.Enumerate(target, PhysicalGroupType.VmImages))
                    {
                        vserverExistId = true;
                        break;
                    }

                    // `Vmsvr` needs both a resource-pool manager (operation or grouping) and a
                    // virtual manager; for example, grouping plus virtual manager gives `Vmsvr`,
                    // while virtual manager alone gives nothing here.
                    if (vserverExistOp || vserverExistGr)
                    {
                        if (vserverExist)
                        {
                            returnItem.Add(MachineType.Vmsvr);
                        }
                    }
                    // `Vm` needs a resource-pool manager, membership in a VM-images group, and a
                    // pool manager installed on this very machine.
                    if (vserverExistOp || vserverExistGr)
                    {
                        if (vserverExistId)
                        {
                            // Both identifiers are formatted with the same "B" format, so string
                            // equality here matches `Guid` equality; either kept pool manager
                            // matching `targetId` is enough.
                            if ((resourcePoolOP != null && resourcePoolOP.InstalledMachineId.ToString("B") == targetId.ToString("B")) ||
                            (resourcePoolGR != null && resourcePoolGR.InstalledMachineId.ToString("B") == targetId.ToString("B")))
                            {
                                returnItem.Add(MachineType.Vm);
                            }
                        }
                    }

                    bool serverExistR = false;
                    foreach (Model.Manager managers in
                                    daoManager.Enumerate(target, ManagerType.Mirror))
                    {
                        serverExistR = true;
                        break;
                    }
                    if (serverExistR)
                    {
                        returnItem.Add(MachineType.Mirror);
                    }

                    bool serverExistJ = false;
                    // An iSCSI boot operation manager marks the machine as `IscsiBoot`.
                    foreach (Model.Manager managers in
                                    daoManager.Enumerate(target, ManagerType.IscsiBootOperation))
                    {
                        serverExistJ = true;
                        break;
                    }
                    // The agent kind is only queried when no operation manager was found; either
                    // one yields a single `IscsiBoot` entry.
                    if (!serverExistJ)
                    {
                        foreach (Model.Manager managers in
                                        daoManager.Enumerate(target, ManagerType.IscsiBootAgent))
                        {
                            serverExistJ = true;
                            break;
                        }
                    }
                    if (serverExistJ)
                    {
                        returnItem.Add(MachineType.IscsiBoot);
                    }

                    bool serverExistI = false;
                    // A standby-monitor manager adds `ISStandbymonitorer`.
                    foreach (Model.Manager managers in
                                    daoManager.Enumerate(target, ManagerType.ISStandbymonitorer))
                    {
                        serverExistI = true;
                        break;
                    }
                    if (serverExistI)
                    {
                        returnItem.Add(MachineType.ISStandbymonitorer);
                    }

                    bool serverExistD = false;
                    // A `DpManager` manager adds `Dpr`.
                    foreach (Model.Manager managers in
                                    daoManager.Enumerate(target, ManagerType.DpManager))
                    {
                        serverExistD = true;
                        break;
                    }
                    if (serverExistD)
                    {
                        returnItem.Add(MachineType.Dpr);
                    }

                    bool serverExistA = false;
                    // A deduplication-client manager adds `DprAgent`.
                    foreach (Model.Manager managers in
                                    daoManager.Enumerate(target, ManagerType.DeduplicationClient))
                    {
                        serverExistA = true;
                        break;
                    }
                    if (serverExistA)
                    {
                        returnItem.Add(MachineType.DprAgent);
                    }

                    // `None` is added only when no check above matched, so it never appears next
                    // to another entry.
                    if (returnItem.Count == 0)
                    {
                        returnItem.Add(MachineType.None);
                    }
                }
                return returnItem.AsReadOnly();
            }) as ReadOnlyCollection<MachineType>;
        }

        /// <summary>
        /// 管理コントローラに物理サーバを接続します。
        /// この処理では、 Commitが行われます。
        /// </summary>
        /// <param name="manager">管理コントローラです。この値はnullにできません。</param>
        /// <param name="machine">物理サーバです。この値はnullにできません。</param>
        /// <param name="managementKey">管理キーです。この値はnullにできません。</param>
        public static void Connect(Model.Manager manager, Model.Machine machine, string managementKey)
        {
            // Checks that the manager and machine are non-null with non-empty identifiers before
            // connecting them under a management key.
            TryInvoke(() =>
            {
                if (manager == null)
                {
                    throw new ArgumentNullException("manager");
                }
                if (manager.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(Resource.NOT_APPOINT_IDENTIFIER, "manager.Identifier"));
                }
                if (machine == null)
                {
                    throw new ArgumentNullException("machine");
                }
                if (machine.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(Resource.NOT_APPOINT_IDENTIFIER, "machine.Identifier"));
                }
                // Only null is refused; an empty management key passes through to the DAO.
                if (managementKey == null)
                {
                    throw new ArgumentNullException("managementKey");
                }

                // Connecting is done and committed within a single transaction.
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    dao.Connect(manager, machine, managementKey);
                    session.Commit();
                }
                return true;
            });
        }

        /// <summary>
        /// 管理コントローラから物理サーバを切り離します。
        /// この処理では、 Commitが行われます。
        /// </summary>
        /// <param name="manager">管理コントローラです。この値はnullにできません。</param>
        /// <param name="machineCollection">物理サーバのコレクションです。この値はnullにできません。</param>
        public static void Disconnect(Model.Manager manager, MachineCollection machineCollection)
        {
            // Detaches a non-empty set of machines from a manager in one committed transaction;
            // the manager must have a non-empty identifier.
            TryInvoke(() =>
            {
                if (manager == null)
                {
                    throw new ArgumentNullException("manager");
                }
                if (manager.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(Resource.NOT_APPOINT_IDENTIFIER, "manager.Identifier"));
                }
                if (machineCollection == null)
                {
                    throw new ArgumentNullException("machine");
                }
                // An empty collection is refused with `ArgumentException`, so the DAO is never
                // called with nothing to detach.
                if (machineCollection.Count <= 0)
                {
                    throw new ArgumentException(string.Format(Resource.NOT_DATA_FOR_COLLECTION, "machineCollection"));
                }

                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    dao.Disconnect(manager, machineCollection);
                    session.Commit();
                }
                return true;
            });
        }

        /// <summary>
        /// 物理グループに物理サーバを接続します。
        /// この処理では、 Commitが行われます。
        /// </summary>
        /// <param name="physicalGroup">物理グループです。この値はnullにできません。</param>
        /// <param name="machineCollection">物理サーバのコレクションです。この値はnullにできません。</param>
        public static void Connect(Model.PhysicalGroup physicalGroup, MachineCollection machineCollection)
        {
            // Attaches machines to a physical group; the group needs a non-empty identifier and
            // the collection must hold at least one machine.
            TryInvoke(() =>
            {
                if (physicalGroup == null)
                {
                    throw new ArgumentNullException("physicalGroup");
                }
                if (physicalGroup.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(Resource.NOT_APPOINT_IDENTIFIER, "physicalGroup.Identifier"));
                }
                if (machineCollection == null)
                {
                    throw new ArgumentNullException("machineCollection");
                }
                // `Count <= 0` catches the empty case; an empty collection cannot reach the DAO or
                // the commit.
                if (machineCollection.Count <= 0)
                {
                    throw new ArgumentException(string.Format(Resource.NOT_DATA_FOR_COLLECTION, "machineCollection"));
                }

                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    dao.Connect(physicalGroup, machineCollection);
                    session.Commit();
                }
                return true;
            });
        }

        /// <summary>
        /// 物理グループから物理サーバを切り離します。
        /// この処理では、 Commitが行われます。
        /// </summary>
        /// <param name="physicalGroup">物理グループです。この値はnullにできません。</param>
        /// <param name="machineCollection">物理サーバのコレクションです。この値はnullにできません。</param>
        public static void Disconnect(Model.PhysicalGroup physicalGroup, MachineCollection machineCollection)
        {
            // Reverse of the physical-group `Connect`, with the same checks and one committed
            // transaction.
            TryInvoke(() =>
            {
                if (physicalGroup == null)
                {
                    throw new ArgumentNullException("physicalGroup");
                }
                if (physicalGroup.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(Resource.NOT_APPOINT_IDENTIFIER, "physicalGroup.Identifier"));
                }
                if (machineCollection == null)
                {
                    throw new ArgumentNullException("machineCollection");
                }
                if (machineCollection.Count <= 0)
                {
                    throw new ArgumentException(string.Format(Resource.NOT_DATA_FOR_COLLECTION, "machineCollection"));
                }

                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    dao.Disconnect(physicalGroup, machineCollection);
                    session.Commit();
                }
                return true;
            });
        }

        /// <summary>
        /// 指定された物理サーバが、指定されたサーバグループの予備系に含まれるかを判定します。
        /// </summary>
        /// <param name="serverGroup">判定を行うサーバグループです。nullは指定できません。</param>
        /// <param name="machine">判定を行う物理サーバのインスタンスです。</param>
        /// <returns>指定された物理サーバが予備系の物理サーバに含まれる場合はtrue、それ以外の場合はfalseです。</returns>
        public static bool IsPool(Model.ServerGroup serverGroup, Model.Machine machine)
        {
            // Both the group and the machine must be non-null with non-empty identifiers; the
            // answer comes from scanning the group's pool list.
            return (bool)TryInvoke(() =>
            {
                if (serverGroup == null)
                {
                    throw new ArgumentNullException("serverGroup");
                }
                if (serverGroup.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(Resource.NOT_APPOINT_IDENTIFIER, "serverGroup.Identifier"));
                }
                if (machine == null)
                {
                    throw new ArgumentNullException("machine");
                }
                if (machine.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(Resource.NOT_APPOINT_IDENTIFIER, "machine.Identifier"));
                }
                bool returnItem = false;
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    // Linear scan: every pool machine of the group is read until the first
                    // identifier match.
                    foreach (Model.Machine item in dao.EnumeratePool(serverGroup))
                    {
                        Guid itemId = item.Identifier;
                        // Both sides are formatted with "B", so this string comparison holds
                        // exactly when the two `Guid` values are equal.
                        if (itemId.ToString("B") == machine.Identifier.ToString("B"))
                        {
                            returnItem = true;
                            break;
                        }
                    }
                }
                return returnItem;
            });
        }

        /// <summary>
        /// 指定された物理サーバが、指定されたサーバグループの系（現用）に含まれるかを判定します。
        /// </summary>
        /// <param name="serverGroup">判定を行うサーバグループです。nullは指定できません。</param>
        /// <param name="machine">判定を行う物理サーバのインスタンスです。</param>
        /// <returns>指定された物理サーバが系の物理サーバに含まれる場合はtrue、それ以外の場合はfalseです。</returns>
        public static bool IsRunning(Model.ServerGroup serverGroup, Model.Machine machine)
        {
            // Same checks as `IsPool`, but the machine is matched against the group's running
            // machines.
            return (bool)TryInvoke(() =>
            {
                if (serverGroup == null)
                {
                    throw new ArgumentNullException("serverGroup");
                }
                if (serverGroup.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(Resource.NOT_APPOINT_IDENTIFIER, "serverGroup.Identifier"));
                }
                if (machine == null)
                {
                    throw new ArgumentNullException("machine");
                }
                if (machine.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(Resource.NOT_APPOINT_IDENTIFIER, "machine.Identifier"));
                }
                bool returnItem = false;
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    // Stops at the first machine whose identifier matches; false is returned when
                    // the scan ends without a match.
                    foreach (Model.Machine item in dao.EnumerateRunning(serverGroup))
                    {
                        Guid itemId = item.Identifier;
                        if (itemId.ToString("B") == machine.Identifier.ToString("B"))
                        {
                            returnItem = true;
                            break;
                        }
                    }
                }
                return returnItem;
            });
        }

        /// <summary>
        /// ストレージのパスが有効であることをチェックする
        /// </summary>
        /// <param name="machine">物理サーバの値</param>
        /// <returns>falseの場合正しい値を取得できなかったため異常であることが分かる</returns>
        public static bool CheckStorageSetting(Model.Machine machine)
        {
            // Returns true only when the machine has a server definition, at least one disk volume
            // under it, and at least one host bus adapter with a controller linked to a disk
            // array; every false result is logged with its reason.
            return (bool)TryInvoke(() =>
            {
                // With no server definition there is nothing to look up volumes for, so the check
                // fails at once.
                Model.ServerDefinition sd = ServerDefinition.Read(machine);
                if (sd == null)
                {
                    LogWriter.DebugLogRaw("Return Value is False, because serverdefinition is null.");
                    return false;
                }

                Model.PartsCollection pc_hbas = Parts.Enumerate(machine, PartsType.HostBusAdapter);
                Model.PartsCollection validHbaList = new PartsCollection();
                // Each host bus adapter is kept at most once in `validHbaList`, because the inner
                // loop breaks after the first controller that has a disk array.
                foreach (Model.Parts hba in pc_hbas)
                {
                    // Controllers without a disk array id are only logged; the HBA counts as valid
                    // as soon as one controller has one.
                    foreach (Model.DiskController conntroller in DiskController.Enumerate(hba))
                    {
                        // An empty `DiskArrayId` means the controller has no disk array linked to
                        // it.
                        if (conntroller.DiskArrayId == Guid.Empty)
                        {
                            // コントローラーにDiskArrayのidが登録されていない
                            LogWriter.DebugLogRaw(string.Format("Invalid HBA:{0}({2})/Controller:{1})",
                                hba.Name, conntroller.Name, hba.Address));
                        }
                        else
                        {
                            LogWriter.DebugLogRaw(string.Format("Valid HBA:{0}({2})/Controller:{1})",
                                hba.Name, conntroller.Name, hba.Address));
                            validHbaList.Add(hba);
                            // Stopping here keeps one HBA with several linked controllers from
                            // being added more than once.
                            break;
                        }
                    }
                }

                // Do query to get ldlist, count <= 0 -> false
                Model.DiskVolumeCollection ldlist = DiskVolume.Enumerate(sd);
                // Every volume is logged before the count is tested, so the log shows what was
                // found even on failure.
                foreach (Model.DiskVolume setting in ldlist)
                {
                    LogWriter.DebugLogRaw(string.Format("LD(Name:{0}/Guid:{1})", setting.Name, setting.Identifier.ToString()));
                }
                // An empty volume list fails before the HBA list is tested; when both are empty,
                // only this reason is logged.
                if (ldlist.Count <= 0)
                {
                    LogWriter.DebugLogRaw("Return Value is False, because count of ldlist is less than 0.");
                    return false;
                }

                // Reached only when volumes exist; it fails if no HBA had a controller linked to a
                // disk array.
                if (validHbaList.Count <= 0)
                {
                    LogWriter.DebugLogRaw("Return Value is False, because count of validHbaList is less than 0.");
                    return false;
                }

                // Every check passed: a server definition, at least one volume and at least one
                // valid HBA.
                LogWriter.DebugLogRaw("Return Value is True");
                return true;
            });
        }

        /// <summary>
        /// 指定したリソースグループに所属する仮想マシンサーバを介して展開されているリソースプールを列挙します。
        /// </summary>
        /// <param name="serverGroup">対象となるリソースグループです。nullは指定できません。</param>
        /// <returns>仮想サーバのコレクションとリソースプールのIdのDictionaryオブジェクト。</returns>
        public static Dictionary<Guid, Model.ResourcePoolCompound> EnumerareVirtualMachineRelateResourcePool(Model.ServerGroup serverGroup)
        {
            // Maps each virtual machine reachable through the resource pools assigned to the
            // group's resource group to the first pool it was found under.
            return (Dictionary<Guid, Model.ResourcePoolCompound>)TryInvoke(() =>
            {
                if (serverGroup == null)
                {
                    throw new ArgumentNullException("serverGroup");
                }
                if (serverGroup.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(Resource.NOT_APPOINT_IDENTIFIER, "serverGroup.Identifier"));
                }

                // Keys are virtual-machine identifiers and values are resource pools; a new
                // dictionary is built on every call.
                Dictionary<Guid, Model.ResourcePoolCompound> returnItem = new Dictionary<Guid, Model.ResourcePoolCompound>();
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.ResourcePoolCompound daoResourcePool = session.GetDao<ConfigurationManagement.Dao.ResourcePoolCompound>();
                    // Walks up from the given group to the first ancestor that has a resource
                    // group id, or to the top of the tree, in this same session.
                    Model.ServerGroup rootResourceGroup = GetParentResourceGroup(session, serverGroup);
                    if (rootResourceGroup == null)
                    {
                        // Returning inside `using` still disposes the transaction, and the caller
                        // gets an empty dictionary.
                        return returnItem;
                    }
                    // The helper below reuses this session, so all lookups for all pools run in
                    // one transaction.
                    foreach (Model.ResourcePoolCompound resourcePool in daoResourcePool.EnumerateAssigned(rootResourceGroup))
                    {
                        foreach (KeyValuePair<Guid, Model.Machine> vmServer in EnumerateVirtualMachineByResourcePool(session, resourcePool))
                        {
                            // The first pool wins: if VM X shows up under pool P1 and later under
                            // P2, X stays mapped to P1.
                            if (!returnItem.ContainsKey(vmServer.Key))
                            {
                                returnItem.Add(vmServer.Key, resourcePool);
                            }
                        }
                    }
                }
                return returnItem;
            }) as Dictionary<Guid, Model.ResourcePoolCompound>;
        }

        /// <summary>
        /// 指定したリソースプールに対応する物理サーバ（仮想サーバ）を列挙ます
        /// </summary>
        /// <param name="session">トランザクションです。</param>
        /// <param name="specifyResourcePool">リソースプールの情報です。</param>
        /// <returns>物理サーバの情報です。</returns>
        private static Dictionary<Guid, Model.Machine> EnumerateVirtualMachineByResourcePool(
                                                    Transaction session, Model.ResourcePoolCompound specifyResourcePool)
        {
            // Runs inside the caller's transaction and never commits or disposes it.
            Dictionary<Guid, Model.Machine> returnItem = new Dictionary<Guid, Model.Machine>();
            // A null pool yields an empty dictionary instead of an exception.
            if (specifyResourcePool == null)
            {
                return returnItem;
            }

            ConfigurationManagement.Dao.ServerGroup daoServerGroup = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();
            ConfigurationManagement.Dao.Machine daoMachine = session.GetDao<ConfigurationManagement.Dao.Machine>();
            ConfigurationManagement.Dao.Manager daoManager = session.GetDao<ConfigurationManagement.Dao.Manager>();

            // The pool's owner group decides which running machines are checked; with no owner
            // there is nothing to list.
            Model.ServerGroup ownerGroup = daoServerGroup.GetOwnerGroup(specifyResourcePool);
            if (ownerGroup == null)
            {
                return returnItem;
            }

            // Every running machine of the owner group is checked, and only those flagged as VM
            // servers go on.
            foreach (Model.Machine serverMachine in daoMachine.EnumerateRunningAll(ownerGroup))
            {
                // `MachineType` is tested as bit flags: a type of `Vmsvr | Mirror` still passes,
                // because masking with `Vmsvr` leaves `Vmsvr`.
                if ((serverMachine.Type & MachineType.Vmsvr) == MachineType.Vmsvr)
                {
                    // The manager found for the VM server is then used to list the machines under
                    // it.
                    Model.Manager installedManager = daoManager.Find(serverMachine);
                    if (installedManager != null)
                    {
                        foreach (Model.Machine vserverMachine in daoMachine.Enumerate(installedManager))
                        {
                            // A guest found through two VM servers is stored once, under its own
                            // identifier.
                            if (!returnItem.ContainsKey(vserverMachine.Identifier))
                            {
                                returnItem.Add(vserverMachine.Identifier, vserverMachine);
                            }
                        }
                    }
                }
            }

            return returnItem;

        }

        /// <summary>
        /// グループの階層の内、ManagerInstallationを持っている一番大きなグループ
        /// リソースグループを取得する
        /// </summary>
        /// <param name="session">trunsaction object</param>
        /// <param name="childGroup">start group</param>
        /// <returns>取得したグループ</returns>
        private static Model.ServerGroup GetParentResourceGroup(Transaction session, Model.ServerGroup childGroup)
        {
            // Recursion stops at a null group (returned as null) or at a group with no parent
            // (returned as itself even without a resource group id).
            if (childGroup == null || childGroup.ParentGroupId == Guid.Empty)
            {
                return childGroup;
            }
            // The first group on the way up that carries a resource group id is the answer, for
            // example child C with no id, then parent B with an id, gives B.
            if (childGroup.ResourceGroupId != Guid.Empty)
            {
                return childGroup;
            }

            ConfigurationManagement.Dao.ServerGroup daoGroup = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();

            // Each step fetches the parent through this session; a null parent ends the recursion
            // with null.
            Model.ServerGroup parentGroup = daoGroup.GetParent(childGroup);
            // The depth of the recursion equals the number of levels climbed.
            return GetParentResourceGroup(session, parentGroup);

        }

        /// <summary>
        /// 物理サーバが仮想サーバであるか調査する
        /// </summary>
        /// <param name="machine">物理サーバの情報</param>
        /// <returns>判定結果です。true:仮想サーバ/false:非仮想サーバ</returns>
        public static bool IsVMServer(Model.Machine machine)
        {
            // Pure flag test on the in-memory machine with no database access; a null machine
            // throws `NullReferenceException`.
            return ((machine.Type & MachineType.Vmsvr) == MachineType.Vmsvr);
        }

        /// <summary>
        /// 物理サーバが仮想マシンであるか調査する
        /// </summary>
        /// <param name="machine">物理サーバの情報</param>
        /// <returns>判定結果です。true:仮想マシン/false:非仮想マシン</returns>
        public static bool IsVirtualMachine(Model.Machine machine)
        {
            // Flag test like `IsVMServer`, but for the `Vm` bit; both bits can be set on the same
            // machine.
            return ((machine.Type & MachineType.Vm) == MachineType.Vm);
        }

        /// <summary>
        /// 物理サーバがRCI-Managerの管理対象であるか調査する
        /// </summary>
        /// <param name="machine">物理サーバの情報</param>
        /// <returns>判定結果です。true:管理対象/false:非管理対象</returns>
        public static bool IsManaged(Model.Machine machine)
        {
            // True only for `ManagedStatus.Managed`; every other status counts as not managed.
            return (machine.ManagedStatus == ManagedStatus.Managed);
        }

        /// <summary>
        /// 指定した物理サーバのVMServer稼働状態を、配下の管理対象VMゲストのCentral ManagerのRCIハードウェア稼働状況（フレーム遅延ステータス情報）に反映する。
        /// </summary>
        /// <param name="vmServerMachine">物理サーバの情報</param>
        public static void UpdateManagedVmVMServerStatus(Model.Machine vmServerMachine)
        {
            // Passes a VM server's hardware status on to each managed VM guest under it; every
            // precondition that fails simply returns without an error.
            if (vmServerMachine == null)
            {
                return;
            }
            // Machines without the `Vmsvr` flag have no guests to update.
            if (Machine.IsVMServer(vmServerMachine) != true)
            {
                return;
            }
            // The manager found for the VM server is what the guests are listed under; each lookup
            // here opens its own transaction through the public methods.
            Model.Manager manager = Manager.Find(vmServerMachine);
            if (manager == null)
            {
                return;
            }

            // The public `Enumerate(Model.Manager)` is used, so this listing runs in its own
            // read-only transaction.
            foreach (Model.Machine machineChild in Machine.Enumerate(manager))
            {
                // Only guests that are both virtual machines and managed get the update; the VM
                // server's status is converted once per guest through `ToConvert`.
                if (Machine.IsVirtualMachine(machineChild) && Machine.IsManaged(machineChild))
                {
                    // VMServerのRCIハードウェア稼働状況を、配下の管理対象VMゲストのCentral ManagerのRCIハードウェア稼働状況（フレーム遅延ステータス情報）に反映する。
                    HardwarePartsStatusSetting.UpdateHardwarePartsStatus(machineChild.Identifier,
                                                     HardwarePartsStatusName.VM,
                                                     HardwarePartsStatusSetting.ToConvert(vmServerMachine.HardwareStatus));
                }
            }
        }
    }
}
