/*
 * Runs a command-line client that checks a license, then reads its arguments in stages: the first
 * word picks a command, the next a target, sometimes a further word picks a subtarget, and the
 * remaining words are URL, user, password and an optional selector with a three-character prefix.
 * Each stage validates and parses its word through BasicCheckArgument or MatchEnum, drops that
 * word and passes the shorter array down. The innermost methods check counts and UUID formats,
 * then run their UcsCommands session work inside a delegate handed to CodeReturnExecution.
 * CodeReturnExecution turns exceptions into ErrorCode numbers, which Main returns as the process
 * exit code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Net;
using Caltetix.TaltanorLicenseChecker;

namespace ZenvoNor.UcsmClient
{
    //アプリケーション用クラス
    class ArgCheckResult
    {
        /// <summary>
        /// Holds an ErrorCode value as an int. BasicCheckArgument sets it on every path, and
        /// callers test it against Ok before reading ParseResult.
        /// </summary>
        internal int RetVal
        {
            get;
            set;
        }

        /// <summary>
        /// Boxed enum value parsed from the first argument. It is assigned only on the success
        /// path, so it stays null whenever RetVal is not Ok.
        /// </summary>
        internal object ParseResult
        {
            get;
            set;
        }
    }

    internal class Program
    {
        #region enums
        //コマンド名
        private enum Commands
        {
            /// <summary>
            /// Member names must stay lowercase: MatchEnum lowercases the argument before a
            /// case-sensitive Enum.Parse, so "Apply" and "ap-ply" both resolve to apply, but an
            /// uppercase member could never match.
            /// </summary>
            apply, // profile
            release, // profile
            show, // profile
        }

        //リターンコード
        private enum ErrorCode
        {
            /// <summary>
            /// Main and every Execute method return these numbers as the process exit code, so
            /// changing a value changes what a calling script sees.
            /// </summary>
            Ok=0,                   //正常終了
            Fail=1,                 //予期せぬエラー
            ArgNull=2,              //引数がNULL
            InvalidArg=3,           //不正な値が指定されている
            InvalidArgNum=4,        //引数の数が異なる
            NotSupport=5,           //サポートされていないコマンド
            ConnectionFail=6,       //UCSMに接続できない
            NoInstance=7,           //指定したインスタンスが存在しない
            NotReady=8,             //操作対象の状態が対応したものでない
            InvalidResponse=9,      //UCSMからの応答が異常
            LoginFail=10,           //UCSMのログインに失敗
            OperationError=11,      //UCSMの操作に失敗
            pollingTimeout = 12    //ポーリングタイムアウト
        }

        /// <summary>
        /// profile is accepted under all three commands; blade and version are handled only under
        /// show and get NotSupport under apply and release.
        /// </summary>
        private enum Target
        {
            profile,
            blade,
            version,
        }

        /// <summary>
        /// Typing "info" is mapped to none by the callers. Typing "none" itself parses, but then
        /// falls to the NotSupport default branch in both subtarget switches.
        /// </summary>
        private enum SubTarget
        {
            ioaddress,
            info,
            bmc,
            bootorder,
            none,
        }
        #endregion

        #region enter point
        /// <summary>
        /// Returns NotSupport before any argument is read if the license check fails or throws.
        /// Otherwise the first word selects the command, and the rest of the array goes to that
        /// command's dispatcher.
        /// </summary>
        static int Main(string[] args)
        {
            //1.Check TALTANOR license.
            try
            {
                // A false result and an exception both end with NotSupport, but only the exception
                // path also writes to the log.
                TaltanorLicenseChecker licenseCheckObj = new TaltanorLicenseChecker();
                if (!licenseCheckObj.ValidateTaltanorLicense())
                {
                    Console.WriteLine("Could not confirm an Option of TALTANOR License for managing UCS");
                    return ((int)ErrorCode.NotSupport);
                }
            }
            catch
            {
                Console.WriteLine("Could not confirm an Option of TALTANOR License for managing UCS");
                Logging.Write(Logging.Loglevel.Error, "Could not confirm an Option of TALTANOR License for managing UCS");
                return ((int)ErrorCode.NotSupport);
            }
            Logging.Write(Logging.Loglevel.Info, "License Check passed.");
            //2.Check arguments
            ArgCheckResult args_res = BasicCheckArgument(args, 2, typeof(Commands));
            if (args_res.RetVal != (int)ErrorCode.Ok) return args_res.RetVal;
            Commands command = (Commands)args_res.ParseResult;
            // Drops the command word. The count check above guarantees args.Length is at least 2,
            // so args2 always has at least one element.
            string[] args2 = new string[args.Length-1];
            Array.Copy(args, 1, args2, 0, args2.Length);


            //Execute
            switch (command)
            {
                case Commands.apply:
                    return ExecuteAssignCommands(args2);
                case Commands.release:
                    return ExecuteDeassignCommands(args2);
                case Commands.show:
                    return ExecuteGetCommands(args2);

                // Reachable with a numeric word, because Enum.Parse accepts numbers. "5" becomes
                // (Commands)5, which matches no case; "0" would select apply.
                default:
                    Console.WriteLine("Not Support command");
                    return ((int)ErrorCode.NotSupport);
            }
        }
        #endregion

        #region command execute
        /// <summary>
        /// Only the profile target is handled for apply. The length check of 2 leaves at least one
        /// word for ExecuteAssignServiceProfile, which applies its own stricter count.
        /// </summary>
        static int ExecuteAssignCommands(string[] args)
        {
            ArgCheckResult args_res = BasicCheckArgument(args, 2, typeof(Target));
            if (args_res.RetVal != (int)ErrorCode.Ok) return args_res.RetVal;
            Target target = (Target)args_res.ParseResult;
            string[] args2 = new string[args.Length - 1];
            Array.Copy(args, 1, args2, 0, args2.Length);

            switch (target)
            {
                case Target.profile:
                    return ExecuteAssignServiceProfile(args2);
                default:
                    Logging.Write(Logging.Loglevel.Error, string.Format("Target: {0} is not supported", Enum.GetName(typeof(Target), target)));
                    Console.WriteLine("Target: {0} is not supported", Enum.GetName(typeof(Target), target));
                    return ((int)ErrorCode.NotSupport);
            }
        }

        /// <summary>
        /// Same staged parse as the apply path; release handles only profile, and other targets
        /// return NotSupport.
        /// </summary>
        static int ExecuteDeassignCommands(string[] args)
        {
            ArgCheckResult args_res = BasicCheckArgument(args, 2, typeof(Target));
            if (args_res.RetVal != (int)ErrorCode.Ok) return args_res.RetVal;
            Target target = (Target)args_res.ParseResult;
            string[] args2 = new string[args.Length - 1];
            Array.Copy(args, 1, args2, 0, args2.Length);

            switch (target)
            {
                case Target.profile:
                    return ExecuteDeassignServiceProfile(args2);
                default:
                    Logging.Write(Logging.Loglevel.Error, string.Format("Target: {0} is not supported", Enum.GetName(typeof(Target), target)));
                    Console.WriteLine("Target: {0} is not supported", Enum.GetName(typeof(Target), target));
                    return ((int)ErrorCode.NotSupport);
            }
        }

        /// <summary>
        /// Routes show to profile, blade or version. Each handler receives the arguments after the
        /// target word, and that array has at least one element.
        /// </summary>
        static int ExecuteGetCommands(string[] args)
        {
            Logging.Write(Logging.Loglevel.Debug, "ExecuteGetCommands");
            ArgCheckResult args_res = BasicCheckArgument(args, 2, typeof(Target));
            if (args_res.RetVal != (int)ErrorCode.Ok) return args_res.RetVal;
            Target target = (Target)args_res.ParseResult;
            string[] args2 = new string[args.Length - 1];
            Array.Copy(args, 1, args2, 0, args2.Length);

            switch (target)
            {
                case Target.profile:
                    return ExecuteGetProfileInfo(args2);
                case Target.blade:
                    return ExecuteGetBladeInfo(args2);
                case Target.version:
                    return ExecuteGetFwVersion(args2);
                default:
                    Logging.Write(Logging.Loglevel.Error, string.Format("Target: {0} is not supported", Enum.GetName(typeof(Target), target)));
                    Console.WriteLine("Target: {0} is not supported", Enum.GetName(typeof(Target), target));
                    return ((int)ErrorCode.NotSupport);
            }
        }

        /// <summary>
        /// The subtarget word is optional. If args[0] does not parse as a SubTarget, the catch
        /// passes the unshifted array on, so "show blade url user pass" behaves like "show blade
        /// info url user pass".
        /// </summary>
        static int ExecuteGetBladeInfo(string[] args)
        {
            SubTarget st;
            try
            {
                st = (SubTarget)MatchEnum(args[0], typeof(SubTarget));
                string[] args2 = new string[args.Length - 1];
                Array.Copy(args, 1, args2, 0, args2.Length);
                switch (st)
                {
                    case SubTarget.info:
                        // info lists blades, so it is sent as none. ioaddress and bmc keep their
                        // subtarget and then require a selector.
                        return ExecuteGetComputeBlade(args2, SubTarget.none);
                    case SubTarget.ioaddress:
                    case SubTarget.bmc:
                        return ExecuteGetComputeBlade(args2, st);
                    default:
                        Logging.Write(Logging.Loglevel.Error, string.Format("SubTarget: {0} is not supported", Enum.GetName(typeof(SubTarget), st)));
                        Console.WriteLine("SubTarget: {0} is not supported", Enum.GetName(typeof(SubTarget), st));
                        return ((int)ErrorCode.NotSupport);
                }
            }
            catch
            {
                return ExecuteGetComputeBlade(args, SubTarget.none);
            }
        }

        /// <summary>
        /// Works like ExecuteGetBladeInfo, but also accepts bootorder. When the first word is not a
        /// subtarget, the whole array is treated as URL, user and password.
        /// </summary>
        static int ExecuteGetProfileInfo(string[] args)
        {
            SubTarget st;
            try
            {
                st = (SubTarget)MatchEnum(args[0], typeof(SubTarget));
                string[] args2 = new string[args.Length - 1];
                Array.Copy(args, 1, args2, 0, args2.Length);
                switch (st)
                {
                    case SubTarget.info:
                        return ExecuteGetServiceProfile(args2, SubTarget.none);
                    case SubTarget.ioaddress:
                    case SubTarget.bmc:
                    case SubTarget.bootorder:
                        return ExecuteGetServiceProfile(args2, st);
                    default:
                        Logging.Write(Logging.Loglevel.Error, string.Format("SubTarget: {0} is not supported", Enum.GetName(typeof(SubTarget), st)));
                        Console.WriteLine("SubTarget: {0} is not supported", Enum.GetName(typeof(SubTarget), st));
                        return ((int)ErrorCode.NotSupport);
                }
            }
            catch
            {
                return ExecuteGetServiceProfile(args, SubTarget.none);
            }
        }

        static int ExecuteGetFwVersion(string[] args)
        {
            Logging.Write(Logging.Loglevel.Debug, "ExecuteGetFwVersion");
            // Takes exactly URL, user and password, with no selector.
            if (args.Length != 3)
            {
                Console.WriteLine("Invalid Number of Arguments.");
                return ((int)ErrorCode.InvalidArgNum);
            }
            string url = args[0];
            string user = args[1];
            string pass = args[2];
            return CodeReturnExecution(delegate
            {
                UcsCommands uCmd = new UcsCommands(url, user, pass);
                // Prints the version string on its own line. Connection or login errors surface
                // through CodeReturnExecution's exit-code mapping.
                Console.WriteLine("{0}", uCmd.SessionGetFwVersion());
            });
        }

        /// <summary>
        /// Accepts URL, user and password plus an optional fourth selector word. Without a fourth
        /// word, targetID stays null and type stays SerchType.None, and both go unchanged to the
        /// session call.
        /// </summary>
        static int ExecuteGetComputeBlade(string[] args, SubTarget st)
        {
            Logging.Write(Logging.Loglevel.Debug, "ExecuteGetComputeBlade");
            if (args.Length < 3 || args.Length > 4)
            {
                Console.WriteLine("Invalid Number of Arguments.");
                return ((int)ErrorCode.InvalidArgNum);
            }
            string url = args[0];
            string user = args[1];
            string pass = args[2];
            string targetID = null;
            UCSXmlAPIClient.SerchType type = UCSXmlAPIClient.SerchType.None;
            // Any subtarget other than none needs the selector, so "show blade bmc url user pass"
            // returns InvalidArgNum.
            if (st != SubTarget.none)
            {
                if (args.Length != 4)
                {
                    Console.WriteLine("Invalid Argument number: {0}", args.Length);
                    return ((int)ErrorCode.InvalidArgNum);
                }
            }
            if (args.Length == 4)
            {
                // Prefixes are matched case-sensitively. -v: and -p: select by UUID, and -l:
                // selects by location.
                if (args[3].StartsWith("-v:"))
                {
                    type = UCSXmlAPIClient.SerchType.ByvUUID;
                }
                else if (args[3].StartsWith("-p:"))
                {
                    type = UCSXmlAPIClient.SerchType.BypUUID;
                }
                else if (args[3].StartsWith("-l:"))
                {
                    type = UCSXmlAPIClient.SerchType.PnDn;
                }
                else
                {
                    Console.WriteLine("Invalid Argument: {0}", args[3]);
                    return ((int)ErrorCode.InvalidArg);
                }
                // Removes the three-character prefix. Example: "-l:sys/chassis-1/blade-2" gives
                // "sys/chassis-1/blade-2", and "-p:" alone gives an empty string.
                targetID = args[3].Substring(3);
            }
            try
            {
                // Parses the text only to validate its format, and the Guid is discarded. Location
                // values are not checked here.
                if (type == UCSXmlAPIClient.SerchType.ByvUUID || type == UCSXmlAPIClient.SerchType.BypUUID)
                {
                    Guid guid = new Guid(targetID);
                }
            }
            catch
            {
                Console.WriteLine("Invalid UUID Format.");
                return ((int)ErrorCode.InvalidArg);
            }

            // Declared outside the delegate and captured by it. It is assigned only when the
            // delegate runs inside CodeReturnExecution.
            List<ComputeBladeInfo> outList = null;
            return CodeReturnExecution(delegate
            {
                UcsCommands uCmd = new UcsCommands(url, user, pass);
                switch (st)
                {
                    case SubTarget.none:
                        outList = uCmd.SessionGetComputeBlades(targetID, type);
                        // The order comes from ComputeBladeInfo's own comparison. Each item is
                        // then written with Write, so any line breaks come from the item's
                        // ToString text.
                        outList.Sort();
                        string title = "Location, Profile Name, Profile Status, Operation Status, pUUID, vUUID";
                        Console.WriteLine(title);
                        foreach (ComputeBladeInfo item in outList)
                        {
                            Console.Write(item.ToString());
                        }
                        break;
                    case SubTarget.bmc:
                        // bmc and ioaddress both use the detail query and differ only in which
                        // child list they print: ControllerList or AdaptorList.
                        outList = uCmd.SessionGetComputeBladesDetail(targetID, type);
                        Console.WriteLine("IPAddress");
                        foreach (ComputeBladeInfo item in outList)
                        {
                            foreach (ControllerInfo item2 in item.ControllerList)
                            {
                                Console.Write(item2.ToString());
                            }
                        }
                        break;
                    case SubTarget.ioaddress:
                        outList = uCmd.SessionGetComputeBladesDetail(targetID, type);
                        Console.WriteLine("Location, Address Type, Physical, Virtual");
                        foreach (ComputeBladeInfo item in outList)
                        {
                            foreach (AdaptorUnitInfo item2 in item.AdaptorList)
                            {
                                Console.Write(item2.ToString());
                            }
                        }
                        break;
                    default:
                        break;
                }
            });
        }

        /// <summary>
        /// Same argument layout as the blade query, but the default type is SpDn. With no selector,
        /// targetID is null while type is SpDn.
        /// </summary>
        static int ExecuteGetServiceProfile(string[] args, SubTarget st)
        {
            Logging.Write(Logging.Loglevel.Debug, "ExecuteGetServiceProfile");
            if (args.Length < 3 || args.Length > 4)
            {
                Console.WriteLine("Invalid Number of Arguments.");
                return ((int)ErrorCode.InvalidArgNum);
            }
            string url = args[0];
            string user = args[1];
            string pass = args[2];
            string targetID = null;
            UCSXmlAPIClient.SerchType type = UCSXmlAPIClient.SerchType.SpDn;
            if (st != SubTarget.none)
            {
                if (args.Length != 4)
                {
                    Console.WriteLine("Invalid Argument number: {0}", args.Length);
                    return ((int)ErrorCode.InvalidArgNum);
                }
            }
            if (args.Length == 4)
            {
                // -n: selects by profile name, -v: by profile vUUID and -l: by blade location. -p:
                // is not accepted here and falls to the InvalidArg branch.
                if (args[3].StartsWith("-v:"))
                {
                    type = UCSXmlAPIClient.SerchType.ByvUUID;
                }
                else if (args[3].StartsWith("-n:"))
                {
                    type = UCSXmlAPIClient.SerchType.SpDn;
                }
                else if (args[3].StartsWith("-l:"))
                {
                    type = UCSXmlAPIClient.SerchType.PnDn;
                }
                else
                {
                    Logging.Write(Logging.Loglevel.Error, "Invalid number of Arguments.");
                    Console.WriteLine("Invalid number of Arguments");
                    return ((int)ErrorCode.InvalidArg);
                }
                targetID = args[3].Substring(3);
            }
            try
            {
                // Only a vUUID selector must parse as a GUID; names and locations pass through
                // unchecked.
                if (type == UCSXmlAPIClient.SerchType.ByvUUID)
                {
                    Guid guid = new Guid(targetID);
                }
            }
            catch
            {
                Logging.Write(Logging.Loglevel.Error, string.Format("Invalid UUID Format: {0}", targetID));
                Console.WriteLine("Invalid UUID Format: {0}", targetID);
                return ((int)ErrorCode.InvalidArg);
            }

            List<ServiceProfileInfo> outList = null;
            return CodeReturnExecution(delegate
            {
                UcsCommands uCmd = new UcsCommands(url, user, pass);
                // A location selector is resolved in two steps. The blade at that location is
                // fetched, and the first result's AssignedToDn becomes the profile DN to query by
                // SpDn. If no blade comes back, lList[0] throws ArgumentOutOfRangeException, an
                // ArgumentException, which CodeReturnExecution reports as InvalidArg.
                if (type == UCSXmlAPIClient.SerchType.PnDn)
                {
                    List<ComputeBladeInfo> lList = uCmd.SessionGetComputeBlades(targetID, type);
                    targetID = lList[0].AssignedToDn;
                    type = UCSXmlAPIClient.SerchType.SpDn;
                }
                StringBuilder strBuff;
                string titleA;
                switch (st)
                {
                    case SubTarget.none:
                        outList = uCmd.SessionGetServiceProfile(targetID, type);
                        titleA = "Profile Name, vUUID";
                        Console.WriteLine(titleA);
                        foreach (ServiceProfileInfo item in outList)
                        {
                            Console.Write(item.ToString());
                        }
                        break;
                    case SubTarget.bmc:
                        outList = uCmd.SessionGetServiceProfileDetail(targetID, type);
                        Console.WriteLine("IPAddress");
                        foreach (ServiceProfileInfo item in outList)
                        {
                            foreach (ControllerEthStaticIfInfo item2 in item.ContIF)
                            {
                                Console.Write(item2.ToString());
                            }
                        }
                        break;
                    case SubTarget.ioaddress:
                        outList = uCmd.SessionGetServiceProfileDetail(targetID, type);
                        Console.WriteLine("Location, Address Type, Virtual, Inter Connect, VLAN Names");
                        foreach (ServiceProfileInfo item in outList)
                        {
                            foreach (VnicEtherInfo item2 in item.VnicEhter)
                            {
                                // Each vNIC row is its own text, a comma, the switch id of its
                                // default VLAN, then the VLAN names.
                                Console.Write(item2.ToString() + ",");
                                strBuff = new StringBuilder();
                                string iswitch = "";
                                // The default VLAN's name is put at the front and the others are
                                // appended after commas. Example: VLANs b, a (default, switch A),
                                // c give "A,a,b,c". With no default VLAN the switch id is empty
                                // and the buffer begins with a comma, giving ",,b,c".
                                foreach (VnicEtherIf item3 in item2.VnicEtherIf)
                                {
                                    if (item3.defaultNet == "yes")
                                    {
                                        strBuff.Insert(0, item3.name);
                                        iswitch = item3.switchId;
                                    }
                                    else
                                    {
                                        strBuff.Append("," + item3.name);
                                    }
                                }
                                Console.WriteLine(iswitch + "," + strBuff.ToString());
                            }
                            foreach (VnicFcInfo item2 in item.VnicFc)
                            {
                                Console.Write(item2.ToString());
                            }
                        }
                        break;
                    case SubTarget.bootorder:
                        outList = uCmd.SessionGetServiceProfileDetail(targetID, type);
                        foreach (ServiceProfileInfo item in outList)
                        {
                            // The header is written once for each profile, not once for the whole
                            // output, because each profile has its own boot policy.
                            Console.WriteLine("Order, Device, Type, vNIC/vHBA");
                            Console.Write(item.bootPolicy.ToString());
                        }
                        break;
                    default:
                        break;
                }
            });
        }

        /// <summary>
        /// Expects URL, user, password, "-p:" with the blade's pUUID, a profile selector of "-v:"
        /// or "-n:", and an optional exact "-force". Checks run in this order: selector prefixes,
        /// blade UUID format, profile vUUID format when selected, then the option.
        /// </summary>
        static int ExecuteAssignServiceProfile(string[] args)
        {
            Logging.Write(Logging.Loglevel.Debug, "ExecuteAssignServiceProfile");
            if (args.Length < 5 || args.Length > 6)
            {
                Console.WriteLine("Invalid Number of Arguments.");
                return ((int)ErrorCode.InvalidArgNum);
            }
            string url = args[0];
            string user = args[1];
            string pass = args[2];
            string pUUID = null;
            if (args[3].StartsWith("-p:"))
            {
                pUUID = args[3].Substring(3);
            }
            else
            {
                Logging.Write(Logging.Loglevel.Error, "Invalid number of Arguments.");
                Console.WriteLine("Invalid number of Arguments");
                return ((int)ErrorCode.InvalidArg);
            }
            UCSXmlAPIClient.SerchType type;
            if (args[4].StartsWith("-v:"))
            {
                type = UCSXmlAPIClient.SerchType.ByvUUID;
            }
            else if (args[4].StartsWith("-n:"))
            {
                type = UCSXmlAPIClient.SerchType.SpDn;
            }
            else
            {
                Logging.Write(Logging.Loglevel.Error, "Invalid number of Arguments.");
                Console.WriteLine("Invalid number of Arguments");
                return ((int)ErrorCode.InvalidArg);
            }
            // Both selectors use a three-character prefix, so one Substring(3) serves either. The
            // earlier branches have already rejected any other prefix.
            string targetID = args[4].Substring(3);

            try
            {
                // The blade selector is always a UUID, so it is validated unconditionally. A
                // failure returns before any connection is made.
                Guid guid = new Guid(pUUID);
            }
            catch
            {
                Logging.Write(Logging.Loglevel.Error, string.Format("Invalid UUID Format: {0}", pUUID));
                Console.WriteLine("Invalid UUID Format: {0}", pUUID);
                return ((int)ErrorCode.InvalidArg);
            }

            try
            {
                if (type == UCSXmlAPIClient.SerchType.ByvUUID)
                {
                    Guid guid = new Guid(targetID);
                }
            }
            catch
            {
                Logging.Write(Logging.Loglevel.Error, string.Format("Invalid UUID Format: {0}", targetID));
                Console.WriteLine("Invalid UUID Format: {0}", targetID);
                return ((int)ErrorCode.InvalidArg);
            }

            if (args.Length == 6)
            {
                // The comparison is ordinal and case-sensitive, so "-Force" is rejected with
                // InvalidArg.
                if (args[5].Equals("-force"))
                {
                    return ExecuteReleaseAndApplyProfile(url,user,pass,pUUID,targetID, type);
                }
                else
                {
                    Logging.Write(Logging.Loglevel.Error, string.Format("Invalid Option Format: {0}", args[5]));
                    Console.WriteLine("Invalid Option Format: {0}", args[5]);
                    return ((int)ErrorCode.InvalidArg);
                }
            }
            return CodeReturnExecution(delegate
            {
                UcsCommands uCmd = new UcsCommands(url, user, pass);
                uCmd.AssignServiceProfile(pUUID, targetID, type);
            });
        }

        /// <summary>
        /// Takes exactly one selector after the credentials: -v: and -p: hold UUIDs, and -n: holds
        /// a profile name.
        /// </summary>
        static int ExecuteDeassignServiceProfile(string[] args)
        {
            Logging.Write(Logging.Loglevel.Debug, "ExecuteAssignServiceProfile");
            if (args.Length != 4)
            {
                Console.WriteLine("Invalid Number of Arguments.");
                return ((int)ErrorCode.InvalidArgNum);
            }
            string url = args[0];
            string user = args[1];
            string pass = args[2];

            UCSXmlAPIClient.SerchType type;
            if (args[3].StartsWith("-v:"))
            {
                type = UCSXmlAPIClient.SerchType.ByvUUID;
            }
            else if (args[3].StartsWith("-n:"))
            {
                type = UCSXmlAPIClient.SerchType.SpDn;
            }
            else if (args[3].StartsWith("-p:"))
            {
                type = UCSXmlAPIClient.SerchType.BypUUID;
            }
            else
            {
                Console.WriteLine("Invalid Argument: {0}", args[3]);
                return ((int)ErrorCode.InvalidArg);
            }
            string targetID = args[3].Substring(3);

            try
            {
                // Every selector except a name must parse as a GUID, which covers both -v: and
                // -p:.
                if (type != UCSXmlAPIClient.SerchType.SpDn)
                {
                    Guid guid = new Guid(targetID);
                }
            }
            catch
            {
                Logging.Write(Logging.Loglevel.Error, string.Format("Invalid UUID Format: {0}", targetID));
                Console.WriteLine("Invalid UUID Format: {0}", targetID);
                return ((int)ErrorCode.InvalidArg);
            }

            return CodeReturnExecution(delegate
            {
                UcsCommands uCmd = new UcsCommands(url, user, pass);
                uCmd.DeassignServiceProfile(targetID, type);
            });
        }

        /// <summary>
        /// Tries a plain assign first. Only UcsmInvalidOperationException triggers the recovery
        /// path: release whatever is on the blade, release the profile from wherever it is, then
        /// assign again. Any other exception from the first assign goes straight to
        /// CodeReturnExecution without the release steps.
        /// </summary>
        static int ExecuteReleaseAndApplyProfile(string url, string user, string pass, string pUUID, string targetID, UCSXmlAPIClient.SerchType type)
        {
            return CodeReturnExecution(delegate
            {
                UcsCommands uCmd = new UcsCommands(url, user, pass);

                bool res = false;
                try
                {
                    uCmd.AssignServiceProfile(pUUID, targetID, type);
                    res = true;
                }
                catch (UcsmInvalidOperationException e)
                {
                    Console.WriteLine(e.Message);
                    Logging.Write(Logging.Loglevel.Info, e.Message);
                }
                if (!res)
                {
                    try
                    {
                        // Releases by the blade's pUUID, so it removes whatever profile that blade
                        // holds, not necessarily the requested one.
                        uCmd.DeassignServiceProfile(pUUID, UCSXmlAPIClient.SerchType.BypUUID);
                    }
                    catch
                    {
                        string eString = string.Format("Release Service Profile Faild from Blade: {0}", pUUID);
                        Console.WriteLine(eString);
                        Logging.Write(Logging.Loglevel.Error, eString);
                        // The bare throw keeps the original exception type, so CodeReturnExecution
                        // still maps it to its specific exit code after the context line is
                        // printed.
                        throw;
                    }

                    try
                    {
                        // Frees the requested profile if it is still associated elsewhere, so the
                        // final assign does not meet the same state.
                        uCmd.DeassignServiceProfile(targetID, type);
                    }
                    catch
                    {
                        string eString = string.Format("Release Service Profile Faild. Profile: {0}", targetID);
                        Console.WriteLine(eString);
                        Logging.Write(Logging.Loglevel.Error, eString);
                        throw;
                    }

                    try
                    {
                        uCmd.AssignServiceProfile(pUUID, targetID, type);
                    }
                    catch
                    {
                        string eString = string.Format("Apply Service Profile Faild. Blade: {0}, Profile: {1}",pUUID, targetID);
                        Console.WriteLine(eString);
                        Logging.Write(Logging.Loglevel.Error, eString);
                        throw;
                    }
                }
            });
        }
        #endregion

        #region sub
        /// <summary>
        /// Runs the action and maps its exception to an ErrorCode, writing a message only to the
        /// console. Specific Ucsm types come before UcsmException, and ArgumentException comes
        /// before Exception, because C# rejects a catch placed after one for its base type. With no
        /// exception, the result is Ok.
        /// </summary>
        static int CodeReturnExecution(Action act)
        {
            int res = (int)ErrorCode.Ok;
            try
            {
                act();
            }
            catch (UcsmConnectException e)
            {
                //UCSMに接続できない
                res = (int)ErrorCode.ConnectionFail;
                Console.WriteLine("Error {0}", e.Message);
            }
            catch (UcsmInstanceNullException e)
            {
                //指定したインスタンスが存在しない
                res = (int)ErrorCode.NoInstance;
                Console.WriteLine("Instance is not found. {0}", e.Message);
            }
            catch (UcsmInvalidOperationException e)
            {
                //操作対象の状態が対応したものでない
                res = (int)ErrorCode.NotReady;
                Console.WriteLine("Target is not ready to opelate. {0}", e.Message);
            }
            catch (UcsmInvalidResponseException e)
            {
                //UCSMからの応答が異常
                res = (int)ErrorCode.InvalidResponse;
                Console.WriteLine("Invalid respose is returned. {0}", e.Message);
            }
            catch (UcsmLoginException e)
            {
                //UCSMのログインに失敗
                res = (int)ErrorCode.LoginFail;
                // ErrorCode has a value only when the exception was built with the
                // message-and-code constructor; otherwise just a short failure line is printed.
                if (e.ErrorCode.HasValue)
                {
                    Console.WriteLine("Login is failed: ErrorCode:{0}, {1}", e.ErrorCode, e.Message);
                }
                else
                {
                    Console.WriteLine("Login Failed.");
                }
            }
            catch (UcsmOperationTimeoutException e)
            {
                //ポーリングタイムアウト
                res = (int)ErrorCode.pollingTimeout;
                Console.WriteLine("Operation is timeout. Could not comfirm the post-status");
            }
            catch (UcsmOperationFailedExeption e)
            {
                //UCSMの操作に失敗
                res = (int)ErrorCode.OperationError;
                Console.WriteLine("The post-status is not normal.");
            }
            catch (UcsmParseException e)
            {
                //parse
                res = (int)ErrorCode.InvalidResponse;
                Console.WriteLine("Invalid respose is returned. {0}", e.Message);
            }
            catch (UcsmQueryErrorException e)
            {
                //UCSMの操作に失敗
                res = (int)ErrorCode.OperationError;
                Console.WriteLine("Operation is failed: ErrorCode:{0}, {1}", e.ErrorCode, e.Message);
            }
            catch (UcsmException e)
            {
                //システムエラー
                res = (int)ErrorCode.Fail;
                Console.WriteLine("System Error");
            }
            catch (System.ArgumentException e)
            {
                //不正な値が指定されている
                res = (int)ErrorCode.InvalidArg;
                Console.WriteLine("Invalid arguments");
            }
            catch (System.Exception e)
            {
                //予期せぬエラー
                res = (int)ErrorCode.Fail;
                Console.WriteLine("System Error: {0}", e.Message);
            }
            return res;
        }

        /// <summary>
        /// Checks run in a fixed order: empty input gives ArgNull, an unparsable first word gives
        /// InvalidArg, and too few words gives InvalidArgNum. Example: "bogus" alone reports
        /// InvalidArg rather than a count error, because parsing comes before counting.
        /// </summary>
        static ArgCheckResult BasicCheckArgument(string[] args, int len, Type cmdType)
        {
            //基本的なチェック
            object pResult;
            ArgCheckResult res = new ArgCheckResult();
            // 引数NULLチェック
            if (args == null || args.Length == 0)
            {
                Logging.Write(Logging.Loglevel.Error, "Argument null");
                Console.WriteLine("Argument is null");
                res.RetVal = (int)ErrorCode.ArgNull;
                return res;
            }
            try
            {
                // The catch takes any exception from parsing, including ArgumentException for
                // unknown names or an empty string.
                pResult = MatchEnum(args[0], cmdType);
            }
            catch
            {
                Logging.Write(Logging.Loglevel.Error, string.Format("invalid Argument: {0}", args[0]));
                Console.WriteLine("invalid Argument: {0}", args[0]);
                res.RetVal = (int)ErrorCode.InvalidArg;
                return res;
            }

            // 引数の数のチェック
            if (args.Length < len)
            {
                Logging.Write(Logging.Loglevel.Error, string.Format("invalid Number of Argument"));
                Console.WriteLine("invalid Number of Argument");
                res.RetVal = (int)ErrorCode.InvalidArgNum;
                return res;
            }
            res.RetVal = (int)ErrorCode.Ok;
            res.ParseResult = pResult;
            return res;
        }

        //enumに変換して返す
        static object MatchEnum(string arg, Type t)
        {
            // Removes every hyphen one at a time and stops when IndexOf returns -1, which also
            // ends the while. Example: "-Re-lease" becomes "Release" and then "release" after
            // ToLower.
            int i = 0;
            while (i >= 0)
            {
                i = arg.IndexOf("-");
                if (i >= 0)
                {
                    arg = arg.Remove(i, 1);
                }
            }
            // Enum.Parse here is case-sensitive and also accepts numeric text, so "1" under
            // Commands yields release. Callers catch the ArgumentException thrown for an unknown
            // or empty name.
            return System.Enum.Parse(t,arg.ToLower());
        }
        #endregion
    }
}
