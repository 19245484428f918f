/*
 * Holds one observable value of type T and reports validation errors through IDataErrorInfo. The
 * indexer ignores the column name, raises OnValidation with the current value, and turns the first
 * thrown exception's message into the error text; null means valid.
 */
namespace ZenvoNor.Gui.ConsoleBase.Tools
{
    using System;
    using System.ComponentModel;

    public sealed class NotifyProperty<T> : NotifyProperty, IDataErrorInfo
    {
        /// <summary>
        /// The empty default handler keeps the raise in the indexer from failing when no one
        /// subscribes.
        /// </summary>
        public event EventHandler<ValidateNotifyPropertyEventArgs<T>> OnValidation = delegate{};
        
        private T value = default(T);
        public T Value {
            get {
                return value;
            }
            set {
                // There is no equality check, so change notification fires on every assignment,
                // even when the value is unchanged.
                this.value = value;
                RiasePropertyChanged("Value");
            }
        }

        /// <summary>
        /// Always null, so no object-level error is reported; only the indexer yields messages.
        /// </summary>
        public string Error {
            get {
                return null;
            }
        }

        public string this[string columnName] {
            get {
                try {
                    OnValidation(this, new ValidateNotifyPropertyEventArgs<T>{Value = Value});
                }
                catch(Exception e) {
                    return e.Message;
                }
                return null;
            }
        }
    }

    public class ValidateNotifyPropertyEventArgs<T> : EventArgs
    {
        public T Value {
            get;
            set;
        }
    }
}
