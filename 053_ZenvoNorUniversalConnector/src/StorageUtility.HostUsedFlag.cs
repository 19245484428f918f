// StorageUtility.SetHostUsedFlag, which 053's storage listings and the server's managed-status and shared-flag
// changes call; it stands in no file of the tree and is written from those callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    internal partial class StorageUtility
    {
        /// <summary>
        /// The elements of the list whose managed status is the one asked for (All: every element).
        /// </summary>
        internal static TCollection SetHostUsedFlag<TModel, TCollection>(Transaction session, IEnumerable<TModel> models, ManagedStatus managedStatus)
            where TCollection : ICollection<TModel>, new()
        {
            TCollection result = new TCollection();
            foreach (TModel model in models)
            {
                if (managedStatus == ManagedStatus.All || (ManagedStatus)((dynamic)model).ManagedStatus == managedStatus)
                {
                    result.Add(model);
                }
            }
            return result;
        }

        /// <summary>
        /// Sets the managed status of the elements (disk volumes or disk arrays) with the given identifiers.
        /// </summary>
        internal static void SetHostUsedFlag<TModel, TCollection>(Transaction session, ManagedStatus managedStatus, Guid[] targetIdentifier)
            where TModel : ModelBase
        {
            SetElements<TModel>(session, targetIdentifier, model => ((dynamic)model).ManagedStatus = managedStatus);
        }

        /// <summary>
        /// Sets the shared flag of the disk volumes with the given identifiers.
        /// </summary>
        internal static void SetHostUsedFlag<TModel, TCollection>(Transaction session, bool sharedFlag, Guid[] targetIdentifier)
            where TModel : ModelBase
        {
            SetElements<TModel>(session, targetIdentifier, model => ((dynamic)model).SharedFlag = sharedFlag);
        }

        private static void SetElements<TModel>(Transaction session, Guid[] targetIdentifier, Action<ModelBase> set)
            where TModel : ModelBase
        {
            if (targetIdentifier == null)
            {
                throw new ArgumentNullException("targetIdentifier");
            }
            ElementType type = (ElementType)Enum.Parse(typeof(ElementType), typeof(TModel).Name);
            Dao.BatchCollector dao = session.GetDao<Dao.BatchCollector>();
            foreach (Guid id in targetIdentifier)
            {
                ModelBase model = dao.GetTargetModel(id, type);
                if (model == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, id));
                }
                set(model);
                dao.UpdateTargetModel(model, type);
            }
        }
    }
}
