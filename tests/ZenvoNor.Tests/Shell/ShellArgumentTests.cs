using System;
using System.Diagnostics;
using System.IO;
using Xunit;
using ZenvoNor.Encrypt;

namespace ZenvoNor.Tests.Shell
{
    // ssc (build/ssc): MainShell finds the command named by the leading words among the [Command]
    // classes of its assembly, and CommandBase splits the rest into parameters and options and
    // checks their count before the command runs.
    public class ShellArgumentTests
    {
        private static int Run(string arguments, out string output)
        {
            string dir = Path.GetDirectoryName(typeof(ShellArgumentTests).Assembly.Location);
            string ssc = Path.GetFullPath(Path.Combine(dir, "..", "..", "..", "..", "build", "ssc", "bin", "Debug", "ssc.exe"));
            var start = new ProcessStartInfo("mono", "\"" + ssc + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Path.GetTempPath(),
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(start))
            {
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Fact]
        public void CommandWordsAreMatchedAndTheParameterReachesTheCommand()
        {
            string output;
            int code = Run("-q encrypt-string s3cret", out output);

            Assert.Equal(0, code);
            Assert.Equal("s3cret", EncryptManager.Decode(output.Trim()));
        }

        [Fact]
        public void WrongParameterCountPrintsTheUsageAndReturnsArgumentError()
        {
            string output;
            int code = Run("encrypt-string one two", out output);

            Assert.Equal(1, code);
            Assert.Contains("The number of parameters is invalid.", output);
            Assert.Contains("Usage: ssc encrypt-string <text>", output);
            Assert.Contains("Exit code: 1", output);
        }

        // The arguments are logged (App.config's LogFileOutputPath, /tmp) before the logon, an account's password masked
        // also when it holds '=' (it was logged as given).
        [Fact]
        public void AnAccountsPasswordIsMaskedInTheLog()
        {
            string name = "hp" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string output;
            Run("hostprofile create " + name + " -account name=adm,password=pa=ss", out output);

            string line = Array.FindLast(File.ReadAllLines("/tmp/taltanor.log"), l => l.Contains("Command Args = [" + name));
            Assert.Contains("password=****", line);
            Assert.DoesNotContain("pa=ss", line);
        }

        // maintenance cmdb works on the CMDB without the connector, so its own checks run here:
        // the recovery model is simple or full, the defragment average lies within 0-99.
        [Fact]
        public void MaintenanceCmdbRejectsAnUnknownRecoveryModelAndAnAverageOutOfRange()
        {
            string output;
            Assert.Equal(1, Run("maintenance cmdb -recoverymodel bulk", out output));
            Assert.Contains("The value of recoverymodel is invalid: \"bulk\".", output);

            Assert.Equal(1, Run("maintenance cmdb -defrag 100", out output));
            Assert.Contains("The value of average is invalid: \"100\".", output);
        }
    

        // Each maintenance option does its work on the CMDB, and the recovery model set is read back.
        [Fact]
        public void MaintenanceCmdbOptionsRunAndTheRecoveryModelReadsBack()
        {
            string output;
            Assert.Equal(0, Run("maintenance cmdb -defrag 10", out output));
            Assert.Equal(0, Run("maintenance cmdb -shrinkdata", out output));
            Assert.Equal(0, Run("maintenance cmdb -shrinklog", out output));
            foreach (string model in new[] { "full", "simple" })
            {
                Assert.Equal(0, Run("maintenance cmdb -recoverymodel " + model, out output));
                Assert.Equal(0, Run("maintenance cmdb", out output));
                Assert.Matches("(?i)recovery.*" + model, output);
            }
        }
    }
}
