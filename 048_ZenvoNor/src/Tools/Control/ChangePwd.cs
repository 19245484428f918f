/*
 * Changes a password for one of two kinds of target, chosen by the first positional parameter: a
 * manager, or a user account. ParseParams fills the private fields from the three positional
 * values and the options, and Invoke reads those fields afterwards, so Invoke relies on
 * ParseParams having run first. For a manager, the code finds the target by path or by name,
 * writes the new password and an optional user ID onto it, and sends it back with UpdateManager.
 * For a user, CheckAuthAndGetUser checks the old password given with -p before ChangeUserPassword
 * is called. The password checked is either the account's own or that of an administrator named by
 * -user or -l. Every lookup goes through the shared proxy held by Context.Instance.
 */
using System;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.UniversalConnector;
using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.Tools.Control
{
    using Utility = ZenvoNor.Tools.Util.Utility;

    /// <summary>
    /// Change password management object's password
    /// </summary>
    [Command("change-passwd", Alias = "change-password")]
    [ConcealLog(Options = new string[] { OPTION_PASSWD }, Locations = new int[] { 3 })]
    [Command("change-passwd", Help = "COMMANDChangePwd"
       , Description = "TargetChangePwd")]
    [CommandConstants(Options = new string[] { OPTION_USER, OPTION_LOGIN, OPTION_PASSWD }
        , MinParamNumber = 3, MaxParamNumber = 7)]
    class ChangePwd : CommandBase
    {
        /// <summary>
        /// Command option - user
        /// </summary>
        private const string OPTION_USER = "-user";
        /// <summary>
        /// Command option - login
        /// </summary>
        private const string OPTION_LOGIN = "-l";
        /// <summary>
        /// Command option - password
        /// </summary>
        private const string OPTION_PASSWD = "-p";

        /// <summary>
        /// Command Option Password
        /// </summary>
        private string oldPassword;
        /// <summary>
        /// Command parameters new password
        /// </summary>
        private string newPassword;
        /// <summary>
        /// Command parameter type
        /// </summary>
        private string type;
        /// <summary>
        /// Command Option User
        /// </summary>
        private string user;
        /// <summary>
        /// Command Option Login User Account Name
        /// </summary>
        private string name;

        /// <summary>
        /// Command parameter determination processing
        /// </summary>
        /// <param name="args">Command parameter</param>
        /// <returns>Truth OK if the parameter is OK, False if it is an error</returns>
        protected override bool ParseParams(string[] args)
        {
            // Every field is cleared before parsing, so a rejected input never leaves a value from
            // an earlier call behind for Invoke to read.
            this.oldPassword = string.Empty;
            this.newPassword = string.Empty;
            this.type = string.Empty;
            this.user = string.Empty;
            this.name = string.Empty;

            #region Parameter judgement

            // Exactly three positional values are required: type, name or path, and new password,
            // for example "user alice NewPass1". Options are not counted here; they arrive
            // separately in OptionParamTable.
            if (this.CommandParams.Length != 3)
            {
                // Parameter number is invalid.
                this.ParameterCheckErrorString = Resource.ParameterNumberError;
                return false;
            }

            // An empty type or name is raised as an ArgumentException, whereas a wrong count or an
            // unknown type returns false with ParameterCheckErrorString set.
            if (String.IsNullOrEmpty(this.CommandParams[0]))
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture,
                    Resource.IllegalValueError, "Parameter", CommandParams[0]));
            }

            if (String.IsNullOrEmpty(this.CommandParams[1]))
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture,
                    Resource.IllegalValueError, "Parameter", CommandParams[1]));
            }

            // The type is lower-cased before the comparison, so "Manager" or "USER" is accepted.
            // The lower-case value stored in type is what Invoke switches on.
            type = this.CommandParams[0].ToLower();
            if (type != "manager" && type != "user")
            {
                // Parameter format is invalid.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError, "Type", type);
                return false;
            }

            name = this.CommandParams[1];
            // The new password is not validated here. The 128-character limit is applied in Invoke
            // and only for the user type. Unlike type and name, the password is not written to the
            // debug log.
            newPassword = this.CommandParams[2];
            Logger.DebugLogging("Type : " + type);
            Logger.DebugLogging("name : " + name);
            // Each option must carry exactly one non-empty value. Zero values give OptionError;
            // more than one value, or an empty first value, gives FormatError.
            foreach (string key in this.OptionParamTable.Keys)
            {                
                if (this.OptionParamTable[key].Length == 0)
                {   
                    // Option specified value is invalid.
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.OptionError, key));
                }
                if (String.IsNullOrEmpty(this.OptionParamTable[key][0])
                    || this.OptionParamTable[key].Length != 1)
                {
                    // Specified parameter is invalid.
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture,
                                    Resource.FormatError, "Parameter", key));
                }

                switch (key)
                {
                    // -user and -l fill the same field. If both are given, whichever is visited
                    // later in the loop overwrites the other.
                    case OPTION_USER:
                    case OPTION_LOGIN:
                        this.user = this.OptionParamTable[key][0];
                        break;
                    case OPTION_PASSWD:
                        // -p carries the old password and is accepted only with the user type.
                        // Passing it together with manager throws.
                        if (type != "user")
                        {
                            // Parameter format is invalid.
                            throw new ArgumentException(
                                string.Format(CultureInfo.CurrentCulture
                                , Resource.FormatError, "Parameter", key));
                        }
                        this.oldPassword = this.OptionParamTable[key][0];
                        break;

                    default:
                        // Parameter format is invalid.
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.FormatError, "Parameter", key);
                        return false;
                }
            }
            // For the user type the old password is mandatory. The manager type never needs -p.
            if (type == "user" && string.IsNullOrEmpty(oldPassword))
            {   // Since there is no omittable parameter, it is not specified
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.NotOmissible, "-p");
                return false;
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Command Execution
        /// </summary>
        /// <returns>Returns an empty string if successful, an error message if failed</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            switch (type)
            {
                case "manager":
                    // GetMachineId sets machineHits to the number of machines that match the path;
                    // the code uses it to tell an ambiguous path from a unique one.
                    int machineHits = 0;
                    // get final manager
                    Manager manager = null;
                    // A name that Utility.IsPath accepts is resolved through the virtual view to a
                    // machine ID, and then to the manager of that machine. Any other name is
                    // matched against manager names.
                    if (Utility.IsPath(name))
                    {   // path
                        Guid machineId = Utility.GetMachineId(ViewType.VirtualView, name, out machineHits);
                        // The duplicate check runs before the not-found check, so an ambiguous
                        // path is reported as a duplicate even if the returned ID is Guid.Empty.
                        if (machineHits > 1)
                        {
                            throw new ArgumentException(
                                string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "Parameter", name));
                        }
                        else if (machineId == Guid.Empty)
                        {
                            throw new ArgumentException(
                                string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, name));
                        }

                        manager = proxy.GetVMServerManagerByVmsMachineId(machineId);
                    }
                    else
                    {   // manager name
                        manager = GetManagerByName(name);
                    }

                    // Both lookup routes can yield null, and both lead to the same not-found
                    // message.
                    if (manager == null)
                    {
                        throw new ArgumentException(
                            string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, name));
                    }

                    // The user ID is replaced when -user or -l was given, or when the manager has
                    // none. For example, with no option and a null UserId, it becomes an empty
                    // string, because user starts as string.Empty. An existing UserId is kept when
                    // no option is given.
                    if (manager.UserId == null || !string.IsNullOrEmpty(user))
                    {
                        manager.UserId = user;
                    }
                    manager.Password = newPassword;

                    // The changed manager is sent back under its own Identifier.
                    proxy.UpdateManager(manager, manager.Identifier, true);
                    break;
                case "user":
                    // Passwords longer than 128 characters are rejected. The message shows
                    // asterisks instead of the value, so the password is not echoed.
                    if (newPassword.Length > 128)
                    {
                        throw new ArgumentException(
                            string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "NewPassword", "********"));

                    }
                    // get final account
                    UserAccount account = CheckAuthAndGetUser();
                    // CheckAuthAndGetUser reports each failed lookup or password mismatch by
                    // throwing. A null result is still turned into a format error here.
                    if (account == null)
                    {   // Parameter format is invalid.
                        throw new ArgumentException(
                            string.Format(CultureInfo.CurrentCulture,
                                    Resource.FormatError, "Parameter", "Type"));
                    }

                    // account.Password was replaced with its decoded form in CheckAuthAndGetUser,
                    // so the current password goes out in decoded form beside the new one. This
                    // holds even on the administrator route, where -p was compared with the
                    // administrator's password and not the target's.
                    proxy.ChangeUserPassword(account.Name, account.Password, newPassword);
                    break;

                // ParseParams lets only "manager" or "user" through, so any other value of type
                // ends here as a format error.
                default:
                    // Parameter format is invalid.
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture,
                        Resource.FormatError, "Parameter", "Type"));
            }
            Logger.CompleteMessage();
            // Success returns null; every failure leaves through an exception.
            return null;
        }

        /// <summary>
        /// Management object name based management object identified by information
        /// </summary>
        /// <param name="name">->Management object name to retrieve</param>
        /// <returns>->Management object that was successful</returns>
        private static Manager GetManagerByName(string name)
        {
            Logger.StartMessage();
            var proxy = Context.Instance.Proxy;

            Manager result = null;
            // Every manager is scanned, and its name from Utility.GetManagerName is compared with
            // an exact, case-sensitive string comparison.
            foreach (Manager manager in proxy.EnumerateManager())
            {
                if (name != Utility.GetManagerName(manager))
                    continue;

                // A second match throws DuplicateHit, so a manager is returned only when exactly
                // one matches. When none matches, null is returned and Invoke reports not found.
                if (result != null)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.DuplicateHit));
                }

                result = manager;
            }
            Logger.CompleteMessage();
            return result;
        }

        // Finds the account named by the name parameter and checks that the caller may change its
        // password, throwing AccountNotFound on every failure. The message is the same whether an
        // account is missing, lacks authority or has the wrong password.
        private UserAccount CheckAuthAndGetUser()
        {
            // Get proxy
            var proxy = Context.Instance.Proxy;

            // All accounts are indexed by name. Dictionary.Add throws ArgumentException if two
            // accounts share a name.
            System.Collections.Generic.Dictionary<string, UserAccount> userDic = new System.Collections.Generic.Dictionary<string, UserAccount>();
            foreach (var item in proxy.EnumerateUserAccount())
            {
                userDic.Add(item.Name, item);
            }
            // The target account must exist under exactly the given name; the key lookup is
            // case-sensitive.
            if (userDic.ContainsKey(this.name) == false )
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.AccountNotFound));
            }

            var account = userDic[this.name];
            // The stored password is overwritten with its decoded form on the returned object.
            // That decoded value is used both for the comparison below and for the later
            // ChangeUserPassword call.
            account.Password = Encoding.Decode(account.Password);
            // When -user or -l is given, the named account must exist, have Administrators
            // authority, and have a decoded password equal to -p; the target's own password is
            // then not compared. Without the option, -p must equal the target's decoded password.
            if (!string.IsNullOrEmpty(user))
            {   // user is option
                if (userDic.ContainsKey(this.user) == false)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.AccountNotFound));
                }
                if (userDic[this.user].Authority != UserAccountType.Administrators)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.AccountNotFound));
                }
                if (Encoding.Decode(userDic[this.user].Password) != this.oldPassword)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.AccountNotFound));
                }                
            } else if (  account.Password != this.oldPassword )
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.AccountNotFound));
            }

            return account;
        }
    }
}
