/*
 * Marks an API operation class with the lowest and highest ApiVersion it is declared for. Find
 * reads that mark from a type, and Get reads it from an instance. The lookup ignores inherited
 * attributes, so a subclass without its own attribute makes Get throw even when its base class
 * carries one.
 */
namespace ZenvoNor.WebConnector.Base
{
    using System;

    /// <summary>
    /// Attributeによる前方互換対応用のVersion指定属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal class SupportedVersionAttribute : Attribute
    {
        /// <summary>
        /// Attribute検索.
        /// </summary>
        internal static SupportedVersionAttribute Find(Type t)
        {
            // The false argument limits the search to attributes declared on t itself.
            var attrs = t.GetCustomAttributes(typeof(SupportedVersionAttribute), false);
            foreach (var e in attrs)
            {
                // The first matching attribute is returned; AttributeUsage leaves AllowMultiple
                // off, so a class can carry only one.
                if ( e is SupportedVersionAttribute )
                {
                    return (SupportedVersionAttribute)e;
                }
            }
            return null;
        }

        /// <summary>
        /// Attribute取得
        /// </summary>
        internal static SupportedVersionAttribute Get(object obj)
        {
            // A null obj would fail here before the attribute check.
            var attr = Find(obj.GetType());
            if ( attr == null )
            {
                throw new ArgumentException(string.Format("SupportedVersionAttribute not found: {0}", obj));
            }
            return attr;
        }

        /// <summary>
        /// 最小対応ApiVersion 
        /// </summary>
        public ApiVersion MinApiVersion { get; set; }

        /// <summary>
        /// 最大対応ApiVersion 
        /// </summary>
        public ApiVersion MaxApiVersion { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="minApiVersion">最小対応ApiVersion</param>
        /// <param name="maxApiVersion">最大対応ApiVersion</param>
        internal SupportedVersionAttribute(ApiVersion minApiVersion, ApiVersion maxApiVersion)
        {
            // The constructor stores both bounds as given and does not check their order.
            this.MinApiVersion = minApiVersion;
            this.MaxApiVersion = maxApiVersion;
        }
    }
}
