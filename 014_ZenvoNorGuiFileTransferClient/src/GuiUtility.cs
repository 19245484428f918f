/*
 * Formats byte counts for display and computes the combined progress over a list of selected
 * files. Each file's progress is weighted by its size.
 */
namespace ZenvoNor.Gui.FileTransferClient {
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    internal static class GuiUtility {
        public static string GetHumanizeBytes(long value) {
            var unit = default(string);
            var quotient = Utility.GetHumanizeValue(value, out unit, true);
            // Values between 0 and 1 keep two decimals, and all others keep one. For example, 0.5
            // becomes "0.50" and 12.34 becomes "12.3".
            var remainder = 0.0d < quotient && quotient < 1.0d ? quotient.ToString("0.00") : quotient.ToString(".0");
            return string.Format("{0}{1}{2}", remainder, unit, "B");
        }

        internal static double CalculateTotalProgress(List<FileSelect> fileSelectList) {
            var totalSize = fileSelectList.Sum(f => f.Info.Size);
            return CalculateTotalProgress(fileSelectList, totalSize);
        }

        internal static double CalculateTotalProgress(List<FileSelect> fileSelectList, long totalSize) {
            if (totalSize <= 0) return 0;
            // Integer arithmetic truncates each file's share. For example, with sizes 100 and 300
            // at 50% and 100%, the result is 50 + 300 = 350, and 350 / 400 = 0.875.
            long currentSize = fileSelectList.Sum(f => f.Info.Size * f.Info.PropressProperty.Value / 100);
            double percentFloat = (double)currentSize / totalSize;
            // A ratio outside the range 0 to 1 is reported as 0 instead of being clamped.
            if (0 <= percentFloat && percentFloat <= 1)
                return percentFloat;
            else
                return 0;
        }
    }
}
