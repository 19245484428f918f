/*
 * Gives ConnectionState values display text looked up through ResourceNameAttribute.
 */
namespace ZenvoNor.Gui.Models {
    public static class ConnectionStateExtension {
        public static string ToLocalizedString(this ConnectionState cs) {
            return ResourceNameAttribute.GetString(cs);
        }
    }
}
