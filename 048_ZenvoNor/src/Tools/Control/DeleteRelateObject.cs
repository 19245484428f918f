/*
 * Removes the relation between one object, named by the single positional parameter, and a
 * destination object given by -dest as a name followed by a type. ParseParams checks the counts
 * and parses the type into the Type field. Invoke then uses Type to choose how the destination is
 * looked up. Both IDs are resolved through CustomObjectUtility and handed to
 * DisconnectTargetResource on the shared proxy.
 */
using System;
using System.Globalization;
using ZenvoNor.Tools.Util;
using System.Collections.Generic;

namespace ZenvoNor.Tools.Control
{
    /// <summary>
    /// [delete-relate-object] command operation implementation class
    /// </summary>
    [Command("delete-relate object", Help = "COMMANDDeleteRelateObject"
        , Description = "TargetDeleteRelateObject")]
    [CommandConstants(Options = new string[] { OPTION_DEST_OBJECT }, MinParamNumber = 4, MaxParamNumber = 4)]
    class DeleteRelateObject : CommandBase
    {
        /// <summary>
        /// Command option - DestObject
        /// </summary>
        private const string OPTION_DEST_OBJECT = "-dest";
              
        /// <summary>
        /// TargetType
        /// </summary>
        private ModelName Type;

        /// <summary>
        /// Command parameter determination processing
        /// </summary>
        /// <param name="args">Command parameter</param>
        /// <returns>Truth OK if the parameter is OK, False if it is an error</returns>
        protected override bool ParseParams(string[] args)
        {
            // CompleteMessage is reached only when every check passes; each early return skips it.
            Logger.StartMessage();

            #region Parameter judgement

            // General parameter
            if (this.CommandParams.Length != 1)
            {
                // Parameter number is invalid
                this.ParameterCheckErrorString
                    = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // -dest is mandatory even though it is an option. It must carry exactly two values,
            // the destination name and then its type, for example "-dest r01 Rack".
            if (!this.OptionParamTable.ContainsKey(OPTION_DEST_OBJECT))
            {
                // Since there is no omittable parameter, it is not specified
                this.ParameterCheckErrorString
                    = string.Format(CultureInfo.CurrentCulture
                                  , Resource.NotOmissible, OPTION_DEST_OBJECT);
                return false;
            }

            // Disconnect object takes a name and a type
            if (this.OptionParamTable[OPTION_DEST_OBJECT].Length != 2)
            {
                //Parameter Number Check
                this.ParameterCheckErrorString
                    = string.Format(CultureInfo.CurrentCulture
                                  , Resource.OptionError, OPTION_DEST_OBJECT);
                return false;
            }


            //Parameter Format Check
            if (!Enum.TryParse(this.OptionParamTable[OPTION_DEST_OBJECT][1], true, out this.Type))
            {
                // The second -dest value is parsed case-insensitively into ModelName, so "rack"
                // becomes ModelName.Rack. A name that is not in the enum is reported with the
                // value as given.
                this.ParameterCheckErrorString
                    = string.Format(CultureInfo.CurrentCulture
                                  , Resource.IllegalValueError
                                  , OPTION_DEST_OBJECT
                                  , this.OptionParamTable[OPTION_DEST_OBJECT][1]);
                return false;
            }

            #endregion

            Logger.CompleteMessage();
            return true;
        }

        /// <summary>
        /// Command Execution
        /// </summary>
        /// <returns>Returns an empty string if successful, an error message if failed</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();
            // Get the ID of the specified object
            var localObjId = CustomObjectUtility.GetCustomObjectId(CommandParams[0]);
            // GetCustomObjectId signals a missing object with Guid.Empty, which is reported as not
            // found with the given name.
            if (Guid.Empty == localObjId)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, CommandParams[0]));
            }

            //Get the ID of the specified disconnect object
            Guid[] destObjId = new Guid[0];
            // destObjId starts empty, so a failed lookup in either branch falls through to the
            // length check below. Machine and Rack are looked up as a single ID, and Guid.Empty is
            // not added. Every other type goes through the list overload, with the type first
            // mapped by GetElementType.
            if (Type == ModelName.Machine  || Type == ModelName.Rack)
            {
                //Specified object is Machine or Rack, acquire object with IP address specification
                Guid destObjectId = CustomObjectUtility.GetTargetId(OptionParamTable[OPTION_DEST_OBJECT][0], Type);
                if (!Guid.Empty.Equals(destObjectId))
                {
                    destObjId = new Guid[] { destObjectId };
                }
            }
            else
            {
                //Specified object is not Machine or Rack, acquire with ordinal name of object specification
                destObjId = CustomObjectUtility.GetTargetId(
                    new List<string>() { OptionParamTable[OPTION_DEST_OBJECT][0] }, CustomObjectUtility.GetElementType(Type), true);
            }

            // No match from either branch throws NotFound, naming -dest and the destination name.
            if (destObjId.Length == 0)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound
                        , OPTION_DEST_OBJECT, OptionParamTable[OPTION_DEST_OBJECT][0]));
            }

            // The single source ID is disconnected from every destination ID found; the list
            // lookup may return more than one.
            Context.Instance.Proxy.DisconnectTargetResource(localObjId, destObjId);

            Logger.CompleteMessage();
            // Success returns null; failures leave through exceptions.
            return null;
        }


    }
}
