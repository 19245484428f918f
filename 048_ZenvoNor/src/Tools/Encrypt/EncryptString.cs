/*
 * Encodes the one argument string with EncryptManager's default encoder and writes the result
 * straight to the console.
 */
using System;
using ZenvoNor.Encrypt;

namespace ZenvoNor.Tools.Encrypt
{
	[Command("encrypt-string", Help = "COMMANDEncryptString", Description = "TargetEncryptString")]
	[Command("encryptstring", Alias = "encrypt-string")]
	[UcConnection(Inhibit = true)]
	[CommandConstants(MinParamNumber = 1, MaxParamNumber = 1)]
	internal class EncryptString : CommandBase
	{
		private string encData;
		protected override bool ParseParams(string[] args)
		{
			// The first parameter is read without a length check, and CommandConstants declares
			// exactly one parameter.
			encData = this.CommandParams[0];
			return true;
		}

		protected override string Invoke()
		{
			string cipher = EncryptManager.Encode(ZenvoNor.Encrypt.EncodingType.DefaultEncoder, encData);
			// The result is written to the console rather than returned, so Invoke returns null.
			Console.WriteLine(cipher);
			return null;
		}
	}
}
