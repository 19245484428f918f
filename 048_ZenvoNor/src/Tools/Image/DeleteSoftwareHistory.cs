/*
 * Implements the "delete history" command, which removes deployment result records through the
 * connector proxy, either all of them or those of one node in the group tree. ParseParams runs
 * first and sets the path and all fields from the -all or -path option. Invoke then reads those
 * fields. With -all it deletes everything at once. Otherwise it resolves the path to a tree node,
 * optionally replaces that node with what GetHost returns for -host, classifies it as server
 * group, machine or server definition, and passes that type with the node's Guid to
 * DeleteDeployHistory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor.Tools;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Image
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Both spellings map to the same command; -path, -all and -host are the option names declared
    /// for it.
    /// </summary>
    [CommandAttribute("delete history", Help = "COMMANDDeleteHistory", Description = "TargetDeleteHistory")]
    [CommandAttribute("deletehistory", Alias = "delete history")]
    [CommandConstants(
    MinParamNumber = 1,
    Options = new string[]
        {
            "-path", "-all", "-host"
        }
    )]
    class DeleteSoftwareHistory : CommandBase
    {
        /// <summary>
        /// path：DIC のパス/「delete deployhistory」コマンドの第1引数だった「machine」「servergroup」「serverdefinition」から始まる DIC の木構造のパス
        /// all：すべてのデプロイ結果情報を削除する
        /// </summary>
        private string path = string.Empty;
        // Set only by ParseParams when -all is given, and it makes Invoke skip path resolution
        // entirely.
        private bool all = false;

        /// <summary>
        /// パラメタチェック
        /// Parse the parameter option specified by args. 
        /// </summary>     
        /// <param name="args">動作引数</param>
        /// <returns>true:チェックOK false:チェックNG</returns>
        protected override bool ParseParams(string[] args)
        {
            // Both fields are reset on every parse, so nothing left from an earlier parse remains
            // in effect.
            path = string.Empty;
            all = false;
            // Positional parameters are rejected outright because the target comes only from
            // options; the first stray value is named in the error.
            if (CommandParams.Length != 0)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", CommandParams[0]);
                return false;
            }

            // -all is checked before -path and wins if both are present; it must carry no value.
            if (OptionParamTable.ContainsKey("-all"))
            {
                if (OptionParamTable["-all"].Length != 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                    return false;
                }
                all = true;
                Logger.DebugLogging("all");
                return true;
            }
            if (OptionParamTable.ContainsKey("-path"))
            {
                // -path needs exactly one value, e.g. -path servergroup\root\g1; zero values or
                // two values fail the parse.
                if (OptionParamTable["-path"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                    return false;
                }
                this.path = Utility.Logging("path      ", OptionParamTable["-path"][0]);
                return true;
            }
            // When neither -all nor -path is present, the parse fails.
            return false;
        }

        /// <summary>
        /// 処理を実行
        /// </summary>
        /// <returns>処理結果</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();
            List<Guid> selectList = new List<Guid>();
            int resultCount = 0;
            ElementType elementType = ElementType.Unknown;

            // UniversalConnectorServerClientのインスタンス取得
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            // With -all, ElementType.Machine is passed together with a null id list, and the
            // method returns before any tree lookup.
            if (all)
            {
                proxy.DeleteDeployHistory(ElementType.Machine, null);
                Logger.CompleteMessage();
                return null;
            }

            // Resolves the path against the group view; a null result means nothing matched and is
            // reported with the path.
            TreeNodeItem item = Utility.GetTargetTreeNodeItem(ViewType.GroupView, path, out resultCount, true);

            if (item == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, path));
            }

            // With -host, the resolved node is replaced by the return value of GetHost; on null,
            // ParameterCheckErrorString is used as the exception message.
            if (OptionParamTable.ContainsKey("-host"))
            {
                item = GetHost(item);
                if (item == null)
                {
                    throw new ArgumentException(ParameterCheckErrorString);
                }
            }

            // The order of these checks matters: a General group type is tested first, then any
            // non-General machine type; a node with Unknown group type and a non-empty Guid counts
            // as a server definition, and anything else is reported as not found.
            if (item.GroupType == ServerGroupType.General)
            {
                elementType = ElementType.ServerGroup;
            }
            else if (item.MachineType != MachineType.General)
            {
                elementType = ElementType.Machine;
            }
            else if (item.GroupType == ServerGroupType.Unknown && item.Guid != Guid.Empty)
            {
                elementType = ElementType.ServerDefinition;
            }
            else
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, path));
            }
            // Only one Guid is ever sent, the selected node's own.
            selectList.Add(item.Guid);
                
            if (selectList.Count == 0)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, path));
            }

            proxy.DeleteDeployHistory(elementType, selectList.ToArray());
            Logger.CompleteMessage();

            return null;
        }
    }
}
