/*
 * Implements the "deploy software" command, which sends software through the connector proxy to a
 * server group, to named hosts in a group, or to machines chosen by name, path, UUID or MAC.
 * ParseParams fills the target fields, the software and package arrays and the information
 * dictionary. Invoke turns the group, host and machine arguments into a list of machine Guids and
 * looks up the named software. Before any distribution call it lets ProcessBackupRestore and
 * ProcessPackageOption fill backupOption, restoreOption and packageOptions. The proxy method it
 * calls depends on whether a group was given without hosts, whether -package was given and whether
 * any backup or restore entry was recorded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.UniversalConnector;
using ZenvoNor.Tools;
using ZenvoNor.Tools.Util;
using Scenario = ZenvoNor.Model.Scenario;

namespace ZenvoNor.Tools.Image
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// The command accepts the twelve listed option names; PollingInterval is declared alongside
    /// them.
    /// </summary>
    [CommandAttribute("deploy software", Help = "COMMANDDeploySoftware", Description = "TargetDeploySoftware")]
    [CommandAttribute("deploysoftware", Alias = "deploy software")]
    [CommandConstants(Options = new string[]
        {
            "-name", "-path", "-uuid", "-mac", "-s", "-force", "-seq", "-package", "-packageresult", "-imagename", "-description", "-forcerestore"
        }, MinParamNumber = 1, PollingInterval = 10000
    )]
    internal class DeploySoftware : CommandBase
    {
        // The quote character stripped from both ends of each -package value before it is parsed.
        private const string borderChar = "\"";

        // Separates the software name from the rest of a -package value, e.g. "ACTUAL/..."; group
        // paths may also use it, and it is replaced by a backslash before lookup.
        private const string softwareDelimiter = "/";

        // Separates a package name from its option text in a -package value, and it is also used
        // to reject ambiguous input when no package name matched.
        private const string packageDelimiter = "=";

        /// <summary>
        /// グループ名（グループのPath:グループ名区切り文字”\”区切り。”servergroup\root\group1\group2"）
        /// </summary>
        private string groupName;

        /// <summary>
        /// ホスト名 ※PXEホストのホスト名
        /// </summary>
        private string[] hostNames;

        /// <summary>
        /// ソフトウェア名：配布するソフトウェアの中の、ユニークな名前  （ソフトウェア１つ／”、”区切りで複数ソフトウェア配布可能。グループ指定の場合は、”、”区切りで複数可）
        /// </summary>
        private string[] softNames;

        /// <summary>
        /// サーバUUID、サーバ集合名 または MAC アドレス
        /// </summary>
        private List<string> machines;

        /// <summary>
        /// サーバUUID、サーバ集合名 または MAC アドレス
        /// </summary>
        private string machineOption;

        /// <summary>
        /// -forceオプション(強制配布する場合)
        /// </summary>
        private bool isForce = false;

        /// <summary>
        /// -seqオプション(配布を順番に実行) グループ指定時のみ
        /// </summary>
        private bool isSeq = false;

        /// <summary>
        /// オプションで指定されたパッケージとそのオプションの配列
        /// </summary>
        private string[] packageAndOption;

        /// <summary>
        /// -packageresultオプション
        /// </summary>
        private bool reflectPackageResult = false;                      

        /// <summary>
        /// パッケージ実行オプション詳細
        /// </summary>
        Dictionary<Guid, SoftwareCommandOptionDetail > packageOptions = null;

        /// <summary>
        /// confirmオプション
        /// </summary>
        private bool confirm;                          

        /// <summary>
        /// パラメタチェック
        /// Parse the parameter option specified by args
        /// </summary>     
        /// <param name="args">動作引数</param>
        /// <returns>true:チェックOK false:チェックNG</returns>
        protected override bool ParseParams(string[] args)
        {
            // The first positional parameter is the group path and any further ones are host
            // names, e.g. "grp a b" gives groupName "grp" and hostNames {"a","b"}.
            if (CommandParams.Length > 0)
                this.groupName = CommandParams[0];

            if (CommandParams.Length > 1)
            {
                this.hostNames = new string[CommandParams.Length - 1];
                Array.Copy(CommandParams, 1, this.hostNames, 0, this.hostNames.Length);
            }

            // This dictionary is sent with every distribution call that takes information; -seq
            // adds Multiplicity = 1 below.
            information["RunningInterval"] = 0;

            // -force checks the positional group and -imagename checks the table, so those checks
            // do not depend on the order in which keys are visited.
            foreach (string key in OptionParamTable.Keys)
            {
                switch (key)
                {
                    case "-name":
                    case "-path":
                    case "-uuid":
                    case "-mac":
                        // The four machine selectors exclude a group name and exclude each other:
                        // the second selector seen fails, and the first one is named in the error.
                        if (!string.IsNullOrEmpty(this.groupName))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, key, "GroupName");
                            return false;
                        }
                        if (!string.IsNullOrEmpty(this.machineOption))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, key, machineOption);
                            return false;
                        }   
                        // The key itself, e.g. "-mac", is stored; it later picks the resolver in
                        // GetMachineIdList and is shown in error messages.
                        this.machineOption = key;
                        this.machines = new List<string>(OptionParamTable[key]);
                        break;
                    case "-s":
                        if (OptionParamTable[key].Length < 1)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, key);
                            return false;
                        }
                        this.softNames = OptionParamTable[key];
                        break;
                    case "-force":
                        // -force is accepted only together with a group name; without one it is
                        // rejected as an invalid option.
                        if (string.IsNullOrEmpty(this.groupName))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Option", key);
                            return false;
                        }
                        this.isForce = true;
                        break;
                    case "-seq":
                        this.isSeq = true;
                        // Multiplicity 1 is put into information, which is passed to the
                        // machine-list distribution calls.
                        information["Multiplicity"] = 1;
                        break;
                    case "-package":
                        if (OptionParamTable[key].Length < 1)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, key);
                            return false;
                        }
                        this.packageAndOption = OptionParamTable[key];
                        break;
                    case "-packageresult":
                        this.reflectPackageResult = true;
                        break;
                    case "-description":
                        // -description takes one value of at most 255 characters; it is checked
                        // here and read later by ProcessBackupRestore.
                        if (OptionParamTable[key].Length > 1)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TooManyOptions, key);
                            return false;
                        }
                        if (OptionParamTable[key][0].Length > 255)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TooManyCharacters, key);
                            return false;
                        }
                        break;
                    case "-imagename":
                        if (OptionParamTable[key].Length > 1)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TooManyOptions, key);
                            return false;
                        }
                        // -imagename turns on a console confirmation in Invoke unless
                        // -forcerestore is also present.
                        if (!OptionParamTable.ContainsKey("-forcerestore"))
                        {
                            this.confirm = true;
                        }
                        break;
                    default:
                        break;
                }
            }
            // Unknown keys fall through the default branch, so the parse succeeds whenever none of
            // the checks above failed.
            return true;
        }

        /// <summary>
        /// 処理を実行
        /// </summary>
        /// <returns>処理結果</returns>
        protected override string Invoke()
        {

            ServerGroup group = null;
            ScenarioCollection softList = new ScenarioCollection();
            List<Guid> selectList = null;
            List<string> formatErrList = null;
            List<string> errFoundList = null;

            // UniversalConnectorServerClientのインスタンス取得
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

                // グループが指定されている場合
                if (!string.IsNullOrEmpty(this.groupName))
                {
                    // グループのGroup.Typeを得る
                    group = Utility.GetGroupFromPath(this.groupName.Replace(softwareDelimiter, "\\"));
                    // Slashes in the group path become backslashes before lookup, and a path that
                    // resolves to no group is an argument error.
                    if (group == null)
                    {
                        throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, this.groupName, "GroupName"));
                    }
                }


                if (this.hostNames != null)
                {
                    // Host names are accepted only for a group of General type, and they are
                    // matched against that group's server definitions.
                    if (group.Type != ServerGroupType.General)
                    {
                        throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, this.groupName, "GroupName"));
                    
                    }
                    // The group's server definitions are fetched once and then searched for each
                    // host name.
                    ServerDefinitionCollection list = Context.Instance.Proxy.EnumerateServerDefinitionOfGroup(group.Identifier);
                    selectList = new List<Guid>();
                    foreach (string name in hostNames)
                    {
                        ServerDefinition item = list.Find(
                            delegate(ServerDefinition s)
                            {
                                // Host names match case-insensitively under the invariant culture.
                                return name.Equals(s.HostName, StringComparison.InvariantCultureIgnoreCase);
                            }
                            );

                        // Missing hosts, and hosts that are not in use or have no machine id, are
                        // reported and skipped, so only some hosts may be targeted; only an empty
                        // result is fatal.
                        if (item == null)
                        {
                            // デバイスが見つかりませんでした
                            string message = string.Format(CultureInfo.CurrentCulture, Resource.NotFound2, "HostName", name, this.groupName);
                            Logger.DebugLogging(message);
                            Logger.ConsoleWriteLine(message);
                            continue;
                        }
                        if ((!item.UsedFlag) || item.MachineId == Guid.Empty)
                        {
                            // 起動していません
                            string message = string.Format(CultureInfo.CurrentCulture, Resource.NotRunning, name);
                            Logger.DebugLogging(message);
                            Logger.ConsoleWriteLine(message);
                            continue;
                        }
                        // The list receives the machine id, not the server definition's id.
                        selectList.Add(item.MachineId);
                    }

                    // 一つもIDが取得できませんでした。
                    if (selectList.Count == 0)
                    {
                        throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.MachineNotFound, "HostName"));
                    }
                
                }



                // サーバが指定されている場合
                if (machines != null)
                {
                    // Reachable only without a group name, since ParseParams rejects machine
                    // selectors when a group is given.
                    selectList = GetMachineIdList(machineOption, machines, out formatErrList, out errFoundList);
                    if (formatErrList != null && formatErrList.Count > 0)
                    {
                        // 形式が正しくありません
                        foreach (string value in formatErrList)
                        {
                            Logger.ConsoleWriteLine(string.Format(Resource.FormatError, value, machineOption));
                        }
                    }
                    if (errFoundList != null && errFoundList.Count > 0)
                    {
                        // デバイスが見つかりませんでした
                        foreach (string value in errFoundList)
                        {
                            Logger.ConsoleWriteLine(string.Format(Resource.NotFound, value, machineOption));
                        }
                    }

                    // Entries in formatErrList and errFoundList are only printed; the command
                    // fails only when no Guid was resolved.
                    if (selectList == null || selectList.Count == 0)
                    {
                        throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.MachineNotFound, machineOption));
                    }
                }

                if (this.softNames != null)
                {
                    // ScenarioCollection
                    softList = GetScenarioCollection(this.softNames, out errFoundList);

                    Logger.DebugLogging(string.Format("softwareList Count = {0}", softList.Count));

                    // Scenarioが見つからない場合
                    if (errFoundList.Count > 0)
                    {
                        foreach (string value in errFoundList)
                        {
                            Logger.ConsoleWriteLine(string.Format(CultureInfo.CurrentCulture, Resource.ValueUnKnown, value, "SoftwareName"));
                        }
                    }

                    if (softList.Count == 0)
                    {
                        throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.SoftwareNotFound));
                    }

                    // Both run before any distribution call, and those calls read the
                    // backupOption, restoreOption and packageOptions filled here; packageOptions
                    // stays null when -s is absent.
                    ProcessBackupRestore(ref softList);
                    ProcessPackageOption(softList);
                }

                // Only "y", in any case, continues; any other answer or end of input ends the
                // command with a null result and nothing distributed.
                if (confirm)
                {
                    Console.WriteLine(Resource.Confirmation);
                    string answer = Console.ReadLine();
                    if (answer == null || !answer.Equals("y", StringComparison.CurrentCultureIgnoreCase))
                    {
                        Console.WriteLine(Resource.Break);
                        return null;
                    }
                    Console.WriteLine(Resource.Continue);
                }

                // For a group without host names: with no -s the whole group is distributed using
                // -force and -seq; with -s but no -package the found software goes to the group;
                // with -package, distribution goes to a machine list instead.
                if (!string.IsNullOrEmpty(this.groupName) && hostNames == null)
                {
                    if (softList.Count == 0)
                    {
                        return Context.Instance.Proxy.DistributeSoftwareToMachinesInGroup(group.Identifier, this.isForce, this.isSeq);   // グループにマシンを割り当てる (ソフト順次配布あり)
                    }
                    else 
                    {
                        if (packageAndOption != null)
                        {
                            // No machine selector was given, so the group path itself is resolved
                            // to machine Guids in the group view.
                            if (selectList == null)
                            {
                                List<string> groupPathList = new List<string>();
                                groupPathList.Add(this.groupName.Replace(softwareDelimiter, "\\"));
                                errFoundList = null;
                                selectList = Utility.GetMachineListFromPath(ViewType.GroupView, groupPathList, out errFoundList);
                                if (errFoundList != null && errFoundList.Count > 0)
                                {
                                    // デバイスが見つかりませんでした
                                    foreach (string value in errFoundList)
                                    {
                                        Logger.ConsoleWriteLine(string.Format(Resource.NotFound, value, machineOption));
                                    }
                                }
                                if (selectList == null || selectList.Count == 0)
                                {
                                    throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.MachineNotFound, machineOption));
                                }
                            }

                            // -description and -imagename are allowed only when exactly one
                            // machine is targeted.
                            if (selectList.Count > 1)
                            {
                                if (OptionParamTable.ContainsKey("-description") || OptionParamTable.ContainsKey("-imagename"))
                                {
                                    throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TooManyMachinesOnBackupOrRestore, "-description", "-imagename"));
                                }
                            }

                            // The backup/restore variant is chosen as soon as either dictionary
                            // has an entry.
                            if (backupOption.Count > 0 || restoreOption.Count > 0)
                            {
                                return Context.Instance.Proxy.DistributeSoftwareWithBackupRestoreOption(selectList.ToArray(), packageOptions, information, backupOption, restoreOption);

                            }
                            else
                            {
                                return Context.Instance.Proxy.DistributeSoftwareWithOption(selectList.ToArray(), packageOptions, information);
                            }
                        }
                        else
                        {
                            return Context.Instance.Proxy.DistributeSoftwareToMachinesInGroupWithSoftware(group.Identifier, softList, this.isSeq);   // グループにマシンを割り当てる (ソフト順次配布あり)
                        }
                    }
                }
                else if (hostNames == null && softList.Count == 0)
                {
                    // No group was given here, because host names always come with one, so -s is
                    // required.
                    throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "-s"));
                }
                else
                {
                    // Neither host names nor a machine selector produced a list, so a group name
                    // is asked for.
                    if (selectList == null)
                    {
                        throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "GroupName"));
                    }
                    // The same single-machine rule for -description and -imagename as in the group
                    // branch.
                    if (selectList.Count > 1)
                    {
                        if (OptionParamTable.ContainsKey("-description") || OptionParamTable.ContainsKey("-imagename"))
                        {
                            throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TooManyMachinesOnBackupOrRestore, "-description", "-imagename"));
                        }
                    }
                    // packageOptions is set only by ProcessPackageOption, which runs only when -s
                    // found software, so the option-aware calls are used whenever software was
                    // named, even without -package.
                    if (packageOptions == null)
                    {
                        return Context.Instance.Proxy.DistributeSoftwareToMachines(selectList.ToArray(), softList, this.isForce, information); // 配布  
                    }
                    else
                    {
                        if (backupOption.Count > 0 || restoreOption.Count > 0)
                        {
                            return Context.Instance.Proxy.DistributeSoftwareWithBackupRestoreOption(selectList.ToArray(), packageOptions, information, backupOption, restoreOption);
                        
                        }
                        else
                        {
                            return Context.Instance.Proxy.DistributeSoftwareWithOption(selectList.ToArray(), packageOptions, information);
                        }
                    }
                    
                }
            
        }
    #region - GetMachineIdList -
        // Dispatches to the Utility resolver for the selector; -path resolves in the resource
        // view, unlike the group-path lookup in Invoke. Only -uuid and -mac report format errors,
        // so formatErrList stays null for the others, and an unknown selector returns null.
        private List<Guid> GetMachineIdList(string machineOption, List<string> machines, out List<string> formatErrList, out List<string> errFoundList)
        {
            List<Guid> retList = null;
            errFoundList = null;
            formatErrList = null;

            switch (machineOption)
            {
                case "-name":
                    retList = Utility.GetMachineListFromName(machines, out errFoundList);
                    break;
                case "-path":
                    retList = Utility.GetMachineListFromPath(ViewType.ResourceView, machines, out errFoundList);
                    break;
                case "-uuid":
                    retList = Utility.GetMachineListFromUuid(machines, out formatErrList, out errFoundList);
                    break;
                case "-mac":
                    retList = Utility.GetMachineListFromMac(machines, out formatErrList, out errFoundList);
                    break;
                default:
                    break;
            }
            return retList;
        }
        
        #endregion

    #region - GetScenario -
        // Fetches the full software list once and matches each distinct requested name
        // case-insensitively, keeping the order of first appearance; e.g. {"A","A","X"} with only
        // A known gives {A} and errFoundList {"X"}.
        private ScenarioCollection GetScenarioCollection(string[] scenarioNames, out List<string> errFoundList)
        {
            errFoundList = new List<string>();
            ScenarioCollection ret = new ScenarioCollection();

            ScenarioCollection all = Context.Instance.Proxy.EnumerateSoftware();      // ソフトウェアの一覧を得る

            Logger.DebugLogging(string.Format("scenarioCollection Count = {0}", all.Count));

            // Duplicates are removed with a case-sensitive comparison, while the matching below
            // ignores case.
            List<string> distinctNames = new List<string>();
            foreach (string item in scenarioNames)
            {
                if (!distinctNames.Contains(item))
                {
                    distinctNames.Add(item);
                }
            }

            foreach (string name in distinctNames)
            {
                Scenario item = all.Find(delegate(Scenario scenario)
                { return name.Equals(scenario.Name, StringComparison.InvariantCultureIgnoreCase); }
                );
                if (item == null)
                {
                    errFoundList.Add(name);
                }
                else
                {
                    ret.Add(item);
                }
            }

            Logger.DebugLogging(string.Format("scenarioList Count = {0}", ret.Count));

            return ret;
        }


        #endregion

    #region - ProcessPackageOption -
        // Loads the option details for every selected software id into packageOptions, then
        // applies the -package text and the -packageresult flag; every later lookup by Identifier
        // relies on this dictionary having an entry for each id.
        private void ProcessPackageOption(ScenarioCollection softwareList)
        {
            List<Guid> scenarioIdList = CreateSoftwareList(softwareList);
            packageOptions = Context.Instance.Proxy.EnumerateOptionBySoftwareIds(scenarioIdList.ToArray());
            ParsePackageOptions(softwareList);
        }

        private List<Guid> CreateSoftwareList(ScenarioCollection scenarioList)
        {
            List<Guid> scenarioIdList = new List<Guid>();

            foreach (Scenario scenario in scenarioList)
            {
                scenarioIdList.Add(scenario.Identifier);
            }
            return scenarioIdList;
        }

        //"-s ACTUAL/5.0 -package CUP/" /file1=a.txt /file2=-tt.jpeg","ASPACK/5.2 /file path=c:\abc.txt /file2=additional options/"

        private void ParsePackageOptions(ScenarioCollection scenarioList)
        {
            // Each -package value has the shape [software/][package=]option; the software may be
            // omitted only when one software is selected, and the package only when that software
            // has a single package image.
            string scenarioName = null;
            string packageName = null;
            string packageOption = null;
            Scenario scenario = null;

            // Without -package, only the -packageresult flag is copied to each application or
            // update software.
            if (packageAndOption == null)
            {
                foreach (Scenario s in scenarioList)
                {
                    //application or update
                    if (IsApplicationOrUpdate(s))
                    {
                        packageOptions[s.Identifier].IsReflectResult = this.reflectPackageResult;
                    }
                }
                return;
            }

            foreach (string option in packageAndOption)
            {
                string target = option;
                // One double quote is stripped from each end, e.g. "\"A/p=x\"" becomes "A/p=x".
                if (target.StartsWith(borderChar))
                {
                    target = target.Remove(0, 1);
                }
                if (target.EndsWith(borderChar))
                {
                    target = target.Remove(target.Length - 1, 1);
                }
                // A match requires the value to start with the name of an application or update
                // software followed by "/", compared case-insensitively.
                scenario = CheckScenario(target, scenarioList);

                if (scenario != null)
                {
                    if (IsApplicationOrUpdate(scenario))
                    {
                        scenarioName = scenario.Name;
                        
                    }
                    else
                    {
                        throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.PackageNotFound, scenarioName));
                    }
                }
                else if (scenarioList.Count > 1 || target.IndexOf(softwareDelimiter) > 0)
                {
                    throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.OmissionSoftware, target));
                }

                // Without a software prefix, the first selected software is assumed.
                packageName = CheckPackage(target, scenario != null ? scenario : scenarioList[0]);

                if (packageName == null)
                {
                    Scenario tmpScenario = scenario != null ? scenario : scenarioList[0];
                    SoftwareCommandOptionDetail tmpDetail = packageOptions[tmpScenario.Identifier];

                    // When no package name is found, the package may be omitted only if the
                    // software has a single package image and the value has no "=" after its first
                    // character.
                    if (tmpDetail.SoftwareImageDetailList.Length > 1 || target.IndexOf(packageDelimiter) > 0)
                    {
                        throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.OmissionPackage, target));
                    }
                }

                if (scenarioName != null && packageName != null)
                {
                    // Skips "software/package=" — for "A/p=x", 1+1+2 = 4 gives "x"; the other
                    // branches skip "package=" or "software/".
                    packageOption = target.Substring(scenarioName.Length + packageName.Length + 2);
                }
                else if (scenarioName == null && packageName != null)
                {
                    packageOption = target.Substring(packageName.Length + 1);
                }
                else if (scenarioName != null && packageName == null)
                {
                    packageOption = target.Substring(scenarioName.Length + 1); 
                }
                else
                {
                    // When neither name is present, the whole value is the option text.
                    packageOption = target;
                }

                Scenario targetScenario = scenario != null ? scenario : scenarioList[0];
                SoftwareCommandOptionDetail targetPackageOption = packageOptions[targetScenario.Identifier];

                // The exact comparison agrees with CheckPackage, because packageName holds the
                // image's own Name as returned there.
                if (packageName != null)
                {
                    foreach (SoftwareImageDetail item in targetPackageOption.SoftwareImageDetailList)
                    {
                        if (item.Name == packageName)
                        {
                            item.CommandOption = packageOption;
                            targetPackageOption.IsReflectResult = reflectPackageResult;
                            break;
                        }
                    }
                }
                else
                {
                    // Without a package name, the option text goes to the first package image,
                    // which the check above makes the only one.
                    targetPackageOption.SoftwareImageDetailList[0].CommandOption = packageOption;
                    targetPackageOption.IsReflectResult = reflectPackageResult;
                }
            }

        }

        // Returns the first application or update software whose name plus "/" prefixes the
        // target, or null.
        private Scenario CheckScenario(string target, ScenarioCollection scenarioList)
        {
            Scenario returnScenario = null;

            foreach (Scenario item in scenarioList)
            {
                //application or update
                if (IsApplicationOrUpdate(item) && target.StartsWith(item.Name + softwareDelimiter, StringComparison.InvariantCultureIgnoreCase))
                {
                    returnScenario = item;
                    break;
                }
            }
            return returnScenario;
        }

        // Returns the first package image whose name occurs in the target at a position after 0,
        // ignoring case; e.g. in "A/p1=x" the name p1 at index 2 matches, but a name found only at
        // index 0 is not counted.
        private string CheckPackage(string target, Scenario scenario)
        {
            string packageName = null;
            SoftwareCommandOptionDetail detail = packageOptions[scenario.Identifier];
            foreach (SoftwareImageDetail item in detail.SoftwareImageDetailList)
            {
                if (target.IndexOf(item.Name, StringComparison.InvariantCultureIgnoreCase) > 0)
                {
                    packageName = item.Name;
                    break;
                }
            }
            return packageName;
        }

        // Type is a flag set, so either the Application bit or the Update bit is enough.
        private bool IsApplicationOrUpdate(Scenario scenario)
        {
            bool ret = false;
            if ((scenario.Type & ScenarioType.Application) != 0 || (scenario.Type & ScenarioType.Update) != 0)
            {
                ret = true;
            }
            return ret;
        }

        // Backup and restore are tested as single flag bits, so one software can have both.
        private bool IsBackup(Scenario scenario)
        {
            bool ret = false;
            if ((scenario.Type & ScenarioType.Backup) != 0)
            {
                ret = true;
            }
            return ret;
        }

        private bool IsRestore(Scenario scenario)
        {
            bool ret = false;
            if ((scenario.Type & ScenarioType.Restore) != 0)
            {
                ret = true;
            }
            return ret;
        }
        #endregion

    #region - ProcessBackupRestore -
        // information holds run settings for the distribution calls; backupOption and
        // restoreOption map a software Identifier to its -description or -imagename text, and any
        // entry selects the backup/restore proxy call.
        private Dictionary<string, int> information = new Dictionary<string, int>();
        private Dictionary<Guid, string> backupOption = new Dictionary<Guid, string>();
        private Dictionary<Guid, string> restoreOption = new Dictionary<Guid, string>();

        // Applies -description only to the first backup software and -imagename only to the first
        // restore software; a software flagged as both takes the description when that one applies
        // first. Each value goes into the scenario's ExtendedParameters and into the matching
        // option dictionary.
        private void ProcessBackupRestore(ref ScenarioCollection scenarioList)
        {
            bool optionRefClear = false;   //-descriptionオプションが処理されたか
            bool refClear = false;

            for (int i = 0; i < scenarioList.Count; i++)
            {
                Scenario scenario = scenarioList[i];

                if (IsBackup(scenario) && OptionParamTable.ContainsKey("-description") && !optionRefClear)
                {
                    scenario.ExtendedParameters["BackupDescription"] = OptionParamTable["-description"][0];
                    scenarioList[i] = scenario;
                    backupOption[scenario.Identifier] = OptionParamTable["-description"][0];
                    optionRefClear = true;
                }
                else if (IsRestore(scenario) && OptionParamTable.ContainsKey("-imagename") && !refClear)
                {
                    scenario.ExtendedParameters["BackupImageName"] = OptionParamTable["-imagename"][0];
                    scenarioList[i] = scenario;
                    restoreOption[scenario.Identifier] = OptionParamTable["-imagename"][0];
                    refClear = true;
                }                
            }
        }
        #endregion
    }
}
