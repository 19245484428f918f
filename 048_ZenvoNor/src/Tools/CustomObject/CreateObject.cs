/*
 * Validates the arguments of a command that creates a custom object from a file, then forwards
 * them to the proxy in one call. ParseParams checks one positional file path and the optional
 * -name and -id options, each of which takes exactly one value, and stores the results in fields.
 * Invoke reads only those fields, so it depends on ParseParams having succeeded first. A failed
 * check sets ParameterCheckErrorString and returns false instead of throwing.
 */
using System.Globalization;
using System.IO;
using ZenvoNor.Tools.Util;
using ZenvoNor.UniversalConnector;

namespace ZenvoNor.Tools.CustomObject
{
    [Command(
        "create object",
        Help = "COMMANDCreateObject",
        Description = "TargetCreateObject")]
    [Command(
        "object create",
        Alias = "create object")]
    [CommandConstants(MinParamNumber = 1,
        MaxParamNumber = 5,
        Options = new[] { KeyName, KeyId })]
    internal class CreateObject : CommandBase
    {
        private const string KeyName = "-name";
        private const string KeyId = "-id";

        // Absolute path of the source file, set only after the file is confirmed to exist.
        private string filePath;
        // These stay null when -name or -id is omitted, and are then passed to the spec as null.
        private string objectName;
        private string objectId;

        protected override bool ParseParams(string[] args)
        {
            // Exactly one positional value, the file path, is accepted; option values are read
            // separately from OptionParamTable.
            if (CommandParams.Length != 1)
            {
                this.ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            if (string.IsNullOrEmpty(CommandParams[0]))
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.IllegalValueError, "Parameter", CommandParams[0]);
                return false;
            }

            // Resolves a relative path against the current directory, so the spec carries an
            // absolute path rather than the text as typed.
            filePath = Path.GetFullPath(CommandParams[0]);
            if (!File.Exists(filePath))
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.NotFound3, CommandParams[0]);
                return false;
            }

            if (OptionParamTable.ContainsKey(KeyName))
            {
                // An option given with no value and one given with two or more values are both
                // rejected, each with its own message.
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

            if (OptionParamTable.ContainsKey(KeyId))
            {
                if (OptionParamTable[KeyId].Length == 0)
                {
                    this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.OptionError, KeyId);
                    return false;
                }
                if (OptionParamTable[KeyId].Length != 1)
                {
                    this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, KeyId);
                    return false;
                }
                this.objectId = OptionParamTable[KeyId][0];
            }
            return true;
        }

        // Builds the spec from the parsed fields and returns null rather than any result text.
        protected override string Invoke()
        {
            CreateCustomObjectSpec spec = new CreateCustomObjectSpec()
                { FilePath = filePath, Name = objectName, UniqueId = objectId };
            Context.Instance.Proxy.CreateCustomObject(spec);
            return null;
        }
    }
}
