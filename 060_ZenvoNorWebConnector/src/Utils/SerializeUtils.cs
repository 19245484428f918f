/*
 * Converts objects through DataContract serialization: Copy writes a TSource and reads it back as
 * a TResult, and ToJson renders an object as JSON text.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace ZenvoNor.WebConnector.Utils {
    public static class SerializeUtils {
        public static TResult Copy<TSource, TResult>(TSource src)
            where TSource : class
            where TResult : class {
            if (src == null)
                return null;
            var srcSer = new DataContractSerializer(typeof (TSource));
            // The copy succeeds only when the data contract name and namespace of TResult match
            // those of TSource; otherwise ReadObject throws SerializationException.
            var dstSer = new DataContractSerializer(typeof (TResult));
            var st = new MemoryStream();
            srcSer.WriteObject(st, src);
            st.Position = 0;
            var dst = (TResult) dstSer.ReadObject(st);
            return dst;
        }

        public static string ToJson<T>(T obj) {
            if (obj == null)
                return null;
            var dcjsonSer = new DataContractJsonSerializer(typeof (T));
            var stream = new MemoryStream();
            dcjsonSer.WriteObject(stream, obj);
            stream.Position = 0;
            // The JSON serializer writes UTF-8, which StreamReader reads by default.
            var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }
    }
}
