/*
 * Collects the processor parts of each machine in a list, keyed by machine id. The constructor
 * keeps the ids both in a field and in ParameterList. InvokeImpl walks the ids inside one
 * transaction and, for each machine, finds its General parts group with GetGeneralPartsGroup. It
 * filters that group's parts to processors with EnumerateProcessor, then wraps the group and the
 * processors in a MachineProcessor. Machines that are missing, have no General group or have no
 * processors are logged as warnings and left out, so the result can hold fewer entries than ids
 * given.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// 搭載プロセッサ数情報取得
    /// </summary>
    internal class GetMachinesSocketInfo : OperationContract<Dictionary<Guid, MachineProcessor>> {

        #region 定数
        /// <summary>引数のマシンID一覧のキー名称</summary>
        private const string machineIdsKey = "machineIdsKey";
        #endregion


        /// <summary>入力：搭載マシンID一覧</summary>
        private Guid[] machineIds;


        /// <summary>実行権限</summary>
        protected override UserAccountType Authority { get { return UserAccountType.General; } }


        /// <summary>
        /// 搭載プロセッサ数情報取得
        /// </summary>
        /// <param name="machineIds">搭載マシンID一覧</param>
        public GetMachinesSocketInfo(Guid[] machineIds) {
            // The assignment expression sets the field that InvokeImpl iterates and also records
            // the same array under machineIdsKey.
            base.ParameterList[machineIdsKey] = (this.machineIds = machineIds);
        }


        /// <summary>
        /// 搭載プロセッサ数情報取得
        /// </summary>
        /// <returns>搭載プロセッサ数情報</returns>
        protected override Dictionary<Guid, MachineProcessor> InvokeImpl() {
            Dictionary<Guid, MachineProcessor> retVal = new Dictionary<Guid, MachineProcessor>();

            //Transaction Session open
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                //Machine Dao取得
                Dao.Machine daoMachine = session.GetDao<Dao.Machine>();
                // An id that appears twice and passes every check reaches retVal.Add twice;
                // Dictionary.Add throws ArgumentException for a key that is already present.
                foreach(Guid machineId in machineIds) {
                    //Machine model取得
                    Machine machine = daoMachine.Read(machineId);
                    // Each skip logs its reason and the machine id at WARNING level, then
                    // continues, so one unusable machine does not stop the rest of the list.
                    if(machine == null) {
                        Logger.DebugLogging(DLevel.WARNING, "Machine model is null.");
                        Logger.DebugLogging(DLevel.WARNING, "MachineId    : " + machineId);
                        continue;
                    }

                    //PartsGroup model取得
                    PartsGroup gpg = GetGeneralPartsGroup(session, machine);
                    // The group and parts helpers take the same session, so all reads for all
                    // machines happen inside this one transaction.
                    if(gpg == null) {
                        Logger.DebugLogging(DLevel.WARNING, "PartsGroup model is null.");
                        Logger.DebugLogging(DLevel.WARNING, "MachineId    : " + machineId);
                        Logger.DebugLogging(DLevel.WARNING, "Machine Name : " + machine.Name);
                        continue;
                    }

                    //パーツリスト（Procesor）取得
                    List<Parts> procList = EnumerateProcessor(session, gpg);
                    // A General group with no processor parts is skipped like a missing group, so
                    // every MachineProcessor that is added holds at least one processor.
                    if(procList.Count == 0) {
                        Logger.DebugLogging(DLevel.WARNING, "ProcessorList count is zero.");
                        Logger.DebugLogging(DLevel.WARNING, "MachineId    : " + machineId);
                        Logger.DebugLogging(DLevel.WARNING, "Machine Name : " + machine.Name);
                        continue;
                    }

                    //一覧に追加
                    retVal.Add(
                        machineId,
                        new MachineProcessor(
                            machineId,
                            gpg,
                            procList));
                }
            }

            return retVal;
        }//InvokeImpl()


        #region subroutines
        /// <summary>
        /// マシンのGeneralな筐体部品パーツグループの取得
        /// </summary>
        /// <param name="session">QUERY用セッション</param>
        /// <param name="machine">マシンModel</param>
        /// <returns>マシンのGeneralな筐体部品パーツグループ</returns>
        private PartsGroup GetGeneralPartsGroup(Transaction session, Machine machine) {
            Dao.PartsGroup daoPartsGroup = session.GetDao<Dao.PartsGroup>();

            // The first General group in the DAO's enumeration order is returned; any later
            // General group of the same machine is ignored.
            foreach(PartsGroup pg in daoPartsGroup.Enumerate(machine)) {
                if(pg.Type == PartsGroupType.General) {
                    return pg;
                }
            }

            // null here tells InvokeImpl to log and skip this machine.
            return null;//not found
        }//GetGeneralPartsGroup()


        /// <summary>
        /// 部品パーツグループのProcessor情報の取得
        /// </summary>
        /// <param name="session">QUERY用セッション</param>
        /// <param name="partsGroup">部品パーツグループ</param>
        /// <returns>部品パーツグループのProcessor情報の取得</returns>
        private List<Parts> EnumerateProcessor(Transaction session, PartsGroup partsGroup) {
            Dao.Parts daoParts = session.GetDao<Dao.Parts>();
            List<Parts> appendParts = new List<Parts>();

            // Parts of every other type are dropped. The list is empty, never null, when the group
            // has no processor; InvokeImpl tests this with Count.
            foreach(Parts p in daoParts.Enumerate(partsGroup)) {
                if(p.Type == PartsType.ProcessorType) {
                    appendParts.Add(p);
                }
            }

            return appendParts;
        }//EnumerateProcessor()
        #endregion


    }
}
