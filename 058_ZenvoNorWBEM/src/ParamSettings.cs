/*
 * Holds the optional parameters of the WBEM intrinsic operations and flattens them into
 * IPARAMVALUE arrays through explicit conversion operators. The abstract base keeps the target
 * path in ObjectName, plus the flags and property list that all four operation kinds share. Each
 * subclass views ObjectName through a typed ClassName or InstanceName property and adds its own
 * options. A caller builds a settings object, sets what it needs, then casts it to IPARAMVALUE[].
 * Null flags, null classes, empty strings and an empty PropertyList are left out of the array, so
 * mostly only values that were set reach the request.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZenvoNor.WBEM
{
    /// <summary>
    /// WBEM 操作メソッドに付属するパラメータ設定要求。
    /// </summary>
    public abstract class ParamSettings
    {
        /// <summary>
        /// CimObjectPath です。
        /// </summary>
        public IModelPath ObjectName { get; set; }

        /// <summary>
        /// クォリファイア要素の取得（設定）、または取得に失敗した場合の代替値を取得（設定）します。
        /// クォリファイア要素の値に "0" / "false" を指定しても、クォリファイアは取得されませんので、ご注意ください。
        /// </summary>
        public Nullable<bool> IncludeQualifiers { get; set; }

        /// <summary>
        /// クラスオリジン要素の取得（設定）、または取得に失敗した場合の代替値を取得（設定）します。
        /// クラスオリジン要素の値に "0" / "false" を指定しても、クラスオリジンは取得されませんので、ご注意ください。
        /// </summary>
        public Nullable<bool> IncludeClassOrigin { get; set; }

        /// <summary>
        /// プロパティリストの取得（設定）、または取得に失敗した場合の代替値を取得（設定）します。
        /// 新しいインスタンスを初期化時は空。
        /// プロパティリストに未指定の場合は、送信設定しません。
        /// </summary>
        public List<string> PropertyList { get; set; }

        /// <summary>
        /// <see cref="ParamSettings"/> オブジェクトの新しいインスタンスを初期化します。
        /// </summary>
        public ParamSettings()
        {
            // Null flags and a null path mean "not set": the conversion operators skip null flags,
            // and ObjectName is filled in by the subclass constructors.
            ObjectName = null;
            IncludeQualifiers = null;
            IncludeClassOrigin = null;
            // Starts as an empty list rather than null because every conversion operator reads
            // PropertyList.Count without a null check, so the list must stay non-null; an empty
            // list simply omits the PropertyList parameter.
            PropertyList = new List<string>();
        }
    }


    /// <summary>
    /// WBEM のGetClass／GetInstance メソッドに付属するパラメータ設定。
    /// </summary>
    public class ParamSettingsForGet : ParamSettings
    {
        /// <summary>
        /// ObjectName要素がCLASSNAMEであるときに、そのオブジェクトパスを返す。
        /// オブジェクトパスが未設定のときはnullを設定する。
        /// ObjectName要素がCLASSNAMEでない場合は、nullを返す。
        /// </summary>
        public CLASSNAME ClassName
        {
            // ClassName and InstanceName share the single ObjectName slot, and each getter returns
            // it only when it holds its own type, so at most one of the two is non-null at any
            // time.
            get
            {
                if (ObjectName is CLASSNAME)
                {
                    return (CLASSNAME)ObjectName;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Writing ClassName replaces whatever path InstanceName showed, and the reverse;
                // assigning null clears both views.
                ObjectName = value;
            }
        }

        /// <summary>
        /// ObjectName要素がINSTANCENAMEであるときに、そのオブジェクトパスを返す。
        /// オブジェクトパスが未設定のときはnullを設定する。
        /// ObjectName要素がINSTANCENAMEでない場合は、nullを返す。
        /// </summary>
        public INSTANCENAME InstanceName
        {
            get
            {
                // Type test instead of a direct cast, so a CLASSNAME in the slot yields null here
                // rather than an InvalidCastException.
                if (ObjectName is INSTANCENAME)
                {
                    return (INSTANCENAME)ObjectName;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                ObjectName = value;
            }
        }

        /// <summary>
        /// LocalOnly要素の取得（設定）、または取得に失敗した場合の代替値を取得（設定）します。
        /// LocalOnly要素の値に "0" / "false" を指定しても、LocalOnly要素は取得されませんので、ご注意ください。
        /// </summary>
        public Nullable<bool> LocalOnly { get; set; }

        /// <summary>
        /// ObjectPathオブジェクトを元に、
        /// <see cref="ParamSettingsForGet"/> オブジェクトの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="objectPath">
        /// クラス操作かインスタンス操作かを知る為にObjectPathを要求する。
        /// ("CLASSNAME ..."の場合はクラス操作、"INSTANCENAME ..."の場合はインスタンス操作)
        /// </param>
        public ParamSettingsForGet(IModelPath objectPath)
        {
            // The runtime type of the path picks the request kind: a CLASSNAME makes a class
            // request, anything else is cast to INSTANCENAME. A path of another type throws
            // InvalidCastException; a null path leaves both views null but still runs the defaults
            // below.
            if (objectPath is CLASSNAME)
            {
                ClassName = (CLASSNAME)objectPath;
                // Returning here leaves LocalOnly and IncludeQualifiers null for class requests,
                // so neither is sent; only the instance branch reaches the explicit defaults.
                return;
            }
            else
            {
                InstanceName = (INSTANCENAME)objectPath;
            }
            // Instance requests send both flags as explicit false: with nothing else set, the
            // array holds InstanceName, LocalOnly "False" and IncludeQualifiers "False", in that
            // order.
            this.LocalOnly = false;
            this.IncludeQualifiers = false;
        }

        /// <summary>
        /// <see cref="ParamSettingsForGet"/> オブジェクトを IPARAMVALUE リストに変換します。
        /// </summary>
        /// <param name="settings">
        /// <see cref="ParamSettingsForGet"/> オブジェクト
        /// </param>
        /// <returns>
        /// IPARAMVALUE[]
        /// </returns>
        public static explicit operator IPARAMVALUE[](ParamSettingsForGet settings)
        {
            // Entries are appended in a fixed order: path, LocalOnly, IncludeQualifiers,
            // IncludeClassOrigin, PropertyList, each only when set.
            List<IPARAMVALUE> iplist = new List<IPARAMVALUE>();

            // Because both views read the same ObjectName, at most one of ClassName and
            // InstanceName is added.
            if (settings.ClassName != null)
            {
                iplist.Add(new IPARAMVALUE("ClassName", settings.ClassName));
            }

            if (settings.InstanceName != null)
            {
                iplist.Add(new IPARAMVALUE("InstanceName", settings.InstanceName));
            }

            if (settings.LocalOnly != null)
            {
                // Nullable<bool>.ToString on a value yields "True" or "False", so every flag
                // travels as one of those two strings.
                iplist.Add(new IPARAMVALUE("LocalOnly", settings.LocalOnly.ToString()));
            }

            if (settings.IncludeQualifiers != null)
            {
                iplist.Add(new IPARAMVALUE("IncludeQualifiers", settings.IncludeQualifiers.ToString()));
            }

            if (settings.IncludeClassOrigin != null)
            {
                iplist.Add(new IPARAMVALUE("IncludeClassOrigin", settings.IncludeClassOrigin.ToString()));
            }

            if (settings.PropertyList.Count > 0)
            {
                // All property names go into one VALUEARRAY parameter, taken as a snapshot of the
                // list at conversion time.
                iplist.Add(new IPARAMVALUE("PropertyList", new VALUEARRAY(settings.PropertyList.ToArray())));
            }

            return iplist.ToArray();
        }
    }


    /// <summary>
    /// WBEM のEnumClass／EnumInstance メソッドに付属するパラメータ設定。
    /// </summary>
    public class ParamSettingsForEnum : ParamSettings
    {
        /// <summary>
        /// ObjectName要素がCLASSNAMEであるので、CLASSNAMEのオブジェクトパスを返す。
        /// </summary>
        public CLASSNAME ClassName
        {
            get
            {
                // Casts ObjectName directly, so it is null only when ObjectName is null; a
                // non-CLASSNAME path assigned through the base ObjectName makes this getter throw
                // InvalidCastException.
                return (CLASSNAME)ObjectName;
            }
            set
            {
                ObjectName = value;
            }
        }

        /// <summary>
        /// DeepInheritance要素の取得（設定）、または取得に失敗した場合の代替値を取得（設定）します。
        /// DeepInheritance要素の値に "0" / "false" を指定しても、DeepInheritance要素は取得されませんので、ご注意ください。
        /// </summary>
        public Nullable<bool> DeepInheritance { get; set; }

        /// <summary>
        /// LocalOnly要素の取得（設定）、または取得に失敗した場合の代替値を取得（設定）します。
        /// LocalOnly要素の値に "0" / "false" を指定しても、LocalOnly要素は取得されませんので、ご注意ください。
        /// </summary>
        public Nullable<bool> LocalOnly { get; set; }

        /// <summary>
        /// <see cref="ParamSettingsForEnum"/> オブジェクトの新しいインスタンスを初期化します。
        /// </summary>
        public ParamSettingsForEnum() : this(null) { }

        /// <summary>
        /// クラス名を指定して
        /// <see cref="ParamSettingsForEnum"/> オブジェクトの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="className">
        /// クラス名
        /// </param>
        public ParamSettingsForEnum(string className)
        {
            // A null or empty class name leaves ObjectName and every flag null, so the converted
            // array holds only what the caller sets afterwards; the parameterless constructor
            // takes this path.
            if (!string.IsNullOrEmpty(className))
            {
                ClassName = new CLASSNAME(className);
                // A named class gets LocalOnly and IncludeQualifiers false, while DeepInheritance
                // and IncludeClassOrigin stay null and are not sent unless set.
                this.LocalOnly = false;
                this.IncludeQualifiers = false;
            }
        }

        /// <summary>
        /// <see cref="ParamSettingsForEnum"/> オブジェクトを IPARAMVALUE リストに変換します。
        /// </summary>
        /// <param name="settings">
        /// <see cref="ParamSettingsForEnum"/> オブジェクト
        /// </param>
        /// <returns>
        /// IPARAMVALUE[]
        /// </returns>
        public static explicit operator IPARAMVALUE[](ParamSettingsForEnum settings)
        {
            // Entry order is ClassName, DeepInheritance, LocalOnly, IncludeQualifiers,
            // IncludeClassOrigin, PropertyList; e.g. new ParamSettingsForEnum("X") yields
            // ClassName, LocalOnly "False", IncludeQualifiers "False".
            List<IPARAMVALUE> iplist = new List<IPARAMVALUE>();

            if (settings.ClassName != null)
            {
                iplist.Add(new IPARAMVALUE("ClassName", settings.ClassName));
            }

            if (settings.DeepInheritance != null)
            {
                iplist.Add(new IPARAMVALUE("DeepInheritance", settings.DeepInheritance.ToString()));
            }

            if (settings.LocalOnly != null)
            {
                iplist.Add(new IPARAMVALUE("LocalOnly", settings.LocalOnly.ToString()));
            }

            if (settings.IncludeQualifiers != null)
            {
                iplist.Add(new IPARAMVALUE("IncludeQualifiers", settings.IncludeQualifiers.ToString()));
            }

            if (settings.IncludeClassOrigin != null)
            {
                iplist.Add(new IPARAMVALUE("IncludeClassOrigin", settings.IncludeClassOrigin.ToString()));
            }

            if (settings.PropertyList.Count > 0)
            {
                iplist.Add(new IPARAMVALUE("PropertyList", new VALUEARRAY(settings.PropertyList.ToArray())));
            }

            return iplist.ToArray();
        }
    }



    /// <summary>
    /// WBEM の Associators／AssociatorNames 操作メソッドに付属するパラメータ設定。
    /// </summary>
    public class ParamSettingsForAssoc : ParamSettings
    {
        /// <summary>
        /// ObjectName要素がINSTANCENAMEであるので、INSTANCENAMEのオブジェクトパスを返す。
        /// </summary>
        public INSTANCENAME InstanceName
        {
            get
            {
                // Direct cast of ObjectName; it holds whatever INSTANCENAME the constructor
                // received, including null.
                return (INSTANCENAME)ObjectName;
            }
            set
            {
                ObjectName = value;
            }
        }

        /// <summary>
        /// AssocClass要素にはソース・インスタンスがメンバになっている関連ペア・クラスの名前を指定します。
        /// AssocClass要素がこれに指定された場合は、指定のクラスまたはサブクラスのインスタンスを戻り値とする。
        /// このパラメータが指定されていない場合、戻り値にはいかなる関連ペアリング・クラスに属してる
        /// インスタンスを含める可能性がある。
        /// </summary>
        public CLASSNAME AssocClass { get; set; }

        /// <summary>
        /// ResultClass要素には戻りインスタンスのクラスの名前を入れる。
        /// この "ResultClass" が指定されていると、戻り値は、指定されたクラスもしくはサブクラスのインスタンスのみ。
        /// このパラメータが指定されていない場合、戻り値に含める関連クラスの指定はなく、
        /// 任意のクラスのインスタンスが含まれる。
        /// </summary>
        public CLASSNAME ResultClass { get; set; }

        /// <summary>
        /// Role要素は関連ペアリング・クラスの名前です。
        /// ソース・インスタンスがROLE要素に指定された引数に関連する場合、処理対象として戻り値に
        /// パスリストが含まれなければならないことを意味します。
        /// たとえば、AまたはBからなる"Role"というパート名を持つ "AnyToManyAssoc" だとします。
        /// "Role=A" に指定すると、役割は"Role=B"と入れ替わり、リターン値のすべてのパートはサブクラスの
        /// "AnyToManyAssoc" である必要があります。
        /// </summary>
        public string Role { get; set; }

        /// <summary>
        /// ResultRole要素は結果のオブジェクトが関連する関連プロバイダのプロパティ名を指定する。
        /// たとえば、"AnyToManyAssoc" クラスは "A" と "B" という名前の2つのプロパティを持っています。
        /// "ResultRole=A" を指定すると、戻り値のすべてのオブジェクトは "AnyToManyAssoc" の
        /// "B" プロパティの参照で知られる。
        /// "AnyToManyAssoc" でない関連クラスは、A と B その参照を宣言し、
        /// A または B の値で ResultRole が指定されたときはその結果を （A と B の）適切な値で戻り値の
        /// セクションとして使用する。
        /// </summary>
        public string ResultRole { get; set; }

        /// <summary>
        /// インスタンスパスオブジェクトを元に、
        /// <see cref="ParamSettingsForAssoc"/> オブジェクトの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="instanceName">
        /// インスタンスパスオブジェクト。
        /// </param>
        public ParamSettingsForAssoc(INSTANCENAME instanceName)
        {
            // Only the source instance is set; the four filters start null, and the base flags
            // stay null with an empty PropertyList, so a fresh object converts to a single
            // ObjectName entry.
            this.InstanceName = instanceName;

            this.AssocClass = null;
            this.ResultClass = null;
            this.Role = null;
            this.ResultRole = null;
        }

        /// <summary>
        /// <see cref="ParamSettingsForAssoc"/> オブジェクトを IPARAMVALUE リストに変換します。
        /// </summary>
        /// <param name="settings">
        /// <see cref="ParamSettingsForAssoc"/> オブジェクト
        /// </param>
        /// <returns>
        /// IPARAMVALUE[]
        /// </returns>
        public static explicit operator IPARAMVALUE[](ParamSettingsForAssoc settings)
        {
            List<IPARAMVALUE> iplist = new List<IPARAMVALUE>();

            // ObjectName is added unconditionally, even when InstanceName is null, unlike every
            // entry after it.
            iplist.Add(new IPARAMVALUE("ObjectName", settings.InstanceName));

            // The class filters are tested only for null, while Role and ResultRole below are
            // strings and are also skipped when empty.
            if (settings.AssocClass != null)
            {
                iplist.Add(new IPARAMVALUE("AssocClass", settings.AssocClass));
            }

            if (settings.ResultClass != null)
            {
                iplist.Add(new IPARAMVALUE("ResultClass", settings.ResultClass));
            }

            if (!string.IsNullOrEmpty(settings.Role))
            {
                iplist.Add(new IPARAMVALUE("Role", settings.Role));
            }

            if (!string.IsNullOrEmpty(settings.ResultRole))
            {
                iplist.Add(new IPARAMVALUE("ResultRole", settings.ResultRole));
            }

            // No LocalOnly or DeepInheritance exist for this operation; only the base flags and
            // PropertyList follow the filters.
            if (settings.IncludeQualifiers != null)
            {
                iplist.Add(new IPARAMVALUE("IncludeQualifiers", settings.IncludeQualifiers.ToString()));
            }

            if (settings.IncludeClassOrigin != null)
            {
                iplist.Add(new IPARAMVALUE("IncludeClassOrigin", settings.IncludeClassOrigin.ToString()));
            }

            if (settings.PropertyList.Count > 0)
            {
                iplist.Add(new IPARAMVALUE("PropertyList", new VALUEARRAY(settings.PropertyList.ToArray())));
            }

            return iplist.ToArray();
        }
    }



    /// <summary>
    /// WBEM の References／ReferenceNames 操作メソッドに付属するパラメータ設定。
    /// </summary>
    public class ParamSettingsForRef : ParamSettings
    {
        /// <summary>
        /// ObjectName要素がINSTANCENAMEであるので、INSTANCENAMEのオブジェクトパスを返す。
        /// </summary>
        public INSTANCENAME InstanceName
        {
            get
            {
                return (INSTANCENAME)ObjectName;
            }
            set
            {
                ObjectName = value;
            }
        }

        /// <summary>
        /// ResultClass要素には戻りインスタンスのクラスの名前を入れる。
        /// この "ResultClass" が指定されていると、戻り値は、指定されたクラスもしくはサブクラスのインスタンスのみ。
        /// このパラメータが指定されていない場合、戻り値に含める関連クラスの指定はなく、
        /// 任意のクラスのインスタンスが含まれる。
        /// </summary>
        public CLASSNAME ResultClass { get; set; }

        /// <summary>
        /// Role要素は関連ペアリング・クラスの名前です。
        /// ソース・インスタンスがROLE要素に指定された引数に関連する場合、処理対象として戻り値に
        /// パスリストが含まれなければならないことを意味します。
        /// たとえば、AまたはBからなる"Role"というパート名を持つ "AnyToManyAssoc" だとします。
        /// "Role=A" に指定すると、役割は"Role=B"と入れ替わり、リターン値のすべてのパートはサブクラスの
        /// "AnyToManyAssoc" である必要があります。
        /// </summary>
        public string Role { get; set; }

        /// <summary>
        /// <see cref="ParamSettingsForRef"/> オブジェクトの新しいインスタンスを初期化します。
        /// </summary>
        public ParamSettingsForRef(INSTANCENAME instanceName)
        {
            // ResultClass and Role start null and the base flags keep their null defaults, so a
            // fresh object converts to just the ObjectName entry.
            this.InstanceName = instanceName;
        }

        /// <summary>
        /// <see cref="ParamSettingsForRef"/> オブジェクトを IPARAMVALUE リストに変換します。
        /// </summary>
        /// <param name="settings">
        /// <see cref="ParamSettingsForRef"/> オブジェクト
        /// </param>
        /// <returns>
        /// IPARAMVALUE[]
        /// </returns>
        public static explicit operator IPARAMVALUE[](ParamSettingsForRef settings)
        {
            List<IPARAMVALUE> iplist = new List<IPARAMVALUE>();

            // Always the first entry, even when InstanceName is null.
            iplist.Add(new IPARAMVALUE("ObjectName", settings.InstanceName));

            if (settings.ResultClass != null)
            {
                iplist.Add(new IPARAMVALUE("ResultClass", settings.ResultClass));
            }

            // An empty Role is treated like null and not sent.
            if (!string.IsNullOrEmpty(settings.Role))
            {
                iplist.Add(new IPARAMVALUE("Role", settings.Role));
            }

            // Sent only when a caller set it; the constructor leaves it null.
            if (settings.IncludeQualifiers != null)
            {
                iplist.Add(new IPARAMVALUE("IncludeQualifiers", settings.IncludeQualifiers.ToString()));
            }

            if (settings.IncludeClassOrigin != null)
            {
                iplist.Add(new IPARAMVALUE("IncludeClassOrigin", settings.IncludeClassOrigin.ToString()));
            }

            if (settings.PropertyList.Count > 0)
            {
                iplist.Add(new IPARAMVALUE("PropertyList", new VALUEARRAY(settings.PropertyList.ToArray())));
            }

            return iplist.ToArray();
        }
    }
}
