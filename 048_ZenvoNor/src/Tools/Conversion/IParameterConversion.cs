namespace ZenvoNor.Tools.Conversion
{
    using System;

    /// <summary>
    /// Parameter conversion interface.
    /// </summary>
    internal interface IParameterConversion
    {
        /// <summary>
        /// build options for start service.
        /// </summary>
        /// <param name="parameters">Parameter array</param>
        /// <param name="subInformation">sub information array</param>
        /// <param name="identifier">unique identifier</param>
        /// <returns>
        /// Return a post converted parameter array.
        /// </returns>
        object[] GetData(string[] parameters, string[] subInformation, Guid identifier);
    }
}
