/*
 * Defines per-table create, update and delete for ModelBase types, each returning an int, plus
 * enumeration of all models and the table's name.
 */
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Adapter
{
    internal interface ITableAdapter<T> where T : ModelBase
    {
        int Create(T model);

        int Update(T model);

        int Delete(T model);

        IEnumerable<T> Enumerate();

        string TableName { get; }
    }
}
