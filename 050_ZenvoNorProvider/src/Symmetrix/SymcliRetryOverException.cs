/*
 * Carries no data of its own; only its type tells it apart from SymcliErrorException.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Provider.Symmetrix
{
    /// <summary>
    /// リトライ回数を使い切った時に、内部的に使用する例外
    /// </summary>
    public class SymcliRetryOverException : Exception, ISerializable
    {
        public SymcliRetryOverException() :
            base()
        {
        }
    }
}
