/*
 * Event data for command lifecycle events, with an error-carrying subtype for OnFailed and
 * OnCallbackFailed.
 */
using System;

namespace ZenvoNor.Gui.ConsoleBase.Tools
{
    public class CommandEventArgs : EventArgs
    {
        private IObservableCommand source;
        public IObservableCommand Source
        {
            get { return this.source; }
            set
            {
                this.source = value;
                // Setting Source also builds the matching Dispatcher, so Source must be set before
                // Dispatcher is read; a null Source throws ArgumentNullException.
                this.Dispatcher = Dispatcher.Create(source);
            }
        }

        public object Parameter { get; set; }

        public Dispatcher Dispatcher { get; private set; }
    }

    public class CommandErrorEventArgs : CommandEventArgs
    {
        public Exception Exception { get; set; }
    }
}
