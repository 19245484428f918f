using System;
using System.Threading;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// SuperWatcherで共有される情報をもつインターフェースであり、これを実装しているクラスをワッチャと呼びます。
    /// </summary>
    public interface IWatcher
    {

        /// <summary>
        /// ワッチャが処理を終了したことを知らせるためのイベントです。
        /// </summary>
        event EventHandler Finished;

        /// <summary>
        /// 対象の状態変化を待ち合わせるための同期オブジェクトを取得あるいは設定します。
        /// </summary>
        EventWaitHandle WaitHandle { get; set; }
        
        /// <summary>
        /// ワッチャにリンクしているマネージャを取得
        /// </summary>
        Manager Manager { get; }
        
        /// <summary>
        /// 有効期限切れかどうかを取得します。
        /// </summary>
        bool IsExpired { get; }
       
        /// <summary>
        /// スキャン登録されているかどうかを取得、もしくは設定
        /// </summary>
        bool IsRegistered { get; set;}
        
        /// <summary>
        /// 急いで終了したかどうかを取得します。
        /// </summary>
        bool Aborted { get; }
        
        /// <summary>
        /// 例外を取得します。
        /// </summary>
        Exception Exception { get; }
        
        /// <summary>
        /// 対象メソッドを実行してタイマーをスタートさせる操作をもつ。
        /// </summary>
        void Watch();

        /// <summary>
        /// 処理を急いで終了します。
        /// </summary>
        void Abort();

        /// <summary>
        /// タイマー指定している場合はこれを利用して予約操作を実行
        /// タイマを利用しない場合は即刻実行
        /// </summary>
        void Start();
    }
}
