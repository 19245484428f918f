/*
 * Imports smart groups from an XML file into the group at a given path. ValidateParameter
 * deserializes the file into SmartGroupListXml and checks that its view matches the target path
 * and that the parent can take new groups. It then turns each entry into a PhysicalGroup and
 * SmartGroupCondition pair and stores them in importList. InvokeImpl reads that list together with
 * parentDetail, which ValidateParameter also sets, so validation has to run first; it creates
 * every group in one transaction, committed once. SmartGroupCommon holds static helpers: one
 * normalises and checks a target/formula/value input and adds it to a condition tree, and the
 * others create, update or delete a smart group inside a transaction the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Xml.Serialization;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Condition;

namespace ZenvoNor.UniversalConnector
{
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    using ZenvoNor.ConfigurationManagement;
    /// <summary>
    /// SmartGroup設定情報からスマートグループをインポートするコマンドクラスです。
    /// </summary>
    internal class ImportSmartGroup : OperationContract<object>
    {
        // パラメータ名
        // ファイルパス
        private const string fileNameParamKey = "fileName";
        // インポート先スマートグループのパス
        private const string groupPathParamKey = "groupPath";

        // インポート先スマートグループの基本情報
        private SmartGroupParentDetail parentDetail;
        // ディレクトリの種類
        private ConditionUtility.TargetView viewType;

        /// <summary>
        /// 実行に必要な権限
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                // A fixed account type, so the same authority applies whatever file or path is
                // passed.
                return UserAccountType.Operators;
            }
        }

        /// <summary>
        /// イベントを使用するかどうか
        /// </summary>
        protected override bool UseEvent
        {
            get
            {
                // Fixed true, independent of the parameters; InvokeImpl writes an information
                // event after a successful import.
                return true;
            }
        }

        // インポートするスマートグループのリスト
        private Dictionary<PhysicalGroup,SmartGroupCondition> importList = new Dictionary<PhysicalGroup,SmartGroupCondition>();

        /// <summary>
        /// スマートグループを一括作成する処理のコンストラクタです。
        /// </summary>
        /// <param name="fileName">ファイルパス</param>
        /// <param name="groupPath">スマートグループのパス</param>
        public ImportSmartGroup(string fileName, string groupPath)
        {
            // Both values live in the inherited ParameterList under the key constants, and
            // ValidateParameter reads them back by the same keys, so renaming a key means changing
            // both places.
            ParameterList[fileNameParamKey] = fileName;
            ParameterList[groupPathParamKey] = groupPath;
        }

        /// <summary>
        /// 入力チェック
        /// </summary>
        protected override void ValidateParameter()
        {
            // XMLシリアライザ取得
            XmlSerializer xmlSera = new XmlSerializer(typeof(SmartGroupListXml));

            // ファイルからXMLをデシリアライズする
            string groupPath = (string)ParameterList[groupPathParamKey];
            // SplitGroupPath fills these two outputs. The view is compared with the file's
            // ViewType further down, and the parent path is used to build parentDetail.
            ConditionUtility.TargetView groupPathView;
            string groupPathParentPath;
            // The group path is split before the file is read, so the path is parsed even when the
            // file later proves missing or unreadable.
            SmartGroupUtility.SplitGroupPath(
                groupPath, out groupPathView, out groupPathParentPath);

            SmartGroupListXml listXml = null;
            string fileName = (string)ParameterList[fileNameParamKey];
            // A missing file is reported as an ArgumentException that names the path, instead of
            // the generic read failure raised by the catch below.
            if (!System.IO.File.Exists(fileName))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                            Resource.ArgumentExceptionMessageSpecifiedFileNotFound,
                                            fileName));
            }
            // The catch has no exception type, so any open, I/O or deserialization error becomes
            // the same ExecuteException. The caught exception is not passed on, so only the file
            // name reaches the caller.
            try
            {
                // FileMode.Open with read access; the using block closes the stream as soon as
                // deserialization finishes, before any of the parsed data is used.
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    // XmlSerializer fills SmartGroupListXml through its public parameterless
                    // constructor and properties. Element names come from the XmlElement
                    // attributes, for example repeated SmartGroupXml elements under the root.
                    listXml = (SmartGroupListXml)xmlSera.Deserialize(fs);
                }
            }
            catch
            {
                throw new ExecuteException(string.Format(CultureInfo.InvariantCulture,
                                                         Resource.ExecuteExceptionMessageSpecifiedFileReadFailed,
                                                         fileName));
            }

            // XMLにあるViewが現在のディレクトリのViewと違っていれば終了
            viewType = (ConditionUtility.TargetView)ConditionUtility.ConvertValue(listXml.ViewType, typeof(ConditionUtility.TargetView));
            // viewType is stored in the field and also used later to build parentDetail. A file
            // exported from one view is rejected when the target path belongs to another view.
            if (viewType != groupPathView)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                            Resource.ArgumentExceptionMessageSpecifiedFileNotImport,
                                            groupPath));
            }

            // Commit is never called on this session, so it only serves the parent lookup and the
            // checks; disposing it at the end of the block closes it.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // SmartGroupの存在確認とReadOnlyチェック
                parentDetail = new SmartGroupParentDetail(session, viewType, groupPathParentPath);
                // This runs before the null check on the list, so a file that holds no groups
                // still fails when the target parent cannot take new smart groups.
                SmartGroupUtility.CheckSmartGroupCreateToParent(session, parentDetail, groupPath);

                // インポートリストが無ければ終了
                if (listXml.SmartGroupXml == null) return;

                // シリアライズしたXMLからスマートグループ情報を作成して、パラメータに保持しておく
                List<string> tmpNameList = new List<string>();
                // Both variables are reassigned on every iteration; each entry gets a fresh
                // PhysicalGroup and condition from the XML objects.
                PhysicalGroup group;
                SmartGroupCondition condition;
                // Entries are processed in file order. Names that repeat inside the file are
                // caught here, while clashes with groups that already exist under the parent are
                // only checked in InvokeImpl. Any exception leaves importList partly filled, but
                // the command stops.
                foreach (SmartGroupXml smartXml in listXml.SmartGroupXml)
                {
                    // スマートグループ情報の作成
                    group = smartXml.createModel();
                    // スマートグループ名チェック
                    if (!ZenvoNor.UniversalConnector.Utility.IsFreeString(group.Name, ZenvoNor.UniversalConnector.Utility.AllowedStringForGroup))
                    {
                        // The name must pass IsFreeString with the group character set; the
                        // message shows the rejected name.
                        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                                    Resource.ArgumentExceptionMessage,
                                                    group.Name));
                    }
                    // スマートグループの重複チェック
                    if (tmpNameList.Contains(group.Name))
                    {
                        // For example, two entries both named "A": the second one throws here.
                        // List.Contains uses ordinal string equality, so "A" and "a" are both
                        // accepted.
                        throw new ExecuteException(string.Format(CultureInfo.InvariantCulture,
                                                                 Resource.ExecuteExceptionMessageExistSameNameInFile,
                                                                 group.Name));
                    }
                    // The name is recorded only after both checks pass, so the list holds only
                    // names that are already queued for import.
                    tmpNameList.Add(group.Name);
                    // 条件情報の作成
                    condition = smartXml.createConditionModel();
                    // 条件情報内のJoinTypeの整理
                    condition = SmartGroupUtility.ResetCondition(condition);
                    // スマートグループ情報として登録
                    importList.Add(group, condition);
                }
            }
        }

        /// <summary>
        /// 処理概要
        /// </summary>
        /// <returns>常にnull</returns>
        protected override object InvokeImpl()
        {
            // インポートリストが無ければ終了
            if (importList == null || importList.Count <= 0) return null;

            // This stays null when the parent is a dummy, and the finally block then passes null
            // to UnlockResource.
            Model.Reservation[] reservations = null;
            // スマートグループ作成の場合は親にロックをかける（自動でCommitする）
            if (!parentDetail.IsDummy)
            {
                // The parent is locked only when it exists as a real group. The lock is taken
                // before the transaction opens and released only in finally, so it covers every
                // name check and creation below.
                reservations = LockResource(new Guid[] { parentDetail.GroupId });
            }
            try
            {
                // A single transaction for the whole list. If a name check throws partway through,
                // Commit at the end is never reached, so none of the groups created earlier in the
                // loop are committed.
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    foreach (KeyValuePair<PhysicalGroup, SmartGroupCondition> pair in importList)
                    {
                        // 重複チェック
                        if (!parentDetail.IsNotExistName(session, Guid.Empty, pair.Key.Name))
                        {
                            // The name check is done again here because ValidateParameter compared
                            // names only within the file, not against groups that already exist
                            // under the parent.
                            throw new ExecuteException(Resource.ExecuteExceptionNotUnique);
                        }
                        // 作成する
                        SmartGroupCommon.CreateSmartGroup(session, parentDetail, pair.Key, pair.Value);
                    }

                    // Commit runs only after every pair has been created; the order of creation is
                    // the Dictionary's enumeration order.
                    session.Commit();
                }
            }
            finally
            {
                // ロック解放
                UnlockResource(reservations);
            }

            // The log sits after the finally block, so it is written only when the import
            // succeeds; any exception skips it.
            InformationLog(EventHistoryLevel.Information,
                 ActionLog.GetMessageWithoutTarget(EventData.EventHistory,
                                                                        Resource.TargetSmartGroup,
                                                                        Resource.ActionImport));

            // Every path through this method returns null; the generic result type object carries
            // no data for this command.
            return null;
        }

        /// <param name="condition">条件情報</param>
        private void checkCondition(SmartGroupCondition condition)
        {
        }
    }
    /// <summary>
    /// スマートグループ関連の共通処理をまとめたクラスです。
    /// </summary>
    internal class SmartGroupCommon
    {
        // ------------------------------ 入力変換共通 ------------------------------
        /// <summary>
        /// 入力値を整形して文字列の条件情報としてスマートグループ情報に登録する
        /// </summary>
        /// <param name="orgCondition">条件情報</param>
        /// <param name="view">ディレクトリ名</param>
        /// <param name="orgTarget">文字列形式の条件項目</param>
        /// <param name="orgFormula">文字列形式の条件式</param>
        /// <param name="orgValues">文字列形式の条件値</param>
        /// <returns>条件情報</returns>
        internal static SmartGroupCondition CheckConditionSetting(SmartGroupCondition orgCondition, ConditionUtility.TargetView view, object orgTarget, object orgFormula, List<string> orgValues)
        {
            // 結果として値を返す奴
            SmartGroupCondition condition = orgCondition;

            // These are given starting values because the out call and the conversions below
            // replace them step by step.
            ConditionTargetType target = ConditionTargetType.None;
            ConditionFormulaType formula = ConditionFormulaType.None;
            object tmpTarget = null;
            object tmpFormula = null;
            List<string> tmpValues = null;

            // Normalises aliases and trims the values. tmpValues becomes the same list object as
            // orgValues, so the trimming and replacements also change the caller's list.
            convertInputParams(orgTarget, orgFormula, orgValues, out tmpTarget, out tmpFormula, out tmpValues);

            tmpTarget = ConditionUtility.ConvertValue(tmpTarget, typeof(ConditionTargetType));
            // A null conversion becomes the zero value. The check below rejects None and any
            // number that is not defined in the enum, and the message shows the original input.
            target = tmpTarget == null ? 0 : (ConditionTargetType)tmpTarget;
            if (target == ConditionTargetType.None || !Enum.IsDefined(typeof(ConditionTargetType), target))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                            Resource.ArgumentExceptionMessageInputDataIsInvalid,
                                            (string)orgTarget));
            }
            // The formula goes through the same steps as the target: convert, map null to zero,
            // then reject None or undefined values.
            tmpFormula = ConditionUtility.ConvertValue(tmpFormula, typeof(ConditionFormulaType));
            formula = tmpFormula == null ? 0 : (ConditionFormulaType)tmpFormula;
            if (formula == ConditionFormulaType.None || !Enum.IsDefined(typeof(ConditionFormulaType), formula))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                            Resource.ArgumentExceptionMessageInputDataIsInvalid,
                                            (string)orgFormula));
            }

            // The formula decides how many values are allowed. NestedAnd and NestedOr need at
            // least one value. Nested_Belongs and Nested_NotBelongs accept none, or an empty first
            // value. Every other formula needs exactly one value.
            switch (formula)
            {
                case ConditionFormulaType.NestedAnd:
                case ConditionFormulaType.NestedOr:
                    // NestedAndとNestedOrの場合は、追加条件があるのに値がないので、エラーにする
                    if (tmpValues == null || tmpValues.Count <= 0)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                                      Resource.ArgumentExceptionMessageSpecifyNotValue));
                    }
                    break;
                case ConditionFormulaType.Nested_Belongs:
                case ConditionFormulaType.Nested_NotBelongs:
                    // Nested_Belongs, Nested_NotBelongsの場合は値の有無で分かれるので別に処理
                    if (tmpValues != null && tmpValues.Count > 0 && tmpValues[0].Length > 0)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                                                  Resource.ArgumentExceptionMessageSpecifyCanNotValue,
                                                                  (string)orgFormula));
                    }
                    // Replaced with exactly one empty string, so the loop below adds a single
                    // condition with an empty value.
                    tmpValues = new List<string>();
                    tmpValues.Add("");
                    break;
                default:
                    // それ以外はここで値を確認
                    // 入力値の数を確認
                    if (tmpValues == null || tmpValues.Count <= 0)
                    {
                        // For example, Equal with no values throws here, and Equal with ["1","2"]
                        // throws the multi-value error on the next branch.
                        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                                      Resource.ArgumentExceptionMessageSpecifyNotValue));
                    }
                    else if (tmpValues.Count > 1)
                    {
                        // Nested系、Nested_Belongs, Nested_NotBelongs以外は値が繰り返しいない
                        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                                                  Resource.ArgumentExceptionMessageSpecifyCanNotMultuValue,
                                                                  (string)orgFormula));
                    }
                    break;
            }

            // 列挙型の条件項目かどうか
            Type valueType = ConditionUtility.GetConditionValueType(target);
            // NestedAnd、NestedOr指定で条件項目が列挙型なら対応するAndOrの条件情報を作成する。
            if (valueType.IsEnum)
            {
                // Enum-valued targets accept only NestedAnd or NestedOr. AddNested's return value
                // replaces condition, so every value below is added under the new nested node, and
                // that node, not orgCondition, is what the method returns.
                if (formula == (ConditionFormulaType)ConditionFormulaType.NestedAnd)
                {
                    condition = condition.AddNested(ConditionJoinType.And);
                }
                else if (formula == (ConditionFormulaType)ConditionFormulaType.NestedOr)
                {
                    condition = condition.AddNested(ConditionJoinType.Or);
                }
                else
                {
                    // 条件式とは不一致の条件項目が指定された場合は、エラーとする
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                                              Resource.ArgumentExceptionMessageSpecifyFormulaInvalidTarget,
                                                              (string)orgFormula,
                                                              (string)orgTarget));
                }
            }

            // 複数存在する入力値を、個別の条件情報にして登録する。
            foreach (string value in tmpValues)
            {
                // Each value gets the same check used by the smart group screen. The original
                // target and formula are passed along only so error messages can show the text the
                // user entered.
                checkConditionXml(view, target, formula, value, orgTarget, orgFormula);

                // スマートグループ画面の列挙型条件値と登録処理の整合性を取る
                string tmpValue = value;
                if (valueType.IsEnum)
                {
                    // Enum values are stored as the integer of the member; for example, a member
                    // whose underlying value is 3 is stored as "3". SmartGroupXml stores enum
                    // values the same way when it reads a file.
                    tmpValue = Convert.ToInt32(ConditionUtility.ConvertValue(value, valueType)).ToString();
                }

                // One AddString call per value, so a nested formula with three values adds three
                // string conditions under the same node.
                condition.AddString(target, formula, tmpValue);
            }

            return condition;
        }

        /// <summary>
        /// UCで受け渡した入力値を、UI単位のチェックにかける前の【表現違い】の整形を行います。
        /// </summary>
        /// <param name="orgTarget">旧条件項目</param>
        /// <param name="orgFormula">旧条件式</param>
        /// <param name="orgValues">旧条件値</param>
        /// <param name="tmpTarget">新条件項目</param>
        /// <param name="tmpFormula">新条件式</param>
        /// <param name="tmpValues">新条件値</param>
        private static void convertInputParams(object orgTarget, object orgFormula, List<string> orgValues, out object tmpTarget, out object tmpFormula, out List<string> tmpValues)
        {

            // 条件式とUI上では異なる表現を共通化する
            // 条件値とUI上では異なる表現を共通化する
            // （条件項目は、一致した表現の奴しか入ってこない）
            tmpTarget = orgTarget;
            // Target and formula pass through unchanged unless one of the alias cases below
            // matches.
            tmpFormula = orgFormula;

            // 値の方が文字列で、且つEnum（orgValues を渡してしまっていると、
            // 表記揺れがあるものはInputDataIsInvalidでは引っかからないのでそれを避けるための対応）
            tmpValues = orgValues;
            // The null test is inside the loop condition, so a null list skips trimming. Assigning
            // back writes into orgValues too, because it is the same list.
            for( int i = 0; tmpValues != null && i < tmpValues.Count; i++ ){
                tmpValues[i] = tmpValues[i].Trim();
            }

            // 条件式
            if (orgFormula.ToString().ToLower() == "beginswith")
            {
                // Any spelling of beginswith, compared in lower case with the current culture, is
                // replaced by the enum member's name so the conversion in CheckConditionSetting
                // matches it.
                tmpFormula = ConditionFormulaType.BeginsWith.ToString();
            }
            if (orgTarget.ToString().ToLower() == "sensorcurrentstatus")
            {
                // The alias sensorcurrentstatus becomes SensorStatus. The checks below still read
                // the original formula and values, not the converted target.
                tmpTarget = ConditionTargetType.SensorStatus.ToString();

                // センサ状態に対する条件式＝NestedAnd/NestedOrでの値の数チェック
                if (orgFormula.ToString().ToLower() == ConditionFormulaType.NestedAnd.ToString().ToLower() ||
                    orgFormula.ToString().ToLower() == ConditionFormulaType.NestedOr.ToString().ToLower())
                {
                    // Warning or Criticalか
                    if (orgValues != null && orgValues.Count > 1)
                    {
                        // For example, sensorcurrentstatus with NestedOr and the values Warning
                        // and Critical throws here; nested sensor conditions take one value.
                        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                                  Resource.ArgumentExceptionMessageSpecifiedValueOnlyOne,
                                                  (string)orgTarget));
                    }
                }
                // Warning or Critical
                if (orgValues != null && orgValues.Count > 0 && orgValues[0].ToLower() == "warningorcritical")
                {
                    // Writes into the shared list, so the spelling of warningorcritical is
                    // normalised for the caller as well.
                    tmpValues[0] = SensorStatus.WarningOrCritical.ToString();
                }
            }

            // Date targets allow only Equal or NotEqual, compared against the original formula
            // text in lower case. For example, BeginsWith on CheckedDate throws here.
            if (orgTarget.ToString().ToLower() == ConditionTargetType.CheckedDate.ToString().ToLower() ||
                orgTarget.ToString().ToLower() == ConditionTargetType.SensorCheckedDate.ToString().ToLower() ||
                orgTarget.ToString().ToLower() == ConditionTargetType.SensorUpdatedDate.ToString().ToLower() ||
                orgTarget.ToString().ToLower() == ConditionTargetType.SensorLatestDate.ToString().ToLower())
            {
                // 不正な条件式と条件項目の組み合わせチェック
                if (orgFormula.ToString().ToLower() != ConditionFormulaType.Equal.ToString().ToLower() &&
                    orgFormula.ToString().ToLower() != ConditionFormulaType.NotEqual.ToString().ToLower())
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                          Resource.ArgumentExceptionMessageSpecifyFormulaInvalidTarget,
                                          (string)orgFormula,
                                          (string)orgTarget));
                }
            }

            //インベントリ収集時刻、センサ最新状態取得時刻、最終状態変更時刻、状態確認時刻、条件値がない場合、小数機の処理
            // 小数第２位調整
            if (orgTarget.ToString().ToLower() == ConditionTargetType.CheckedDate.ToString().ToLower() ||
                orgTarget.ToString().ToLower() == ConditionTargetType.SensorCheckedDate.ToString().ToLower() ||
                orgTarget.ToString().ToLower() == ConditionTargetType.SensorUpdatedDate.ToString().ToLower() ||
                orgTarget.ToString().ToLower() == ConditionTargetType.SensorLatestDate.ToString().ToLower() ||
                orgTarget.ToString().ToLower() == ConditionTargetType.VirtualBios.ToString().ToLower())
            {
                int i = 0;
                if (tmpValues != null && tmpValues.Count > 0 && !int.TryParse(Convert.ToString((Convert.ToDouble(tmpValues[0]) * 10)), out i))
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                                Resource.ArgumentExceptionMessageNotSupportedDecimal,
                                                (string)orgTarget,
                                                tmpValues[0]));
                }
            }
        }

        /// <summary>
        /// 各値の整合性を確認します。
        /// </summary>
        /// <param name="view">ビューの種類</param>
        /// <param name="target">条件項目</param>
        /// <param name="formula">条件式</param>
        /// <param name="value">条件値</param>
        /// <param name="orgTarget">条件項目（IMのエラー用）</param>
        /// <param name="orgFormula">条件式（IMのエラー用）</param>
        private static void checkConditionXml(ZenvoNor.ConfigurationManagement.Condition.ConditionUtility.TargetView view, ConditionTargetType target, ConditionFormulaType formula, string value, object orgTarget, object orgFormula)
        {
            // スマートグループ画面と同じチェックができるユーティリティを使用して、入力値のチェックを行う
            ConditionUtility.CheckConditionResult checkResult = ConditionUtility.CheckConditionSetting(view, target, formula, value);
            // Each failing result becomes an ArgumentException whose message shows the text the
            // user entered. Results not listed here return without any error.
            switch (checkResult)
            {
                case ConditionUtility.CheckConditionResult.IllegalTarget:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                                Resource.ArgumentExceptionMessageInputDataIsInvalid,
                                                (string)orgTarget));
                // The view is shown by its enum member name, so the message tells which view
                // rejected the target.
                case ConditionUtility.CheckConditionResult.IllegalView:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                                Resource.ArgumentExceptionMessageSpecifyTargetInvalidView,
                                                (string)orgTarget,
                                                Enum.GetName(typeof(ConditionUtility.TargetView), view)));
                case ConditionUtility.CheckConditionResult.IllegalFormula:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                                Resource.ArgumentExceptionMessageInputDataIsInvalid,
                                                (string)orgFormula));
                case ConditionUtility.CheckConditionResult.FormulaNotCompatible:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                                Resource.ArgumentExceptionMessageSpecifyFormulaInvalidTarget,
                                                (string)orgFormula,
                                                (string)orgTarget));
                // The three value errors and the permission error all quote the value after
                // trimming and alias conversion, not the untouched input.
                case ConditionUtility.CheckConditionResult.ValueInvalid:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                                Resource.ArgumentExceptionMessageInputDataIsInvalid,
                                                value));
                case ConditionUtility.CheckConditionResult.ValueUnderMinimum:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                                Resource.ArgumentExceptionMessageSpecifyExceedLowerValue,
                                                value));
                case ConditionUtility.CheckConditionResult.ValueUpperMaximum:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                                Resource.ArgumentExceptionMessageSpecifyExceedUpperValue,
                                                value));
                case ConditionUtility.CheckConditionResult.NonPermissibleValue:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                                Resource.ArgumentExceptionMessageSpecifyNotPermitValue,
                                                value));
            }

        }

        // ------------------------------ スマートグループ作成用共通 ------------------------------
        /// <summary>
        /// スマートグループのBody部分の情報を作成します。
        /// </summary>
        /// <param name="name">グループ名</param>
        /// <returns>スマートグループのトップグループ</returns>
        internal static PhysicalGroup MakeSmartGroupModel(string name)
        {
            // phyGrp作成
            PhysicalGroup phyGrp = new PhysicalGroup();

            // The group is built in memory only; nothing here writes to storage.
            phyGrp.Name = name;
            phyGrp.Type = PhysicalGroupType.SmartGroup;
            phyGrp.ManagedStatus = ManagedStatus.Active;
            phyGrp.NodeType = NodeType.SmartGroup;
            // OR adds the SmartGroup flag to whatever the constructor set in NodeCapability
            // instead of overwriting it.
            phyGrp.NodeCapability |= NodeCapability.SmartGroup;
            return phyGrp;
        }

        // ------------------------------ スマートグループ更新用共通 ------------------------------
        /// <summary>
        /// スマートグループを作成します、
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="parentDetail">スマートグループの親情報</param>
        /// <param name="phyGrp">トップグループ情報</param>
        /// <param name="condition">条件情報</param>
        internal static void CreateSmartGroup(ZenvoNor.ConfigurationManagement.Transaction session, SmartGroupParentDetail parentDetail, PhysicalGroup phyGrp, SmartGroupCondition condition )
        {
            // 条件をリセット
            condition = SmartGroupUtility.ResetCondition(condition);

            // 作成
            parentDetail.CreateSmartGroup(session, phyGrp, condition);
        }
        /// <summary>
        /// ［特定グループ設定］コマンドのUpdateSmartGroup。ただし、Contractメソッドにはしない。
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="phyGrp">スマートグループのトップグループ</param>
        /// <param name="condition">条件情報</param>
        /// <param name="isGroupUpdate">条件情報のみ変更の場合m false を指定</param>
        internal static void UpdateSmartGroup(ZenvoNor.ConfigurationManagement.Transaction session, PhysicalGroup phyGrp, SmartGroupCondition condition, bool isGroupUpdate)
        {
            // Both DAOs come from the caller's session, so this work joins that transaction; the
            // method never commits.
            ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup phyGrpDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>();
            ZenvoNor.ConfigurationManagement.Dao.SmartGroupCondition conditionDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.SmartGroupCondition>();

            // 条件をリセット
            condition = SmartGroupUtility.ResetCondition(condition);

            // The steps run in a fixed order: remove phyGrp's existing conditions, create the new
            // tree, then connect its top node to phyGrp. The connect step needs the condition
            // created on the line before.
            conditionDao.Delete(phyGrp);
            conditionDao.CreateCondition(condition);
            conditionDao.ConnectTopNode(condition, phyGrp);

            // グループ情報の更新が無ければ終了
            if (!isGroupUpdate) return;

            // The group row is updated only when isGroupUpdate is true; the conditions are
            // replaced either way.
            phyGrpDao.Update(phyGrp);
        }

        /// <summary>
        /// ［特定グループ設定］コマンドのDeleteSmartGroup。ただし、Contractメソッドにはしない。
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="phyGrp">トップグループ</param>
        internal static void DeleteSmartGroup(ZenvoNor.ConfigurationManagement.Transaction session, PhysicalGroup phyGrp)
        {
            // DAOs taken from the caller's session; as with the update method, the deletes are
            // committed by the caller, not here.
            ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup phyGrpDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>();
            ZenvoNor.ConfigurationManagement.Dao.SmartGroupCondition conditionDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.SmartGroupCondition>();

            // Conditions are deleted before the group row, the same order as the update method,
            // which handles conditions before the group.
            conditionDao.Delete(phyGrp);
            phyGrpDao.Delete(phyGrp);
        }
    }
}
