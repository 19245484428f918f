/*
 * Changes the hardware status of a set of managed objects of one element type to normal, degraded
 * or failed, according to a list of mode strings. The constructor stores the IDs, type and modes.
 * ValidateParameter rejects unsupported types and empty or conflicting mode lists, then resolves
 * the modes into one HardwareStatus and a list of resource strings for the log. InvokeImpl holds a
 * lock on the UniversalConnectorServer type object while it reserves all targets, loads each
 * through the BatchCollector DAO, rewrites its status and commits once. InvokeImpl relies on
 * ValidateParameter having set ChangeHwStatus first. Each updated object is kept in SuccessList so
 * the management and debug logs can name it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using Ks = ZenvoNor.ConfigurationManagement;
using BatchCollector = ZenvoNor.ConfigurationManagement.Dao.BatchCollector;
using NetworkDevice = ZenvoNor.Model.NetworkDevice;

namespace ZenvoNor.UniversalConnector
{
    using Reservation = ZenvoNor.Model.Reservation;
    /**
 * 
 * ChangeObjectStatusクラスは、HW状態・HW連携状態の変更機能のインスタンスを生成するクラスです。<br>
 * 
 */
    internal class ChangeObjectStatus : OperationContract<string>
    {
        /// <summary>
        /// Key under which the constructor stores the target ID array in ParameterList, and under
        /// which InvokeImpl reads it back as Guid[].
        /// </summary>
        private const string KEY_DEVICE_ID = "deviceIds";

        /// <summary>
        /// Filled by the constructor from Utility.GetMethodName(2) and returned as this operation's
        /// Name.
        /// </summary>
        private string ApiName = string.Empty;

        /// <summary>
        /// 機器種別
        /// </summary>
        private ElementType TargetType;

        /// <summary>
        /// Objects whose status was rewritten, in update order. Entries are dynamic, and only their
        /// Name member is read, by GetTargetDeviceName, for the logs.
        /// </summary>
        private List<object> SuccessList = new List<object>();

        /// <summary>
        /// Distinct resource strings for the requested changes, filled in ValidateParameter with a
        /// Contains check. For example, modes R and -D together add Resource.ResetHw only once.
        /// </summary>
        private List<string> ResourceList = new List<string>();

        /// <summary>
        /// Mode strings as passed to the constructor. The switches upper-case each entry before
        /// matching it, so "d" and "D" select the same case.
        /// </summary>
        private List<string> ChangeStatusModeList;

        /// <summary>
        /// Status that every target receives. ValidateParameter sets it to the status of the last
        /// mode in the list; if validation has not run, it holds the enum's default value.
        /// </summary>
        private HardwareStatus ChangeHwStatus;

        #region 変更モード
        /// <summary>
        /// Sixteen accepted spellings in three groups. R, READY, RESET, RESETHW and the
        /// -D/-DEGRADE/-F/-FAULT forms mean normal; D, +D, DEGRADE and +DEGRADE mean degraded; F,
        /// +F, FAULT and +FAULT mean failed.
        /// </summary>
        private const string Mode_ResetHw = "RESETHW";
        private const string Mode_Degrade = "DEGRADE";
        private const string Mode_Fault = "FAULT";
        private const string Mode_Ready = "READY";
        private const string Mode_Reset = "RESET";
        private const string Mode_SetDegrade = "+DEGRADE";
        private const string Mode_ResetDegrade = "-DEGRADE";
        private const string Mode_SetFault = "+FAULT";
        private const string Mode_ResetFault = "-FAULT";
        private const string Mode_SetD = "+D";
        private const string Mode_ResetD = "-D";
        private const string Mode_SetF = "+F";
        private const string Mode_ResetF = "-F";
        private const string Mode_R = "R";
        private const string Mode_D = "D";
        private const string Mode_F = "F";

        #endregion 変更モード

        /**
		 * 
         * 各フィールドを初期化(コンストラクタ)
         * @param targetIds 状態を変更する機器のSPID情報
         * @param type 機器種別
         * @param mode 変更モード“D”→劣化, “F”→故障, “R”→正常
		 * 
		 */
        public ChangeObjectStatus(Guid[] targetIds, ElementType type, string[] mode)
        {
            // The IDs go into the base class's ParameterList rather than a field, and InvokeImpl
            // reads them back from there.
            ParameterList[KEY_DEVICE_ID] = targetIds;
            TargetType = type;
            // Copies the array into a new list; a null mode array throws here, before any
            // validation runs.
            ChangeStatusModeList = new List<string>(mode);
            ApiName = Utility.GetMethodName(2);
        }

        /**
         * 検証(Validate)
         * 不変式チェック
         */
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            // Only these element types may be changed. Any other type throws before the modes are
            // examined.
            if (TargetType != ElementType.NetworkDevice
                && TargetType != ElementType.Machine
                && TargetType != ElementType.PhysicalGroup
                && TargetType != ElementType.PhysicalGroup
                && TargetType != ElementType.NetworkDevice
                // this version's types that the shell's set-object-status sends and the DAO reads
                && TargetType != ElementType.CustomObject
                && TargetType != ElementType.DiskArray
                && TargetType != ElementType.DiskVolume
                && TargetType != ElementType.StoragePool)
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessageInputDataIsInvalid,
                    TargetType));
            }

            // A request must name at least one mode.
            if (ChangeStatusModeList.Count == 0)
            {
                throw new ArgumentException(ArgumentExceptionMessageInputDataIsInvalid(string.Join(" ", ChangeStatusModeList)));
            }

            Logger.DebugLogging(DLevel.INFO, string.Format(
                CultureInfo.CurrentCulture,
                "Mode : {0}",
                string.Join(" ", ChangeStatusModeList)));

            //不変式チェック
            ModeCheack();

            // Runs only after ModeCheack has accepted the combination. Each mode overwrites
            // ChangeHwStatus, so the last one decides, and each adds its resource string at most
            // once. Example: {"+D", "DEGRADE"} passes the check, ends at SemiFailure and leaves
            // ResourceList holding only Resource.Degrade.
            foreach (string Mode in ChangeStatusModeList)
            {
                string _Mode = Mode.ToUpper();
                switch (_Mode)
                {
                    case Mode_R:
                    case Mode_Ready:
                    case Mode_ResetHw:
                    case Mode_ResetD:
                    case Mode_ResetDegrade:
                    case Mode_ResetF:
                    case Mode_ResetFault:
                        //方向性：R/D/F>-R/-D/-F's
                        ChangeHwStatus = HardwareStatus.Normal;
                        if (!ResourceList.Contains(Resource.ResetHw))
                        {
                            ResourceList.Add(Resource.ResetHw);
                        }
                        break;
                    case Mode_D:
                    case Mode_SetD:
                    case Mode_SetDegrade:
                    case Mode_Degrade:
                        //方向性：R/-R/+D>D
                        ChangeHwStatus = HardwareStatus.SemiFailure;
                        if (!ResourceList.Contains(Resource.Degrade))
                        {
                            ResourceList.Add(Resource.Degrade);
                        }
                        break;
                    case Mode_F:
                    case Mode_SetF:
                    case Mode_SetFault:
                    case Mode_Fault:
                        //方向性:R/-R/+F>F
                        ChangeHwStatus = HardwareStatus.Fail;
                        if (!ResourceList.Contains(Resource.Fault))
                        {
                            ResourceList.Add(Resource.Fault);
                        }
                        break;
                    // RESET is handled apart from the other normal modes but has the same effect:
                    // status Normal and the ResetHw resource string.
                    case Mode_Reset:
                        //方向性:R/D/F>-R
                        ChangeHwStatus = HardwareStatus.Normal;
                        if (!ResourceList.Contains(Resource.ResetHw))
                        {
                            ResourceList.Add(Resource.ResetHw);
                        }
                        break;
                    default:
                        throw new ArgumentException(string.Format(
                            CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageSpecifyNotFound,
                            string.Join(" ", ChangeStatusModeList)));
                }
            }
        }

        #region 不変式チェック
        /**
         * リクエストされる組み合わせのチェック
         **/
        private void ModeCheack()
        {
            // For each mode, rejects the whole request if the list also holds a mode from another
            // group. Degrade and fault modes exclude each other and every normal mode; normal
            // modes exclude every degrade or fault mode. Normal modes may be combined: {"R", "-F"}
            // passes, while {"D", "R"} throws on "D".
            foreach (string mode in ChangeStatusModeList)
            {
                string _mode = mode.ToUpper();

                switch (_mode)
                {
                    case Mode_D:
                    case Mode_SetD:
                    case Mode_SetDegrade:
                    case Mode_Degrade:
                        if (ChangeStatusModeList.Contains(Mode_SetFault)
                            || ChangeStatusModeList.Contains(Mode_F)
                            || ChangeStatusModeList.Contains(Mode_SetF)
                            || ChangeStatusModeList.Contains(Mode_Fault)
                            || ChangeStatusModeList.Contains(Mode_ResetD)
                            || ChangeStatusModeList.Contains(Mode_ResetDegrade)
                            || ChangeStatusModeList.Contains(Mode_ResetF)
                            || ChangeStatusModeList.Contains(Mode_ResetFault)
                            || ChangeStatusModeList.Contains(Mode_R)
                            || ChangeStatusModeList.Contains(Mode_ResetHw)
                            || ChangeStatusModeList.Contains(Mode_Reset)
                            || ChangeStatusModeList.Contains(Mode_Ready))
                        {
                            // In the degrade, fault and R/-D/-F/RESETHW cases the message names
                            // only the offending mode, whereas the RESET and READY cases name the
                            // whole joined list.
                            throw new ArgumentException(ArgumentExceptionMessageInputDataIsInvalid(mode));
                        }
                        break;
                    case Mode_F:
                    case Mode_SetF:
                    case Mode_SetFault:
                    case Mode_Fault:
                        if (ChangeStatusModeList.Contains(Mode_D)
                            || ChangeStatusModeList.Contains(Mode_SetD)
                            || ChangeStatusModeList.Contains(Mode_SetDegrade)
                            || ChangeStatusModeList.Contains(Mode_Degrade)
                            || ChangeStatusModeList.Contains(Mode_ResetD)
                            || ChangeStatusModeList.Contains(Mode_ResetDegrade)
                            || ChangeStatusModeList.Contains(Mode_ResetF)
                            || ChangeStatusModeList.Contains(Mode_ResetFault)
                            || ChangeStatusModeList.Contains(Mode_R)
                            || ChangeStatusModeList.Contains(Mode_ResetHw)
                            || ChangeStatusModeList.Contains(Mode_Reset)
                            || ChangeStatusModeList.Contains(Mode_Ready))
                        {
                            throw new ArgumentException(ArgumentExceptionMessageInputDataIsInvalid(mode));
                        }
                        break;
                    case Mode_R:
                    case Mode_ResetD:
                    case Mode_ResetDegrade:
                    case Mode_ResetF:
                    case Mode_ResetFault:
                    case Mode_ResetHw:
                        if (ChangeStatusModeList.Contains(Mode_D)
                            || ChangeStatusModeList.Contains(Mode_SetD)
                            || ChangeStatusModeList.Contains(Mode_SetDegrade)
                            || ChangeStatusModeList.Contains(Mode_Degrade)
                            || ChangeStatusModeList.Contains(Mode_F)
                            || ChangeStatusModeList.Contains(Mode_SetFault)
                            || ChangeStatusModeList.Contains(Mode_SetF)
                            || ChangeStatusModeList.Contains(Mode_Fault))
                        {
                            throw new ArgumentException(ArgumentExceptionMessageInputDataIsInvalid(mode));
                        }
                        break;
                    case Mode_Reset:
                        if (ChangeStatusModeList.Contains(Mode_D)
                            || ChangeStatusModeList.Contains(Mode_SetD)
                            || ChangeStatusModeList.Contains(Mode_SetDegrade)
                            || ChangeStatusModeList.Contains(Mode_Degrade)
                            || ChangeStatusModeList.Contains(Mode_F)
                            || ChangeStatusModeList.Contains(Mode_SetF)
                            || ChangeStatusModeList.Contains(Mode_SetFault)
                            || ChangeStatusModeList.Contains(Mode_Fault))
                        {
                            throw new ArgumentException(ArgumentExceptionMessageInputDataIsInvalid(string.Join(" ", ChangeStatusModeList)));
                        }
                        break;
                    case Mode_Ready:
                        if (ChangeStatusModeList.Contains(Mode_D)
                            || ChangeStatusModeList.Contains(Mode_SetD)
                            || ChangeStatusModeList.Contains(Mode_SetDegrade)
                            || ChangeStatusModeList.Contains(Mode_Degrade)
                            || ChangeStatusModeList.Contains(Mode_F)
                            || ChangeStatusModeList.Contains(Mode_SetF)
                            || ChangeStatusModeList.Contains(Mode_SetFault)
                            || ChangeStatusModeList.Contains(Mode_Fault))
                        {
                            throw new ArgumentException(ArgumentExceptionMessageInputDataIsInvalid(string.Join(" ", ChangeStatusModeList)));
                        }
                        break;
                    // An unknown spelling fails the whole request, with the full mode list in the
                    // message.
                    default:
                        throw new ArgumentException(string.Format(
                            CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageSpecifyNotFound,
                            string.Join(" ", ChangeStatusModeList)));
                }
            }
        }

        /// <summary>
        /// Formats the invalid-input resource message with the given text; the checks above share
        /// it.
        /// </summary>
        private string ArgumentExceptionMessageInputDataIsInvalid(string mode)
        {
            return string.Format(
                CultureInfo.CurrentCulture,
                Resource.ArgumentExceptionMessageInputDataIsInvalid,
                mode);
        }
        #endregion 不変式チェック

        /**
         * 機能常駐プロセス内部で実行される処理(InvokeImpl)
         */
        protected override string InvokeImpl()
        {
            // Reads back the IDs stored by the constructor; the cast assumes the entry is still a
            // Guid[].
            Guid[] targetIds = (Guid[])ParameterList[KEY_DEVICE_ID];

            bool lockTaken = false;

            try
            {
                // Locks the UniversalConnectorServer type object so this update does not overlap
                // other code that takes the same lock. lockTaken lets the finally block release
                // the lock only if it was actually acquired.
                Monitor.Enter(typeof(UniversalConnectorServer), ref lockTaken);
                UpdateDeviceStatus(targetIds);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(typeof(UniversalConnectorServer));
                }
            }

            //管理ログ出力
            WriteManagemetLog();

            // The operation returns no result value. An exception from the update propagates
            // before the management log is written.
            return null;
        }

        #region privateメソッド
        /// <summary>
        /// 与えられた資源を変更機能の要件に従って更新する処理
        /// </summary>
        /// <param name="targetIds"></param>
        private void UpdatedDeviceAndLisenceCheck(Guid[] targetIds)
        {
            // Unlike UpdateDeviceStatus(Guid[]), this gives each ID its own transaction and
            // reservation and commits each one separately. Earlier IDs have therefore already
            // reached Commit when a later one throws.
            foreach (Guid id in targetIds)
            {
                Reservation[] reservations = null;
                try
                {
                    using (Ks.Transaction session = Ks.Cmdb.Default.GetTransaction())
                    {
                        // The reservation is taken inside the transaction and released in the
                        // finally block, after the transaction has been disposed.
                        reservations = LockResource(new Guid[] { id });
                        BatchCollector dao = session.GetDao<BatchCollector>();
                        dynamic target = dao.GetTargetModel(id, TargetType);

                        if (target == null)
                        {
                            Logger.DebugLogging(DLevel.ERROR, string.Format("Target is not found. GUID={0} Type={1}", id, TargetType));
                            throw new ArgumentException(string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.ArgumentExceptionMessageTargetNotFound));
                        }

                        CheckAvailableType(target);

                        UpdateDeviceStatus(session, target);

                        SuccessList.Add(target);

                        session.Commit();
                    }
                }
                finally
                {
                    if (reservations != null)
                    {
                        UnlockResource(reservations);
                    }
                }
            }
        }

        #region 状態変更処理
        /// <summary>
        /// Reserves all targets up front, then loads, checks and rewrites each reserved object in
        /// one transaction, and commits once at the end. If any target is missing or rejected, the
        /// exception skips Commit for the whole batch, and the finally block still releases every
        /// reservation.
        /// </summary>
        private void UpdateDeviceStatus(Guid[] targetIds)
        {
            using (Ks.Transaction session = Ks.Cmdb.Default.GetTransaction())
            {
                Reservation[] reservations = LockResource(targetIds);

                try
                {
                    // Iterates the reservations, not the input IDs, and loads each object by
                    // reservation.Identifier as the requested TargetType.
                    foreach (Reservation reservation in reservations)
                    {
                        BatchCollector dao = session.GetDao<BatchCollector>();
                        dynamic target = dao.GetTargetModel(reservation.Identifier, TargetType);

                        // A null result means the DAO found no object of this type with that
                        // identifier.
                        if (target == null)
                        {
                            Logger.DebugLogging(DLevel.ERROR, string.Format("Target is not found. GUID={0} Type={1}", reservation.Identifier, TargetType));
                            throw new ArgumentException(string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.ArgumentExceptionMessageTargetNotFound));
                        }

                        CheckAvailableType(target);

                        UpdateDeviceStatus(session, target);

                        // Added before Commit; the list is read for logging only after the whole
                        // batch succeeds.
                        SuccessList.Add(target);
                    }

                    session.Commit();
                }
                finally
                {
                    if (reservations != null)
                    {
                        UnlockResource(reservations);
                    }
                }
            }
        }

        /// <summary>
        /// Only network devices get an extra check: the object must be a NetworkDevice whose Type
        /// is Node or LeafSpine, otherwise it is reported as not found. Other element types pass
        /// through unchecked.
        /// </summary>
        private void CheckAvailableType(dynamic target)
        {
            switch (TargetType)
            {
                case ElementType.NetworkDevice:
                    NetworkDevice nDevice = target as NetworkDevice;
                    if (nDevice == null || (nDevice.Type != NetworkDeviceType.Node && nDevice.Type != NetworkDeviceType.LeafSpine))
                    {
                        Logger.DebugLogging(DLevel.ERROR, string.Format("Target is not found. GUID={0} Type={1}", target.Identifier, TargetType));
                        throw new ArgumentException(string.Format(
                            CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageTargetNotFound));
                    }
                    break;
            }
        }

        /// <summary>
        /// 取得したターゲットを書き換え
        /// </summary>
        /// <param name="target"></param>
        private void UpdateDeviceStatus(Ks.Transaction session, dynamic target)
        {
            // Applies the status resolved in ValidateParameter. Machines also have
            // OperationalStatus set back to Normal on a reset; degrading or failing a machine
            // leaves OperationalStatus unchanged.
            target.HardwareStatus = ChangeHwStatus;
            if (TargetType == ElementType.Machine)
            {
                if (ChangeHwStatus == HardwareStatus.Normal)
                {
                    target.OperationalStatus = HardwareStatus.Normal;
                }
            }

            BatchCollector dao = session.GetDao<BatchCollector>();
            // Writes the changed object back through the DAO within the caller's transaction; the
            // change is committed only when that caller commits.
            dao.UpdateTargetModel(target, TargetType);
        }
        #endregion 状態変更処理

        #endregion privateメソッド

        /// <summary>
        /// 管理ログ用のメソッド
        /// </summary>
        private void WriteManagemetLog()
        {
            // Writes the management-log entry from Resource.ChangeDeviceStatus. It includes the
            // event's target information (empty when there is no EventHistory), the distinct
            // resource strings and the names of the updated objects.
            InformationLog(EventHistoryLevel.INFO, string.Format(CultureInfo.CurrentCulture, Resource.ChangeDeviceStatus,
                EventData.EventHistory != null ? EventData.EventHistory.TargetInformation : "", (string.Join(", ", ResourceList)), (string.Join(", ", GetTargetDeviceName()))));

            // Sends the same resources and names to the debug log. GetTargetDeviceName is
            // enumerated again here, walking SuccessList a second time.
            Logger.DebugLogging(DLevel.INFO, string.Format(CultureInfo.CurrentCulture,
                "ChangeDeviceStatus {0} : Device {1}", (string.Join(", ", ResourceList)), (string.Join(", ", GetTargetDeviceName()))));
        }

        /// <summary>
        /// Lazily yields the Name member of each updated object. Because the entries are dynamic,
        /// that member is bound at run time, when the sequence is enumerated.
        /// </summary>
        private IEnumerable<string> GetTargetDeviceName()
        {
            foreach (dynamic name in SuccessList)
            {
                yield return name.Name;
            }
        }

        /// <summary>
        /// 認証キー
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                // Only administrator accounts may run this operation.
                return UserAccountType.Admin;
            }
        }


        protected override string Name
        {
            get
            {
                // Returns the name captured in the constructor.
                return ApiName;
            }
        }

        /// <summary>
        /// イベント履歴
        /// </summary>
        protected override bool UseEvent
        {
            get
            {
                // Turns on event history for this operation.
                return true;
            }
        }
    }
}
