/*
 * Implements the create user command. ParseParams validates the user name, the password for local
 * users, the certification type, the description and the role choice. Invoke then builds a
 * UserAccount from those fields and sends it, with a role identifier, to CreateUserAccount on the
 * proxy. The role comes from -permission (an initial role chosen by permission bits), from -role
 * (a role found by name), or, when neither applies, from the first initial role with the
 * Administrator bit. With -norole, Guid.Empty is sent as the role.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using System.Globalization;

namespace ZenvoNor.Tools.Machine
{
    /// <summary>
    /// Cv[U[쐬R}hB
    /// </summary>
    /// <inheritdoc cref="ZenvoNor.Tools.CommandBase"/>
    [ConcealLog(Locations = new int[] { 2 })]
    [Command("user-account create", Alias = "create user")]
    [Command("create user", Help = "COMMANDCreateUserAccount", Description = "TargetCreateUserAccount")]
    [CommandConstants(MinParamNumber = 2, Options = new string[] { "-permission", "-role", "-description", "-type", "-norole" })]
    class CreateUserAccount : CommandBase
    {
        // Second positional word for local users; null for systemldap accounts.
        private string password;
        // Role chosen by -permission or -role; stays null otherwise, and Invoke then fills in the
        // default.
        private Role targetRole;
        // Set to LocalUser at the start of ParseParams unless -type says systemldap.
        private CertificationType certificationType;
        // Set when -norole is given, which makes Invoke pass Guid.Empty as the role.
        private bool isNoRole;
        /// <summary>
        /// Ĵۂ錻̃[UB
        /// </summary>
        private string userName = string.Empty;
        /// <summary>
        /// \[Utp^Cv
        /// </summary>
        private RoleType roleType = RoleType.Administrator;
        /// <summary>
        /// [U̔Bl
        /// </summary>
        private string description = string.Empty;
        /// <summary>
        /// WuWҖ̓X@Ώۂ[UɐݒׂB
        /// </summary>
        /// <returns>ꏏ?ۂ͗?B</returns>
        protected override string Invoke()
        {
            // Copies the parsed fields into a new UserAccount; Password is null for systemldap
            // accounts.
            UserAccount user = new UserAccount();
            user.Name = userName;
            user.Password = this.password;
            user.Description = this.description;
            user.CertificationType = this.certificationType;
            // With no role from -permission or -role, the first initial role in the English list
            // whose RoleType includes the Administrator bit becomes the default. This lookup also
            // runs with -norole, though its result is then not passed.
            if (targetRole == null)
            {                
                List<Role> roleList = new List<Role>(Context.Instance.Proxy.EnumerateInitRole("en"));
                foreach (Role r in roleList)
                {
                    if ((r.RoleType & RoleType.Administrator) == RoleType.Administrator)
                    {
                        targetRole = r;
                        break;
                    }
                }
            }
            // -norole sends Guid.Empty as the role identifier in place of any role.
            if (isNoRole)
            {                
                Context.Instance.Proxy.CreateUserAccount(user, Guid.Empty);
            }
            else
            {                
                Context.Instance.Proxy.CreateUserAccount(user, targetRole.Identifier);
            }
            // Returns null because account creation gives no job id to report.
            return null;
        }

        /// <summary>
        /// Attribute@Ԍ£p?B
        /// </summary>
        /// <param name="args"></param>
        /// <returns>ꏏ?ہitrue,falsej</returns>
        protected override bool ParseParams(string[] args)
        {
            // -norole is a flag. It must carry no value and cannot be combined with -permission or
            // -role, and each conflict fails with its own message.
            if (OptionParamTable.ContainsKey("-norole"))
            {
                if(OptionParamTable["-norole"].Length != 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-norole", OptionParamTable["-norole"][0]);
                    return false;
                }                    
                if (OptionParamTable.ContainsKey("-permission"))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-norole", "-permission");
                    return false;
                }
                if (OptionParamTable.ContainsKey("-role"))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-norole", "-role");
                    return false;
                }
                isNoRole = true;
            }

            // LocalUser is the default; -type takes exactly one value, local or systemldap,
            // compared case-insensitively, and anything else fails with TypeError.
            certificationType = CertificationType.LocalUser;
            if (OptionParamTable.ContainsKey("-type"))
            {
                if (OptionParamTable["-type"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Option Parameter", "-type");
                    return false;
                }
                switch (OptionParamTable["-type"][0].ToLower())
                {
                    case "local":
                        certificationType = CertificationType.LocalUser;
                        break;
                    case "systemldap":
                        certificationType = CertificationType.SystemLDAP;
                        break;
                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "-type", OptionParamTable["-type"][0]);
                        return false;
                }
            }

            // The certification type fixes the positional word count: local users give name and
            // password (exactly 2), and systemldap users give only the name (exactly 1). For
            // example, "create user alice secret -type systemldap" fails with
            // ParameterNumberError.
            switch (certificationType)
            {
                case CertificationType.LocalUser:
                    if (CommandParams.Length != 2)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                        return false;
                    }
                    // Passwords longer than 128 characters fail with IllegalValueError.
                    if (CommandParams[1].Length > 128)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Password", CommandParams[1]);
                        return false;
                    }
                    password = CommandParams[1];
                    break;
                case CertificationType.SystemLDAP:
                    if (CommandParams.Length != 1)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                        return false;
                    }
                    password = null;
                    break;
            }
            // The user name is checked after the word count and password, and is limited to 32
            // characters; a 33-character name fails with IllegalValueError.
            if (CommandParams[0].Length > 32)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "UserName", CommandParams[0]);
                return false;
            }
            userName = CommandParams[0];

            if (OptionParamTable.ContainsKey("-permission"))
            {
                if (OptionParamTable["-permission"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Option Parameter", "-permission");
                    return false;
                }

                // -permission picks the first initial role whose RoleType has all the bits of the
                // chosen level. If none matches, the command is rejected.
                List<Role> roleList = new List<Role>(Context.Instance.Proxy.EnumerateInitRole("en"));
                
                // The permission word is mapped to a RoleType flag before the search below; words
                // other than administrator, operator and observer fail with TypeError.
                switch (OptionParamTable["-permission"][0].ToLower())
                {
                    case "administrator":
                        roleType = RoleType.Administrator;
                        break;
                    case "operator":
                        roleType = RoleType.Operator;
                        break;
                    case "observer":
                        roleType = RoleType.Observer;
                        break;
                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "-permission", OptionParamTable["-permission"][0]);
                        return false;
                }

                foreach (Role r in roleList)
                {
                    // A role matches when it has every bit of the chosen flag, so a role with
                    // extra bits also matches, and list order decides among several matches.
                    if ((r.RoleType & roleType) == roleType)
                    {
                        targetRole = r;
                        break;
                    }
                }
                if (targetRole == null)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "-permission", OptionParamTable["-permission"][0]);
                    return false;
                }
            }

            // -role is read only when -permission is absent, so when both are given the -role
            // value is ignored.
            if (OptionParamTable.ContainsKey("-role") && !OptionParamTable.ContainsKey("-permission"))
            {
                if (OptionParamTable["-role"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Option Parameter", "-role");
                    return false;
                }
                // The name is compared case-insensitively, first with role names in the current
                // culture and then with the English names, so a name in either language is
                // accepted; the first match in each list wins.
                string name = OptionParamTable["-role"][0];
                string culture = CultureInfo.CurrentCulture.Name;
                List<Role> userRoleList = new List<Role>(Context.Instance.Proxy.EnumerateRole(culture));
                List<Role> roleList = new List<Role>(Context.Instance.Proxy.EnumerateRole("en"));
                foreach (Role r in userRoleList)
                {
                    if (r.Name.ToLower() == name.ToLower())
                    {
                        targetRole = r;
                        break;
                    }
                }
                if (targetRole == null)
                {
                    foreach (Role r in roleList)
                    {
                        if (r.Name.ToLower() == name.ToLower())
                        {
                            targetRole = r;
                            break;
                        }
                    }
                }
                if (targetRole == null)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "-role", name);
                    return false;
                }
                // A role found by name is accepted only if its RoleType has the ForAll bit or the
                // ForSystem bit; otherwise NotSpecify fails the parse.
                if ((targetRole.RoleType & RoleType.ForAll) != RoleType.ForAll && (targetRole.RoleType & RoleType.ForSystem) != RoleType.ForSystem)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, name);
                    return false;
                }
            }

            // -description is optional, takes exactly one value of at most 128 characters, and
            // otherwise stays string.Empty.
            if (OptionParamTable.ContainsKey("-description"))
            {
                if (OptionParamTable["-description"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Option Parameter", "-description");
                    return false;
                }
                if (OptionParamTable["-description"][0].Length > 128)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-description", OptionParamTable["-description"][0]);
                    return false;
                }
                description = OptionParamTable["-description"][0];
            }
            return true;
        }
    }
}
