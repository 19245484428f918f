/*
 * Modifies one storage pool of a disk array through a single job order built from the caller's
 * storage profile. ValidateParameter checks the target array id and parses the pool identifier
 * into poolId. When an IOPS parameter is given, it also checks the tuning values and sets
 * isSetIOPS. GetActionOrder relies on both fields, so validation must run first. It then reads the
 * array and pool, refuses IOPS tuning where the array lacks support, and builds the order.
 * GetResult returns the job id or rethrows the first frame's exception on a synchronous run.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using DiskArray = ZenvoNor.Model.DiskArray;
using StoragePool = ZenvoNor.Model.StoragePool;

namespace ZenvoNor.UniversalConnector
{
    /// <summary class="UpdateStoragePool">
    /// This is the class for Updatestoragepool request.
    /// </summary>
    internal class UpdateStoragePool : JobOperation<string>
    {
        /// <summary>
        /// Storage profile key
        /// </summary>
        private const string storageProfileKey = "storageProfile";

        /// <summary>
        /// key of property about IOPS
        /// </summary>
        private const string IOPS_PARAM = "IOPS";

        /// <summary>
        /// key of property about Pool
        /// </summary>
        private const string IOPS_PARAM_POOL_IDENTIFIER = "StoragePoolIdentifier";

        /// <summary>
        /// key of property about IOPS
        /// </summary>
        private const string IOPS_PARAM_IOPS_GUIDE = "IOPSGuide";

        /// <summary>
        /// key of property about LIMIT
        /// </summary>
        private const string IOPS_PARAM_LIMIT_ENABLE = "LimitEnable";

        /// <summary>
        /// key of property about RESAVATION
        /// </summary>
        private const string IOPS_PARAM_RESAVATION_ENABLE = "ReservationEnable";

        /// <summary>
        /// key of property about IOPS
        /// </summary>
        private const string IOPS_PARAM_RESAVATION_THRESHOLD = "ReservationControlThreshold";

        /// <summary>
        /// key of property about LIMIT
        /// </summary>
        private const string IOPS_PARAM_LIMIT_DEFAULT = "LimitDefault";

        /// <summary>
        /// key of property about RESAVATION
        /// </summary>
        private const string IOPS_PARAM_RESAVATION_DEFAULT = "ReservationDefault";

        /// <summary>
        /// Target storage profile
        /// </summary>
        private StorageProfile sourceStorageProfile;

        /// <summary>
        /// flag list of storage profile
        /// </summary>
        private bool isSetIOPS;

        /// <summary>
        /// Target Guid
        /// </summary>
        private Guid poolId;

        /// <summary>
        /// authority
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.OPERATION; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="storageProfile">Target storage profile</param>
        public UpdateStoragePool(StorageProfile storageProfile)
        {
            // The profile is kept both in ParameterList, under storageProfileKey, and in the field
            // that the checks and the order use.
            this.ParameterList[storageProfileKey] = storageProfile;
            this.sourceStorageProfile = storageProfile;
        }

        /// <summary>
        /// Static argument checking
        /// </summary>
        protected override void ValidateParameter()
        {
            // Argument type check
            base.ValidateParameter();

            // ターゲットのIDがnullまたはEmptyの場合はExceptionにする。
            if (sourceStorageProfile.TargetGuid == Guid.Empty)
            {
                // An empty target leaves no disk array to read, so it is refused before any
                // database work.
                throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessage, "DiskArray"));
            }

            // The pool identifier is required even when no IOPS values are given, because
            // GetActionOrder always reads the pool by poolId.
            if (!sourceStorageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_POOL_IDENTIFIER))
            {
                throw new ArgumentException(Resource.ArgumentExceptionMessageSpecifyNotValue);
            }

            // StoragePool
            if (sourceStorageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_POOL_IDENTIFIER)
                && !Guid.TryParse(sourceStorageProfile.ExtendedParameters[IOPS_PARAM_POOL_IDENTIFIER], out this.poolId))
            {
                // On success TryParse writes straight into poolId; a value such as "abc" fails and
                // throws here.
                throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessage, "StoragePool"));
            }

            // IOPSチューニング
            if (sourceStorageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM))
            {
                // The flag is set before the value check, but a wrong value throws at once, so
                // GetActionOrder only sees the flag after "UPDATE" was given.
                this.isSetIOPS = true;

                // The comparison is exact and case-sensitive, so "update" is refused.
                if (sourceStorageProfile.ExtendedParameters[IOPS_PARAM] != "UPDATE")
                {
                    throw new ArgumentException(
                        string.Format(Culture, Resource.ArgumentExceptionMessageInputDataIsInvalid, IOPS_PARAM));
                }

                if (sourceStorageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_LIMIT_ENABLE))
                {
                    // An enable flag that is present must carry some text; its content is not
                    // checked here.
                    if (string.IsNullOrEmpty(sourceStorageProfile.ExtendedParameters[IOPS_PARAM_LIMIT_ENABLE]))
                    {
                        throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotValue));
                    }
                }

                if (sourceStorageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_RESAVATION_ENABLE))
                {
                    if (string.IsNullOrEmpty(sourceStorageProfile.ExtendedParameters[IOPS_PARAM_RESAVATION_ENABLE]))
                    {
                        throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotValue));
                    }
                }

                // Starts at 0 so an absent IOPSGuide passes the range check below. "-5" parses but
                // then fails that check, and "1e3" does not parse as a long, so it throws.
                long iops = 0;
                if (sourceStorageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_IOPS_GUIDE)
                    && !long.TryParse(sourceStorageProfile.ExtendedParameters[IOPS_PARAM_IOPS_GUIDE], out iops))
                {
                    throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessage, IOPS_PARAM_IOPS_GUIDE));
                }

                if (iops < 0)
                {
                    throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessage, IOPS_PARAM_IOPS_GUIDE));
                }

                // Each of the three settings below must parse as an int when present. The parsed
                // number is thrown away, so only the format is checked: "50" passes and "50%"
                // throws.
                int value;
                if (sourceStorageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_RESAVATION_THRESHOLD)
                    && !int.TryParse(sourceStorageProfile.ExtendedParameters[IOPS_PARAM_RESAVATION_THRESHOLD], out value))
                {
                    throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessage, IOPS_PARAM_RESAVATION_THRESHOLD));
                }

                if (sourceStorageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_LIMIT_DEFAULT)
                    && !int.TryParse(sourceStorageProfile.ExtendedParameters[IOPS_PARAM_LIMIT_DEFAULT], out value))
                {
                    throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessage, IOPS_PARAM_LIMIT_DEFAULT));
                }

                if (sourceStorageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_RESAVATION_DEFAULT)
                    && !int.TryParse(sourceStorageProfile.ExtendedParameters[IOPS_PARAM_RESAVATION_DEFAULT], out value))
                {
                    throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessage, IOPS_PARAM_RESAVATION_DEFAULT));
                }
            }
        }

        /// <summary>
        /// Acquisition of execution order information
        /// </summary>
        /// <returns></returns>
        protected override ActionOrder[] GetActionOrder()
        {
            string storageStr = "";

            // ディスクアレイ
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                // Daoを取得
                Dao.DiskArray diskArrayDao = tran.GetDao<Dao.DiskArray>();

                // ディスクアレイを取得
                DiskArray diskArray = diskArrayDao.Read(this.sourceStorageProfile.TargetGuid);

                // Validation checked only formats, so the existence of the array and of the pool
                // is checked here, and each missing one throws with its own name.
                if (diskArray == null)
                {
                    throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DiskArray"));
                }

                // Daoを取得
                Dao.StoragePool storagePoolDao = tran.GetDao<Dao.StoragePool>();

                // ストレージプールを取得
                StoragePool pool = storagePoolDao.Read(this.poolId);

                if (pool == null)
                {
                    throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "StoragePool"));
                }

                // Builds a label such as "[ArrayA/PoolB]", falling back to the pool's PoolId when
                // its name is empty; the label is later appended to the order's description.
                storageStr = string.Format("[{0}/{1}]", diskArray.Name, (string.IsNullOrEmpty(pool.Name) ? pool.PoolId : pool.Name));

                if (this.isSetIOPS)
                {
                    ManufacturerId manufacturerId;
                    // A manufacturer string that does not match the enum falls back to the enum
                    // default instead of failing.
                    if (!Enum.TryParse(diskArray.Manufacturer, out manufacturerId))
                    {
                        manufacturerId = default(ManufacturerId);
                    }

                    // I-Storageの場合はIOPSチューニングは処理を行わない。
                    if ((diskArray.UsesCapability & StorageCapability.CAPABILITY_SBOD_IOPSTUNING) != StorageCapability.CAPABILITY_SBOD_IOPSTUNING
                        || manufacturerId != ManufacturerId.VIRTUALSTORE)
                    {
                        // IOPS tuning needs both the IOPS tuning bit in UsesCapability and the
                        // VIRTUALSTORE manufacturer; if either is missing, this throws.
                        throw new ExecuteException(Resource.ExecuteExceptionNotUsed);
                    }
                }
            }

            List<ActionOrder> retList = new List<ActionOrder>();

            // フレーム 1フレーム1巡するごとに0始まりの連番で1増やす
            int frame = 0;

            // オーダの作成
            ActionOrder order = ActionOrder.ModifyStoragePoolOrder(Guid.Empty, frame, this.sourceStorageProfile);
            // Exactly one order is built, in frame 0, and it carries the whole storage profile,
            // including any IOPS parameters.
            order.Description += storageStr;
            order.Condition = PolicyActionCondition.GROUP_OPERATION.ToString();
            retList.Add(order);

            return retList.ToArray();
        }

        /// <summary>
        /// Generate API return value
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        protected override string GetResult(Job job)
        {
            // This checks the request's own IsSync rather than the job's, and only the first
            // frame's exception is rethrown.
            if (this.IsSync && job.GetActionFrame().Length > 0)
            {
                Exception ex = job.GetActionFrame()[0].HappenedException;
                if (ex != null)
                {
                    throw ex;
                }
            }

            return job.JobId;
        }
    }
}
