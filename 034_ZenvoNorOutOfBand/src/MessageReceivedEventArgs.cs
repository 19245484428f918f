using System;

namespace ZenvoNor.OutOfBand
{
    /// <summary>Characters the BMC sent over SOL.</summary>
    public class MessageReceivedEventArgs : EventArgs
    {
        public byte[] Message { get; private set; }

        public MessageReceivedEventArgs(byte[] message)
        {
            this.Message = message;
        }
    }
}
