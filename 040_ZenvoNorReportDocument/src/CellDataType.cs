/*
 * Public kind of a cell value; Number is zero, so it is the default.
 */
using System;

namespace ZenvoNor.ReportDocument
{
    /// <summary>
    ///  セルの値の種類
    /// </summary>
    public enum CellDataType
    {
        Number,
        String,
        Time
    };
}
