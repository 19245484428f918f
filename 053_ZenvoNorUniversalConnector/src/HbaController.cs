/*
 * Builds the synchronous job that registers ("set") or releases an HBA port on a disk array
 * controller, and turns the job's outcome into a job ID or a thrown exception. The constructor
 * stores the action, array ID, controller ID and part in ParameterList and also keeps the part in
 * a field. ValidateParameter checks the format of the WWPN and the optional WWNN. GetActionOrder
 * checks the array, its storage manager, the controller and the existing HBA parts in the CMDB,
 * then produces one set or release action. GetResult rethrows the first frame's exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;

using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;

using CMDao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// HBA設定・解放処理規定クラス
    /// </summary>
    class HbaController : JobOperation<string>
    {
        #region Constants

        /// <summary>処理種別格納キー</summary>
        private const string actionNameParamKey = "actionName";

        /// <summary>DiskArrayのID格納キー</summary>
        private const string diskArrayIdParamKey = "diskArrayId";

        /// <summary>DiskControlerのID格納キー</summary>
        private const string diskcontrollerIdParamKey = "diskcontrollerId";

        /// <summary>ディスクアレイ情報格納キー</summary>
        private const string partsParamKey = "parts";

        #endregion

        #region Work Values

        /// <summary>
        /// 操作対象のパーツ情報
        /// </summary>
        private Model.Parts targetParts;

        #endregion

        /// <summary>
        /// 要求ユーザ権限を返却します。
        /// </summary>
        protected override UserAccountType Authority
        {
            // Modifier authority is required because the job changes HBA registration.
            get { return UserAccountType.Modifier; }
        }

        /// <summary>
        /// 同期設定を返却します。
        /// </summary>
        protected override bool IsSync { get { return true; } }

        /// <summary>
        /// 表示名称を返却します。
        /// </summary>
        protected override string Name
        {
            // Only the exact string "set" gives SetHba; any other value, including "release", null
            // or a misspelling, is named ReleaseHba.
            get { return (((string)ParameterList[actionNameParamKey] == "set") ? "SetHba" : "ReleaseHba"); }
        }

        /// <summary>
        /// SetHba・ReleaseHba処理クラス初期化
        /// </summary>
        /// <param name="actionName">実行操作</param>
        /// <param name="diskArrayId">DiskArrayのID</param>
        /// <param name="diskcontrollerId">DiskController</param>
        /// <param name="parts">ディスクアレイ情報</param>
        public HbaController(string actionName, Guid diskArrayId, Guid diskcontrollerId, Model.Parts parts)
        {
            // シリアライズ対象のパラメータ群を格納します。
            ParameterList[actionNameParamKey] = actionName;
            ParameterList[diskArrayIdParamKey] = diskArrayId;
            ParameterList[diskcontrollerIdParamKey] = diskcontrollerId;
            // The same parts object is held both in ParameterList and in targetParts, so later
            // edits made through targetParts in GetActionOrder also change the stored parameter.
            ParameterList[partsParamKey] = parts;
            // その他のプロパティを初期化します。
            this.targetParts = parts;
        }

        /// <summary>
        /// 操作実施クラスに渡した各種パラメータの値を検証します。
        /// </summary>
        protected override void ValidateParameter()
        {
            // Base validation runs first, so its failures surface before the WWPN checks.
            base.ValidateParameter();

            // A null or empty WWPN is rejected as missing input before the format check.
            if (string.IsNullOrEmpty(targetParts.Address))
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataAreShort, "WWPN"));
            }
            // 大文字英小文字＋数字の16文字でなければならない
            // 「AA00-11BB-22CC-33DD」形式
            Regex pattern = new Regex(@"^[a-zA-Z0-9]{4}-[a-zA-Z0-9]{4}-[a-zA-Z0-9]{4}-[a-zA-Z0-9]{4}$");
            // The pattern requires four groups of four letters or digits joined by hyphens:
            // "AA00-11bb-22CC-33DD" passes, while "AA0011BB22CC33DD" and "AA00-11BB-22CC-33D"
            // fail.
            Match matchResult = pattern.Match(targetParts.Address);
            if (!(matchResult.Success))
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, targetParts.Address));
            }
            // The WWNN is optional at this point and must match the same pattern when present;
            // whether it is required depends on the manager type, which is checked later.
            if (targetParts.ExpandedAddress != null)
            {
                matchResult = pattern.Match(targetParts.ExpandedAddress);
                if (!(matchResult.Success))
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, targetParts.ExpandedAddress));
                }
            }
        }

        /// <summary>
        /// 実処理内容を定義します。
        /// </summary>
        /// <returns>フレーム区画、アクション発行順</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            List<ActionOrder> orders = new List<ActionOrder>();

            // トランザクション開始
            using (Transaction tx = Cmdb.Default.GetTransaction())
            {
                // 引数の取得
                string actionName = (string)ParameterList[actionNameParamKey];
                // Each parameter is read back from ParameterList by key and cast, so it must have
                // the type the constructor stored.
                Guid diskArrayId = (Guid)ParameterList[diskArrayIdParamKey];
                Guid diskcontrollerId = (Guid)ParameterList[diskcontrollerIdParamKey];

                // DAO取得
                CMDao.DiskArray daoDiskArray = tx.GetDao<CMDao.DiskArray>();
                CMDao.DiskController daoDiskController = tx.GetDao<CMDao.DiskController>();
                CMDao.Parts daoParts = tx.GetDao<CMDao.Parts>();
                CMDao.Manager daoManager = tx.GetDao<CMDao.Manager>();

                // 対象チェック
                // ストレージ
                Model.DiskArray diskArray = daoDiskArray.Read(diskArrayId);
                if (null == diskArray)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Disk Array"));
                }

                // 管理サーバのタイプ
                Model.Manager manager = null;
                // The first linked manager of type UVM, SMIS or SVP is used; its type later
                // decides the WWNN requirement and the sub-status changes.
                foreach (Model.Manager m in daoManager.Enumerate(diskArray))
                {
                    if (m.Type == ManagerType.StorageManagerUVM || m.Type == ManagerType.StorageManagerSMIS || m.Type == ManagerType.StorageManagerSVP)
                    {
                        manager = m;
                        break;
                    }
                }
                // When no suitable manager exists, the error names the array.
                if (null == manager)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, diskArray.Name));
                }
                bool isHit = false;
                // The array must also appear among the arrays enumerated under that manager;
                // otherwise it is reported as not usable.
                foreach (Model.DiskArray da in daoDiskArray.Enumerate(manager))
                {
                    if (da.Identifier == diskArray.Identifier)
                    {
                        isHit = true;
                        break;
                    }
                }
                if (isHit == false)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotUsed, diskArray.Name));
                }
                // Only arrays in Managed status accept HBA changes.
                if (diskArray.ManagedStatus != ManagedStatus.Managed)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageNotManaged, diskArray.Name));
                }

                Model.DiskController diskController = null;
                // Every controller of the array is scanned instead of stopping at the first match,
                // so a second controller with the same Identifier raises an error rather than
                // being silently ignored.
                foreach (Model.DiskController cur in daoDiskController.Enumerate(diskArray))
                {
                    if (diskcontrollerId == cur.Identifier)
                    {
                        // 重複チェック
                        if (diskController != null)
                        {
                            throw new ArgumentException(string.Format(
                                CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotUsed));
                        }
                        diskController = cur;
                    }
                }
                if (diskController == null)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DiskController"));
                }

                // UVM managers need the WWNN for both set and release, so an empty ExpandedAddress
                // is rejected here even though validation allowed it.
                if (manager.Type == ManagerType.StorageManagerUVM && string.IsNullOrEmpty(targetParts.ExpandedAddress))
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataAreShort, "WWNN"));
                }

                // 親WWNN付きのパーツを除いたワイルドカードある場合の引数の値でパーツを検索。
                // 重複している場合はエラー
                Model.Parts findTargetParts = null;
                // The parts returned by Find for the WWPN are filtered to HBAs. Only the first HBA
                // whose Address equals the requested WWPN, ignoring case, can be chosen.
                foreach (Model.Parts parts in daoParts.Find(targetParts.Address))
                {
                    if (parts.Type != PartsType.HBA)
                    {
                        continue;
                    }
                
                    // A found HBA whose Address differs from the requested one blocks a set with
                    // an already-registered error showing its WWNN/WWPN; for a release it is
                    // simply passed over.
                    if (!targetParts.Address.Equals(parts.Address, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // HBA WWPNと親WWNNの組み合わせでパーツが存在するかチェック
                        if (actionName == "set")
                        {
                            throw new ArgumentException(string.Format(
                                CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageAlreadyRegistered, parts.ExpandedAddress + "/" + parts.Address));
                        }
                    }
                    else
                    {
                        // 親WWNN指定なしの場合（解放のみ）
                        if (targetParts.ExpandedAddress == null)
                        {
                            // When no WWNN was requested, the first matching HBA is taken as
                            // stored, whatever WWNN it holds.
                            findTargetParts = parts;
                            break;
                        }
                        //親WWNN指定有の場合
                        if (parts.ExpandedAddress != null)
                        {
                            // 指定WWNNと発見WWNNを比較し変えていたらエラー
                            if (!targetParts.ExpandedAddress.Equals(parts.ExpandedAddress, StringComparison.CurrentCultureIgnoreCase))
                            {
                                // Both sides have a WWNN, but they differ even when case is
                                // ignored, so the requested pair does not exist.
                                throw new ArgumentException(string.Format(
                                    CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "WWNN"));
                            }
                        }
                        else // 親WWNN指定あり発見WWNNなし
                        {
                            // At this point the stored HBA has no WWNN. A release always fails
                            // here, while a set copies the requested WWNN onto the stored part
                            // before choosing it.
                            if (actionName == "release" && (parts.ExpandedAddress == null))
                            {
                                throw new ArgumentException(string.Format(
                                    CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "WWNN"));
                            }
                            parts.ExpandedAddress = targetParts.ExpandedAddress;
                        }
                        findTargetParts = parts;
                        break;
                    }
                }

                // パーツを検索しても存在しない場合。set時は新規追加の為問題無い
                if (findTargetParts == null && actionName == "release")
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "HBA"));
                }

                // For a set with no existing HBA, the caller's own part becomes the target and is
                // marked as a Managed HBA; this changes the object also held in ParameterList.
                if (findTargetParts == null)
                {
                    findTargetParts = targetParts;
                    findTargetParts.Type = PartsType.HBA;
                    findTargetParts.ManagedStatus = ManagedStatus.Managed;
                }

                // SVPの場合、サブステータスを設定
                if (manager.Type == ManagerType.StorageManagerSVP)
                {
                    // サブステータスに事前設定、解放済みを追加
                    if (actionName == "set")
                    {
                        // A set adds both the HostLunNotSet and NonOptimizedPath flags and keeps
                        // any others; a release clears only those two.
                        findTargetParts.ManagedSubStatus |= ManagedSubStatus.HostLunNotSet | ManagedSubStatus.NonOptimizedPath;
                    }
                    else
                    {
                        findTargetParts.ManagedSubStatus &= ~(ManagedSubStatus.HostLunNotSet | ManagedSubStatus.NonOptimizedPath);
                    }
                }
                // アクションオーダ生成
                ActionOrder target = null;
                if (actionName == "set")
                {
                    // Guid.Empty and 0 are passed as the first two arguments, as they are for a
                    // release; the job holds only this one order.
                    target = ActionOrder.SetHbaOrder(Guid.Empty, 0, findTargetParts, diskController);
                }
                else
                {
                    target = ActionOrder.ReleaseHbaOrder(Guid.Empty, 0, findTargetParts, diskController);
                }

                // ログパラメータ付与（ストレージ名と、HBAアドレス（親WWNN/HBA )）
                target.Description += string.Format(CultureInfo.CurrentCulture,
                    " ({0})", (String.IsNullOrEmpty(findTargetParts.ExpandedAddress) ? "" : findTargetParts.ExpandedAddress + "/") + (String.IsNullOrEmpty(findTargetParts.Address) ? "" : findTargetParts.Address));
                // The description above gains " (WWNN/WWPN)", or " (WWPN)" when there is no WWNN.
                // logParameter separately names the array, for example "Disk Array : array01".
                logParameter = string.Format(CultureInfo.CurrentCulture, "Disk Array : {0}", diskArray.Name);
                orders.Add(target);

            }
            return orders.ToArray();
        }

        /// <summary>
        /// 操作の結果を返却します。
        /// </summary>
        /// <param name="job">処理したジョブ</param>
        /// <returns>必要に応じ処理結果を埋め込んだジョブのジョブID</returns>
        protected override string GetResult(Job job)
        {
            // Only the first action frame is checked, which matches the single order built above;
            // an exception recorded there is rethrown to the caller.
            if (job.GetActionFrame().Length > 0)
            {
                Exception exce = job.GetActionFrame()[0].HappenedException;
                if (exce != null)
                {
                    throw exce; //同期処理
                }
            }
            // With no frames, or no exception in the first one, the job ID is returned.
            return job.JobId;
        }
    }
}
