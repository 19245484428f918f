/*
 * Converts objects to and from the dictionaries that JavaScriptSerializer works with, for types
 * deriving from the empty TALTANORDataType class and for TALTANORException. Serialize reflects
 * over public properties and keeps only those marked [Serialize(true)]. It also drops nulls, empty
 * strings and false booleans, so a reader must treat a missing key as the default. Deserialize
 * either rebuilds a TALTANORException from its ErrorCode and Message entries, or creates the
 * target type through its parameterless constructor and copies in the matching marked properties.
 * Values whose runtime type does not fit the property are converted first. SerializeAttribute
 * carries the per-property flag that both directions read.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Reflection;
using System.Collections;

using WebConsole.Web.Util;

namespace WebConsole.Serialize
{
    /// <summary>
    /// WebSSC类的基类
    /// </summary>
    public class TALTANORDataType
    {
        
    }

    /// <summary>
    /// 序列化/反序列化自定义类使用的转换类
    /// </summary>
    public class TALTANORDataTypeConverter : JavaScriptConverter
    {
        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="obj">需要转换的对象</param>
        /// <param name="serializer">JavaScript转换器</param>
        /// <returns>存放字段和字段值的字典对象</returns>
        public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
        {
            // 用来存放序列化后的Json对象
            IDictionary<string, object> jsonData = new Dictionary<string, object>();
            // 获取对象类的所有属性
            PropertyInfo[] ps = obj.GetType().GetProperties();
            // GetProperties returns an empty array rather than null when there are no public
            // properties, so such an object yields an empty dictionary.
            if (ps != null)
            {
                foreach (PropertyInfo p in ps)
                {
                    // 只有带Serialize属性的字段才进行转换
                    Attribute attr = Attribute.GetCustomAttribute(p, typeof(SerializeAttribute));
                    // A property without the attribute, or marked Serialize(false), is left out of
                    // the output entirely.
                    if (attr != null && ((SerializeAttribute)attr).IsSerialization)
                    {
                        object value = p.GetValue(obj, null);
                        // 判断JsonData中是否存放否定的属性，JsonData中只存放有值的属性
                        if (value != null)
                        {
                            Type type = value.GetType();
                            // 对null对象判断处理，只有值不为null字段才放入jsonData中
                            if (type.Name == "String")
                            {
                                // A string is written only when it has at least one character, so
                                // an empty Formula produces no Formula key at all.
                                if (!String.IsNullOrEmpty(value as String))
                                {
                                    jsonData.Add(p.Name, value);
                                }
                            }
                            else if (type.Name == "Boolean")
                            {
                                // A Boolean is written only when true, so after a round trip false
                                // and an absent key both leave a bool property at false.
                                if ((Boolean)value)
                                {
                                    jsonData.Add(p.Name, value);
                                }
                            }
                            else
                            {
                                // Other values, including numeric zero and nested objects or
                                // arrays, are added unchanged, and the serializer processes them
                                // further.
                                jsonData.Add(p.Name, value);
                            }
                        }
                    }
                }
            }

            return jsonData;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="dictionary">存放字段和字段值的字典对象</param>
        /// <param name="type">需要转换的类</param>
        /// <param name="serializer">JavaScript转换器</param>
        /// <returns>反序列号后的类实例</returns>
        public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
        {
            // 如果需要转换的对象为SSCException类型，需要特别进行处理
            if (type.Name.Equals(typeof(TALTANORException).Name))
            {
                String errorCode = null;
                String message = null;
                // 如果字典中包含ErrorCode的词条，则对其进行处理
                if (dictionary.ContainsKey("ErrorCode"))
                {
                    // "as String" gives null for a non-string entry, which sends the code into the
                    // message-only branch below.
                    errorCode = dictionary["ErrorCode"] as String;

                }

                if (dictionary.ContainsKey("Message"))
                {
                    message = dictionary["Message"] as String;
                }

                TALTANORException exception = null;
                // A non-empty ErrorCode takes precedence and Message is not passed on. For
                // example, {ErrorCode:"E1", Message:"x"} gives an exception whose ErrorCode is E1,
                // built with the parameterless constructor.
                if (String.IsNullOrEmpty(errorCode))
                {
                    exception = new TALTANORException(message);
                }
                else
                {
                    exception = new TALTANORException();
                    exception.ErrorCode = errorCode;
                }
                return exception;
            }
            // 判断需要转换的类是不是继承自SSCDataType
            else if (typeof(TALTANORDataType).IsAssignableFrom(type))
            {
                // 创建需要转换的类的实例
                object newObj = Activator.CreateInstance(type);
                // 获取对象类的所有属性
                PropertyInfo[] ps = type.GetProperties();

                if (ps != null)
                {
                    foreach (PropertyInfo p in ps)
                    {
                        // 只有带Serialize属性的字段才进行转换
                        Attribute attr = Attribute.GetCustomAttribute(p, typeof(SerializeAttribute));
                        // This is the same attribute filter Serialize uses, so a property is
                        // written and read back only when it is marked Serialize(true).
                        if (attr != null && ((SerializeAttribute)attr).IsSerialization)
                        {
                            // 如果字典中包含指定词条，则对其进行处理
                            if (dictionary.ContainsKey(p.Name))
                            {
                                // A parsed value whose runtime type does not fit the property type
                                // is first converted to that type by the serializer.
                                object value = dictionary[p.Name];
                                // For example, an int parsed from JSON into a long property, or a
                                // nested dictionary into a TALTANORDataType-typed property, goes
                                // through ConvertToType. That call can come back into this
                                // converter for the nested object.
                                if (value != null && !p.PropertyType.IsInstanceOfType(value))
                                {
                                    value = serializer.ConvertToType(value, p.PropertyType);
                                }
                                // Keys absent from the dictionary leave the property at whatever
                                // value the constructor gave it.
                                p.SetValue(newObj, value, null);
                            }
                        }
                    }
                }
                return newObj;
            }
            else
            {
                // Types that are neither TALTANORException nor TALTANORDataType-derived yield null.
                return null;
            }
        }

        /// <summary>
        /// 支持的类型，这里支持SSCDataType和WebTALTANOR_Exception类型
        /// </summary>
        public override IEnumerable<Type> SupportedTypes
        {
            get
            {
                // The list names the two base types this converter declares to the serializer.
                // Deserialize's own checks decide how each requested type is actually built.
                List<Type> sTypes = new List<Type>();
                sTypes.Add(typeof(TALTANORDataType));
                sTypes.Add(typeof(TALTANORException));
                return sTypes;
            }
        }
    }

    /// <summary>
    /// WebSSC类中需要序列化或反序列化的字段需要使用Serialize属性指定
    /// </summary>
    public class SerializeAttribute : Attribute
    {
        // 用来指定字段是否需要进行转换
        /// <summary>
        /// 是否进行序列化/反序列化处理
        /// </summary>
        private bool isSerialization;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="isSerialization">是否进行序列化/反序列化处理</param>
        public SerializeAttribute(bool isSerialization)
        {
            // The constructor assigns through the property, so the flag can also be read or
            // changed later via IsSerialization.
            this.IsSerialization = isSerialization;
        }

        /// <summary>
        /// 是否进行转换
        /// </summary>
        public bool IsSerialization
        {
            get { return isSerialization; }
            set { isSerialization = value; }
        }
    }
}
