/*
 * Implements three console commands over user accounts that carry API keys: listing accounts or
 * showing one, deleting one, and updating one. Each ParseParams stores the user name in a field
 * that its Invoke later reads. All account lookups go through helpers inherited from
 * ApiKeyCommandBase, such as GetApiUserAccount and IsApiUser, and UpdateApiKey also inherits its
 * option fields from CreateApiKey. Each Invoke writes its output straight to the console and
 * returns null.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Tools.Conversion;



namespace ZenvoNor.Tools.Control
{
    /// <summary>
    /// Get API key information.
    /// </summary>
    [Command("apikey show", Help = "COMMANDShowApiKey", Description = "TargetShowApiKey")]
    [Command("ls apikey", Alias = "apikey show")]
    [Command("show apikey", Alias = "apikey show")]
    [CommandConstants(MinParamNumber = 0, MaxParamNumber = 1)]
    class ShowApiKey : ApiKeyCommandBase
    {
        /// <summary>
        /// Stays null when no parameter is given, which makes Invoke print the list instead of one
        /// account's detail.
        /// </summary>
        private string userName;


        protected override bool ParseParams(string[] args)
        {
            if (CommandParams.Length > 0)
            {
                userName = CommandParams[0];
            }
            return true;
        }


        protected override string Invoke()
        {
            Logger.StartMessage();

            if (userName == null)
            {
                ShowApiKeyList();
            }
            else
            {
                ShowApiKeyDetail(userName);
            }

            Logger.CompleteMessage();
            return null;
        }


        void ShowApiKeyList()
        {
            List<UserAccount> list = EnumerateUserAccount();
            // Sorted by Name with string.CompareTo, which compares using the current culture, so
            // the list comes out ordered by user name.
            list.Sort((x, y) => x.Name.CompareTo(y.Name));
            // The header is printed even when no account qualifies.
            Console.WriteLine("#UserName,AccessKeyId,Description");
            foreach (UserAccount user in list)
            {
                // Accounts that IsApiUser rejects are skipped, so ordinary users never appear in
                // the list.
                if (IsApiUser(user))
                {
                    // The columns match the header, and each value is wrapped in double quotes.
                    Console.WriteLine(@"""{0}"",""{1}"",""{2}""", user.Name, user.ExtendedParameters[AccessKeyId], user.Description);
                }
            }
        }


        void ShowApiKeyDetail(string userName)
        {
            UserAccount user = GetApiUserAccount(userName);
            Console.WriteLine("UserName        : " + user.Name);
            Console.WriteLine("Description     : " + user.Description);
            Console.WriteLine("AccessKeyId     : " + user.ExtendedParameters[AccessKeyId]);
            // The secret is kept encrypted in the account's extended parameters and is decrypted
            // only for this display line.
            Console.WriteLine("SecretAccessKey : " + Decrypt(user.ExtendedParameters[SecretAccessKey]));
        }
    }


    /// <summary>
    /// Delete API key.
    /// </summary>
    [Command("apikey delete", Help = "COMMANDDeleteApiKey", Description = "TargetDeleteApiKey")]
    [Command("delete apikey", Alias = "apikey delete")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 1)]
    class DeleteApiKey : ApiKeyCommandBase
    {
        private string userName;


        protected override bool ParseParams(string[] args)
        {
            // CommandConstants declares exactly one parameter, the user name of the key to delete.
            userName = CommandParams[0];
            return true;
        }


        protected override string Invoke()
        {
            Logger.StartMessage();
            UserAccount user = GetApiUserAccount(userName);
            // The key lives in the account's extended parameters, so deleting the account by
            // Identifier removes the key with it.
            Context.Instance.Proxy.DeleteUserAccount(user.Identifier);
            Logger.CompleteMessage();
            return null;
        }
    }


    /// <summary>
    /// Update API key.
    /// </summary>
    [Command("apikey update", Help = "COMMANDUpdateApiKey", Description = "TargetUpdateApiKey")]
    [Command("update apikey", Alias = "apikey update")]
    [CommandConstants(MinParamNumber = 1, Options = new string[] { "-description" })]
    class UpdateApiKey : CreateApiKey
    {
        // userName and description are inherited from CreateApiKey and filled by its parameter
        // parsing.
        protected override string Invoke()
        {
            Logger.StartMessage();
            UserAccount user = UpdateUserAccountModel();
            Context.Instance.Proxy.UpdateUserAccount(user, null, true);
            Logger.CompleteMessage();
            return null;
        }


        protected UserAccount UpdateUserAccountModel()
        {
            UserAccount user = GetApiUserAccount(userName);

            // Without -description the stored description is kept.
            if (description != null)
            {
                user.Description = description;
            }

            user.Password = GenerateRandomString(); // Set random string to avoid error when administrator user.
            // this.UpdateApiKey is an inherited method, not the class. The items it returns from
            // the current extended parameters are written back into them, so what it returns is
            // what UpdateUserAccount in Invoke saves.
            user.ExtendedParameters.SetItems(this.UpdateApiKey(user.ExtendedParameters));

            return user;
        }
    }
}
