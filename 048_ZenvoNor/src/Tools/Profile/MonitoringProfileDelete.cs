/*
 * Deletes one or more monitoring profiles named on the command line. ParseParams matches each name
 * against the reference profiles ignoring case, collecting the identifiers of matches and the
 * names with no match. It fails only when nothing matched. Invoke reports the skipped names, asks
 * for confirmation when -i was given, then deletes all collected identifiers in one proxy call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using System.Globalization;

namespace ZenvoNor.Tools.Profile
{
    [CommandConstantsAttribute(MinParamNumber = 1, Options = new string[] { "-i" })]
    [Command("monitoringprofile delete", Help = "COMMANDMonitoringProfileDelete", Description = "TargetMonitoringProfileDelete")]
    [Command("monpf delete", Alias = "monitoringprofile delete")]
    class MonitoringProfileDelete : CommandBase
    {
        // ParseParams fills both lists and Invoke reads them, so the two must run in that order.
        List<string> notFoundNameList = new List<string>();
        List<Guid> idList = new List<Guid>();
        private bool confirm;

        #region コマンドパラメータ解析
        /// <summary>
        /// コマンドパラメータ解析
        /// </summary>
        /// <returns>解析結果</returns>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            // -i オプションパラメータ個数チェック
            if (OptionParamTable.ContainsKey("-i"))
            {
                // -i is a flag only: any value after it is an error.
                if (OptionParamTable["-i"].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "-i", string.Join(", ", OptionParamTable["-i"]));
                    return false;
                }
                else
                {
                    confirm = true;
                }
            }

            if (CommandParams.Length <= 0)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "ProfileName");
                return false;
            }

            // The keys are lowercased profile names, so "WebProfile" on the command line finds a
            // profile stored as "webprofile".
            Dictionary<string, MonitoringProfile> dic = new Dictionary<string, MonitoringProfile>();

            foreach (MonitoringProfile profile in Context.Instance.Proxy.EnumerateReferenceMonitoringProfile())
            {
                dic.Add(profile.Name.ToLower(), profile);
            }

            foreach (string name in this.CommandParams)
            {
                if (dic.ContainsKey(name.ToLower()))
                {
                    idList.Add(dic[name.ToLower()].Identifier);
                }
                else
                {
                    notFoundNameList.Add(name);
                    continue;
                }
            }

            // Unknown names alone do not fail the command; it fails only when none of the names
            // matched.
            if (idList.Count <= 0)
            {
                ParameterCheckErrorString = Resource.NoDeleteAllMonitoringProfile;
                return false;
            }

            Logger.CompleteMessage();

            return true;
        }
        #endregion

        #region コマンドのメイン処理
        /// <summary>
        /// コマンドのメイン処理
        /// </summary>
        protected override String Invoke()
        {
            Logger.StartMessage();
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;


            if (notFoundNameList.Count > 0)
            {
                Console.WriteLine(string.Format(CultureInfo.CurrentCulture, Resource.NoDeleteMonitoringProfileSkip, string.Join(", ", notFoundNameList.ToArray())));
            }

            if (confirm)
            {
                Console.WriteLine(Resource.Confirmation);
                string answer = Console.ReadLine();
                // Only an answer of "y", ignoring case, goes on; anything else, including "yes",
                // stops without deleting.
                if (!answer.Equals("y", StringComparison.CurrentCultureIgnoreCase))
                {
                    Console.WriteLine(Resource.Break);
                    Logger.CompleteMessage();
                    return null;
                }
                else
                {
                    Console.WriteLine(Resource.Continue);
                }
            }

            proxy.DeleteMonitoringProfile(idList.ToArray());

            Logger.CompleteMessage();

            return null;
        }
        #endregion
    }
}
