/*
 * Provides data access for custom property rows, each tied to a target identifier and grouped by a
 * property type. Every query and delete casts the inherited TableAdapter field to the custom
 * property table adapter, so the constructor that sets this field must run before any of these
 * methods. Reads and enumerations go through the base class ReadModel and EnumerateModel wrappers,
 * each with a lambda that makes the adapter call. The two deletes call the adapter directly.
 * CustomSettingProfile uses the single-identifier EnumerateByTarget and DeleteByTarget to load and
 * to replace a profile's properties.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;
using System.Data.SqlClient;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// カスタムプロパティ情報にアクセスするための、[カスタムプロパティ]クラスを定義します。
    /// </summary>
    /// <remarks>
    /// カスタムプロパティ情報にアクセスするための、[カスタムプロパティ]クラスを提供します。
    /// </remarks>
    public class CustomProperty : Element<ZenvoNor.Model.CustomProperty>
    {
        #region デフォルトコンストラクタ

        /// <summary>
        /// クラスを初期化します。
        /// </summary>
        /// <param name="session">トランザクション。</param>
        internal
        CustomProperty( Transaction session )
            : base( session )
        {
            // The adapter is obtained from the same Transaction that is handed to the base
            // constructor, and every method below casts this field back to the concrete adapter
            // type.
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.CustomPropertyTableAdapters.TBL_CustomPropertyTableAdapter>();
            return;
        }

        #endregion

        #region カスタムプロパティ情報にアクセスするDaoレイヤメソッド
        /// <summary>
        /// カスタムプロパティ情報を取得します。
        /// </summary>
        /// <returns>取得したカスタムプロパティ情報を返却します。</returns>
        /// <remarks>取得したカスタムプロパティ情報（entryority順）を返却します。</remarks>
        //--------------------------------
        /// <param name="targetId">ターゲット ID。</param>
        public IEnumerable<ZenvoNor.Model.CustomProperty>
        EnumerateByTarget( Guid targetId )
        {
            // The null check sits inside the delegate, so it runs only when EnumerateModel invokes
            // the command and not when this method is entered.
            return EnumerateModel( 
                new EnumerateCommand< ZenvoNor.Model.CustomProperty >(
                    () => {
                        Utility.ThrowNullException( Utility.GetMethodName(), targetId, "targetId" );
                        return ( ( ZenvoNor.ConfigurationManagement.Adapter.CustomPropertyTableAdapters.TBL_CustomPropertyTableAdapter )TableAdapter ).EnumerateByTarget( targetId );
                    }
                )
            );
        }
        /// <summary>
        /// カスタムプロパティ情報を削除します。
        /// </summary>
        //--------------------------------
        /// <param name="targetId">ターゲット ID。</param>
        public void
        DeleteByTarget( Guid targetId )
        {
            ( ( ZenvoNor.ConfigurationManagement.Adapter.CustomPropertyTableAdapters.TBL_CustomPropertyTableAdapter )TableAdapter ).DeleteByTargetId( targetId );
            return;
        }
        /// <summary>
        /// カスタムプロパティ情報を取得します。
        /// </summary>
        /// <returns>取得したカスタムプロパティ情報を返却します。</returns>
        //--------------------------------
        /// <param name="targetId">ターゲット ID。</param>
        /// <param name="name">プロパティ名入力情報。</param>
        public ZenvoNor.Model.CustomProperty
        Read( Guid targetId, string name )
        {
            // Looks up one property by its target and its name, and returns whatever ReadModel
            // yields for the adapter's result.
            return ReadModel(
                new ReadCommand< ZenvoNor.Model.CustomProperty >(
                    () => {
                        Utility.ThrowNullException( Utility.GetMethodName(), targetId, "targetId" );
                        return ( ( ZenvoNor.ConfigurationManagement.Adapter.CustomPropertyTableAdapters.TBL_CustomPropertyTableAdapter )TableAdapter ).Read( targetId, name );
                    }
                )
            );
        }
        /// <summary>
        /// カスタムプロパティ情報を取得します。
        /// </summary>
        /// <returns>取得したカスタムプロパティ情報（entryority順）を返却します。</returns>
        //--------------------------------
        /// <param name="type">カスタムプロパティタイプ入力情報。</param>
        public IEnumerable<ZenvoNor.Model.CustomProperty>
        Enumerate( CustomPropertyType type )
        {
            // Filters only by property type, so properties of that type are returned for every
            // target.
            return EnumerateModel( 
                new EnumerateCommand< ZenvoNor.Model.CustomProperty >(
                    () => {
                        return ( ( ZenvoNor.ConfigurationManagement.Adapter.CustomPropertyTableAdapters.TBL_CustomPropertyTableAdapter )TableAdapter ).Enumerate( type );
                    }
                )
            );
        }
        /// <summary>
        /// カスタムプロパティ情報を取得します。
        /// </summary>
        /// <returns>取得したカスタムプロパティ情報（entryority順）を返却します。</returns>
        /// <remarks>取得したカスタムプロパティ情報（entryority順）を返却します。</remarks>
        //--------------------------------
        /// <param name="targetId">ターゲット ID。</param>
        /// <param name="type">カスタムプロパティタイプ入力情報。</param>
        public IEnumerable<ZenvoNor.Model.CustomProperty>
        EnumerateByTarget( Guid targetId, CustomPropertyType type )
        {
            // Narrows the single-identifier overload to properties of one type for the given
            // target.
            return EnumerateModel( 
                new EnumerateCommand< ZenvoNor.Model.CustomProperty >(
                    () => {
                        return ( ( ZenvoNor.ConfigurationManagement.Adapter.CustomPropertyTableAdapters.TBL_CustomPropertyTableAdapter )TableAdapter ).EnumerateByTarget( targetId, type );
                    }
                )
            );
        }
        /// <summary>
        /// カスタムプロパティ情報を削除します。
        /// </summary>
        //--------------------------------
        /// <param name="targetId">ターゲット ID。</param>
        /// <param name="type">カスタムプロパティタイプ入力情報。</param>
        public void
        DeleteByTarget( Guid targetId, CustomPropertyType type )
        {
            ( ( ZenvoNor.ConfigurationManagement.Adapter.CustomPropertyTableAdapters.TBL_CustomPropertyTableAdapter )TableAdapter ).DeleteByTarget( targetId, type );
            return;
        }

        #endregion

        #region TableAdapter
        #endregion
    } 
} 
