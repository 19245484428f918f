/*
 * Sets the process-wide explicit AppUserModelID through a Shell32 call. When
 * SystemInfo.IsWindows7OrLater is false, the call is skipped and only an info message is logged.
 */
using System;
using ZenvoNor.Gui.Logger;
using ZenvoNor.Gui.Models;
using ZenvoNor.Gui.Natives;

namespace ZenvoNor.Gui.Helper
{
    /// <summary>MSWindows のタスクバーに関するヘルパークラスです。</summary>
    public static class TaskbarHelper
    {
        static private readonly ILogger logger = LogManager.Default.GetLogger(typeof(TaskbarHelper));

        /// <summary>現在のプロセスのアプリケーション ID を設定します。</summary>
        /// <param name="applicationId">ApplicationUserModelID</param>
        static public void SetApplicationId(String applicationId)
        {
            if (!SystemInfo.IsWindows7OrLater)
            {
                logger.Info("Cannot set ApplicationId on this computer. Ignored. {0}", applicationId);
                return;
            }
            logger.Info("Set ApplicationId: {0}", applicationId);
            try
            {
                Shell32.SetCurrentProcessExplicitAppUserModelID(applicationId);
            }
            catch (Exception ex)
            {
                // Any exception from the native call is logged and swallowed, so callers never get
                // an exception from this method.
                logger.Exception(ex, "Failed to set Application ID. Ignored");
            }
        }
    }
}
