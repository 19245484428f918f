/*
 * Saves the state of one hardware part of a machine through DataAccess.HardwarePartsStatusSetting.
 * It reads the stored state first, so it writes only when the write adds or changes something, and
 * it traces every write.
 */
using System;

using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Xen
{
    class DataAccessUtility
    {
        /// <summary>
        /// HardWareの状態をDBに格納する
        /// </summary>
        /// <param name="machine">対象機器</param>
        /// <param name="name">構成ユニット名</param>
        /// <param name="status">状態</param>
        internal static void UpdateHardwarePartsStatus(Machine machine, HardwarePartsStatusName name, HardwarePartsState status)
        {
            //nullチェック
            if (machine == null || machine.Identifier == Guid.Empty)
            {
                // A null machine, or one whose Identifier is Guid.Empty, is ignored without error,
                // because stored rows are keyed by that identifier.
                return;
            }
            
            //今までのStatusを取得
            DataAccess.HardwarePartsStatus before = DataAccess.HardwarePartsStatusSetting.ReadHardwarePartsStatus(machine.Identifier, name);
            // When no row exists yet, a first report of NORMAL or UNKNOWN leaves the store empty.
            // Any other state creates the row, and later calls compare against it.
            if (before == null)
            {
                //保存されたデータがない場合判断できないので、保存しない
                if (status == HardwarePartsState.NORMAL || status == HardwarePartsState.UNKNOWN)
                {
                    return;
                }
                //新規保存する場合
                Logger.TraceAll.Log(name + " create to " + status);
                DataAccess.HardwarePartsStatusSetting.UpdateHardwarePartsStatus(machine.Identifier, name, status);
                return;
            }

            //今までのHardWareのStatusと同じであるならば、更新しない
            if (before.PartsState == status)
            {
                return;
            }

            //今までのHardWareのStatusと違うならば、更新する
            Logger.TraceAll.Log(name + " create to " + status);

            DataAccess.HardwarePartsStatusSetting.UpdateHardwarePartsStatus(machine.Identifier, name, status);
        }
    }
}
