/*
 * Holds the SOL console's startup arguments, adding a required account and timing settings with
 * defaults on top of the shared ConsoleArguments parsing. Config bundles the timing settings into
 * one SOLConfigurationValues object on first read.
 */
using ZenvoNor.Gui.Models;
using ZenvoNor.OutOfBand;
using System;

namespace ZenvoNor.Gui.SOLConsole.Model
{
    public class SolConsoleArguments : ConsoleArguments
    {
        private SOLConfigurationValues _config;

        [ArgumentAttribute(Required = true)]
        public override string Account { get; set; }

        [ArgumentAttribute(Default = 10000)]
        public int KeepAliveInterval { get; set; }

        [ArgumentAttribute(Default = 500)]
        public int SendRetryInterval { get; set; }

        [ArgumentAttribute(Default = 5)]
        public int SendRetryMaxCount { get; set; }

        [ArgumentAttribute(Default = -1)]
        public int AutoDisconnectTimeout { get; set; }

        public SOLConfigurationValues Config
        {
            get
            {
                // Built once and cached, so changes to the settings after the first read of Config
                // are not carried into it.
                if (_config == null)
                {
                    _config = new SOLConfigurationValues(KeepAliveInterval, SendRetryInterval, SendRetryMaxCount, AutoDisconnectTimespan);
                }

                return _config;
            }
        }

        public TimeSpan AutoDisconnectTimespan
        {
            get
            {
                // AutoDisconnectTimeout is read as hours; the default -1 gives a span of minus one
                // hour.
                return TimeSpan.FromHours(AutoDisconnectTimeout);
            }
        }

        public SolConsoleArguments()
            : base()
        {

        }

        public SolConsoleArguments(Uri startupUri)
            : base(startupUri)
        {

        }

        public SolConsoleArguments(string[] arguments)
            : base(arguments)
        {
        }

    }
}
