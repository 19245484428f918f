/*
 * Reads and writes software configurations (scenarios) and their links to managers, server groups,
 * server definitions, machines and resource pools. Every public operation puts its work in a
 * delegate handed to TryInvoke through a ModifyCommand. Inside that delegate it opens its own
 * transaction from Cmdb.Default, takes the DAOs it needs from that session and collects the
 * results before the session is disposed. The detail-listing methods gather scenarios per scenario
 * point or per target and pass them to ConvertSoftwareDetail, which fills in manager, machine,
 * image, relation, permission and profile data on SoftwareDetail objects. Some operations call
 * other public operations of this class, and each such call runs in a separate transaction of its
 * own.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// ソフトウェア構成にアクセスするクラスです。
    /// </summary>
    public class Scenario : DataAccessBase<Model.Scenario, ScenarioCollection>
    {
        // Each scenario point once, in enum order (Enum.GetValues also gives the aliases, other versions' names of a point).
        private static readonly System.Array ScenarioPoints = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Cast<ScenarioPoint>(Enum.GetValues(typeof(ScenarioPoint)))));

        /// <summary>
        /// 指定したソフトウェア構成を更新します。
        /// </summary>
        /// <param name="scenario">ソフトウェア構成モデル</param>
        /// <param name="manager">管理対象コンポーネントモデル</param>
        public static void Update(
            Model.Scenario scenario,
            Model.Manager manager)
        {
            // Checks the scenario and the manager, and rejects a name already used by another
            // scenario of the same manager. It then writes the scenario through the DAO's Create
            // call and links it to the manager when no link exists yet, committing both in one
            // transaction.
            TryInvoke(new ModifyCommand(
                delegate()
                {
                    // The argument checks run inside the delegate, so their exceptions are raised
                    // during the TryInvoke call rather than before it.
                    if (scenario == null) { throw new ArgumentNullException("scenario"); }
                    // Guid.Empty counts as an identifier that was not given, and the resource
                    // message is formatted with the member path so the error names which
                    // identifier was missing.
                    if (scenario.Identifier == Guid.Empty)
                    {
                        throw new ArgumentException(
                            string.Format(
                            Resource.NOT_APPOINT_IDENTIFIER,
                            "scenario.Identifier"));
                    }
                    // The manager is checked the same way because its identifier is the key for
                    // both the duplicate-name scan and the link lookup below.
                    if (manager == null) { throw new ArgumentNullException("manager"); }
                    if (manager.Identifier == Guid.Empty)
                    {
                        throw new ArgumentException(
                            string.Format(
                            Resource.NOT_APPOINT_IDENTIFIER,
                            "manager.Identifier"));
                    }

                    //ソフトウェア構成名を既存の管理対象コンポーネントに紐づいた同名のソフトウェア構成と一意になるか判定
                    foreach (Model.Scenario existScenario in Enumerate(manager))
                    {
                        // The list comes from the public Enumerate(manager) overload, which reads
                        // it in its own transaction, separate from the write transaction opened
                        // further down. Identifiers are compared through their "B" string form,
                        // which matches exactly when the two Guids are equal. As a result the
                        // scenario being saved is skipped, and saving it again under its own name
                        // does not fail.
                        if (existScenario.Identifier.ToString("B") == scenario.Identifier.ToString("B")) { continue; }
                        // The == operator compares the names ordinally and case-sensitively, so
                        // "Web" and "web" count as different and both are allowed.
                        if (existScenario.Name == scenario.Name)
                        {
                            // No inner exception is passed because this is a rule violation, not a
                            // wrapped failure.
                            throw new DataAccessException(Resource.UNIQUE_ERROR, null);
                        }
                    }

                    // The record write and the link are made in this one session, and Commit is
                    // reached only when both steps have run without throwing.
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        // The scenario DAO is taken from the same session that later commits, so
                        // its write belongs to that transaction.
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
                        scenarioDao.Create(scenario);

                        Dao.ScenarioRelation scenarioRelationDao = session.GetDao<Dao.ScenarioRelation>();
                        // The relation is looked up by manager identifier and then scenario
                        // identifier. Connect runs only when no relation is found, so calling
                        // Update twice for the same pair does not add a second link.
                        if (scenarioRelationDao.Read(manager.Identifier, scenario.Identifier) == null)
                        {
                            // The scenario's name is passed as the third argument of Connect
                            // together with the manager and the scenario.
                            scenarioDao.Connect(manager, scenario, scenario.Name);
                        }

                        session.Commit();
                    }
                    // The delegate must return an object, and Update ignores this value.
                    return true;
                }));
        }

        /// <summary>
        /// 指定したサーバグループに関連付くソフトウェア構成項目の総体にアクセスするための、列挙子を返します。
        /// </summary>
        /// <param name="serverGroup">サーバグループモデル</param>
        /// <param name="scenarioPoint">ソフトウェア構成モデルの動作点</param>
        /// <returns>ソフトウェア構成項目列挙子</returns>
        public static ScenarioCollection Enumerate(
            Model.ServerGroup serverGroup,
            ScenarioPoint scenarioPoint)
        {
            // Returns the scenarios linked to the group at one scenario point, ordered by their
            // priority for that group and point.
            return TryInvoke(new ModifyCommand(
                delegate()
                {
                    // Only a null group is rejected; a group whose identifier is empty is passed
                    // on to the DAO as it is.
                    if (serverGroup == null) { throw new ArgumentNullException("serverGroup"); }

                    ScenarioCollection scenarioList = new ScenarioCollection();
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
                        List<Model.Scenario> result = new List<Model.Scenario>();
                        // The DAO results are copied into a List so they can be sorted in place
                        // before they go into the returned collection.
                        foreach (Model.Scenario scenario in scenarioDao.Enumerate(serverGroup, scenarioPoint))
                        {
                            result.Add(scenario);
                        }
                        // The comparer asks the DAO for both priorities on every comparison, so
                        // the sort must finish inside this using block while the session is open.
                        // Order is ascending; for example priorities 3, 1 and 2 come out as 1, 2,
                        // 3. List.Sort is not stable, so scenarios with equal priority can end up
                        // in any order.
                        result.Sort(new ScenarioPriorityCompareForGroup(scenarioDao, serverGroup.Identifier, scenarioPoint));
                        foreach (Model.Scenario scenario in result)
                        {
                            scenarioList.Add(scenario);
                        }
                    }

                    // The result is cast with as, so it becomes null if TryInvoke hands back
                    // anything other than a ScenarioCollection.
                    return scenarioList;
                })) as ScenarioCollection;
        }

        /// <summary>
        /// 指定したサーバグループに関連付くソフトウェア構成の詳細一覧を返します。
        /// </summary>
        /// <param name="groupId">サーバグループの識別子</param>
        /// <returns>ソフトウェア構成詳細一覧</returns>
        public static SoftwareDetail[] EnumerateSoftwareDetailByGroupId(Guid groupId)
        {
            // Goes through each distinct scenario point in enum order, reads the group's scenarios
            // at that point and converts them as Normal relations, so the result is grouped by
            // point. With points A and B, all A details come before all B details.
            return TryInvoke(new ModifyCommand(
                delegate()
                {
                    // An empty identifier is reported as ArgumentNullException naming groupId.
                    if (groupId == Guid.Empty) { throw new ArgumentNullException("groupId"); }

                    List<SoftwareDetail> softwareList = new List<SoftwareDetail>();

                    // The shared static array is built once when the type is initialized and is
                    // only read here.
                    System.Array scenarioPointValues = ScenarioPoints;

                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.ServerGroup serverGroupDao = session.GetDao<Dao.ServerGroup>();
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();

                        Model.ServerGroup group = serverGroupDao.Read(groupId);
                        // A group that cannot be found also raises ArgumentNullException naming
                        // groupId, the same exception as an empty identifier.
                        if (group == null) { throw new ArgumentNullException("groupId"); }

                        foreach (ScenarioPoint scenarioPoint in scenarioPointValues)
                        {
                            List<Model.Scenario> scenarioOutputs = new List<Model.Scenario>(scenarioDao.Enumerate(group, scenarioPoint));
                            // Passing groupId as the target with Normal makes
                            // ConvertSoftwareDetail load this group's relations for the current
                            // point, which supply priority, relation type and image for each
                            // scenario. Each call also re-reads every scenario image, so the cost
                            // grows with the number of points.
                            foreach (var item in ConvertSoftwareDetail(session, groupId, scenarioPoint, ScenarioRelationType.Normal, scenarioOutputs))
                            {
                                softwareList.Add(item);
                            }
                        }
                    }

                    // The array keeps the point-by-point order in which details were added.
                    return softwareList.ToArray();
                })) as SoftwareDetail[];
        }

        /// <summary>
        /// 指定したサーバ定義情報に関連付くソフトウェア構成項目の総体にアクセスするための、列挙子を返します。
        /// </summary>
        /// <param name="serverDefinition">サーバ定義情報モデル</param>
        /// <param name="scenarioPoint">ソフトウェア構成モデルの動作点</param>
        /// <returns>ソフトウェア構成項目列挙子</returns>
        public static ScenarioCollection Enumerate(
            Model.ServerDefinition serverDefinition,
            ScenarioPoint scenarioPoint)
        {
            // Works like the server group overload, but the comparer gets the server definition
            // identifier as the identifier whose priorities it looks up.
            return TryInvoke(new ModifyCommand(
                delegate()
                {
                    // Only a null model is rejected; its identifier is not checked here.
                    if (serverDefinition == null) { throw new ArgumentNullException("serverDefinition"); }

                    ScenarioCollection scenarioList = new ScenarioCollection();
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
                        List<Model.Scenario> result = new List<Model.Scenario>();
                        foreach (Model.Scenario scenario in scenarioDao.Enumerate(serverDefinition, scenarioPoint))
                        {
                            result.Add(scenario);
                        }
                        // Sorting needs the session to be open, as the comparer queries the DAO on
                        // every comparison; equal priorities may come out in any order.
                        result.Sort(new ScenarioPriorityCompareForGroup(scenarioDao, serverDefinition.Identifier, scenarioPoint));
                        foreach (Model.Scenario scenario in result)
                        {
                            scenarioList.Add(scenario);
                        }
                    }
                    return scenarioList;
                })) as ScenarioCollection;
        }

        /// <summary>
        /// Returns a display name for a manager: the host name if it is set, else the IP address,
        /// else the URL. It returns an empty string when the manager is null or none of the three
        /// is present.
        /// </summary>
        private static string GetManagerName(Model.Manager manager)
        {
            if (manager == null)
            {
                // 管理対象コンポーネント対象外
                return "";
            }

            // Starting from an empty string means a manager with no host name, address or URL
            // yields "".
            string managerName = "";
            // IsNullOrEmpty lets an empty host name fall through to the address; the address and
            // URL are only checked for null. For example, with an empty host name, no address and
            // a URL set, the result is the URL's string form.
            if (!string.IsNullOrEmpty(manager.HostName))
            {
                managerName = manager.HostName;
            }
            else if (manager.IpAddress != null)
            {
                managerName = manager.IpAddress.ToString();
            }
            else if (manager.Url != null)
            {
                managerName = manager.Url.ToString();
            }

            return managerName;
        }

        /// <summary>
        /// 指定したサーバ定義情報に関連付くソフトウェア構成の詳細一覧を返します。
        /// </summary>
        /// <param name="hostId">サーバ定義情報の識別子</param>
        /// <returns>ソフトウェア構成詳細一覧</returns>
        public static SoftwareDetail[] EnumerateSoftwareDetailByHostId(Guid hostId)
        {
            // Same per-point walk as the group version, but for a server definition read by its
            // identifier.
            return TryInvoke(new ModifyCommand(
                delegate()
                {
                    // An empty identifier raises ArgumentNullException naming hostId.
                    if (hostId == Guid.Empty) { throw new ArgumentNullException("hostId"); }

                    List<SoftwareDetail> softwareList = new List<SoftwareDetail>();

                    System.Array scenarioPointValues = ScenarioPoints;

                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.ServerDefinition serverDefinitionDao = session.GetDao<Dao.ServerDefinition>();
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();

                        Model.ServerDefinition serverDefinition = serverDefinitionDao.Read(hostId);
                        // A server definition that cannot be found is reported with the same
                        // ArgumentNullException as an empty identifier.
                        if (serverDefinition == null) { throw new ArgumentNullException("hostId"); }

                        foreach (ScenarioPoint scenarioPoint in scenarioPointValues)
                        {
                            List<Model.Scenario> scenarioOutputs = new List<Model.Scenario>(scenarioDao.Enumerate(serverDefinition, scenarioPoint));
                            // The host identifier is passed as the target with Normal, so the
                            // relations of this server definition at this point override priority,
                            // relation type and image.
                            foreach (var item in ConvertSoftwareDetail(session, hostId, scenarioPoint, ScenarioRelationType.Normal, scenarioOutputs))
                            {
                                softwareList.Add(item);
                            }
                        }
                    }

                    return softwareList.ToArray();
                })) as SoftwareDetail[];
        }

        /// <summary>
        /// 指定したマシンに関連付くソフトウェア構成項目の総体にアクセスするための、列挙子を返します。
        /// </summary>
        /// <param name="machine">マシンモデル</param>
        /// <param name="scenarioPoint">ソフトウェア構成モデルの動作点</param>
        /// <returns>ソフトウェア構成項目列挙子</returns>
        public static ScenarioCollection Enumerate(
            Model.Machine machine,
            ScenarioPoint scenarioPoint)
        {
            // Unlike the group and server definition overloads, this one does not sort; scenarios
            // are returned in the order the DAO yields them.
            return TryInvoke(new ModifyCommand(
                delegate()
                {
                    // A null machine is rejected before the session is opened.
                    if (machine == null) { throw new ArgumentNullException("machine"); }

                    ScenarioCollection scenarioList = new ScenarioCollection();
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
                        foreach (Model.Scenario scenario in scenarioDao.Enumerate(machine, scenarioPoint))
                        {
                            scenarioList.Add(scenario);
                        }
                    }
                    return scenarioList;
                })) as ScenarioCollection;
        }

        /// <summary>
        /// 指定したマシンに関連付くソフトウェア構成の詳細一覧を返します。
        /// 通常の紐付きとインストール済みの紐付きの両方を返します。
        /// </summary>
        /// <param name="machineId">マシンの識別子</param>
        /// <returns>ソフトウェア構成詳細一覧</returns>
        public static SoftwareDetail[] EnumerateSoftwareDetailByMachineId(Guid machineId)
        {
            // For each scenario point in enum order it adds the machine's Normal links first and
            // then its Installed links. For example, with Normal N1 and Installed I1 at point A
            // and Normal N2 at point B, the result is N1, I1, N2.
            return TryInvoke(new ModifyCommand(
                delegate()
                {
                    // An empty identifier raises ArgumentNullException naming machineId.
                    if (machineId == Guid.Empty) { throw new ArgumentNullException("machineId"); }

                    List<SoftwareDetail> softwareList = new List<SoftwareDetail>();

                    System.Array scenarioPointValues = ScenarioPoints;

                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();

                        Model.Machine machine = machineDao.Read(machineId);
                        // A machine that cannot be found raises ArgumentException here, not the
                        // ArgumentNullException used for an empty identifier.
                        if (machine == null) { throw new ArgumentException("machineId"); }

                        foreach (ScenarioPoint scenarioPoint in scenarioPointValues)
                        {
                            List<Model.Scenario> scenarioOutputs;
                            // Each conversion gets its own list so that the Normal and Installed
                            // sets stay separate.
                            scenarioOutputs = new List<Model.Scenario>(scenarioDao.Enumerate(machine, scenarioPoint));
                            // Normal links use the machine identifier as the target, so relation
                            // data for this machine and point supplies priority and image.
                            foreach (var item in ConvertSoftwareDetail(session, machineId, scenarioPoint, ScenarioRelationType.Normal, scenarioOutputs))
                            {
                                softwareList.Add(item);
                            }

                            // Installed scenarios are read with EnumerateInstalled. Because their
                            // conversion uses Installed, ConvertSoftwareDetail builds no relation
                            // cache, so priority stays 0 and the image is the scenario's own.
                            scenarioOutputs = new List<Model.Scenario>(scenarioDao.EnumerateInstalled(machine, scenarioPoint));
                            foreach (var item in ConvertSoftwareDetail(session, machineId, scenarioPoint, ScenarioRelationType.Installed, scenarioOutputs))
                            {
                                softwareList.Add(item);
                            }
                        }
                    }

                    return softwareList.ToArray();
                })) as SoftwareDetail[];
        }

        /// <summary>
        /// 指定した管理対象コンポーネントに関連付くソフトウェア構成の詳細一覧を返します。
        /// </summary>
        /// <param name="managerId">管理対象コンポーネントの識別子</param>
        /// <returns>ソフトウェア構成詳細一覧</returns>
        public static SoftwareDetail[] EnumerateSoftwareDetailByManagerId(Guid managerId)
        {
            // Reads every scenario linked to the manager and converts them in a single call under
            // the fixed point runAfterPublish.
            return TryInvoke(new ModifyCommand(
                delegate()
                {
                    // An empty identifier raises ArgumentNullException naming managerId.
                    if (managerId == Guid.Empty) { throw new ArgumentNullException("managerId"); }

                    List<SoftwareDetail> softwareList = new List<SoftwareDetail>();

                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.Manager managerDao = session.GetDao<Dao.Manager>();
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();

                        Model.Manager manager = managerDao.Read(managerId);
                        // A manager that cannot be found is reported with the same
                        // ArgumentNullException as an empty identifier.
                        if (manager == null) { throw new ArgumentNullException("managerId"); }

                        // The scenarios are collected across all points at once; the point passed
                        // on below is a fixed value, not the point each link was made at.
                        List<Model.Scenario> softwareRelationList = new List<Model.Scenario>();
                        foreach (Model.Scenario scenario in scenarioDao.Enumerate(manager))
                        {
                            softwareRelationList.Add(scenario);
                        }

                        // 登録対象への紐付きは、固定でinstalledで計算
                        softwareList = new List<SoftwareDetail>(ConvertSoftwareDetail(session, managerId, ScenarioPoint.runAfterPublish, ScenarioRelationType.Installed, softwareRelationList));
                    }

                    // With Installed no relation cache is built, so every detail here has priority
                    // 0 and uses the scenario's own image.
                    return softwareList.ToArray();
                })) as SoftwareDetail[];
        }

        /// <summary>
        /// 指定した管理対象コンポーネントまたは物理グループから、
        /// 配下のマシンの管理対象コンポーネントに関連付くソフトウェア構成の詳細一覧を返します。
        /// </summary>
        /// <param name="targetIdentifier">対象の識別子</param>
        /// <param name="elementType">対象の種別</param>
        /// <returns>ソフトウェア構成詳細一覧</returns>
        public static SoftwareDetail[] EnumerateSoftwareDetailByVirtualResource(Guid targetIdentifier, ElementType elementType)
        {
            // Turns the target into a list of node managers and converts their scenarios as
            // Installed with an empty target. For a Manager of one of six server types, the list
            // is the manager itself plus the managers of the machines in its physical groups. For
            // a VMServerGroup physical group, the list is the managers of the machines in that
            // group.
            return TryInvoke(new ModifyCommand(
                delegate()
                {
                    // Only an empty identifier throws; a target that cannot be found or has an
                    // unsupported type returns an empty array.
                    if (targetIdentifier == Guid.Empty) { throw new ArgumentNullException("targetIdentifier"); }

                    List<SoftwareDetail> softwareList = new List<SoftwareDetail>();

                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.Manager managerDao = session.GetDao<Dao.Manager>();
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
                        Dao.ScenarioRelation scenarioRelationDao = session.GetDao<Dao.ScenarioRelation>();
                        Dao.PhysicalGroup physicalGroupDao = session.GetDao<Dao.PhysicalGroup>();
                        Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                        Dao.ScenarioImage scenarioImageDao = session.GetDao<Dao.ScenarioImage>();

                        // 対象の管理対象コンポーネントを決定する
                        Model.Manager manager = null;
                        // physicalGroup is only filled in the PhysicalGroup branch; the Manager
                        // branch reads its groups straight into physicalGroupList.
                        Model.PhysicalGroup physicalGroup = null;
                        ManagerCollection nodeManagerList = new ManagerCollection();
                        PhysicalGroupCollection physicalGroupList = new PhysicalGroupCollection();

                        // Any element type other than Manager or PhysicalGroup leaves
                        // physicalGroupList empty and returns at the count check below.
                        if (elementType == ElementType.Manager)
                        {
                            // 管理対象コンポーネント
                            manager = managerDao.Read(targetIdentifier);
                            // A manager identifier that cannot be found gives an empty array
                            // rather than an exception.
                            if (manager == null)
                            {
                                return softwareList.ToArray();
                            }

                            // 検索対象外管理対象コンポーネント
                            if (manager.Type != ManagerType.vmServer
                                && manager.Type != ManagerType.ovServer
                                && manager.Type != ManagerType.pcServer
                                && manager.Type != ManagerType.imageServer
                                && manager.Type != ManagerType.DeploymentServer
                                && manager.Type != ManagerType.pxeServer)
                            {
                                // Only the six listed server types go on; a manager of any other
                                // type gives an empty result.
                                return softwareList.ToArray();
                            }

                            // The target manager is added first, so its scenarios are collected
                            // before those of the machines under it.
                            nodeManagerList.Add(manager);

                            // These are the physical groups of the target manager; each is
                            // searched for machines below.
                            foreach(var physicalGroupItem in physicalGroupDao.Enumerate(manager))
                            {
                                physicalGroupList.Add(physicalGroupItem);
                            }
                        }
                        else if (elementType == ElementType.PhysicalGroup)
                        {
                            physicalGroup = physicalGroupDao.Read(targetIdentifier);
                            if (physicalGroup == null)
                            {
                                // A physical group identifier that cannot be found gives an empty
                                // array.
                                return softwareList.ToArray();
                            }

                            // 検索対象外物理グループ
                            if (physicalGroup.Type != PhysicalGroupType.VMServerGroup)
                            {
                                // Only groups of type VMServerGroup are searched; any other group
                                // type gives an empty result.
                                return softwareList.ToArray();
                            }

                            physicalGroupList.Add(physicalGroup);
                        }

                        // For a Manager target with no physical groups this returns empty even
                        // though the manager itself is already in nodeManagerList.
                        if (physicalGroupList.Count <= 0)
                        {
                            return softwareList.ToArray();
                        }

                        // 指定している条件で情報取得
                        foreach (Model.PhysicalGroup item in physicalGroupList)
                        {
                            // Each machine adds the manager that Find returns for it, and machines
                            // without one are skipped. Two machines with the same manager add it
                            // twice.
                            foreach (Model.Machine machine in machineDao.Enumerate(item))
                            {
                                manager = managerDao.Find(machine);
                                if (manager != null)
                                {
                                    nodeManagerList.Add(manager);
                                }
                            }
                        }

                        List<Model.Scenario> scenarioList = new List<Model.Scenario>();
                        foreach (Model.Manager nodeManager in nodeManagerList)
                        {
                            foreach (Model.Scenario scenario in scenarioDao.Enumerate(nodeManager))
                            {
                                // flag marks a scenario already collected, and it stays false
                                // unless the duplicate scan below runs.
                                bool flag = false;

                                // For a PhysicalGroup target the duplicate scan is skipped, so a
                                // scenario linked to two node managers appears twice in the list.
                                if (elementType == ElementType.Manager)
                                {
                                    // Scenarios shared by several managers are kept only once.
                                    foreach (Model.Scenario item in scenarioList)
                                    {
                                        // The scan is linear over the scenarios collected so far,
                                        // so the work grows with the square of the number of
                                        // scenarios.
                                        if (item.Identifier == scenario.Identifier)
                                        {
                                            flag = true;
                                            break;
                                        }
                                    }
                                }
                                if (!flag) { scenarioList.Add(scenario); }
                            }
                        }

                        // An empty target together with Installed means no relation data is used:
                        // priority is 0 and each scenario uses its own image.
                        softwareList = new List<SoftwareDetail>(ConvertSoftwareDetail(session, Guid.Empty, ScenarioPoint.runAfterPublish, ScenarioRelationType.Installed, scenarioList)); // 固定でinstalled
                    }

                    return softwareList.ToArray();
                })) as SoftwareDetail[];
        }

        /// <summary>
        /// 一覧取得タイプ
        /// リソースプール,リソースプールコンパウンドが指定したものから、登録対象経由で取ってきたものをフィルタ
        /// </summary>
        /// <param name="resourcePoolId"></param>
        /// <returns></returns>
        public static SoftwareDetail[] EnumerateSoftwareDetailByResourcePoolCompound(Guid resourcePoolId)
        {
            // Has two modes. With an empty identifier it returns every Node-type scenario as a
            // Normal detail. Otherwise it follows the resource pool to its owner server group, to
            // that group's running VM server machines and to their physical groups and shared
            // disks. It collects the details of the groups' managers and keeps those that pass the
            // scope filter.
            return TryInvoke(new ModifyCommand(
                delegate()
                {
                    // The returned list starts empty, so every early return below gives an empty
                    // array.
                    List<SoftwareDetail> softwareList = new List<SoftwareDetail>();

                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        // resourcePoolIdが空だったらNodeタイプの情報を取得する
                        if (resourcePoolId == Guid.Empty)
                        {
                            // Node-type scenarios are gathered from the full, unfiltered list of
                            // all scenarios.
                            List<Model.Scenario> scenarioList = new List<Model.Scenario>();
                            
                            Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
                            foreach (Model.Scenario scenario in scenarioDao.Enumerate())
                            {
                                // This is a flag test, so a type that carries Node together with
                                // other flags also counts.
                                if ((scenario.Type & ScenarioType.Node) == ScenarioType.Node)
                                {
                                    scenarioList.Add(scenario);
                                }
                            }

                            // The point onServer is fixed here and the target is empty, so no
                            // relation data applies and priority stays 0.
                            softwareList = new List<SoftwareDetail>(ConvertSoftwareDetail(session, Guid.Empty, ScenarioPoint.onServer, ScenarioRelationType.Normal, scenarioList));// 固定でnormal
                            // Returning here skips the whole resource pool walk; the using block
                            // still disposes the session.
                            return softwareList.ToArray();
                        }

                        Dao.ServerGroup serverGroupDao = session.GetDao<Dao.ServerGroup>();
                        Dao.Manager managerDao = session.GetDao<Dao.Manager>();
                        Dao.PhysicalGroup physicalGroupDao = session.GetDao<Dao.PhysicalGroup>();
                        Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                        Dao.DiskPartition diskPartitionDao = session.GetDao<Dao.DiskPartition>();

                        Dao.ResourcePoolCompound resourcePoolCompoundDao = session.GetDao<Dao.ResourcePoolCompound>();

                        Model.ResourcePoolCompound resourcePool = resourcePoolCompoundDao.Read(resourcePoolId);
                        // A resource pool identifier that cannot be found gives an empty array.
                        if (resourcePool == null)
                        {
                            return softwareList.ToArray();
                        }

                        // ResourcePool -> ServerGroup
                        Model.ServerGroup group = serverGroupDao.GetOwnerGroup(resourcePool);
                        // A pool without an owner server group gives an empty array.
                        if (group == null)
                        {
                            return softwareList.ToArray();
                        }
                        // Debug logs like this one trace each step of the walk by name and
                        // identifier and do not change the result.
                        LogWriter.DebugLogRaw(String.Format("Group {0}({1})", group.Name, group.Identifier));

                        // ServerGroup -> VMServer
                        List<Model.Machine> machineList = new List<Model.Machine>(machineDao.EnumerateRunningAll(group));

                        // The managers of the group's running machines; details bound to one of
                        // them pass the filter whatever their scope.
                        List<Model.Manager> vmServerManagerList = new List<Model.Manager>();
                        // These dictionaries are keyed by identifier so that items reached through
                        // several machines or groups are kept once.
                        Dictionary<Guid, Model.DiskPartition> diskPartitionList = new Dictionary<Guid, Model.DiskPartition>();

                        Dictionary<Guid, Model.PhysicalGroup> physicalGroupList = new Dictionary<Guid, Model.PhysicalGroup>();
                        Dictionary<Guid, Model.Machine> relatedMachineList = new Dictionary<Guid, Model.Machine>();
                        // Managers of resource-stock machines that share a VMServerGroup with the
                        // group's machines; used only for the SameDCServer scope.
                        Dictionary<Guid, Model.Manager> vmServerManagerSameDCList = new Dictionary<Guid, Model.Manager>();
                        // Managers of the VMServerGroup physical groups; each one's details are
                        // gathered through EnumerateSoftwareDetailByVirtualResource.
                        Dictionary<Guid, Model.Manager> virtualResourceList = new Dictionary<Guid, Model.Manager>();

                        foreach (Model.Machine machine in machineList)
                        {
                            LogWriter.DebugLogRaw(String.Format("VMS Machine {0}({1})", machine.Name, machine.Identifier));

                            // VMServer -> Manager
                            Model.Manager manager = managerDao.Find(machine);
                            // Machines without a manager add nothing here but still contribute
                            // their physical groups and disks.
                            if (manager != null)
                            {
                                vmServerManagerList.Add(manager);
                            }

                            // VMServer -> PhysicalGroup
                            foreach (Model.PhysicalGroup item in physicalGroupDao.Enumerate(machine))
                            {
                                // Only VMServerGroup groups are kept; other physical groups of the
                                // machine are ignored.
                                if (item.Type == PhysicalGroupType.VMServerGroup)
                                {
                                    if (!physicalGroupList.ContainsKey(item.Identifier))
                                    {
                                        physicalGroupList.Add(item.Identifier, item);
                                    }
                                }
                            }

                            // VMServer -> DiskPartition
                            foreach (Model.DiskPartition item in diskPartitionDao.Enumerate(machine))
                            {
                                // Only partitions with the Shared flag are kept, and their names
                                // are matched later against each detail's Location.
                                if ((item.Type & DiskType.Shared) == DiskType.Shared)
                                {
                                    if (!diskPartitionList.ContainsKey(item.Identifier))
                                    {
                                        LogWriter.DebugLogRaw(String.Format("Datastore {0}({1})", item.Name, item.Identifier));

                                        diskPartitionList.Add(item.Identifier, item);
                                    }
                                }
                            }
                        }

                        // The second phase works only from the physical groups collected above,
                        // not from the server group.
                        foreach (Model.PhysicalGroup physicalGroup in physicalGroupList.Values)
                        {
                            // PhysicalGroup -> Manager
                            foreach (Model.Manager item in managerDao.Enumerate(physicalGroup))
                            {
                                // A manager reached through several physical groups is added once.
                                if (!virtualResourceList.ContainsKey(item.Identifier))
                                {
                                    virtualResourceList.Add(item.Identifier, item);
                                }
                            }

                            // PhysicalGroup -> PhysicalMachine
                            foreach (Model.Machine machine in machineDao.Enumerate(physicalGroup))
                            {
                                // Only machines with the ResourceStock flag are considered; all
                                // others are skipped.
                                if ((machine.Type & MachineType.ResourceStock) != MachineType.ResourceStock)
                                {
                                    continue;
                                }

                                // ServerGroup配下のVMServerと同じマシンは除外
                                if (machineList.Exists(delegate(Model.Machine exist) { return exist.Identifier == machine.Identifier; })) { continue; }
                                // This check keeps a machine that sits in two physical groups from
                                // being processed twice.
                                if (relatedMachineList.ContainsKey(machine.Identifier)) { continue; }

                                relatedMachineList.Add(machine.Identifier, machine);

                                // VMServer -> Manager
                                Model.Manager manager = managerDao.Find(machine);
                                if (manager != null)
                                {
                                    // Add throws if the dictionary already holds this key, so each
                                    // manager identifier is expected here only once.
                                    vmServerManagerSameDCList.Add(manager.Identifier, manager);

                                    LogWriter.DebugLogRaw(String.Format("VMS Manager {0}({1})", manager.HostName, manager.Identifier));
                                }
                            }
                        }

                        // Manager -> Scenario
                        List<SoftwareDetail> allSoftwareDetailList = new List<SoftwareDetail>();
                        // Each virtual resource manager is passed to the public method as a
                        // Manager. That call opens its own transaction, applies its server-type
                        // check and walks that manager's physical groups again.
                        foreach (Model.Manager manager in virtualResourceList.Values)
                        {
                            LogWriter.DebugLogRaw(String.Format("Virtual Resource {0}({1})", manager.HostName, manager.Identifier));

                            // Details from different managers are concatenated, so the same
                            // scenario can appear more than once.
                            allSoftwareDetailList.AddRange(EnumerateSoftwareDetailByVirtualResource(manager.Identifier, ElementType.Manager));
                        }

                        // The checks run in this order: Node type, broad scopes, manager match,
                        // then the SameDCServer and SharedDatastore scopes. For example, a Node
                        // detail with scope SharedDatastore and a manager outside
                        // vmServerManagerList is kept only if its Location names one of the shared
                        // disks.
                        softwareList = allSoftwareDetailList.FindAll(
                            delegate(SoftwareDetail detail)
                            {
                                // Details whose type lacks the Node flag are dropped before any
                                // scope is looked at.
                                if ((detail.Type & ScenarioType.Node) != ScenarioType.Node)
                                {
                                    // サーバでなかったら除外
                                    return false;
                                }

                                // These four scopes are kept without any further check.
                                if (detail.TargetScope == TargetScope.All ||
                                    detail.TargetScope == TargetScope.VMServer ||
                                    detail.TargetScope == TargetScope.PhysicalServer ||
                                    detail.TargetScope == TargetScope.SpareServer)
                                {
                                    return true;
                                }

                                // A detail bound to the manager of one of the group's running
                                // machines is kept whatever its scope.
                                if (vmServerManagerList.Exists(delegate(Model.Manager target) { return target.Identifier == detail.ManagerIdentifier; }))
                                {
                                    // VMサーバの管理対象コンポーネントと同じだったら返す
                                    return true;
                                }

                                // SameDCServer needs the detail's manager to be among the managers
                                // of the resource-stock machines found above.
                                if (detail.TargetScope == TargetScope.SameDCServer)
                                {
                                    // 同DC内で共有のVMサーバ管理対象コンポーネントとの紐付きがあったら返す
                                    foreach (Model.Manager item in vmServerManagerSameDCList.Values)
                                    {
                                        if (item.Identifier == detail.ManagerIdentifier)
                                        {
                                            return true;
                                        }
                                    }

                                    return false;
                                }
                                else if (detail.TargetScope == TargetScope.SharedDatastore)
                                {
                                    // 同DC内で共有のデータストアとの紐付きがあったら返す
                                    foreach (Model.DiskPartition diskPartition in diskPartitionList.Values)
                                    {
                                        // string.Compare with ignoreCase true is used, so a
                                        // Location of "ds01" matches a partition named "DS01".
                                        if (string.Compare(diskPartition.Name, detail.Location, true) == 0)
                                        {
                                            return true;
                                        }
                                    }

                                    return false;
                                }

                                // Any other scope that did not match above is dropped.
                                return false;
                            });
                    }


                    // This is reached only in the resource pool mode; the empty-identifier mode
                    // returned earlier.
                    return softwareList.ToArray();
                })) as SoftwareDetail[];
        }

        /// <summary>
        /// マシン起動時に実行するソフトウェア構成情報一覧を出力します。
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        public static ScenarioCollection EnumerateByMasterMachine(
            Model.Machine machine)
        {
            // Copies the DAO's EnumerateByMasterMachine results for the machine into a new
            // collection inside a transaction of its own.
            return TryInvoke(new ModifyCommand(
                delegate()
                {
                    // A null machine is rejected before any session is opened.
                    if (machine == null) { throw new ArgumentNullException("machine"); }

                    ScenarioCollection scenarioList = new ScenarioCollection();
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
                        foreach (Model.Scenario scenario in scenarioDao.EnumerateByMasterMachine(machine))
                        {
                            scenarioList.Add(scenario);
                        }
                    }
                    return scenarioList;
                })) as ScenarioCollection;
        }

        /// <summary>
        /// SoftwareDetailを作る
        /// </summary>
        /// <param name="session"></param>
        /// <param name="targetId"></param>
        /// <param name="point"></param>
        /// <param name="relationType"></param>
        /// <param name="softwareList"></param>
        public static IEnumerable<SoftwareDetail> ConvertSoftwareDetail(ZenvoNor.ConfigurationManagement.Transaction session, Guid targetId, ScenarioPoint point, ScenarioRelationType relationType, IEnumerable<ZenvoNor.Model.Scenario> softwareList)
        {
            // Builds one SoftwareDetail per scenario in the given order, using the caller's
            // session; it neither opens nor commits a transaction. It first caches all images, the
            // relations of the target at the point, the referenced machines and one manager per
            // scenario. It then fills in each detail from those caches.
            List<SoftwareDetail> result = new List<SoftwareDetail>();

            Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
            Dao.CustomProfile customProfileDao = session.GetDao<Dao.CustomProfile>();
            Dao.ScenarioImage scenarioImageDao = session.GetDao<Dao.ScenarioImage>();
            Dao.Manager managerDao = session.GetDao<Dao.Manager>();
            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            Dao.ScenarioRelation scenarioRelationDao = session.GetDao<Dao.ScenarioRelation>();

            // ScenarioImageのキャッシュ
            Dictionary<Guid, Model.ScenarioImage> scenarioImageCache = new Dictionary<Guid, Model.ScenarioImage>();
            // Every image is loaded on each call, whatever the size of softwareList, so lookups
            // below need no further queries.
            foreach (Model.ScenarioImage scenarioImage in scenarioImageDao.Enumerate())
            {
                scenarioImageCache.Add(scenarioImage.Identifier, scenarioImage);
            }
            // Machineのキャッシュ
            Dictionary<Guid, Model.Machine> machineCache = new Dictionary<Guid, Model.Machine>();
            // Managerのキャッシュ
            Dictionary<Guid, Model.Manager> managerCache = new Dictionary<Guid, Model.Manager>();
            // This stays empty when the target is empty or the relation type is not Normal, which
            // turns off all relation overrides below.
            Dictionary<Guid, ScenarioRelation> scenarioRelationCache = new Dictionary<Guid, ScenarioRelation>();
            // targetIdがEmptyでなく、relationTypeがNormal場合はScenarioRelationのキャッシュ（Normal以外の場合は、ScenarioRelationは拡張情報を持たないため）
            if (targetId != Guid.Empty && relationType == ScenarioRelationType.Normal)
            {
                foreach (ScenarioRelation scenarioRelation in scenarioRelationDao.Enumerate())
                {
                    // Only relations for this exact target and point are kept. When several match
                    // one scenario, the first one enumerated wins.
                    if (scenarioRelation.TargetId == targetId && scenarioRelation.ScenarioPoint == point)
                    {
                        if (!scenarioRelationCache.ContainsKey(scenarioRelation.ScenarioId))
                        {
                            scenarioRelationCache.Add(scenarioRelation.ScenarioId, scenarioRelation);
                        }
                    }
                }
            }

            // Machine identifiers are gathered so that all machines are read in one Enumerate
            // call; empty identifiers are left out.
            List<Guid> machineIdList = new List<Guid>();
            foreach (Model.Scenario row in softwareList)
            {
                if (row.MachineId != Guid.Empty)
                {
                    machineIdList.Add(row.MachineId);
                }
            }
            // When no scenario names a machine, the DAO is not called at all.
            if (machineIdList.Count > 0)
            {
                foreach (Model.Machine machine in machineDao.Enumerate(machineIdList))
                {
                    machineCache.Add(machine.Identifier, machine);
                }
            }

            // For each scenario, the first manager that passes the filter is cached under the
            // scenario's identifier.
            foreach (Model.Scenario row in softwareList)
            {
                foreach (Model.Manager manager in managerDao.Enumerate(row))
                {
                    // Nodeタイプのソフトウェア構成では、サーバ系の管理対象コンポーネントは対象外
                    if ((row.Type & ScenarioType.Node) == ScenarioType.Node
                        && (manager.Type == ManagerType.imageServer
                            || manager.Type == ManagerType.DeploymentServer
                            || manager.Type == ManagerType.vmServer
                            || manager.Type == ManagerType.ovServer
                            || manager.Type == ManagerType.pxeServer))
                    {
                        // For a Node scenario the server-type managers are skipped, so the next
                        // manager in the list can be chosen.
                        continue;
                    }

                    // break stops after the first accepted manager. For example, for a Node
                    // scenario whose managers are an imageServer M1 and a plain manager M2, M2 is
                    // cached.
                    if (!managerCache.ContainsKey(row.Identifier))
                    {
                        managerCache.Add(row.Identifier, manager);
                        break;
                    }
                }
            }

            foreach (Model.Scenario row in softwareList)
            {
                // Priority starts at 0 and RelationType at the given value; both are replaced only
                // when a relation is found in the cache.
                SoftwareDetail softwareDetail = new SoftwareDetail(row);
                softwareDetail.ScenarioPoint = point;
                softwareDetail.Priority = 0;
                softwareDetail.RelationType = relationType;

                // The custom profile is read for every scenario, whether or not a relation exists.
                CustomProfile customProfile = customProfileDao.GetCustomProfile(row);
                softwareDetail.CustomProfile = customProfile;

                // A scenario with no accepted manager leaves ManagerIdentifier and ManagerName
                // unset.
                if (managerCache.ContainsKey(row.Identifier))
                {
                    softwareDetail.ManagerIdentifier = managerCache[row.Identifier].Identifier;
                    softwareDetail.ManagerName = GetManagerName(managerCache[row.Identifier]);
                }

                // The machine name is set only when the scenario names a machine and that machine
                // was returned by the batch read.
                if (row.MachineId != Guid.Empty && machineCache.ContainsKey(row.MachineId))
                {
                    softwareDetail.MachineName = machineCache[row.MachineId].Name;
                }

                Guid scenarioImageIdentifier = Guid.Empty;
                // The relation, when present, overrides priority, relation type and image.
                // Otherwise the scenario's own image is used.
                if (targetId != Guid.Empty && scenarioRelationCache.ContainsKey(row.Identifier))
                {
                    scenarioImageIdentifier = scenarioRelationCache[row.Identifier].ScenarioImageId;

                    softwareDetail.Priority = scenarioRelationCache[row.Identifier].Priority;
                    softwareDetail.RelationType = scenarioRelationCache[row.Identifier].Type;
                    // An empty image on the relation means the scenario's own image is used and
                    // the detail is marked as using the default. For example, a relation with
                    // priority 2 and no image gives Priority 2, IsUseDefaultImage true and
                    // ScenarioImageId from the scenario.
                    if (scenarioImageIdentifier == Guid.Empty)
                    {
                        // デフォルトのイメージを使用
                        softwareDetail.IsUseDefaultImage = true;
                        scenarioImageIdentifier = row.ScenarioImageId;
                    }
                }
                else
                {
                    scenarioImageIdentifier = row.ScenarioImageId;
                }

                // An image identifier missing from the cache, including Guid.Empty, leaves
                // ScenarioImage unset.
                if (scenarioImageCache.ContainsKey(scenarioImageIdentifier))
                {
                    softwareDetail.ScenarioImage = scenarioImageCache[scenarioImageIdentifier];
                }

                // IsDeployFile is called after the image and relation fields are filled in, so it
                // sees the completed detail.
                if (DeploymentUtl.IsDeployFile(softwareDetail))
                {
                    Dao.DeployFilePermission deployFilePermissionDao = session.GetDao<Dao.DeployFilePermission>();

                    // When a relation exists, the permission is read by the relation's target,
                    // point and scenario.
                    if (scenarioRelationCache.ContainsKey(row.Identifier))
                    {
                        softwareDetail.DeployFilePermission = deployFilePermissionDao.Read(scenarioRelationCache[row.Identifier].TargetId, scenarioRelationCache[row.Identifier].ScenarioPoint, scenarioRelationCache[row.Identifier].ScenarioId);
                    }
                    else
                    {
                        // Without a relation, the image is read by identifier through the DAO
                        // rather than from scenarioImageCache, and the permission is read from
                        // that image.
                        Dao.ScenarioImage scenarioImageDao2 = session.GetDao<Dao.ScenarioImage>();
                        Model.ScenarioImage item = scenarioImageDao2.Read(scenarioImageIdentifier);

                        // When the image cannot be read, DeployFilePermission is left unset.
                        if (item != null)
                        {

                            softwareDetail.DeployFilePermission = deployFilePermissionDao.Read(item);
                        }
                    }
                }
                {
                    // The bare block only scopes this DAO variable; the machine profile is read
                    // for every scenario, deploy file or not.
                    Dao.MachineProfile machineProfileDao = session.GetDao<Dao.MachineProfile>();
                    softwareDetail.MachineProfile = machineProfileDao.GetMachineProfileByScenario(row);
                }
                result.Add(softwareDetail);
            }
            // The result has one entry per input scenario, in input order.
            return result;
        }

        /// <summary>
        /// 指定した管理対象コンポーネントに関連付くソフトウェア構成項目の総体にアクセスするための、列挙子を返します。
        /// </summary>
        /// <param name="manager">管理対象コンポーネントモデル</param>
        /// <returns>ソフトウェア構成項目列挙子</returns>
        public static ScenarioCollection Enumerate(
            Model.Manager manager)
        {
            // Reads the scenarios linked to the manager; Update also calls this for its
            // duplicate-name check.
            return TryInvoke(new ModifyCommand(
                delegate()
                {
                    // A null manager raises ArgumentNullException before a session is opened.
                    if (manager == null) { throw new ArgumentNullException("manager"); }

                    ScenarioCollection scenarioList = new ScenarioCollection();
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
                        foreach (Model.Scenario scenario in scenarioDao.Enumerate(manager))
                        {
                            scenarioList.Add(scenario);
                        }
                    }
                    return scenarioList;
                })) as ScenarioCollection;
        }

        /// <summary>
        /// 指定したサーバグループに関連付くソフトウェア構成項目の総体にアクセスするための、列挙子を返します。
        /// </summary>
        /// <param name="serverGroup">サーバグループモデル</param>
        /// <returns>ソフトウェア構成項目列挙子</returns>
        public static ScenarioCollection Enumerate(
            Model.ServerGroup serverGroup)
        {
            // Returns every scenario linked to the group at any point, in DAO order, without
            // sorting.
            return TryInvoke(new ModifyCommand(
                delegate()
                {
                    // A null argument raises ArgumentException here, not the ArgumentNullException
                    // used by the overloads that take a scenario point.
                    if (serverGroup == null) { throw new ArgumentException("serverGroup"); }

                    ScenarioCollection scenarioList = new ScenarioCollection();
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
                        foreach (Model.Scenario scenario in scenarioDao.Enumerate(serverGroup))
                        {
                            scenarioList.Add(scenario);
                        }
                    }
                    return scenarioList;
                })) as ScenarioCollection;
        }

        /// <summary>
        /// 指定したサーバ定義情報に関連付くソフトウェア構成項目の総体にアクセスするための、列挙子を返します。
        /// </summary>
        /// <param name="serverDefinition">サーバ定義情報モデル</param>
        /// <returns>ソフトウェア構成項目列挙子</returns>
        public static ScenarioCollection Enumerate(
            Model.ServerDefinition serverDefinition)
        {
            // Returns every scenario linked to the server definition, in DAO order, without
            // sorting.
            return TryInvoke(new ModifyCommand(
                delegate()
                {
                    // A null model raises ArgumentException here as well.
                    if (serverDefinition == null) { throw new ArgumentException("serverDefinition"); }

                    ScenarioCollection scenarioList = new ScenarioCollection();
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
                        foreach (Model.Scenario scenario in scenarioDao.Enumerate(serverDefinition))
                        {
                            scenarioList.Add(scenario);
                        }
                    }
                    return scenarioList;
                })) as ScenarioCollection;
        }

        /// <summary>
        /// 指定したマシンに関連付くソフトウェア構成項目の総体にアクセスするための、列挙子を返します。
        /// </summary>
        /// <param name="machine">マシンモデル</param>
        /// <returns>ソフトウェア構成項目列挙子</returns>
        public static ScenarioCollection Enumerate(
            Model.Machine machine)
        {
            // Returns every scenario linked to the machine, with no split into Normal and
            // Installed links.
            return TryInvoke(new ModifyCommand(
                delegate()
                {
                    // A null machine raises ArgumentException here as well.
                    if (machine == null) { throw new ArgumentException("machine"); }

                    ScenarioCollection scenarioList = new ScenarioCollection();
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
                        foreach (Model.Scenario scenario in scenarioDao.Enumerate(machine))
                        {
                            scenarioList.Add(scenario);
                        }
                    }
                    return scenarioList;
                })) as ScenarioCollection;
        }

        /// <summary>
        /// 指定した識別子に関連付くソフトウェア構成項目モデルを返します。
        /// </summary>
        /// <param name="id">ソフトウェア構成項目の識別子</param>
        /// <returns>ソフトウェア構成項目モデル</returns>
        public static Model.Scenario Read(
            Guid id)
        {
            // Returns whatever the DAO reads for the identifier; the as cast yields null if that
            // result is not a Model.Scenario.
            return TryInvoke(new ModifyCommand(
                delegate()
                {
                    // An empty identifier raises ArgumentNullException naming id.
                    if (id == Guid.Empty) { throw new ArgumentNullException("id"); }

                    Model.Scenario scenario;
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
                        scenario = scenarioDao.Read(id);
                    }
                    return scenario;
                })) as Model.Scenario;
        }
        /// <summary>
        /// 指定したイメージに関連付くソフトウェア構成項目モデルを返します。
        /// </summary>
        /// <param name="scenarioImage">イメージモデル</param>
        /// <returns>ソフトウェア構成項目モデル</returns>
        public static Model.Scenario Read(
            Model.ScenarioImage scenarioImage)
        {
            // Looks up the scenario that the given image belongs to through the DAO, in its own
            // transaction.
            return TryInvoke(new ModifyCommand(
                delegate()
                {
                    // A null image raises ArgumentNullException naming scenarioImage.
                    if (scenarioImage == null) { throw new ArgumentNullException("scenarioImage"); }

                    Model.Scenario scenario;
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
                        scenario = scenarioDao.Read(scenarioImage);
                    }
                    return scenario;
                })) as Model.Scenario;
        }

        /// <summary>
        /// 指定したソフトウェア構成と指定した識別子との優先順位を返します。
        /// </summary>
        /// <param name="scenario">ソフトウェア構成モデル</param>
        /// <param name="id">識別子</param>
        /// <param name="scenarioPoint">動作点</param>
        /// <returns>指定したソフトウェア構成モデルと指定したグループとのソート順</returns>
        public static Int32 GetScenarioPriority(
            Model.Scenario scenario,
            Guid id,
            ScenarioPoint scenarioPoint)
        {
            // Returns the priority the DAO records for the scenario under the identifier and
            // point. The (Int32) cast unboxes the delegate's result, so TryInvoke must hand back
            // the boxed Int32.
            return (Int32)TryInvoke(new ModifyCommand(
                delegate()
                {
                    if (scenario == null) { throw new ArgumentNullException("scenario"); }
                    // Both the scenario and a non-empty identifier are required before the session
                    // is opened.
                    if (id == Guid.Empty) { throw new ArgumentNullException("id"); }

                    Int32 result;
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
                        result = scenarioDao.GetScenarioPriority(scenario, id, scenarioPoint);
                    }
                    return result;
                }));
        }

        /// <summary>
        /// 指定した管理対象コンポーネントのソフトウェア構成項目モデルの登録対象紐付きを解除します。
        /// </summary>
        /// <param name="targetIdentifier">ソフトウェア構成項目の登録対象</param>
        /// <param name="scenarioRelationList">ソフトウェア構成モデルと登録対象との紐付き情報モデル</param>
        public static void Disconnect(
            Guid targetIdentifier,
            ScenarioRelationCollection scenarioRelationList)
        {
            // Removes, in one transaction, the links between the target and each listed scenario
            // at the listed point.
            TryInvoke(new ModifyCommand(
                delegate()
                {
                    if (targetIdentifier == Guid.Empty) { throw new ArgumentNullException("targetIdentifier"); }
                    // A null list raises ArgumentNullException, while an empty list commits
                    // without deleting anything.
                    if (scenarioRelationList == null) { throw new ArgumentNullException("scenarioRelationList"); }

                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.ScenarioRelation scenarioRelationDao = session.GetDao<Dao.ScenarioRelation>();
                        foreach (ScenarioRelation item in scenarioRelationList)
                        {
                            // The lookup passes the item's ScenarioId first and the given identifier
                            // second. Links that are not found are skipped silently, and all
                            // deletions are committed together.
                            ScenarioRelation scenarioRelation = scenarioRelationDao.Read(item.ScenarioId, targetIdentifier, item.ScenarioPoint);
                            if (scenarioRelation != null)
                            {
                                scenarioRelationDao.Delete(scenarioRelation);
                            }
                        }
                        // Commit runs once after the loop, so no deletion is committed unless the
                        // whole loop finishes.
                        session.Commit();
                    }
                    // Disconnect ignores this return value.
                    return true;
                }));
        }

        /// <summary>
        /// 指定したサーバグループにソフトウェア構成項目モデルが紐付いているかを判定します。
        /// </summary>
        /// <param name="serverGroup">サーバグループモデル</param>
        /// <returns>ソフトウェア構成項目モデルが登録されている場合、<c>true</c>が返されます。
        /// 登録されていない場合、<c>false</c>が返されます。</returns>
        public static bool IsRelated(
            Model.ServerGroup serverGroup)
        {
            // Reports whether any scenario is linked to the group; the (bool) cast unboxes the
            // delegate's result.
            return (bool)TryInvoke(new ModifyCommand(
                delegate()
                {
                    if (serverGroup == null) { throw new ArgumentException("serverGroup"); }

                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
                        // Returning from inside the using block still disposes the session after
                        // the DAO answer has been read.
                        return scenarioDao.IsRelated(serverGroup);
                    }
                }));
        }

        /// <summary>
        /// 指定したサーバ定義情報にソフトウェア構成項目モデルが紐付いているかを判定します。
        /// </summary>
        /// <param name="serverDefinition">サーバ定義情報モデル</param>
        /// <returns>ソフトウェア構成項目モデルが登録されている場合、<c>true</c>が返されます。
        /// 登録されていない場合、<c>false</c>が返されます。</returns>
        public static bool IsRelated(
            Model.ServerDefinition serverDefinition)
        {
            // Reports whether any scenario is linked to the server definition, using the same
            // pattern.
            return (bool)TryInvoke(new ModifyCommand(
                delegate()
                {
                    if (serverDefinition == null) { throw new ArgumentException("serverDefinition"); }

                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
                        return scenarioDao.IsRelated(serverDefinition);
                    }
                }));
        }

        /// <summary>
        /// 指定したマシンにソフトウェア構成項目モデルが紐付いているかを判定します。
        /// </summary>
        /// <param name="machine">マシンモデル</param>
        /// <returns>ソフトウェア構成項目モデルが登録されている場合、<c>true</c>が返されます。
        /// 登録されていない場合、<c>false</c>が返されます。</returns>
        public static bool IsRelated(
            Model.Machine machine)
        {
            // Reports whether any scenario is linked to the machine, using the same pattern.
            return (bool)TryInvoke(new ModifyCommand(
                delegate()
                {
                    if (machine == null) { throw new ArgumentException("machine"); }

                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
                        return scenarioDao.IsRelated(machine);
                    }
                }));
        }

        /// <summary>
        /// 指定した識別子と動作点におけるソフトウェア構成の優先順位で比較します。
        /// </summary>
        internal class ScenarioPriorityCompareForGroup : IComparer<Model.Scenario>
        {
            /// <summary>
            /// The DAO must belong to a session that stays open for as long as the comparer is
            /// used.
            /// </summary>
            private Dao.Scenario scenarioDao;
            /// <summary>
            /// Despite its name, this field holds whatever identifier was passed in, such as a
            /// server definition identifier.
            /// </summary>
            private Guid groupId;
            /// <summary>
            /// The point is fixed for the comparer's lifetime, so all comparisons use the same
            /// point.
            /// </summary>
            private ScenarioPoint scenarioPoint;

            public ScenarioPriorityCompareForGroup(Dao.Scenario dao, Guid id, ScenarioPoint point)
            {
                scenarioDao = dao;
                groupId = id;
                scenarioPoint = point;
            }

            /// <summary>
            /// Orders scenarios by ascending priority, using two DAO queries per comparison. For
            /// example, priorities 5 and 2 give a positive result, so the scenario with 2 is placed
            /// first.
            /// </summary>
            public int Compare(Model.Scenario x, Model.Scenario y)
            {
                return scenarioDao.GetScenarioPriority(x, groupId, scenarioPoint).CompareTo(scenarioDao.GetScenarioPriority(y, groupId, scenarioPoint));
            }
        }

        /// <summary>
        /// 紐付き情報の優先順位で比較します。
        /// </summary>
        internal class ScenarioPriorityCompare : IComparer<ScenarioRelation>
        {
            /// <summary>
            /// Orders relations by ascending Priority; 1 versus 4 gives a negative result, so the
            /// relation with 1 comes first.
            /// </summary>
            public int Compare(ScenarioRelation x, ScenarioRelation y)
            {
                return x.Priority.CompareTo(y.Priority);
            }
        }
    }
}
