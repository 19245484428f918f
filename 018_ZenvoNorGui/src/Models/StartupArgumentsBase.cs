/*
 * Turns startup arguments into property values on a subclass. Arguments come from the query of a
 * ClickOnce activation URI, from the command line, or from a given URI or string array, and are
 * parsed into a name-to-value map. Properties marked with ArgumentAttribute are collected by name,
 * given their defaults, and then overwritten by matching arguments, while unknown names are only
 * logged. Required checks are not run during construction; callers invoke
 * ValidateRequiredArguments or ValidateArguments afterwards, and ParseSize helps subclasses read
 * sizes with K, M or G units.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ZenvoNor.Gui.Logger;
using ZenvoNor.Gui.Properties;

namespace ZenvoNor.Gui.Models
{
    public abstract partial class StartupArgumentsBase
    {
        /// <summary>
        /// Raw map from argument name to value; the value is null when the argument had no text
        /// after '='.
        /// </summary>
        protected Dictionary<string, string> Arguments { get; set; }
        /// <summary>
        /// Keyed by property name, which is also the argument name it binds to; with the default
        /// comparer, "Port" and "port" are different names.
        /// </summary>
        private Dictionary<string, ArgumentProperty> Properties { get; set; }

        /// <summary>
        /// Counts every parsed argument, including names that match no property.
        /// </summary>
        public int Count
        {
            get { return Arguments.Count; }
        }

        public string[] Keys
        {
            get { return Arguments.Keys.ToArray(); }
        }

        private static ILogger logger = LogManager.Default.GetLogger(typeof(StartupArgumentsBase));

        public StartupArgumentsBase() : this(GetArguments())
        {}

        public StartupArgumentsBase(Uri startupUri) : this(ParseQueryParameters(startupUri))
        {}

        public StartupArgumentsBase(string[] arguments) : this(ParseParameters(arguments, false))
        {}

        /// <summary>
        /// Defaults are bound before the supplied values so that any argument given overwrites its
        /// default.
        /// </summary>
        private StartupArgumentsBase(Dictionary<string, string> arguments)
        {
            Arguments = arguments;

            Properties = GetArgumentProperties();
            BindDefaultProperties();
            BindProperties(Arguments);
        }

        private static Dictionary<string, string> GetArguments()
        {
            // Under ClickOnce deployment only the first activation data entry is read, as a URI
            // whose query carries the arguments.
            if (System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed)
            {
                // 展開型によるクリックワンス
                string activationUri = AppDomain.CurrentDomain.SetupInformation.ActivationArguments.ActivationData[0];
                return ParseQueryParameters(new Uri(activationUri));
            }
            else
            {
                try
                {
                    // アプリケーションの起動引数を取得する
                    var args = Environment.GetCommandLineArgs().Skip(1).ToArray();
                    return ParseParameters(args, false);
                }
                catch (NotSupportedException)
                {
                    // .NET終了待ち状態のStopコマンドで、OSのシャットダウンとかやるとここに来るらしい
                    return new Dictionary<string, string>();
                }
            }
        }

        private static Dictionary<string, string> ParseQueryParameters(Uri uri)
        {
            // The query is split while still escaped, so an encoded '&' or '=' inside a value does
            // not split it; each key and value is decoded afterwards.
            return ParseParameters(
                uri.GetComponents(UriComponents.Query, UriFormat.UriEscaped).Split(new char[] {'&'}, StringSplitOptions.RemoveEmptyEntries), true);
        }

        private static Dictionary<string, string> ParseParameters(IEnumerable<string> keyValuePairs, bool uriDecode)
        {
            var args = new Dictionary<string, string>();
            foreach (var pair in keyValuePairs)
            {
                if (!string.IsNullOrEmpty(pair))
                {
                    // '='で分割する
                    var match = pair.Split(new char[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    // Splitting stops at the first '=' and drops empty pieces: "a=b=c" gives key
                    // "a" and value "b=c", both "a" and "a=" give a null value, and "=b" gives key
                    // "b" with a null value.
                    var key = match[0];
                    var value = match.Length == 1 ? null : match[1]; // 具体的な値がない場合はnullを設定する
                    if (uriDecode)
                    {
                        key = UriDecode(key);
                        value = UriDecode(value);
                    }
                    // A repeated name keeps the value of its last occurrence.
                    args[key] = value;
                }
            }
            return args;
        }

        private static string UriDecode(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            // UnescapeDataString leaves '+' as is, so it is first turned into an escaped space:
            // "a+b%21" becomes "a b!".
            return Uri.UnescapeDataString(str.Replace("+", "%20"));
        }


        /// <summary>
        /// Returns a byte count as the number times a power of two: "1.5K" is 1.5 × 2^10 = 1536,
        /// "2M" is 2097152, and "10" stays 10; the cast to long drops any fraction.
        /// </summary>
        protected static long ParseSize(string paramName, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ConsoleArgumentNullException(paramName);
            }

            // The number must begin with a digit, so "-1" and ".5" fail here; the unit may be any
            // run of letters and is checked afterwards.
            var match = Regex.Match(value, @"\A([0-9][0-9.]*)([a-zA-Z]*)\z");
            if (!match.Success)
            {
                throw new ConsoleArgumentInvalidSizeFormatException(paramName, value);
            }

            double size_;
            // Catches shapes the pattern allows but are not numbers, such as "1.2.3"; TryParse
            // uses '.' as the decimal separator whatever the current culture.
            if (!double.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out size_))
            {
                throw new ConsoleArgumentInvalidSizeFormatException(paramName, value);
            }

            var exponent = UnitToExponent(match.Groups[2].Value);
            if (exponent < 0)
            {
                throw new ConsoleArgumentUnsupportedSizeUnitException(paramName, value);
            }

            return (long)(size_ * Math.Pow(2, exponent));
        }

        /// <summary>
        /// Matches the unit regardless of case; an empty unit means plain bytes, and anything else,
        /// such as "KB", returns -1, which ParseSize reports as an unsupported unit.
        /// </summary>
        protected static int UnitToExponent(string unit)
        {
            switch (unit.ToUpper())
            {
                case "":
                    return 0;

                case "K":
                    return 10;

                case "M":
                    return 20;

                case "G":
                    return 30;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// GetType() is the runtime type, so the public properties declared by the subclass are
        /// found; only those carrying ArgumentAttribute are kept.
        /// </summary>
        private Dictionary<string, ArgumentProperty> GetArgumentProperties()
        {
            var props = new Dictionary<string, ArgumentProperty>();

            foreach (var prop in GetType().GetProperties())
            {
                var attribute = ArgumentAttribute.Get(prop);

                if (attribute != null)
                {
                    props[prop.Name] = new ArgumentProperty(prop, attribute);
                }
            }

            return props;
        }

        // コマンドライン引数でバインディングされなかった引数プロパティにデフォルト値を設定する
        protected void BindDefaultProperties()
        {
            foreach (var prop in Properties.Values)
            {
                prop.InjectDefaultValueInto(this);
            }
        }

        // 指定されたコマンドライン引数プロパティにユーザ設定値をバインディングする
        protected void BindProperties(Dictionary<string, string> args)
        {
            foreach (var arg in args)
            {
                if (!Properties.ContainsKey(arg.Key))
                {
                    // 入力された引数名が引数プロパティに存在しない場合、つまり不正な引数名の場合はログ出力するに留めておく
                    // ※コマンドライン引数に新たな引数名を追加した場合、緊急時でも新バージョンへバージョンアップ出来るように
                    logger.Warn("Unknown arguments: Key=[{0}], Value=[{1}]", arg.Key, arg.Value);
                    continue;
                }

                // The raw string is stored on the ArgumentProperty before it is injected into this
                // object.
                var prop = Properties[arg.Key];
                prop.Value = arg.Value;
                prop.InjectValueInto(this);
            }
        }

        // 必須属性を持つ属性が入力されているかチェックする
        public void ValidateRequiredArguments()
        {
            // Only properties marked Required are checked; what counts as missing is decided by
            // ValidateArgument.
            foreach (var prop in Properties.Values)
            {
                if (prop.Required)
                {
                    prop.ValidateArgument();
                }
            }
        }

        protected void ValidateArguments(params string[] names)
        {
            foreach (string name in names)
            {
                // A name that is not a marked argument property makes the dictionary indexer throw
                // KeyNotFoundException.
                ArgumentProperty prop = this.Properties[name];
                prop.ValidateArgument();
            }
        }
    }
}
