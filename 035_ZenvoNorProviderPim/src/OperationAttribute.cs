using System;

namespace ZenvoNor.Provider.Pim
{
    /// <summary>
    /// 各オペレーション固定情報を表す属性クラス。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal class OperationAttribute : Attribute
    {
        // リトライ処理タイプ。 RetryType.
        // SM上リトライできないオペレーション種別を登録する。
        //     （設定済のオペレーションを再度実行できない、単発IPMIが失敗してもリトライできない等）
        // 物理機デバッグ機能からのオペレーション種別はNoneを返す。
        public RetryType RetryFlags;

        // コネクション種別。 ConnectionProcType.
        // オペレーション種別に応じて、適切なコネクション処理を実装すること。
        public ConnectionProcType ConnectionProcFlags;

        // コネクタ種別。 ConnectorProcType.
        // オペレーション種別に応じて、適切なコネクタクラスを使用すること。
        public ConnectorProcType ConnectorProcFlags;

        // オペレーション種別。 OperationProcType.
        public OperationProcType OperationProcFlags;
    }
}
