/*
 * Carries either a symcli error id, exposed as ErrId, or a message. Built from a message, ErrId
 * stays 0; built from an id, the message stays the default.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Provider.Symmetrix
{
    /// <summary>
    /// symcliがリトライ無しのエラーを返却した時に内部的に使用する例外
    /// </summary>
    public class SymcliErrorException : Exception, ISerializable
    {
        private int errId;
        public int ErrId { get { return this.errId; } }

        public SymcliErrorException(int errId)
        {
            this.errId = errId;
        }

        public SymcliErrorException(string msg)
            : base(msg)
        {
        }
    }
}
