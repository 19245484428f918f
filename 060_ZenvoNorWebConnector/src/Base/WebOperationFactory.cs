/*
 * Finds and builds, for each request, the class that implements operation interface T for the
 * client's API version. Create<T> takes the version from the request header or the configured
 * default, then looks for a cached constructor keyed by version, T and constructor argument types.
 * On a miss it scans this assembly for concrete types assignable to T whose
 * SupportedVersionAttribute range holds the version, and picks the constructor matching the
 * argument types. Resolved constructors live in one static dictionary shared by all threads. A
 * missing implementation or constructor is logged and raised as HttpMethodNotAllowedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel.Web;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logger;
using ZenvoNor.WebConnector.Utils;

namespace ZenvoNor.WebConnector.Base
{
    internal static class WebOperationFactory
    {
        /// <summary>
        /// Dictionary key for a resolved constructor; two keys are equal when ApiVersion, Type and
        /// the ArgTypes sequence match element by element, so separate arrays holding the same
        /// types hit the same entry.
        /// </summary>
        internal class CacheKey
        {
            public ApiVersion ApiVersion { get; set; }
            public Type Type { get; set; }
            public Type[] ArgTypes { get; set; }

            public override bool Equals(object obj)
            {
                // Requiring the exact runtime type means an instance of a derived class never
                // compares equal to a plain CacheKey.
                if (obj == null || obj.GetType() != this.GetType()) return false;
                var other = (CacheKey)obj;

                if (other.ApiVersion != this.ApiVersion || other.Type != this.Type) return false;

                // A null ArgTypes equals only another null; an empty array and null are different
                // keys.
                if (other.ArgTypes == null && this.ArgTypes == null) return true;
                if (other.ArgTypes == null || this.ArgTypes == null) return false;

                if (other.ArgTypes.Length != this.ArgTypes.Length) return false;

                // The comparison is positional: (string, int) and (int, string) are different
                // keys.
                for (int i = 0; i < other.ArgTypes.Length; i++)
                {
                    if (other.ArgTypes[i] != this.ArgTypes[i]) return false;
                }

                return true;
            }

            public override int GetHashCode()
            {
                // XOR of the parts ignores argument order, so (string, int) and (int, string) hash
                // alike and only Equals tells them apart; equal keys still always give equal
                // hashes, as the Dictionary requires.
                int retHash = this.ApiVersion.GetHashCode() ^ this.Type.GetHashCode();
                if (this.ArgTypes != null)
                {
                    foreach (var argType in this.ArgTypes)
                    {
                        retHash ^= argType.GetHashCode();
                    }
                }
                return retHash;
            }

            public override string ToString()
            {
                // ArgTypes is left out of the text, so keys that differ only in constructor
                // arguments log the same.
                return string.Format("({0}, {1})", this.ApiVersion, this.Type);
            }
        }

        /// <summary>
        /// Plain Dictionary; every read and write is done while holding a lock on the dictionary
        /// itself.
        /// </summary>
        private static Dictionary<CacheKey, ConstructorInfo> WebOperationCache = new Dictionary<CacheKey, ConstructorInfo>();
        private static ILogger logger = LogManager.Default.Get();

        /// <summary>
        /// <para>T型型のクラスをAPIバージョン情報に応じて作成する。</para>
        /// <para>対象クラスに、サポートするAPIバージョンを示すSupportedVersionAttribute属性を定義する。</para>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T Create<T>() where T : IWebOperation
        {
            // Empty type and argument arrays select T's public parameterless constructor.
            return Create<T>(new Type[0], new object[0]);
        }

        /// <summary>
        /// <para>T型型のクラスをAPIバージョン情報に応じて作成する。</para>
        /// <para>対象クラスに、サポートするAPIバージョンを示すSupportedVersionAttribute属性を定義する。</para>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="argTypes">コンストラクタの引数タイプの配列</param>
        /// <param name="args">コンストラクタの引数の配列</param>
        /// <returns></returns>
        public static T Create<T>(Type[] argTypes, object[] args) where T : IWebOperation
        {
            Config.Default.ReloadFuture();

            var ver = GetClientApiVersion();

            var key = new CacheKey() { ApiVersion = ver, Type = typeof(T), ArgTypes = argTypes };
            ConstructorInfo constructor;
            // The lock covers only the lookup and the later store, not the resolution between
            // them. Two concurrent misses on one key may both resolve, and the second store
            // overwrites the entry for that same key.
            lock (WebOperationCache) constructor = WebOperationCache.SafeGetValue(key);
            if (constructor == null)
            {
                // Throws when no class fits the version; nothing is cached then, so the next call
                // scans again.
                var type = GetImpl(typeof(T), ver);

                constructor = GetConstructor(type, argTypes);

                lock (WebOperationCache) WebOperationCache[key] = constructor;

                logger.Debug("WebOperation.Create: {0} => {1}", key, type);
            }

            // args must match argTypes in count and order, because the key records only the types.
            // Reflection wraps exceptions from the constructor in TargetInvocationException. The
            // cast holds because GetImpls only admits types assignable to T.
            return (T)constructor.Invoke(args);
        }

        /// <summary>
        /// 指定した型の指定した引数型のコンストラクタを取得する。
        /// </summary>
        /// <param name="t">目的の型</param>
        /// <param name="argTypes">引数型の配列</param>
        /// <returns></returns>
        internal static ConstructorInfo GetConstructor(Type t, Type[] argTypes)
        {
            // Type.GetConstructor(Type[]) matches only public instance constructors whose
            // parameter types fit argTypes; any other constructor gives null.
            var constructor = t.GetConstructor(argTypes);
            if (constructor == null)
            {
                logger.Error("Constructor not found for {0}: args=[{1}]", t, argTypes.Select(e => e.ToString()).Join(", "));
                // A missing constructor reaches the client the same way as a missing
                // implementation.
                throw new HttpMethodNotAllowedException("Method not allowed.");
            }

            return constructor;
        }

        /// <summary>
        /// 指定した型と指定したバージョンに該当するインターフェースの実装クラスを取得する。
        /// </summary>
        /// <param name="type">目的の型</param>
        /// <param name="ver">指定したバージョン</param>
        /// <returns></returns>
        internal static Type GetImpl(Type type, ApiVersion ver)
        {
            List<Type> impls = new List<Type>();

            // 全ての実装型を取得する。
            var types = GetImpls(type);

            // バージョン情報クラス属性でバージョンを絞り込む
            foreach (var t in types)
            {
                // Types without SupportedVersionAttribute are skipped even when they implement the
                // interface.
                var verInfo = SupportedVersionAttribute.Find(t);
                // Both bounds are inclusive, so a class whose MinApiVersion equals its
                // MaxApiVersion serves exactly that one version.
                if (verInfo != null
                    && verInfo.MinApiVersion <= ver && ver <= verInfo.MaxApiVersion)
                {
                    impls.Add(t);
                }
            }
            // Overlapping version ranges are logged with each candidate's bounds, but the request
            // does not fail.
            if (impls.Count > 1)
            {
                logger.Error("Too many implementation classes for {0}: {1} (API Version: request='{2}', default='{3}')",
                    ver, type,
                    WcfUtils.GetHttpHeader(Constants.TaltanorApiVersionHeader),
                    Config.Default.DefaultApiVersion);
                foreach (var impl in impls)
                {
                    var ia = SupportedVersionAttribute.Find(impl);
                    logger.Error("  Impl class={0}, Min={1}, Max={2}", impl, ia.MinApiVersion, ia.MaxApiVersion);
                }
            }
            // With several candidates, the first in GetTypes order wins, and the code does not
            // control that order.
            if (impls.Count > 0)
            {
                // 絞り込んだ最初の適用型クラスを取得して終了する。
                return impls.First();
            }

            logger.Error("Implementation class not found for {0}: {1} (API Version: request='{2}', default='{3}')",
                ver, type,
                WcfUtils.GetHttpHeader(Constants.TaltanorApiVersionHeader),
                Config.Default.DefaultApiVersion);
            throw new HttpMethodNotAllowedException("Method not allowed.");
        }

        /// <summary>
        /// 指定した型の実装クラスを配列で取得する。
        /// </summary>
        /// <param name="type">目的の型</param>
        /// <returns></returns>
        internal static Type[] GetImpls(Type type)
        {
            List<Type> types = new List<Type>();

            // Only the assembly that holds this code is searched.
            var curAsm = Assembly.GetExecutingAssembly();

            // 全ての実装型を取得する。
            foreach (var t in curAsm.GetTypes())
            {
                // Interfaces report IsAbstract, so only concrete classes are kept; the requested
                // type itself counts if it is a concrete class.
                if (!t.IsAbstract && type.IsAssignableFrom(t))
                {
                    types.Add(t);
                }
            }
            if (types.Count == 0)
            {
                logger.Error("Implementation class not found: {0}", type);
                throw new HttpMethodNotAllowedException("Method not allowed.");
            }

            return types.ToArray();
        }

        /// <summary>
        /// TaltanorApiVersionヘッダがあればそれを、なければ初期値を返す。
        /// </summary>
        /// <returns></returns>
        internal static ApiVersion GetClientApiVersion()
        {
            string verValue = WcfUtils.GetHttpHeader(Constants.TaltanorApiVersionHeader);
            // A missing or empty header uses the configured default; any other value is passed to
            // ToApiVersion as is.
            if (string.IsNullOrEmpty(verValue))
            {
                return Config.Default.DefaultApiVersion;
            }
            return verValue.ToApiVersion();
        }
    }
}
