/*
 * DAO over the unsupported-feature table, using TBL_NotSupportedFeatureTableAdapter through the
 * Element base class. Lookups are keyed by a parent identifier and can be narrowed to one feature
 * value. DeleteByParentId removes a parent's rows with a single adapter call.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.NotSupportedFeatureTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class NotSupportedFeature : Element<ZenvoNor.Model.NotSupportedFeature>
    {
        internal NotSupportedFeature(Transaction session) : base(session)
        {
            this.TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.NotSupportedFeatureTableAdapters.TBL_NotSupportedFeatureTableAdapter>();
        }

        /// <summary>
        /// 未サポート機能モデルを列挙します。
        /// </summary>
        /// <param name="parentId">親ID</param>
        /// <returns>未サポート機能モデルオブジェクト列挙</returns>
        public IEnumerable<ZenvoNor.Model.NotSupportedFeature> Enumerate(Guid parentId)
        {
            return this.EnumerateModel<ZenvoNor.Model.NotSupportedFeature>(delegate()
            { 
                // Returns every unsupported-feature row for the parent; parentId goes to the
                // adapter unchecked.
                return (this.TableAdapter as TBL_NotSupportedFeatureTableAdapter).Enumerate(parentId);
            });
        }

        /// <summary>
        /// 未サポート機能モデルを列挙します。
        /// </summary>
        /// <param name="parentId">親ID</param>
        /// <param name="value">機能</param>
        /// <returns>未サポート機能モデルオブジェクト列挙</returns>
        public IEnumerable<ZenvoNor.Model.NotSupportedFeature> Enumerate(Guid parentId, TALTANORSupportFeatures value)
        {
            return this.EnumerateModel<ZenvoNor.Model.NotSupportedFeature>(delegate()
            {
                // Narrows the parent's unsupported features to the given TALTANORSupportFeatures value.
                return (this.TableAdapter as TBL_NotSupportedFeatureTableAdapter).Enumerate(parentId, value);
            });
        }



        /// <summary>
        /// Unlike the enumerations, this calls the adapter directly, with no base-class helper
        /// wrapped around it.
        /// </summary>
        public void DeleteByParentId(Guid parentId)
        {
            (this.TableAdapter as TBL_NotSupportedFeatureTableAdapter).DeleteByParentId(parentId);
        }

    }
    
}
