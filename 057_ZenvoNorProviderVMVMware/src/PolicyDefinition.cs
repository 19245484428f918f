using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using VimApi;
using Job = ZenvoNor.Model.JobReference;

namespace ZenvoNor.Provider.VM.VMware
{
    #pragma warning disable 1591

    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public class PolicyDefinition
    {
        private string policyNameField;

        private string settingNameField;

        private bool internalField;

        private PolicyActionDefinition[] actionsField;

        /// <remarks/>
        public string PolicyName
        {
            get
            {
                return this.policyNameField;
            }
            set
            {
                this.policyNameField = value;
            }
        }

        /// <remarks/>
        public string SettingName
        {
            get
            {
                return this.settingNameField;
            }
            set
            {
                this.settingNameField = value;
            }
        }

        /// <remarks/>
        public bool Internal
        {
            get
            {
                return this.internalField;
            }
            set
            {
                this.internalField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Action", IsNullable = false)]
        public PolicyActionDefinition[] Actions
        {
            get
            {
                return this.actionsField;
            }
            set
            {
                this.actionsField = value;
            }
        }

        private static readonly IReadOnlyDictionary<string, System.Reflection.MethodInfo> PolicyArgumentAction;

        [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
        private class PolicyArgumentActionAttribute : Attribute
        {
            internal readonly string Name;
            internal PolicyArgumentActionAttribute(string name)
            {
                this.Name = name;
            }
        }

        static PolicyDefinition()
        {
            var dic = new Dictionary<string, System.Reflection.MethodInfo>();
            foreach (var method in typeof(PolicyDefinition)
                .GetMethods(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Where(m => { return m.IsDefined(typeof(PolicyArgumentActionAttribute), false); }))
            {
                var attribute = System.Reflection.CustomAttributeExtensions.GetCustomAttribute<PolicyArgumentActionAttribute>(method, false);
                dic.Add(attribute.Name, method);
            }

            PolicyArgumentAction = dic;
        }

        internal Core.PolicyInfo ConvertTo(VMwareEventActionSpec spec)
        {
            var arguments = new Dictionary<string, IReadOnlyDictionary<int, object>>();

            if (Actions.IsNotNull())
            {
                foreach (var action in this.Actions)
                {
                    var index2Argument = new Dictionary<int, object>();
                    if (action.Arguments.IsNotNull())
                    {
                        foreach (var arg in action.Arguments)
                        {
                            if (PolicyArgumentAction.ContainsKey(arg.Value))
                            {
                                var method = PolicyArgumentAction[arg.Value];
                                var value  = method.Invoke(this, new object[] { spec });
                                Logger.Out.Trace5("Set {0}:{1} --> {2}", action.Name, arg.Index, value);
                                index2Argument.Add(arg.Index, value);
                            }
                        }
                    }
                    arguments.Add(action.Name, index2Argument);
                }
            }

            return new Core.PolicyInfo()
            {
                Arguments = arguments,
                Internal = this.Internal,
                Name = this.PolicyName,
                SettingName = this.SettingName
            };
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}({2})", this.PolicyName, this.SettingName, 
                string.Join(",", this.Actions.OrEmpty().Select(a => a.Name)));
        }

        [PolicyArgumentAction("SetVMwareEvent")]
        internal VMwareEvent SetVMwareEvent(VMwareEventActionSpec spec)
        {
            return spec.Item;
        }

        [PolicyArgumentAction("SetJobReference")]
        internal Job SetJobReference(VMwareEventActionSpec spec)
        {
            var jobRef = new Job() {
                Name      = spec.Item.RawData.fullFormattedMessage,
                Reference = spec.Item,
                Target    = null
            };

            Logger.Out.Trace1("{0}", spec.Item.Definition.Identifier);

            VMwareEventActionBase tgtActon = null;
            VMwareEventActionBase gmActon  = null;

            if (spec.Item.Target is VirtualMachineTarget)
            {
                tgtActon = new VMwareEventActionDefinition.GetInstanceUuid();
                gmActon  = new VMwareEventActionDefinition.GetMachineByInstanceUuid();
            }
            else if (spec.Item.Target is HostSystemTarget)
            {
                tgtActon = new VMwareEventActionDefinition.GetUuid();
                gmActon  = new VMwareEventActionDefinition.GetMachineByUuid();
            }
            else
            {
                return jobRef;
            }

            tgtActon.Invoke(spec);
            gmActon.Invoke(spec);

            jobRef.Target = spec.Target.Object as Model.ModelBase;
            return jobRef;
        }
    }
    #pragma warning restore 1591
}
