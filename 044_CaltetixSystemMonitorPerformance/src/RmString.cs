/*
 * Argument checks for strings. Presence and length are validated by throwing with messages built
 * from RmSvif templates. Regex tests decide whether a monitoring method name matches the PVM
 * pattern or the provisioning pattern.
 */
using System;

namespace Caltetix.SystemMonitor.Performance
{
	public class RmString
	{
		#region  CheckString
		/// <summary>
		/// 引数チェックを行います
		/// </summary>
		/// <param name="value">ValueIDProps</param>
		/// <param name="name">ValueIDName</param>
		/// <param name="length">ValueIDSize</param>
		/// <param name="blankcheck">ValueIDBlankCheck</param>
		public static void Check(string value, string name, int length, bool blankcheck)
		{
			// Checks run in order: null first, then empty only when blankcheck is set, then
			// length; a whitespace-only string passes the empty check.
			if (value == null)
			{

				throw new ArgumentNullException(string.Format(RmSvif.ErrNull, name));
			}
			else if (blankcheck && value == "")
			{
				throw new System.ArgumentException(string.Format(RmSvif.ErrEmpty, name));
			}
			else if (value.Length > length)
			{
				// Length counts UTF-16 chars, and a string exactly length long is accepted.
				throw new System.ArgumentException(string.Format(RmSvif.ErrExceedLimitLength, name, length));
			}
		}
		#endregion
		#region PvmThreMethodCheck
		/// <summary>
		/// PVM用の監視方式名のチェック
		/// </summary>
		/// <param name="methodName">監視方式名</param>
		/// <returns>引数チェック結果</returns>
		public static bool PvmThreMethodCheck(string methodName)
		{
			string pvmThreMethMatchString = RmSvif.PvmThreMethNameGuardString;
			// The pattern matches anywhere in the name unless it is anchored, and a new Regex is
			// built on every call.
			System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(pvmThreMethMatchString);
			return r.IsMatch(methodName);
		}
		#endregion
		#region ThreMethodCheck
		/// <summary>
		/// 監視方式名のチェック
		/// </summary>
		/// <param name="methodName">監視方式名</param>
		/// <returns>引数チェック結果</returns>
		public static bool ThreMethodNameCheck(string methodName)
		{
			string providerThreMethMatchString = RmSvif.SystemProvisioningThreMethNameGuardString;
			System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(providerThreMethMatchString);
			return r.IsMatch(methodName);
		}
		#endregion
		#region IsPvmThreMethodCheck
		/// <summary>
		/// PVM監視方式名かどうかのチェック
		/// </summary>
		/// <param name="methodName">監視方式名</param>
		/// <param name="pvmGroupID">PVMグループID</param>
		/// <returns>引数チェック結果</returns>
		public static bool IsPvmThreMethodCheck(string methodName, Guid pvmGroupID)
		{
			// Any non-empty group ID counts as PVM without looking at the name.
			if (pvmGroupID != System.Guid.Empty)
			{
				return true;
			}
			else
			{
				return RmString.PvmThreMethodCheck(methodName);
			}
		}
		#endregion
	}
}
