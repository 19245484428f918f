/*
 * Looks up the monitoring profile of one host (a server definition) or one server group,
 * identified by a Guid, reading through configuration database DAOs inside a transaction.
 * ValidateParameter rejects an empty id and any element type other than ServerDefinition or
 * ServerGroup, and InvokeImpl then sends the id to one of two private readers by type. Each reader
 * loads the target entity first and throws ArgumentException if it is absent. A target that exists
 * but yields no profile is not an error: the caller gets a default profile instead.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using MonitoringProfileDao = ZenvoNor.ConfigurationManagement.Dao.MonitoringProfile;
using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// 監視設定情報を取得するデータコントラクトクラスです。
	/// </summary>
	internal class GetMonitoringProfile : OperationContract<MonitoringProfile>
	{
		/// <summary>
		/// 使用する権限を返します。
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Admin; }
		}

		/// <summary>
		/// Both fields are set only by the constructor and are read by ValidateParameter and
		/// InvokeImpl.
		/// </summary>
		private Guid targetId;
		private ElementType targetType;

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		/// <param name="type">取得対象のタイプ（ホスト、またはサーバグループ）を指定します。</param>
		/// <param name="targetId">取得対象のサーバグループ、またはホストのIDを指定します。</param>
		public GetMonitoringProfile(ElementType type, Guid targetId)
		{
			this.targetId = targetId;
			this.targetType = type;
		}

		/// <summary>
		/// 入力されたパラメータを検証します。
		/// </summary>
		/// <exception cref="ArgumentException">
		/// ・targetIdが空IDの場合
		/// ・ターゲットタイプが未定義の値（Host、ServerGroup以外）の場合
		/// </exception>
		protected override void ValidateParameter()
		{
			if (this.targetId == Guid.Empty) {
				throw new ArgumentException(String.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "targetId"));
			}

			// Only the two types that InvokeImpl can read are accepted, so any other ElementType
			// value, including an undefined numeric cast, fails here.
			if (this.targetType != ElementType.ServerDefinition && this.targetType != ElementType.ServerGroup) {
				throw new ArgumentException(String.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "targetType"));
			}
		}

		/// <summary>
		/// GetMonitoringProfile操作を実行します。
		/// </summary>
		protected override MonitoringProfile InvokeImpl()
		{
			MonitoringProfile profile;
			switch (this.targetType) {
				// ターゲットがサーバグループの場合
				case ElementType.ServerGroup:
					profile = this.GetMonitoringProfileByGroupId(targetId);
					break;

				// ターゲットがホストの場合
				case ElementType.ServerDefinition:
					profile = this.GetMonitoringProfileByHostId(targetId);
					break;

				// 上記以外の場合
				default:
					profile = null;
					break;
			}

			// Null from either reader means the entity was found but the DAO read returned no
			// profile, so InvokeImpl itself never returns null.
			if (profile == null) {
				// デフォルトの監視設定を返します。
				profile = new MonitoringProfile();
				profile.Name = "";
				profile.Enabled = false;
				profile.TakeOverFlag = true;
				profile.Description = "";
				// The settings list is empty but non-null, so callers can iterate the default
				// profile's settings without a null check.
				profile.MonitoringSettings = new List<MonitoringSetting>();
			}

			return profile;
		}

		/// <summary>
		/// ホスト情報を取得します。
		/// </summary>
		/// <param name="targetId">ホストIDを指定します。</param>
		/// <returns>監視設定情報オブジェクトを返します。</returns>
		/// <exception cref="ArgumentException">ホストが見つからない場合にスローされます。</exception>
		private MonitoringProfile GetMonitoringProfileByHostId(Guid targetId)
		{
			MonitoringProfile profile;
			// The using block disposes the transaction even when the not-found exception below is
			// thrown.
			using (Transaction tran = Cmdb.Default.GetTransaction()) {
				// DAOの生成
				MonitoringProfileDao monitoringProfileDao = tran.GetDao<MonitoringProfileDao>();
				ServerDefinitionDao serverDefinitionDao = tran.GetDao<ServerDefinitionDao>();

				// サーバ定義の取得
				ServerDefinition sd = serverDefinitionDao.Read(targetId);
				if (sd == null) {
					// The message names the entity "Host", although the caller chose it as
					// ElementType.ServerDefinition.
					throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Host"));
				}

				// 監視設定情報の取得
				profile = monitoringProfileDao.Read(sd);
			}

			return profile;
		}

		/// <summary>
		/// サーバグループ情報を考慮し、監視設定情報を取得します。
		/// </summary>
		/// <param name="targetId">サーバグループIDを指定します。</param>
		/// <returns>監視設定情報オブジェクトを返します。</returns>
		/// <exception cref="ArgumentException">サーバグループが見つからない場合にスローされます。</exception>
		private MonitoringProfile GetMonitoringProfileByGroupId(Guid targetId)
		{
			MonitoringProfile profile;
			// Follows the same steps as the host reader, except that the DAO's
			// ExtendedParameterFlag is switched on before the read.
			using (Transaction tran = Cmdb.Default.GetTransaction()) {
				// DAOの生成
				MonitoringProfileDao monitoringProfileDao = tran.GetDao<MonitoringProfileDao>();
				ServerGroupDao serverGroupDao = tran.GetDao<ServerGroupDao>();

				// グループ内構成プロファイルにも拡張パラメータを含めて返す
				monitoringProfileDao.ExtendedParameterFlag = true;

				// サーバグループの取得
				ServerGroup sg = serverGroupDao.Read(targetId);
				if (sg == null) {
					// Thrown inside the using block, so the transaction is disposed before the
					// exception reaches InvokeImpl.
					throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "ServerGroup"));
				}

				// 監視設定情報の取得
				profile = monitoringProfileDao.Read(sg);
			}

			return profile;
		}
	}
}
