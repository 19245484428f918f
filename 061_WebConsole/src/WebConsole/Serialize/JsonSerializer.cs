/*
 * Single process-wide wrapper around JavaScriptSerializer, created once when the type initializes,
 * with a length limit read from custom configuration and a TALTANORDataTypeConverter registered.
 * Callers get it through GetInstance and use it for JSON in both directions. The Hashtable
 * overload also adds the current action message under "successmessage" before serializing.
 */
using System;
using System.Web.Script.Serialization;
using System.Collections;
using ZenvoNor.UniversalConnector;
using System.Collections.Generic;
using WebConsole.Web.Util;

namespace WebConsole.Serialize
{
    /// <summary>
    /// Json序列化器
    /// </summary>
    public class JsonSerializer
    {
        /// <summary>
        /// JSON序列化器
        /// </summary>
        private JavaScriptSerializer serializer;

        /// <summary>
        /// 唯一实例
        /// </summary>
        private static JsonSerializer _instance = new JsonSerializer();

        /// <summary>
        /// 构造方法
        /// </summary>
        private JsonSerializer()
        {
            // Runs inside the static field initializer, so if this constructor fails, the first
            // use of the class throws a TypeInitializationException; the fallback given for the
            // length is 2097152 * 3 = 6,291,456 characters.
            serializer = new JavaScriptSerializer();

            // 最大Json文字列長をカスタムコンフィグから取得する
            serializer.MaxJsonLength 
                = CustomConfigManager.Instance.GetIntValue("Common", "JsonSerializer.MaxJsonLength", 2097152 * 3);
            
            // TALTANORData变换器
            var dataConverter = new TALTANORDataTypeConverter();

            // TALTANORData变换器注册
            var list = new List<JavaScriptConverter>();
            list.Add(dataConverter);
            serializer.RegisterConverters(list);
        }

        /// <summary>
        /// 取得唯一实例
        /// </summary>
        /// <returns>唯一实例</returns>
        public static JsonSerializer GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// 序列化Hashtable成Json
        /// </summary>
        /// <param name="hashtable">Hashtable对象</param>
        /// <returns>Json</returns>
        public string ToJson(Hashtable hashtable)
        {
           // The caller's hashtable is changed in place, and Hashtable.Add throws if it already
           // holds the key "successmessage".
           hashtable.Add("successmessage", TALTANORUtility.GetActionMessage());
           // The object cast is required; without it the call would bind to this Hashtable
           // overload again and recurse.
           return ToJson((object)hashtable);
        }

        /// <summary>
        /// 序列化对象成Json
        /// </summary>
        /// <param name="obj">任意对象</param>
        /// <returns>Json</returns>
        public string ToJson(object obj)
        {
            return serializer.Serialize(obj);
        }

        /// <summary>
        /// 反序列化Json成对象
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="jsonString">Json</param>
        /// <returns>对象</returns>
        public T ObjectFromJson<T>(String jsonString)
        {
            // MaxJsonLength also limits input: JavaScriptSerializer rejects a string longer than
            // that limit.
            T result = serializer.Deserialize<T>(jsonString);
            return result;
        }

        /// <summary>
        /// 反序列化Json成对象
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="jsonString">Json</param>
        /// <returns>对象</returns>
        public T[] ArrayFromJson<T>(String jsonString)
        {
            T[] result = serializer.Deserialize<T[]>(jsonString);
            return result;
        }
    }
}
