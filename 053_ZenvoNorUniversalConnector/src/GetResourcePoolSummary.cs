/*
 * Produces usage figures for a resource pool compound reached either through a server group ID or
 * through the compound's own ID. The compound's summary is loaded first; running machines of the
 * source group are then listed, and unless full mode is on for a root compound they are returned
 * with null summaries. In full mode for a root compound it gathers managed LUN datastore names and
 * tag scopes, runs machine summary operations, sums CPU, memory and LUN usage of machines that are
 * not stopped, and writes those sums into the Used value of the matching pools.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// リソースプールのサマリ情報を取得する処理を定義します。
	/// </summary>
	/// <remarks>
	/// このクラスでは、次のような処理を行います。<br />
	/// - リソースプールコンパウンド情報を取得<br />
	/// - リソースプールサマリ情報を取得
	/// - 割当先グループ一覧と監視対象に持っているリソースのマシンサマリ情報を取得
	/// </remarks>
	/// <seealso cref="ZenvoNor.UniversalConnector.OperationContract" />
	internal class GetResourcePoolSummary : OperationContract<ResourcePoolSummary>
	{
		/// <summary>
		/// id のキー名。
		/// </summary>
		private const string idParamKey = "id";

		/// <summary>
		/// When false, or when the compound has a parent, the machine list is returned without live
		/// summaries or usage totals.
		/// </summary>
		private bool fullMode;

		/// <summary>
		/// Running totals filled while summaries are read and copied into pool Used values at the
		/// end; fractions are truncated per machine, so 1200.9 MHz adds 1200.
		/// </summary>
		private int TotalCpu;
		private int TotalMemory;
		private int TotalStorage;

		/// <summary>
		/// <see cref="ZenvoNor.UniversalConnector.GetResourcePoolSummary"/> オブジェクトを初期化します。
		/// </summary>
		/// <param name="groupId">取得するグループ ID</param>
		public GetResourcePoolSummary( Guid groupId , bool fullMode )
		{
			this.ParameterList[idParamKey] = groupId;
			this.fullMode = fullMode;
		}

		/// <summary>
		/// ユーザアカウントの権限種別を取得します。
		/// </summary>
		protected override UserAccountType Authority
		{
			get
			{
				return UserAccountType.Operators;
			}
		}

		/// <summary>
		/// 処理の実行と、その実行結果を返します。
		/// </summary>
		/// <returns>処理結果。</returns>
		protected override ResourcePoolSummary InvokeImpl()
		{
			var result = new ResourcePoolSummary();
			var summary = new Dictionary<string, int>();

			using ( var session = Cmdb.Default.GetTransaction() )
			{
				var resourcePoolDao = session.GetDao<ConfigurationManagement.Dao.ResourcePoolCompound>();
				var machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();
				var serverGroupDao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();

				var id = ( Guid ) this.ParameterList[idParamKey];

				var source = serverGroupDao.Read( id );
				// The ID is tried as a server group first and, failing that, as a compound ID; the
				// owner group, then the assigned group, becomes the source.
				if ( source is null )
				{
					result.ResourcePoolCompound = resourcePoolDao.Read( id );
					if ( result.ResourcePoolCompound is null )
					{
						throw new ArgumentException( 
								  string.Format( Culture, Resource.ArgumentExceptionMessageTargetNotFound ) );
					}

					if ( result.ResourcePoolCompound.OwnerId != Guid.Empty )
					{
						source = serverGroupDao.Read( result.ResourcePoolCompound.OwnerId );
					}

					if ( source is null )
					{
						// desktop/ vmgroup のグループを探す
						source = ResourcePoolUtility.GetAssignedGroup( session, result.ResourcePoolCompound );
					}
				}
				else
				{
					result.ResourcePoolCompound = this.GetResourcePoolCompound( session, source );
					if ( result.ResourcePoolCompound is null )
					{
						// A group with neither a capacity compound nor an assigned compound yields
						// null rather than an exception.
						return null;
					}
				}

				result.MachineSummaryList = new Dictionary<MachineDetail, MachineSummary>();

				ResourcePoolUtility.RetrieveResourcePoolSummary( session, result.ResourcePoolCompound );

				// Without a source group there are no machines to list, so the result holds the
				// compound with an empty machine list.
				if ( source is null )
				{
					return result;
				}

				var isRootRPC = result.ResourcePoolCompound.ParentId == Guid.Empty;
				var machines = new List<Machine>();
				//起動していないマシンのリスト
				var nonRunningMachineIdentifiers = new List<Guid>();
				var overallMachines = new Dictionary<Guid, MachineDetail>();
				// Root compounds list running machines by group identifier through MachineUtility;
				// sub compounds use the machine DAO's EnumerateRunningAll.
				machines.AddRange( isRootRPC ? 
								   MachineUtility.EnumerateRunningMachine( session, source.Identifier ) : 
								   machineDao.EnumerateRunningAll( source ) );
				foreach ( var machineDetail in 
						  MachineUtility.CollectMachineDetail( session, machines ) )
				{
					//検索用の辞書に追加する。
					overallMachines.Add( machineDetail.Machine.Identifier, machineDetail );

					//起動していないマシンの情報を追加する。
					if ( HardwareStatus.Stopped == machineDetail.Machine.HardwareStatus )
					{
						nonRunningMachineIdentifiers.Add( machineDetail.Machine.Identifier );
					}
				}

				if ( !fullMode || !isRootRPC )
				{
					foreach ( var  md in overallMachines.Values )
					{
						result.MachineSummaryList.Add( md, null );
					}
					return result;
				}

				// Only full mode on a root compound reaches here; storage consumption is loaded
				// and the rest builds live usage for the pools.
				ResourcePoolUtility.RetrieveRootResourcePoolStorageConsumed( session, result.ResourcePoolCompound );

				var serverDefinitionDao = session.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
				var datastoreSettingDao = session.GetDao<ConfigurationManagement.Dao.DatastoreSetting>();
				var diskPartitionDao = session.GetDao<ConfigurationManagement.Dao.DiskPartition>();
				var tagDao = session.GetDao<ConfigurationManagement.Dao.Tag>();
				var managedDevicesName = new List<string>();
				// A datastore name counts as managed when its definition is in use, it is a
				// candidate, and its partition has a nonzero DesiredMax; each name is kept once.
				foreach ( var def in serverDefinitionDao.Enumerate( source ) )
				{
					if ( !def.UsedFlag )
					{
						continue;
					}

					foreach ( var ds in datastoreSettingDao.Enumerate( def ) )
					{
						if ( managedDevicesName.Contains( ds.Name ) )
						{
							continue;
						}
						if ( !ds.CandidateFlag )
						{
							continue;
						}
						if ( ( ds.DiskPartition == null ) )
						{
							continue;
						}
						if ( ds.DiskPartition.DesiredMax == 0 )
						{
							continue;
						}
						managedDevicesName.Add( ds.Name );
					}
				}

				//監視対象のLUNとそのサーバグループのマッピング
				var nameToScope = new Dictionary<string, HashSet<string>>();
				// Maps each LUN partition name to the non-empty tag keywords on it; partitions
				// without keywords get no entry, so their usage only feeds TotalStorage.
				foreach ( var machine in machines )
				{
					var dps = diskPartitionDao.Enumerate( machine );
					foreach ( var dp in dps )
					{
						//ARKの時だけ
						if ( ( dp.Type & DiskType.Lun ) != DiskType.Lun )
						{
							continue;
						}

						var scope = new HashSet<string>();
						foreach ( var tag in tagDao.Enumerate( dp.Identifier ) )
						{
							if ( string.IsNullOrEmpty( tag.Keyword ) )
							{
								continue;
							}

							scope.Add( tag.Keyword );
						}

						if ( scope.Count > 0 )
						{
							nameToScope[dp.Name] = scope;
						}
					}
				}

				// マシン監視のオペレーションを創る
				var operations = OperationFactory.GetMachineSummary( machines , MachineSummaryScope.All);

				// 各Operationを実行する
				if ( operations.Length > 0 )
				{
					// All but the last operation start asynchronously, the last runs on this
					// thread, and then the others are awaited, so the calls overlap.
					for ( var i = 0;i < operations.Length - 1;i ++ )
					{
						operations[i].InvokeAsync();
					}

					operations[operations.Length - 1].Invoke();

					for ( var i = 0;i < operations.Length - 1;i ++ )
					{
						operations[i].WaitAsync();
					}
				}

				var retrieved = new List<string>();

				var retrievedMachiesIdentifiers = new List<Guid>();
				foreach ( var operation in operations )
				{
					// The first operation that recorded an exception aborts the whole summary by
					// rethrowing it.
					if ( operation.Exception != null )
					{
						throw operation.Exception;
					}

					if ( operation.MachineSummary is null )
					{
						continue;
					}

					foreach ( var pair in operation.MachineSummary )
					{
						// A summary value already stored for another machine is skipped, and keys
						// not among the listed machines are ignored.
						if ( result.MachineSummaryList.ContainsValue( pair.Value ) )
						{
							continue;
						}

						if ( overallMachines.ContainsKey( pair.Key ) )
						{
							//リソースプールサマリの情報を作る
							result.MachineSummaryList.Add( overallMachines[pair.Key], pair.Value );
							retrievedMachiesIdentifiers.Add( pair.Key );

							//CPUの利用量を計算
							//更新がある場合のみ
							// 起動していない場合も計算から省く
							if ( pair.Value.QuickStats != null )
							{
								if ( !float.IsNaN( pair.Value.QuickStats.CpuUsageMHz ) && ( !nonRunningMachineIdentifiers.Contains( pair.Key ) ) )
									TotalCpu += ( int ) pair.Value.QuickStats.CpuUsageMHz;
								if ( !float.IsNaN( pair.Value.QuickStats.MemoryUsageMB ) && (!nonRunningMachineIdentifiers.Contains( pair.Key) ))
									TotalMemory += ( int ) pair.Value.QuickStats.MemoryUsageMB;
							}
							//ストレージの利用量を計算
							//仮に、1台に対して、同じ名前のデバイスがタグを変えてぶら下がっていた場合を考慮し、
							//残余の計算を行うときに、重複チェックをいれる。
							if ( pair.Value.Storages != null && pair.Value.Storages.Length != 0 )
							{
								foreach ( var storage in pair.Value.Storages )
								{
									// A LUN is counted once across all machines: it must be
									// managed, have a numeric usage, belong to a machine that is
									// not stopped, and not be in retrieved yet. For example, two
									// machines reporting LUN "d1" at 40 add 40 once; if "d1"
									// carries keywords "a" and "b", summary gets a=40 and b=40.
									if ( ( storage.DiskType & DiskType.Lun ) != DiskType.Lun )
									{
										continue;
									}

									if ( retrieved.Contains( storage.Name ) )
									{
										continue;
									}

									if ( !managedDevicesName.Contains( storage.Name ) )
									{
										continue;
									}

									if ( float.IsNaN( storage.Usage ) )
									{
										continue;
									}

									if ( nonRunningMachineIdentifiers.Contains( pair.Key ) )
									{
										continue;
									}
									var item = ( int ) storage.Usage;
									TotalStorage += item;
#pragma warning disable S1226 already valid.
									if ( nameToScope.TryGetValue( storage.Name, out var scope ) )
#pragma warning restore S1226
									{
										foreach ( var name in scope )
										{
											summary[name] = summary.ContainsKey( name ) ? summary[name] + item : item;
										}
									}
									retrieved.Add( storage.Name );
								}
							}
						}
					}
				}
				// Machines that got no summary from any operation are still listed, with a null
				// value.
				foreach ( var pair in overallMachines )
				{

					if ( !retrievedMachiesIdentifiers.Contains( pair.Key ) )
					{
						result.MachineSummaryList.Add( pair.Value, null );
					}

				}
			}

			// Reached only in full mode for a root compound. A LUN pool with no
			// AllocationCondition gets the total storage, one whose condition matches a tag
			// keyword gets that keyword's sum, and one with an unmatched condition keeps its Used
			// value; resource pool entries take CurrentlyConsumed.
			foreach ( var resource in result.ResourcePoolCompound.ResourcePools )
			{
				if ( resource.Type == ResourceType.MMCpu )
				{
					resource.Used = TotalCpu;
				}
				else if ( resource.Type == ResourceType.MMMemory )
				{
					resource.Used = TotalMemory;
				}
				else if ( resource.Type == ResourceType.MMLun )
				{
					if ( String.IsNullOrEmpty( resource.AllocationCondition ) )
					{
						resource.Used = TotalStorage;
					}
					else if ( summary.ContainsKey( resource.AllocationCondition ) )
					{
						resource.Used = summary[resource.AllocationCondition];
					}
				}
				else if ( resource.Type == ResourceType.MMResourcePool )
				{
					resource.Used = resource.CurrentlyConsumed;
				}
			}
			return result;
		}

		/// <summary>
		/// 指定した仮想マシンサーバのリソースプールのリソースプールコンパウンドを返します。
		/// </summary>
		/// <param name="session">Cmdb トランザクション。</param>
		/// <param name="group">サーバグループ。</param>
		/// <returns>リソースプール。</returns>
		private ResourcePoolCompound GetResourcePoolCompound( Transaction session, ServerGroup group )
		{
			var rpcDao = session.GetDao<ConfigurationManagement.Dao.ResourcePoolCompound>();
			// The group's capacity compound is preferred; otherwise the first compound assigned to
			// the group is returned, or null if there is none.
			var result = rpcDao.GetResourceCapacity( group );
			if ( result != null )
			{
				return result;
			}
			foreach ( var resourcePoolCompound in rpcDao.EnumerateAssigned( group ) )
			{
				return resourcePoolCompound;
			}
			return null;
		}
	}
}
