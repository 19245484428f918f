using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;
using ProtocolTableAdapters = ZenvoNor.ConfigurationManagement.Adapter.ProtocolTableAdapters;


namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// Protocolに対する読み書きのメソッドを公開するクラス。
	/// </summary>
	public class Protocol : Element<ZenvoNor.Model.Protocol>
	{
		internal Protocol( Transaction session )
			: base( session )
		{
			TableAdapter = session.GetAdapter<ProtocolTableAdapters.TBL_ProtocolTableAdapter>();
		}

		/// <summary>
		/// 指定した条件に一致する全ての関連するProtocolを列挙します。
		/// </summary>
		/// <param name="parentId">検索条件となる親要素の識別子</param>
		/// <returns>検索結果を格納したModel.ProtocolオブジェクトのIEnumerable</returns>
		/// <exception cref="System.ArgumentException" />
		/// <exception cref="ZenvoNor.Exception.DefaultException" />
		public IEnumerable<ZenvoNor.Model.Protocol> Enumerate(Guid parentId)
		{
			// Unlike the Privilege lookups, the id is checked before the delegate runs, so this
			// exception is thrown directly and not through EnumerateModel.
			Utility.ThrowArgumentException( Utility.GetMethodName(), parentId, "parentId" );
			return EnumerateModel( delegate
			{
				return ( ( ProtocolTableAdapters.TBL_ProtocolTableAdapter )TableAdapter ).Enumerate( parentId );
			} );
		}

		/// <summary>
		/// 指定した条件に一致するProtocolを取得します。
		/// </summary>
		/// <param name="elementId">取得を行う要素の識別子</param>
		/// <param name="connectType">プロトコルの接続タイプ</param>
		/// <param name="accountProtocolType">プロトコルの種別</param>
		/// <returns>検索結果を格納したModel.Protocolオブジェクト</returns>
		/// <exception cref="System.ArgumentException" />
		public ZenvoNor.Model.Protocol Read( Guid elementId, ConnectType connectType, AccountProtocolType accountProtocolType )
		{
			Utility.ThrowArgumentException( Utility.GetMethodName(), elementId, "elementId" );
			return ReadModel( delegate
			{
				return ( ( ProtocolTableAdapters.TBL_ProtocolTableAdapter )TableAdapter ).Read( elementId, (int)connectType, (int)accountProtocolType );
			} );
		}

		/// <summary>
		/// AccountIDで、プロトコル情報を削除します。
		/// </summary>
		/// <remarks>
		/// 物理的な削除を行います。
		/// 指定した要素に関連するプロトコル情報を削除します。
		/// 要素に適合するプロトコル情報が存在しない場合でも例外は発生しません。
		/// </remarks>
		/// <param name="parentId">削除対象のアカウント識別子</param>
		public void DeleteByAccountId( Guid parentId )
		{
			// This call is not wrapped in ModifyModel, so adapter errors reach the caller
			// unconverted.
			Utility.ThrowArgumentException( Utility.GetMethodName(), parentId, "parentId" );
			( ( ProtocolTableAdapters.TBL_ProtocolTableAdapter )TableAdapter ).DeleteByAccountId( parentId );
		}

		/// <summary>
		/// 新規に要素を作成します。
		/// </summary>
		/// <param name="model">作成する要素が設定されているModel.Protocolオブジェクト</param>
		/// <exception cref="System.ArgumentException" />
		/// <exception cref="ZenvoNor.Exception.DefaultException" />
		public override void Create( ZenvoNor.Model.Protocol model )
		{
			Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

			//｢Create｣直前に、現在の日時を設定する。
			model.TimeOfLastChange = DateTime.UtcNow;

			base.Create( model );
		}

		/// <summary>
		/// 既存の要素を修正します。
		/// </summary>
		/// <remarks>
		/// 修正しようとしたオブジェクトが存在しない場合、DefaultExceptionが発生します。
		/// </remarks>
		/// <param name="model">修正する要素が設定されているModel.Protocolオブジェクト</param>
		/// <exception cref="System.ArgumentException" />
		/// <exception cref="ZenvoNor.Exception.DefaultException" />
		public override void Update( ZenvoNor.Model.Protocol model )
		{
			Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
			// Update also rejects a model whose Identifier fails the argument check; Create does
			// not check it.
			Utility.ThrowArgumentException( Utility.GetMethodName(), model.Identifier, "model.Identifier" );

			//｢Update｣直前に、現在の日時を設定する。
			model.TimeOfLastChange = DateTime.UtcNow;

			base.Update( model );
		}

		/// <summary>
		/// 指定した要素に適合するProtocolの情報を取得します。
		/// 選択時の解釈:
		///		エントリー指定時 : そのエントリーのみの情報です。
		///		ロジカルパーティション指定時、未登録: 取得できるフィジカルの情報が合成され、取得されます。
		///		ロジカルパーティション指定時、登録済: ロジカルの登録情報が取得されます。
		///		フィジカルパーティション指定時、未登録 : パーティションの情報になります。
		///		フィジカルパーティション指定時、登録済 : そのフィジカルの登録情報になります。
		///		筐体指定時 : そのままの情報です。
		/// 選択順 : 自エントリー→ロジカル→フィジカル(登録済の場合はフィジカルは取得しません)
		/// </summary>
		/// <param name="elementId">取得を行う要素の識別子</param>
		/// <param name="connectType">プロトコルの接続タイプ(BMC管理OS等)</param>
		/// <param name="accountProtocolType">プロトコルの種別(JOB,RAIDエージェント等)</param>
		/// <returns>存在しない場合はnull</returns>
		public ZenvoNor.Model.Protocol ReadAny( Guid elementId, ConnectType connectType, AccountProtocolType accountProtocolType )
		{
			Utility.ThrowArgumentException( Utility.GetMethodName(), elementId, "elementId" );

			//アクセスが必須の機器を取得し、取得出来なければ「そんな機器は存在しない」とみなす。
			Machine machineDao = Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();

			// An id that is not a known machine yields null, and no protocol table lookup is made.
			ZenvoNor.Model.Machine machine = machineDao.Read( elementId );
			if (machine == null)
			{
				return null;
			}

			Guid checkId;

			// The subtype is a flag set, so any value with the Physical bit set counts as
			// physical, even alongside other bits.
			if ((machine.MachineSubType & MachineSubType.Physical) == MachineSubType.Physical)
			{
				//フィジカルなのでそのままIDで検索
				checkId = machine.Identifier;
			}
			else
			{
				//フィジカルIDを取得できる場合は、そのIDでプロトコルを探す。
				ZenvoNor.Model.Machine physical = machineDao.ReadLogical(machine);
				// With no physical machine found, the lookup falls back to the logical machine's
				// own id.
				if (physical == null)
				{
					checkId = elementId;
				}
				else
				{
					checkId = physical.Identifier;
				}
			}

			// The exact match on the element's own id is tried first, then on checkId; ReadAny is
			// used only when both miss.
			ZenvoNor.Model.Protocol ret = ReadModel(delegate
			{
				return ((ProtocolTableAdapters.TBL_ProtocolTableAdapter)TableAdapter).Read(elementId, (int)connectType, (int)accountProtocolType);
			} );

			if ( ret == null && checkId != elementId )
			{
				ret = ReadModel(delegate
				{
					return ((ProtocolTableAdapters.TBL_ProtocolTableAdapter)TableAdapter).Read(checkId, (int)connectType, (int)accountProtocolType);
				} );
			}

			if ( ret != null )
			{
				return ret;
			}

			//取得できなければ、自IDを親に持つプロトコルがないか一応検索
			ZenvoNor.Model.Protocol otherEntryProtocol = ReadModel( delegate
			{
				// This lookup uses the element's own id as the parent.
				return ((ProtocolTableAdapters.TBL_ProtocolTableAdapter)TableAdapter).ReadAny( elementId, (int)connectType, (int)accountProtocolType );
			} );

			if ( otherEntryProtocol == null )
			{
				return null;
			}

			//結果をそのまま返却
			return otherEntryProtocol;
		}
	}
}
