/*
 * Resolves tree paths to TreeNodeItem objects within one view, which is GroupView unless the first
 * entry of the second argument names another view. Each path is searched in that view, and the
 * first one that yields no node aborts the conversion with an ArgumentException. Results keep the
 * input order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Tools.Util;
using DA = ZenvoNor.DataAccess;
using Model = ZenvoNor.Model;


namespace ZenvoNor.Tools.Conversion
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    internal class Path : IParameterConversion
    {
        public object[] GetData(string[] parameters, string[] inDefaultViewType, Guid identifier)
        {
            // valiable defition
            List<DA.TreeNodeItem> results = new List<DA.TreeNodeItem>();
            DA.TreeNodeItem result = null;

            // in parameter
            DA.ViewType defaultViewType = DA.ViewType.GroupView;

            // error check
            if (inDefaultViewType != null && inDefaultViewType.Length > 0 && inDefaultViewType[0] != null)
            {
                // Only the first entry is read; further entries are ignored.
                defaultViewType = Utility.GetViewType(inDefaultViewType[0]);
            }

            // parameter paching
            int hitCount;
            foreach (string parameter in parameters)
            {
                result = Utility.SearchTargetTreeNodeItem(defaultViewType, parameter, out hitCount, false);

                // Param check
                if (result == null)
                {
                    // Only a missing node is an error here; unlike the machine lookup by path,
                    // hitCount is not examined.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Path", parameter));
                }

                results.Add(result);
            }

            return results.ToArray();
        }
    }
}
