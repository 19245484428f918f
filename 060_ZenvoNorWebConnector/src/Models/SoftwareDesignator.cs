/*
 * Represents a software name that may be qualified by a deployment manager host and type, written
 * as "name/host<type>", or as "name/<localhost>" for a local script. TryParse splits that text
 * with a regex. The constructor builds a private canonical ScenarioName that drives equality and
 * hashing, and ToString gives a shorter display form without the manager type.
 */
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;
using System;
using System.Text.RegularExpressions;

namespace ZenvoNor.WebConnector.Models
{
    public class SoftwareDesignator
    {
        /// <summary>
        /// Anchored, with lazy groups. "App/dpm01&lt;WinLinux&gt;" yields App, dpm01 and WinLinux,
        /// and a string without a slash or angle brackets does not match.
        /// </summary>
        private static readonly Regex ScenarioNameRegex = new Regex(@"\A(.+?)/(.+?)<(.+?)>\z");

        public static bool TryParse(string scenarioName, out SoftwareDesignator result)
        {
            string softwareName;
            string dpmHost;
            ManagerType dpmType;
            // Parsing never sets a scenario type, so None is passed and only a "<localhost>" host
            // can turn the result into a local script.
            ScenarioType scenarioType = ScenarioType.None;

            if (!TryParse(scenarioName, out softwareName, out dpmHost, out dpmType))
            {
                result = null;
                return false;
            }

            result = new SoftwareDesignator(softwareName, dpmHost, scenarioType, dpmType);
            return true;
        }

        public static bool TryParse(string scenarioName, out string softwareName, out string hostName, out ManagerType dpmType)
        {
            var m = ScenarioNameRegex.Match(scenarioName);
            if (!m.Success)
            {
                softwareName = null;
                hostName = null;
                dpmType = ManagerType.Unknown;
                return false;
            }

            softwareName = m.Groups[1].Value;
            hostName = m.Groups[2].Value;

            // The comparison is case-insensitive through ToLower, so "WINLINUX" maps to
            // DpmWinLinux. An unrecognized type still returns true, with Unknown.
            switch (m.Groups[3].Value.ToLower())
            {
                case "winlinux":
                    dpmType = ManagerType.DpmWinLinux;
                    break;

                case "hpux":
                    dpmType = ManagerType.DpmHpux;
                    break;

                default:
                    dpmType = ManagerType.Unknown;
                    break;
            }

            return true;
        }

        public string SoftwareName { get; private set; }
        public ScenarioType ScenarioType { get; private set; }
        public string DeploymentManager { get; private set; }
        public ManagerType DpmType { get; private set; }
        private string ScenarioName { get; set; }

        public string ManagedName
        {
            get { return SoftwareName; }
        }

        /// <summary>
        /// Both this and IsScenarioName are false when SoftwareName is blank. A local script has a
        /// null DeploymentManager, so it also counts as a managed name.
        /// </summary>
        public bool IsManagedName
        {
            get { return SoftwareName.IsNotBlank() && DeploymentManager.IsBlank(); }
        }

        public bool IsScenarioName
        {
            get { return SoftwareName.IsNotBlank() && DeploymentManager.IsNotBlank(); }
        }

        public bool IsLocalScript
        {
            get { return ScenarioType == ScenarioType.LocalScript; }
        }

        public SoftwareDesignator(string softwareName, string dpmHost, ScenarioType scenarioType = ScenarioType.None, ManagerType dpmType = ManagerType.DpmWinLinux)
        {
            SoftwareName = softwareName;
            DeploymentManager = dpmHost;
            ScenarioType = scenarioType;
            DpmType = dpmType;

            // The "<localhost>" host marker is not kept as a manager. It switches the designator
            // to a local script with no manager and an Unknown manager type.
            if (dpmHost == "<localhost>")
            {
                DeploymentManager = null;
                DpmType = ManagerType.Unknown;
                ScenarioType = ScenarioType.LocalScript;
            }

            // Example: ("App", "dpm01", None, DpmHpux) gives "App/dpm01<Hpux>", because the "Dpm"
            // prefix is stripped from the enum name. With no manager the name is just "App". This
            // line uses the parameters rather than the properties, which is fine because the
            // localhost case is handled first.
            if (IsLocalScript)
                ScenarioName = string.Format("{0}/<localhost>", softwareName);
            else if (DeploymentManager.IsEmpty())
                ScenarioName = softwareName;
            else
                ScenarioName = string.Format("{0}/{1}<{2}>", softwareName, dpmHost, dpmType.ToString().RegexReplace("^Dpm", ""));
        }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;

            // The comparison is an ordinal, case-sensitive match of ScenarioName, so the same
            // software on the same host with a different manager type is not equal.
            return this.ScenarioName.Equals((obj as SoftwareDesignator).ScenarioName);
        }

        public override int GetHashCode()
        {
            return this.ScenarioName.GetHashCode();
        }

        /// <summary>
        /// The manager type is omitted here, so two designators that are not equal can print the
        /// same text.
        /// </summary>
        public override string ToString()
        {
            if (IsLocalScript)
                return string.Format("{0}/<localhost>", SoftwareName);
            if (IsScenarioName)
                return string.Format("{0}/{1}", SoftwareName, DeploymentManager);

            return SoftwareName;
        }
    }
}
