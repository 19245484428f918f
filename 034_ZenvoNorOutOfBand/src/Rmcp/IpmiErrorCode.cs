using System;

namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// RMCP制御部エラーコード
	/// </summary>
	internal class IpmiErrorCode
	{
		/// <summary>
		/// RMCP制御部エラーコード
		/// </summary>
		public IpmiErrorCode()
		{
		}

		/// <summary>
		/// エラー情報詳細コード
		/// </summary>
		public enum DetailErrorCode
		{
			/// <summary>
			/// ソケット通信制御中止
			/// </summary>
			SOCKET_TIMEOUT = 1,

			/// <summary>
			/// システム例外発生
			/// </summary>
			SYSTEM_EXCEPTION = 2,

			/// <summary>
			/// 配列Out of range
			/// </summary>
			ARRAY_OUTOF_RANGE = 3,


			/// <summary>
			/// チェックサムエラー
			/// </summary>
			CHECKSUM_ERROR = 4,

			/// <summary>
			/// インテグリティチェックエラー
			/// </summary>
			INTEGRITYCODE_ERROR = 5,

			/// <summary>
			/// セッションIDエラー
			/// </summary>
			SESSIONID_ERROR = 6,

			/// <summary>
			/// 認証コード不正エラー
			/// </summary>
			NOT_AUTHORIZED = 7,

			/// <summary>
			/// 暗号未サポートエラー
			/// </summary>
			NOT_SUPPORT_CONFIDENCE = 8,

			/// <summary>
			/// 認証タイプ未サポートエラー
			/// </summary>
			NOT_SUPPORT_AUTH = 9,

			/// <summary>
			/// インテグリティタイプ未サポートエラー
			/// </summary>
			NOT_SUPPORT_INTEGRITY = 10,


			/// <summary>
			/// リクエストの暗号化でArray Out Of Range
			/// </summary>
			ENCRYPT_ERROR_ARRAY_OUTOFRANGE = 50,
			
			/// <summary>
			/// リクエストの暗号化でSystem Exception
			/// </summary>
			ENCRYPT_ERROR_SYSTEM_EXCEPTION = 51,

			/// <summary>
			/// レスポンスの復号化でArray Out Of Range
			/// </summary>
			DECRYPT_ERROR_ARRAY_OUTOFRANGE = 52,

			/// <summary>
			/// レスポンスの復号化でSystem Exception
			/// </summary>	
			DECRYPT_ERROR_SYSTEM_EXCEPTION = 53,


			/// <summary>
			/// Open未実施
			/// </summary>
			NOT_OPEN_COMMAND = 100,

			/// <summary>
			/// Close未実施
			/// </summary>
			NOT_OPEN_CLOSE = 101,

			/// <summary>
			/// Openの2重実行
			/// </summary>
			DOUBLE_OPEN = 102,


			/// <summary>
			/// IPMIコマンドパラメータ「ポート番号」不正エラー
			/// </summary>
			INVALID_PORT = 120,

			/// <summary>
			/// IPMIコマンドパラメータ「レンジ指定」不正エラー
			/// </summary>
			INVALID_RANGE = 121,

			/// <summary>
			/// IPMIコマンドパラメータ「Host PCのIPアドレス」不正エラー
			/// </summary>
			INVALID_HOST = 122,

			/// <summary>
			/// IPMIコマンドパラメータ「Netfn」不正エラー
			/// </summary>
			INVALID_NETFN = 123,

			/// <summary>
			/// IPMIコマンドパラメータ「配列サイズ」不正エラー
			/// </summary>
			INVALID_ARRAY_SIZE = 124,

			/// <summary>
			/// IPMIコマンドパラメータ「value」不正エラー
			/// </summary>
			INVALID_VALUE = 125,


			/// <summary>
			/// RMCPセッションユーザ名不正エラー
			/// </summary>
			INVALID_USER_NAME = 500,

			/// <summary>
			/// ヌルユーザ許可なし
			/// </summary>
			NULL_USER_NAME_NOT_ENABLED = 501,

			/// <summary>
			/// CompletionCodeエラー
			/// </summary>
			COMPLETION_CODE_ERROR = 502,

			/// <summary>
			/// セッション作成失敗
			/// </summary>
			SESSION_CREATE_ERROR = 503,


			/// <summary>
			/// RmcpMessageのステータスコードエラー
			/// </summary>
			RMCP_MESSAGE_STATUS_CODE_ERROR = 600,


			/// <summary>
			/// オブジェクト作成失敗
			/// </summary>
			FAIL_CREATE_OBJECT = 900,

			/// <summary>
			/// オブジェクトが存在しない
			/// </summary>
			INVALID_NO_OBJECT = 901,

			/// <summary>
			/// 配列メモリ確保失敗
			/// </summary>
			FAIL_ARRAY_MALLOC = 902
		}

		/// <summary>
		/// セッション開始処理の初期化エラー情報コード
		/// </summary>
		public enum InitializeExceptionCode
		{
			/// <summary>
			/// 0x186A0 is 100000. The session setup steps step by this amount (200000, 300000, ...
			/// 600000), leaving room below each for inner codes up to 99999.
			/// </summary>
			CODE_NUMBER = 0x186A0,

			/// <summary>
			/// GetChannelAuthenticationCapabilities Commandエラー
			/// </summary>
			IPMI_CAHNNELAUTH_EXCEPTION = CODE_NUMBER,

			/// <summary>
			/// OpenSession Commandエラー
			/// </summary>
			IPMI_OPENSESSION_EXCEPTION = 0x30D40,
			
			/// <summary>
			/// GetSessionChallenge Commandエラー
			/// </summary>
			IPMI_SESSIONCHALLENGE_EXCEPTION = 0x493E0,
			
			/// <summary>
			/// ActivateSession Commandエラー
			/// </summary>
			IPMI_ACTIVATE_SESSION_EXCEPTION = 0x61A80,
			
			/// <summary>
			/// SetSessionPrivilegeLevel Commandエラー
			/// </summary>
			IPMI_SESSION_PRIVILEGELEVEL_EXCEPTION = 0x7A120,

			/// <summary>
			/// GetDeviceId Commandエラー
			/// </summary>
			IPMI_PING_EXCEPTION = 0x927c0
		};

		/// <summary>
		/// 内部例外情報詳細コード
		/// </summary>
		public enum InnerExceptionCode
		{
			/// <summary>
			/// 0x3E8 is 1000. Inner categories step by 1000 (2000, 3000, ... 6000), so a detail
			/// code from DetailErrorCode must stay below 1000 to keep categories apart.
			/// </summary>
			CODE_NUMBER = 0x3E8,

			/// <summary>
			/// パラメータ不正処理エラー
			/// </summary>
			IPMI_INVALID_PARAMETER_EXCEPTION = CODE_NUMBER,

			/// <summary>
			/// セッション開始処理/切断処理不正エラー
			/// </summary>	
			IPMI_INVALID_OPERATION_EXCEPTION = 0x7D0,

			/// <summary>
			/// ソケット通信制御エラー
			/// </summary>	
			IPMI_SOCKET_EXCEPTION = 0xBB8,

			/// <summary>
			/// システム例外発生エラー
			/// </summary>	
			IPMI_SYSTEM_EXCEPTION = 0xFA0,

			/// <summary>
			/// IPMIメッセージ作成エラー
			/// </summary>	
			IPMI_CREATE_MESSAGE_EXCEPTION = 0x1388,

			/// <summary>
			/// IPMIメッセージ解析エラー
			/// </summary>
			IPMI_ANALYZE_MESSAGE_EXCEPTION = 0x1770
		}

		/// <summary>
		/// IPMIクラスエラー情報コード
		/// </summary>
		public enum IpmiExceptionCode
		{
			/// <summary>
			/// 0x989680 is 10000000 and 0x1312D00 is 20000000. This top level sits above every
			/// setup step and inner code. For example, 10000000 + 200000 + 3000 + 1 gives 10203001
			/// for an open session socket timeout.
			/// </summary>
			CODE_NUMBER = 0x989680,

			/// <summary>
			/// 初期化処理エラー
			/// </summary>
			IPMI_INITIALIZE_EXCEPTION = CODE_NUMBER,

			/// <summary>
			/// IMPI要求処理エラー
			/// </summary>
			IPMI_EXECUTE_EXCEPTION = 0x1312D00
		}
	}
}
