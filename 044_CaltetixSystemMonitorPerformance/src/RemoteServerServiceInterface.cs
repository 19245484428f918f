/*
 * Defines the contract a client uses to reach the backend service on a management server. A client
 * logs on first with its user name and password as byte arrays and its machine address. It then
 * obtains the resource, setting, collection, threshold and state-manager interfaces through the
 * Get methods, and logs out with the same user and machine. The two-argument Logon serves
 * connection tests, and the one-argument Logout serves callers that only remove an event-receiving
 * URI and cannot track per-user logons. The remaining members pause and resume the service, read
 * and set its configuration and status, and add or remove console and notification URIs in pairs.
 */
using System;

namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// ＲＭＳバックエンドサービスを利用するための入り口となるメソッドを提供する
	/// </summary>
	public interface RemoteServerServiceInterface
	{
		/// <summary>
		/// 管理サーバにログオンする。クライアント毎に必ずログオン処理が必要になる
		/// </summary>
		/// <param name="cryptUser">ログオンユーザ</param>
		/// <param name="cryptPass">ログオンパスワード</param>
        /// <param name="machine">ログオンするクライアントのIPアドレス</param>
		/// <returns>ログオン結果成功、失敗を返す</returns>
        bool Logon(Byte[] cryptUser, Byte[] cryptPass, String machine);
        /// <summary>
        /// 管理サーバにログオンする。
        /// 接続テストで使われる
        /// </summary>
        /// <param name="cryptUser">ログオンユーザ</param>
        /// <param name="cryptPass">ログオンパスワード</param>
        /// <returns>ログオン結果成功、失敗</returns>
        bool Logon(Byte[] cryptUser, Byte[] cryptPass);

        /// <summary>
        /// 管理サーバからログオフする。
        /// </summary>
        /// <param name="cryptUser">ログオンユーザ</param>
        /// <param name="machine">ログオンするクライアントのIPアドレス</param>
		void Logout(Byte[] cryptUser, String machine);
        /// <summary>
        /// 管理サーバからログオフする。
        /// 引数にユーザー名が存在せず、Logon時のUserのカウント管理ができない場合に利用
        /// 基本的にイベント受信のUri通報先削除する際に行う。
        /// </summary>
        /// <param name="cryptUser">ログオンユーザ</param>
        void Logout(Byte[] cryptUser);

        /// <summary>
        /// リソース情報インターフェース
        /// </summary>
        /// <returns>ResourceManager</returns>
		ResourceManagerInterface GetResources();

        /// <summary>
        /// パフォーマンス設定情報
        /// </summary>
        /// <returns></returns>
        PerformanceSettingInterface GetPerformanceSetting();

        /// <summary>
        /// パフォーマンス情報の取得設定
        /// </summary>
        /// <returns></returns>
        PerformanceCollectSettingInterface GetPerformanceCollectSetting();

        /// <summary>
        /// 閾値監視設定
        /// </summary>
        /// <returns></returns>
        ThresholdSettingInterface GetThresholdSetting();

        /// <summary>
        /// パフォーマンス情報状態管理
        /// </summary>
        /// <returns></returns>
        PerformanceStateManagerInterface GetPerformanceStateManager(String hostName, String uri);

        /// <summary>
        /// パフォーマンス情報状態管理
        /// </summary>
        /// <returns></returns>
        PerformanceStateManagerInterface GetPerformanceStateManager(String hostName);

        /// <summary>
        /// サービスがインストールされたサーバの現在日時を取得する
        /// </summary>
        DateTime CurrentTime
        {
            // Read-only and taken from the machine that runs the service, so it can differ from
            // the caller's own clock.
            get;
        }
		
		/// <summary>
		/// サービスを一時停止させます。
		/// </summary>
		void ServicePause();

		/// <summary>
		/// サービスを再開させます。
		/// </summary>
		void ServiceContinue();

        /// <summary>
        /// サービスの設定値を返す
        /// </summary>
        ServiceConfiguration ServiceConfiguration
        {
            // No setter; changes go through SetServiceConfiguration.
            get;
        }

        /// <summary>
        /// サービスの設定値を設定する
        /// </summary>
        /// <param name="config">設定値</param>
        void SetServiceConfiguration(ServiceConfiguration config);

        /// <summary>
        /// サービスの実態状況
        /// </summary>
        RmServiceStatus Status
        {
            // Read-only state reported by the service.
            get;
        }

        /// <summary>
        /// 接続テスト
        /// </summary>
        /// <param name="server">サーバ名</param>
        /// <param name="uri">URI</param>
        void ConnectCheck(String server, String uri);

        /// <summary>
        /// 受信側にサーバから接続OK情報を送る
        /// </summary>
        void AddConsoleUri(String uri);

        /// <summary>
        /// 受信側がサーバに接続OK情報の削除通知を発行する
        /// </summary>
        void RemoveConsoleUri(String uri);

        /// <summary>
        /// 自動通報先情報を設定する。
        /// </summary>
        /// <param name="server"></param>
        /// <param name="uri"></param>
        void AddReceiveNotice(String server, String uri);

        /// <summary>
        /// 自動通報先情報を削除する。
        /// </summary>
        /// <param name="server"></param>
        /// <param name="uri"></param>
        void RemoveReceiveNotice(String server, String uri);

        /// <summary>
        /// バージョン情報を取得します。
        /// </summary>
        /// <returns></returns>
        String CheckVersion();

        /// <summary>
        /// ユーザー情報の存在チェック
        /// </summary>
        /// <param name="server"></param>
        /// <param name="uri"></param>
        void LogonCheck(String server, String uri);
    }
}
