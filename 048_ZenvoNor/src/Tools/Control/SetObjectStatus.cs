/*
 * Changes the status mode of one or more objects, with the modes taken from the positional
 * parameters and the objects picked by either -name or -id, plus an optional -type. ParseParams
 * validates the options, fills at most one of NameList and IdList, and may replace the default
 * CustomObject type; Invoke reads these fields, so it must run after a successful ParseParams.
 * Invoke resolves the names or IDs to target identifiers, fails if none are found, and sends the
 * identifiers, the type and every positional parameter to the proxy's ChangeObjectStatus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Tools.Util;
using System.Globalization;

namespace ZenvoNor.Tools.Control
{
    /// <summary>
    /// オブジェクト状態モード変更クラス
    /// </summary>
    [CommandConstants(MinParamNumber = 3, Options = new string[] { OPTION_NAME, OPTION_ID, OPTION_TYPE })]
    [Command("set-object-status", Help = "COMMANDSetObjectStatus", Description = "TargetSetObjectStatus")]
    [Command("sos", Alias = "set-object-status")]
    internal class SetObjectStatus : CommandBase
    {
        /// <summary> オプション </summary>
        #region オプション
        
        /// <summary> オプション：-name </summary>
        private const string OPTION_NAME = "-name";

        /// <summary> オプション：-id </summary>
        private const string OPTION_ID = "-id";

        /// <summary> オプション：-type </summary>
        private const string OPTION_TYPE = "-type";

        #endregion

        /// <summary> 変数 </summary>
        #region 変数
        
        /// <summary> オブジェクト名リスト </summary>
        private List<string> NameList;

        /// <summary> オブジェクトIDリスト </summary>
        private List<string> IdList;

        /// <summary> オブジェクトState種別リスト </summary>
        private readonly List<ElementType> TYPE_LIST = new List<ElementType>() { ElementType.NetworkDevice, ElementType.DiskArray, ElementType.DiskVolume, ElementType.StoragePool, ElementType.CustomObject };

        /// <summary> オブジェクトモードリスト </summary>
        private List<string> ModeList = new List<string>();

        /// <summary> スイッチ種別 </summary>
        private ElementType Type = ElementType.CustomObject;
        #endregion

        /// <summary>
        /// パラメータ解析
        /// </summary>
        /// <param name="args">コマンドライン引数</param>
        /// <returns>解析結果</returns>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();
            // At least one positional parameter is needed, since these become the modes sent in
            // Invoke.
            if (CommandParams.Length < 1)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // 必須オプションが存在することをチェック
            if (!OptionParamTable.ContainsKey(OPTION_NAME) && !OptionParamTable.ContainsKey(OPTION_ID))
            {
                // One of -name or -id is required; the error text cites -name for this case.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, OPTION_NAME);
                return false;
            }

            // 名前、IDの排他オプションチェック
            if (OptionParamTable.ContainsKey(OPTION_NAME) && OptionParamTable.ContainsKey(OPTION_ID))
            {
                // -name and -id exclude each other, so exactly one list is filled below.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, OPTION_NAME, OPTION_ID);
                return false;
            }

            // クラス種類（id有効時はCustomObjectのみ）
            if (OptionParamTable.ContainsKey(OPTION_TYPE))
            {
                // -type needs at least one value; only the first is read.
                if (OptionParamTable[OPTION_TYPE].Length <= 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_TYPE);
                    return false;
                }

                // Parsed case-insensitively, e.g. "diskarray" gives ElementType.DiskArray.
                if (!Enum.TryParse<ElementType>(OptionParamTable[OPTION_TYPE][0], true, out Type))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, OPTION_TYPE, OptionParamTable[OPTION_TYPE][0]);
                    return false;
                }

                // Only the five kinds in TYPE_LIST are allowed, even if the enum parses.
                if (!TYPE_LIST.Contains(Type))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TypeError, OPTION_TYPE, OptionParamTable[OPTION_TYPE][0]);
                    return false;
                }
            }

            // オブジェクト名
            if (OptionParamTable.ContainsKey(OPTION_NAME))
            {
                // -name must carry at least one value.
                if (OptionParamTable[OPTION_NAME].Length <= 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_NAME);
                    return false;
                }

                // Names are stored lower-cased and without duplicates, so "-name Sw1 sw1" leaves
                // one entry, "sw1".
                NameList = new List<string>();

                foreach (var name in OptionParamTable[OPTION_NAME])
                {
                    // Any empty value rejects the whole option.
                    if (string.IsNullOrEmpty(name))
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_NAME);
                        return false;
                    }

                    if (!NameList.Contains(name.ToLower()))
                    {
                        NameList.Add(name.ToLower());
                    }
                }
            }

            // オブジェクトID
            if (OptionParamTable.ContainsKey(OPTION_ID))
            {
                // -type is applied before this check, so -id combined with any -type other than
                // CustomObject is rejected; with no -type the default CustomObject passes.
                if (Type != ElementType.CustomObject)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, OPTION_TYPE, OPTION_ID);
                    return false;
                }

                if (OptionParamTable[OPTION_ID].Length <= 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_ID);
                    return false;
                }

                // IdList is created only when -id is present and stays null otherwise, which
                // Invoke uses to tell which option was given.
                IdList = new List<string>();

                foreach (var id in OptionParamTable[OPTION_ID])
                {
                    if (string.IsNullOrEmpty(id))
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_ID);
                        return false;
                    }

                    // IDs are lower-cased and deduplicated the same way as names.
                    if (!IdList.Contains(id.ToLower()))
                    {
                        IdList.Add(id.ToLower());
                    }
                }
            }
            
            Logger.CompleteMessage();

            return true;
        }

        /// <summary>
        /// 当該コマンドが持する処理の実行
        /// </summary>
        /// <returns>終了コード</returns>
        protected override string Invoke()
        {
            // Targets are resolved next: StoragePool goes by name only, which works because -id
            // forces CustomObject in ParseParams, so NameList is set whenever Type is StoragePool;
            // other types pass whichever list is non-null to the generic lookup.
            Logger.StartMessage();

            // 操作対象の特定
            var targetIdList = (Type == ElementType.StoragePool) ? StorageUtility.EnumerateStoragePoolIdByName(NameList) : CustomObjectUtility.GetTargetId(NameList ?? IdList, Type, true);
            // An empty result throws, quoting whichever option was used with its values joined by
            // spaces, e.g. "sw1 sw2".
            if (targetIdList.Length == 0)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, (NameList != null) ? OPTION_NAME : OPTION_ID, (NameList != null) ? string.Join(" ", NameList) : string.Join(" ", IdList)));
            }

            // The resolved identifiers are logged comma-separated at debug level.
            Logger.DebugLogging(string.Format("Target ID = {0}", string.Join(", ", targetIdList)));
            
            // オブジェクト変更モード
            ModeList = new List<string>(CommandParams);

            // Every positional parameter is forwarded as a mode, in the order given, with the same
            // Type used for the lookup.
            Context.Instance.Proxy.ChangeObjectStatus(targetIdList, Type, ModeList.ToArray());

            Logger.CompleteMessage();

            // Success returns null; errors are thrown.
            return null;
        }
    }
}
