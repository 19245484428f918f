/*
 * Base for change-notifying property wrappers, plus reflection helpers that give an object's
 * wrapper properties fresh instances. SetNewInstance enumerates the object's public properties
 * whose type derives directly from NotifyProperty, creates each with its parameterless constructor
 * and assigns it through the property's setter.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;

namespace ZenvoNor.Gui.ConsoleBase.Tools
{
    /**
    * NotifyProperty クラスの基礎クラス.
    */
    public abstract class NotifyProperty : INotifyPropertyChanged
    {
        /// <summary>
        /// プロパティの変更時に発生するイベント.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (o, e) => { };

        protected void RiasePropertyChanged(string propertyName)
        {
            Assertion.CheckNull(propertyName, "propertyName");
            // PropertyChanged starts with an empty handler, so it is never null when raised here.
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public static IEnumerable<PropertyInfo> Enumerate(object self)
        {
            if (self == null)
            {
                return Enumerable.Empty<PropertyInfo>();
            }

            // A null object yields an empty sequence rather than an exception.
            return self.GetType().GetProperties().Where(p => IsNotifyProperty(p));
        }

        public static bool IsNotifyProperty(PropertyInfo property)
        {
            if (property == null)
            {
                return false;
            }

            // NotifyProperty を直接継承した型 (ジェネリクス NotifyProperty<T>) かどうかをチェック.
            return property.PropertyType.BaseType == typeof(NotifyProperty);
        }

        public static NotifyProperty[] SetNewInstance(object self)
        {
            // ToArray forces the lazy Select so every property is assigned before returning; the
            // array holds the new instances in the order GetProperties returned them.
            return Enumerate(self).Select(p => SetNewInstance(self, p)).ToArray();
        }

        static NotifyProperty SetNewInstance(object self, PropertyInfo property)
        {
            Assertion.CheckNull(self, "self");
            Assertion.CheckNull(property, "property");

            // "= new NotifyProperty<Type>()" と記述するかわりに、このメソッドで初期化.
            var notify = Activator.CreateInstance(property.PropertyType) as NotifyProperty;
            property.SetValue(self, notify, null);

            return notify;
        }
    }
}
