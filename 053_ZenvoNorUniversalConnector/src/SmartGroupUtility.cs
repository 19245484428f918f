/*
 * Turns group and smart-group paths written as "view:path" into query conditions and uses them to
 * fetch machine IDs or host IDs through the session's DAOs. SplitGroupPath splits off the view
 * prefix and passes the rest to FormatGroupPath to normalise it. getConditionBySmartGroupPath then
 * resolves the smart group, optionally narrows the query to a parent group, and hands the result
 * to ConditionUtility.GetCondition. ResetCondition walks a condition tree depth first and gives
 * each node a new GUID, a parent link and a running order. The remaining helpers build AND-joined
 * TargetConditions for each view and check whether a group can be the parent of a new smart group.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Condition;
using static ZenvoNor.ConfigurationManagement.Condition.ConditionUtility;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector {
    using SmartGroupCondition = ZenvoNor.Model.SmartGroupCondition;
    using Machine = ZenvoNor.ConfigurationManagement.Dao.Machine;
    using ServerDefinition = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
    using ServerGroup = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
    using PhysicalGroup = ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup;
    /// <summary>
    /// スマートグループ操作ユーティリティクラスです。
    /// </summary>
    internal class SmartGroupUtility {
        /// <summary>
        /// エレメント種別 運用
        /// </summary>
        private const string ViewType_Operation = "operations";

        /// <summary>
        /// エレメント種別 物理
        /// </summary>
        private const string ViewType_ResourceMachine = "resource";
        
        /// <summary>
        /// エレメント種別 仮想
        /// </summary>
        private const string ViewType_Virtual = "virtual";

        /// <summary>
        /// スマートグループ条件を初期化します。
        /// </summary>
        /// <param name="model">UC.NETから指定された条件</param>
        /// <returns></returns>
        internal static SmartGroupCondition ResetCondition(SmartGroupCondition model) {
            // 条件順序の1番目
            int HeadOrder = 1;

            // ルートの親IDは空(作成の際の検索条件に使用している)
            model.ParentId = Guid.Empty;

            // 引数で指定された配下の条件にIDと条件順序を採番する
            resetCondition(model, Guid.NewGuid(), HeadOrder);
            
            // The tree passed in is changed in place, and the same instance is returned, so the
            // caller's object already carries the new IDs and orders.
            return model;
        }

        /// <summary>
        /// スマートグループ条件を初期化します。
        /// </summary>
        /// <param name="model">初期化するスマートグループ条件</param>
        /// <param name="selfId">スマートグループ条件のID</param>
        /// <param name="currentOrder">配下の条件に採番する順序</param>
        /// <returns>採番後の条件順序</returns>
        private static int resetCondition(SmartGroupCondition model, Guid selfId, int currentOrder) {

            // 自分に採番
            model.Identifier = selfId;
            // 引数で指定した順序を使用
            model.ConditionOrder = currentOrder;

            // 配下の条件にIDと条件順序を採番する
            if (null != model.ConditionList) {
                // Children are numbered in pre-order. The recursive call returns the last order
                // used inside that child's subtree, so the next sibling starts one higher. For
                // example, take a root at 1 with children A and B, where A has a child A1: A gets
                // 2, A1 gets 3, B gets 4, and the call returns 4.
                foreach(SmartGroupCondition smartGroupCondition in model.ConditionList){
                    // 親条件にセット
                    smartGroupCondition.ParentId = selfId;

                    // 採番したあとの順序を次のエレンメント条件に使用
                    currentOrder = resetCondition(smartGroupCondition, Guid.NewGuid(), currentOrder + 1);
                }
            }

            // 採番した順序を返却
            return currentOrder;
        }

        /// <summary>
        /// グループ名とスマートグループ名からエレメント種別、グループパスを取得します。
        /// </summary>
        /// <param name="baseGroupPath">グループパス</param>
        /// <param name="outViewType">エレメント種別</param>
        /// <param name="outGroupPath">グループパス</param>
        internal static void SplitGroupPath(string baseGroupPath, out TargetView outViewType, out string outGroupPath) {
            // 戻り値で使用するデータを初期化
            outViewType = TargetView.Invalid;
            // The out parameters get defaults first because C# requires them to be assigned; when
            // one of the later checks throws, the caller never sees these values.
            outGroupPath = "";

            // エレメント種別
            string viewType = "";

            // グループパス
            string path = "";

            // 受信した文字列から、エレメント種別、グループパスを分離する
            // "<エレメント種別>:<グループパス>"
            string[] splitArray = baseGroupPath.Split(':');
            // エレメント種別、グループパスの両方が含まれていない場合はエラーとする
            if (splitArray.Length != 2) {
                // パラメータの指定が不正。
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageSpecifyPathNotView, baseGroupPath));
            }

            // エレメント種別に含まれる文字列をViewTypeに格納
            viewType = splitArray[0];

            // グループパスに含まれる文字列をpathに格納
            path = splitArray[1];

            // UCからのViewType名とPFMのViewタイプを変換する
            // 物理 → Resource
            if (viewType == ViewType_ResourceMachine) {
                // The comparison is exact and case-sensitive. Only "resource" and "operations" are
                // accepted, so "virtual", which GetViewString can produce, ends in the error
                // branch. Because the input is split on every ':', a path that contains another
                // colon has more than two parts and is rejected earlier.
                outViewType = TargetView.ResourceMachine;
            } else if (viewType == ViewType_Operation) {
                // 運用 → Operation
                outViewType = TargetView.Operation;
            }
            else {
                // 引数指定不能値を指定された場合はエラーとする。

                // パラメータの指定が不正。
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, baseGroupPath));
            }
            
            // 渡されたPathの表記ゆれが吸収されたpathを返す
            outGroupPath = FormatGroupPath(path);
        }

        /// <summary>
        /// TargetView列挙型を文字列に変換します。
        /// </summary>
        /// <param name="viewType">文字列に変換するTargetView列挙型</param>
        /// <returns>文字列</returns>
        internal static string GetViewString(TargetView viewType){
            // Any enum value without a case, such as TargetView.Invalid, leaves this empty string
            // as the result.
            string value = "";
            // The switch maps each TargetView member to the same strings that SplitGroupPath
            // accepts as prefixes, plus the virtual one.
            switch (viewType) { 
                case TargetView.ResourceMachine:
                    // 物理
                    value = SmartGroupUtility.ViewType_ResourceMachine;
                    break;
                case TargetView.Operation:
                    // 運用
                    value = SmartGroupUtility.ViewType_Operation;
                    break;
                case TargetView.Virtual:
                    // 仮想
                    value = SmartGroupUtility.ViewType_Virtual;
                    break;
            }

            return value;
        }

        /// <summary>
        /// 渡されるグループパスの表記ゆれを対応 (不要な文字を削除、開始「/」を付与)
        /// </summary>
        /// <param name="baseGroupPath">グループパス</param>
        /// <returns>リネーム後文字列</returns>
        internal static string FormatGroupPath(string baseGroupPath) {
            // ウィンドウズパス形式バックスラッシュがあれば置換
            string path = "";
            // Backslashes become slashes first, so both separators split alike. For example,
            // "\a//b\" becomes "/a//b/", which splits into "", "a", "", "b", "" and rebuilds as
            // "/a/b".
            path = baseGroupPath.Replace('\\', '/');

            // Splitで分解
            string[] splitArray = path.Split('/');
            // Each kept segment is appended with a leading "/", so the result never has a trailing
            // slash or a doubled slash.
            StringBuilder dataStringBuilder = new StringBuilder();

            // 空の要素を除外して、残りを「/」つなぎで文字列化
            for (int i = 0; i < splitArray.Length; i++){
                // 情報のある要素でチェックして入れる
                if (splitArray[i].Trim().Length > 0) {
                    // A segment is tested with Trim but appended untrimmed, so " x " stays " x "
                    // inside the result, while a segment of only spaces is dropped.
                    dataStringBuilder.Append("/" + splitArray[i]);
                }
            }

            // An empty string, "/" or a string of only separators leaves the builder empty, so
            // root is returned as "/".
            if (dataStringBuilder.Length <= 0) {
                // ルートのみ指定の場合は「/」を返す
                dataStringBuilder.Append("/");
            }

            // 修正後のパスを返します
            return dataStringBuilder.ToString();
        }

        /// <summary>
        /// グループパス、スマートグループパスからGroupConditionを取得します。
        /// </summary>
        /// <param name="elementType">条件取得対象のエレメント種別</param>
        /// <param name="session">PFMセッション</param>
        /// <param name="groupPath">グループパス</param>
        /// <param name="smartGroupPath">スマートグループパス</param>
        /// <returns>GroupCondition</returns>
        private static GroupCondition getConditionBySmartGroupPath(ElementType elementType, Transaction session, string groupPath, string smartGroupPath) {
            
            // The result stays null only until GetCondition assigns it; every other exit from this
            // method is a thrown ArgumentException.
            GroupCondition retCondition = null;
            TargetView viewType = TargetView.Invalid;
            string path = "";
            
            // スマートグループパスをパース
            SplitGroupPath(smartGroupPath, out viewType, out path);
            // スマートグループ詳細取得作成
            SmartGroupdExtendedDetail smartGroupExtendedDetail = new SmartGroupdExtendedDetail(session, viewType, path);

            // 取得したグループ情報がスマートグループでない場合はエラー(IDがゼロか、グループ種別が99999以外はスマートグループではない)
            if ((smartGroupExtendedDetail.GroupId == Guid.Empty) ||
                smartGroupExtendedDetail.GroupType != GroupTypeForSmartGroup.SmartGroup) {
                // パラメータの指定が不正。
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageSpecifyNotSmartGroup, smartGroupPath));
            }

            // 対象条件
            TargetCondition targetGroupCondition = null;
            
            // グループパス指定ありの場合
            if (groupPath.Length > 0) {
                // グループパス正規化
                string normalizeGroupPath = FormatGroupPath(groupPath);

                // groupPath has no view prefix here. The parent is looked up in the view taken
                // from the smart group path, so both paths must belong to the same view.
                SmartGroupParentDetail parentDetail = new SmartGroupParentDetail(session, smartGroupExtendedDetail.ViewType, normalizeGroupPath);

                // 親グループ存在チェック
                if (parentDetail.GroupId == Guid.Empty) {
                    // 指定されたグループが見つからない。
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageGroupNotFound, groupPath));
                }

                // GUIから再帰呼び出し
                targetGroupCondition = parentDetail.GetRecursiveParentGroupIdCondition(elementType);

                // GUIから取得データの後処理
                TargetView targetView = parentDetail.ViewType;
                // Only the resource view gets extra filtering. The StatusFlag filter is added to
                // the same condition object that the parent detail returned, instead of a copy.
                switch (targetView) {
                    case (TargetView.ResourceMachine):
                        // 物理
                        // 運用・異常値のみのコンディションを追加
                        TargetCondition orgCond = targetGroupCondition;
                        // 物理
                        targetGroupCondition = SmartGroupUtility.GetTargetConditionForResourceMachine(orgCond, ManagedStatus.UseDevice);
                        break;
                    // Operation and other views keep the parent condition as it is.
                    default :
                        // 物理以外
                        break;
                }
            }

            // スマートグループ、グループIDを指定し、GroupConditionを作成する。
            retCondition = ConditionUtility.GetCondition(session, elementType, targetGroupCondition, smartGroupExtendedDetail.GroupId);

            // When groupPath is empty, targetGroupCondition is still null at the GetCondition
            // call, so the condition is built from the smart group ID alone.
            return retCondition;
        }

        /// <summary>
        /// グループのパスとスマートグループのパスにマッチするMachineのMachineIDを返します。
        /// </summary>
        /// <param name="session">PFMセッション</param>
        /// <param name="groupPath">グループパス</param>
        /// <param name="smartGroupPath">スマートグループパス</param>
        /// <returns>MachineID</returns>
        internal static IEnumerable<Guid> CollectMachineIdBySmartGroupPath(Transaction session, string groupPath, string smartGroupPath) {

            // スマートグループ、グループパスを指定してGroupConditionを作成
            GroupCondition targetCondition = SmartGroupUtility.getConditionBySmartGroupPath(ElementType.Machine, session, groupPath, smartGroupPath);

            // The Machine DAO evaluates the condition that was built for ElementType.Machine. The
            // element type passed above and the DAO used here must match.
            var dao = session.GetDao<Machine>();
            return dao.GetMachineIds(targetCondition);
        }

        /// <summary>
        /// グループのパスとスマートグループのパスにマッチするServerDefinitionのHostIDを返します。
        /// </summary>
        /// <param name="session">PFMセッション</param>
        /// <param name="groupPath">グループパス</param>
        /// <param name="smartGroupPath">スマートグループパス</param>
        /// <returns>HostID</returns>
        internal static IEnumerable<Guid> CollectHostIdBySmartGroupPath(Transaction session, string groupPath, string smartGroupPath) {

            // スマートグループ、グループパスを指定してGroupConditionを作成
            GroupCondition targetCondition = SmartGroupUtility.getConditionBySmartGroupPath(ElementType.ServerDefinition, session, groupPath, smartGroupPath);

            // The same path as the machine lookup, but built for ElementType.ServerDefinition and
            // read through the ServerDefinition DAO, which returns host IDs.
            var dao = session.GetDao<ServerDefinition>();
            return dao.GetHostIds(targetCondition);
        }
        
        /// <summary>
        /// グループ取得用TargetCondition作成
        /// </summary>
        /// <param name="managedStatus">異常値</param>
        /// <returns>グループ取得用TargetCondition</returns>
        internal static TargetCondition GetTargetConditionForResourceMachine(ManagedStatus managedStatus) {
            // Passing null makes the overload below create a fresh AND condition, whose only
            // filter is then the status flag.
            return SmartGroupUtility.GetTargetConditionForResourceMachine(null, managedStatus);
        }
        
        /// <summary>
        /// グループ取得用TargetCondition作成
        /// </summary>
        /// <param name="guiCond">既存の取得条件</param>
        /// <param name="managedStatus">異常値</param>
        /// <returns>グループ取得用TargetCondition</returns>
        internal static TargetCondition GetTargetConditionForResourceMachine(TargetCondition guiCond, ManagedStatus managedStatus) {

            // A missing condition is replaced by a new AND condition, so the status filter is
            // combined with AND only when the method creates the condition itself.
            if (guiCond == null) {
                // ANDコンディションとして生成
                guiCond = new TargetCondition(ConditionJoinType.And);
            }

            // The filter is added to the caller's object. Calling this twice on the same condition
            // adds the StatusFlag test twice.
            guiCond.AddNumeric(ConditionTargetType.StatusFlag,
                               ConditionFormulaType.EqualTo,
                               managedStatus);
            // The returned reference is the same object that was passed in, unless the argument
            // was null.
            return guiCond;
        }
        
        /// <summary>
        /// グループ取得用TargetCondition作成
        /// </summary>
        /// <returns>グループ取得用TargetCondition</returns>
        internal static TargetCondition GetTargetConditionForOperation() {

            // ANDコンディション
            TargetCondition guiCond = new TargetCondition(ConditionJoinType.And);
            // The condition has no filters at all. The operation view needs no extra restriction,
            // unlike the resource and virtual views.
            return guiCond;
        }
        
        /// <summary>
        /// グループ取得用TargetCondition作成
        /// </summary>
        /// <param name="machineType">マシン種別</param>
        /// <param name="runningStatus">運転状態</param>
        /// <returns>グループ取得用TargetCondition</returns>
        internal static TargetCondition GetTargetConditionForVirtual(MachineType machineType, RunningStatus? runningStatus) {

            // Passing null makes the overload below start from a new AND condition.
            return SmartGroupUtility.GetTargetConditionForVirtual(null, machineType, runningStatus);
        }

        /// <summary>
        /// Adds a MachineType equality filter and, when a running status is given, a RunningStatus
        /// equality filter to guiCond, creating an AND condition if guiCond is null. The filters
        /// are added to the caller's object, which is also returned.
        /// </summary>
        internal static TargetCondition GetTargetConditionForVirtual(TargetCondition guiCond, MachineType machineType, RunningStatus? runningStatus) {

            if (guiCond == null) {
                // ANDコンディションとして生成
                guiCond = new TargetCondition(ConditionJoinType.And);
            }
            
            // The machine type filter is always added, whatever the running status.
            guiCond.AddNumeric(ConditionTargetType.MachineType,
                               ConditionFormulaType.EqualTo,
                               machineType);

            // A null runningStatus adds no running-state filter, so machines in any running state
            // match.
            if (runningStatus!=null){
                guiCond.AddNumeric(ConditionTargetType.RunningStatus,
                                   ConditionFormulaType.EqualTo,
                                   runningStatus.Value);
            }

            // With a condition passed in, the filters end up combined with whatever join type that
            // condition already has.
            return guiCond;
        }



        /// <summary>
        /// 指定したスマートグループパスが作成可能かを判定する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="parentDetail">親グループ情報</param>
        /// <param name="specifiedParent">親グループパス</param>
        /// <returns>判定結果</returns>
        internal static bool CheckSmartGroupCreateToParent(Transaction session, SmartGroupParentDetail parentDetail, string specifiedParent) {
            
            // 指定されたグループから見ただけでは、通常グループか、スマートグループか判断できないので、テーブルで個別で存在を確認する
            if (parentDetail.GroupType == GroupTypeForSmartGroup.VariantType ||
                parentDetail.GroupType == GroupTypeForSmartGroup.SmartGroup) {

                // 指定したグループが見つからない場合
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageGroupNotFound, specifiedParent));
            }
            
            // 静的グループ
            if (parentDetail.GroupType == GroupTypeForSmartGroup.StaticServerGroup) { 
                // Static server groups are read again from their own table, because the parent
                // detail alone does not tell which kind of server group this is.
                var dao = session.GetDao<ServerGroup>();
                // Read gets the group by the ID that the parent detail resolved. Its Type decides
                // whether the group can be a parent.
                var wkServerGroup = dao.Read(parentDetail.GroupId);

                // 物理グループ、カテゴリグループ以外はエラー
                if (wkServerGroup.Type != ServerGroupType.General &&
                    wkServerGroup.Type != ServerGroupType.Category) {

                    // 指定されたグループが見つからない。
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageGroupNotFound, specifiedParent));
                }
            }

            // 物理グループ
            if (parentDetail.GroupType == GroupTypeForSmartGroup.PhysicalGroup) { 
                // A physical group is allowed as a parent only when it is a rack or a user-defined
                // group.
                var dao = session.GetDao<PhysicalGroup>();
                // Physical groups are read from the PhysicalGroup table for the same reason, so
                // that their subtype can be checked.
                var wkPhysicalGroup = dao.Read(parentDetail.GroupId);
                
                // スマートグループからみて、親のグループ(物理グループ)のタイプをチェック
                // 物理、ユーザー定義以外はエラー
                if (wkPhysicalGroup.Type != PhysicalGroupType.Rack &&
                    wkPhysicalGroup.Type != PhysicalGroupType.UserSetting)
                {
                    
                    // 指定されたグループが見つからない。
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageGroupNotFound, specifiedParent));
                }
            }
            // Every failed check throws an ArgumentException, so the method returns true or throws
            // and never returns false. A group type that matches none of the checks above passes
            // without any table read.
            return true;
        }
    }
}
