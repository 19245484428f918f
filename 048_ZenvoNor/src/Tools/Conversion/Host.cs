/*
 * Resolves host names to the ServerDefinition objects of one group, whose identifier comes in as
 * groupId. The group's servers are fetched once, and each host name is then matched against them
 * ignoring case. The first name without a match aborts the conversion with an ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using ZenvoNor.Tools.Util;
using Model = ZenvoNor.Model;


namespace ZenvoNor.Tools.Conversion
{
    internal class Host : IParameterConversion
    {
        /// <summary>
        /// Get ServerDefinition from HostName
        /// </summary>
        /// <param name="parameters">Host names</param>
        /// <param name="dummy"></param>
        /// <returns>ServerDefinition array</returns>
        public object[] GetData(string[] parameters, string[] dummy, Guid groupId)
        {
            List<Model.ServerDefinition> targetBladeList = new List<Model.ServerDefinition>();

            // An empty group identifier means no group was resolved, so the conversion fails
            // before any server is fetched.
            if (groupId == Guid.Empty)
            {
                throw new TaltanorCliExecuteException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Group Information"), null);
            }

            // Fetched once and reused for every name.
            List<Model.ServerDefinition> serverList = new List<Model.ServerDefinition>(Context.Instance.Proxy.EnumerateServerDefinitionOfGroup(groupId));
            Model.ServerDefinition targetBlade;

            foreach (String hostName in parameters)
            {
                // Only servers of that group are searched, so a host in another group is reported
                // as not found.
                targetBlade = serverList.Find(delegate(Model.ServerDefinition target)
                {
                    return target.HostName.Equals(hostName, StringComparison.OrdinalIgnoreCase);
                });
                if (targetBlade == null)
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "HostName", hostName));
                }
                else
                {
                    targetBladeList.Add(targetBlade);
                }
            }

            return targetBladeList.ToArray();
        }
    }
}
