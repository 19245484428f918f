using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter.DiskPartitionTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    ///  Data access class for the disk partition relation.<br />
    ///  ディスク・パーティションのデータ・アクセス・クラス。
    /// </summary>
    public class DiskPartition : Element<Model.DiskPartition>
    {
        #region " Constructor "

        /// <summary>
        ///  Initializes a new instance of the class.<br />
        ///  クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="session">
        ///  The transaction object.<br />
        ///  トランザクション・オブジェクト
        /// </param>
        internal DiskPartition(Transaction session) : base(session)
        {
            // Initialize a table adapter.
            // テーブル・アダプタを初期化します。
            TableAdapter = session.GetAdapter<TBL_DiskPartitionTableAdapter>();

            // Specify extended parameter flag of event log.
            // イベント・ログの拡張パラメータ書き込みフラグを指定します。
            ExtendedParameterFlag = true;
        }
        #endregion

        #region " Methods (public) "

        #region override of Delete

        /// <summary>
        ///  Delete the disk partition.<br />
        ///  ディスク・パーティションを削除します。
        /// </summary>
        /// <param name="model">
        ///  The disk partition object.<br />
        ///  ディスク・パーティションのオブジェクト
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///  The argument, the information of deleted object, was null.<br />
        ///  削除対象のオブジェクトの情報を格納した引数がNULL値の場合にスローされます。
        /// </exception>
        public override void Delete(Model.DiskPartition model)
        {
            // If the argument is null, then throw ArgumentNullException.
            // 引数がNULL値の場合は、ArgumentNullExceptionをスローします。
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // Delete relation data of disk partition.
            // ディスク・パーティションに関連するデータを削除します。
            ModifyModel(delegate()
            {
                // Initialize a data access class of DiskPartitionRelation.
                // DiskPartitionRelationのデータアクセスクラスを初期化します。
                DiskPartitionRelation diskPartitionRelationDao
                    = Session.GetDao<DiskPartitionRelation>();

                // Delete DiskPartitionRelation object with disk partition identifier.
                // ディスク・パーティションのIDによってDiskPartitionRelationオブジェクトを削除します。
                diskPartitionRelationDao.DeleteRelated(model.Identifier);

                // Initialize a data access class of LogicalDiskRelation.
                // LogicalDiskRelation のデータアクセスクラスを初期化します。
                LogicalDiskRelation logicalDiskRelationDao = Session.GetDao<LogicalDiskRelation>();

                // Delete LogicalDisk object with disk partition identifier.
                // ディスク・パーティションのIDによってLogicalDiskオブジェクトを削除します。
                logicalDiskRelationDao.DeleteRelated(model.Identifier);
            }
            );

            // Delete disk partition.
            // ディスク・パーティションを削除します。
            base.Delete(model);
        }

        #endregion

        /// <summary>
        ///  Enumerates the disk partition list by the disk volume.<br />
        ///  ディスク・ボリュームからディスク・パーティションのリストを列挙します。
        /// </summary>
        /// <param name="model">
        ///  The disk volume object.<br />
        ///  ディスク・ボリュームのオブジェクト
        /// </param>
        /// <returns>
        ///  The disk partition enumerator.<br />
        ///  ディスク・パーティションの列挙子
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///  The argument, the information of target of enumeration, was null.<br />
        ///  列挙対象のオブジェクトの情報を格納した引数がNULL値の場合にスローされます。
        /// </exception>
        /// <exception cref="DataAccessException">
        ///  A database access error, the relation destination of target was empty etc. was happened.<br />
        ///  データベースアクセスエラーが発生した場合、または関連先が空の場合などにスローされます。
        /// </exception>
        public IEnumerable<Model.DiskPartition> Enumerate(Model.DiskVolume model)
        {
            return EnumerateModel<Model.DiskPartition>(
                delegate()
                {
                    // If the argument is null, then throw ArgumentNullException.
                    // 引数がNULL値の場合は、ArgumentNullExceptionをスローします。
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    // Returns the disk partition.
                    // ディスク・パーティションを返却します。
                    return ((TBL_DiskPartitionTableAdapter)TableAdapter).Enumerate(model);
                }
            );
        }

        /// <summary>
        ///  Enumerates the disk partition list by the server definition.<br />
        ///  サーバ定義からディスク・パーティションのリストを列挙します。
        /// </summary>
        /// <param name="model">
        ///  The server definition object.<br />
        ///  サーバ定義のオブジェクト
        /// </param>
        /// <returns>
        ///  The disk partition enumerator.<br />
        ///  ディスク・パーティションの列挙子
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///  The argument, the information of target of enumeration, was null.<br />
        ///  列挙対象のオブジェクトの情報を格納した引数がNULL値の場合にスローされます。
        /// </exception>
        /// <exception cref="DataAccessException">
        ///  A database access error, the relation destination of target was empty etc. was happened.<br />
        ///  データベースアクセスエラーが発生した場合、または関連先が空の場合などにスローされます。
        /// </exception>
        public IEnumerable<Model.DiskPartition> Enumerate(Model.ServerDefinition model)
        {
            return EnumerateModel<Model.DiskPartition>(
                delegate()
                {
                    // If the argument is null, then throw ArgumentNullException.
                    // 引数がNULL値の場合は、ArgumentNullExceptionをスローします。
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    // Returns the disk partition.
                    // ディスク・パーティションを返却します。
                    return ((TBL_DiskPartitionTableAdapter)TableAdapter).Enumerate(model.Identifier);
                }
            );
        }

        /// <summary>
        ///  Connect the disk partition and the server definition.<br />
        ///  サーバ定義とディスク・パーティションを関連付けます。
        /// </summary>
        /// <param name="definition">
        ///  The server definition object.<br />
        ///  サーバ定義のオブジェクト
        /// </param>
        /// <param name="partition">
        ///  The disk partition object.<br />
        ///  ディスク・パーティションのオブジェクト
        /// </param>
        /// <param name="relation">
        ///  The logical disk relation object.<br />
        ///  論理ディスクリレーションのオブジェクト
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///  The argument, the information of target of connection, was null.<br />
        ///  接続対象のオブジェクトの情報を格納した引数がNULL値の場合にスローされます。
        /// </exception>
        /// <exception cref="DataAccessException">
        ///  A database access error, the relation destination of target was empty etc. was happened.<br />
        ///  データベースアクセスエラーが発生した場合、または関連先が空の場合などにスローされます。
        /// </exception>
        public void Connect(
            Model.ServerDefinition definition,
            Model.DiskPartition partition,
            Model.LogicalDiskRelation relation)
        {
            ModifyModel(delegate()
            {
                // If the argument is null, then throw ArgumentNullException.
                // 引数がNULL値の場合は、ArgumentNullExceptionをスローします。
                Utility.ThrowNullException(Utility.GetMethodName(), definition, "definition");
                Utility.ThrowNullException(Utility.GetMethodName(), partition, "partition");
                Utility.ThrowNullException(Utility.GetMethodName(), relation, "relation");

                // Set parameters to the logical disk relation object.
                // 論理ディスクリレーションのパラメータを設定します。
                relation.ParentId = definition.Identifier;
                relation.DiskPartitionId = partition.Identifier;

                // Initialize a data access class of logical disk relation.
                // 論理ディスクリレーションのデータアクセスクラスを初期化します。
                LogicalDiskRelation logicalDiskRelationDao = Session.GetDao<LogicalDiskRelation>();

                // Connect the server definition and disk partition.
                // サーバ定義とディスク・パーティションを関連付けます。
                logicalDiskRelationDao.Create(relation);
            }
            );
        }

        /// <summary>
        ///  Disconnect the disk partition and the server definition.<br />
        ///  サーバ定義からディスク・パーティションの関連付けを解除します。
        /// </summary>
        /// <param name="model">
        ///  The server definition object.<br />
        ///  サーバ定義のオブジェクト
        /// </param>
        /// <param name="list">
        ///  The list of deleting disk partition objects.<br />
        ///  切断対象のディスク・パーティションのオブジェクトのリスト
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///  The argument, the information of target of connection, was null.<br />
        ///  切断対象のオブジェクトの情報を格納した引数がNULL値の場合にスローされます。
        /// </exception>
        /// <exception cref="DataAccessException">
        ///  A database access error, the relation destination of target was empty etc. was happened.<br />
        ///  データベースアクセスエラーが発生した場合、または関連先が空の場合などにスローされます。
        /// </exception>
        public void Disconnect(Model.ServerDefinition model, IEnumerable<Model.DiskPartition> list)
        {
            ModifyModel(delegate()
            {
                // If the argument is null, then throw ArgumentNullException.
                // 引数がNULL値の場合は、ArgumentNullExceptionをスローします。
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                // Initialize a data access class of logical disk relation.
                // 論理ディスクリレーションのデータアクセスクラスを初期化します。
                LogicalDiskRelation logicalDiskRelationDao = Session.GetDao<LogicalDiskRelation>();

                // Disconnect the server definition and disk partition.
                // サーバ定義からディスク・パーティションの関連付けを解除します。
                foreach (Model.DiskPartition partition in list)
                {
                    ZenvoNor.Model.LogicalDiskRelation relation
                        = new ZenvoNor.Model.LogicalDiskRelation(
                            model.Identifier, partition.Identifier);
                    logicalDiskRelationDao.Delete(relation);
                }
            }
            );
        }

        /// <summary>
        ///  Enumerates the disk partition list by the disk partition.<br />
        ///  ディスク・パーティションからディスク・パーティションのリストを列挙します。
        /// </summary>
        /// <param name="model">
        ///  The disk partition object.<br />
        ///  ディスク・パーティションのオブジェクト
        /// </param>
        /// <returns>
        ///  The disk partition enumerator.<br />
        ///  ディスク・パーティションの列挙子
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///  The argument, the information of target of enumeration, was null.<br />
        ///  列挙対象のオブジェクトの情報を格納した引数がNULL値の場合にスローされます。
        /// </exception>
        /// <exception cref="DataAccessException">
        ///  A database access error, the relation destination of target was empty etc. was happened.<br />
        ///  データベースアクセスエラーが発生した場合、または関連先が空の場合などにスローされます。
        /// </exception>
        public IEnumerable<Model.DiskPartition> Enumerate(Model.DiskPartition model)
        {
            return EnumerateModel<Model.DiskPartition>(
                delegate()
                {
                    // If the argument is null, then throw ArgumentNullException.
                    // 引数がNULL値の場合は、ArgumentNullExceptionをスローします。
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    // Returns the disk partition.
                    // ディスク・パーティションを返却します。
                    return ((TBL_DiskPartitionTableAdapter)TableAdapter).Enumerate(model);
                }
            );
        }

        /// <summary>
        ///  Connect the disk partition and the disk partition.<br />
        ///  ディスク・パーティションとディスク・パーティションを関連付けます。
        /// </summary>
        /// <param name="model">
        ///  The disk partition object.<br />
        ///  ディスク・パーティションのオブジェクト
        /// </param>
        /// <param name="list">
        ///  The of being connected disk partition list.<br />
        ///  ディスク・パーティションのリストのオブジェクトのリスト
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///  The argument, the information of target of connection, was null.<br />
        ///  接続対象のオブジェクトの情報を格納した引数がNULL値の場合にスローされます。
        /// </exception>
        /// <exception cref="DataAccessException">
        ///  A database access error, the relation destination of target was empty etc. was happened.<br />
        ///  データベースアクセスエラーが発生した場合、または関連先が空の場合などにスローされます。
        /// </exception>
        public void Connect(Model.DiskPartition model, IEnumerable<Model.DiskPartition> list)
        {
            ModifyModel(delegate()
            {
                // If the argument is null, then throw ArgumentNullException.
                // 引数がNULL値の場合は、ArgumentNullExceptionをスローします。
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                // Initialize a data access class of disk partition relation.
                // ディスク・パーティションリレーションのデータアクセスクラスを初期化します。
                DiskPartitionRelation diskPartitionRelationDao = Session.GetDao<DiskPartitionRelation>();

                // Connect the disk partition and disk partition.
                // ディスク・パーティションとディスク・パーティションを関連付けます。
                foreach (Model.DiskPartition partition in list)
                {
                    Model.DiskPartitionRelation relation
                        = new Model.DiskPartitionRelation(
                            model.Identifier, partition.Identifier);
                    diskPartitionRelationDao.Create(relation);
                }
            }
            );
        }

        /// <summary>
        ///  Disconnect the disk partition and the disk partition.<br />
        ///  ディスク・パーティションからディスク・パーティションの関連付けを解除します。
        /// </summary>
        /// <param name="model">
        ///  The disk partition object.<br />
        ///  ディスク・パーティションのオブジェクト
        /// </param>
        /// <param name="list">
        ///  The list of deleting disk partition objects.<br />
        ///  切断対象のディスク・パーティションのオブジェクトのリスト
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///  The argument, the information of target of connection, was null.<br />
        ///  切断対象のオブジェクトの情報を格納した引数がNULL値の場合にスローされます。
        /// </exception>
        /// <exception cref="DataAccessException">
        ///  A database access error, the relation destination of target was empty etc. was happened.<br />
        ///  データベースアクセスエラーが発生した場合、または関連先が空の場合などにスローされます。
        /// </exception>
        public void Disconnect(Model.DiskPartition model, IEnumerable<Model.DiskPartition> list)
        {
            ModifyModel(delegate()
            {
                // If the argument is null, then throw ArgumentNullException.
                // 引数がNULL値の場合は、ArgumentNullExceptionをスローします。
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                // Initialize a data access class of disk partition relation.
                // ディスク・パーティションリレーションのデータアクセスクラスを初期化します。
                DiskPartitionRelation diskPartitionRelationDao = Session.GetDao<DiskPartitionRelation>();

                // Disconnect the disk partition and the disk partition.
                // ディスク・パーティションからディスク・パーティションの関連付けを解除します。
                foreach (Model.DiskPartition partition in list)
                {
                    ZenvoNor.Model.DiskPartitionRelation relation
                        = new ZenvoNor.Model.DiskPartitionRelation(model.Identifier,
                            partition.Identifier);
                    diskPartitionRelationDao.DeleteWithReverse(relation);
                }
            }
            );
        }

        /// <summary>
        ///  Enumerates the disk partition list by the machine.<br />
        ///  マシンからディスク・パーティションのリストを列挙します。
        /// </summary>
        /// <param name="model">
        ///  The machine object.<br />
        ///  マシンのオブジェクト
        /// </param>
        /// <returns>
        ///  The disk partition enumerator.<br />
        ///  ディスク・パーティションの列挙子
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///  The argument, the information of target of enumeration, was null.<br />
        ///  列挙対象のオブジェクトの情報を格納した引数がNULL値の場合にスローされます。
        /// </exception>
        /// <exception cref="DataAccessException">
        ///  A database access error, the relation destination of target was empty etc. was happened.<br />
        ///  データベースアクセスエラーが発生した場合、または関連先が空の場合などにスローされます。
        /// </exception>
        public IEnumerable<Model.DiskPartition> Enumerate(Model.Machine model)
        {
            return EnumerateModel<Model.DiskPartition>(
                delegate()
                {
                    // If the argument is null, then throw ArgumentNullException.
                    // 引数がNULL値の場合は、ArgumentNullExceptionをスローします。
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    // Returns the disk partition.
                    // ディスク・パーティションを返却します。
                    return ((TBL_DiskPartitionTableAdapter)TableAdapter).Enumerate(model);
                }
            );
        }

        /// <summary>
        ///  Enumerates the clean LUN list by the disk partition.<br />
        ///  ディスク・パーティションからクリーンLUNのリストを列挙します。
        /// </summary>
        /// <param name="model">
        ///  The machine object.<br />
        ///  マシン・オブジェクト
        /// </param>
        /// <param name="lunSize">
        ///  The LUN size.<br />
        ///  LUNサイズ
        /// </param>
        /// <returns>
        ///  The disk partition enumerator.<br />
        ///  ディスク・パーティションの列挙子
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///  The argument, the information of target of enumeration, was null.<br />
        ///  列挙対象のオブジェクトの情報を格納した引数がNULL値の場合にスローされます。
        /// </exception>
        /// <exception cref="DataAccessException">
        ///  A database access error, the relation destination of target was empty etc. was happened.<br />
        ///  データベースアクセスエラーが発生した場合、または関連先が空の場合などにスローされます。
        /// </exception>
        public IEnumerable<Model.DiskPartition> EnumerateCleanRdmLun(Model.Machine model, int lunSize)
        {
            return EnumerateModel<Model.DiskPartition>(
                delegate()
                {
                    // If the argument is null, then throw ArgumentNullException.
                    // 引数がNULL値の場合は、ArgumentNullExceptionをスローします。
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    // Initialize a general parameter.
                    // 汎用パラメータを初期化します。
                    int lunSizeRange = 10;
                    int power = 1024;

                    GeneralParameter parameterDao = Session.GetDao<GeneralParameter>();
                    ZenvoNor.Model.GeneralParameter range = parameterDao.Read("LunSizeRange");

                    if(range != null)
                    {
                        lunSizeRange = int.TryParse(range.Value, out lunSizeRange) ? lunSizeRange : 10;
                    }

                    // Lun size must be the multiple of LunSizeRange specified in General Parameter.
                    // Lun Sizeは汎用パラメータで定義したLunSizeRangeの倍数でなければいけない。
                    if (lunSize % lunSizeRange > 0)
                    {
                        throw new ArgumentInvalidException(Utility.GetMethodName(), Resource.IDM_INVALID_LUNSIZE, lunSizeRange);
                    }

                    // Return empty list when you can't find any LUNs
                    // 一致するLUNなどが見つからないときは、空のリストを返却
                    if (lunSize - lunSizeRange < 0 || lunSize <= 0)
                    {
                        return new List<Model.DiskPartition>();
                    }
                    // 'next' means next lowest RDM range of LunSize.
                    // 'next'場合はLunSizeの次に低いRDMの範囲を表す
                    int index = lunSize / lunSizeRange;
                    int rdmLowestLimit = lunSizeRange * index * power;
                    // Sizes are grouped into buckets lunSizeRange wide, and index is the bucket
                    // that holds lunSize. The limits are scaled by 1024 into partition-size units.
                    // With lunSizeRange 10 and lunSize 30, index is 3, the lower limit is 10 * 3 *
                    // 1024 = 30720 and the upper limit is (10 + 30) * 1024 = 40960.
                    int rdmHighestLimit = (lunSizeRange + lunSizeRange * index) * power;

                    List<Guid> findingDiskPartitions = new List<Guid>();
                    findingDiskPartitions = ((TBL_DiskPartitionTableAdapter)TableAdapter).EnumerateCleanRdmLunIds(model, rdmLowestLimit, rdmHighestLimit);

                    // Returns the disk partition.
                    // ディスク・パーティションを返却します。
                    return ((TBL_DiskPartitionTableAdapter)TableAdapter).EnumerateCleanRdmLun(findingDiskPartitions);
                }
            );
        }

        /// <summary>
        ///  Check whether specified RDM is in busy range or not.<br />
        ///  RDMが要求Rangeに該当するかチェック
        /// </summary>
        /// <param name="model">
        ///  The Rdm List object.<br />
        ///  Rdmリストのオブジェクト
        /// </param>
        /// <param name="tag">
        ///  RDM keyword.<br />
        ///  RDMのキーワード
        /// </param>
        /// <param name="lunSize">
        ///  RDM size
        /// </param>
        /// <returns>
        ///  Flag to show wether the matching process is succeeded or not.
        ///  マッチング処理結果のフラグ
        /// </returns>
        public bool IsMatchingLunRange(ZenvoNor.Model.DiskPartition model, string tag, int lunSize)
        {
            try
            {
                // If the argument is null, then throw ArgumentNullException.
                // 引数がNULL値の場合は、ArgumentNullExceptionをスローします。
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // Check wether the tag has been alloted to the specfied RDM or not.
                // 指定されたRDMにタグが割り当てられているかチェックする。
                if (tag != null && tag != string.Empty)
                {
                    string tagName = null;

                    // Check wether the tag has been alloted to the specfied RDM or not.
                    // 指定されたRDMにタグが割り当てられているかチェックする。
                    Tag tagDao = Session.GetDao<Tag>();

                    foreach (ZenvoNor.Model.Tag condTag in tagDao.Enumerate(model.Identifier))
                    {
                        if (condTag.Keyword == tag)
                        {
                            tagName = tag;
                            break;
                        }
                    }

                    if (tagName == null)
                    {
                        LogWriter.IsNull(Utility.GetMethodName(), "keyword");
                        // A missing keyword is logged and reported as no match instead of being
                        // thrown.
                        return false;
                    }
                }

                // Initialize a general parameter.
                // 汎用パラメータを初期化します。
                int lunSizeRange = 10;
                int power = 1024;

                GeneralParameter parameterDao = Session.GetDao<GeneralParameter>();
                ZenvoNor.Model.GeneralParameter range = parameterDao.Read("LunSizeRange");

                if (range != null)
                {
                    lunSizeRange = int.TryParse(range.Value, out lunSizeRange) ? lunSizeRange : 10;
                }
                // Return false when the size is below the smallest range.
                // サイズが最小の範囲を下回るときは、falseを返却
                if (lunSize - lunSizeRange * power < 0 || lunSize <= 0)
                {
                    return false;
                }
                // 'next' means next lowest RDM range of LunSize.
                // 'next'場合はLunSizeの次に低いRDMの範囲を表す
                int index = lunSize / (lunSizeRange * power);
                int rdmLowestLimit = lunSizeRange * index * power;
                // There is no multiple check here: lunSize is simply floored to its bucket. With
                // range 10 and lunSize 35000, index is 35000 / 10240 = 3, giving limits 30720 and
                // 40960. A partition of size 32768 then matches, while one of size 40960 does not.
                int rdmHighestLimit = (lunSizeRange + lunSizeRange * index) * power;

                if (model.Size >= rdmLowestLimit && model.Size < rdmHighestLimit)
                {
                    return true;
                }

                return false;
            }
            catch (SqlException exception)
            {
                // Throws DataAccessException when database access error is occurred.
                // データベースアクセスエラーが発生した場合は、DataAccessExceptionをスローします。
                throw new DataAccessException(
                    Utility.GetMethodName(),
                    ZenvoNor.ConfigurationManagement.Resource.IDM_SQLEXCEPTION_THROW,
                    exception,
                    exception.Number, exception.Message
                );
            }
        }

        /// <summary>
        ///  Enumerate Rdm that is created from the VM partition.
        /// </summary>
        /// <param name="model">
        ///  The VM partition object.<br />
        ///  仮想マシンのパーティション情報。
        /// </param>
        internal IEnumerable<ZenvoNor.Model.DiskPartition> EnumerateRdmFromVmPartition(ZenvoNor.Model.DiskPartition model)
        {
            // Check parameter.
            // パラメータをチェックします。
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            return ((TBL_DiskPartitionTableAdapter)TableAdapter).EnumerateRdmFromVmPartition(model);
        }
        #endregion

        public IEnumerable<Model.DiskPartition> Enumerate(DiskType type)
        {
           return EnumerateModel<Model.DiskPartition>(
               delegate()
                {
                    // Returns the disk partition.
                    // ディスク・パーティションを返却します。
                    return ((TBL_DiskPartitionTableAdapter)TableAdapter).Enumerate(type);
                }
            );
        }

        public IEnumerable<Model.DiskPartition> Enumerate(Model.ServerGroup model)
        {
            return EnumerateModel<Model.DiskPartition>(
                delegate()
                {
                    // If the argument is null, then throw ArgumentNullException.
                    // 引数がNULL値の場合は、ArgumentNullExceptionをスローします。
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    // Returns the disk partition.
                    // ディスク・パーティションを返却します。
                    return ((TBL_DiskPartitionTableAdapter)TableAdapter).Enumerate(model.Identifier);
                }
            );
        }

        public void Connect(
            Model.ServerGroup group,
            Model.DiskPartition partition,
            Model.LogicalDiskRelation relation)
        {
            ModifyModel(delegate()
            {
                // If the argument is null, then throw ArgumentNullException.
                // 引数がNULL値の場合は、ArgumentNullExceptionをスローします。
                Utility.ThrowNullException(Utility.GetMethodName(), group, "group");
                Utility.ThrowNullException(Utility.GetMethodName(), partition, "partition");
                Utility.ThrowNullException(Utility.GetMethodName(), relation, "relation");

                // Set parameters to the logical disk relation object.
                // 論理ディスクリレーションのパラメータを設定します。
                relation.ParentId = group.Identifier;
                relation.DiskPartitionId = partition.Identifier;

                // Initialize a data access class of logical disk relation.
                // 論理ディスクリレーションのデータアクセスクラスを初期化します。
                LogicalDiskRelation logicalDiskRelationDao = Session.GetDao<LogicalDiskRelation>();

                // Connect the server group and disk partition.
                // サーバ・グループとディスク・パーティションを関連付けます。
                logicalDiskRelationDao.Create(relation);
            }
            );
        }

        public void Disconnect(Model.ServerGroup model, IEnumerable<Model.DiskPartition> list)
        {
            ModifyModel(delegate()
            {
                // If the argument is null, then throw ArgumentNullException.
                // 引数がNULL値の場合は、ArgumentNullExceptionをスローします。
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                // Initialize a data access class of logical disk relation.
                // 論理ディスクリレーションのデータアクセスクラスを初期化します。
                LogicalDiskRelation logicalDiskRelationDao = Session.GetDao<LogicalDiskRelation>();

                // Disconnect the server group and disk partition.
                // サーバ・グループからディスク・パーティションの関連付けを解除します。
                foreach (Model.DiskPartition partition in list)
                {
                    ZenvoNor.Model.LogicalDiskRelation relation
                        = new ZenvoNor.Model.LogicalDiskRelation(
                            model.Identifier, partition.Identifier);
                    logicalDiskRelationDao.Delete(relation);
                }
            }
            );
        }


        /// <summary>
        ///  Enumerates the datastore list related disk volume.<br />
        ///  ディスク・ボリュームと関連する仮想マシン用データストアのリストを列挙します。
        /// </summary>
        /// <param name="model">
        ///  The disk volume object.<br />
        ///  ディスク・ボリュームのオブジェクト
        /// </param>
        /// <returns>
        ///  The datastore list enumerator.<br />
        ///  仮想マシン用データストアのリストの列挙子
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///  The argument, the information of target of enumeration, was null.<br />
        ///  列挙対象のオブジェクトの情報を格納した引数がNULL値の場合にスローされます。
        /// </exception>
        /// <exception cref="DataAccessException">
        ///  A database access error, the relation destination of target was empty etc. was happened.<br />
        ///  データベースアクセスエラーが発生した場合、または関連先が空の場合などにスローされます。
        /// </exception>
        /// <exception cref="ArgumentInvalidException">
        ///  Disk array is not set to requested disk volume.<br />
        ///  要求されたストレージのボリューム情報にディスクアレイが登録されていません。
        /// </exception>
        public IEnumerable<Model.DiskPartition> EnumerateDatastoreByStorageVolume(Model.DiskVolume model)
        {
            return EnumerateModel<Model.DiskPartition>(
                delegate()
                {
                    // If the argument is null, then throw ArgumentNullException.
                    // 引数がNULL値の場合は、ArgumentNullExceptionをスローします。
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    // If the DiskArrayId has been registered with the Empty Guid, then throw ArgumentInvalidException.
                    // DiskArrayId は空Guidで登録されていれば、ArgumentInvalidExceptionをスローします。
                    if (Guid.Empty.Equals(model.DiskArrayId))
                    {
                        throw new ArgumentInvalidException(
                            Utility.GetMethodName(), Resource.IDM_INVALID_VALUE, model.Name);
                    }
                    // Returns the disk partition.
                    // ディスク・パーティションを返却します。
                    return ((TBL_DiskPartitionTableAdapter)TableAdapter).EnumerateDatastoreByStorageVolume(model);
                }
            );
        }
    }
}
