using System;
using System.Collections.Generic;
using System.Text;
using ZenvoNor.WBEM;

namespace ZenvoNor.Provider.Smis
{
	/// <summary>
	/// The utility class for SMIS Provider.
	/// </summary>
	internal class SmisUtility
	{
		#region Methods

		/// <summary>
		/// Acquisition processing of object name.
		/// </summary>
		internal static string GetClassName()
		{
			// Frame 1 is the direct caller, so this must be called from the method whose class
			// name is wanted, not through a helper.
			try
			{
				System.Diagnostics.StackFrame sf = new System.Diagnostics.StackFrame(1);
				System.Reflection.MethodBase mb = sf.GetMethod();
				
				// For a nested type, ReflectedType is the enclosing type, so nested classes report
				// their outer class name.
				if (mb.DeclaringType.ReflectedType != null)
				{
					return mb.DeclaringType.ReflectedType.Name;
				}
				else
				{
					return mb.DeclaringType.Name;
				}
			}
			catch
			{
			}
			// Any failure during stack inspection yields an empty string, so a log call never
			// throws from here.
			return "";
		}

		/// <summary>
		/// Returns the calling method's name, or an empty string if the stack frame cannot be read.
		/// </summary>
		internal static string GetMethodName()
		{
			try
			{
				System.Diagnostics.StackFrame sf = new System.Diagnostics.StackFrame(1);
				return sf.GetMethod().Name;
			}
			catch
			{
			}
			return "";
		}

		/// <summary>
		/// Putting the contents of the object into a string.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		internal static string ObjectToString(object obj)
		{
			// Writes a header line, then one "name = value" line per public instance property and
			// field. A null object gives only the "(null)" header.
			try
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendLine(string.Format(":::: {0} ::::", obj == null ? "(null)" : obj));
				if (obj == null) return sb.ToString();
				System.Reflection.BindingFlags bf = System.Reflection.BindingFlags.Instance |
					System.Reflection.BindingFlags.Public |
					System.Reflection.BindingFlags.GetProperty |
					System.Reflection.BindingFlags.GetField;

				System.Reflection.PropertyInfo[] pis = obj.GetType().GetProperties(bf);
				foreach (System.Reflection.PropertyInfo pi in pis)
				{
					// The match is exact and case-sensitive, so a property with any other name is
					// printed.
					if (pi.Name == "Password") continue;	// Password is not to output.
					// A getter that throws, or an indexed property, makes the whole method return
					// an empty string.
					sb.AppendLine(string.Format("{0} = {1}", pi.Name, pi.GetValue(obj, null)));
				}
				System.Reflection.FieldInfo[] fis = obj.GetType().GetFields(bf);
				foreach (System.Reflection.FieldInfo fi in fis)
				{
					sb.AppendLine(string.Format("{0} = {1}", fi.Name, fi.GetValue(obj)));
				}
				sb.AppendLine("::::");
				// Strips trailing CR and LF characters so the text ends with the closing "::::".
				return sb.ToString().TrimEnd(Environment.NewLine.ToCharArray());
			}
			catch
			{
			}
			return "";
		}

		/// <summary>
		/// Processing of improving readability for log display.
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="insMsg"></param>
		/// <returns></returns>
		internal static string MsgPlus(string msg, string insMsg)
		{
			// Prefixes every line with insMsg. Example: msg "a\r\nb\n" with insMsg "  " gives "
			// a\r\n  b". A null or empty msg gives an empty string.
			List<string> sms = new List<string>();
			if (!String.IsNullOrEmpty(msg))
			{
				sms.AddRange(msg.TrimEnd(new char[] { '\n' }).Split('\n'));	// to call Trim other character at the end of string.
			}
			StringBuilder sb = new StringBuilder();
			foreach (string sm in sms)
			{
				sb.AppendLine(sm.Insert(0, insMsg).TrimEnd(new char[] { '\r' }));	// to call Trim other character at the end of string.
			}
			// to call Trim other character at the end of string.
			return sb.ToString().TrimEnd(Environment.NewLine.ToCharArray());
		}

		/// <summary>
		/// Obtaining the InstanceName of the specified parameter.
		/// </summary>
		/// <param name="res"></param>
		/// <param name="paramName"></param>
		/// <returns></returns>
		internal static INSTANCENAME GetOutParam(CIM res, string paramName)
		{
			// Returns null when the parameter is absent or its first reference is neither an
			// INSTANCEPATH nor a bare INSTANCENAME. Only the first reference is used.
			INSTANCENAME outObjPath = null;
			// return and set the composition.
			if (res._Message._SimpleRsp._MethodResponse._ParamVals.Contains(paramName) == true)
			{
				VALUEREFERENCE ret = res._Message._SimpleRsp._MethodResponse._ParamVals[paramName]._RefValues[0];
				if (ret.Item is INSTANCEPATH)
				{
					outObjPath = ((INSTANCEPATH)ret.Item).INSTANCENAME;
				}
				else if (ret.Item is INSTANCENAME)
				{
					outObjPath = (INSTANCENAME)ret.Item;
				}
				else
				{
					return null;
				}
			}
			return outObjPath;
		}

		/// <summary>
		/// Return the nonnumeric value of the Return Value.
		/// </summary>
		/// <param name="methodInfo"></param>
		/// <param name="retValue"></param>
		/// <returns></returns>
		internal static string GetReturnValueString(METHOD methodInfo, string retValue)
		{
			
			// nullcheck .
			if (methodInfo == null)
			{
				return "";
			}
			// compare ValueMap and Values, return a result string.
			for (int i = 0; i < methodInfo._Qualifiers["ValueMap"]._ValueList.Count; i++)
			{
				// ValueMap and Values are parallel lists, so the value at index i in ValueMap is
				// described by Values[i].
				if (methodInfo._Qualifiers["ValueMap"]._ValueList[i] == retValue)
				{
					return methodInfo._Qualifiers["Values"]._Values[i];
				}
			}
			// An unmapped return value gives an empty string.
			return "";
		}

