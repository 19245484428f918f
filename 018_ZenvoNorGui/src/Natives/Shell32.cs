using System.Runtime.InteropServices;

namespace ZenvoNor.Gui.Natives
{
    /// <summary>shell32.dll の関数。</summary>
    public static class Shell32
    {
        /// <summary>現在のプロセスのアプリケーション ID (AppUserModelID) を設定する。失敗した HRESULT は例外になる。</summary>
        [DllImport("shell32.dll", PreserveSig = false)]
        public static extern void SetCurrentProcessExplicitAppUserModelID([MarshalAs(UnmanagedType.LPWStr)] string appId);
    }
}
