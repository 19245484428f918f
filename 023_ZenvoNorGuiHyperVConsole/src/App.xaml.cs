/*
 * Starts the Hyper-V console application: it creates the main window, loads the arguments, then
 * makes sure CredSSP is usable before the window is shown. The two checks run in order, and each
 * either returns normally or throws ApplicationExit, which ends startup before Show is reached.
 * When CredSSP is not fully set up, a SetupWindow dialog runs and its installer exit code is
 * mapped to an exit status. The registry is then read again to confirm that the setup took effect.
 */
using ZenvoNor.Gui.HyperVConsole.Helper;
using ZenvoNor.Gui.HyperVConsole.Models;
using ZenvoNor.Gui.HyperVConsole.Properties;
using ZenvoNor.Gui.HyperVConsole.Views;
using ZenvoNor.Gui.Logger;
using ZenvoNor.Gui.Models;

namespace ZenvoNor.Gui.HyperVConsole
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : ApplicationBase
    {
        private static readonly ILogger logger = LogManager.Default.GetLogger(typeof(App));

        public App() : base() { }


        ////////////////////

        protected override void OnAppStartupImpl()
        {
            var mainWindow = CreateMainWindow<MainWindow>();

            Initialize<HyperVConsoleArguments>();

            // The platform check comes first, so the setup dialog is never offered where CredSSP
            // cannot be used.
            CheckCredSspSupprted();
            CheckCredSspPolicyEnabled();

            logger.Info("Show Main window");
            // The as cast yields null if Arguments holds some other type.
            mainWindow.Arguments = Arguments as HyperVConsoleArguments;
            mainWindow.ProductInfo = ProductInfo;
            mainWindow.Show();
        }

        private void CheckCredSspSupprted()
        {
            if (SystemInfo.IsWindowsVistaOrLater)
            {
                return;
            }

            // XP passes only with service pack level 3 or higher; for example, level 2 falls
            // through to the throw.
            if (SystemInfo.IsWindowsXP && 3 <= SystemInfo.ServicePackLevel)
            {
                return;
            }

            throw new ApplicationExit(ExitStatus.CredSspNotSupported,
                string.Format(HyperVConsole.Properties.Resources.Msg_Error_CredSspNotSupported));
        }

        private void CheckCredSspPolicyEnabled()
        {
            var credSspSetting = new CredSspSetting();
            if (credSspSetting.CredSspEnabled && credSspSetting.HyperVPolicyEnabled)
            {
                return;
            }

            // CredSSPが有効になっていないので、セットアップウィンドウ起動
            // 第一関門。CredSSPが有効になっていればOK。
            logger.Info("Launch SetupWindow");

            var setupWindow = new SetupWindow();
            if (setupWindow.ShowDialog() != true)
            {
                throw new ApplicationExit(ExitStatus.SetupProgramCancelled);
            }
            // Any installer code other than ERROR_SUCCESS ends startup here, so the registry
            // recheck below runs only after a successful setup.
            AnalyzeSetupExitCode(setupWindow.ExitCode);

            // キャンセルされた or インストール途中で失敗している場合を考慮して、
            // インストール成功を確認しておく。
            if (!credSspSetting.CredSspEnabled)
            {
                // Both properties read the registry again on each access, so these checks see the
                // state the setup program left behind.
                throw new ApplicationExit(ExitStatus.CredSspNotEnabled,
                    HyperVConsole.Properties.Resources.Msg_Error_CredSspNotEnabled);
            }
            if (!credSspSetting.HyperVPolicyEnabled)
            {
                throw new ApplicationExit(ExitStatus.CredSspNotEnabled,
                    HyperVConsole.Properties.Resources.Msg_Error_CredSspHyperVPolicyNotConfigured);
            }
        }

        private void AnalyzeSetupExitCode(WindowsInstallerExitCode exitCode)
        {
            if (exitCode == WindowsInstallerExitCode.ERROR_SUCCESS)
            {
                return;
            }

            if (exitCode == WindowsInstallerExitCode.ERROR_SUCCESS_REBOOT_INITIATED ||
                exitCode == WindowsInstallerExitCode.ERROR_SUCCESS_REBOOT_REQUIRED)
            {
                throw new ApplicationExit(ExitStatus.RebootRequired);
            }

            if (exitCode == WindowsInstallerExitCode.ERROR_INSTALL_USEREXIT)
            {
                throw new ApplicationExit(ExitStatus.SetupProgramCancelled);
            }

            throw new ApplicationExit(ExitStatus.SetupProgramFailed,
                string.Format(HyperVConsole.Properties.Resources.Msg_Error_SetupInstallFailed,
                exitCode.ToDiagString()));
        }
    }
}
