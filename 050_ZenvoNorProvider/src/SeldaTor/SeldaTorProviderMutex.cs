/*
 * Three static lock objects that callers share to serialize work locking on the same object.
 */
using System;
using System.Collections.Concurrent;

namespace ZenvoNor.Provider.SeldaTor
{
    internal static class SeldaTorProviderMutex
    {
        internal static Object collect = new Object();

        internal static Object adddel = new Object();

        internal static Object OpeLockObj = new Object();
    }
}
