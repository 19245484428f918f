/*
 * Deletes a Clarix storage management device together with its disk arrays, and refuses when a
 * running machine still has a volume on a Clarix disk array. Worker opens one configuration
 * database transaction and lists the manager's disk arrays. It then walks every running machine's
 * server definition and disk volumes, reading each volume's disk array. If any of those arrays has
 * the Clarix type, it logs an error and throws OperationException. Otherwise it deletes each
 * listed disk array, then the manager, and commits. Exceptions are converted by ParseException and
 * thrown.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using System.Reflection;
using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.Provider.Clarix
{
    internal class RemoveManager : ClarixProviderBase, IRemoveManager
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">ストレージ管理装置情報</param>
        public RemoveManager(Manager manager)
            : base(manager, false)
        {
        }

        /// <summary>
        /// ストレージ管理装置削除処理
        /// </summary>
        protected override void Worker()
        {
            try
            {
                //------------------------------------------
                // 処理開始ログ出力
                //------------------------------------------
                ClarixProviderLog.DebugLog( MethodBase.GetCurrentMethod().ReflectedType.Name, 
                    DLevel.INFO,
                    String.Format(Resources.TraceRemoveManager, Resources.Start));

                using (var transaction = Cmdb.Default.GetTransaction())
                {
                    var daoManager = transaction.GetDao<ConfigurationManagement.Dao.Manager>();
                    var daoDiskArray = transaction.GetDao<ConfigurationManagement.Dao.DiskArray>();
                    var daoDiskVolumeDetail = transaction.GetDao<ConfigurationManagement.Dao.DiskVolumeDetail>();
                    var daoMachine = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
                    // All five DAOs come from the same transaction, so the check and every delete
                    // happen inside one unit that is committed only at the end.
                    var daoServerDefinition = transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();

                    // ----------------------------------------
                    // ディスクアレイ群を列挙
                    // ----------------------------------------
                    var clarixDiskArrays = daoDiskArray.Enumerate(Manager);

                    // 起動しているマシンを列挙
                    var runningMachines = daoMachine.EnumerateRunning();

                    // マシン毎にループ処理
                    foreach (var machine in runningMachines)
                    {
                        // For each running machine its server definition is read and all its disk
                        // volumes are enumerated. Each volume's DiskArrayId is then resolved to
                        // its disk array record.
                        var serverDefinition = daoServerDefinition.Read(machine);
                        // ディスクボリュームを列挙
                        var diskVolumes = daoDiskVolumeDetail.EnumerateAll(serverDefinition);
                        foreach (var diskVolume in diskVolumes)
                        {
                            var diskArray = daoDiskArray.Read(diskVolume.DiskArrayId);

                            // 排他制御してよいCLARiXかどうか
                            if (diskArray.Type.Equals(Resources.Clarix))
                            {
                                // The check compares only the array's Type with the Clarix
                                // resource string. A running machine with a volume on any
                                // Clarix-type array therefore blocks the removal, not only a
                                // machine using the arrays listed for this manager.
                                ClarixProviderLog.DebugLog(
                                    MethodBase.GetCurrentMethod().ReflectedType.Name,
                                    DLevel.ERROR,
                                    Resources.ErrorCooperating);

                                // Throwing here leaves the using block before any Delete or Commit
                                // has run, so nothing is committed.
                                throw new OperationException(Resources.ErrorCooperating);
                            }
                        }
                    }

                    // ディスクアレイを1つずつ削除
                    foreach (var diskArray in clarixDiskArrays)
                    {
                        // Each disk array enumerated for this manager is deleted before the
                        // manager record itself.
                        daoDiskArray.Delete(diskArray);
                    }

                    //ストレージ管理装置を削除
                    daoManager.Delete(Manager);
                    // コミット
                    transaction.Commit();
                }

                //------------------------------------------
                // 処理終了ログ出力
                //------------------------------------------
                ClarixProviderLog.DebugLog( MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.INFO,
                    String.Format(Resources.TraceRemoveManager, Resources.End));

            }
            catch (Exception e)
            {
                // Errors from the check, the deletes or the commit all arrive here and are
                // converted by ParseException before being thrown.
                throw ParseException(Name, e);
            }
        }
    } // RemoveManager
}
