using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;

using ZenvoNor.Model;

namespace ZenvoNor.CustomizationIdentity
{
    /// <summary>
    /// GuiRunOnceタグ用クラス: the host profile's first logon commands, keyed by their order.
    /// </summary>
    public class GuiRunOnce
    {
        const String COMMAND_LIST_PARAM = "{RUN_ONCE_COMMAND_LIST}";

        #region Properties

        /// <summary>
        /// Command lines keyed by their order number, in ascending order.
        /// </summary>
        public SortedDictionary<int, String> CommandList { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// sysprep.inf: the placeholder becomes the [GuiRunOnce] entries Command0="...", Command1="...".
        /// </summary>
        public String Replace(String baseString)
        {
            if (String.IsNullOrEmpty(baseString) || !baseString.Contains(COMMAND_LIST_PARAM))
            {
                return baseString;
            }

            var sb = new StringBuilder();
            var index = 0;
            foreach (var command in Commands())
            {
                sb.AppendFormat("Command{0}=\"{1}\"", index++, command).AppendLine();
            }

            return baseString.Replace(COMMAND_LIST_PARAM, sb.ToString());
        }

        /// <summary>
        /// unattend.xml: the placeholder becomes the FirstLogonCommands' SynchronousCommand elements,
        /// ordered from 1.
        /// </summary>
        public String ReplaceToXml(String baseString)
        {
            if (String.IsNullOrEmpty(baseString) || !baseString.Contains(COMMAND_LIST_PARAM))
            {
                return baseString;
            }

            var sb = new StringBuilder();
            var order = 1;
            foreach (var command in Commands())
            {
                sb.AppendFormat(@"<SynchronousCommand wcm:action=""add""><Order>{0}</Order><CommandLine>{1}</CommandLine></SynchronousCommand>",
                    order++, SecurityElement.Escape(command));
            }

            return baseString.Replace(COMMAND_LIST_PARAM, sb.ToString());
        }

        private IEnumerable<String> Commands()
        {
            if (CommandList == null)
            {
                return new String[0];
            }

            return CommandList.Values.Where(c => !String.IsNullOrEmpty(c));
        }

        #endregion

        #region ConvertXmlDefinition

        /// <summary>
        /// CustomProfile：FirstLogonCommandsからGuiRunOnceクラスを生成する。
        /// </summary>
        public static GuiRunOnce Convert(CustomProfile profile)
        {
            if (profile == null)
            {
                return null;
            }

            var runOnce = new GuiRunOnce() { CommandList = new SortedDictionary<int, String>() };
            if (profile.FirstLogonCommands != null)
            {
                foreach (var command in profile.FirstLogonCommands)
                {
                    runOnce.CommandList[command.OrderNumber] = command.CommandLine;
                }
            }

            return runOnce;
        }

        #endregion
    }
}
