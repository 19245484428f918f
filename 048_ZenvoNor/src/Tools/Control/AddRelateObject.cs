/*
 * Links a custom object, named by the one positional parameter, to a single target resource given
 * by -dest, with an optional direction from -dir. ParseParams checks the arguments and fills the
 * Type and Direction fields that Invoke later reads, so it must run first. Invoke resolves both
 * names to identifiers, requires exactly one destination match and passes everything to the
 * proxy's ConnectTargetResource.
 */
namespace ZenvoNor.Tools.Control
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using ZenvoNor.Model;
    using ZenvoNor.Tools.Util;

    [CommandConstants(MinParamNumber = 4, Options = new string[] { OPTION_DEST_OBJECT, OPTION_DIRECTION })]
    [Command("add-relate object", Help = "COMMANDAddRelateObject", Description = "TargetAddRelateObject")]
    internal class AddRelateObject : CommandBase
    {
        /// <summary> オプション </summary>
        #region オプション

        /// <summary> オプション：-dest </summary>
        private const string OPTION_DEST_OBJECT = "-dest";

        /// <summary> オプション：-dir </summary>
        private const string OPTION_DIRECTION = "-dir";
        #endregion

        /// <summary> 変数 </summary>
        #region 変数
        private ModelName Type;
        private ObjectDirection Direction;
        #endregion

        /// <summary>
        /// コマンドライン引数の解析、エラーチェック
        /// </summary>
        /// <param name="args">コマンドライン引数</param>
        /// <returns>解析結果</returns>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            // パラメータ数チェック
            if (CommandParams.Length != 1)
            {
                // Exactly one positional parameter, the custom object name, is accepted; zero or
                // several fail here.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // -dest is required; it is checked first for presence, then for its value count.
            if (!OptionParamTable.ContainsKey(OPTION_DEST_OBJECT))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, OPTION_DEST_OBJECT);
                return false;
            }

            // -dest takes two values: index 0 is the destination object name, index 1 its model
            // type.
            if (OptionParamTable[OPTION_DEST_OBJECT].Length != 2)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_DEST_OBJECT);
                return false;
            }

            // Parsed case-insensitively, so "rack" and "RACK" both give ModelName.Rack; an unknown
            // name fails with the offending value in the message.
            if (!Enum.TryParse<ModelName>(OptionParamTable[OPTION_DEST_OBJECT][1], true, out Type))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, OPTION_DEST_OBJECT, OptionParamTable[OPTION_DEST_OBJECT][1]);
                return false;
            }

            // Without -dir, Direction keeps its enum default value.
            if (OptionParamTable.ContainsKey(OPTION_DIRECTION))
            {
                if (OptionParamTable[OPTION_DIRECTION].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_DIRECTION);
                    return false;
                }

                if (!Enum.TryParse<ObjectDirection>(OptionParamTable[OPTION_DIRECTION][0], true, out Direction))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, OPTION_DIRECTION, OptionParamTable[OPTION_DIRECTION][0]);
                    return false;
                }
            }

            Logger.CompleteMessage();
            return true;
        }

        /// <summary>
        /// 当該コマンドが持つ処理の実行
        /// </summary>
        /// <returns>終了コード</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            // Guid.Empty means no custom object matched the positional name.
            var customObjectId = CustomObjectUtility.GetCustomObjectId(CommandParams[0]);
            if (Guid.Empty.Equals(customObjectId))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, CommandParams[0]));
            }

            // Stays empty when a Machine or Rack name is unresolved, so the not-found check below
            // catches it.
            var targetId = new Guid[0];
            // Machine and Rack use the single-result lookup, which returns Guid.Empty on no match
            // and is wrapped into a one-element array otherwise.
            if (Type == ModelName.Machine || Type == ModelName.Rack)
            {
                var tId = CustomObjectUtility.GetTargetId(OptionParamTable[OPTION_DEST_OBJECT][0], Type);
                if (!Guid.Empty.Equals(tId))
                {
                    targetId = new Guid[] { tId };
                }
            }
            else
            {
                // Other types use the list lookup with an element type derived from the model
                // type, which can return several matches.
                targetId = CustomObjectUtility.GetTargetId(new List<string>() { OptionParamTable[OPTION_DEST_OBJECT][0] }, CustomObjectUtility.GetElementType(Type), true);
            }

            // Exactly one target is required; no match and several matches both throw with the
            // -dest name in the message.
            if (targetId.Length == 0)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, OPTION_DEST_OBJECT, OptionParamTable[OPTION_DEST_OBJECT][0]));
            }
            else if (targetId.Length > 1)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.DuplicateHit2, OPTION_DEST_OBJECT, OptionParamTable[OPTION_DEST_OBJECT][0]));
            }

            // Only whether the name has more than one backslash-separated segment is used: "a\b"
            // gives two parts and true, "a" gives false.
            var splitedName = OptionParamTable[OPTION_DEST_OBJECT][0].Split('\\');
            var type = CustomObjectUtility.GetElementType(Type, splitedName.Length > 1);
            // The single resolved target is connected with the element type from the segment check
            // and the direction left by ParseParams.
            Context.Instance.Proxy.ConnectTargetResource(customObjectId, targetId[0], type, Direction);

            Logger.CompleteMessage();

            // Success returns null; failures are thrown as exceptions.
            return null;
        }
    }
}
