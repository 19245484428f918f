using System;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// チケットを返す（ファイル処理に使用する）
    /// </summary>
    internal class GetTicketForFileTransfer : OperationContract<string> {
        /// <summary>
        /// 操作実行権限を返す
        /// </summary>
        protected override UserAccountType Authority {
            get { return UserAccountType.General; }
        }

        /// <summary>
        /// インスタンスを生成する
        /// </summary>
        public GetTicketForFileTransfer() {
        }

        /// <summary>
        /// 処理を実行する
        /// </summary>
        /// <returns>チケット</returns>
        protected override string InvokeImpl() {
            Guid retVal = Guid.NewGuid();
            // The loop repeats until the Guid is non-empty, so the ticket is never the all-zero
            // Guid. It is returned in the default "D" hyphenated format.
            for(;retVal == Guid.Empty; retVal = Guid.NewGuid()) {
                //何もしない
            }

            // 新規の Guid
            return retVal.ToString();
        }

    }
}
