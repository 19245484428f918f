using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using ZenvoNor.Model;
using CustomObject = ZenvoNor.Model.CustomObject;
using CustomObjectNode = ZenvoNor.Model.CustomObjectNode;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// <para>Provides the method that creates the log data.</para>
    /// </summary>
    internal class ActionLog
    {
        /// <summary>
        /// <para>Maximum number of target names when outputting to log.</para>
        /// </summary>
        private const int MAX_TARGETNAME = 20;

        /// <summary>
        /// Action types of another version's callers (UniversalConnectorServer.SearchAndRoleCheck): the add and edit actions of the resource strings.
        /// </summary>
        internal static string Add
        {
            get { return Resource.ActionAdd; }
        }

        internal static string Edit
        {
            get { return Resource.ActionEdit; }
        }

        /// <summary>
        /// Create log character string to output with the target resource name.
        /// </summary>
        /// <param name="eventHistory">Event history</param>
        /// <param name="targetType">Type of target resource</param>
        /// <param name="targetName">Name of target resource</param>
        /// <param name="actionType">Action type</param>
        /// <returns>String of log</returns>
        internal static string GetMessageWithTarget(EventHistory eventHistory, string targetType, string targetName, string actionType)
        {
            // A null event history yields an empty first placeholder rather than an exception, so
            // callers may log before any history exists.
            return string.Format(CultureInfo.CurrentCulture, Resource.ActionMessageWithTarget,
                eventHistory != null ? eventHistory.TargetInformation : "", targetType, targetName, actionType);
        }

        /// <summary>
        /// <para>Create log character string to output without the target resource name.</para>
        /// </summary>
        /// <param name="eventHistory">Event history</param>
        /// <param name="targetType">Type of target resource</param>
        /// <param name="actionType">Action type</param>
        /// <returns>String of log</returns>
        internal static string GetMessageWithoutTarget(EventHistory eventHistory, string targetType, string actionType)
        {
            // Same null handling as the other formatters; argument order must match the
            // placeholders in the resource string.
            return string.Format(CultureInfo.CurrentCulture, Resource.ActionMessageWithoutTarget,
                eventHistory != null ? eventHistory.TargetInformation : "", targetType, actionType);
        }

        /// <summary>
        /// <para>Create log character string to output with the target resource name and the target resource state.</para>
        /// </summary>
        /// <param name="eventHistory">Event history</param>
        /// <param name="targetType">Type of target resource</param>
        /// <param name="targetName">Name of target resource</param>
        /// <param name="actionStatus">State of target resource</param>
        /// <param name="actionType">Action type</param>
        /// <returns>String of log</returns>
        internal static string GetMessageWithStatus(EventHistory eventHistory, string targetType, string targetName, string actionStatus, string actionType)
        {
            // Arguments fill placeholders in order: target info, type, name, status, action type.
            return string.Format(CultureInfo.CurrentCulture, Resource.ActionMessageWithStatus,
                eventHistory != null ? eventHistory.TargetInformation : "", targetType, targetName, actionStatus, actionType);
        }

        /// <summary>
        /// <para>Create log character string to output with two target resource names.</para>
        /// </summary>
        /// <param name="eventHistory">Event history</param>
        /// <param name="targetType">Type of target resource</param>
        /// <param name="targetName">Name of target resource</param>
        /// <param name="actionType">Action type</param>
        /// <param name="sourceTargetType">Type of target source resource</param>
        /// <param name="sourceTargetName">Name of target source resource</param>
        /// <returns>String of log</returns>
        internal static string GetMessageWithTwoTargets(EventHistory eventHistory, string targetType, string targetName, string actionType, string sourceTargetType, string sourceTargetName)
        {
            // The target pair comes before the source pair; swapping them reorders the logged
            // sentence.
            return string.Format(CultureInfo.CurrentCulture, Resource.ActionMessageWithTwoTargets,
                eventHistory != null ? eventHistory.TargetInformation : "", targetType, targetName, actionType, sourceTargetType, sourceTargetName);
        }

        /// <summary>
        /// <para>Obtain a name list in the specified target by the "," separation.</para>
        /// </summary>
        /// <param name="targetList">Name list of target resource</param>
        /// <returns>Target name list</returns>
        internal static string GetTargets(List<string> targetList)
        {
            // Null and empty lists both give an empty string, so callers need no separate check.
            if (targetList == null || targetList.Count == 0)
            {
                return string.Empty;
            }

            // Up to twenty names are joined in full, e.g. twenty names give twenty entries with no
            // trailing marker.
            if (targetList.Count <= MAX_TARGETNAME)
            {
                return string.Join(",", targetList.ToArray());
            }
            else
            {
                // Longer lists keep the first twenty names and append ",..." so the log line stays
                // bounded, e.g. twenty-five names log twenty then the marker.
                return string.Join(",", targetList.GetRange(0, MAX_TARGETNAME).ToArray()) + ",...";
            }
        }

        /// <summary>
        /// <para>Obtain strings according to the target group (ServerGroup) type.</para>
        /// </summary>
        /// <param name="group">Group that becomes the subject</param>
        /// <returns>String according to the target resource type</returns>
        internal static string GetGroupTypeString(ServerGroup group)
        {
            // A null group gives an empty string instead of throwing.
            if (group == null)
            {
                return string.Empty;
            }

            if (group.Type == ServerGroupType.Server)
            {
                return Resource.TargetGroup;
            }
            else if (group.Type == ServerGroupType.Tenant)
            {
                // Tenant-type groups whose subtype is not Tenant are reported as categories.
                if (group.SubType != ServerGroupSubType.Tenant)
                {
                    return Resource.TargetCategory;
                }
                else
                {
                    return Resource.TargetTenant;
                }
            }
            else if (group.Type == ServerGroupType.Model || group.Type == ServerGroupType.OvfModel || group.Type == ServerGroupType.ModelDefinitionFormat)
            {
                return Resource.TargetModel;
            }
            // Any server group type not listed above has no label.
            return string.Empty;
        }

        /// <summary>
        /// <para>Obtain strings according to the target
        /// group (PhysicalGroup) type.</para>
        /// </summary>
        /// <param name="group">Group that becomes the subject</param>
        /// <returns>String according to the target resource type</returns>
        internal static string GetGroupTypeString(PhysicalGroup group)
        {
            if (group == null)
            {
                return string.Empty;
            }

            if (group.Type == PhysicalGroupType.Rack)
            {
                return Resource.TargetRack;
            }
            else if (group.Type == PhysicalGroupType.SmartGroup)
            {
                return Resource.TargetSmartGroup;
            }

            // Physical groups that are neither racks nor smart groups fall back to the generic
            // group label.
            return Resource.TargetGroup;
        }

        /// <summary>
        /// <para>Obtain strings according to the Scenario type.</para>
        /// </summary>
        /// <param name="type">Scenario type</param>
        /// <returns>String according to the target resource type</returns>
        internal static string GetScenarioTypeString(ScenarioType type)
        {
            // The checks run from most specific to least: a flag set holding both Service and User
            // must be tested before the User-only branches, or it would be labelled as an
            // application update.
            if ((type & ScenarioType.Service) == ScenarioType.Service
                && (type & ScenarioType.User) == ScenarioType.User)
            {
                return Resource.TargetSoftware;
            }

            if ((type & ScenarioType.Template) == ScenarioType.Template)
            {
                return Resource.TargetTemplate;
            }

            // User combined with ImageFile is tested before User alone so image scenarios are not
            // caught by the next branch.
            if ((type & ScenarioType.User) == ScenarioType.User && (type & ScenarioType.ImageFile) == ScenarioType.ImageFile)
            {
                return Resource.TargetImage;
            }

            if ((type & ScenarioType.User) == ScenarioType.User)
            {
                return Resource.TargetApplicationUpdate;
            }

            // Script and Image share one label.
            if ((type & ScenarioType.Script) == ScenarioType.Script
                || (type & ScenarioType.Image) == ScenarioType.Image)
            {
                return Resource.TargetScript;
            }

            if ((type & ScenarioType.File) == ScenarioType.File)
            {
                return Resource.TargetFile;
            }

            // A flag set matching none of the checks gives an empty string.
            return string.Empty;
        }
    }
}
