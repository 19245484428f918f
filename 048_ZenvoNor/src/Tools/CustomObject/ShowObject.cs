/*
 * Fetches custom objects from the proxy and prints up to four sections about them: the objects
 * themselves, their policies, their relation settings and their nodes. ParseParams turns -name,
 * -type and -vertical into fields. The -type value is read as a combination of bit flags, and
 * -vertical switches the output mode away from CSV. Invoke fetches the objects, filtered by name
 * when one is given, and ShowCustomObject prints each section whose flag is set. Per-object
 * details are queried only when relation or node output is wanted.
 */
using System;
using System.Globalization;
using System.Linq;
using ZenvoNor.Tools.Util;
using ZenvoNor.UniversalConnector;

namespace ZenvoNor.Tools.CustomObject
{
    [Command(
        "show object",
        Help = "COMMANDShowObject",
        Description = "TargetShowObject")]
    [Command(
        "object show",
        Alias = "show object")]
    [CommandConstants(MinParamNumber = 0,
        MaxParamNumber = 5,
        Options = new[] {KeyName, KeyType, KeyVertical})]
    internal class ShowObject : CommandBase
    {
        // Bit flags, so values can be combined. All is 0x0F, the union of the four single bits,
        // and None selects no section.
        private enum ShowType
        {
            None = 0x00,
            Base = 0x01,
            Policy = 0x02,
            Relation = 0x04,
            Node = 0x08,
            All = 0x0F
        }

        private const string KeyName = "-name";
        private const string KeyType = "-type";
        private const string KeyVertical = "-vertical";

        private string objectName;
        // Without -type only the base section is printed; without -vertical the output is CSV.
        private ShowType showType = ShowType.Base;
        private string showMode = ShowUtility.showMode_CSV;

        protected override bool ParseParams(string[] args)
        {
            if (OptionParamTable.ContainsKey(KeyName))
            {
                if (OptionParamTable[KeyName].Length == 0)
                {
                    this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.OptionError, KeyName);
                    return false;
                }

                if (OptionParamTable[KeyName].Length != 1)
                {
                    this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, KeyName);
                    return false;
                }

                this.objectName = OptionParamTable[KeyName][0];
            }

            if (OptionParamTable.ContainsKey(KeyType))
            {
                if (OptionParamTable[KeyType].Length == 0)
                {
                    this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.OptionError, KeyType);
                    return false;
                }

                if (OptionParamTable[KeyType].Length != 1)
                {
                    this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, KeyType);
                    return false;
                }

                // -type is allowed only together with -name. This relies on the -name block above
                // running first, so that objectName is already set.
                if (objectName == null)
                {
                    this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.NotOmissible2, KeyType, KeyName);
                    return false;
                }

                // Parsing ignores case. As with any Enum.TryParse, it also accepts comma-separated
                // names or a number: "policy,node" and "10" both give Policy|Node (0x0A).
                if (!Enum.TryParse<ShowType>(OptionParamTable[KeyType][0], true, out showType))
                {
                    this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.InvalidValueError, KeyType, OptionParamTable[KeyType][0]);
                    return false;
                }
            }

            if (OptionParamTable.ContainsKey(KeyVertical))
            {
                // -vertical is a flag with no value, so any value given is reported as invalid.
                if (OptionParamTable[KeyVertical].Length != 0)
                {
                    this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.InvalidValueError, KeyVertical,
                        OptionParamTable[KeyVertical][0]);
                    return false;
                }

                // A null mode is then passed to every ShowUtility call instead of the CSV mode.
                showMode = null;
            }

            return true;
        }

        protected override string Invoke()
        {
            FetchCustomObjectSpec spec = new FetchCustomObjectSpec();
            // With no name, the spec has no Names filter and the fetch is not narrowed.
            if (objectName != null)
            {
                spec.Names = new string[] {objectName};
            }

            // identifier属性が関連情報であるものは除外する
            Model.CustomObject[] objects = Context.Instance.Proxy.FetchCustomObject(spec)
                .Where(c => c.DeviceId == Guid.Empty).ToArray();

            // Only a named lookup that finds nothing is an error. An unnamed fetch that returns
            // nothing still reaches the display with an empty array.
            if (objectName != null && objects.Length < 1)
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.NotFound3, objectName));
            }

            ShowCustomObject(objects);
            return null;
        }

        // Each flag is tested on its own, so one run can print several sections, always in the
        // order base, policy, relation, node.
        private void ShowCustomObject(Model.CustomObject[] customObjects)
        {
            if (IsBase())
            {
                ShowUtility.ShowCustomObject(customObjects, showMode);
            }
            if (IsPolicy())
            {
                Model.Policy[] policies = customObjects.SelectMany(d => d.Policies).ToArray();
                ShowUtility.ShowCustomObjectPolicy(policies, showMode);
            }
            // Details cost one QueryCustomObjectDetail call per object. They are therefore fetched
            // once and shared by the relation and node sections, and skipped when neither section
            // is requested.
            if (IsRelation() || IsNode())
            {
                // 詳細情報のオブジェクトを取得
                CustomObjectDetail[] details =
                    customObjects.Select(c => Context.Instance.Proxy.QueryCustomObjectDetail(c.Identifier)).ToArray();

                if (IsRelation())
                {
                    RelationSetting[] relations = details.SelectMany(d => d.RelationSetting).ToArray();
                    ShowUtility.ShowCustomObjectRelation(relations, showMode);
                }
                if (IsNode())
                {
                    CustomObjectNodeDetail[] nodes = details.SelectMany(d => d.NodeDetailList).ToArray();
                    ShowUtility.ShowCustomObjectNode(nodes, showMode);
                }
            }
        }

        // Each check masks showType with one bit. For All (0x0F) every mask matches; for
        // Base|Policy (0x03) only IsBase and IsPolicy are true.
        private bool IsBase()
        {
            return (showType & ShowType.Base) == ShowType.Base;
        }
        private bool IsPolicy()
        {
            return (showType & ShowType.Policy) == ShowType.Policy;
        }
        private bool IsRelation()
        {
            return (showType & ShowType.Relation) == ShowType.Relation;
        }
        private bool IsNode()
        {
            return (showType & ShowType.Node) == ShowType.Node;
        }
    }
}
