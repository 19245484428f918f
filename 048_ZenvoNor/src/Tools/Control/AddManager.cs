/*
 * Registers a new manager with the server in two phases that share state through private fields.
 * ParseParams takes the manager type from the only positional parameter and copies the -p,
 * -account, -name, -port and -url option values into fields, rejecting bad counts and values.
 * Invoke must run afterwards: it fetches the license summary and maps the type string to a
 * ManagerType through Utility.IsManagerType. It then dispatches to one Create method per group of
 * types, and each of these checks a license flag and the options it needs before filling a
 * Model.Manager. The finished entity is passed to Proxy.CreateManager.
 */
namespace ZenvoNor.Tools.Control
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    using System;
    using System.Globalization;

    using Util;


    /// <summary>
    /// マネージャ生成コマンドクラスです。
    /// </summary>
    [Command("addmanager", Alias = "add manager")]
    [Command("add manager", Help = "COMMANDAddManager", Description = "TargetAddManager")]
    [ConcealLog(Options = new []{"-p"})]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 11, Options = new[] { "-p", "-account", "-name", "-port", "-url"})]
    internal class AddManager : CommandBase 
        {
        #region 定数

        /// <summary>
        /// ESXiの種類名。
        /// </summary>
        private const string Esxi = "esxi";

        /// <summary>
        /// Hyper-Vの種類名。
        /// </summary>
        private const string HyperV = "hyper-v";

        /// <summary>
        /// KVMの種類名。
        /// </summary>
        private const string Kvm = "kvm";

        /// <summary>
        /// iStorageの種類名。
        /// </summary>
        private const string IStorage = "istorage";

        /// <summary>
        /// SeldaTorの種類名。
        /// </summary>
        private const string SeldaTor = "seldator";

        /// <summary>
        /// Clarixの種類名。
        /// </summary>
        private const string Clarix = "clarix";

        /// <summary>
        /// Clariionの種類名。
        /// </summary>
        private const string Clariion = "clariion";

        /// <summary>
        /// Symmetrixの種類名。
        /// </summary>
        private const string Symmetrix = "symmetrix";

        /// <summary>
        /// NetAppストレージの種類名。
        /// </summary>
        private const string Netapp = "netappstorage";

        #endregion

        #region privateメンバ

        /// <summary>
        /// ホスト名。
        /// </summary>
        private string hostName;

        /// <summary>
        /// マネージャの種類。
        /// </summary>
        private string type;

        /// <summary>
        /// パスワード。
        /// </summary>
        private string password;

        /// <summary>
        /// アカウント。
        /// </summary>
        private string account;

        /// <summary>
        /// 説明。
        /// </summary>
        private string description;

        /// <summary>
        /// マネージャのURL。
        /// </summary>
        private string url;

        /// <summary>
        /// 接続用ポート番号。
        /// </summary>
        private int port;

        /// <summary>
        /// マネージャのタイプ。
        /// </summary>
        private ManagerType managerType;

        /// <summary>
        /// ライセンス情報
        /// </summary>
        private Model.License license;
        #endregion

        #region privateメソッド

        /// <summary>
        /// パラメータチェック。
        /// </summary>
        /// <param name="args">コマンドのパラメータ。</param>
        /// <returns>チェック結果。</returns>
        protected override bool ParseParams(string[] args)
            {
            // Every field is reset first so values from an earlier parse on the same instance
            // cannot leak into this one.
            this.hostName = string.Empty;
            this.type = string.Empty;
            this.password = string.Empty;
            this.account = string.Empty;
            this.description = string.Empty;
            this.url = string.Empty;
            this.port = 0;

            // パラメータ数が不正な場合
            if (this.CommandParams.Length != 1)
                {

                    // エラーメッセージ
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);

                    // Exactly one positional parameter, the manager type, is allowed. Options are
                    // counted separately in OptionParamTable.
                    return false;
                }

            // パラメータが不正な場合
            if (string.IsNullOrEmpty(this.CommandParams[0]))
                {

                    // エラーメッセージ
                    ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, 
                        Resource.IllegalValueError, 
                        "Parameter", 
                        this.CommandParams[0]);

                    return false;
                }

            // The type is lowercased so that "ESXi" or "Hyper-V" match the lowercase constants.
            this.type = this.CommandParams[0].ToLower();

            // The managers which needn't option param.
            if (this.type == Esxi ||
                this.type == HyperV ||
                this.type == Kvm ||
                this.type == Clarix ||
                this.type == Clariion ||
                this.type == Symmetrix ||
                this.type == Netapp)
                {
                // These types take no options at all, so even one option, for example "esxi -name
                // host1", fails the parse.
                if (this.OptionParamTable.Count > 0)
                    {

                        // エラーメッセージ
                        ParameterCheckErrorString = string.Format(
                            CultureInfo.CurrentCulture, 
                            Resource.ParameterNumberError);

                        return false;
                    }
                }
            else if (this.type != IStorage
            && this.type != SeldaTor)
                {
                // Every other type except istorage and seldator needs at least one option. Those
                // two may be given with or without options. The matching Create method checks
                // later which option is actually required.
                if (this.OptionParamTable.Count == 0)
                    {

                        // エラーメッセージ
                        ParameterCheckErrorString = string.Format(
                            CultureInfo.CurrentCulture, 
                            Resource.ParameterNumberError);

                        return false;
                    }
                }
            // オプションのキーを解析
            foreach (string key in this.OptionParamTable.Keys)
                {

                    // 不正なオプション指定の場合
                    if (this.OptionParamTable[key].Length != 1)
                        {
                            // Unlike the other checks, a repeated or valueless option throws
                            // instead of setting ParameterCheckErrorString and returning false.
                            throw new ArgumentException(string.Format(
                                CultureInfo.CurrentCulture, 
                                Resource.FormatError, 
                                "Parameter", 
                                key));
                        }

                    // オプションの値を取得
                    if (string.IsNullOrEmpty(this.OptionParamTable[key][0]))
                        {
                            throw new ArgumentException(string.Format(
                                CultureInfo.CurrentCulture, 
                                Resource.FormatError, 
                                "Parameter", 
                                key));
                        }

                    // Each recognised option fills its field. The last value seen wins only in the
                    // sense that each key appears once in the table.
                    switch (key)
                        {
                            #region パスワード。

                        // The password is stored but never passed to DebugLogging, unlike the
                        // other options.
                        case "-p":
                            {

                                // パスワード
                                this.password = this.OptionParamTable[key][0];
                            }

                            break;

                            #endregion

                            #region ユーザ名。
                        case "-account":
                            {

                                // アカウント
                                this.account = this.OptionParamTable[key][0];
                                // The account name is written to the debug log as plain text.
                                Logger.DebugLogging("Account : " + this.account);
                            }

                            break;

                            #endregion

                            #region ホスト名。
                        case "-name":
                            {
                                // Names longer than 63 characters are refused: a 63-character name
                                // passes and a 64-character one fails.
                                if (this.OptionParamTable[key][0].Length > 63)
                                    {
                                        ParameterCheckErrorString = string.Format(
                                            CultureInfo.CurrentCulture,
                                            Resource.InvalidValueError,
                                            key,
                                            this.OptionParamTable[key][0]);
                                        return false;
                                    }
                                // ホスト名
                                this.hostName = this.OptionParamTable[key][0];

                                Logger.DebugLogging("Name : " + this.hostName);
                            }

                            break;

                            #endregion

                            #region ポート番号。
                        case "-port":
                            {
                                // The value must parse as an int in the range 1 to 65535, so "0",
                                // "65536" and "abc" all fail. The port stays 0 when -port is not
                                // given.
                                if (!int.TryParse(
                                    this.OptionParamTable[key][0], 
                                    out this.port) || this.port < 1 || this.port > 65535)
                                    {

                                        // エラーメッセージ
                                        ParameterCheckErrorString = string.Format(
                                            CultureInfo.CurrentCulture, 
                                            Resource.InvalidValueError, 
                                            key, 
                                            this.OptionParamTable[key][0]);

                                        return false;
                                    }

                                // ポート番号
                                Logger.DebugLogging("PortNumber : " + this.port);
                            }

                            break;

                            #endregion

                            #region URL。
                        // The whole URL value, including any path or query, is lowercased before
                        // it is stored.
                        case "-url":
                            {

                                // URL
                                this.url = this.OptionParamTable[key][0].ToLower();

                                Logger.DebugLogging("Url : " + this.url);
                            }

                            break;

                            #endregion

                        // Any key other than the five handled above ends the parse with a format
                        // error naming that key.
                        default:
                            {

                                // エラーメッセージ
                                ParameterCheckErrorString = string.Format(
                                    CultureInfo.CurrentCulture, 
                                    Resource.FormatError, 
                                    "Parameter", 
                                    key);

                                return false;
                            }
                        }
                }

            // The type string is only screened against the constants above here. It is mapped to a
            // ManagerType later, in Invoke.
            return true;
            }

        /// <summary>
        /// 処理の実行。
        /// </summary>
        /// <returns>文字列表現のリスト。</returns>
        protected override string Invoke()
            {

            // 開始ログ出力
            Logger.StartMessage();

                     // The summary must be fetched before the switch, because every Create method
                     // reads this.license for its permission check.
                     license = Context.Instance.Proxy.GetLicenseSummary();

            // マネージャの種類判定
            this.managerType = Tools.Util.Utility.IsManagerType(this.type);

            // This placeholder is always replaced by a Create method or left behind when the
            // default case throws.
            Model.Manager entity = new Model.Manager();

            // Each Create method may throw ArgumentException for a missing license or option,
            // which aborts the command before CreateManager is called.
            switch (this.managerType)
                {
                case ManagerType.DpmWinLinux:
                    {
                            entity = this.CreateDpmManager();

                        break;
                    }

                // VirtualCenter and XenManager share one builder that accepts either a host name
                // or a URL.
                case ManagerType.VirtualCenter:
                case ManagerType.XenManager:
                    {
                            entity = this.CreateVirtualCenterManager();

                    break;
                }
                // These three types share CreateEsxiManager, which fills only the type field.
                case ManagerType.StandaloneEsxManager:
                case ManagerType.HyperVManager:
                case ManagerType.KvmManager:
                        {
                            entity = this.CreateEsxiManager();

                            break;
                        }

                case ManagerType.HyperVCluster:
                    {
                            entity = this.CreateHyperVClusterManager();

                        break;
                    }

                case ManagerType.NetvisorPro:
                    {
                            entity = this.CreateNetvisorProManager();

                        break;
                        }

                case ManagerType.SoftwareLoadBalancer:
                    {
                            entity = this.CreateSlbManager();

                        break;
                    }

                case ManagerType.ProgrammableFlowController:
                    {
                            entity = this.CreatePfcManager();

                        break;
                    }

                // The storage types share one builder. Inside it, SmisService and SeldaTor take
                // separate paths.
                case ManagerType.SeldaTor:
                        case ManagerType.Symmetrix:
                    case ManagerType.Clarix:
                        case ManagerType.NetAppStorage:
                    case ManagerType.SmisService:
                        {
                        entity = this.CreateStorageManager();

                        break;
                    }

                case ManagerType.VCloudNetworkAndSecurity:
                    {
                            entity = this.CreateVcnsManager();

                        break;
                    }

                // An unmapped type throws ArgumentException here instead of returning a parse
                // error string.
                default:
                    {

                        // エラーメッセージ
                        string message = string.Format(
                            CultureInfo.CurrentCulture, 
                            Resource.FormatError, 
                            "Parameter", 
                            "Type");
                        throw new ArgumentException(message);
                        }
                }

            // サービスよりマネージャ生成
            Context.Instance.Proxy.CreateManager(entity, entity.Identifier);

            // 終了ログ出力
            Logger.CompleteMessage();

            // The command produces no output text.
            return null;
        }

        /// <summary>
        /// ESXiのマネージャを生成します。
        /// </summary>
        ///
        /// <returns>
        /// 生成したマネージャ情報
        /// </returns>
        /// 
        protected Model.Manager CreateEsxiManager()
        {

            // 開始ログ出力
            Logger.StartMessage();

            // All bits of the VirtualMachine flag must be set in Option. A summary holding only
            // the Base option bit fails this check.
            if ((this.license.Option & OptionLicenses.VirtualMachine) != OptionLicenses.VirtualMachine)
                {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotLicense));
            }
            // Only Type is set, so no host, port or credentials are sent. This matches
            // ParseParams, which rejects any option for esxi, hyper-v and kvm.
            Model.Manager entity = new Model.Manager
                {
                    Type = this.managerType
                };
            // 終了ログ出力
            Logger.CompleteMessage();

            return entity;
        }

        /// <summary>
        /// DPMのマネージャを生成。
        /// </summary>
        ///
        /// <returns>
        /// 生成したマネージャ情報
        /// </returns>
        /// 
        protected Model.Manager CreateDpmManager()
        {

            // 開始ログ出力
            Logger.StartMessage();

            // DPM needs the Base option flag rather than VirtualMachine.
            if ((this.license.Option & OptionLicenses.Base) != OptionLicenses.Base)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotLicense));
            }
            Model.Manager entity = new Model.Manager();

            // DPM
            if (string.IsNullOrEmpty(this.hostName))
            {
                // The -name option is mandatory. The port is copied as-is, so it is sent as 0 when
                // -port was omitted, and -account is not used.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-name"));
            }

            // ホスト名
            entity.HostName = this.hostName;

            // Portno
            entity.PortNo = this.port;

            // パスワード
            entity.Password = this.password;

            // 識別子生成
            entity.Type = this.managerType;

            // 終了ログ出力
            Logger.CompleteMessage();

            return entity;
        }

        

        /// <summary>
        /// VirtualCenterのマネージャを生成します。
        /// </summary>
        ///
        /// <returns>
        /// 生成したマネージャ情報
        /// </returns>
        /// 
        protected Model.Manager CreateVirtualCenterManager()
        {

            // 開始ログ出力
            Logger.StartMessage();

            if ((this.license.Option & OptionLicenses.VirtualMachine) != OptionLicenses.VirtualMachine)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotLicense));
            }

            Model.Manager entity = new Model.Manager();

            // VirtualCenter
            if (string.IsNullOrEmpty(this.hostName) && string.IsNullOrEmpty(this.url))
            {
                // At least one of -name or -url is required. Here the error message is given an
                // empty string as the option name.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.OptionError, string.Empty));
            }
            entity.HostName = this.hostName;

            // URL
            if (!string.IsNullOrEmpty(this.url))
            {
                // The Uri constructor throws UriFormatException for a relative or malformed
                // string, so an invalid -url surfaces as an exception rather than a parse error.
                Uri uri = new Uri(this.url);
                entity.Url = uri;
            }
            else
            {
                // Url is set to null explicitly when no -url was given, and the host name alone
                // identifies the manager.
                entity.Url = null;
            }

            // Portno
            entity.PortNo = this.port;

            // パスワード
            entity.Password = this.password;

            //アカウント
            entity.UserId = this.account;

            // 識別子生成
            entity.Type = this.managerType;

            // 終了ログ出力
            Logger.CompleteMessage();

            return entity;
        }

        /// <summary>
        /// HyperVClusterのマネージャを生成します。
        /// </summary>
        ///
        /// <returns>
        /// 生成したマネージャ情報
        /// </returns>
        private Model.Manager CreateHyperVClusterManager()
        {

            // 開始ログ出力
            Logger.StartMessage();

            if ((this.license.Option & OptionLicenses.VirtualMachine) != OptionLicenses.VirtualMachine)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotLicense));
            }

            Model.Manager entity = new Model.Manager();

            // HyperVCluster
            if (string.IsNullOrEmpty(this.hostName))
            {
                // -name is required, but the message is given an empty string, as in the
                // VirtualCenter builder.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.OptionError, string.Empty));
            }

            // ホスト名
            entity.HostName = this.hostName;

            // パスワード
            entity.Password = this.password;

            // アカウント
            entity.UserId = this.account;
            // 識別子生成
            entity.Type = this.managerType;

            // 終了ログ出力
            Logger.CompleteMessage();

            // The cluster entity carries host, password, account and type, but neither port nor
            // URL.
            return entity;
        }

        /// <summary>
        /// NetvisorProのマネージャを生成します。
        /// </summary>
        /// <returns>生成したマネージャ情報。</returns>
        private Model.Manager CreateNetvisorProManager()
        {

            // 開始ログ出力
            Logger.StartMessage();

            if ((this.license.Option & OptionLicenses.Base) != OptionLicenses.Base)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotLicense));
            }

            Model.Manager entity = new Model.Manager();

            // NetvisorPro
            if (string.IsNullOrEmpty(this.hostName))
            {
                // NetvisorPro requires -name and uses the Base option flag.
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, 
                    Resource.OptionError, 
                    "-name"));
            }

            // ホスト名
            entity.HostName = this.hostName;

            // ポート番号
            entity.PortNo = this.port;

            // 識別子生成
            entity.Type = this.managerType;

            // 終了ログ出力
            Logger.CompleteMessage();

            // Only host, port and type are sent, and any -p or -account value is ignored.
            return entity;
        }

        /// <summary>
        /// SLBのマネージャを生成します。
        /// </summary>
        /// <returns>生成したマネージャ情報。</returns>
        private Model.Manager CreateSlbManager()
        {

            // 開始ログ出力
            Logger.StartMessage();

            if ((this.license.Option & OptionLicenses.Base) != OptionLicenses.Base)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotLicense));
            }

            Model.Manager entity = new Model.Manager();

            // Software Load Balancer
            if (string.IsNullOrEmpty(this.hostName))
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, 
                    Resource.OptionError, 
                    "-name"));
            }

            // ホスト名
            entity.HostName = this.hostName;

            // パスワード
            entity.Password = this.password;

            // ユーザ名
            entity.UserId = this.account;

            // ポート番号
            entity.PortNo = this.port;

            // The load balancer sends host, password, account and port, where port is 0 when -port
            // was omitted.
            entity.Type = this.managerType;

            // 終了ログ出力
            Logger.CompleteMessage();

            return entity;
        }

        /// <summary>
        /// PFCのマネージャを生成します。
        /// </summary>
        /// <returns>生成したマネージャ情報。</returns>
        private Model.Manager CreatePfcManager()
        {

            // 開始ログ出力
            Logger.StartMessage();

            // PFC checks the Enterprise bit of Edition instead of an Option flag.
            if ((this.license.Edition & EditionLicense.Enterprise) != EditionLicense.Enterprise)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotLicense));
            }

            Model.Manager entity = new Model.Manager();

            // Programmable Flow Controller
            if (string.IsNullOrEmpty(this.hostName))
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, 
                    Resource.OptionError, 
                    "-name"));
            }

            // ホスト名
            entity.HostName = this.hostName;

            // パスワード
            entity.Password = this.password;

            // ユーザ名
            entity.UserId = this.account;

            // ポート番号
            entity.PortNo = this.port;

            entity.Type = this.managerType;

            // 終了ログ出力
            Logger.CompleteMessage();

            return entity;
        }

        /// <summary>
        /// ストレージのManagerを生成する。
        /// </summary>
        ///
        /// <returns>
        /// 生成したストレージマネージャ
        /// </returns>
        /// 
        protected Model.Manager CreateStorageManager()
        {

            // 開始ログ出力
            Logger.StartMessage();

            // Every storage type needs the Base option flag.
            if ((this.license.Option & OptionLicenses.Base) != OptionLicenses.Base)
                {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotLicense));
                }
            Model.Manager entity = new Model.Manager();

            entity.Type = this.managerType;

				// Common processing. these mgrs connect locally , so need not <url> or <hostname> or <userid> or <password>
				entity.HostName = "";
				entity.UserId = "";
				entity.Password = "";
				// SmisService is the only storage type that must have -url and that forwards
				// credentials.
				if (this.managerType == ManagerType.SmisService)
				{
					// connect to remote SMIS Service
					if (string.IsNullOrEmpty(url))
					{
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-url"));
					}

					// HostName stays empty for SmisService, since the remote service is reached
					// through the URL alone.
					entity.Url = new Uri(this.url);
					entity.UserId = this.account;
					entity.Password = this.password;
				}
				else
				{
					// Only SeldaTor uses -url here, and the other local storage types ignore
					// any -url that was given.
					if (this.managerType == ManagerType.SeldaTor && !string.IsNullOrEmpty(url))
					{
						// connect remote OVSMgr
						entity.Url = new Uri(this.url);
					}

                    // connect to local OVSE or EMC's SMS Provider
                    entity.HostName = "localhost";
				}

            // 終了ログ出力
            Logger.CompleteMessage();

            // No storage path sets PortNo, so -port has no effect for storage managers.
            return entity;
        }

        /// <summary>
        /// vCloud NetworkAndSecurityのマネージャを生成します。
        /// </summary>
        ///
        /// <returns>
        /// 生成したマネージャ情報
        /// </returns>
        /// 
        private Model.Manager CreateVcnsManager()
        {

            // 開始ログ出力
            Logger.StartMessage();

            // Like PFC, vCloud NetworkAndSecurity requires the Enterprise edition bit.
            if ((this.license.Edition & EditionLicense.Enterprise) != EditionLicense.Enterprise)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotLicense));
            }

            Model.Manager entity = new Model.Manager();

            // vCloud NetworkAndSecurity
            if (string.IsNullOrEmpty(this.hostName))
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.OptionError,
                    "-name"));
            }

            // ホスト名
            entity.HostName = this.hostName;

            // パスワード
            entity.Password = this.password;

            // ユーザ名
            entity.UserId = this.account;

            // ポート番号
            entity.PortNo = this.port;

            entity.Type = this.managerType;

            // 終了ログ出力
            Logger.CompleteMessage();

            // The returned entity carries the same fields as the PFC and load balancer builders,
            // namely host, password, account, port and type.
            return entity;
        }

        #endregion
    }
}
