/*
 * Detaches one custom object from a list of resources as an admin-only operation that records an
 * event. The constructor stores both ids in ParameterList, and InvokeImpl reads them back. Under a
 * lock on the server type, it opens a transaction, checks that the object exists, and removes each
 * requested relation. It commits once at the end and then writes an event history entry naming the
 * object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 契約の依存関係（CustomObject/Resource）を解除する操作契約です。
    /// </summary>
    class DisconnectTargetResource : OperationContract<string>
    {
        /// <summary>
        /// CustomObject IDを格納している、ParameterListのキーです。
        /// </summary>
        private const string KEY_CUSTOMOBJECT_ID = "customObjectId";

        /// <summary>
        /// Resource IDを格納している、ParameterListのキーです。
        /// </summary>
        private const string KEY_RESOUECE_ID = "resourceIds";

        /// <summary>
        /// このオペレーションを実行できるアカウント種別を取得します。
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Admin; }
        }

        /// <summary>
        /// イベント使用から <c>true</c> を返します。
        /// </summary>
        protected override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// ターゲットリソースとターゲットを解除するオペレーションのインスタンスを初期化します。
        /// </summary>
        /// <param name="customObjectId">ターゲットID。</param>
        /// <param name="resourceIds">リソースIDの配列。</param>
        public DisconnectTargetResource(Guid customObjectId, Guid[] resourceIds)
        {
            // The keys here must match the ones InvokeImpl casts from, and the stored types (Guid
            // and Guid[]) must match those casts.
            ParameterList[KEY_CUSTOMOBJECT_ID] = customObjectId;
            ParameterList[KEY_RESOUECE_ID] = resourceIds;
        }

        /// <summary>
        /// オペレーションを実行します。
        /// </summary>
        /// <returns>常に <c>null</c>。</returns>
        protected override string InvokeImpl()
        {
            Guid customObjectId = (Guid)ParameterList[KEY_CUSTOMOBJECT_ID];
            Guid[] resourceIds = (Guid[])ParameterList[KEY_RESOUECE_ID];

            // This starts empty so that it is definitely assigned for the event log after the
            // lock. If the lookup fails, the throw means that log is never reached.
            string customObjectName = string.Empty;

            // Locking the UniversalConnectorServer type object serializes this work with any other
            // code that locks the same object.
            lock (typeof(UniversalConnectorServer))
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    //解除処理の処理順序:
                    //  1.ターゲットの情報を取得する。
                    //  2.情報が存在しない場合は例外を発行する。
                    //  3.リレーション情報を解除する

                    customObjectName = CustomObjectUtility.GetCustomObjectName(transaction, customObjectId);

                    // An empty or null name is taken to mean that no object has this id.
                    if (string.IsNullOrEmpty(customObjectName))
                    {
                        Logger.DebugLogging(DLevel.MEDIUM, string.Format("Target is not found. GUID={0} Type={1}", customObjectId, ElementType.CustomObject));
                        throw new ArgumentException(string.Format(
                            CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageTargetNotFound));
                    }

                    ConfigurationManagement.Dao.CustomObjectRelation dao = transaction.GetDao<ConfigurationManagement.Dao.CustomObjectRelation>();
                    // The relations are read once before the loop, so a resourceId that appears
                    // twice in the array matches the same cached relation both times.
                    List<CustomObjectRelation> relations = new List<CustomObjectRelation>(dao.EnumerateByObjectId(customObjectId));

                    //リソースごとに解除処理を行う
                    foreach (Guid resourceId in resourceIds)
                    {
                        // Find returns the first relation whose TargetId equals the id, or null.
                        // With ids {A,B} where only A is related, A is disconnected and then B
                        // throws.
                        CustomObjectRelation relation = relations.Find(i => object.Equals(i.TargetId, resourceId));

                        //リレーションが見つからない場合は、既に削除されていると判定。
                        if (null == relation)
                        {
                            throw new ArgumentException(string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.ExecuteExceptionAlreadyDeleted));
                        }
                        else
                        {
                            //処理対象のCustomObject,Resource情報が存在する場合、関連を解除
                            dao.Disconnect(customObjectId,resourceId);
                            Logger.DebugLogging(DLevel.LOW, string.Format(CultureInfo.CurrentCulture, "DisonnectTargetResource {0} : {1}", customObjectName, resourceId));
                        }
                    }
                    // Commit runs only after every id has been matched, so any throw above skips
                    // it.
                    transaction.Commit();
                }
            }//end for lock

            //イベント履歴を登録
            InformationLog(
                EventHistoryLevel.Info,
                ActionLog.GetMessageWithTarget(
                    EventData.EventHistory,
                    Resource.TargetDevice,
                    customObjectName,
                    Resource.ActionDisconnect));
            // The operation always returns null; its result is the event entry and the removed
            // relations.
            return null;
        }
    }
}
