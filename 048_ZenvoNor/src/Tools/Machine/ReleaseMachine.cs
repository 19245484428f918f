/*
 * Implements the release machine command. ParseParams reads a group path, option flags and one run
 * of host or machine names into fields, and it rejects option pairs that cannot be combined.
 * Invoke then uses those fields against the server proxy. It resolves the group to a general group
 * and turns each name into a machine id, or into a machine and pool group pair for -del. It then
 * takes one of three paths: moving one running machine to the pool with -force, deleting pooled
 * entries with -del, or releasing running machines with flags derived from the machine type and
 * the options. ParseParams must run before Invoke, because nameList is created only there.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Tools.Machine
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// ParseParams reads args[0] without a length check and relies on the MinParamNumber of 1
    /// declared here.
    /// </summary>
    [Command("release machine",
	Help="COMMANDReleaseMachine",
	Description="TargetReleaseMachine")]

    [CommandConstants(MinParamNumber=1, PollingInterval=5000)]
    [Command("releasemachine", Alias="release machine")]
    class ReleaseMachine : CommandBase
    {
        /// <summary>
        /// The group path from args[0], with forward slashes turned into backslashes, which is
        /// passed to QueryGroupByPath.
        /// </summary>
        private string sourceGroupPath = null;
        private bool isSharedPool = false;
        private bool isForce = false;
        /// <summary>
        /// Target names, lowercased. For -del they are matched against pooled machine names;
        /// otherwise they are matched against the host names of the group's server definitions.
        /// </summary>
        private List<string> nameList;
        private bool isDel = false;
        /// <summary>
        /// Set by -c, -clear or -completely. In Invoke it turns release and logical release on.
        /// </summary>
        private bool isParmanetly = false;
        private bool isTransiently = false;
        /// <summary>
        /// Set by -x. ParseParams accepts it only when lm follows and -c is also given.
        /// </summary>
        private bool isExclude = false;
        /// <summary>
        /// True unless -x lm is given. When false, Invoke passes logicalRelease as false whatever
        /// the machine type.
        /// </summary>
        private bool isLogicalRelease;
        private bool isModel = false;
        /// <summary>
        /// Model name read by GetModelName after -model. It is used only on the -del path, to pick
        /// which pool group entry to delete.
        /// </summary>
        private string delModelName = null;

        /// <summary>
        /// コマンドの引数解析を行う
        /// この処理にて引数を設定したフィールドは
        /// Invokeにて使用することができます
        /// </summary>
        /// <param name="args">コマンドの引数</param>
        /// <returns>解析失敗がfalse</returns>
        protected override bool ParseParams(string[] args)
        {
            // flag 
            isSharedPool = false;
            // Every flag is reset on each parse, so values from an earlier call do not carry over.
            // isLogicalRelease starts true and only -x lm clears it.
            isForce = false;
            isDel = false;
            isParmanetly = false;
            isTransiently = false;
            isExclude = false;
            isLogicalRelease = true;
            isModel = false;
            // 常に初期化する。

            nameList = new System.Collections.Generic.List<string>();
            delModelName = null;

            // args[0]必ず指定有り、引数が無ければここにこない
            this.sourceGroupPath = args[0].Replace("/", "\\");

            for (int argCount = 1; argCount < args.Length; argCount++)
            {
                // Tokens starting with a dash are options, compared after lowercasing. Any other
                // token starts the single run of target names that GetTargetName consumes.
                if (args[argCount].StartsWith("-", StringComparison.CurrentCulture))
                {
                    string argLower = args[argCount].ToLower(CultureInfo.CurrentCulture);
                    switch (argLower)
                    {
                        case "-sharedpool":
                            // sharedpool
                            Utility.CheckFlg(ref isSharedPool, args[argCount]);
                            break;

                        case "-force":
                            // force
                            Utility.CheckFlg(ref isForce, args[argCount]);
                            break;

                        case "-del":
                            // del
                            Utility.CheckFlg(ref isDel, args[argCount]);
                            break;

                        case "-model":
                            // model
                            Utility.CheckFlg(ref isModel, args[argCount]);
                            // GetModelName advances argCount onto the model name, so the loop's
                            // increment moves to the token after it.
                            delModelName = GetModelName(args, ref argCount);

                            break;

                        case "-c":
                        case "-clear":
                        case "-completely":
                            Utility.CheckFlg(ref isParmanetly, args[argCount]);
                            break;

                        case "-t":
                        case "-transiently":
                            Utility.CheckFlg(ref isTransiently, args[argCount]);
                            break;

                        case "-x":
                            Utility.CheckFlg(ref isExclude, args[argCount]);
                            // -x must be followed by lm, which is consumed here. -x alone, or
                            // followed by another word, fails with ParameterErrorForX.
                            if (args.Length > argCount + 1 &&
                                args[argCount + 1].ToLower(CultureInfo.CurrentCulture) == "lm")
                            {
                                this.isLogicalRelease = false;
                                argCount++;
                            }
                            else
                            {
                                this.ParameterCheckErrorString = Resource.ParameterErrorForX;
                                return false;
                            }
                            break;

                        // Any other dash token is an unknown option and fails with the token
                        // quoted in the message.
                        default:
                            ParameterCheckErrorString =
                                string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError,
                                "Parameter", args[argCount]);
                            return false;
                    }
                }
                else
                {
                    if (!GetTargetName(args, ref argCount))
                    {
                        return false;
                    }
                }
            }

            // The checks below reject options that cannot be combined. The first failing check
            // sets the message and returns false.
            if (this.isForce && this.isDel)
            {
                ParameterCheckErrorString =
                    string.Format(CultureInfo.CurrentCulture,
                    Resource.NotSpecifyWith, "-force", "-del");
                return false;
            }
            if (this.isSharedPool && this.isDel)
            {
                ParameterCheckErrorString =
                    string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-sharedpool",
                    "-del");
                return false;
            }
            if (this.isParmanetly && this.isForce)
            {
                ParameterCheckErrorString =
                    string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-c",
                    "-force");
                return false;
            }
            if (this.isParmanetly && this.isDel)
            {
                ParameterCheckErrorString =
                    string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-c",
                    "-del");
                return false;
            }
            if (this.isTransiently && this.isForce)
            {
                ParameterCheckErrorString =
                    string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-t",
                    "-force");
                return false;
            }
            if (this.isTransiently && this.isDel)
            {
                ParameterCheckErrorString =
                    string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-t",
                    "-del");
                return false;
            }
            if (this.isParmanetly && this.isTransiently)
            {
                ParameterCheckErrorString =
                    string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-c",
                    "-t");
                return false;
            }
            if (this.isTransiently && this.isExclude)
            {
                ParameterCheckErrorString =
                    string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-t",
                    "-x");
                return false;
            }
            // -x is valid only with -c. For example, "-c -x lm" passes, while "-x lm" alone fails
            // here.
            if (!(this.isParmanetly) && this.isExclude)
            {
                ParameterCheckErrorString = Resource.SpecifyXandP;
                return false;
            }
            // -force acts on exactly one machine, because Invoke uses only machineIdList[0] on
            // that path.
            if (this.isForce && this.nameList.Count != 1)
            {
                ParameterCheckErrorString =
                        string.Format(CultureInfo.CurrentCulture,
                        Resource.NotSpecifiedTwoOrMore, "HostName");
                return false;
            }

            // -sharedpool and -del need at least one name. A plain release may give none, and
            // Invoke then passes an empty id array.
            if (this.isSharedPool || this.isDel)
            {
                if (this.nameList.Count < 1)
                {
                    ParameterCheckErrorString =
                        string.Format(CultureInfo.CurrentCulture,
                        Resource.NotOmissible, isDel ? "MachineName" : "HostName");
                    return false;
                }
            }

            // -model only selects which pool entry -del removes, so it is rejected without -del.
            if (this.isModel && !this.isDel)
            {
                ParameterCheckErrorString =
                        string.Format(CultureInfo.CurrentCulture,
                        Resource.NotOmissible2, "-model", "-del");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 引数解析によって設定されたフィールドにより
        /// コマンドの処理を行います。
        /// </summary>
        /// <returns>処理が成功すればnull 失敗時は メッセージ</returns>
        protected override string Invoke()
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            System.Collections.Generic.List<KeyValuePair<Guid, Guid>> instIds = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Guid, System.Guid>>();
            ServerGroup sg = proxy.QueryGroupByPath(ViewType.GroupView, this.sourceGroupPath);
            // A category is rejected. Any other non-general type is replaced by its parent group,
            // so every later query uses a general group.
            if (sg.Type == ServerGroupType.Category)
            {
                throw new ArgumentException(string.Format(
                                    CultureInfo.CurrentCulture, Resource.TypeError, "GroupType",
                                    sg.Type));
            }
            //Where指定は、必ず一般グループを指定で行う
            if (sg.Type != ServerGroupType.General)
            {
                sg = proxy.GetParentGroup(sg.Identifier);
            }

            List<Guid> machineIdList = new List<Guid>();

            if (this.isDel)
            {
                // The -del path looks each name up among the machines in the group's pool. One
                // name may match several entries, and GetTargetMachineAndModel narrows them to a
                // single machine and group pair.
                MachineDetailCollection machineDetails
                        = proxy.EnumeratePoolMachineDetailByServerGroupId(sg.Identifier, Guid.Empty);

                foreach (string name in nameList)
                {
                    MachineDetail[] checkMachines = machineDetails.FindAll(m =>
                                                    Utility.EqualsMachine(name, m.Machine.Name,
                                                    true, StringComparison.InvariantCultureIgnoreCase)).ToArray();

                    // A name with no pool match throws NotFound2, which reports the name and the
                    // group path.
                    if (checkMachines == null || checkMachines.Length < 1)
                    {
                        throw new ArgumentException(string.Format(
                            System.Globalization.CultureInfo.CurrentCulture, Resource.NotFound2,
                            "MachineName", name, this.sourceGroupPath));
                    }
                    instIds.Add(GetTargetMachineAndModel(checkMachines, this.delModelName));
                }
            }
            else
            {
                // The other paths match names against the host names of the group's server
                // definitions, ignoring case.
                ServerDefinitionCollection instance
                        = proxy.EnumerateServerDefinitionOfGroup(sg.Identifier);
                foreach (string name in nameList)
                {
                    ServerDefinition checkMachine = instance.Find(s =>
                                                    name.Equals(s.HostName,
                                                    StringComparison.InvariantCultureIgnoreCase)
                                                    );
                    if (checkMachine == null)
                    {
                        throw new ArgumentException(string.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            Resource.NotFound2, "HostName", name,
                            this.sourceGroupPath));
                    }

                    // A definition whose machine id is empty fails with NotRunning instead of
                    // adding an empty id to the list.
                    if (checkMachine.MachineId == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            Resource.NotRunning, name));
                    }

                    machineIdList.Add(checkMachine.MachineId);
                }
            }


            if (this.isForce)
            {
                // -force moves the single named machine to the pool, shared when -sharedpool is
                // set. Invoke then returns null.
                proxy.UpdateRunningMachineToPool(sg.Identifier, machineIdList[0], this.isSharedPool);
            }
            else
            {
                if (this.isDel)
                {
                    // -del returns the proxy's result string directly and skips the release logic.
                    return proxy.DeleteResourceFromPool(sg.Identifier, instIds.ToArray());
                }

                MachineCollection aaa = new MachineCollection();
                // At least one running machine must exist. Only the first one's type sets the
                // default flags below.
                aaa = proxy.EnumerateRunningMachineByServerGroupId(sg.Identifier);
                if (aaa == null || aaa.Count <= 0)
                {
                    throw new ArgumentException(Resource.NotExistRunningMachine);
                }

                bool permanently;
                bool release;
                bool logicalRelease = false;

                // Defaults by type are as follows. A virtual machine gets permanently=true,
                // release=false, logicalRelease=false. A VM server gets all three false. Any other
                // machine gets all three true. A virtual machine also rejects -x, and -sharedpool
                // combined with -c.
                if ((aaa[0].Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
                {
                    if (this.isSharedPool && this.isParmanetly)
                    {
                        throw new ArgumentException(Resource.NotExecuteForVM);
                    }
                    if (this.isExclude)
                    {
                        throw new ArgumentException(Resource.NotExecuteForVM);
                    }
                    permanently = true;
                    release = false;
                }
                else if ((aaa[0].Type & MachineType.VMServer) == MachineType.VMServer)
                {
                    permanently = false;
                    release = false;
                    logicalRelease = false;
                }
                else
                {
                    permanently = true;
                    release = true;
                    logicalRelease = true;
                }

                // オプション解析
                if (this.isParmanetly)
                {
                    // -c turns release and logical release on, and for a VM server it also makes
                    // the release permanent. For example, a VM server with -c -x lm ends with
                    // permanently=true, release=true, logicalRelease=false.
                    release = true;
                    logicalRelease = true;
                    if ((aaa[0].Type & MachineType.VMServer) == MachineType.VMServer)
                    {
                        permanently = true;
                    }
                }
                else if (this.isTransiently)
                {
                    // -t only turns release off. For example, a physical machine with -t ends with
                    // permanently=true, release=false, logicalRelease=true.
                    release = false;
                }
                if (this.isSharedPool)
                {
                    // -sharedpool is applied after -c, so it always leaves permanently false. For
                    // example, a physical machine with -sharedpool -c gives false, true, true.
                    permanently = false;
                }
                // lmのオプションは-xの指定がない場合は指定無効。（処理を行わない。）
                if (!this.isLogicalRelease)
                {
                    // This check is applied last, so -x lm overrides the logical release set by
                    // the type default and by -c.
                    logicalRelease = false;
                }

                // Every collected machine id goes in one call with the three derived flags, and
                // the last argument is always false.
                return proxy.ReleaseResource(sg.Identifier, machineIdList.ToArray(), permanently, release, logicalRelease, false);
            }

            return null;

        }

        /// <summary>
        /// オプション以外を処理し対象名取得(HostName or MachineName)
        /// </summary>
        /// <param name="args">コマンドパラメータ</param>
        /// <param name="loopCount">コマンドパラメータ数</param>
        /// <returns>成功時は真</returns>
        private bool GetTargetName(string[] args, ref int loopCount)
        {

            // Names must form one contiguous run. A second run after an option fails here, with
            // the token that starts it.
            if (nameList.Count > 0)
            {
                this.ParameterCheckErrorString = String.Format(
                    CultureInfo.CurrentCulture, Resource.InvalidValueError,
                    "MachineName or HostName", args[loopCount]);
                return false;
            }

            // Consumes tokens from loopCount until an option or the end of args. At the end,
            // loopCount equals args.Length, so the caller's loop stops.
            for (; loopCount < args.Length; loopCount++)
            {
                // オプションの場合はループを抜ける
                if (args[loopCount].StartsWith("-", StringComparison.CurrentCulture))
                {
                    // Stepping back one lets the caller's increment land on the option, so the
                    // option is still parsed.
                    loopCount--;
                    break;
                }

                // Names are lowercased with the current culture, so "HostA hosta" is reported as a
                // duplicate.
                string key = args[loopCount].ToLower();
                if (this.nameList.Contains(key))
                {
                    this.ParameterCheckErrorString = String.Format(
                                CultureInfo.CurrentCulture, Resource.DuplicateSpecify,
                                "MachineName or HostName", args[loopCount]);
                    return false;
                }

                this.nameList.Add(key);
            }

            if (this.nameList.Count == 0)
            {
                this.ParameterCheckErrorString =
                    String.Format(CultureInfo.CurrentCulture, Resource.NotDefined,
                    "Parameter", "MachineName or HostName");
                return false;
            }

            return true;
        }

        private string GetModelName(string[] args, ref int loopCount)
        {
            // The tokens that end the model name. They are the same options that ParseParams
            // recognizes.
            List<string> paramList = new List<string>()
                                    { "-sharedpool", "-force", "-del", "-model",
                                    "-c", "-clear", "-completely",
                                    "-t", "-transiently", "-x"
                                    };
            String modelName = null;
            // Takes the tokens after -model until a listed option or the end of args. For example,
            // "-model M1 -del" yields M1 and leaves loopCount on M1, while "-model M1 M2" throws
            // NotSpecifiedTwoOrMore. Errors here throw ArgumentException instead of setting
            // ParameterCheckErrorString.
            while (loopCount + 1 < args.Length)
            {
                if (paramList.Contains(args[loopCount + 1].ToLower(CultureInfo.CurrentCulture)))
                {
                    break;
                }
                else
                {
                    if (!String.IsNullOrEmpty(modelName))
                    {
                        //既にセット済みの場合は複数定義する事になるためエラー扱いとする。
                        throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-model"));

                    }
                    modelName = args[loopCount + 1];
                    loopCount++;
                }
            }
            // A -model with no value, or one followed directly by a listed option, throws
            // OptionError.
            if (string.IsNullOrEmpty(modelName))
            {
                throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture, Resource.OptionError, "-model"));

            }

            return modelName;
        }

        private KeyValuePair<Guid, Guid> GetTargetMachineAndModel(MachineDetail[] checkMachines, string targetModelName)
        {
            // Finds the pool group to delete from. Without -model, a single match uses its own
            // group. With several matches, the first entry whose group subtype is Container is
            // used.
            Guid targetModelId = Guid.Empty;
            // -modelが指定されていない場合
            if (!this.isModel)
            {
                //（モデル名の指定もしない）
                if (checkMachines.Length == 1)
                {
                    //M_Serverのフォルダ配下にのみ存在している場合
                    //（後方互換の考慮）
                    targetModelId = checkMachines[0].ServerGroupId;
                }
                else
                {
                    //モデル階層下にも存在している場合
                    foreach (MachineDetail pool in checkMachines)
                    {
                        //モデルとは違うサブタイプのentityが見つかる場合がある今回はスルー
                        if (pool.ServerGroupSubType == ServerGroupSubType.Container)
                        {
                            targetModelId = pool.ServerGroupId;
                            break;
                        }
                    }
                    // Several matches and no Container entry means the choice is ambiguous, so the
                    // message names the machine and asks for -model.
                    if (targetModelId == Guid.Empty)
                    {
                        //指定漏れ
                        throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        string.Format(CultureInfo.CurrentCulture, Resource.ModelCanNotBeSpecific, checkMachines[0].Machine.Name) +
                        string.Format(Resource.Specify, "-model")));
                    }
                }
            }
            else
            {
                // -model モデル指定(モデルフォルダ直下のエンティティ削除指定）の場合
                // モデル指定されている場合
                foreach (MachineDetail pool in checkMachines)
                {
                    //モデル名称が一致している場合
                    if (string.Compare(pool.ServerGroupName, targetModelName, true) == 0)
                    {
                        // With -model, the first entry whose group name equals the given name,
                        // ignoring case, supplies the group id.
                        targetModelId = pool.ServerGroupId;
                        break;
                    }
                }
                //モデル指定に誤りがある場合
                if (targetModelId == Guid.Empty)
                {
                    // No entry has that group name, so the error names both the machine and the
                    // model given.
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture, Resource.NotFoundModelOfMachine, checkMachines[0].Machine.Name, targetModelName));
                }
            }
            // The machine id always comes from the first detail, even when a later entry supplied
            // the group id. Every detail in the array matched the same name.
            return new KeyValuePair<Guid, Guid>(checkMachines[0].Machine.Identifier, targetModelId);

        }
    }
}
