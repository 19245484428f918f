/*
 * Adds to the generic table adapter a read of one relation item identified by a pair of Guid keys.
 */
using System;
using System.Data.SqlClient;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement.Adapter;

namespace ZenvoNor.ConfigurationManagement.Adapter
{
    internal interface IRelationTableAdapter<T> : ITableAdapter<T> where T : ModelBase
    {
        T Read(Guid PrimaryKey, Guid SecondaryKey);
    }
}
