/*
 * Chooses the localization implementation that PropertyManager uses.
 */
using System.Globalization;
using System.Resources;
using ZenvoNor.Model;


namespace ZenvoNor
{
    /// <summary>
    /// Localize Managerのインスタンス Factory Class.
    /// </summary>
    internal static class LocalizeManagerFactory
    {
        /// <summary>
        /// Make LocalizeManager Instance for the given culture.
        /// </summary>
        internal static ILocalizeManager GetLocalizeManager(ManufacturerId manufacturerID, int productID, CultureInfo culture)
        {
            // The manufacturer and product IDs are ignored; every call returns a new
            // StandardLocalizeManager for the culture.
            return new StandardLocalizeManager(culture);
        }
    }
}
