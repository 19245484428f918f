/*
 * Copies a server model group, either under its own name or under a name given by the caller, and
 * returns the new group's identifier. The constructor stores the source id in ParameterList, where
 * both TargetResourceIdList and InvokeImpl read it back, and keeps the destination name in a
 * field. InvokeImpl holds the lock on the UniversalConnectorServer type, the same lock
 * CreateGroupAndModel takes. Inside one configuration transaction it reads and checks the source,
 * reserves it with LockResource, copies it and commits, and releases the reservation whether or
 * not the copy succeeds.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using C = ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;


using ZenvoNor.Model;
using ZenvoNor.ReportDocument;




namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// グルーつまたはモデルをコピーするクラス
    /// </summary>
    internal class CopyGroupWithName : OperationContract<Guid>
    {

        /// <summary>
        /// Key of the source group id in ParameterList; the constructor writes a Guid under it and
        /// both readers unbox it with a cast, so it must hold a Guid.
        /// </summary>
        private const string serverGroupIdKey = "serverGroupIdKey";

        /// <summary>
        /// Null selects the Copy overload that keeps the source name; any other value, including an
        /// empty string, goes to the overload that takes a name.
        /// </summary>
        private string destinationGroupName;

        /// <summary>
        /// 操作を行うために必要な権限を取得する
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Sales;
            }
        }

        /// <summary>
        /// ロール権限を判定するかどうかを取得する
        /// </summary>
        protected override bool CheckRolePermission
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 権限判定のキーワードを取得する
        /// </summary>
        protected override string PrivilegeKeyword
        {
            get
            {
                return "copygroup";
            }
        }

        /// <summary>
        /// 権限判定のターゲットのリソースＩｄを取得する
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            get
            {
                // Permission is checked against the source group, so the caller needs the
                // copygroup privilege on the group being copied.
                return new List<Guid>() { (Guid)ParameterList[serverGroupIdKey] };
            }
        }

        /// <summary>
        /// 権限判定のターゲットのリソース種別を取得する
        /// </summary>
        protected override ElementType TargetResourceType
        {
            get
            {
                return ElementType.ServerGroup;
            }
        }

        /// <summary>
        /// クラスの新しいインスタンスを作成
        /// </summary>
        /// <param name="serverGroupId"></param>
        /// <param name="destinationName">コピー先のグループ名</param>
        public CopyGroupWithName(Guid serverGroupId, string destinationName)
        {
            ParameterList[serverGroupIdKey] = serverGroupId;
            this.destinationGroupName = destinationName;
        }

        /// <summary>
        /// グルーつまたはモデルをコピーする
        /// </summary>
        /// <returns>コピーされたグループ/モデルのID</returns>
        protected override Guid InvokeImpl()
        {
            lock (typeof(UniversalConnectorServer))
            {
                C.Dao.ServerGroup dao;

                ZenvoNor.Model.Reservation[] reservations;

                using (ZenvoNor.ConfigurationManagement.Transaction t
                    = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    //対象のグループ、モデルを取得する
                    dao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    ZenvoNor.Model.ServerGroup targetGroup = dao.Read((Guid)ParameterList[serverGroupIdKey]);
                    
                    
                    //対象のグループ、モデルが存在しない
                    if (targetGroup == null)
                    {
                        // A missing source is reported before the try block, so this exception
                        // reaches the caller unchanged rather than being replaced by the
                        // copy-failure message.
                        throw new ArgumentNullException(string.Format(this.Culture, Resource.ArgumentExceptionMessageGroupNotFound));
                    }
                    //moodelではない
                    if (targetGroup.Type != ServerGroupType.ServerModel)
                    {
                        // Only groups of type ServerModel may be copied; any other group type is
                        // rejected here, also outside the try block.
                        throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageInvalidGroupType, targetGroup.Name));
                    }

                    // Assigned before the try so the finally block has a value to pass even if
                    // LockResource itself throws.
                    reservations = null;

                    try
                    {
                        reservations = this.LockResource(new Guid[] { targetGroup.Identifier });

                        ZenvoNor.Model.ServerGroup createdGroup = null;
                        //コンストラクタにdestinationName（コピー先の名前）を渡していない場合
                        if (destinationGroupName == null)
                        {
                            //元のグループ名でコピーを作成
                            createdGroup = dao.Copy(targetGroup);
                        }
                        else
                        {
                            //コピー先のグループ名でコピーを作成
                            createdGroup = dao.Copy(targetGroup, destinationGroupName);
                        }
                        
                        // Commit runs only after Copy returns; if Copy throws, the transaction is
                        // disposed without reaching the commit.
                        t.Commit();

                        return createdGroup.Identifier;
                    }
                    catch (Exception)
                    {
                            // Any failure inside the try, from LockResource, Copy or Commit,
                            // reaches the caller as a plain Exception carrying the
                            // FailedToCopyGroup message with the source group's name.
                            throw new Exception(String.Format(this.Culture, Resource.FailedToCopyGroup, targetGroup.Name));
                        
                    }
                    finally
                    {
                        // Runs on success and failure alike, releasing what LockResource reserved;
                        // on the success path this happens after the commit.
                        this.UnlockResource(reservations);
                    }

                }

            }


        }
    }
}
