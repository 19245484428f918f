/*
 * Null-tolerant extension helpers for null tests, boolean negation, type-hierarchy checks and
 * swapping null strings or sequences for empty ones. Each class is marked DebuggerStepThrough, so
 * the debugger steps over these one-line helpers. The type checks return false rather than
 * throwing when either side is null.
 */
using System;

namespace ZenvoNor.Provider.VM.VMware
{
  [System.Diagnostics.DebuggerStepThrough]
  static class InvalidPowerStateExtension
  {
    public static bool IsExistingState(this VimApi.InvalidPowerState self, VimApi.VirtualMachinePowerState state)
    {
      // A null fault object gives false instead of throwing, so callers can pass a cast result
      // that may be null.
      return self.IsNotNull() && self.existingState == state;
    }
  }

  [System.Diagnostics.DebuggerStepThrough]
  static class TypeExtension
  {
    public static bool EqualsOrIsSubclassOf<T>(this Type self)
    {
      if (self is null)
      {
        return false;
      }
      return EqualsOrIsSubclassOf(self, typeof(T));
    }

    public static bool EqualsOrIsSubclassOf(this Type self, Type value)
    {
      if (self.IsNull())
      {
        return false;
      }
      if (value.IsNull())
      {
        return false;
      }
      // The equality test is needed because IsSubclassOf returns false when both types are the
      // same, and it also returns false for implemented interfaces.
      return self == value || self.IsSubclassOf(value);
    }
  }

  [System.Diagnostics.DebuggerStepThrough]
  static class ObjectExtension
  {
    public static bool IsNull(this object self)
    {
      return self == null;
    }

    public static bool IsNotNull(this object self)
    {
      return self.IsNull().Not();
    }

    public static bool EqualTypeOrIsSubclassOf(this object self, Type type)
    {
      if (self.IsNull())
      {
        return false;
      }
      return self.GetType().EqualsOrIsSubclassOf(type);
    }

    public static bool EqualTypeOrIsSubclassOf(this object self, object obj)
    {
      if (obj.IsNull())
      {
        return false;
      }
      // Compares the runtime type of self with the runtime type of obj, not with obj itself. A
      // null obj gives false.
      return EqualTypeOrIsSubclassOf(self, obj.GetType());
    }
  }

  [System.Diagnostics.DebuggerStepThrough]
  static class BooleanExtension
  {
    public static bool Not(this bool self)
    {
      return self ? false : true;
    }
  }

  [System.Diagnostics.DebuggerStepThrough]
  static class StringExtension
  {
    internal static string OrEmpty(this string self)
    {
      if (self.IsNull())
      {
        return string.Empty;
      }
      return self;
    }
  }

  [System.Diagnostics.DebuggerStepThrough]
  static class IEnumerableExtension
  {
    internal static System.Collections.Generic.IEnumerable<T> OrEmpty<T>(this System.Collections.Generic.IEnumerable<T> self)
    {
      if (self.IsNull())
      {
        return System.Linq.Enumerable.Empty<T>();
      }
      return self;
    }

    internal static System.Collections.Generic.IEnumerable<T> Append<T>(this System.Collections.Generic.IEnumerable<T> self, T value)
    {
      // A null sequence becomes just the one value. Concat is lazy, so nothing is enumerated until
      // the caller reads the result.
      return System.Linq.Enumerable.Concat(self.OrEmpty(), new[] { value });
    }
  }
}
