/*
 * Helpers for reading libvirt call results and the connection's last error. IsSuccess and IsFail
 * compare a return code with the shared SUCCESS (0) and FAIL (-1) values. DidAgentRespond inspects
 * the connection's latest error instead of a return code.
 */
using System;

namespace ZenvoNor.Provider.VM.Kvm.Libvirt
{
    /// <summary>
    /// LibvirtLibraryからのエラー通知関連機能をカプセル化したクラス。
    /// </summary>
    internal class LibvirtError : LibvirtWrapperBase
    {
        /// <summary>
        /// Libvirt関数の成功値を表す。
        /// </summary>
        internal static int SUCCESS = 0;
        
        /// <summary>
        /// Libvirt関数の失敗値を表す。
        /// </summary>
        internal static int FAIL = -1;

        internal static bool IsSuccess(int result)
        {
            return result == SUCCESS;
        }

        internal static bool IsFail(int result)
        {
            return result == FAIL;
        }

        /// <summary>
        /// エージェントからの受信が成功したか
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        internal static bool DidAgentRespond(LibvirtWrapper connection)
        {
            VirError err = connection.GetError().Value;
            string msg = VirErrorPtr.GetMessage(err);
            // The result is true only when the last error has code 1, domain 10 and level 2, and
            // its message contains either of the two message constants; any other error gives
            // false.
            return err.code == 1 && err.domain == 10 && err.level == 2 && (msg.Contains(ERR_MSG_UNKNOWN_QEMU_COMMAND)
                || msg.Contains(ERR_MSG_NOT_SUPPORT_FEATURE));
        }
    }
}
