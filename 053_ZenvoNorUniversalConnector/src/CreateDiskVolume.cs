/*
 * Builds one action order that creates a disk volume from a storage profile. ValidateParameter
 * sets isSetIOPS only when the profile's extended parameters contain "IOPS", and then requires any
 * LimitEnable, ReservationEnable or LimitReport entry to be non-empty. GetActionOrder requires at
 * least one managed disk array. When IOPS is given with a target array, it also requires the IOPS
 * capability and the Hitachi manufacturer. A StoragePoolTag entry chooses an optimized bind
 * instead of a plain bind. The log step that follows can write a StoragePoolIdentifier back into
 * the same profile, so the profile is changed both before and after the order is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.UniversalConnector
{
    using StorageProfile = ZenvoNor.Model.StorageProfile;
    using System.Collections.Generic;
    using System.Globalization;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Core;
    using ZenvoNor.Model;
    using DiskArray = ZenvoNor.Model.DiskArray;
    using StoragePool = ZenvoNor.Model.StoragePool;

    /// <summary>
    /// ディスクボリュームのジョブオペレーションクラスです。
    /// </summary>
    internal class CreateDiskVolume : JobOperation<string>
    {
        /// <summary>
        /// ストレージプロパティのキー
        /// </summary>
        private const string storageProfileKey = "storageProfile";
        
        /// <summary>
        /// CPTタグ
        /// </summary>
        private const string STORAGEPOOL_TAG = "StoragePoolTag";
        
        /// <summary>
        /// ジョブオペレーションのコンストラクタで渡されたストレージプロファイルを保持
        /// </summary>
        private StorageProfile sourceStorageProfile;

        /// <summary>
        /// IOPS設定の有無
        /// </summary>
        private bool isSetIOPS = false;

        /// <summary>
        /// 認可レベルを表すプロパティです。
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Administrators;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="storageProfile">ストレージプロファイル</param>
        public CreateDiskVolume(StorageProfile storageProfile)
        {
            // The profile is kept both in ParameterList and in the field, and the field's object
            // is changed later by GetActionOrder and the log builder.
            this.ParameterList[storageProfileKey] = storageProfile;
            this.sourceStorageProfile = storageProfile;
        }

        /// <summary>
        /// transactionを開始する前の冒頭で実施する。
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            // IOPS設定のパラメータチェック
            if (!this.sourceStorageProfile.ExtendedParameters.ContainsKey("IOPS"))
            {
                return;
            }
            else
            {
                this.isSetIOPS = true;
            }
            // Each of these entries is optional, but one that is present must have a non-empty
            // value.
            if (sourceStorageProfile.ExtendedParameters.ContainsKey("LimitEnable")
                && string.IsNullOrEmpty(this.sourceStorageProfile.ExtendedParameters["LimitEnable"]))
            {
                throw new ArgumentException(Resource.ArgumentExceptionMessageSpecifyNotValue);
            }
            if (sourceStorageProfile.ExtendedParameters.ContainsKey("ReservationEnable")
                && string.IsNullOrEmpty(this.sourceStorageProfile.ExtendedParameters["ReservationEnable"]))
            {
                throw new ArgumentException(Resource.ArgumentExceptionMessageSpecifyNotValue);
            }
            if (sourceStorageProfile.ExtendedParameters.ContainsKey("LimitReport")
                && string.IsNullOrEmpty(this.sourceStorageProfile.ExtendedParameters["LimitReport"]))
            {
                throw new ArgumentException(Resource.ArgumentExceptionMessageSpecifyNotValue);
            }
        }

        /// <summary>
        /// アクションオーダーを取得します。
        /// </summary>
        /// <returns>アクションオーダー</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            // IOPS設定をするかどうかのチェック
            bool isDisperseSettingEnabled = false;
            List<ActionOrder> actionOrders = new List<ActionOrder>();
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // ストレージシステムのチェック
                var arrays = new List<DiskArray>(session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskArray>().Enumerate(ManagedStatus.Managing));
                // At least one array with Managing status must exist, whether or not the profile
                // names a target array.
                if (arrays.Count == 0)
                {
                    throw new ExecuteException(Resource.ExecuteExceptionStorageSystemNotFound);
                }

                // 能力フラグでIOPS設定をするかどうかをチェック
                if (sourceStorageProfile.TargetGuid != Guid.Empty && this.isSetIOPS)
                {
                    // TargetGuidが存在しているか確認
                    ZenvoNor.ConfigurationManagement.Dao.DiskArray diskArrayDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskArray>();
                    // The array is checked only when both a target array and IOPS are given; an
                    // unknown target then fails with "not found".
                    DiskArray diskArray = diskArrayDao.Read(sourceStorageProfile.TargetGuid);
                    if (diskArray == null)
                    {
                        throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DiskArray"));
                    }

                    ManufacturerId manufacturerId = ManufacturerId.Unknown;
                    // A failed parse leaves the out value at the enum default, so it is set back
                    // to Unknown; an unparsed manufacturer then fails the Hitachi check below.
                    if (!Enum.TryParse(diskArray.Manufacturer, out manufacturerId))
                    {
                        manufacturerId = ManufacturerId.Unknown;
                    }

                    // 能力フラグの確認
                    isDisperseSettingEnabled = diskArray.UsesCapability.HasFlag(StorageCapability.IopsConfiguration);
                    // Both conditions are needed: an array with the capability but another
                    // manufacturer, or a Hitachi array without the capability, is rejected.
                    if (!isDisperseSettingEnabled || manufacturerId != ManufacturerId.Hitachi)
                    {
                        // 能力フラグの設定がない、またはメーカが日立でない場合はエラー
                        throw new ExecuteException(Resource.ExecuteExceptionNotUsed);
                    }
                }
            }

            string strTag = null;
            // Any StoragePoolTag entry, even an empty one, sends the order down the optimized bind
            // path below.
            if (sourceStorageProfile.ExtendedParameters.ContainsKey(STORAGEPOOL_TAG))
            {
                //CPT処理
                strTag = sourceStorageProfile.ExtendedParameters[STORAGEPOOL_TAG];
            }

            //ｽﾄﾚｰｼﾞﾌﾟﾛﾌｧｲﾙにIOPS設定用のステータスを追加
            if (!this.isSetIOPS)
            {
                // When no IOPS was given, the profile gets "IOPS" set to "UPDATE" and both Limit
                // and Reservation are set to zero before the order is built.
                this.sourceStorageProfile.ExtendedParameters.Add("IOPS", "UPDATE");
                this.sourceStorageProfile.Limit = 0;
                this.sourceStorageProfile.Reservation = 0;
            }

            int i = 0;
            ActionOrder actionOrder = null;
            // A null tag builds a plain bind order; any tag builds an optimized bind with
            // StoragePoolSelectAlgorithm.None.
            if (strTag == null)
            {
                actionOrder = ActionOrder.BindDiskVolumeOrder(System.Guid.Empty, i, sourceStorageProfile);
            }
            else
            {
                actionOrder = ActionOrder.OptimizedBindDiskVolumeOrder(System.Guid.Empty, i, sourceStorageProfile, StoragePoolSelectAlgorithm.None);
            }

            // A second transaction is opened only to build the log text, after the order already
            // exists.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                actionOrder.Description += this.getDiskVolumeLogString(
                                                    this.Culture,
                                                    session,
                                                    sourceStorageProfile.TargetGuid, 
                                                    sourceStorageProfile.PoolId,
                                                    sourceStorageProfile.Name,
                                                    sourceStorageProfile.Size,
                                                    sourceStorageProfile.DiskType,
                                                    strTag);
            }
            
            actionOrder.Condition = PolicyActionCondition.Immediate.ToString();
            actionOrders.Add(actionOrder);

            return actionOrders.ToArray();
        }

        /// <summary>
        /// ジョブの実行結果したジョブIDを取得します。
        /// </summary>
        /// <param name="job">ジョブ</param>
        /// <returns>ジョブID</returns>
        protected override string GetResult(Job job)
        {
            // 非同期はジョブIDで返却
            if (this.IsSync && job.GetActionFrame().Length > 0)
            {
                // A synchronous run rethrows the exception from frame 0 if there is one;
                // otherwise, and in every asynchronous run, the job ID is returned.
                Exception exception = job.GetActionFrame()[0].HappenedException;
                if (exception != null)
                {
                    throw exception;
                }
            }
            return job.JobId;
        }

        /// <summary>
        /// ログのストレージの情報を取得
        /// </summary>
        /// <param name="Culture">カルチャ</param>
        /// <param name="session">セッション</param>
        /// <param name="arrayId">ストレージシステムのGUID</param>
        /// <param name="poolId">プールID</param>
        /// <param name="volumeName">ボリューム名</param>
        /// <param name="volumeSize">ボリュームサイズ</param>
        /// <param name="diskType">ディスク形式</param>
        /// <param name="strTag">検索条件のタグ</param>
        /// <returns>ストレージ情報の文字列</returns>
        private string getDiskVolumeLogString(CultureInfo Culture, Transaction session, Guid arrayId, string poolId, string volumeName, int volumeSize, DiskType diskType, string strTag)
        {
            ZenvoNor.ConfigurationManagement.Dao.DiskArray diskArrayDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskArray>();
            DiskArray diskArray = diskArrayDao.Read(arrayId);
            if (diskArray == null)
            {
                // A missing array becomes a placeholder with an empty name, and that empty name
                // later selects the tag format that leaves the array out.
                diskArray = new DiskArray() { Identifier = arrayId, Name = "" };
            }

            string diskVolName = "---";
            if (!string.IsNullOrEmpty(volumeName))
            {
                diskVolName = volumeName;
            }

            if (strTag == null)
            {
                // A disk type with either the Virtual or the ThinProvisioning bit counts as
                // virtual when choosing a pool.
                bool isVirtual = ((diskType & DiskType.Virtual) != 0 || (diskType & DiskType.ThinProvisioning) != 0);

                string poolName = "";
                ZenvoNor.ConfigurationManagement.Dao.StoragePool storagePoolDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.StoragePool>();
                foreach (var obj in storagePoolDao.Enumerate(diskArray, poolId))
                {
                    // The first pool is always taken, and a later pool replaces it only if it is
                    // Hda when virtual or not Hda when not virtual. For example, a non-virtual
                    // disk with pools [Hda, non-Hda] ends on the non-Hda pool.
                    if (poolName != "" && ((!isVirtual || obj.Type != StoragePoolType.Hda) && (isVirtual || obj.Type == StoragePoolType.Hda)))
                    {
                        continue;
                    }

                    // The pool name is used if set, otherwise its PoolId, always with a leading
                    // slash.
                    poolName = "/" + (!string.IsNullOrEmpty(obj.Name) ? obj.Name : obj.PoolId);

                    // Cpt指定をなしの場合、IOPS分散設定に使用するため取得，セットする
                    this.sourceStorageProfile.ExtendedParameters["StoragePoolIdentifier"] = obj.Identifier.ToString();
                }
                // For example, array "AR1", pool "P1" and volume "vol1" give " ([AR1/P1]
                // vol1(<size>GB))", with the converted size shown to two decimals.
                return string.Format(" ([{0}{1}] {2}({3}GB))", diskArray.Name, poolName, diskVolName, StorageUtility.ConvertVolumeSize(volumeSize).ToString("F2"));
            }
            else
            {
                // With a tag, the pool lookup is skipped and no StoragePoolIdentifier is written.
                if (diskArray.Name == "")
                {
                    return string.Format(" ([Tag({0})] {1}({2}GB))", strTag, diskVolName, StorageUtility.ConvertVolumeSize(volumeSize).ToString("F2"));
                }
                else
                {
                    return string.Format(" ([{0}] [Tag({1})] {2}({3}GB))", diskArray.Name, strTag, diskVolName, StorageUtility.ConvertVolumeSize(volumeSize).ToString("F2"));
                }
            }
        }

    }
}
