/*
 * Validates and stores custom properties attached to a scenario template. UpdateCustomProperty
 * finds the machine profile behind the template and has the custom-setting data-access object
 * rebuild that profile's properties from the given list. CheckNameRegulation throws
 * ArgumentException on the first property whose name or value breaks the rules or whose name is
 * repeated. SetCustomPropertyType stamps one CustomPropertyType on every item of a list.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// <para>Utility class of custom property operating.</para>
    /// </summary>
    internal class CustomPropertyUtility
    {
        #region Method

        /// <summary>
        /// <para>Update custom properties.</para>
        /// </summary>
        /// <param name="session">DB session transaction object.</param>
        /// <param name="template">Scenario object for template.</param>
        /// <param name="properties">Custom properties.</param>
        public static void UpdateCustomProperty(Transaction session,
            Model.Scenario template, IList<CustomProperty> properties)
        {
            var machine = session.GetDao<Dao.MachineProfile>();
            MachineProfile profile = machine.GetMachineProfileByScenario(template);
            // Without a profile there is nowhere to store the properties, so the call logs an
            // error and returns without throwing or changing anything.
            if (profile == null)
            {
                Logger.DebugLogging(DLevel.ERROR, "Machine profile not found : " + template.Name);
                return;
            }

            var customSetting = session.GetDao<Dao.CustomSettingProfile>();
            customSetting.ReconstructCustomProperty(profile, properties);
        }

        /// <summary>
        /// <para>Check custom properties' name regulations.</para>
        /// <para>Regulations: pvm_ can not be used for prefix.</para>
        /// </summary>
        /// <param name="properties">Custom properties.</param>
        public static void CheckNameRegulation(IList<CustomProperty> properties)
        {
            // These are the value length bounds for non-scenario properties, and both are
            // inclusive: 1 to 256 characters.
            int minimumLength = 1;
            int maximumLength = 256;
            
            if (properties == null || properties.Count == 0)
            {
                Logger.DebugLogging(DLevel.TRACE, "CustomProperty is not set.");
                return;
            }

            // The duplicate search runs over this copy of the input, so it counts every property,
            // including those later in the list.
            var propertyList = new List<CustomProperty>(properties);
            foreach (CustomProperty item in properties)
            {
                Logger.DebugLogging(DLevel.TRACE, string.Format("  Key={0}, Value={1}", item.Name, item.Value));
                // Properties that target a scenario are checked against the CustomTemplate rules.
                // Their value is checked only when it is non-empty, so an empty template value is
                // allowed.
                if (item.TargetType == ElementType.Scenario
                    || item.TargetType == ElementType.Scenario
                    || item.TargetType == ElementType.Scenario)
                {
                    if (!Utility.StringChecke(Utility.StringCheckType.CustomTemplate, item.Name))
                    {
                        throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessage, item.Name));
                    }

                    if (!string.IsNullOrEmpty(item.Value)
                        && !Utility.StringChecke(Utility.StringCheckType.CustomTemplate, item.Value))
                    {
                        throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessage, item.Value));
                    }
                }
                else
                {
                    // Other properties use the CustomProperty rules. Names that start with pvm_ in
                    // any letter case, such as PVM_disk, are rejected.
                    if (!Utility.StringChecke(Utility.StringCheckType.CustomProperty, item.Name)
                        || Regex.IsMatch(item.Name, "^pvm_", RegexOptions.IgnoreCase))
                    {
                        throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessage, item.Name));
                    }

                    // A null or empty value is rejected here, and a 257-character value fails the
                    // upper bound.
                    if (string.IsNullOrEmpty(item.Value) || (item.Value.Length < minimumLength
                        || item.Value.Length > maximumLength))
                    {
                        throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessage, item.Value));
                    }
                }

                var list = propertyList;
                // Names are compared ignoring case under the current culture. The item always
                // matches itself, so a count above one means a duplicate. For example, Alpha and
                // ALPHA throw on the first of them, once its own checks have passed.
                if (list.FindAll(property => property.Name.Equals(
                    item.Name, StringComparison.CurrentCultureIgnoreCase)).Count > 1)
                {
                    throw new ArgumentException(
                        string.Format(Resource.ArgumentExceptionMessageAlreadyRegistered, item.Name));
                }
            }
        }

        /// <summary>
        /// <para>Set CustomPropertyType to CustomProperty objects.</para>
        /// </summary>
        /// <param name="properties">Custom properties.</param>
        /// <param name="type">CustomPropertyType.</param>
        public static void SetCustomPropertyType(IList<CustomProperty> properties, CustomPropertyType type)
        {
            if (properties == null || properties.Count == 0)
            {
                return;
            }

            // Overwrites any Type already set; a null or empty list does nothing.
            foreach (var property in properties)
            {
                property.Type = type;
            }
        }

        #endregion
    }
}
