/*
 * Keeps a process-wide, reference-counted update privilege per DPM manager. The constructor
 * acquires the privilege and Dispose gives it back, so a `using` block holds it for its body. Only
 * the first holder of a manager calls the remote GetUpdatePrivilege, and only the last Dispose
 * calls ReleaseUpdatePrivilege. Nested holders just change a shared counter. One static lock
 * guards the counter dictionary and the remote calls together.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Provider.DpmProvider;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    internal class GetUpdatePrivilege : IDisposable
    {
        /// <summary>
        /// Shared by all instances: maps each manager to how many live holders it has. Because of
        /// Comparer, two Manager objects with the same Identifier share one entry.
        /// </summary>
        private static Dictionary<Model.Manager, int> list = new Dictionary<Model.Manager, int>(new Comparer());
        
        /// <summary>
        /// ハッシュテーブルキー比較クラス
        /// </summary>
        class Comparer : IEqualityComparer<Model.Manager>
        {
            public bool Equals(Model.Manager x, Model.Manager y)
            {
                // Matches GetHashCode, which also uses only Identifier, so dictionary lookups stay
                // consistent.
                return x.Identifier.CompareTo(y.Identifier) == 0;
            }

            public int GetHashCode(Model.Manager obj)
            {
                return obj.Identifier.GetHashCode();
            }
        }
        private Model.Manager DpmManager;

        public GetUpdatePrivilege(Model.Manager dpmManager)
            : this(null, dpmManager)
        {}
        
        /// <summary>
        /// The privilege is taken here, in the constructor. If acquisition throws, the caller gets
        /// no instance and has nothing to Dispose.
        /// </summary>
        public GetUpdatePrivilege(ConfigurationManagement.Transaction session, Model.Manager dpmManager)
        {
            DpmManager = dpmManager;
            UpdatePrivilege(session);
        }
        
        /// <summary>
        /// ロックを取得
        /// </summary>
        /// <param name="session"></param>
        private void UpdatePrivilege(ConfigurationManagement.Transaction session)
        {
            string classname = Utility.GetClassName();
            // The lookup, the remote call and the insert all happen under this lock, so two
            // threads cannot both find no entry and both acquire. Callers for other managers also
            // wait while it is held.
            lock (list)
            {
                int count;
                if (list.TryGetValue(DpmManager, out count))
                {
                    // Example: two nested holders for one manager. The first calls the API and
                    // sets the count to 1. The second only raises it to 2. The first Dispose
                    // lowers it to 1, and the second releases remotely.
                    list[DpmManager] = count + 1;
                    DpmProviderLog.Trace(classname, "GetUpdatePrivilege count up:" + DpmManager.IpAddress.ToString());
                    return;
                }

                uint errCode = 0;
                String message = "";
                String errMes = "";

                WinlinuxDpmApi executeAPIs = new WinlinuxDpmApi();
                if (!executeAPIs.GetUpdatePrivilege(DpmManager.IpAddress.ToString(), ref message, ref errCode, ref errMes))
                {
                    DpmProviderLog.Error(classname, "ERROR GetUpdatePrivilege:" + message.ToString() +" "+ errMes);
                    // Only connection-type errors mark the manager Disconnected, using the session
                    // when one is given. Every failure still ends in an OperationException.
                    if (Utility.IsConnectedError(errCode))
                    {
                        if (session == null)
                        {
                            Utility.UpdateConnectionStatus(DpmManager, ConnectionStatus.Disconnected);
                            DpmProviderLog.Error(classname, "ERROR Connected:session = null");
                        }
                        else
                        {
                            Utility.UpdateConnectionStatus(session, DpmManager, ConnectionStatus.Disconnected);
                            DpmProviderLog.Error(classname, "ERROR Connected:session != null");
                        }
                    }
                    throw new OperationException(errMes);
                }
                DpmProviderLog.Trace(classname, "GetUpdatePrivilege OK:" + DpmManager.IpAddress.ToString());
                // The entry is added only after a successful acquire, so a failure leaves no count
                // behind.
                list[DpmManager] = 1;
            }
        }

        /// <summary>
        /// ロック解除
        /// </summary>
        public void Dispose()
        {
            string classname = Utility.GetClassName();
            lock (list)
            {
                // Each successful construction needs exactly one Dispose. If there is no entry,
                // this indexer throws KeyNotFoundException.
                int count = list[DpmManager];
                if (count > 1)
                {
                    list[DpmManager] = count - 1;
                    DpmProviderLog.Trace(classname, "GetUpdatePrivilege count down:" + DpmManager.IpAddress.ToString());
                    return;
                }

                uint errCode = 0;
                String errMes = "";
                WinlinuxDpmApi executeAPIs = new WinlinuxDpmApi();
                // A failed release is only logged as a warning and does not throw from Dispose.
                if (!executeAPIs.ReleaseUpdatePrivilege(DpmManager.IpAddress.ToString(), ref errCode, ref errMes))
                    DpmProviderLog.Warning(classname, "ReleaseUpdatePrivilege err(" + errCode + ")");
                else
                    DpmProviderLog.Trace(classname, "ReleaseUpdatePrivilege OK:" + DpmManager.IpAddress.ToString());

                // The entry is removed even if the release failed, so the next holder calls the
                // acquire API again.
                list.Remove(DpmManager);
            }
        }
    }

}
