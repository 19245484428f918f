/*
 * Binds one reflected property of a startup-arguments object to its ArgumentAttribute metadata and
 * its raw string Value. InjectValueInto falls back to the attribute default when Value is empty.
 * It then converts the result to the property's type, assigns it, and sets HasValidValue when a
 * non-null value lands. ValidateArgument, called afterwards, throws when nothing valid was set.
 * Conversion failures are rethrown as ConsoleArgumentException carrying the key and the offending
 * value.
 */
using System;
using System.Linq;
using System.Reflection;
using ZenvoNor.Gui.Logger;

namespace ZenvoNor.Gui.Models {
    internal class ArgumentProperty {
        private static readonly ILogger logger = LogManager.Default.GetLogger(typeof(ArgumentProperty));

        public string Key => Property.Name;

        /// <summary>
        /// Unwraps Nullable&lt;T&gt; so conversion targets T; for example, an int? property reports
        /// int.
        /// </summary>
        public Type Type {
            get {
                var src = Property.PropertyType;
                if (src.IsGenericType && src.GetGenericTypeDefinition() == typeof(Nullable<>)) {
                    return src.GetGenericArguments()[0];
                }
                return src;
            }
        }

        public bool Required => Meta.Required;
        public object Default => Meta.Default;

        // properties
        public string Value { get; set; }

        public bool HasValidValue { get; set; }

        private PropertyInfo Property { get; set; }
        private ArgumentAttribute Meta { get; set; }

        // constructors
        internal ArgumentProperty(PropertyInfo prop, ArgumentAttribute meta) {
            Property = prop;
            Meta = meta;
        }

        // method
        public void InjectDefaultValueInto(StartupArgumentsBase target) {
            SetProperty(target, Convert(Default));
        }

        public void InjectValueInto(StartupArgumentsBase target) {
            var v = GetValueOrDefault();
            try {
                // Cleared before assigning, so a failed conversion or a null result leaves the
                // flag false.
                HasValidValue = false;
                SetProperty(target, Convert(v));
            } catch (Exception e) {
                throw new ConsoleArgumentException(Key, v, e);
            }
        }

        private void SetProperty(object obj, object value) {
            Property.SetValue(obj, value, null);
            // A null assignment, which comes from an empty Value with a null default, does not
            // count as valid.
            if (value != null) HasValidValue = true;
        }

        private object GetValueOrDefault() {
            if (string.IsNullOrEmpty(Value)) {
                if (Default == null) {
                    logger.Debug("Empty argument: {0}, defalut value is also null.", Key);
                } else {
                    logger.Warn("Empty argument: {0}, use default value={1}", Key, Default);
                }
                return Default;
            } else {
                return Value;
            }
        }

        /// <summary>
        /// Tries these steps in order: return the value as is when the types match, then a
        /// case-insensitive enum parse, then a public static Parse taking the value's runtime type,
        /// then a one-argument constructor of that type. For example, the string "8080" for an int
        /// property goes through int.Parse(string). Anything else throws ArgumentException.
        /// </summary>
        private object Convert(object value) {
            var expType = Type;
            if (value == null) return null;
            var actType = value.GetType();
            if (expType == actType) return value;

            if (expType.IsEnum) {
                return Enum.Parse(expType, value.ToString(), true);
            }

            var param = new Type[] {actType};
            var args = new object[] { value };
            var stringConv = expType.GetMethod("Parse", BindingFlags.Static | BindingFlags.Public, null, param, null);
            if (stringConv != null) {
                return stringConv.Invoke(null, args);
            }
            var createNew = expType.GetConstructor(param);
            if (createNew != null) {
                return createNew.Invoke(args);
            }
            throw new ArgumentException($"Cannot convert {value} to {expType} from {actType}.");
        }

        public void ValidateArgument() {
            // Meaningful only after one of the inject methods has run on this instance.
            if (HasValidValue) return;
            throw new ConsoleArgumentNullException(Key);
        }

        public override string ToString() {
            return $"<{GetType().Name} Key=[{Key}], Value=[{Value}]>";
        }
    }
}
