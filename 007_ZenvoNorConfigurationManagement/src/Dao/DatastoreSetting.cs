/*
 * Computes the effective list of datastore settings for a server group or a server definition by
 * merging registered settings with datastores detected on disk partitions. Registered settings are
 * read by target identifier at several levels and each is tagged with a ProfileSource; some levels
 * are added only when no setting of the same name has been collected yet. Partitions whose Type
 * has the DataStore bit become Engine-sourced entries. GetMergeDatastoreSettingList pairs each
 * detected datastore with a registered setting of the same name, appends undetected registered
 * settings of the requested source, and sorts the result by name. Name is the only matching key
 * throughout.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.Model;
using System.Data.SqlClient;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// データストア設定情報にアクセスするための、[データストア設定情報]クラスを定義します。
    /// </summary>
    /// <remarks>
    /// データストア設定情報にアクセスするための、[データストア設定情報]クラスを提供します。
    /// </remarks>
    public class DatastoreSetting : Element<ZenvoNor.Model.DatastoreSetting>
    {
        #region デフォルトコンストラクタ

        /// <summary>
        /// クラスを初期化します。
        /// </summary>
        /// <param name="session">トランザクション。</param>
        internal
        DatastoreSetting( Transaction session )
            : base( session )
        {
            // The adapter comes from the session, and each query here casts it back to the
            // datastore setting adapter.
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.DatastoreSettingTableAdapters.TBL_DatastoreSettingTableAdapter>();
            return;
        }

        #endregion

        #region データストア設定情報を取得するDaoレイヤメソッド

        /// <summary>
        /// データストア設定情報を取得します。
        /// </summary>
        /// <returns>取得した取得データストア設定情報を返却します。</returns>
        //--------------------------------
        /// <param name="model">サーバグループ入力情報。</param>
        public IEnumerable<ZenvoNor.Model.DatastoreSetting>
        Enumerate( ZenvoNor.Model.ServerGroup model )
        {
            //サーバグループを指定してデータストア一覧を取得する
            //  Model.ServerGroup.Identifier  または  Model.ServerGroup.Type( 2,5 )  または  Model.ServerGroup.ParentGroupId
            return EnumerateModel(
                new EnumerateCommand< ZenvoNor.Model.DatastoreSetting >(
                    () => {
                        Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                        Machine machineDao = Session.GetDao< Machine >();
                        ServerGroup sgroupDao = Session.GetDao< ServerGroup >();
                        DiskPartition diskPartitionDao = Session.GetDao< DiskPartition >();
                        // Three lists drive the merge: serverGroupSettingList holds registered
                        // settings, mergeSettingSourceList holds entries built from detected
                        // partitions, and mergeSettingList receives the result that is returned.
                        List< ZenvoNor.Model.DatastoreSetting > serverGroupSettingList = new List< ZenvoNor.Model.DatastoreSetting >();
                        List< ZenvoNor.Model.DatastoreSetting > mergeSettingSourceList = new List< ZenvoNor.Model.DatastoreSetting >();
                        List< ZenvoNor.Model.DatastoreSetting > mergeSettingList = new List< ZenvoNor.Model.DatastoreSetting >();
                        // For a resource domain, only the domain's own registered settings are
                        // used, tagged Window. Partitions are gathered from running machines in
                        // each Enterprise group that sgroupDao.Enumerate returns for the domain,
                        // and child groups of any other type contribute no partitions.
                        if( model.Type == ServerGroupType.ResourceDomain ){
                            // リソースドメイン
                            // 登録値だけ
                            // Source.RD
                            foreach( ZenvoNor.Model.DatastoreSetting setting in ( ( ZenvoNor.ConfigurationManagement.Adapter.DatastoreSettingTableAdapters.TBL_DatastoreSettingTableAdapter )TableAdapter ).EnumerateByTargetId( model.Identifier ) ){
                                // Source設定(1fix）
                                setting.Source = ProfileSource.Window;
                                serverGroupSettingList.Add( setting );
                            }
                            // 接続済み
                            // 物理サーバ
                            foreach( ZenvoNor.Model.ServerGroup serverGroup in sgroupDao.Enumerate( model ) ){
                                // サーバグループ配下
                                if( serverGroup.Type == ServerGroupType.Enterprise ){
                                    // Only running machines are scanned. A partition counts as a
                                    // datastore when its Type has the DataStore bit set, whatever
                                    // other bits it carries.
                                    foreach( ZenvoNor.Model.Machine machine in machineDao.EnumerateRunning( serverGroup ) ){
                                        // 物理サーバ単位
                                        foreach( ZenvoNor.Model.DiskPartition diskPartition in diskPartitionDao.Enumerate( machine ) ){
                                            // パーティション単位
                                            if( ( ( int )diskPartition.Type & ( int )DiskType.DataStore ) > 0 ){
                                                // 接続済みパーティションリスト作成
                                                CreateConnectedDatastoreList( diskPartition, mergeSettingSourceList );
                                            }
                                        }
                                    }
                                }
                            }
                            // Because Window is passed here, a domain-registered setting with no
                            // detected partition of the same name is still appended to the result.
                            GetMergeDatastoreSettingList( mergeSettingSourceList, serverGroupSettingList, mergeSettingList, ProfileSource.Window );
                        } else if( model.Type == ServerGroupType.Enterprise ){
                            // エンタープライズ
                            // 登録値
                            // Source.Enterprise
                            foreach( ZenvoNor.Model.DatastoreSetting setting in ( ( ZenvoNor.ConfigurationManagement.Adapter.DatastoreSettingTableAdapters.TBL_DatastoreSettingTableAdapter )TableAdapter ).EnumerateByTargetId( model.Identifier ) ){
                                // For an Enterprise group, the group's own settings are tagged
                                // Server and take precedence. Parent-group settings are added as
                                // Window only for names not already present, so if both levels
                                // register datastore A, only the Server entry for A is kept.
                                setting.Source = ProfileSource.Server;
                                serverGroupSettingList.Add( setting );
                            }
                            // ORG.Enterprize
                            foreach( ZenvoNor.Model.DatastoreSetting setting in ( ( ZenvoNor.ConfigurationManagement.Adapter.DatastoreSettingTableAdapters.TBL_DatastoreSettingTableAdapter )TableAdapter ).EnumerateByTargetId( model.ParentGroupId ) ){
                                // Source設定(1fix）
                                // 未登録の場合のみ
                                if( !IsContainDatastoreSetting( setting, serverGroupSettingList ) ){
                                    setting.Source = ProfileSource.Window;
                                    serverGroupSettingList.Add( setting );
                                }
                            }
                            // 物理サーバ
                            foreach( ZenvoNor.Model.Machine machine in machineDao.EnumerateRunning( model ) ){
                                // 物理サーバ単位
                                foreach( ZenvoNor.Model.DiskPartition diskPartition in diskPartitionDao.Enumerate( machine ) ){
                                    // パーティション単位
                                    if( ( ( int )diskPartition.Type & ( int )DiskType.DataStore ) > 0 ){
                                        // 接続済みパーティションリスト作成
                                        CreateConnectedDatastoreList( diskPartition, mergeSettingSourceList );
                                    }
                                }
                            }
                            // Because Server is passed here, parent-level Window settings that
                            // match no detected partition are dropped, and only the group's own
                            // undetected settings are appended.
                            GetMergeDatastoreSettingList( mergeSettingSourceList, serverGroupSettingList, mergeSettingList, ProfileSource.Server );
                        } else if( model.Type == ServerGroupType.General || ZenvoNor.Utility.IsModel( model.Type ) ){
                            // this version's general group and its models: their own settings, as 053's UpdateDatastoreSetting
                            // stores them (Group, Model)
                            foreach( ZenvoNor.Model.DatastoreSetting setting in ( ( ZenvoNor.ConfigurationManagement.Adapter.DatastoreSettingTableAdapters.TBL_DatastoreSettingTableAdapter )TableAdapter ).EnumerateByTargetId( model.Identifier ) ){
                                // General groups and model types skip partition detection and
                                // merging. Their own registered settings are returned as stored,
                                // tagged Group or Model, in adapter order and without sorting.
                                setting.Source = model.Type == ServerGroupType.General ? ProfileSource.Group : ProfileSource.Model;
                                mergeSettingList.Add( setting );
                            }
                        }
                        // For any other group type nothing is added, so the returned list is
                        // empty.
                        return mergeSettingList;
                    }
                )
            );
        }
        /// <summary>
        /// データストア設定情報を取得します。
        /// </summary>
        /// <returns>取得した取得データストア設定情報を返却します。</returns>
        /// <param name="model">サーバ定義入力情報。</param>
        public IEnumerable<ZenvoNor.Model.DatastoreSetting>
        Enumerate( ZenvoNor.Model.ServerDefinition model )
        {
            //サーバ定義を指定してデータストア一覧を取得する
            //  Model.ServerDefinition.Identifier
            return EnumerateModel(
                new EnumerateCommand< ZenvoNor.Model.DatastoreSetting >(
                    () => {
                        Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                        Machine machineDao = Session.GetDao< Machine >();
                        ServerGroup sgroupDao = Session.GetDao< ServerGroup >();
                        ServerDefinition sdefDao = Session.GetDao< ServerDefinition >();
                        DiskPartition diskPartitionDao = Session.GetDao< DiskPartition >();
                        List< ZenvoNor.Model.DatastoreSetting > serverGroupSettingList = new List< ZenvoNor.Model.DatastoreSetting >();
                        List< ZenvoNor.Model.DatastoreSetting > mergeSettingSourceList = new List< ZenvoNor.Model.DatastoreSetting >();
                        List< ZenvoNor.Model.DatastoreSetting > mergeSettingList = new List< ZenvoNor.Model.DatastoreSetting >();
                        // GetRunning decides the path. When it returns an Enterprise group,
                        // settings come from three levels and the definition's machine is scanned;
                        // when it returns a group of another type, the result is empty.
                        ZenvoNor.Model.ServerGroup serverGroup = sgroupDao.GetRunning( model );
                        if( serverGroup != null ){
                            //リソースドメインが判明した場合
                            if( serverGroup.Type == ServerGroupType.Enterprise ){
                                //業務グループ配下
                                // Source.Definition
                                foreach( ZenvoNor.Model.DatastoreSetting setting in ( ( ZenvoNor.ConfigurationManagement.Adapter.DatastoreSettingTableAdapters.TBL_DatastoreSettingTableAdapter )TableAdapter ).EnumerateByTargetId( model.Identifier ) ){
                                    // ServerDefinition単位
                                    setting.Source = ProfileSource.Definition;
                                    // Definition-level settings are collected first, and
                                    // Enterprise-level settings are then added without a name
                                    // check. For a name registered at both levels, the merge pairs
                                    // a detected partition with the first match, which is the
                                    // Definition entry, and keeps only Definition-sourced entries
                                    // among the undetected ones, so the Definition entry wins.
                                    serverGroupSettingList.Add( setting );
                                }
                                // Source.Enterprise
                                foreach( ZenvoNor.Model.DatastoreSetting setting in ( ( ZenvoNor.ConfigurationManagement.Adapter.DatastoreSettingTableAdapters.TBL_DatastoreSettingTableAdapter )TableAdapter ).EnumerateByTargetId( serverGroup.Identifier ) ){
                                        // 配下配下
                                        setting.Source = ProfileSource.Server;
                                        serverGroupSettingList.Add( setting );
                                }
                                // Source.RD
                                foreach( ZenvoNor.Model.DatastoreSetting setting in ( ( ZenvoNor.ConfigurationManagement.Adapter.DatastoreSettingTableAdapters.TBL_DatastoreSettingTableAdapter )TableAdapter ).EnumerateByTargetId( serverGroup.ParentGroupId ) ){
                                    // 未登録の場合のみ
                                    if( !IsContainDatastoreSetting( setting, serverGroupSettingList ) ){
                                        // Domain-level settings fill in only names that are not
                                        // yet collected.
                                        setting.Source = ProfileSource.Window;
                                        serverGroupSettingList.Add( setting );
                                    }
                                }
                                // 接続済み
                                // サーバ定義の物理サーバ
                                ZenvoNor.Model.Machine machine = machineDao.Read( model );
                                // With no machine for the definition, no partitions are detected,
                                // and the result holds only Definition-sourced registered
                                // settings, sorted by name.
                                if( machine != null ){
                                    // 物理サーバ単位
                                    foreach( ZenvoNor.Model.DiskPartition diskPartition in diskPartitionDao.Enumerate( machine ) ){
                                        // パーティション単位
                                        if( ( ( int )diskPartition.Type & ( int )DiskType.DataStore ) > 0 ){
                                            // 接続済みパーティションリスト作成
                                            CreateConnectedDatastoreList( diskPartition, mergeSettingSourceList );
                                        }
                                    }
                                }
                                // 対象データストア一覧に設定
                                GetMergeDatastoreSettingList( mergeSettingSourceList, serverGroupSettingList, mergeSettingList, ProfileSource.Definition );
                            }
                        } else{
                            //リソースドメインが不明の場合
                            ZenvoNor.Model.ServerGroup baseServerGroup = sgroupDao.GetOwner( model );
                            // When no running group is found, the owner group supplies the second
                            // level. Since mergeSettingSourceList stays empty on this path, only
                            // Definition-tagged settings reach the result, and owner-level entries
                            // tagged Window do not appear in it.
                            if( baseServerGroup != null ){
                                //Source.Definition
                                foreach( ZenvoNor.Model.DatastoreSetting setting in ( ( ZenvoNor.ConfigurationManagement.Adapter.DatastoreSettingTableAdapters.TBL_DatastoreSettingTableAdapter )TableAdapter ).EnumerateByTargetId( model.Identifier ) ){
                                    setting.Source = ProfileSource.Definition;
                                    serverGroupSettingList.Add( setting );
                                }
                                //Source.Enterprise
                                foreach( ZenvoNor.Model.DatastoreSetting setting in ( ( ZenvoNor.ConfigurationManagement.Adapter.DatastoreSettingTableAdapters.TBL_DatastoreSettingTableAdapter )TableAdapter ).EnumerateByTargetId( baseServerGroup.Identifier ) ){
                                    // 未登録の場合のみ
                                    if( !IsContainDatastoreSetting( setting, serverGroupSettingList ) ){
                                        setting.Source = ProfileSource.Window;
                                        serverGroupSettingList.Add( setting );
                                    }
                                }
                                //対象データストア一覧に設定
                                GetMergeDatastoreSettingList( mergeSettingSourceList, serverGroupSettingList, mergeSettingList, ProfileSource.Definition );
                            }
                        }
                        // If the owner group is also null, the empty list is returned.
                        return mergeSettingList;
                    }
                )
            );
        }
        
        /// <summary>
        /// 接続済みパーティションの一覧を作成します。
        /// </summary>
        /// <remarks>
        /// 接続済みパーティションの一覧を作成します。
        /// </remarks>
        //--------------------------------
        /// <param name="diskPartition">ディスクパーティションモデル入力情報。</param>
        /// <param name="list">接続済みパーティションリスト入力情報。</param>
        private void
            CreateConnectedDatastoreList( ZenvoNor.Model.DiskPartition diskPartition, List< ZenvoNor.Model.DatastoreSetting > list )
        {
            // リストにデータストアがない場合追加する
            ZenvoNor.Model.DatastoreSetting connectedDatastore = new ZenvoNor.Model.DatastoreSetting();
            // モデルの型で、リソースアロケーションを指定する
            connectedDatastore.DiskPartition = new ZenvoNor.Model.DiskPartition();

            // 物理サーバ
            connectedDatastore.TargetId = Guid.Empty;
            // The detected entry takes the partition's name and an empty TargetId.
            connectedDatastore.Name = diskPartition.Name;
            // A partition that also carries the System bit gets priority 10 and is not a
            // candidate; any other partition gets priority 1 and is a candidate. The else-if
            // covers exactly the remaining case, so one branch always runs.
            if( ( ( int )diskPartition.Type & ( int )DiskType.System ) > 0 ){
                // システムパーティションなら
                connectedDatastore.Priority = 10;
                connectedDatastore.CandidateFlag = false;
            } else if( ( ( int )diskPartition.Type & ( int )DiskType.System ) == 0 ){
                connectedDatastore.Priority = 1;
                connectedDatastore.CandidateFlag = true;
            }
            // Engine marks the entry as detected rather than registered, and the partition model
            // is attached so that the merge can copy it onto a matching registered setting.
            connectedDatastore.Source = ProfileSource.Engine;
            connectedDatastore.DiskPartition = diskPartition;

            // Entries are deduplicated by name only, so a later partition with the same name, from
            // this machine or another, is dropped and the first one's values remain.
            if( !IsContainDatastoreSetting( connectedDatastore, list ) ){
                list.Add( connectedDatastore );
            }
        }
        /// <summary>
        /// リストに同名のデータストアが含まれているかを判定する。
        /// </summary>
        /// <remarks>
        /// 含まれていればTrueをかえす。
        /// </remarks>
        //--------------------------------
        /// <param name="model">データストア設定モデル入力情報。</param>
        /// <param name="list">データストア設定リスト入力情報。</param>
        private bool
            IsContainDatastoreSetting( ZenvoNor.Model.DatastoreSetting model, List< ZenvoNor.Model.DatastoreSetting > list )
        {
            // Linear scan using string ==, which is ordinal and case sensitive and treats two null
            // names as equal; an empty list yields false.
            foreach( ZenvoNor.Model.DatastoreSetting setting in list ){
                if( model.Name == setting.Name ){
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 優先度、候補、ソースタイプをマージを行う。
        /// </summary>
        /// <remarks>
        /// 優先度、候補、ソースタイプをマージを行う。
        /// </remarks>
        //--------------------------------
        /// <param name="model">データストア設定モデル入力情報。</param>
        /// <param name="list">データストア設定リスト入力情報。</param>
        /// <param name="mergeList">マージ後データストア設定リスト入力情報。</param>
        private void
        MergeDatastoreSetting( ZenvoNor.Model.DatastoreSetting model, List< ZenvoNor.Model.DatastoreSetting > list, List< ZenvoNor.Model.DatastoreSetting > mergeList )
        {
            //データストア名が同じものだけマージ
            foreach( ZenvoNor.Model.DatastoreSetting setting in list ){
                // The first registered setting with the same name receives the detected partition
                // and is output in place of the detected entry, keeping its own Priority,
                // CandidateFlag and Source.
                if( setting.Name == model.Name ){
                    setting.DiskPartition = new ZenvoNor.Model.DiskPartition();
                    // ディスクパーティション設定
                    setting.DiskPartition = model.DiskPartition;
                    mergeList.Add( setting );
                    return;
                }
            }

            //データストア名が同じもの以外はそのまま出力
            // 接続済み
            model.Source = ProfileSource.Engine;
            // A detected datastore with no registered counterpart is output as it is,
            // Engine-sourced and with the priority and candidate flag computed for its partition.
            mergeList.Add( model );
        }
        /// <summary>
        /// データストア設定一覧を取得する。
        /// </summary>
        /// <remarks>
        /// </remarks>
        internal IEnumerable<ZenvoNor.Model.DatastoreSetting>
        EnumerateByTargetId( Guid targetId )
        {
            // Returns the raw registered settings for one target, without merging or Source
            // tagging.
            return EnumerateModel( 
                new EnumerateCommand< ZenvoNor.Model.DatastoreSetting >(
                    () => {
                        return( (ZenvoNor.ConfigurationManagement.Adapter.DatastoreSettingTableAdapters.TBL_DatastoreSettingTableAdapter)TableAdapter ).EnumerateByTargetId( targetId );
                    }
                )
            );
        }
        /// <summary>
        /// データストアマージ対象リストを取得する。
        /// </summary>
        /// <remarks>
        /// </remarks>
        private void
            GetMergeDatastoreSettingList( List< ZenvoNor.Model.DatastoreSetting > connectedDatastoreList, List< ZenvoNor.Model.DatastoreSetting > settingDatastoreList, List< ZenvoNor.Model.DatastoreSetting > mergeList, ProfileSource type )
        {
            // 登録リストが無くても、接続済みデータストアリストを持ってきている
            // システムパーティションではないが、データストア容量が少ないディスクパーティション情報
            foreach( ZenvoNor.Model.DatastoreSetting connectedDatastore in connectedDatastoreList ){
                // First pass: each detected datastore produces exactly one output entry, either
                // the matching registered setting or the detected entry itself.
                MergeDatastoreSetting( connectedDatastore, settingDatastoreList, mergeList );
            }
            // 指定先にない物をマージする
            foreach( ZenvoNor.Model.DatastoreSetting setting in settingDatastoreList ){
                // マージ対象ではない、かつ登録元が引数側
                if( !IsContainDatastoreSetting( setting, connectedDatastoreList ) && setting.Source == type ){
                    // Second pass: registered settings whose names were not detected and whose
                    // Source equals type are added with DiskPartition cleared. Example: with
                    // detected {A}, registered {A:Server, B:Server, C:Window} and type Server, the
                    // output is A, the registered setting carrying the partition, followed by B.
                    setting.DiskPartition = null;
                    mergeList.Add( setting );
                }
            }
            if( mergeList.Count > 0 ){
                // The output is ordered by Name using the culture-sensitive string CompareTo.
                mergeList.Sort(
                    ( setting1, setting2 ) => {
                        return setting1.Name.CompareTo( setting2.Name );
                    }
                );
            }
        }
        /// <summary>
        /// Runs the ServerDefinition overload of Enumerate and keeps only names whose CandidateFlag
        /// is set. Detected system partitions without a registered setting of the same name are
        /// therefore excluded.
        /// </summary>
        public IEnumerable< string >
            EnumerateDatastoreNames( ZenvoNor.Model.ServerDefinition model )
        {
            return EnumerateType( 
                new EnumerateTypeCommand< string >(
                    () => {
                        Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                        List< string > outputList = new List< string >();
                        foreach( ZenvoNor.Model.DatastoreSetting setting in Enumerate( model ) ){
                            if( setting.CandidateFlag ){
                                outputList.Add( setting.Name );
                            }
                        }
                        return outputList;
                    }
                )
            );
        }

        #endregion
    } 
} 
