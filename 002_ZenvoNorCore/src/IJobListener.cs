using System.Xml.Serialization;

namespace ZenvoNor.Core
{
    /// <summary>
    /// ジョブイベントリスナー
    /// </summary>
    public interface IJobListener : IEventListener
    {
        /// <summary>
        /// ジョブの発行
        /// </summary>
        /// <param name="item">ジョブ</param>
        void DoJob(Job item);

        /// <summary>
        /// ジョブのキャンセル
        /// </summary>
        /// <param name="item">ジョブ</param>
        void CancelJob(Job item);

        /// <summary>
        /// ジョブのキャンセル
        /// </summary>
        /// <param name="item">ジョブ</param>
        void CancelJob(Job item, string msg);

        /// <summary>
        /// ジョブのステータス取得
        /// </summary>
        /// <param name="item">ジョブ</param>
        void GetStatus(Job item);

        /// <summary>
        /// 現在処理している全ジョブ取得
        /// </summary>
        /// <returns>ジョブ配列</returns>
        Job[] GetJobList();

        /// <summary>
        /// ジョブのロック
        /// </summary>
        /// <param name="item">対象のジョブ</param>
        void Lock(Job item);
    }
}
