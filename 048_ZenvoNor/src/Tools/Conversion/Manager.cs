/*
 * Resolves manager names to Manager objects. For each parameter, the managers from the proxy are
 * scanned, optionally limited to the given type names. The first manager whose name from
 * Utility.GetManagerName equals the parameter, ignoring case, is taken. A name without a match
 * aborts the conversion with an ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Tools.Util;
using DataAccess = ZenvoNor.DataAccess;
using Model = ZenvoNor.Model;


namespace ZenvoNor.Tools.Conversion
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    internal class Manager : IParameterConversion
    {
        public object[] GetData(string[] parameters, string[] managerTypes, Guid identifier)
        {
            // variable defition
            List<Model.Manager> results = new List<Model.Manager>();
            Model.Manager result;

            foreach (string parameter in parameters)
            {
                result = null;
                // The managers are enumerated again for every parameter.
                foreach (Model.Manager manager in Context.Instance.Proxy.EnumerateManager())
                {
                    // A null type list accepts every manager, but an empty one matches none, since
                    // IsExistManager then returns false.
                    if (managerTypes == null || IsExistManager(manager.Type.ToString(), managerTypes))
                    {
                        if (parameter.Equals(Utility.GetManagerName(manager), StringComparison.OrdinalIgnoreCase))
                        {
                            result = manager;
                            break;
                        }
                    }
                }

                // Param Check
                if (result == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Manager", parameter));
                }

                results.Add(result);
            }

            return results.ToArray();
        }


        private bool IsExistManager(string targetType, string[] managerTypes)
        {
            foreach (string searchType in managerTypes)
            {
                // Compares the full enum name ignoring case, so partial type names do not match.
                if (targetType.Equals(searchType, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
