/*
 * Comparer that orders machine details by the name of their machine.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// マシン名によるマシン詳細の比較
    /// </summary>
    internal class MachineDetailCompare : IComparer<ZenvoNor.Model.MachineDetail>
    {
        public int Compare(ZenvoNor.Model.MachineDetail x, ZenvoNor.Model.MachineDetail y)
        {
            // Null arguments or null Machine properties throw ArgumentNullException instead of
            // sorting first. x and its Machine are checked before y.
            if (x == null)
            {
                throw new ArgumentNullException("x");
            }
            if (x.Machine == null)
            {
                throw new ArgumentNullException("x.Machine");
            }
            if (y == null)
            {
                throw new ArgumentNullException("y");
            }
            if (y.Machine == null)
            {
                throw new ArgumentNullException("y.Machine");
            }
            // string.CompareTo compares using the current culture, so the order can differ between
            // locales.
            return x.Machine.Name.CompareTo(y.Machine.Name);
        }
    }
}
