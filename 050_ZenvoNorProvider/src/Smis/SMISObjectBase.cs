/*
 * Maps CIM instances onto typed SMI-S objects through the definition table in
 * SmisProvider.DefineParameter. Enumerate and the Get overloads resolve a definition from the
 * namespace, the requested class and the instance's class. They then create the configured .NET
 * type, store the client, namespace and instance on it, and copy each defined property into a
 * public field by reflection through SetValue and ConvertByRadix. GetInstance fetches one instance
 * by name before converting it. The AssociatorsOf methods start from the object's own InstanceName
 * or Instance, so they need an object built by Get with its Client set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ZenvoNor.WBEM;
using ZenvoNor.WBEM.Storage;
using System.Text.RegularExpressions;

namespace ZenvoNor.Provider.Smis
{
	public abstract class SMISObjectBase : ICIMObject
	{
		public static string CIM_RETURN_SUCCESS = "0";
		public static string CIM_RETURN_JOBSTART = "4096";
		public abstract string CIM_CLASS_NAME { get; }
		public WbemStorageClient Client;
		public INSTANCE Instance;
		public INSTANCENAME InstanceName;
		public string Namespace;

		public delegate void WatcherCallback(WbemStorageClient client, CIM response);

		/// <summary>
		/// プロバイダーの定義ファイルから情報を生成します
		/// </summary>
		public static IEnumerable<T> Enumerate<T>(WbemStorageClient client, string className, List<INSTANCEPATH> instancepaths) where T : SMISObjectBase, new()
		{
			// Runs lazily through yield, so each instance is converted, and any definition error
			// is thrown, only when the caller reaches it.
			foreach (var path in instancepaths)
			{
				yield return Get<T>(client, className, path);
			}
		}

		public static IEnumerable<T> Enumerate<T>(WbemStorageClient client, string className, List<INSTANCE> instances) where T : SMISObjectBase, new()
		{
			foreach (var ins in instances)
			{
				yield return Get<T>(client, className, ins);
			}
		}

		public static T Get<T>(WbemStorageClient client, string className, INSTANCEPATH instancepath) where T : SMISObjectBase, new()
		{
			// Takes the namespace from the instance path rather than from the client, so the
			// definition lookup uses the namespace the instance came from.
			return Get<T>(client, instancepath.NAMESPACEPATH.ToString(), className, instancepath._Instance);
		}

		public static T Get<T>(WbemStorageClient client, string className, INSTANCE instance) where T : SMISObjectBase, new()
		{
			// A plain instance carries no path, so the client's current namespace is used for the
			// definition lookup.
			return Get<T>(client, client.CIMNameSpace, className, instance);
		}

		public static T Get<T>(WbemStorageClient client, string nameSpace, string className, INSTANCE instance) where T : SMISObjectBase, new()
		{
			CIMClassDefinition objDef = null;
			// The most specific key is tried first, e.g. "ns:CIM_NetworkPort:Vendor_Port", then
			// the class-only key ":CIM_NetworkPort:". With neither present, the error is logged
			// and an exception is thrown.
			if (SmisProvider.DefineParameter.ContainsKey(string.Format("{0}:{1}:{2}", nameSpace, className, instance._ClassName)))
			{
				objDef = SmisProvider.DefineParameter[string.Format("{0}:{1}:{2}", nameSpace, className, instance._ClassName)];
			}
			else if (SmisProvider.DefineParameter.ContainsKey(string.Format(":{0}:", className)))
			{
				objDef = SmisProvider.DefineParameter[string.Format(":{0}:", className)];
			}
			else
			{
				SmisProviderLog.DebugLog(SmisUtility.GetMethodName(),
					DLevel.ERROR, string.Format("Translation Data does not found. [{0}:{1}:{2}]",
					client.CIMNameSpace, className, instance._ClassName));
				throw new Exception(string.Format("Translation Data does not found. [{0}:{1}:{2}]",
					client.CIMNameSpace, className, instance._ClassName));
			}

			Type targetType = Type.GetType(objDef.ObjectName);
			// 取得したオブジェクトとT型が一致するのかチェックする。
			bool target_ret = false;
			// Walks the configured type and its base classes; T may be that type or any ancestor
			// of it, so a definition can name a derived class to be returned as T.
			Type jdTypeInfo = targetType;
			do
			{
				if (jdTypeInfo.Equals(typeof(T))) { target_ret = true; break; }
				jdTypeInfo = jdTypeInfo.BaseType;
			} while (jdTypeInfo != null);

			T obj = null;
			if (target_ret)
			{
				obj = (T)Activator.CreateInstance(targetType);

			}
			else
			{
				SmisProviderLog.DebugLog(SmisUtility.GetMethodName(),
					DLevel.ERROR, string.Format("Specified ObjectName was unmatch. [ObjectName:{0}][CIM_ClassName:{1}]",
					objDef.ObjectName, objDef.ClassName));
				throw new Exception(string.Format("Specified ObjectName was unmatch. [ObjectName:{0}][CIM_ClassName:{1}]",
					objDef.ObjectName, objDef.ClassName));
			}

			// The instance and its name are kept so that the AssociatorsOf methods can query
			// related objects later.
			obj.Client = client;
			obj.Namespace = nameSpace;
			obj.Instance = instance;
			obj.InstanceName = instance._InstanceName;

			// With no property definitions, the object keeps only these references and its default
			// field values.
			if (objDef.CIMPropertyDefinition == null)
				return obj;

			foreach (CIMPropertyDefinition propDef in objDef.CIMPropertyDefinition)
			{
				SetValue(obj, instance._Properties, propDef);
			}

			return obj;
		}

		public static T GetInstance<T>(WbemStorageClient client, object instanceName) where T : SMISObjectBase, new()
		{
			// A null or empty name returns null without querying the client.
			if (instanceName == null)
				return null;
			if (instanceName is string && string.IsNullOrEmpty((string)instanceName))
				return null;
			var ret = client.GetInstance((instanceName is INSTANCENAME) ? (INSTANCENAME)instanceName : new INSTANCENAME((string)instanceName));

			// A throwaway T supplies the CIM class name, because CIM_CLASS_NAME is an instance
			// member; the new() constraint makes this possible.
			T dmm = new T();
			return Get<T>(client, dmm.CIM_CLASS_NAME, ret);
		}

		public IEnumerable<T> AssociatorsOf<T>(string assocClassName, string relatedClassName) where T : SMISObjectBase, new()
		{
			// Builds an associators query from this object's InstanceName, narrowed by the
			// association and result classes; the result class name also selects the definition.
			var param = new ParamSettingsForAssoc(InstanceName);
			param.AssocClass = new CLASSNAME(assocClassName);
			param.ResultClass = new CLASSNAME(relatedClassName);
			return Enumerate<T>(this.Client, relatedClassName, Client.Associators(param));
		}

		public IEnumerable<T> AssociatorsOf<T>(string cimName, ElementList elements) where T : SMISObjectBase, new()
		{
			// Resolves related instances from the stored Instance through the client's element
			// relations instead of an associators query.
			return Enumerate<T>(this.Client, cimName, WbemStorageUtility.GetInstanceList(Client, Instance, elements));
		}

		protected static void SetValue(object obj, PropertyList valueList, CIMPropertyDefinition propDef)
		{
			if (obj == null)
				return;

			Type jdType = obj.GetType();
			// GetField with only a name finds public fields, so a definition that names a property
			// or a non-public member throws here.
			FieldInfo field = jdType.GetField(propDef.FieldName);
			if (field == null)
			{
				SmisProviderLog.DebugLog(SmisUtility.GetMethodName(),
					DLevel.ERROR, string.Format("Specified FieldName does not exist. [Type:{0}][FieldName:{1}]",
					jdType.FullName, propDef.FieldName));
				throw new Exception(string.Format("Specified FieldName does not exist. [Type:{0}][FieldName:{1}]",
					jdType.FullName, propDef.FieldName));
			}

			// A direct mapping is used when the CIM property is present. Non-string fields skip
			// empty values and keep their defaults, while string fields still receive them.
			if (propDef.PropertyName != null && valueList.Contains(propDef.PropertyName))
			{
				string strValue = valueList[propDef.PropertyName].ConvertToString();

				// 文字列の場合はValuMapにリソースが含まれている場合エラー判定になるためnullでも処理を続けなければならない。
				if (field.FieldType != typeof(string) && string.IsNullOrEmpty(strValue))
					return;
				var ret = ConvertByRadix(field.FieldType, strValue, propDef.FromBase);
				field.SetValue(obj, ret);
				return;
			}
			else if (propDef.FormatString != null)
			{
				// One argument is built per Param, in order, so {0}, {1} in FormatString refer to
				// the Params by position; a missing property contributes an empty string.
				List<object> formatValues = new List<object>();
				foreach (Param p in propDef.Param)
				{
					if (!valueList.Contains(p.Value))
					{
						formatValues.Add("");
					}
					else if (!string.IsNullOrEmpty(p.regex))
					{
						var reg = new Regex(p.regex);

						// A null property value is matched as empty text, and the matched text,
						// which is empty when the pattern does not match, becomes the argument.
						var match = reg.Match(valueList[p.Value]._Value ?? "");

						if (match != null)
						{
							formatValues.Add(match.Value);
						}
						else
						{
							formatValues.Add("");
						}
					}
					else
					{
						formatValues.Add(valueList[p.Value]._Value);
					}
				}
				var formatstr = string.Format(propDef.FormatString, formatValues.ToArray());
				var ret = ConvertByRadix(field.FieldType, formatstr, propDef.FromBase);
				field.SetValue(obj, ret);
				return;
			}
			else
			{
				// With neither a present property nor a format string, Nullable fields are reset
				// to null and any other field keeps its current value.
				Type fieldType = field.FieldType;
				if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(Nullable<>))
				{
					field.SetValue(obj, null);
				}
			}
		}

		/// <summary>
		/// 基数変換を行う
		/// </summary>
		private static object ConvertByRadix(Type t, object value, int? fromBase)
		{
			// t が Nullable<> なのかチェックする
			bool target_ret = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>);

			// Nullable<> だったら　内部の型を取る
			Type real_t = target_ret ? Nullable.GetUnderlyingType(t) : t;

			// Nullable<> でnullの場合は何も変換しない
			if (target_ret && (value == null))
			{
				// A null value for a Nullable field stays null instead of reaching Convert.
				return null;
			}
			else if (!fromBase.HasValue)
			{
				// Without FromBase, Convert.ChangeType handles the value, e.g. "42" to Int32 gives
				// 42. With FromBase, the integer branches below parse in that base, e.g. "1F" with
				// base 16 gives 31, and other types ignore the base.
				return Convert.ChangeType(value, real_t);
			}
			else if (real_t == typeof(Byte))
				return Convert.ToByte(value.ToString(), fromBase.Value);
			else if (real_t == typeof(Int16))
				return Convert.ToInt16(value.ToString(), fromBase.Value);
			else if (real_t == typeof(Int32))
				return Convert.ToInt32(value.ToString(), fromBase.Value);
			else if (real_t == typeof(Int64))
				return Convert.ToInt64(value.ToString(), fromBase.Value);
			else if (real_t == typeof(SByte))
				return Convert.ToSByte(value.ToString(), fromBase.Value);
			else if (real_t == typeof(UInt16))
				return Convert.ToUInt16(value.ToString(), fromBase.Value);
			else if (real_t == typeof(UInt32))
				return Convert.ToUInt32(value.ToString(), fromBase.Value);
			else if (real_t == typeof(UInt64))
				return Convert.ToUInt64(value.ToString(), fromBase.Value);
			else
				return Convert.ChangeType(value, real_t);
		}
	}
}
