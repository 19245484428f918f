// The server operations that copy policies and move policies and action templates through XML files
// (CopyPolicy, ExportPolicyToXml/ToStream, ImportPolicyFromXml, ExportActionTemplateToXml/ToStream,
// ImportActionTemplateFromXml): the clients call them and no server piece of the tree held them. Written
// from those calls and the policy pieces they hand on to: the policy data access (ZenvoNor.DataAccess.Policy),
// the policy XML form of the standard policy templates (ArraysOfPolicyXml) and PolicyUtility, which reads it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using ZenvoNor.Core;
using PolicyActionOrder = ZenvoNor.DataAccess.PolicyActionOrder;
using PolicyAccess = ZenvoNor.DataAccess.Policy;

namespace ZenvoNor.UniversalConnector
{
    public partial class UniversalConnectorServer
    {
        /// <summary>The cultures an exported name or description is written for; the reader picks its own.</summary>
        private static readonly string[] PolicyXmlCultures = { "en", "ja" };

        /// <summary>
        /// Copies a policy with its settings and actions under a name not used yet.
        /// </summary>
        public void CopyPolicy(string policyName)
        {
            TryInvokeAdministrators(() =>
            {
                Model.Policy source = PolicyAccess.GetPolicy(policyName);
                if (source == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "policyName"));
                }
                Dictionary<Model.PolicySetting, PolicyActionOrder[]> orders = PolicyAccess.EnumerateOrder(source);

                Model.Policy copy = new Model.Policy();
                copy.Name = source.Name;
                for (int number = 1; PolicyAccess.GetPolicy(copy.Name) != null; number++)
                {
                    copy.Name = string.Format(CultureInfo.InvariantCulture, "{0}({1})", source.Name, number);
                }
                copy.Description = source.Description;
                copy.Type = source.Type;
                foreach (KeyValuePair<string, string> parameter in source.ExtendedParameters)
                {
                    copy.ExtendedParameters.Add(parameter.Key, parameter.Value);
                }
                PolicyAccess.Create(copy);
                foreach (KeyValuePair<Model.PolicySetting, PolicyActionOrder[]> order in orders)
                {
                    PolicyAccess.CreateOrder(copy, order.Key, order.Value);
                }
                return true;
            });
        }

        public void ExportPolicyToXml(string[] policyNames, string exportFileName)
        {
            TryInvokeAdministrators(() =>
            {
                File.WriteAllBytes(exportFileName, SerializePolicyXml(ExportPolicies(policyNames), null));
                return true;
            });
        }

        public byte[] ExportPolicyToStream(string[] policyNames)
        {
            return (byte[])TryInvokeAdministrators(() => SerializePolicyXml(ExportPolicies(policyNames), null));
        }

        /// <summary>
        /// Creates each policy of the file, as the standard policies are created from their templates.
        /// </summary>
        public void ImportPolicyFromXml(string importFileName)
        {
            TryInvokeAdministrators(() =>
            {
                ArraysOfPolicyXml policies = PolicyUtility.Deserialize(new FileInfo(importFileName));
                foreach (PolicyXml policyXml in policies.PolicyXml ?? new PolicyXml[0])
                {
                    PolicyUtility.MakeStandardPolicy(policyXml, new Model.Policy());
                }
                return true;
            });
        }

        public void ExportActionTemplateToXml(string[] templateDescription, string exportFileName)
        {
            TryInvokeAdministrators(() =>
            {
                File.WriteAllBytes(exportFileName, SerializePolicyXml(null, ExportActionTemplates(templateDescription)));
                return true;
            });
        }

        public byte[] ExportActionTemplateToStream(string[] templateDescription)
        {
            return (byte[])TryInvokeAdministrators(() => SerializePolicyXml(null, ExportActionTemplates(templateDescription)));
        }

        public void ImportActionTemplateFromXml(string importFileName)
        {
            TryInvokeAdministrators(() =>
            {
                ArraysOfPolicyXml templates = PolicyUtility.Deserialize(new FileInfo(importFileName));
                foreach (PolicyActionOrder order in PolicyUtility.ConvertFromXml(templates.PolicyActionOrderXml ?? new PolicyActionOrderXml[0]))
                {
                    PolicyAccess.CreateTemplateOrder(order);
                }
                return true;
            });
        }

        private static PolicyXml[] ExportPolicies(string[] policyNames)
        {
            List<PolicyXml> result = new List<PolicyXml>();
            foreach (string name in policyNames)
            {
                Model.Policy policy = PolicyAccess.GetPolicy(name);
                if (policy == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessagePolicyNotFound));
                }
                PolicyXml policyXml = new PolicyXml();
                policyXml.name = Array.ConvertAll(PolicyXmlCultures, c => new PolicyXmlName { CultureInfo = c, Value = policy.Name });
                policyXml.type = policy.Type.ToString();
                policyXml.CultureDescriptionXml = Array.ConvertAll(PolicyXmlCultures, c => new CultureDescriptionXml { CultureInfo = c, Value = policy.Description });

                List<PolicySettingXml> settings = new List<PolicySettingXml>();
                foreach (KeyValuePair<Model.PolicySetting, PolicyActionOrder[]> order in PolicyAccess.EnumerateOrder(policy))
                {
                    PolicySettingXml settingXml = new PolicySettingXml();
                    settingXml.CultureDescriptionXml = Array.ConvertAll(PolicyXmlCultures, c => new CultureDescriptionXml { CultureInfo = c, Value = order.Key.Description });
                    settingXml.ActionOrderDescription = Array.ConvertAll(PolicyXmlCultures, c => new PolicySettingXmlActionOrderDescription { CultureInfo = c, Value = order.Key.ActionOrderDescription });
                    settingXml.ProviderId = order.Key.ProviderId;
                    settingXml.EventId = order.Key.EventId;
                    settingXml.InvalidFlag = order.Key.InvalidFlag;
                    List<ExtendParamsXml> parameters = new List<ExtendParamsXml>();
                    foreach (KeyValuePair<string, string> parameter in order.Key.ExtendedParameters)
                    {
                        parameters.Add(new ExtendParamsXml { key = parameter.Key, value = parameter.Value });
                    }
                    settingXml.ExtendParamsXml = parameters.ToArray();
                    settingXml.PolicyActionOrderXml = Array.ConvertAll(order.Value, ToPolicyActionOrderXml);
                    settings.Add(settingXml);
                }
                policyXml.PolicySettingXml = settings.ToArray();
                result.Add(policyXml);
            }
            return result.ToArray();
        }

        private static PolicyActionOrderXml[] ExportActionTemplates(string[] templateDescription)
        {
            List<PolicyActionOrderXml> result = new List<PolicyActionOrderXml>();
            foreach (PolicyActionOrder order in PolicyAccess.EnumerateTemplateOrder())
            {
                if (Array.IndexOf(templateDescription, order.PolicyAction.Description) >= 0)
                {
                    result.Add(ToPolicyActionOrderXml(order));
                }
            }
            return result.ToArray();
        }

        private static PolicyActionOrderXml ToPolicyActionOrderXml(PolicyActionOrder order)
        {
            PolicyActionXml actionXml = new PolicyActionXml();
            actionXml.Type = order.PolicyAction.Type.ToString();
            actionXml.Action = order.PolicyAction.Action;
            actionXml.ActionIndex = order.PolicyAction.ActionIndex;
            actionXml.Condition = order.PolicyAction.Condition;
            actionXml.ConditionLabel = order.PolicyAction.ConditionLabel;
            actionXml.Description = Array.ConvertAll(PolicyXmlCultures, c => new PolicyActionXmlDescription { CultureInfo = c, Value = order.PolicyAction.Description });

            List<PolicyParametersXml> parameters = new List<PolicyParametersXml>();
            foreach (Model.PolicyParameters parameter in order.Parameters)
            {
                PolicyParametersXml parameterXml = new PolicyParametersXml();
                parameterXml.ParameterIndex = parameter.ParameterIndex;
                parameterXml.SubIndex = parameter.SubIndex;
                parameterXml.Type = parameter.Type.ToString();
                parameterXml.Parameter = parameter.Parameter;
                parameterXml.Description = parameter.Description;
                parameters.Add(parameterXml);
            }
            PolicyActionOrderXml orderXml = new PolicyActionOrderXml();
            orderXml.PolicyActionXml = actionXml;
            orderXml.Parameters = parameters.ToArray();
            return orderXml;
        }

        private static byte[] SerializePolicyXml(PolicyXml[] policies, PolicyActionOrderXml[] actionTemplates)
        {
            ArraysOfPolicyXml document = new ArraysOfPolicyXml();
            document.PolicyXml = policies;
            document.PolicyActionOrderXml = actionTemplates;
            using (MemoryStream stream = new MemoryStream())
            {
                new XmlSerializer(typeof(ArraysOfPolicyXml)).Serialize(stream, document);
                return stream.ToArray();
            }
        }
    }
}
