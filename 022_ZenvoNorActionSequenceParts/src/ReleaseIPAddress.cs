/*
 * Frees the IP addresses held by a server definition that is no longer in use, then marks its
 * request as completed. Lock write-locks the definition when it is given. Invoke treats a missing
 * definition, a failed reload or a definition still in use as a normal end. Otherwise it releases
 * the addresses and updates the status in two separate CMDB transactions.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using L = ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// IPアドレス解放パーツです。
    /// </summary>
    public class ReleaseIPAddress : PartBase
    {
        private const string SERVERDEFINITION = "ServerDefinition";

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public ReleaseIPAddress()
        {
            this.PartsDescription = Resource.ReleaseIPAddress_PartsDescription;
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERDEFINITION, typeof(Model.ServerDefinition)));
        }

        /// <summary>
        /// リソース集約のロック処理を行ないます。
        /// </summary>
        public override void Lock()
        {
            Model.ServerDefinition definition = PartsParams[SERVERDEFINITION] as Model.ServerDefinition;
            // A missing definition adds no lock and does not fail here; Invoke handles that case.
            if (definition != null)
            {
                this.LockTarget.AddLockTargetId(definition.Identifier, L.ASLockManager.LockAction.Write, true);
            }
            base.Lock();
        }

        /// <summary>
        /// 処理を実行します
        /// </summary>
        public override void Invoke()
        {
            Model.ServerDefinition definition = PartsParams[SERVERDEFINITION] as Model.ServerDefinition;

            // A missing definition ends normally with a warning and does not throw.
            if (definition == null)
            {
				Logger(DLevel.WARNING, "Since the host doesn' exist, a normal end is carried out.");
                return;
            }

            // The reload picks up the current stored state. If the definition is no longer found,
            // the part ends normally.
            if(!Reload(ref definition))
            {
				Logger(DLevel.WARNING, "Tried reload host setting but not found host setting, so a normal end is carried out");
                return;
            }

            // Addresses are released only when UsedFlag is false. A definition still in use is
            // left unchanged.
            if (!definition.UsedFlag)
            {
                Logger(DLevel.WARNING, "Release IPAddress. Target Host is {0} ", definition.HostName);

                // The release commits before the status update runs. If the second transaction
                // fails, the addresses stay released and the old status remains.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
					Dao.ServerDefinition dao = transaction.GetDao<Dao.ServerDefinition>();
					dao.ReleaseIPAddress(definition);

					transaction.Commit();
                }

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    Dao.ServerDefinition dao = transaction.GetDao<Dao.ServerDefinition>();
                    // The status change is saved through Update in its own transaction.
                    definition.RequestStatus = RequestStatus.Completed;
                    dao.Update(definition);
                    transaction.Commit();
                }
            }
            else
            {		
                Logger(DLevel.WARNING, "Since the host is unused, a normal end is carried out.");
            }
        }
    }
}
