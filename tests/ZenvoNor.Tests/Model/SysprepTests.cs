using System;
using Xunit;
using ZenvoNor.CustomizationIdentity;
using ZenvoNor.Model;

namespace ZenvoNor.Tests.Model
{
    // 051 Sysprep fills an answer file from a host profile; its first logon commands go through
    // GuiRunOnce, in their order, into sysprep.inf or unattend.xml.
    public class SysprepTests
    {
        [Fact]
        public void FirstLogonCommandsFillTheAnswerFileInTheirOrder()
        {
            var profile = new CustomProfile();
            profile.FirstLogonCommands.Add(new FirstLogonCommand { OrderNumber = 2, CommandLine = "b.cmd & c" });
            profile.FirstLogonCommands.Add(new FirstLogonCommand { OrderNumber = 1, CommandLine = "a.cmd" });
            var sysprep = Sysprep.Convert(profile);

            Assert.Equal("[GuiRunOnce]\r\nCommand0=\"a.cmd\"\r\nCommand1=\"b.cmd & c\"\r\n".Replace("\r\n", Environment.NewLine),
                sysprep.Replace("[GuiRunOnce]" + Environment.NewLine + "{RUN_ONCE_COMMAND_LIST}"));
            Assert.Equal("<FirstLogonCommands><SynchronousCommand wcm:action=\"add\"><Order>1</Order><CommandLine>a.cmd</CommandLine></SynchronousCommand>"
                + "<SynchronousCommand wcm:action=\"add\"><Order>2</Order><CommandLine>b.cmd &amp; c</CommandLine></SynchronousCommand></FirstLogonCommands>",
                sysprep.ReplaceToXml("<FirstLogonCommands>{RUN_ONCE_COMMAND_LIST}</FirstLogonCommands>", null));
        }
    }
}
