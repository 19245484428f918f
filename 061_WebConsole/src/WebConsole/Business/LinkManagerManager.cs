/*
 * Forwards management-component operations to the WCF service through WcfClient. These cover
 * listing all components or those of one type, querying one by identifier, creating, updating,
 * deleting, requesting data collection for all or chosen components, and listing those whose
 * collection failed. Each method makes one service call inside a try block and returns what the
 * service gives back. A FaultException from the service is rethrown as TALTANORException, so
 * callers handle one exception type for service faults. The methods share no state apart from
 * WcfClient, and no call order is required between them.
 */
using System;
using System.ServiceModel;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Web.Util;
using log4net;

namespace WebConsole.Business
{
    /// <summary>
    /// ClientProxyクラスのサブクラス
    /// ManagerListActionの処理を扱います
    /// </summary>
    public class LinkManagerManager : AbstractManager, ILinkManagerManager
    {
        /// <summary>
        /// ManagerListActionのEnumerateManager()を呼び出します。
        /// </summary>
        /// <returns></returns>
        public ManagerCollection EnumerateManager()
        {
            // Each wrapper converts only FaultException into TALTANORException. Other communication
            // exceptions pass through unchanged.
            ManagerCollection list = new ManagerCollection();
            try
            {
                // The service result replaces the empty collection created above. On a fault the
                // method leaves through the throw, so the caller gets either the service's
                // collection or an exception.
                list = WcfClient.EnumerateManager();
            }
            catch (FaultException e)
            {
                // The FaultException is passed to the TALTANORException constructor, and the new
                // exception replaces it on the way up to the caller.
                throw new TALTANORException(e);
            }
            return list;
        }
        /// <summary>
        /// ManagerListActionのDeleteManager(登録済み管理コンポーネント削除)を呼び出します。
        /// </summary>
        /// <returns></returns>
        public String DeleteManager(Guid managerIdentifier)
        {
            String ret = null;
            try
            {
                // The identifier is sent unchanged and the service's reply string is returned
                // as-is. Nothing here checks for Guid.Empty.
                ret = WcfClient.DeleteManager(managerIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return ret;
        }
        /// <summary>
        /// ManagerListActionのCreateManager()を呼び出します
        /// </summary>
        /// <returns></returns>
        public String CreateManager(Manager manager, Guid managerIdentifier)
        {
            String ret = null;
            try
            {
                // Any return value of the service call is not stored, so ret stays null and a
                // successful call returns null to the caller.
                WcfClient.CreateManager(manager, managerIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return ret;
        }
        /// <summary>
        /// ManagerListActionのUpdateManagerを呼び出します
        /// </summary>
        /// <returns></returns>
        public String UpdateManager(Manager manager, Guid managerIdentifier,bool updatePassword)
        {
            String ret = null;
            try
            {
                // updatePassword is passed straight through to the service. As in CreateManager,
                // ret is never assigned, so the method returns null on success.
                WcfClient.UpdateManager(manager, managerIdentifier,updatePassword);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return ret;
        }

        /// <summary>
        /// Manager種別に紐づいた情報を返却します
        /// </summary>
        /// <param name="managerType">MultiType</param>
        /// <returns></returns>
        public ManagerCollection EnumerateManagerByType(ManagerType managerType)
        {
            ManagerCollection list = new ManagerCollection();
            try
            {
                // Returns the service's collection for one ManagerType. The data center combobox
                // code calls EnumerateManagerByType once per manager type it needs and merges the
                // results with AddRange.
                list = WcfClient.EnumerateManagerByType(managerType);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return list;
        }

        /// <summary>
        /// QueryManagerを呼び出します
        /// </summary>
        /// <param name="managerIdentifier">管理コンポーネント識別子</param>
        /// <returns></returns>
        public Manager QueryManager(Guid managerIdentifier)
        {
            Manager ret = null;
            try
            {
                ret = WcfClient.QueryManager(managerIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return ret;
        }

        /// <summary>
        /// 全管理コンポーネントに対しデータ収集を要求します。
        /// </summary>
        /// <returns></returns>
        public string CollectAll()
        {
            string ret = null;
            try
            {
                // Takes no arguments because the request covers every registered management
                // component. The service's reply string is returned unchanged.
                ret = WcfClient.CollectAll();
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return ret;
        }

        /// <summary>
        /// 管理コンポーネントに対しデータ収集を要求します
        /// </summary>
        ///<param name="managerIdentifierList">管理コンポーネント識別子リスト</param>
        /// <returns></returns>
        public string CollectManager(Guid[] managerIdentifierList)
        {
            string ret = null;
            try
            {
                // The identifier array is forwarded as given. A null or empty array is not
                // filtered here, so the service decides how to treat it.
                ret = WcfClient.CollectManager(managerIdentifierList);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return ret;
        }

        /// <summary>
        /// データ収集に失敗した管理コンポーネントを取得する
        /// </summary>
        /// <returns></returns>
        public Manager[] EnumerateFailureManager()
        {
            Manager[] ret = null;
            try
            {
                // Unlike the enumerate methods, this returns a plain Manager array taken directly
                // from the service.
                ret = WcfClient.EnumerateFailureManager();
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return ret;
        }
    }
}
