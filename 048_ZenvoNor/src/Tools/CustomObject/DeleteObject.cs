/*
 * Parses an optional -name option and asks the proxy to delete the custom object it names.
 * ParseParams stores the name in a field, and Invoke copies that field into a
 * DeleteCustomObjectSpec. A failed check sets ParameterCheckErrorString and returns false.
 */
using System.Globalization;
using ZenvoNor.Tools.Util;
using ZenvoNor.UniversalConnector;

namespace ZenvoNor.Tools.CustomObject
{
    [Command(
        "delete object",
        Help = "COMMANDDeleteObject",
        Description = "TargetDeleteObject")]
    [Command(
        "object delete",
        Alias = "delete object")]
    [CommandConstants(MinParamNumber = 2,
        MaxParamNumber = 2,
        Options = new[] {KeyName})]
    internal class DeleteObject : CommandBase
    {
        private const string KeyName = "-name";

        private string objectName;

        // -name with no value or with more than one value is rejected. When -name is absent,
        // objectName stays null and Invoke sends a spec with a null Name.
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
            return true;
        }

        protected override string Invoke()
        {
            DeleteCustomObjectSpec spec = new DeleteCustomObjectSpec() { Name = objectName };
            Context.Instance.Proxy.DeleteCustomObject(spec);
            return null;
        }
    }
}
