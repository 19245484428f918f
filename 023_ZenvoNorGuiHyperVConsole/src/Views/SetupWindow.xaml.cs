using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using ZenvoNor.Gui.HyperVConsole.Models;
using ZenvoNor.Gui.Logger;

namespace ZenvoNor.Gui.HyperVConsole.Views
{
    /// <summary>
    /// CredSSP セットアップ画面。実行ファイルと同じフォルダのセットアップ (CredSspSetup.msi) を
    /// msiexec で実行し、その終了コードを ExitCode に返す。
    /// </summary>
    public partial class SetupWindow : Window
    {
        private static readonly ILogger logger = LogManager.Default.GetLogger(typeof(SetupWindow));

        private const string SetupFileName = "CredSspSetup.msi";

        public WindowsInstallerExitCode ExitCode { get; private set; }

        public SetupWindow()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            var msi = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SetupFileName);
            logger.Info("Run setup: {0}", msi);
            using (var process = Process.Start("msiexec.exe", string.Format("/i \"{0}\"", msi)))
            {
                process.WaitForExit();
                ExitCode = (WindowsInstallerExitCode)process.ExitCode;
            }
            DialogResult = true;
        }
    }
}
