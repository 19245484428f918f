/*
 * Sets a Linux guest's root password and installs run-once login scripts, using VMware guest
 * operations. The constructor gets the new password from the custom profile and the old master
 * password from the scenario image of the machine's latest deploy history. Any missing piece is
 * logged and leaves its field and the ones after it null. UpdateLinuxRootPassword tests the target
 * password first and otherwise logs in with the old password to run a configurable password
 * command. SendRunOnceCommand writes the profile's commands into shell scripts and uploads them
 * into /etc/profile.d by HTTP PUT to the transfer URL that the guest file manager returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using ZenvoNor.CustomizationIdentity;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// VMware 仮想マシンのLinuxユーザ情報をカスタマイズする操作です。
    /// </summary>
	internal class LinuxCustomization
	{
        // -- 定数

        /// <summary>
        /// デフォルトで指定する、vmware toolsで使用するユーザ名です。
        /// </summary>
        private const string DEFAULT_USER = "root";

        /// <summary>
        /// デフォルトで指定する、vmware toolsで使用するユーザの既存パスワードです。
        /// </summary>
        private readonly string DEFAULT_PASSWD = "";

        /// <summary>
        /// デフォルトのパスワードを取得する環境値のキーです。
        /// </summary>
        private const string PASSWORD_ENV_KEY = "VMSRootPassword";


        // -- フィールド
        /// <summary>
        /// VMware接続情報です。
        /// </summary>
        private Connection conn;

        /// <summary>
        /// VMware 仮想マシンです。
        /// </summary>
        private VirtualMachine vm;

        /// <summary>
        /// カスタマイズ先マシンです。
        /// </summary>
        private ZenvoNor.Model.Machine targetMachine;

        /// <summary>
        /// 旧パスワード、Linuxマスターユーザ情報パスワードです。
        /// </summary>
        private string oldPassword;

        /// <summary>
        /// 新しいパスワード、ゲストユーザ用情報の<code>Password</code>です。
        /// </summary>
        private string newPassword;

        /// <summary>
        /// カスタムプロファイルです。
        /// </summary>
        private ZenvoNor.Model.CustomProfile customProfile;

        /// <summary>
        /// ゲストユーザ用情報です。
        /// </summary>
        private ZenvoNor.Model.ScenarioImage scenarioImage;


        // -- コンストラクタ
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="conn"> VMware接続情報です。 </param>
        /// <param name="vm"> カスタマイズする仮想マシンです。 </param>
        /// <param name="targetMachine"> カスタマイズ先マシンです </param>
        /// <param name="customProfile"> カスタムプロファイルです。 </param>
        internal LinuxCustomization(Connection conn, VirtualMachine vm, ZenvoNor.Model.Machine targetMachine, ZenvoNor.Model.CustomProfile customProfile)
        {
            this.conn = conn;
            this.vm = vm;
            this.targetMachine = targetMachine;
            this.customProfile = customProfile;

            // Assigned in the constructor, which a readonly field allows.
            DEFAULT_PASSWD = DbUtil.GetEnvironmentValiable(PASSWORD_ENV_KEY, "");

            // Must run after the fields above are assigned, because it reads customProfile,
            // targetMachine and vm.
            this.SetPasswordAndScenarioImage();
        }


        /// <summary>
        /// 新しいパスワードとシナリオイメージのインスタンスを取得します。
        /// </summary>
        private void SetPasswordAndScenarioImage()
        {
            // 新しいパスワードの取得はカスタムプロファイルから取得する。
            GuiUnattended guiUnattended = GuiUnattended.Convert(customProfile.AccountProfiles, customProfile.OrganizedDefinition);
            // Without a new password it returns at once, so scenarioImage and oldPassword also
            // stay null and both operations are skipped later.
            if (guiUnattended == null || guiUnattended.Password == null || string.IsNullOrEmpty(guiUnattended.Password.Value))
            {
                Logger.Out.Info("unregistered new password : " + vm.Name);
                return;
            }
            this.newPassword = guiUnattended.Password.Value;

            // あとは、DPで使ったシナリオイメージを取得します。
            List<Model.DeployHistory> histories = DbUtil.GetLatestHistory(this.targetMachine, ScenarioType.Deploy);
            // Exactly one latest deploy history with a non-empty ScenarioImageId is required.
            // Otherwise scenarioImage stays null, which disables both the password command and
            // RunOnce.
            if (histories.Count != 1 || histories[0].ScenarioImageId == Guid.Empty)
            {
                Logger.Out.Info("not found template latest history : " + vm.Name);
                return;
            }
            this.scenarioImage = DbUtil.ReadScenarioImage(histories[0].ScenarioImageId);
            // A null master password leaves oldPassword null while scenarioImage is set, so
            // RunOnce can still run but the password command cannot.
            if (this.scenarioImage == null || this.scenarioImage.MasterMachinePassword == null)
            {
                Logger.Out.Info("unregistered master password : " + vm.Name);
                return;
            }
            // An empty stored master password is kept as is; any other value goes through
            // ZenvoNor.Encoding.Decode.
            this.oldPassword = string.IsNullOrEmpty(this.scenarioImage.MasterMachinePassword) ? this.scenarioImage.MasterMachinePassword
                                                                                              : ZenvoNor.Encoding.Decode(this.scenarioImage.MasterMachinePassword);
        }


        /// <summary>
        /// Linuxのrootパスワードを更新します。
        /// 更新に失敗した場合は、nullが返却されます。
        /// </summary>
        /// <returns> 成功時は、新しいパスワードです。 </returns>
        internal string UpdateLinuxRootPassword()
        {
            // Returns null when no new password was found, because the overload refuses a null
            // password.
            return UpdateLinuxRootPassword(this.newPassword);
        }

        /// <summary>
        /// Linuxのrootパスワードを設定値に更新します。
        /// 更新に失敗した場合は、nullが返却されます。
        /// </summary>
        /// <param name="password"> 更新するパスワードを指定します。 </param>
        /// <returns> 成功時は、更新したパスワードです。 </returns>
        internal string UpdateLinuxRootPassword(string password)
        {
            // Returns null without contacting the guest when guest operations are not ready or no
            // password is given.
            if (!this.vm.OperationsReady || password == null)
            {
                return null;
            }

            GuestOperationsManager gom = new GuestOperationsManager(this.conn, this.conn.ServiceContent.guestOperationsManager);
            gom.RefreshAll();
            GuestProcessManager processManager = new GuestProcessManager(this.conn, gom.ProcessManager);
            GuestAuthManager authManager = new GuestAuthManager(this.conn, gom.AuthManager);

            // 新しいバスワードで認証がとおるであれば、新しいパスワードが返却される。
            GuestAuthentication auth = this.CreateRootLoginAuth(password);
            // A password that already works is returned without running any command, so repeated
            // calls succeed without changing anything.
            if (authManager.IsValidGuestAuthentication(this.vm, auth))
            {
                return password;
            }

            // パスワードの変更を行なえるかを検証する。
            if (!this.IsExecutableUpdatePassword())
            {
                return null;
            }

            // 旧パスワードで認証し、パスワード変更コマンドを実行する。
            auth = this.CreateRootLoginAuth(this.oldPassword);
            GuestProgramSpec spec = this.CreateLinuxRootPasswdCommandSpec(password);
            // Starts the command with the old credentials. The timeout comes from the
            // CustomLinuxPasswdTimeout registry DWORD, with 5 as the default, and the returned pid
            // is used only when the check below fails.
            long pid = processManager.StartProgramInGuest(this.vm, auth, spec, RegistryUtility.TryGetDword("CustomLinuxPasswdTimeout", 5));

            // 新しいパスワードで認証がとおれば、成功とする。
            auth = this.CreateRootLoginAuth(password);
            // Success is judged by whether the new password authenticates, not by the command's
            // exit code.
            if (authManager.IsValidGuestAuthentication(this.vm, auth))
            {
                return password;
            }

            // 失敗した場合は、コマンドの終了コードを取得する。
            auth = this.CreateRootLoginAuth(this.oldPassword);
            // The old password is used again because the change did not take effect. If the exit
            // code for the pid does not come back as exactly one value, a timeout is reported;
            // otherwise the failure message includes the exit code.
            int[] exitCodes = processManager.GetReturnCodeInGuest(this.vm, auth, new long[] { pid });
            if (exitCodes.Length != 1)
            {
                throw new TimeoutException(string.Format(Resource.UpdatePasswordTimeout, this.vm.Name));
            }
            throw new OperationException(string.Format(Resource.UpdatePasswordFailed, this.vm.Name, exitCodes[0]));
        }

        /// <summary>
        /// パスワードが更新可能かを検証します。
        /// </summary>
        /// <returns> パスワードが更新可能であれば、true </returns>
        private bool IsExecutableUpdatePassword()
        {
            if (this.vm.OperationsReady == false)
            {
                return false;
            }
            if (this.newPassword == null || this.scenarioImage == null || this.oldPassword == null)
            {
                Logger.Out.Info("Not executed update password.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 指定されたパスワード文字列で認証情報を作ります。
        /// </summary>
        /// <param name="passwd">仮想マシンサーバから認証可能な任意のパスワード</param>
        /// <returns> 認証情報 </returns>
        private GuestAuthentication CreateRootLoginAuth(string passwd)
        {
            // Every credential built here is for the root user, whichever password is passed.
            return new NamePasswordAuthentication { username = LinuxCustomization.DEFAULT_USER, password = passwd };
        }


        /// <summary>
        /// プロセス起動で使用する、仮想マシンのゲストのOSパスワード変更に使うコマンドスペックを作成します
        /// </summary>
        /// <param name="newPasswd"> 新しいパスワードです。 </param>
        /// <returns> 仮想マシンのゲストのOSのパスワードを変更するための情報です。 </returns>
        private GuestProgramSpec CreateLinuxRootPasswdCommandSpec(string newPasswd)
        {
            // The password is escaped before it is placed into the argument template.
            string password = ZenvoNor.Provider.VM.VMware.GuestProcessManager.EscapedArgumentInLinux(newPasswd);

            // default.. "/bin/echo"
            string programPath = RegistryUtility.TryGetSz("CustomLinuxPasswd", "/bin/echo");

            // default.. '{0} | passwd root --stdin'
            string argFormat = RegistryUtility.TryGetSz("CustomLinuxPasswdArgs", "{0} | passwd root --stdin");
            // With the default template and an escaped password P, the arguments are "P | passwd
            // root --stdin" and the program is /bin/echo. Both can be overridden in the registry.
            string cmdArg = string.Format(argFormat, password);

            // 起動するコマンドを作る
            GuestProgramSpec spec = new GuestProgramSpec();
            spec.programPath = programPath;
            spec.arguments = cmdArg;
            return spec;
        }


        /// <summary>
        /// RunOnceスクリプトを仮想マシン上に送信します。
        /// スクリプトは /etc/profile.d に配置され、実行後に自身のファイルを空にすることで、
        /// RunOnceコマンドとして一度だけ実行される仕組みです。
        /// </summary>
        /// <param name="passwd">カスタマイズで使用する管理者パスワード</param>
        internal void SendRunOnceCommand(string passwd)
        {
            if (this.IsExecutableSendRunOnceCommand() == false)
            {
                return;
            }

            GuiRunOnce guiRunOnce = GuiRunOnce.Convert(this.customProfile);
            // Returns when the profile gives no RunOnce commands, so no empty script is uploaded.
            if (guiRunOnce == null || guiRunOnce.CommandList.Count == 0)
            {
                return;
            }

            Model.Scenario scenario = DbUtil.ReadScenario(this.scenarioImage.ScenarioId);
            // Scripts are sent only when the deployed scenario has the VMwareCustomize extended
            // parameter.
            if (scenario.ExtendedParameters.ContainsKey("VMwareCustomize") == false)
            {
                Logger.Out.Info("vm not customize : " + scenario.Name);
                return;
            }

            string receiveFile = RegistryUtility.TryGetSz("LinuxRunOnceFile", "z_caltetix_run_once");
            HttpFileAccess http = new HttpFileAccess();
            GuestAuthentication auth = this.CreateRootLoginAuth(passwd);

            // Octal 644 (decimal 420) makes the uploaded scripts readable by all and writable by
            // the owner only.
            GuestPosixFileAttributes permission = new GuestPosixFileAttributes()
            {
                permissions = Convert.ToInt32("644", 8),
                permissionsSpecified = true
            };

            // This manager supplies the host name and credentials for the HTTP upload.
            Model.Manager vmServerManager = DbUtil.GetVmsManager(this.targetMachine);
            GuestOperationsManager gom = new GuestOperationsManager(this.conn, this.conn.ServiceContent.guestOperationsManager);
            gom.RefreshAll();
            GuestFileManager fileManager = new GuestFileManager(this.conn, gom.FileManager);

            // With the default name this gives /etc/profile.d/z_caltetix_run_once.sh and .csh, so
            // both sh-family and csh-family shells run the commands.
            string[] fileNames = new string[] { "sh", "csh" }.Select(e => string.Format("{0}/{1}.{2}", "/etc/profile.d", receiveFile, e)).ToArray();

            // Each path gets the same script content, and each script clears both files. Whichever
            // shell runs first therefore empties both, and the commands run once.
            foreach (string filePath in fileNames)
            {
                Logger.Out.Trace3("set runonce : " + filePath);

                using (PlainFile file = new PlainFile())
                {
                    // A new PlainFile is built for each path and disposed after its upload.
                    this.CreateScriptRunOnce(file, guiRunOnce, fileNames);

                    // 保存したスクリプトファイルを送る
                    this.PutFile(http, auth, permission, vmServerManager, fileManager, filePath, file, 60);
                }

                Logger.Out.Trace3("ok : " + filePath);
            }

        }

        private void PutFile(HttpFileAccess http, GuestAuthentication auth, GuestPosixFileAttributes permission,
            Model.Manager vmServerManager, GuestFileManager fileManager, string filePath, PlainFile file, int commandTimeout = 60)
        {
            // The returned transfer URL may hold '*' in place of the host, which is why the
            // manager's host name is substituted below.
            string hostUrl = fileManager.InitiateFileTransferToGuest(this.vm, auth, filePath, permission, file.Size, true);
            using (FileStream fs = File.OpenRead(file.FilePath))
            {
                Logger.Out.Trace1("Uploading [{0}, {1}]", file.FilePath, fs.Length);
                // Uses the manager's user ID, or root if it has none, and its decoded password, or
                // the environment default if it has none. commandTimeout goes to the client, while
                // Put itself is given 60.
                using (HttpAccessClient httpClient = new HttpAccessClient(vmServerManager.UserId ?? DEFAULT_USER, ZenvoNor.Encoding.Decode(vmServerManager.Password ?? DEFAULT_PASSWD), commandTimeout, null))
                using (StreamContent content = new StreamContent(fs))
                {
                    httpClient.Put(new Uri(hostUrl.Replace("*", vmServerManager.HostName)), content, () => { }, 60);
                }
                Logger.Out.Trace1("Uploaded [{0}]", file.FilePath);
            }
        }


        /// <summary>
        /// RunOnceを実行可能かを検証します。
        /// </summary>
        /// <returns> 実行可能であれば、true </returns>
        private bool IsExecutableSendRunOnceCommand()
        {
            // Only checks that the profile and scenario image exist; guest readiness is not tested
            // here.
            if (this.customProfile == null || this.scenarioImage == null)
            {
                Logger.Out.Info("Not send runonce.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// スクリプトファイルを作成します。
        /// </summary>
        /// <param name="file"> 送信するファイルです。 </param>
        /// <param name="runOnce"> スクリプトファイルに書き込む内容です。 </param>
        /// <param name="fileName"> 実行後に空にするスクリプトファイルのパスです。 </param>
        private void CreateScriptRunOnce(PlainFile file, ZenvoNor.CustomizationIdentity.GuiRunOnce runOnce, string[] fileName)
        {
            // UTF-8 with LF line endings so the Linux shell reads the script without carriage
            // returns. Commands are written in CommandList order, followed by one clearing line
            // per script path.
            using (StreamWriter sw = file.Write("UTF-8", "\n"))
            {
                foreach (KeyValuePair<int, string> cmd in runOnce.CommandList)
                {
                    Logger.Out.Trace5(string.Format("run once command : {0}", cmd.Value));
                    sw.WriteLine(cmd.Value);
                }
                foreach (string area in fileName)
                {
                    sw.WriteLine(string.Format("echo \"\" > {0}", area));
                }
                // Flushed before the writer closes so the Size logged below, and the size PutFile
                // sends, reflect the written content.
                sw.Flush();
            }
            Logger.Out.Trace5("script file size : " + file.Size);
        }

	}

}
