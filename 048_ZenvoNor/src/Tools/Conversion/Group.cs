/*
 * Converts group names given on the command line into ServerGroup objects, in input order. Each
 * name has its forward slashes turned into backslashes before Utility.GetGroupFromPath looks it
 * up, and any exception from that lookup is swallowed and treated like a missing group. When group
 * types are given, each found group must match one of them. The first name that fails either check
 * aborts the whole conversion with an ArgumentException.
 */
using System;
using System.Collections.Generic;
using Model = ZenvoNor.Model;
using DA = ZenvoNor.DataAccess;
using ZenvoNor.Tools.Util;
using System.Globalization;

namespace ZenvoNor.Tools.Conversion
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    internal class Group : IParameterConversion
    {
        #region IParameterConversion Members

        public object[] GetData(string[] parameters, string[] groupType, Guid identifier)
        {
            List<Model.ServerGroup> retGroupList = new List<Model.ServerGroup>();
            // Reset per name, so if the lookup throws, the name is reported as not found.
            Model.ServerGroup tempGroup = null;

            foreach (string groupName in parameters)
            {
                tempGroup = null;
                try
                {
                    // Lets users write "a/b" for the path "a\b".
                    String temp = groupName.Replace("/", "\\");
                    tempGroup = Utility.GetGroupFromPath(temp);
                }
                catch
                {
                }
                if (tempGroup == null)
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "GroupName", groupName));
                }

                // Check GroupType
                if (groupType != null)
                {
                    // A group that exists but has another type gets a type error rather than a
                    // not-found error.
                    if (!IsTargetGroupType(tempGroup.Type, groupType))
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupName", groupName));
                    }
                }

                retGroupList.Add(tempGroup);
            }
            return retGroupList.ToArray();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Matches the enum name exactly, ignoring case. Null entries are skipped, and a null or
        /// empty list accepts every type.
        /// </summary>
        private bool IsTargetGroupType(ServerGroupType targetType, string[] searchType)
        {
            // searchType is null
            if (searchType == null || searchType.Length == 0)
            {
                return true;
            }

            // Search
            foreach (string item in searchType)
            {
                if (item != null)
                {
                    if (item.Equals(targetType.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;


        }

        #endregion
    }
}
