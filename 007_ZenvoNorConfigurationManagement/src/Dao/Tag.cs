using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter.TagTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// タグテーブルに対するアクセスを担います。
	/// </summary>
	/// <remarks>
	/// TBL_Tag から 情報を取得列挙します。
	/// <para>タグは主に、デバイスグループ及びPODが対象となります。</para>
	/// <para>TBL_Tag の PK は ParentId(デバイスグループ/POD) + Keyword の複合です。</para>
	/// </remarks>
	public class Tag : Element<Model.Tag>
	{
		/// <summary>
		/// Only the session hands out the adapter, so this DAO and the others built from the same
		/// session run against one transaction.
		/// </summary>
		internal Tag( Transaction session )
			: base( session )
		{
			this.TableAdapter = session.GetAdapter<TBL_TagTableAdapter>();
		}

		/// <summary>
		/// 任意のタグを削除します。
		/// </summary>
		/// <param name="keyword">削除対象のタグを特定するキーワード。</param>
		/// <remarks>
		///  TBL_Tag の PK は ParentId(デバイスグループ/POD) + Keyword の複合です。
		/// </remarks>
		/// <exclude/>
		public void Delete( string keyword )
		{
			// The null check runs inside the ModifyModel delegate, so a null keyword fails within
			// the same wrapping as the adapter call.
			ModifyModel( delegate()
			{
				Utility.ThrowNullException( Utility.GetMethodName(), keyword, "keyword" );

				( ( TBL_TagTableAdapter )TableAdapter ).Delete( keyword );
			} );
		}

		/// <summary>
		/// 任意のタグを上書きします。
		/// </summary>
		/// <param name="oldKeyword">変更前のキーワード。</param>
		/// <param name="newKeyword">変更後のキーワード。</param>
		public void Update( string oldKeyword, string newKeyword )
		{
			ModifyModel( delegate()
			{
				// Both keywords are checked before the adapter runs, so a rename never starts with
				// only one side known.
				Utility.ThrowNullException( Utility.GetMethodName(), oldKeyword, "oldKeyword" );
				Utility.ThrowNullException( Utility.GetMethodName(), newKeyword, "newKeyword" );

				( ( TBL_TagTableAdapter )TableAdapter ).Update( oldKeyword, newKeyword );
			} );
		}

		/// <summary>
		/// 指定されたキーワードより検索されたタグ情報をすべて取得します。
		/// </summary>
		/// <param name="keyword">キーワード。</param>
		/// <returns>タグ情報を返します。</returns>
		public IEnumerable<Model.Tag> Enumerate( string keyword )
		{
			return EnumerateModel( delegate()
			{
				Utility.ThrowNullException( Utility.GetMethodName(), keyword, "keyword" );

				// Only a text keyword is null-checked; the Guid and ElementType overloads below
				// take value types and need no check.
				return ( ( TBL_TagTableAdapter )TableAdapter ).Enumerate( keyword );
			} );
		}

		/// <summary>
		/// タグの持つ親 ID からタグを取得します。
		/// </summary>
		/// <param name="parentId">Element ( DeviceGroup や Pod )の Id。</param>
		/// <returns>引数で指定されたIdに関連づいたタグを <see cref="Tag"/> リストに格納し、返します。</returns>
		public IEnumerable<Model.Tag> Enumerate( Guid parentId )
		{
			return EnumerateModel( delegate()
			{
				return ( ( TBL_TagTableAdapter )TableAdapter ).Enumerate( parentId );
			} );
		}

		/// <summary>
		/// タグの持つ親属性タイプからタグを取得します。
		/// </summary>
		/// <param name="parentType">Element ( DeviceGroup や Pod )。</param>
		/// <returns>引数で指定された属性タイプに関連づいたタグを <see cref="Tag"/> リストに格納し返します。</returns>
		public IEnumerable<Model.Tag> Enumerate( ElementType parentType )
		{
			return EnumerateModel( delegate()
			{
				return ( ( TBL_TagTableAdapter )TableAdapter ).Enumerate( parentType );
			} );
		}

		/// <summary>
		/// 親の Id よりタグキーワードを削除します。
		/// </summary>
		/// <param name="parentId">Element ( DeviceGroup や Pod )の Id。</param>
		/// <exclude/>
		public void Delete( Guid parentId )
		{
			ModifyModel( delegate()
			{
				( ( TBL_TagTableAdapter )TableAdapter ).Delete( parentId );
			} );
		}

		internal IEnumerable<Model.Tag> GetTagKeyword( string idListString )
		{
			return EnumerateModel( delegate()
			{
				return ( ( TBL_TagTableAdapter )TableAdapter ).GetTagKeyword( idListString );
			} );
		}

		/// <summary>
		/// Groups the tags for a set of parent ids by ParentId. A parent with no tags gets no
		/// entry, not an empty list.
		/// </summary>
		internal Dictionary<Guid, List<Model.Tag>> GetTagDictionary( String idListString )
		{
			// The check comes first because GetTagKeyword passes the string on unchecked.
			Utility.ThrowNullException( Utility.GetMethodName(), idListString, "idListString" );

			Dictionary<Guid, List<Model.Tag>> result = new Dictionary<Guid, List<Model.Tag>>();
			foreach( Model.Tag f in GetTagKeyword( idListString ) )
			{
				// The first tag seen for a parent creates its list. Later tags for that parent are
				// appended in reader order.
				if( !result.ContainsKey( f.ParentId ) )
				{
					result[f.ParentId] = new List<Model.Tag>();
				}
				result[f.ParentId].Add( f );
			}
			return result;
		}
	}
}
