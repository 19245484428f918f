/*
 * Reads the disk partition details of a machine's boot disk with a hand-built SQL join, for
 * callers inside this assembly. The public Enumerate builds a parameterized command and hands it
 * to the private iterator, which turns each row into a detail model. A volume row without a
 * partition still yields a model, but with no DiskPartition attached. The shared
 * ExtendedParameterFlag decides whether each partition is read together with its extended
 * parameters.
 */
namespace ZenvoNor.ConfigurationManagement.Dao
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Text;
    using ZenvoNor.ConfigurationManagement.Adapter;
    using ZenvoNor.Model;
    [HasAdapterAttribute(false)]
    public class DiskPartitionDetail
    {
        /// <summary>
        /// セッションへの参照
        /// </summary>
        private Transaction m_Session;
        /// <summary>
        /// セッションへの参照
        /// </summary>
        private Transaction Session
        {
            get
            {
                return m_Session;
            }
        }
        /// <summary>
        /// ディスクパーティションの拡張パラメータを取得するか
        /// </summary>
        /// <remarks>多数行をまとめて取得する場合、N+1問題を回避するため、false にしたい場合がある</remarks>
        public virtual bool ExtendedParameterFlag
        {
            get
            {
                return this.m_ExtendedParameterFlag;
            }
            set
            {
                this.m_ExtendedParameterFlag = value;
            }
        }
        /// <summary>
        /// 拡張パラメータDAOを取得する
        /// </summary>
        public ExtendedParameter ExtendedParameterDao
        {
            get
            {
                // When the flag is off, null is returned and passed on at the DiskPartition read
                // below in place of a DAO.
                if (!this.ExtendedParameterFlag)
                {
                    return null;
                }
                // A new DAO is requested from the session on every read of this property, so it is
                // tied to the same Transaction as this object.
                return Session.GetDao<ExtendedParameter>();
            }
        }
        /// <summary>
        /// ディスクパーティション詳細の拡張パラメータを取得するか
        /// </summary>
        protected bool m_ExtendedParameterFlag = true;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="session">セッション情報</param>
        internal DiskPartitionDetail(Transaction session)
        {
            m_Session = session;
        }
        /// <summary>
        /// ディスクパーティション詳細の列挙（機器）
        /// </summary>
        /// <param name="model">機器</param>
        /// <returns>ディスクパーティション詳細のコレクション</returns>
        internal IEnumerable<ZenvoNor.Model.DiskPartitionDetail> Enumerate(ZenvoNor.Model.Machine model)
        {
            try
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                SqlCommand command = Utility.CreateQuery(Session);
                StringBuilder cmd = new StringBuilder();
                // ブートディスクのパーティションを取得
                cmd.AppendFormat("SELECT DISTINCT ");
                // Controller type, volume type and volume identifier are aliased, so the only
                // unaliased Identifier column is TBL_DiskPartition.Identifier, which the reader
                // checks later.
                cmd.AppendFormat("TBL_DiskPartition.*, TBL_DiskVolumeRelation.Lun, TBL_DiskController.BusNumber, TBL_DiskController.Type AS ControllerType, TBL_DiskController.Uuid, TBL_DiskVolume.Type AS VolumeType, TBL_DiskVolume.Identifier AS VolumeId ");
                cmd.AppendFormat("FROM ");
                cmd.AppendFormat("TBL_DiskControllerRelation INNER JOIN ");
                // A controller is reached from the machine through a shared parts group:
                // controller relation to parts group, then the same parts group to the machine.
                // DISTINCT collapses duplicate rows if they share more than one group.
                cmd.AppendFormat("TBL_PartsGroupRelation ON TBL_DiskControllerRelation.TargetId = TBL_PartsGroupRelation.TargetId INNER JOIN ");
                cmd.AppendFormat("TBL_PartsGroupRelation AS TBL_PartsGroupRelation_1 ON ");
                cmd.AppendFormat("TBL_PartsGroupRelation.PartsGroupId = TBL_PartsGroupRelation_1.PartsGroupId INNER JOIN ");
                cmd.AppendFormat("TBL_Machine ON TBL_PartsGroupRelation_1.TargetId = TBL_Machine.Identifier INNER JOIN ");
                cmd.AppendFormat("TBL_DiskController ON TBL_DiskControllerRelation.DiskControllerId = TBL_DiskController.Identifier INNER JOIN ");
                cmd.AppendFormat("TBL_DiskVolumeRelation ON TBL_DiskController.Identifier = TBL_DiskVolumeRelation.TargetId INNER JOIN ");
                // The LEFT OUTER JOIN keeps volumes that have no partition, with every partition
                // column NULL.
                cmd.AppendFormat("TBL_DiskVolume ON TBL_DiskVolumeRelation.DiskVolumeId = TBL_DiskVolume.Identifier LEFT OUTER JOIN ");
                cmd.AppendFormat("TBL_DiskPartition ON TBL_DiskVolume.Identifier = TBL_DiskPartition.DiskVolumeId ");
                cmd.AppendFormat("WHERE ");
                cmd.AppendFormat("(TBL_Machine.Identifier = @MachineIdentifier) ");
                // The machine identifier is bound as a parameter and not put into the SQL text.
                command.Parameters.AddWithValue("@MachineIdentifier", model.Identifier);
                cmd.AppendFormat("AND (TBL_DiskController.Number = 0) ");
                cmd.AppendFormat("AND (TBL_DiskController.Type <> 0)");
                command.CommandText = cmd.ToString();
                return Enumerate(command);
            }
            catch (SqlException e)
            {
                // Only SqlExceptions raised inside this try are wrapped, carrying the SQL error
                // number and message.
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }
        /// <summary>
        /// ディスクパーティション詳細の列挙
        /// </summary>
        /// <param name="command">クエリ情報</param>
        /// <returns>ディスクパーティション詳細のコレクション</returns>
        private IEnumerable<ZenvoNor.Model.DiskPartitionDetail> Enumerate(SqlCommand command)
        {
            // Because this is an iterator, the query runs only once the caller starts enumerating.
            // The reader stays open until the loop ends or the enumerator is disposed.
            using (var reader = Utility.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    var model = Utility.ReaderToModel<ZenvoNor.Model.DiskPartitionDetail>(reader, null);
                    var ordinal = reader.GetOrdinal("Identifier");
                    // A NULL partition Identifier comes from the outer join. It means the volume
                    // has no partition, so the model is returned with only its controller and
                    // volume fields.
                    if (reader.IsDBNull(ordinal))
                    {
                        yield return model;
                        continue;
                    }
                    // The partition is read from the same row, with extended parameters only if
                    // the flag allowed a DAO.
                    model.DiskPartition = ZenvoNor.ConfigurationManagement.Adapter.ModelReader.DiskPartition(reader, this.ExtendedParameterDao);
                    yield return model;
                }
            }
        }
    }
}
