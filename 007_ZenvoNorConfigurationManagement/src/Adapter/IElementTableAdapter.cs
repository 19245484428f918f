/*
 * Adds to the generic table adapter a read of one element by a single Guid, plus an
 * extended-parameter DAO and a flag for it.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;
using ExtendedParameter = ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter;

namespace ZenvoNor.ConfigurationManagement.Adapter
{
    internal interface IElementTableAdapter<T> : ITableAdapter<T> where T : ModelBase
    {
        T Read(Guid strElementID);

        ExtendedParameter ExtendedParameterDao { get; }

        bool ExtendedParameterFlag { get; set; }
    }
}
