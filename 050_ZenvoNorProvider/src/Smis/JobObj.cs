/*
 * Wraps a CIM_ConcreteJob instance and exposes its state fields and the volumes and targets the
 * job works on. Instances come from SMISObjectBase.GetInstance. The enumerators look up
 * association elements in the client's relation table and follow them with AssociatorsOf. The
 * static overloads load the job by instance name first and then run the same instance enumerators.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.WBEM;
using ZenvoNor.WBEM.Storage;
using ZenvoNor.Provider.Smis;

namespace ZenvoNor.Provider.Smis
{
    using ElementType = ZenvoNor.WBEM.Storage.ElementType;
    /// <summary>
    /// Holds job status read from the array; the status fields are plain strings with no parsing
    /// here.
    /// </summary>
    class JobObj : SMISObjectBase
    {
        /// <summary>
        /// WBEMオブジェクト名
        /// </summary>
        new public const string CIM_NAME = "CIM_ConcreteJob";

        //===========================================================+
        // プロパティ定義											|
        //===========================================================+
        /// <summary>
        /// WBEMオブジェクト名
        /// </summary>
        public override string CIM_CLASS_NAME { get { return CIM_NAME; } }
        /// <summary>
        /// Job実行状態
        /// </summary>
        public int JobState = 0;
        /// <summary>
        /// 完了率
        /// </summary>
        public int PercentComplete = 0;
        /// <summary>
        /// Remains null when the instance does not supply the property.
        /// </summary>
        public String Description = null;
        public String ErrorCode = null;
        public String OperationalStatus = null;
        public String ErrorDescription = null;
        public String StatusDescriptions = null;

        /// <summary>
        /// ﾃﾞﾌｫﾙﾄ・ｺﾝｽﾄﾗｸﾀ
        /// </summary>
        public JobObj()
        {

        }

        /// <summary>
        /// インスタンス名で指定したオブジェクトを取得する。
        /// </summary>
        new public static JobObj GetInstance(WbemStorageClient client, object instanceName)
        {
            // Hides the base GetInstance with a JobObj-typed version so callers need no cast.
            return SMISObjectBase.GetInstance<JobObj>(client, instanceName);
        }

        /// <summary>
        /// Jobで使用されているボリュームを列挙する
        /// </summary>
        public IEnumerable<StorageVolumeObj> EnumerateStorageVolume()
        {
            // JOB_STORAGEVOLUME selects the association elements that tie a job to its storage
            // volumes.
            ElementList elements = Client.CimRelation.GetElement(ElementType.JOB_STORAGEVOLUME);
            return AssociatorsOf<StorageVolumeObj>("CIM_StorageVolume", elements);
        }

        /// <summary>
        /// Jobで使用されているボリュームを列挙する
        /// </summary>
        public static IEnumerable<StorageVolumeObj> EnumerateStorageVolume(WbemStorageClient client, INSTANCENAME instanceName)
        {
            // Each call first fetches the job instance and then queries its associators, so it
            // costs two round trips.
            JobObj tmp = JobObj.GetInstance(client, instanceName);
            return tmp.EnumerateStorageVolume();
        }

        /// <summary>
        /// Jobで使用されているターゲットを列挙する
        /// </summary>
        public IEnumerable<ProtocolControllerObj> EnumerateProtocolController()
        {
            // JOB_TARGET selects the associations between the job and its protocol controllers.
            ElementList elements = Client.CimRelation.GetElement(ElementType.JOB_TARGET);
            return AssociatorsOf<ProtocolControllerObj>("CIM_ProtocolController", elements);
        }

        /// <summary>
        /// Jobで使用されているターゲットを列挙する
        /// </summary>
        public static IEnumerable<ProtocolControllerObj> EnumerateProtocolController(WbemStorageClient client, INSTANCENAME instanceName)
        {
            // Same fetch-then-enumerate pattern as the static volume overload.
            JobObj tmp = JobObj.GetInstance(client, instanceName);
            return tmp.EnumerateProtocolController();
        }
    }
}
