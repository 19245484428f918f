/*
 * Declares two class-level attributes, each carrying one boolean flag that is read back through a
 * property. CustomSettingProfile is marked with HasAdapterAttribute(false).
 */
using System;
using System.Data.SqlClient;
using ZenvoNor.ConfigurationManagement.Adapter;
using System.Data.SqlTypes;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    [AttributeUsage( AttributeTargets.Class )]
    public class HasAdapterAttribute : Attribute
    {
        /// <summary>
        /// The constructor always overwrites the initializer value of true, so HasAdapter reflects
        /// only the attribute argument.
        /// </summary>
        readonly bool hasAdapter = true;
        public HasAdapterAttribute( bool hasAdapter )
        {
            this.hasAdapter = hasAdapter;
        }
        public bool HasAdapter
        {
            get { return hasAdapter; }
        }
    }

    [AttributeUsage( AttributeTargets.Class )]
    public class IgnoreNoDeleteDataAttribute : Attribute
    {
        readonly bool ignoreNoDeleteData;
        public IgnoreNoDeleteDataAttribute( bool ignoreNoDeleteData )
        {
            this.ignoreNoDeleteData = ignoreNoDeleteData;
        }
        public bool IgnoreNoDeleteData
        {
            get { return ignoreNoDeleteData; }
        }
    }
}
