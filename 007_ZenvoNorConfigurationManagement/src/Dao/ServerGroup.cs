/*
 * Provides data access for server groups on top of the shared Element base class. Reads go through
 * the typed TBL_ServerGroupTableAdapter, and changes go through the base ReadModel,
 * EnumerateModel, ModifyModel and GetType wrappers. Creation adds follow-up rows that depend on
 * the group type. Deletion clears every dependent DAO's rows, recurses into subgroups and removes
 * the group row last. Full paths are built either by walking parent groups in memory or by SQL
 * table-valued functions, and GetByFullPath reverses the SQL form by looking up the name and
 * comparing paths. OSTypeFlag is state shared with the adapter, and it is switched off before
 * subgroups are deleted.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.ServerGroupTableAdapters;
using ZenvoNor.ConfigurationManagement.Adapter.MachineTableAdapters;
namespace ZenvoNor.ConfigurationManagement.Dao {
	/**
	 * サーバグループDOAクラス
	 */
	public class ServerGroup : Element<ZenvoNor.Model.ServerGroup> {
		#region [Properties,Variables]

		/// <summary>
		/// Verbatim string holding two backslashes. GetFullPath(model) combines it in front of the
		/// path only after all parent names have been joined.
		/// </summary>
		private const String toppartStr = @"\\";	//頭につく文字列

		/// <summary>
		/// Every set also writes the value into the table adapter, so adapter queries issued
		/// afterwards see the same flag. The getter returns only the local copy.
		/// </summary>
		public bool OSTypeFlag {
			get { return m_OSTypeFlag; }
			set {
				m_OSTypeFlag = value;
				((TBL_ServerGroupTableAdapter)TableAdapter).OSTypeFlag = value;
			}
		}
		/// <summary>
		/// Starts as true for each new instance. Delete sets it to false on the session's
		/// ServerGroup DAO before it recurses into subgroups.
		/// </summary>
		private bool m_OSTypeFlag = true;
		#endregion

		#region [Constructors]

		/**
		 * コンストラクタ
		 */
		internal ServerGroup( Transaction session )
			: base( session ) {
			// The adapter comes from the session. Every later cast to TBL_ServerGroupTableAdapter
			// in this class depends on this assignment.
			this.TableAdapter = session.GetAdapter<TBL_ServerGroupTableAdapter>();
			this.ExtendedParameterFlag = true;
		}
		#endregion

		//
		// 作成と更新
		//

		/**
		 * 作成
		 * 
		 * @param model	モデル
		 */
		public override void Create( ZenvoNor.Model.ServerGroup model ) {
			// The null check comes before base.Create, so nothing is written for a null model.
			Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
			// The group row is created first. Both follow-up blocks below read model.Type and use
			// model.Identifier after this call.
			base.Create( model );
			// Only Service groups get a new custom profile. A CustomProfile is built whose
			// OsCustomSetting copies the group's OperatingSystemType; it is created, and then that
			// setting is connected to the group's identifier.
			this.ModifyModel( delegate {
				// 業務グループかつカスタムプロファイルの場合
				if( model.Type == ServerGroupType.Service ) {
					ConfigurationManagement.Dao.CustomProfile customProfileDao = this.Session.GetDao<ConfigurationManagement.Dao.CustomProfile>();
					ZenvoNor.Model.CustomProfile custom = new ZenvoNor.Model.CustomProfile();
					custom.OsCustomSetting = new ZenvoNor.Model.OsCustomSetting();
					custom.OsCustomSetting.OperatingSystemType = model.OperatingSystemType;
					customProfileDao.Create( custom );
					OsCustomSetting osCustomSettingDao = this.Session.GetDao<OsCustomSetting>();
					osCustomSettingDao.Connect( model.Identifier, custom.OsCustomSetting );
				}
			} );
			
			// 静的グループの場合
			if( model.Type != ServerGroupType.Pool ) {
				// Every type other than Pool returns here, so only Pool groups get resources
				// attached at creation.
				return;
			}

			// 静的グループを作成した場合、セットアップ対象を登録
			this.ModifyModel( delegate {
				// The BatchCollector DAO supplies the resource ids for the new Pool group, and
				// each id goes through Attach. Attach creates a ResourceAssignmentRelation only
				// when none exists, so an id that is listed twice still gives a single row.
				ZenvoNor.ConfigurationManagement.Dao.BatchCollector bc = this.Session.GetDao<BatchCollector>();
				// セットアップ対象を取得
				foreach( Guid id in bc.EnumerateResourceIds( model ) ) {
					Attach( model, id );
				}
			} );
		}

		/**
		 * サーバグループ更新
		 * 
		 * @param model				サーバグループのモデル
		 * @param updatePassword	登録済みのサーバグループのパスワードを更新するかどうか( bool )
		 */
		public void Update( ZenvoNor.Model.ServerGroup model, bool updatePassword ) {
			// Passes the flag unchanged to the base UpdateAcceptPassword, which decides whether
			// the stored password is rewritten.
			this.UpdateAcceptPassword( model, updatePassword );
		}

		/**
		 * 削除
		 * 
		 * @param model	モデル
		 */
		public override void Delete( ZenvoNor.Model.ServerGroup model ) {
			// The null check runs before any cleanup, so a null model changes nothing.
			Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

			// All dependent rows are removed inside one ModifyModel block. base.Delete on the
			// group row runs only after the block returns, so the dependents are gone before the
			// group row itself.
			this.ModifyModel(
				delegate {
					// VLAN削除
					Network vlanService = Session.GetDao<Network>();
					// Each VLAN that the Network DAO returns for this group is deleted one at a
					// time.
					foreach( ZenvoNor.Model.Network vlan in vlanService.EnumerateSpecifiedVlan( model ) ) {
						vlanService.Delete( vlan );
					}
					// スマートグループ削除
					PhysicalGroup SGService = this.Session.GetDao<PhysicalGroup>();
					SmartGroupCondition smartGroupConditionDao = this.Session.GetDao<SmartGroupCondition>();
					// For each physical group of the smart-group type under this group, its
					// conditions are deleted before the group itself.
					foreach( ZenvoNor.Model.PhysicalGroup smartGroup in SGService.Enumerate( model, PhysicalGroupType.SmartGroup ) ) {
						smartGroupConditionDao.Delete( smartGroup );
						SGService.Delete( smartGroup );
					}
					// 関連削除
					GroupRelation groupRelationDao = this.Session.GetDao<GroupRelation>();
					// This call and the three after it remove relation rows keyed by this group's
					// identifier: group, scenario, policy and pool-machine relations.
					groupRelationDao.DeleteRelated( model.Identifier );
					ScenarioRelation scenarioRelationDao = this.Session.GetDao<ScenarioRelation>();
					scenarioRelationDao.DeleteRelated( model.Identifier );
					PolicyRelation policyRelationDao = this.Session.GetDao<PolicyRelation>();
					policyRelationDao.DeleteRelated( model.Identifier );
					PoolMachineRelation poolMachineRelationDao = this.Session.GetDao<PoolMachineRelation>();
					poolMachineRelationDao.DeleteRelated( model.Identifier );
					// 仮想ネットワークの削除
					ConfigurationManagement.Dao.VirtualNetworkDefinition vndDao = this.Session.GetDao<ConfigurationManagement.Dao.VirtualNetworkDefinition>();
					// Virtual network definitions, then name server definitions, then server
					// definitions are enumerated by this model and deleted one by one.
					IEnumerable<ZenvoNor.Model.VirtualNetworkDefinition> vnds = vndDao.Enumerate( model );
					foreach( ZenvoNor.Model.VirtualNetworkDefinition vnd in vnds ) {
						vndDao.Delete( vnd );
					}
					// ネームサーバ定義の削除
					ConfigurationManagement.Dao.NameServerDefinition nsdDao = this.Session.GetDao<ConfigurationManagement.Dao.NameServerDefinition>();
					IEnumerable<ZenvoNor.Model.NameServerDefinition> nsds = nsdDao.Enumerate( model );
					foreach( ZenvoNor.Model.NameServerDefinition nsd in nsds ) {
						nsdDao.Delete( nsd );
					}

					// 仮想マシン実行サーバ定義を削除する
					ConfigurationManagement.Dao.ServerDefinition serverDefinitionDao = Session.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
					IEnumerable<ZenvoNor.Model.ServerDefinition> serverDefinitions = serverDefinitionDao.Enumerate( model );
					foreach( ZenvoNor.Model.ServerDefinition serverDefinition in serverDefinitions ) {
						serverDefinitionDao.Delete( serverDefinition );
					}

					// モニタリング削除
					ConfigurationManagement.Dao.AliveMonitoringDefinition monitoringAliveDao = Session.GetDao<ConfigurationManagement.Dao.AliveMonitoringDefinition>();
					// The alive-monitoring row is read first, and DeleteByTargetId runs only when
					// such a row exists for this group.
					ZenvoNor.Model.AliveMonitoringDefinition monitoring = monitoringAliveDao.ReadByTargetId( model.Identifier );
					if( monitoring != null ) {
						monitoringAliveDao.DeleteByTargetId( model.Identifier );
					}

					// サブグループも削除対象にする(再帰で、そのサブグループの下に紐付くものも削除対象に)
					ConfigurationManagement.Dao.ServerGroup serverGroupDao = Session.GetDao<ConfigurationManagement.Dao.ServerGroup>();

					// カスケードで削除されるモニタリング設定の情報削除処理を、サブグループの数分行うようになるため、モニタリング設定情報を削除しない状態でサブグループの削除
					serverGroupDao.OSTypeFlag = false;
					// Each subgroup is deleted by recursing into this same method, so a tree A → B
					// → C is removed depth first. C's dependents and row go before B's row is
					// deleted, and B's row goes before A's cleanup finishes and A's row is
					// deleted.
					foreach( ZenvoNor.Model.ServerGroup sub in serverGroupDao.Enumerate( model ) ) {
						this.Delete( sub );
					}

					// 未割り当てグループが削除対象グループにひもづく仮想化基盤製品を持っていた場合、
					// 削除されないように仮想化基盤製品とのひも付けを外す(割り当てられてないIDになる)
					if( model.Type == ServerGroupType.VmServerModel ) {
						((ConfigurationManagement.Adapter.ServerGroupTableAdapters.TBL_ServerGroupTableAdapter)TableAdapter).UpdateResourceGroupId( Guid.Empty, model.Identifier );
					}

					// リソースグループの削除対象に、システムプロビジョニング配下でグループが削除されたものがあれば、解除する。
					Utility.UpdateReferenceId( Session, "TBL_Machine", "PreviousGroupId", model.Identifier, Guid.Empty );
					// Together with the TBL_Machine call above, this clears back-references.
					// Machines whose PreviousGroupId equals this group, and server definitions
					// whose RunningGroupId or DedicatedGroupId equals it, get Guid.Empty instead.
					Utility.UpdateReferenceId( Session, "TBL_ServerDefinition", "RunningGroupId", model.Identifier, Guid.Empty );
					Utility.UpdateReferenceId( Session, "TBL_ServerDefinition", "DedicatedGroupId", model.Identifier, Guid.Empty );

					// 配置制約の削除
					Dao.PlacementRestriction placementRestrictionDao = Session.GetDao<Dao.PlacementRestriction>();
					// Placement restrictions are removed by passing the group model itself, not
					// its identifier.
					placementRestrictionDao.Delete( model );
					
					// コンピュータ資源設定
					ConfigurationManagement.Dao.ComputerSystemProfile computerSystemProfileDao = Session.GetDao<ConfigurationManagement.Dao.ComputerSystemProfile>();
					// Only profiles whose NamedFlag is false are deleted. Named profiles stay, and
					// only their relation rows to this group are removed just below.
					foreach( ZenvoNor.Model.ComputerSystemProfile profile in computerSystemProfileDao.Enumerate( model ) ) {
						if( !profile.NamedFlag ) {
							computerSystemProfileDao.Delete( profile );
						}
					}
					ConfigurationManagement.Dao.ComputerSystemProfileRelation computerSystemProfileRelationDao = Session.GetDao<ConfigurationManagement.Dao.ComputerSystemProfileRelation>();
					computerSystemProfileRelationDao.DeleteRelated( model.Identifier );
					// データストア設定
					ConfigurationManagement.Dao.DatastoreSetting datastoreDao = Session.GetDao<ConfigurationManagement.Dao.DatastoreSetting>();
					// Datastore settings are found by target id rather than by model, then deleted
					// one by one.
					IEnumerable<ZenvoNor.Model.DatastoreSetting> datastores = datastoreDao.EnumerateByTargetId( model.Identifier );
					foreach( ZenvoNor.Model.DatastoreSetting datastore in datastores ) {
						datastoreDao.Delete( datastore );
					}
					// リソースプールコンポジット
					ConfigurationManagement.Dao.ResourcePoolCompound resourcePoolCompoundDao = Session.GetDao<ConfigurationManagement.Dao.ResourcePoolCompound>();
					// GetResourceCapacity may return null when the group has no compound. The
					// delete runs only for a non-null result.
					ZenvoNor.Model.ResourcePoolCompound resourcePoolCompountModel = resourcePoolCompoundDao.GetResourceCapacity( model );
					if( resourcePoolCompountModel != null ) {
						resourcePoolCompoundDao.Delete( resourcePoolCompountModel );
					}
					ConfigurationManagement.Dao.ResourcePoolRelation resourcePoolRelationDao = Session.GetDao<ConfigurationManagement.Dao.ResourcePoolRelation>();
					// Resource pool, resource assignment and resource consumption relations are
					// then cleared by this group's identifier.
					resourcePoolRelationDao.DeleteRelated( model.Identifier );
					// リソース割り当て
					ConfigurationManagement.Dao.ResourceAssignmentRelation resourceAssignmentRelationDao = Session.GetDao<ConfigurationManagement.Dao.ResourceAssignmentRelation>();
					resourceAssignmentRelationDao.DeleteRelated( model.Identifier );
					// リソース占有
					ConfigurationManagement.Dao.ResourceConsumptionRelation resourceOccupyRelationDao = Session.GetDao<ConfigurationManagement.Dao.ResourceConsumptionRelation>();
					resourceOccupyRelationDao.DeleteRelated( model.Identifier );
					// OSカスタム設定
					ConfigurationManagement.Dao.OsCustomSetting osCustomSettingDao = Session.GetDao<ConfigurationManagement.Dao.OsCustomSetting>();
					// Same rule as for computer system profiles: unnamed OS custom settings are
					// deleted, and the relations for all of them are removed next.
					foreach( ZenvoNor.Model.OsCustomSetting osCustomSetting in osCustomSettingDao.Enumerate( model.Identifier ) ) {
						if( !osCustomSetting.NamedFlag ) {
							osCustomSettingDao.Delete( osCustomSetting );
						}
					}
					ConfigurationManagement.Dao.OsCustomSettingRelation osCustomSettingRelationDao = Session.GetDao<ConfigurationManagement.Dao.OsCustomSettingRelation>();
					osCustomSettingRelationDao.DeleteRelated( model.Identifier );
					// モニタリングプロファイル
					ConfigurationManagement.Dao.MonitoringProfile monitoringProfileDao = Session.GetDao<ConfigurationManagement.Dao.MonitoringProfile>();
					// Monitoring profiles are deleted by target id, with no read beforehand.
					monitoringProfileDao.DeleteByTargetId( model.Identifier );

					ConfigurationManagement.Dao.UserAccount userAccountDao = Session.GetDao<ConfigurationManagement.Dao.UserAccount>();
					// User accounts enumerated for this group are deleted one at a time.
					IEnumerable<ZenvoNor.Model.UserAccount> users = userAccountDao.Enumerate( model );
					foreach( ZenvoNor.Model.UserAccount user in users ) {
						userAccountDao.Delete( user );
					}

					ConfigurationManagement.Dao.LogicalDiskRelation logicalDiskRelationDao = Session.GetDao<ConfigurationManagement.Dao.LogicalDiskRelation>();
					// Logical disk relations keyed by this group's identifier are removed.
					logicalDiskRelationDao.DeleteRelated( model.Identifier );

					RestrictionGroup restrictionGroupDao = Session.GetDao<RestrictionGroup>();
					// Restriction groups enumerated for this group are deleted one at a time.
					foreach( Model.RestrictionGroup restrictionGroup in restrictionGroupDao.Enumerate( model ) ) {
						restrictionGroupDao.Delete( restrictionGroup );
					}

					// テナントと展開対象データの削除
					ConfigurationManagement.Dao.DeployImageRelation deployImageRelationDao = Session.GetDao<ConfigurationManagement.Dao.DeployImageRelation>();
					// Deploy image relations and deploy file permissions that target this group
					// are removed, followed by backup and restore option details.
					deployImageRelationDao.DeleteRelated( model.Identifier );
					ConfigurationManagement.Dao.DeployFilePermission deployFilePermissionDao = Session.GetDao<ConfigurationManagement.Dao.DeployFilePermission>();
					deployFilePermissionDao.DeleteByTargetId( model.Identifier );

					ConfigurationManagement.Dao.BackupRestoreOptionDetail backupRestoreOptionDetailDao = Session.GetDao<ConfigurationManagement.Dao.BackupRestoreOptionDetail>();
					backupRestoreOptionDetailDao.DeleteByTargetId( model.Identifier );
				} );

			// Only now, after all dependents are gone, is the group row removed.
			base.Delete( model );
		}

		//
		// 読込
		//

		/**
		 * 親グループモデルを取得する
		 * 
		 * @param model	モデル
		 * @return	親グループモデル
		 */
		public ZenvoNor.Model.ServerGroup GetParent( ZenvoNor.Model.ServerGroup model ) {
			// The null check runs inside the ReadModel delegate, so its exception passes through
			// whatever handling ReadModel applies. A group whose ParentGroupId is Guid.Empty has
			// no parent, and null is returned.
			return this.ReadModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				if( model.ParentGroupId == Guid.Empty ) {
					return null;
				}
				return Read( model.ParentGroupId );
			} );
		}

		/**
		 * 引数モデルを起点としたパスを取得する
		 * 
		 * @param model	モデル
		 * @return	モデルパス
		 */
		public string GetFullPath( ZenvoNor.Model.ServerGroup model ) {
			// Builds the path in memory. It starts from the model's own name and combines each
			// GetParent result in front, with one Read per level, until a group with an empty
			// parent id is reached. For the chain Top → Mid → Leaf the path grows Leaf, then
			// Mid+Leaf, then Top+Mid+Leaf, and finally the two-backslash prefix goes in front.
			// Utility.CombineGroupPath decides the separators.
			return this.GetType( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				// パス生成
				string path = model.Name;
				ZenvoNor.Model.ServerGroup tempModel = model;
				// 親グループを辿って行く
				while( ( tempModel = this.GetParent( tempModel ) ) != null ) {
					path = Utility.CombineGroupPath( tempModel.Name, path );
				}

				// 頭に2個つける
				return Utility.CombineGroupPath( toppartStr, path );
			} );
		}

		/**
		 * 指定グルーピング用グループを取得する
		 * 
		 * @return	グルーピング用グループ一覧
		 */
		public IEnumerable<ZenvoNor.Model.ServerGroup> EnumerateTop() {
			return this.EnumerateModel( delegate {
				// No argument to check; the result is whatever the adapter's EnumerateTop query
				// returns, wrapped by EnumerateModel.
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).EnumerateTop();
			} );
		}

		/**
		 * 指定グループの下に属するサブグループを表す「サーバグループ」モデルのコレクションを取得する
		 * 
		 * @param model	モデル
		 * @return	子グループモデルコレクション
		 */
		public IEnumerable<ZenvoNor.Model.ServerGroup> Enumerate( ZenvoNor.Model.ServerGroup model ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				// Uses only the adapter's Enumerate(model) query. EnumerateRelated and
				// EnumerateAll below are separate adapter queries that take the same model.
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).Enumerate( model );
			} );
		}

		/**
		 * 稼動中グループモデルを取得する
		 * 
		 *
		 * @param model マシンのモデル
		 * @return	稼動中グループのモデル
		 */
		public ZenvoNor.Model.ServerGroup GetRunning( ZenvoNor.Model.Machine model ) {
			return this.ReadModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				// This Machine overload passes the machine itself to the adapter's Read. The
				// ServerDefinition overload below passes RunningGroupId instead.
				return ((ConfigurationManagement.Adapter.ServerGroupTableAdapters.TBL_ServerGroupTableAdapter)this.TableAdapter).Read( model );
			} );
		}

		/**
		 * マシンの下に属するサーバグループを一覧として取得する
		 * 
		 * @param model	モデル
		 * @return	子グループモデルコレクション
		 */
		public IEnumerable<ZenvoNor.Model.ServerGroup> EnumeratePool( ZenvoNor.Model.Machine model ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).EnumeratePool( model );
			} );
		}

		/**
		 * 自グループを取得する
		 * 
		 * @param model	モデル
		 * @return	親サーバグループのモデル
		 */
		public ZenvoNor.Model.ServerGroup GetOwner( ZenvoNor.Model.ServerDefinition model ) {
			return this.ReadModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				// Reads the group whose id is the definition's OwnerGroupId.
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).Read( model.OwnerGroupId );
			} );
		}
		/**
		 * 稼動中グループを取得する
		 * 
		 * @param model	モデル
		 * @return	稼動中グループのモデル
		 */
		public ZenvoNor.Model.ServerGroup GetRunning( ZenvoNor.Model.ServerDefinition model ) {
			return this.ReadModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				// Reads the group whose id is the definition's RunningGroupId.
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).Read( model.RunningGroupId );
			} );
		}

		/**
		 * 親モデルを指定してプロパティを取得する
		 *
		 * @param model	モデル
		 * @return	親グループのモデル
		 */
		public ZenvoNor.Model.ServerGroup Read( ZenvoNor.Model.DomainDefinition model ) {
			return this.ReadModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				// Reads the group whose id is the definition's ParentId. The NameServerDefinition
				// and VirtualNetworkDefinition overloads do the same with their own ParentId.
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).Read( model.ParentId );
			} );
		}

		/**
		 * 親モデルを指定してプロパティを取得する
		 *
		 * @param model	モデル
		 * @return	親グループのモデル
		 */
		public ZenvoNor.Model.ServerGroup Read( ZenvoNor.Model.NameServerDefinition model ) {
			return this.ReadModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).Read( model.ParentId );
			} );
		}

		/**
		 * VLAN用グループを指定して、割り当て済みのグループを取得する
		 * 
		 * @param model	モデル
		 * @return	子グループモデルのコレクション
		 */
		[Obsolete( "Enumerate( Model.Network model )を使用してください" )]
		public IEnumerable<ZenvoNor.Model.ServerGroup> Enumerate( ZenvoNor.Model.VlanGroup model ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				// Passes only Identifier to the adapter's Enumerate(Guid). The LoadBalancerGroup
				// and Network overloads call the same query, so the three differ only in the model
				// type the caller holds.
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).Enumerate( model.Identifier );
			} );
		}

		/// <summary>
		/// Same adapter query as the VlanGroup and Network overloads, keyed by this model's
		/// Identifier.
		/// </summary>
		public IEnumerable<ZenvoNor.Model.ServerGroup> Enumerate( ZenvoNor.Model.LoadBalancerGroup model ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).Enumerate( model.Identifier );
			} );
		}

		/// <summary>
		/// シナリオグループに関連付いているサーバグループを一覧で取得する。
		/// </summary>
		/// <param name="model">モデル</param>
		/// <param name="scenarioPoint">シナリオポイント</param>
		public IEnumerable<ZenvoNor.Model.ServerGroup> Enumerate( ZenvoNor.Model.Scenario model, ScenarioPoint scenarioPoint ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				// Filters by both scenario and scenarioPoint. The Scenario-only overload further
				// down uses EnumerateAllByScenarioId instead.
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).Enumerate( model, scenarioPoint );
			} );
		}

		/**
		 * 親モデルを指定してプロパティを取得する
		 *
		 * @param model	モデル
		 * @return	親グループのモデル
		 */
		public ZenvoNor.Model.ServerGroup Read( ZenvoNor.Model.VirtualNetworkDefinition model ) {
			return this.ReadModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).Read( model.ParentId );
			} );
		}

		/**
		 * グループ種別指定してサーバグループを取得
		 * 
		 * @param eType	サーバグループの種別
		 */
		public IEnumerable<ZenvoNor.Model.ServerGroup> Enumerate( ServerGroupType eType ) {
			return this.EnumerateModel( delegate {
				// Has no null check because the argument is an enum value.
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).Enumerate( eType );
			} );
		}

		/**
		 * 配下の全サーバグループを取得する
		 * 
		 * @param model	モデル
		 * @return	子グループモデルのコレクション
		 */
		public IEnumerable<ZenvoNor.Model.ServerGroup> EnumerateRelated( ZenvoNor.Model.ServerGroup model ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).EnumerateRelated( model );
			} );
		}

		/**
		 * 配下の全サーバグループを表すモデルを取得する
		 * （グループを直指定すると、指定グループから辿っていく。）
		 * 
		 * @param model	モデル
		 * @return	子グループモデルのコレクション
		 */
		internal IEnumerable<ZenvoNor.Model.ServerGroup> EnumerateAll( ZenvoNor.Model.ServerGroup model ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				// Returns full models. EnumerateAllIdentifier below runs a parallel adapter query
				// that returns only ids, through EnumerateType.
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).EnumerateAll( model );
			} );
		}

		/**
		 * 配下の全サーバグループを表す識別子を取得する
		 * （グループを直指定すると、指定グループから辿っていく。）
		 * 
		 * @param model	モデル
		 * @return	子グループ識別子のコレクション
		 */
		internal IEnumerable<Guid> EnumerateAllIdentifier( ZenvoNor.Model.ServerGroup model ) {
			return this.EnumerateType( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).EnumerateAllIdentifier( model );
			} );
		}

		/**
		 * 指定識別子からモデルを取得する
		 *
		 * @param ids	IDコレクション
		 * @return	モデルのコレクション
		 */
		public IEnumerable<ZenvoNor.Model.ServerGroup> Enumerate( IEnumerable<Guid> ids ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), ids, "ids" );
				// Only a null collection is rejected. An empty collection is passed on to the
				// adapter as it is.
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).Enumerate( ids );
			} );
		}

		/**
		 * シナリオに関連した全サーバグループを表すモデルを取得する
		 * 
		 * @param model	モデル
		 * @return	サーバグループモデルのコレクション
		 */
		public IEnumerable<ZenvoNor.Model.ServerGroup> Enumerate( ZenvoNor.Model.Scenario model ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).EnumerateAllByScenarioId( model );
			} );
		}

		/**
		 * VLANグループを指定してサーバグループを取得する
		 * 
		 * @param model	モデル
		 * @return	サーバグループモデルのコレクション
		 */
		public IEnumerable<ZenvoNor.Model.ServerGroup> Enumerate( ZenvoNor.Model.Network model ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).Enumerate( model.Identifier );
			} );
		}

		/**
		 * 資源貯蔵プールモデルに紐づくサーバグループを指定して、テナントを取得する
		 * 
		 * @param model	モデル
		 * @return	テナントグループモデルのコレクション
		 */
		[Obsolete( "EnumerateAssigned()を使用してください" )]
		public IEnumerable<ZenvoNor.Model.ServerGroup> Enumerate( ZenvoNor.Model.ResourcePoolCompound model ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				// This overload, marked Obsolete, hands the whole compound model to the adapter.
				// EnumerateAssigned below passes only its Identifier to a different query.
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).Enumerate( model );
			} );
		}

		/**
		 * 資源貯蔵プールモデルに紐づくサーバグループを指定して、テナントを取得する(配下もたどって取ってくる)
		 * 
		 * @param model	モデル
		 * @return	テナントグループモデルのコレクション
		 */
		public IEnumerable<ZenvoNor.Model.ServerGroup> EnumerateAssigned( ZenvoNor.Model.ResourcePoolCompound model ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).EnumerateAssigned( model.Identifier );
			} );
		}

		/**
		 * 指定グループ名の存在チェック
		 * 
		 * @param parentGroupId	親グループID
		 * @param selfId	自分のグループID(新規でNullGuid.Value)
		 * @param name		グループ名
		 * @return	該当しないなら、true
		 */
		public bool IsNotExistName( Guid parentGroupId, Guid selfId, string name ) {
			// Only the name needs a null check, because the Guid parameters are value types.
			Utility.ThrowNullException( Utility.GetMethodName(), name, "name" );

			// 同じ配下にある兄弟グループに、そのグループ名がないかどうか。
			int count = ((TBL_ServerGroupTableAdapter)this.TableAdapter).GetSameNameCountInParent( parentGroupId, selfId, name );

			// The adapter counts groups with this name under parentGroupId, given selfId. Any
			// nonzero count, for example 1, yields false, and only zero yields true.
			if( count != 0 ) {
				return false;
			}
			return true;
		}

		/**
			 * 指定されたリソースグループの配下に含まれるグループ名を取得する
			 * 
			 * @param physicalGroupId	親グループID
			 * @return	グループ名のコレクション
			 */
		public IEnumerable<string> EnumerateGroupNameInParent( Guid physicalGroupId ) {
			return this.EnumerateType( delegate {
				// Returns the group names that the adapter finds under the given parent id,
				// wrapped by EnumerateType.
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).EnumerateGroupNameInParent( physicalGroupId );
			} );
		}

		/**
		 * 指定の親グループ配下の全グループIDを取得する
		 * 
		 * @param parentGroupId	親グループID
		 * @param maxHierarchyNo 階層番号の制限値
		 * @return	グループIDのコレクション
		 */
		public IEnumerable<Guid> EnumerateAllGroupInParent( Guid parentGroupId, int? maxHierarchyNo ) {
			// A null maxHierarchyNo becomes 99999 before it reaches the adapter. An explicit
			// value, including 0, is passed unchanged.
			int maxNo = maxHierarchyNo.HasValue ? maxHierarchyNo.Value : 99999;
			return this.EnumerateType( delegate {
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).EnumerateAllGroupInParent( parentGroupId, maxNo );
			} );
		}

		/// <summary>
		/// モニタリングで管理しているグループの取得
		/// </summary>
		/// <returns>モニタリングで管理しているグループ</returns>
		public IEnumerable<ZenvoNor.Model.ServerGroup> EnumerateMonitoringModel() {
			return this.EnumerateModel( delegate {
				return ( ( TBL_ServerGroupTableAdapter )this.TableAdapter ).EnumerateMonitoringModel();
			} );
		}

		/// <summary>
		/// テナントグループの取得
		/// </summary>
		/// <returns>テナントグループ</returns>
		public IEnumerable<ZenvoNor.Model.ServerGroup> EnumerateTenantGroup() {
			return this.EnumerateModel( delegate {
				// Always asks for the Tenant subtype, so callers cannot choose another subtype
				// here.
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).EnumerateTenantGroup( ServerGroupSubType.Tenant );
			} );
		}

		/**
		 * 指定の親グループ配下にあるＶＭモデルグループのＩＤを取得する
		 * 
		 * @param parentGroupId	親グループID
		 * @return	ＶＭモデルグループIDのコレクション
		 */
		public IEnumerable<Guid> EnumerateVmModelGroupInParent( Guid parentGroupId ) {
			return this.EnumerateType( delegate {
				// IsNotifyToDpm iterates these ids when it checks each VM-model group.
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).EnumerateVmModelGroupInParent( parentGroupId );
			} );
		}

		/**
		 * 引数グループを起点とした、トップグループを取得
		 * 
		 * @param group	サーバグループモデル
		 */
		public ZenvoNor.Model.ServerGroup ReadTop( ZenvoNor.Model.ServerGroup group ) {
			return this.ReadModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), group, "group" );

				// The top group is resolved by the adapter from the group's identifier alone.
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).ReadTop( group.Identifier );
			} );
		}

		/// <summary>
		/// 指定したテナントIDに一致するグループの情報一覧を取得
		/// </summary>
		/// <param name="tenantId">テナントID</param>
		/// <returns>サーバグループ一覧</returns>
		public IEnumerable<ZenvoNor.Model.ServerGroup> FindByTenantId( string tenantId ) {
			return this.EnumerateModel( delegate {
				// Null tenant ids are rejected inside the EnumerateModel delegate.
				Utility.ThrowNullException( Utility.GetMethodName(), tenantId, "tenantId" );
				return ( (TBL_ServerGroupTableAdapter)this.TableAdapter ).FindByTenantId( tenantId );
			} );
		}

		/**
		 * 指定したグループパスからグループ識別子を取得する
		 * 該当するグループがない場合は、Guid.EmptyをGuidで返す。
		 * 
		 * @param	groupPath グループパス
		 **/
		public Guid GetGroupIdByPath( string groupPath ) {
			Utility.ThrowNullException( Utility.GetMethodName(), groupPath, "groupPath" );
			// The adapter returns a nullable Guid. No match is mapped to Guid.Empty, so callers
			// must compare with Guid.Empty rather than null.
			Guid? groupId = ( (TBL_ServerGroupTableAdapter)this.TableAdapter ).GetGroupIdByPath( groupPath );
			if( groupId.HasValue ) {
				return groupId.Value;
			} else {
				return Guid.Empty;
			}
		}

		/**
		 * 指定したグループパス配下(階層構造)のスマートグループのIDとフルパスを取得する
		 * 該当するグループがない場合は、Countが0の辞書を返す。
		 * 
		 * @param	groupPath グループパス
		 **/
		public Dictionary<Guid, string> EnumerateSmartGroupPath( string groupPath ) {
			Utility.ThrowNullException( Utility.GetMethodName(), groupPath, "groupPath" );
			// Unlike most readers here, this runs outside any base wrapper and returns the
			// adapter's dictionary directly.
			return ( (TBL_ServerGroupTableAdapter)this.TableAdapter ).EnumerateSmartGroupPath( groupPath );
		}

		#region [Connection]

		/**
		 * グループにリソースを割り当てる
		 * 
		 * @param group			サーバグループ
		 * @param resourceId	グループに割り当てるリソースの識別子
		 */
		public void Attach( ZenvoNor.Model.ServerGroup group, Guid resourceId ) {
			// The null check runs inside ModifyModel. The relation for the group and resource pair
			// is read first and created only when it is missing, so calling Attach twice with the
			// same pair leaves one row.
			ModifyModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), group, "group" );
				ResourceAssignmentRelation resourceAssignmentRelationDao = Session.GetDao<ResourceAssignmentRelation>();
				ZenvoNor.Model.ResourceAssignmentRelation resourceAssignmentRelationModel = resourceAssignmentRelationDao.Read( group.Identifier, resourceId );
				if( resourceAssignmentRelationModel == null ) {
					resourceAssignmentRelationModel = new ZenvoNor.Model.ResourceAssignmentRelation( group.Identifier, resourceId );
					resourceAssignmentRelationDao.Create( resourceAssignmentRelationModel );
				}
			});
		}

		/**
		 * グループからリソースの割り当てを解除する
		 * 
		 * @param group			サーバグループ
		 * @param resourceId	グループから割り当て解除するリソースの識別子
		 */
		public void Detach( ZenvoNor.Model.ServerGroup group, Guid resourceId ) {
			// Mirrors Attach: the relation is deleted only when it is found, so detaching a
			// resource that was never attached does nothing.
			ModifyModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), group, "group" );
				ResourceAssignmentRelation resourceAssignmentRelationDao = Session.GetDao<ResourceAssignmentRelation>();
				ZenvoNor.Model.ResourceAssignmentRelation resourceAssignmentRelationModel = resourceAssignmentRelationDao.Read( group.Identifier, resourceId );

				if( resourceAssignmentRelationModel != null ) {
					resourceAssignmentRelationDao.Delete( resourceAssignmentRelationModel );
				}
			});
		}
		#endregion

		/**
		 * シナリオを指定した、テナントを取得する
		 * 
		 * @param model	モデル
		 * @return	テナントモデル
		 */
		public IEnumerable<ZenvoNor.Model.ServerGroup> EnumerateTenant( ZenvoNor.Model.Scenario model, ResourcePoolType type ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				// Passes the scenario identifier and pool type to EnumerateTenantByScenarioId.
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).EnumerateTenantByScenarioId( model.Identifier, type );
			} );
		}

		/**
		 * 仮想マシンプロファイルモデルを指定した、テナントを取得する
		 * 
		 * @param model	モデル
		 * @return	テナントモデル
		 */
		public IEnumerable<ZenvoNor.Model.ServerGroup> EnumerateTenant( Model.MachineProfile model, ResourcePoolType type ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				// The profile's ComputerSystemProfile must be non-null, even though only
				// model.Identifier is sent to the adapter.
				Utility.ThrowNullException( Utility.GetMethodName(), model.ComputerSystemProfile, "model.ComputerSystemProfile" );
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).EnumerateTenantByMachineProfileId( model.Identifier, type );
			} );
		}

		/**
		 * システム資源を指定した、テナントを取得する
		 * 
		 * @param model	モデル
		 * @return	テナントモデル
		 */
		public IEnumerable<ZenvoNor.Model.ServerGroup> EnumerateTenant( ZenvoNor.Model.CustomProfile model, ResourcePoolType type ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				// Likewise, OsCustomSetting must be non-null, although only the custom profile's
				// identifier and the type reach the adapter.
				Utility.ThrowNullException( Utility.GetMethodName(), model.OsCustomSetting, "model.OsCustomSetting" );
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).EnumerateTenantByCustomProfileId( model.Identifier, type );
			} );
		}

		/**
		 * ネットワーク定義を指定した、テナントを取得する
		 * 
		 * @param model	モデル
		 * @return	テナントモデル
		 */
		public IEnumerable<ZenvoNor.Model.ServerGroup> EnumerateTenant( Model.Network model, ResourcePoolType type ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				// Passes the network identifier and pool type to EnumerateTenantByNetworkId.
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).EnumerateTenantByNetworkId( model.Identifier, type );
			} );
		}
		
		/// <summary>
		/// 引数で指定するリソースプールから仮想化基盤のサーバグループを取得する
		/// </summary>
		/// <param name="model">リソースプールのモデル</param>
		/// <returns>仮想化基盤モデル</returns>
		public ZenvoNor.Model.ServerGroup GetOwnerGroup( ZenvoNor.Model.ResourcePoolCompound model ) {
			return this.ReadModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

				// 配下の資源を探る
				Dao.ResourcePoolCompound resourcePoolCompoundDao = Session.GetDao<Dao.ResourcePoolCompound>();
				// The top compound is resolved through the ResourcePoolCompound DAO's ReadTop, and
				// the adapter is then asked for the owner of that top identifier. When there is no
				// top, null is returned.
				ZenvoNor.Model.ResourcePoolCompound topModel = resourcePoolCompoundDao.ReadTop( model );
				if( topModel != null ) {
					return ((TBL_ServerGroupTableAdapter)this.TableAdapter).GetOwnerGroup( topModel.Identifier );
				}
				return null;
			} );
		}

		/// <summary>
		/// ＶＭＳグループモデルを一覧で取得する。
		/// </summary>
		/// <param name="model">物理グループモデル</param>
		/// <returns>サーバグループモデル</returns>
		/// <remarks>指定グループから１段下のグループを返却する。</remarks>
		internal IEnumerable<ZenvoNor.Model.ServerGroup> EnumerateVmsGroup( ZenvoNor.Model.ResourcePoolCompound model ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				// 配下の資源を探る
				Dao.ResourcePoolCompound resourcePoolCompoundDao = Session.GetDao<Dao.ResourcePoolCompound>();
				ZenvoNor.Model.ResourcePoolCompound topModel = resourcePoolCompoundDao.ReadTop( model );
				if( topModel != null ) {
					// Uses the same top lookup, with the type fixed to VmServerModel. When there
					// is no top, an empty list is returned instead of null, so callers can iterate
					// without a check.
					return ((TBL_ServerGroupTableAdapter)this.TableAdapter).EnumerateVmsGroup( topModel.Identifier, ServerGroupType.VmServerModel );
				}
				return new List<Model.ServerGroup>();
			} );
		}

		/**
		 * マシン情報に紐づくプールグループ数を取得
		 * 
		 * @param machine	マシンのモデル
		 * @return　プールグループの数
		 */
		public int GetPoolGroupCount( ZenvoNor.Model.Machine machine ) {
			return this.GetType( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), machine, "machine" );
				// Counts the pool groups tied to the machine's identifier, through the GetType
				// wrapper.
				return ( (ConfigurationManagement.Adapter.ServerGroupTableAdapters.TBL_ServerGroupTableAdapter)this.TableAdapter ).GetPoolGroupCount( machine.Identifier );
			} );
		}

		#region 内部メソッド

		/**
		 * サーバグループのフルパスを取得する
		 * SQLのテーブル値関数を使用する
		 * 内部処理のためログは出力していない
		 * 
		 * @param model	モデル
		 * @return	string	サーバグループのフルパス
		 * @return	null	パスを取得できない場合には、「null」とする。
		 */
		internal string GetGroupFullPath( ZenvoNor.Model.ServerGroup model ) {

			// Runs outside every base wrapper, so a null model throws directly.
			Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

			string result = null;
			ConfigurationManagement.Dao.ServerGroup serverGroupDao = Session.GetDao<ConfigurationManagement.Dao.ServerGroup>();
			string groupPath = null;
			// The table-valued function takes the group id as a 16-byte uniqueidentifier. Its
			// value is set on parameter index 0, the only parameter added.
			string query = "SELECT * FROM dbo.FN_EnumerateParentGroup(@GroupId)";
			SqlCommand command = Utility.CreateCommand( Session, query );
			command.Parameters.Add( "@GroupId", SqlDbType.UniqueIdentifier, 16 );
			command.Parameters[0].Value = model.Identifier;
			List<string> list = new List<string>();
			using( SqlDataReader reader = Utility.ExecuteReader( command ) ) {
				while( reader.Read() ) {
					int ordinal = 0;
					ordinal = reader.GetOrdinal( "GroupPath" );
					// A NULL name stops reading and sets groupPath to null. The check after the
					// loop then discards the names already collected, and the method returns null.
					if( reader.IsDBNull( ordinal ) ) {
						//名称がとれなければ終了
						groupPath = null;
						break;
					}

					groupPath = reader.GetString( ordinal );
					// Each row is inserted at the front, which reverses the row order: rows A, B,
					// C give the list [C, B, A].
					list.Insert( 0, groupPath );
				}
				// リードの結果リスト件数が0件または、取値がNULLの場合は結果を設定しない。
				if( list.Count != 0 &&  groupPath != null) {
					// Joins with "/" and prefixes "//", so the list above becomes "//C/B/A". No
					// rows at all also leaves the result null.
					result = string.Format( "//{0}", string.Join( "/", list.ToArray() ) );
				}
			}
			return result;
		}

		/**
		 * 指定したサーバグループ情報を取得する(見つからなかった場合はnullを返却)
		 * 
		 * @param fullPath	サーバグループのフルパス（//テナント/業者 など）
		 * @return			サーバグループ情報。見つからなかった場合はnull
		 */
		public ZenvoNor.Model.ServerGroup GetByFullPath( string fullPath ) {
			return this.ReadModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), fullPath, "fullPath" );

				// 先頭の「\\」「//」を除く
				string groupPath = fullPath;
				// Backslashes are turned into slashes first, so "\\T\S" becomes "//T/S".
				if( groupPath.Contains( @"\" ) ) {
					groupPath = groupPath.Replace( @"\", "/" );
				}

				// Every "//" is removed, which leaves "T/S". The last segment, "S", is the name
				// that is looked up.
				groupPath = groupPath.Replace( "//", "" );
				string[] values = groupPath.Split( new char[] { '/' } );
				string name = values[values.Length - 1];
				foreach( ZenvoNor.Model.ServerGroup sg in ((TBL_ServerGroupTableAdapter)TableAdapter).EnumerateByName( name ) ) {

					// Each group with that name has its path read from FN_EnumerateGroupPath and
					// compared with "T/S". The first match is returned, and null is returned when
					// none match. A match needs the function to return the slash form without a
					// leading root.
					if( GetFullPath( sg.Identifier ) == groupPath ) {
						return sg;
					}
				}
				return null;
			} );
		}

		/**
		 * 指定されたサーバグループのフルパスを取得する
		 * 
		 * @param model		対象のモデル
		 * @param rootFlag	先頭の「//」などをつけるか(Windows用処理)
		 * @return	フルパス文字列(取得できない場合はnull)
		 */
		public string GetFullPath( ZenvoNor.Model.ServerGroup model, bool rootFlag ) {
			// Always uses the Slash delimiter, so only rootFlag varies for callers of this
			// overload.
			return this.GetFullPath( model, PathDelimiter.Slash, rootFlag );
		}

		/**
		 * 指定されたサーバグループのフルパスを取得する
		 * 
		 * @param model			対象のモデル
		 * @param rootFlag		先頭の「//」などをつけるか(Windows用処理)
		 * @param pathChar		PathDelimiterの形
		 * @return	フルパス文字列(取得できない場合はnull)
		 */
		public string GetFullPath( ZenvoNor.Model.ServerGroup model, PathDelimiter pathChar, bool rootFlag ) {

			Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

			// The delimiter is a backslash only for PathDelimiter.BackSlash; every other value
			// uses a slash.
			string delm = "/";
			if( pathChar == PathDelimiter.BackSlash ) {
				delm = "\\";
			}

			// The stored path comes from FN_EnumerateGroupPath, and a null result is returned
			// before any formatting.
			string path = GetFullPath( model.Identifier );
			if( path == null ) {
				return path;
			}

			// The format string writes the delimiter twice in front. For a stored path "T/S":
			// BackSlash without root gives "T\S", BackSlash with root gives "\\T\S", Slash without
			// root gives "T/S", and Slash with root gives "//T/S".
			if( pathChar == PathDelimiter.BackSlash ) {
				if( rootFlag == false ) {
					return path.Replace( @"/", delm );
				}
				return string.Format( @"{0}{0}{1}", delm, path.Replace( @"/", delm ) );
			} else {
				if( rootFlag == false ) {
					return path;
				}
				return string.Format( @"{0}{0}{1}", delm, path );
			}
		}

		/**
		 * 指定したMachineモデルからパスを構築する
		 * 
		 * @param model	モデル
		 * @param removeModel	末尾のリソースホスト配下の名前を消すか(true=消す)
		 * @return	モデルパス
		 */
		public string GetFullPath( ZenvoNor.Model.Machine model, bool removeModel ) {
			Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
			//稼働ステータスが稼動中以外はNULL
			if( model.RunningStatus != RunningStatus.Running ) {
				return null;
			}
			// The path comes from the machine's PreviousGroupId and is returned as
			// FN_EnumerateGroupPath produces it, with no root prefix.
			string path = GetFullPath( model.PreviousGroupId );
			if( path == null ) {
				return null;
			}
			// When removeModel is set, the last "/" and everything after it are dropped, so
			// "T/S/M" becomes "T/S".
			if( removeModel ) {
				// 一番後ろのスラッシュを検出して、後を消す。
				return path.Substring( 0, path.LastIndexOf( '/' ) );
			} else {
				return path;
			}
		}

		/**
		 * 指定したサーバグループの識別子からパスを取得する
		 *
		 * @param modelId		サーバグループの識別子
		 * @return	モデルパス
		 */
		internal string GetFullPath( Guid modelId ) {
			// Only the first row is used. A NULL GroupPath or an empty result gives null, and any
			// further rows are never read.
			Utility.ThrowNullException( Utility.GetMethodName(), modelId, "modelId" );

			// テーブル値関数FN_EnumerateGroupPathを使用してグループパスを取得する
			string query = "SELECT * FROM dbo.FN_EnumerateGroupPath(@GroupId)";
			SqlCommand command = Utility.CreateCommand( Session, query );
			command.Parameters.Add( "@GroupId", SqlDbType.UniqueIdentifier, 16 );
			command.Parameters[0].Value = modelId;
			using(SqlDataReader reader = Utility.ExecuteReader( command )){
				while( reader.Read() ) {
					int ordinal = reader.GetOrdinal( "GroupPath" );
					if( reader.IsDBNull( ordinal ) ) {
						return null;
					}
					return reader.GetString( ordinal );
				}
				return null;
			}
		}

		/**
		 * DPMへ性能測定依頼を行う対象グループかチェックする
		 * 
		 * @param model		モデル
		 * @ return	対象のモデルにより、返却する値が変わる
					対象がサーバグループ配下にVMモデルグループがある場合
					Userグループの場合 ⇒ True
					Userグループ以外の場合⇒　False
					対象がVMモデルグループ配下のVMモデル又はVMモデルの場合
					Dpmサーバグループの場合 ⇒ True
					Dpmサーバグループ以外の場合⇒　False
		 */
		public bool IsNotifyToDpm( ZenvoNor.Model.ServerGroup model ) {

			Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

			// The VM-model ids are fetched through the session's ServerGroup DAO, while the count
			// checks use this instance's adapter.
			ServerGroup dao = Session.GetDao<ServerGroup>();
			// Only SqlException is caught. It is rethrown as a DataAccessException that carries
			// the SQL error number and message.
			try {
				// Returns true at the first VM-model group that has a nonzero GetGroupInDpmCount
				// and a positive CheckDpmServer count. Because of &&, the second query is skipped
				// when the first count is 0. If no group qualifies, the method returns false.
				foreach( Guid md in dao.EnumerateVmModelGroupInParent( model.Identifier ) ) {
					if( GetGroupInDpmCount( md ) != 0 && CheckDpmServer( md ) ) {
						return true;
					}
				}
			} catch( SqlException se ) {
				// SQLからの例外
				throw new ZenvoNor.DataAccessException( Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message );
			}

			return false;
		}

		internal int GetGroupInDpmCount( Guid modelGroupId ) {
			// Returns the adapter's count unchanged. IsNotifyToDpm treats any nonzero value as a
			// match.
			return ((TBL_ServerGroupTableAdapter)this.TableAdapter).GetGroupInDpmCount( modelGroupId );
		}

		private bool CheckDpmServer( Guid modelGroupId ) {
			int cnt = ((TBL_ServerGroupTableAdapter)this.TableAdapter).GetDpmServerCount( modelGroupId );
			// A count of 1 or more gives true; zero or a negative value gives false.
			return cnt > 0 ? true : false;
		}

		#endregion

		internal IEnumerable<ZenvoNor.Model.ServerGroup> EnumerateByIpAddressPool( ZenvoNor.Model.IpAddressPool model ) {
			return this.EnumerateModel( delegate {
				// Passes the pool model to the adapter as it is, with no argument check at this
				// level.
				return ( ( TBL_ServerGroupTableAdapter )this.TableAdapter ).EnumerateByIpAddressPool( model );
			} );
		}

		public IEnumerable<ZenvoNor.Model.ServerGroup> Enumerate( ZenvoNor.Model.DiskVolume model ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				// Null check first, then the adapter's EnumerateByDiskVolume query.
				return ( ( TBL_ServerGroupTableAdapter )this.TableAdapter ).EnumerateByDiskVolume( model );
			} );
		}

		#region インスタンスモード管理
		/// <summary>
		/// ライセンス情報自動同期時にエラーとなった仮想マシンサーバグループをインスタンスモードに変更する
		/// </summary>
		/// <param name="groups"></param>
		internal void SetLicenseMode( List<string> groups ) {
			try {
				// The null check sits inside the try, but only SqlException is wrapped, so a
				// null-argument exception escapes unwrapped.
				Utility.ThrowNullException( Utility.GetMethodName(), groups, "groups" );

				foreach( string group in groups ) {
					// 取得時と同じ処理で仮想マシンサーバグループをフルパスから取得・更新
					ZenvoNor.Model.ServerGroup vmsGroup = this.GetByFullPath( group );
					if( vmsGroup == null ) {
						LogWriter.IsNull( Utility.GetMethodName(), "vmsGroup" );
						continue;
					}

					// インスタンスモードに更新
					vmsGroup.VmsLicenseMode = VmsLicenseMode.IMode;
					// Each group is written on its own through the single-argument Update, so a
					// SqlException part way through leaves earlier groups already changed.
					this.Update( vmsGroup );
				}
			} catch( SqlException se ) {
				// SQLからの例外
				throw new ZenvoNor.DataAccessException( Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message );
			}
		}
	
		/// <summary>
		/// 仮想環境を全て削除する際に、インスタンスモードを解除する
		/// </summary>
		internal void ClearLicenseMode() {
			try {
				// 各グループのインスタンスモードビットを解除し更新
				foreach( var group in this.Enumerate( ServerGroupType.Service ) ) {
					group.VmsLicenseMode = VmsLicenseMode.VMode;
					this.Update( group );
				}
			} catch( SqlException se ) {
				// SQLからの例外
				throw new ZenvoNor.DataAccessException( Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message );
			}
		}
		#endregion
		#region Model生成

		/**
		 * サーバグループのコピーを行う。
		 * コピーした場合、末尾に「のコピー」と記入される。
		 *
		 * @param	model	一時フラグfalseのモデル
		 * @return	一時フラグtrueのコピーしたモデル
		 */
		public ZenvoNor.Model.ServerGroup Copy( ZenvoNor.Model.ServerGroup model ) {
			return this.ReadModel( delegate {
				// Both Copy overloads build CopyServerGroup from the session and the model. They
				// differ only in the name given to Invoke, and this one passes null.
				CopyServerGroup copy = new CopyServerGroup( Session, model );
				return copy.Invoke( null );
			} );
		}

		/**
		 * サーバグループの自己コピーを行う
		 * グループ以下の全グループをコピーする
		 * コピーしたグループは配置したグループの名前を変更し一時フラグをつける
		 * 
		 * @param	model	一時フラグfalseのモデル
		 * @param	name	コピーしたモデルのグループ名
		 * @return	一時フラグtrueのコピーしたモデル
		 */
		public ZenvoNor.Model.ServerGroup Copy( ZenvoNor.Model.ServerGroup model, string name ) {
			return this.ReadModel( delegate {
				CopyServerGroup copy = new CopyServerGroup( Session, model );
				// The caller's name is passed on to Invoke; otherwise this matches the overload
				// above.
				return copy.Invoke( name );
			} );
		}

		#endregion
		#region グループタイプ変更

		/// <summary>
		/// デフォルトグループを取得
		/// </summary>
		/// <param name="group">グループモデル</param>
		/// <returns>デフォルトグループモデル</returns>
		public ZenvoNor.Model.ServerGroup GetDefaultModel( ZenvoNor.Model.ServerGroup group ) {
			return this.ReadModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), group, "group" );
				// The default model is looked up by the group's identifier alone.
				return ((TBL_ServerGroupTableAdapter)this.TableAdapter).GetDefaultModel( group.Identifier );
			} );
		}

		/// <summary>
		/// サブグループをすべて取得
		/// </summary>
		/// <param name="category">カテゴリーグループモデル</param>
		/// <param name="type">サーバグループ種別</param>
		/// <returns>サーバグループ種別モデルのリスト</returns>
		public IEnumerable<ZenvoNor.Model.ServerGroup> EnumerateSubGroupAll( ZenvoNor.Model.ServerGroup category, ServerGroupType type ) {
			return this.EnumerateModel( delegate {
				Utility.ThrowNullException( Utility.GetMethodName(), category, "category" );
				// Service returns the subgroups through EnumerateSubGroupAll. All six model types
				// pass the type on to EnumerateSubGroupAllByModelType. Any other type returns an
				// empty list instead of null.
				switch( type ) {
					// サブグループのモデルを取得
					case ServerGroupType.Service:
						return ((TBL_ServerGroupTableAdapter)this.TableAdapter).EnumerateSubGroupAll( category );
					// サブグループの下にある、モデルを取得
					case ServerGroupType.ServerModel:
					case ServerGroupType.VmModel:
					case ServerGroupType.VmServerModel:
					// this version's models (the console's create-VM wizard asks for VM)
					case ServerGroupType.Physical:
					case ServerGroupType.VM:
					case ServerGroupType.VMServer:
						return ((TBL_ServerGroupTableAdapter)this.TableAdapter).EnumerateSubGroupAllByModelType( category, type );
					// 上記以外は空で返却
					default:
						return new List<ZenvoNor.Model.ServerGroup>();
				}
			} );
		}

		/// <summary>
		/// サーバグループ種別変更。
		/// アラートによるオートディスカバリーの場合、「サブグループ作成」「モデル作成」の順番に
		/// 作るため、直接AdapterのInsertは使用できない
		/// </summary>
		/// <param name="group">サーバグループ</param>
		/// <param name="previousType">更新前のサーバグループの種別</param>
		public void ChangeType( ZenvoNor.Model.ServerGroup group, ServerGroupType previousType ) {
			// The null check runs before ModifyModel, so a null group fails before the wrapper
			// starts. The type change itself is done by ChangeServerGroupType in the same session.
			Utility.ThrowNullException( Utility.GetMethodName(), group, "group" );
			ModifyModel( delegate {
				ChangeServerGroupType changeType = new ChangeServerGroupType( Session, group, previousType );
				changeType.Invoke();
			} );
		}

		#endregion

	}
}