		/// <summary>
		/// Obtaining of the value of pool capacity
		/// </summary>
		/// <param name="storagePool"></param>
		/// <param name="Size"></param>
		/// <param name="Usage"></param>
		/// <param name="PhysicalSize"></param>
		/// <param name="ConsumedSize"></param>
		internal static void GetPoolCapacity(StoragePoolObj storagePool, out ulong Size, out ulong Usage, out ulong PhysicalSize, out ulong ConsumedSize)
		{
			// All outputs are in MiB, using integer division. Example: 5368709120 bytes becomes
			// 5120.
			ulong physicalSize = storagePool.TotalManagedSpace / 1024 / 1024;
			ulong remainingSize = storagePool.RemainingManagedSpace / 1024 / 1024;
			ulong consumableSize = 0;
			IEnumerable<StorageVolumeObj> enumObj = storagePool.EnumerateStorageVolume();
			foreach (StorageVolumeObj volume in enumObj)
			{
				consumableSize = consumableSize + (volume.ConsumableBlocks * volume.BlockSize);
			}
			// Volume sizes are summed in bytes before conversion, so sub-MiB remainders still add
			// up.
			consumableSize = consumableSize / 1024 / 1024;
			
			// Value 3 reports the space limit as Size. Value 4 keeps the physical Size but
			// measures consumption against the limit. Any other value uses physical size for both.
			if (storagePool.SpaceLimitDetermination == 3)
			{
				ulong size = storagePool.SpaceLimit / 1024 / 1024;
				Size = size;
				Usage = consumableSize;
				PhysicalSize = physicalSize;
				// Clamped to 0 because the ulong subtraction would otherwise wrap. Example: limit
				// 100 and remaining 150 give 0.
				if (size < remainingSize)
				{
					ConsumedSize = 0;
				}
				else
				{
					ConsumedSize = size - remainingSize;
				}
			}
			else if (storagePool.SpaceLimitDetermination == 4)
			{
				ulong limitSize = storagePool.SpaceLimit / 1024 / 1024;
				Size = physicalSize;
				Usage = consumableSize;
				PhysicalSize = physicalSize;
				if (limitSize < remainingSize)
				{
					ConsumedSize = 0;
				}
				else
				{
					ConsumedSize = limitSize - remainingSize;
				}
			}
			else
			{
				Size = physicalSize;
				Usage = consumableSize;
				PhysicalSize = physicalSize;
				if (physicalSize < remainingSize)
				{
					ConsumedSize = 0;
				}
				else
				{
					ConsumedSize = physicalSize - remainingSize;
				}
			}
		}

		/// <summary>
		/// Check as Thin Provisioning Pool
		/// </summary>
		/// <param name="storagePool"></param>
		/// <returns></returns>
		internal static bool IsThinPool(StoragePoolObj storagePool)
		{
			foreach (StorageConfigurationCapabilitiesObj storageCapability in storagePool.EnumerateStorageConfigurationCapabilities())
			{
				if (storageCapability.SupportedStorageElementTypeList.Contains(StorageElementType.ThinlyProvisionedPool) == true || storageCapability.SupportedStorageElementTypeList.Contains(StorageElementType.ThinlyProvisionedReferenced) == true)
				{
					return true;
				}
				break;
			}
			foreach (StorageSettingObj storageSetting in storagePool.EnumerateStorageSetting())
			{
				if (storageSetting.ThinProvisionedPoolType != (decimal)ThinProvisionedPoolType.DataPool && storageSetting.ThinProvisionedPoolType != (decimal)ThinProvisionedPoolType.ReferencePool && storageSetting.ThinProvisionedPoolType != (decimal)ThinProvisionedPoolType.MixedPool)
				{
					// The first setting decides: a data, reference or mixed pool type returns
					// true, and anything else stops the setting check.
					break;
				}
				return true;
			}
			// A soft or hard space-limit determination also marks the pool as thin.
			if (storagePool.SpaceLimitDetermination == (decimal)SpaceLimitDetermination.Soft || storagePool.SpaceLimitDetermination == (decimal)SpaceLimitDetermination.Hard)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Processing to return an array of IP addresses as intrinsic.
		/// </summary>
		/// <param name="manager"></param>
		/// <returns></returns>
		internal static System.Net.IPAddress[] GetIPAddressesFromManager(ZenvoNor.Model.Manager manager)
		{
			try
			{
				// A literal IPv4 or IPv6 host is parsed directly, without a DNS lookup. Host names
				// are resolved through DNS.
				if (manager.Url.HostNameType == UriHostNameType.IPv4 || manager.Url.HostNameType == UriHostNameType.IPv6)
				{
					System.Net.IPAddress[] ipaddr = new System.Net.IPAddress[]{ System.Net.IPAddress.Parse(manager.Url.Host) };
					return ipaddr;
				}
				System.Net.IPHostEntry ipent = System.Net.Dns.GetHostEntry(manager.Url.Host);
				return ipent.AddressList;
			}
			catch (Exception ex)
			{
				// Any parse or lookup failure is logged and gives an empty array, so callers must
				// handle zero addresses.
				SmisProviderLog.DebugLog(GetClassName(), DLevel.INFO, string.Format("Convert error. DiskArray.IPAddress({0}).", manager.Url.Host), ex);
				return new System.Net.IPAddress[0];
			}
		}
		#endregion
	}
}
