namespace WebConsole.Plugins
{
    /// <summary>
    /// View layout class for perspective layout control.
    /// </summary>
    public class ViewLayout
    {
        /// <summary>
        /// Main page layout top.
        /// </summary>
        public const string MainPage_Layout_Top = "NORTH";

        /// <summary>
        /// Main page layout body.
        /// </summary>
        public const string MainPage_Layout_Body = "CENTER";

        /// <summary>
        /// Main page layout left.
        /// </summary>
        public const string MainPage_Layout_Left = "WEST";

        /// <summary>
        /// Main page layout right.
        /// </summary>
        public const string MainPage_Layout_Right = "EAST";

        /// <summary>
        /// Main page layout bottom.
        /// </summary>
        public const string MainPage_Layout_Bottom = "SOUTH";
    }
}
