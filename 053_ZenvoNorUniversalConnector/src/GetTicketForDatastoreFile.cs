/*
 * Hands out ticket numbers for datastore files from one static counter shared by every instance in
 * the process. The lock makes each increment, wrap and read a single step, so concurrent calls get
 * distinct values until the counter wraps.
 */
using Framework = ZenvoNor.Core;
using CM = ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// データストアファイル用チケット取得処理操作
	/// </summary>
	class GetTicketForDatastoreFile : OperationContract<int>
	{
        /// <summary>
        /// 要求ユーザ権限を返却します。
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Viewer; }
        }

		#region Const
		/// <summary>
		/// インスタンス取得及びチケット数カウントのロック用オブジェクト
		/// </summary>
		private static object lockObject = new object();

		/// <summary>
		/// 1サーバあたりの最大発行チケット数
		/// </summary>
		private static readonly int maxTicketCount = 0;

		/// <summary>
		/// 1サーバあたりの現在発行しているチケット数
		/// </summary>
		private static int currentTicketCount = 0;
		#endregion

		#region .ctor

		/// <summary>
		/// コンストラクタ
		/// </summary>
		static GetTicketForDatastoreFile()
		{
			// 「最大チケット数」と「カレントチケット数」を、初期化する
			maxTicketCount = int.MaxValue;
			// maxTicketCount is declared as 0, but this static constructor sets it to int.MaxValue
			// before any ticket is issued.
			currentTicketCount = 0;
		}
		#endregion

		#region ProtectedProcedure

		/// <summary>
        /// データストアファイル用のチケットを返却します。
		/// </summary>
        /// <returns>チケット番号</returns>
        protected override int InvokeImpl()
        {
			int ret;
			lock (lockObject)
			{
				currentTicketCount = currentTicketCount + 1;
				// The first call returns 1. When the count reaches int.MaxValue it becomes 0
				// instead, so results run from 0 to int.MaxValue - 1 and then repeat.
				if (maxTicketCount == currentTicketCount)
				{
					currentTicketCount = 0;
				}
				ret = currentTicketCount;
			}

			return ret;
        }
		#endregion
    }
}
