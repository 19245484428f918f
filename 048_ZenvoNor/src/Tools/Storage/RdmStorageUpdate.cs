/*
 * Implements the "rdmstorage update" command. ParseParams checks that there is either one
 * operation word (rdm, none, clean) or -tag, exactly one -vms path, and at most one of the
 * exclusive options -size, -id and -name. It stores the resulting disk type, LUN status and a
 * key/value storage-info dictionary in fields. Invoke reads those fields, so it only has meaning
 * after a parse that returned true. Invoke checks that the converted -vms node is a VM server and
 * passes everything to the proxy's UpdateRdmStorage.
 */
using System;
using System.Globalization;
using System.Collections.Generic;

using ZenvoNor.DataAccess;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Storage
{
    [CommandConstants(
        MinParamNumber = 3,
        Options = new string[] {
            RdmStorageUpdate.vms,
            RdmStorageUpdate.size,
            RdmStorageUpdate.id,
            RdmStorageUpdate.name,
            RdmStorageUpdate.tag,
            RdmStorageUpdate.overwrite
        })]
    [Command("rdmstorage update", Help = "COMMANDRdmStorageUpdate", Description = "TargetRdmStorageUpdate")]
    [CommandParameter(OptionName = RdmStorageUpdate.vms, ParamType = "Path", SubInformation = new string[] { "virtual" })]
    class RdmStorageUpdate : CommandBase
    {
        // Only the operation switch sets these two fields; when -tag is used instead of an
        // operation word, they keep their default enum values and are sent that way.
        private LunStatus lunStatus;
        private DiskType diskType;
        private TreeNodeItem node;
        // Rebuilt on every parse. Its keys are the short key constants below, its values are the
        // raw option text, and "true" is the only value ever written for overwrite.
        private Dictionary<string, string> storageInfo;

        /// <summary>
        /// RDM ストレージ情報を上書きする
        /// </summary>
        private const string rdm = "rdm";
        /// <summary>
        /// RDM ストレージ情報をクリアする
        /// </summary>
        private const string none = "none";
        /// <summary>
        /// LUN 状態を 「clean」 に上書きする
        /// </summary>
        private const string clean = "clean";
        /// <summary>
        /// RDM ストレージの対象 VM を指定します
        /// </summary>
        private const string vms = "-vms";
        /// <summary>
        /// RDM ストレージを自動作成する際のサイズを MB 単位で指定します
        /// </summary>
        private const string size = "-size";
        /// <summary>
        /// 指定した id を書き込みます。
        /// </summary>
        private const string id = "-id";
        /// <summary>
        /// 指定した name を書き込みます。
        /// </summary>
        private const string name = "-name";
        /// <summary>
        /// 指定した tag を書き込みます。
        /// </summary>
        private const string tag = "-tag";
        /// <summary>
        /// -tag オプション指定時に、既存の情報を上書きする際に指定します。
        /// </summary>
        private const string overwrite = "-overwrite";

        // ストレージ情報reedkeyハッシュ
        private const string tagkey = "tag";
        private const string overwritekey = "overwrite";
        private const string sizekey = "size";
        private const string idkey = "id";
        private const string namekey = "name";

        protected override bool ParseParams(string[] args)
        {
            // 値取得用
            string tmp;
            int size_tmp;

            // クエリ
            if (CommandParams.Length == 0 && !OptionParamTable.ContainsKey(tag))
            {
                // An operation word or -tag must be present; with neither, the operation is
                // reported as not omissible.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "Operation");
                return false;
            }

            // クエリの数の確認
            if (CommandParams.Length > 1)
            {
                // More than one positional word is rejected, so CommandParams[0] is the only
                // operation word used below.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "Operation");
                return false;
            }


            // タグ指定時
            if (OptionParamTable.ContainsKey(tag))
            {
                if (CommandParams.Length > 0)
                {
                    // -tag and an operation word exclude each other; for example "rdm -tag x"
                    // fails here.
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, tag, "Operation");
                    return false;
                }
            }
            else
            {
                // タグ指定時以外のオーバーライトの設定
                if (OptionParamTable.ContainsKey(overwrite))
                {
                    // -overwrite is only accepted together with -tag; with an operation word it is
                    // reported as an invalid parameter.
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", overwrite);
                    return false;
                }

                // ToLower makes matching case-insensitive, so "RDM" and "Rdm" both select the rdm
                // case.
                switch (CommandParams[0].ToLower())
                {
                    case rdm:
                        // "rdm" writes the RDM disk type, "none" clears it, and "clean" clears it
                        // and also sets the LUN status to Clean.
                        diskType = DiskType.Rdm;
                        lunStatus = LunStatus.None;
                        break;
                    case none:
                        diskType = DiskType.None;
                        lunStatus = LunStatus.None;
                        break;
                    case clean:
                        diskType = DiskType.None;
                        lunStatus = LunStatus.Clean;
                        break;
                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Operation", CommandParams[0]);
                        return false;
                }
            }


            // -vmsオプションが必須であることを指定
            if (!OptionParamTable.ContainsKey(vms))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, vms);
                return false;
            }

            // 仮想マシン指定の確認
            if (OptionParamTable[vms].Length != 1)
            {
                // Exactly one VM path is allowed, because Invoke reads only element 0 of both the
                // raw and the converted tables.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", vms);
                return false;
            }

            tmp = null;
            // -sizeオプション時の idもしくは name指定時の排他指定確認
            if (OptionParamTable.ContainsKey(size))
            {
                // -size excludes both -id and -name; when both are present, -id is the one named
                // in the error.
                tmp = OptionParamTable.ContainsKey(id) ? id : (OptionParamTable.ContainsKey(name) ? name : null);
                if (tmp != null)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, tmp, size);
                    return false;
                }
            }

            // -idオプション使用時の排他指定確認
            if (OptionParamTable.ContainsKey(id))
            {
                // -id and -name also exclude each other, so at most one of -size, -id and -name is
                // still present after this point.
                tmp = OptionParamTable.ContainsKey(name) ? name : null;
                if (tmp != null)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, tmp, id);
                    return false;
                }
            }

            // idまたはnameもしくは-sizeオプションの設定確認（引数の数確認）
            tmp = OptionParamTable.ContainsKey(size) ? size : (OptionParamTable.ContainsKey(id) ? id : (OptionParamTable.ContainsKey(name) ? name : null));
            // tmp now holds the single value option that is present, or null, and each such option
            // must carry exactly one value. The log at the end reuses tmp.
            if (tmp != null && OptionParamTable[tmp].Length != 1)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", tmp);
                return false;
            }

            // オーバーライトの引数を確認
            if (OptionParamTable.ContainsKey(overwrite) && OptionParamTable[overwrite].Length != 0)
            {
                // -overwrite is a bare flag and must carry no value.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", overwrite);
                return false;
            }

            // ストレージ情報の初期化
            storageInfo = new Dictionary<string, string>();

            // -tagオプション使用時
            if (OptionParamTable.ContainsKey(tag))
            {
                // Tag words are joined with single spaces, so "-tag a b" is stored as "a b".
                storageInfo[tagkey] = string.Join(" ", OptionParamTable[tag]);

                // id、name、overwriteオプション指定時はoverwriteオプションを自動的に設定
                if (OptionParamTable.ContainsKey(id) || OptionParamTable.ContainsKey(name) || OptionParamTable.ContainsKey(overwrite))
                {
                    // With -tag, the overwrite entry is set whenever -id, -name or -overwrite is
                    // also given; -size alone with -tag does not set it.
                    storageInfo[overwritekey] = "true";
                }
            }

            // -sizeオプション使用時
            if (OptionParamTable.ContainsKey(size))
            {
                // The value is only checked to parse as an int. There is no range check, and the
                // original text is stored, not the parsed number.
                if (!int.TryParse(OptionParamTable[size][0], out size_tmp))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", size);
                    return false;
                }

                storageInfo[sizekey] = OptionParamTable[size][0];
            }

            // -idオプション使用時
            if (OptionParamTable.ContainsKey(id))
            {
                storageInfo[idkey] = OptionParamTable[id][0];
            }

            // -nameオプション使用時
            if (OptionParamTable.ContainsKey(name))
            {
                storageInfo[namekey] = OptionParamTable[name][0];
            }

            // コマンドに入力したパラメータ情報のログ出力
            if (CommandParams.Length > 0)
            {
                Logger.DebugLogging(string.Format("mode = {0}", CommandParams[0]));
            }
            Logger.DebugLogging(string.Format("vms = {0}", OptionParamTable[vms][0]));
            Logger.DebugLogging(string.Format("LunStatus = {0}", lunStatus));
            Logger.DebugLogging(string.Format("DiskType = {0}", diskType));
            if (OptionParamTable.ContainsKey(tag))
            {
                Logger.DebugLogging(string.Format("Tag = {0}", storageInfo[tagkey]));
            }
            // -size または -id または-name オプションのパラメータ情報のログ出力
            if (tmp != null)
            {
                // tmp still names the option found at the argument-count check, because every
                // exclusivity clash returned before reaching this point.
                Logger.DebugLogging(string.Format("option = {0} {1}", tmp, OptionParamTable[tmp][0]));
            }
            // Logs True or False depending on whether the overwrite key was set.
            Logger.DebugLogging(string.Format("overwrite = {0}", storageInfo.ContainsKey(overwritekey).ToString()));

            return true;
        }

        protected override string Invoke()
        {
            // The -vms entry is read from the converted table and cast to TreeNodeItem; the cast
            // throws if the entry is of another type.
            node = (TreeNodeItem)OptionConversionParamTable[vms][0];
            // MachineType is tested as a bit flag: the node must carry every VMServer bit,
            // otherwise the raw -vms path is reported as an invalid value.
            if ((node.MachineType & MachineType.VMServer) != MachineType.VMServer)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, vms, OptionParamTable[vms][0]));
            }

            // Sends the node's Guid together with the parsed disk type, LUN status and storage
            // info. The command then returns null.
            Context.Instance.Proxy.UpdateRdmStorage(node.Guid, diskType, lunStatus, storageInfo);

            return null;
        }
    }
}
