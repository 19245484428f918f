/*
 * Static helpers around the VimApi SDK. They parse datastore paths of the form "[datastore]
 * folder/file.ext" and set the HTTP connection limit for a service URL. They also resolve VimApi
 * types by name through reflection, so callers can turn type-name strings into instances. Device
 * names that carry the "vim.vm.device." prefix are normalized before lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;

using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	public static class SdkUtils
	{
		public static readonly Assembly VimApiAssembly = Assembly.GetAssembly(typeof(VimApi.ManagedObjectReference));

		public static string VimApiNamesapce = "urn:vim25";

		public const string VmDevicePrefix = "vim.vm.device.";

		/// <summary>
		/// Each pattern captures datastore, folder and file name, and the greedy folder group takes
		/// everything up to the last slash: "[ds1] a/b/vm.vmx" gives ds1, a/b and vm.vmx. A path
		/// with no folder, such as "[ds1] vm.vmx", does not match.
		/// </summary>
		private static Regex regVMX = new Regex(@"\[(?<ds>.+)\] (?<vmPath>.+)/(?<vmName>.+\.vmx)");
		private static Regex regVMTX = new Regex(@"\[(?<ds>.+)\] (?<vmPath>.+)/(?<vmName>.+\.vmtx)");
		private static Regex regVMDK = new Regex(@"\[(?<ds>.+)\] (?<vmPath>.+)/(?<vmName>.+\.vmdk)");

		public static string[] GetVmxPath(string VmxPath)
		{
			return GetDatastorePath(regVMX, VmxPath);
		}

		public static string[] GetVmtxPath(string VmtxPath)
		{
			return GetDatastorePath(regVMTX, VmtxPath);
		}

		public static string[] GetVmdkPath(string VmdkPath)
		{
			return GetDatastorePath(regVMDK, VmdkPath);
		}

		public static string[] GetDatastorePath(Regex regex, string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			// When there is no match, every group Value is empty, so the checks below return null
			// rather than a partial array.
			var match = regex.Match(path);
			var ds = match.Groups["ds"].Value;
			var vmPath = match.Groups["vmPath"].Value;
			var vmName = match.Groups["vmName"].Value;

			if (string.IsNullOrEmpty(ds) || string.IsNullOrEmpty(vmPath) || string.IsNullOrEmpty(vmName))
			{
				return null;
			}
			return new string[] 
			{
				ds,
				vmPath,
				vmName
			};
		}

		/// <summary>
		/// SetConnectionLimit
		/// </summary>
		public static void SetConnectionLimit(Uri url)
		{
			// The default is 8; a zero or negative registry value leaves the ServicePoint's
			// existing limit unchanged.
			int connectionLimit = RegistryUtility.TryGetDword("MaxConnectionLimit", 8);
			if (connectionLimit > 0)
			{
				ServicePoint sp = ServicePointManager.FindServicePoint(url);
				sp.ConnectionLimit = connectionLimit;
			}
		}

		/// <summary>
		/// 指定した名前の型情報を取得する(T を継承していない場合は null を返す)
		/// </summary>
		/// <typeparam name="T">VimApi における型階層の構造</typeparam>
		/// <param name="name">型名</param>
		/// <returns>指定した名前の型情報、対応した型を発見できなかった場合は null</returns>
		public static Type GetType<T>(this string name) where T : class
		{
			if (String.IsNullOrWhiteSpace(name))
			{
				return null;
			}

			// Lookup stays inside the VimApi namespace of the SDK assembly, so "VirtualDisk"
			// resolves as "VimApi.VirtualDisk".
			var fullName = String.Format("VimApi.{0}", name);
			var type = SdkUtils.VimApiAssembly.GetType(fullName);
			if (type == null)
			{
				return null;
			}

			if (type.EqualsOrIsSubclassOf<T>())
			{
				return type;
			}

			return null;
		}

		public static IEnumerable<Type> GetTypes<T>()
		{
			return VimApiAssembly.GetTypes().Where(t => t.EqualsOrIsSubclassOf<T>());
		}

		/// <summary>
		/// 指定した名前の型情報を取得する(T を継承していない場合は null を返す)
		/// 指定されたデバイス名が vim.vm.device. で始まる場合はプレフィックスを除いた名前に変換する
		/// </summary>
		/// <typeparam name="T">VimApi における型階層の構造</typeparam>
		/// <param name="name">型名</param>
		/// <returns>指定した名前の型情報、対応した型を発見できなかった場合は null</returns>
		public static Type GetDeviceType<T>(this string name) where T : VirtualDevice
		{
			if (String.IsNullOrWhiteSpace(name))
			{
				return null;
			}

			if (name.StartsWith(VmDevicePrefix))
			{
				// Replace removes every occurrence of the prefix, and "vim.vm.device.VirtualDisk"
				// becomes "VirtualDisk".
				name = name.Replace(VmDevicePrefix, "");
			}

			return GetType<T>(name);
		}

		/// <summary>
		/// 指定したタイプのインスタンスを生成する(T を継承していない場合は null を返す)
		/// </summary>
		/// <typeparam name="T">VimApi における型階層の構造</typeparam>
		/// <param name="type">存在する型情報</param>
		/// <returns>指定した型のインスタンス、引数無しのコンストラクタを発見できなかった場合は null</returns>
		public static T GetObject<T>(Type type) where T : class
		{
			if (type == null)
			{
				return null;
			}
			if (type.EqualsOrIsSubclassOf(typeof(T)) == false)
			{
				return null;
			}

			// Only a public parameterless constructor is found; a type without one yields null
			// instead of throwing.
			var constructor = type.GetConstructor(new Type[] { });
			if (constructor == null)
			{
				return null;
			}
			return constructor.Invoke(new object[] { }) as T;
		}
	}
}
