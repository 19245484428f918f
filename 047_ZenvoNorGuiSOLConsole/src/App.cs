namespace ZenvoNor.Gui.SOLConsole
{
    using System;
    using ZenvoNor.Gui.Models;
    using ZenvoNor.Gui.SOLConsole.Model;
    using ZenvoNor.Gui.SOLConsole.View;

    /// <summary>
    /// The SOL console's application (the part held no App): it shows MainWindow for the
    /// arguments it was started with, as the other consoles' App classes do.
    /// </summary>
    public class App : ApplicationBase
    {
        protected override void OnAppStartupImpl()
        {
            var window = CreateMainWindow<MainWindow>();
            Initialize<SolConsoleArguments>();
            window.Arguments = Arguments as SolConsoleArguments;
            window.ProductInfo = ProductInfo;
            window.Show();
        }

        [STAThread]
        public static void Main()
        {
            new App().Run();
        }
    }
}
