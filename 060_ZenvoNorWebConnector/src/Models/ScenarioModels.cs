/*
 * Pairs a Scenario with its ScenarioRelation and reads identity and type from the scenario, and
 * point and priority from the relation. Priority writes straight through to the relation object,
 * so the change is visible to anything else holding that relation.
 */
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;
using System;
using System.Text;

namespace ZenvoNor.WebConnector.Models
{
    public class ScenarioModels
    {
        public Scenario Scenario { get; private set; }
        public ScenarioRelation ScenarioRelation { get; private set; }

        public string ScenarioName { get { return Scenario.Name; } }
        public Guid ScenarioId { get { return Scenario.Identifier; } }
        public ScenarioType ScenarioType { get { return Scenario.Type; } }
        public ScenarioPoint ScenarioPoint { get { return ScenarioRelation.ScenarioPoint; } }

        public int Priority { get { return ScenarioRelation.Priority; } set { ScenarioRelation.Priority = value; } }

        /// <summary>
        /// Both arguments are required because every derived property dereferences them without a
        /// null check.
        /// </summary>
        public ScenarioModels(Scenario scenario, ScenarioRelation scenarioRelation)
        {
            if (scenario == null) throw new ArgumentNullException("scenario");
            if (scenarioRelation == null) throw new ArgumentNullException("scenarioRelation");

            Scenario = scenario;
            ScenarioRelation = scenarioRelation;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<Scenario: {0} ({1})", ScenarioName, ScenarioId);
            // Removes an "Unknown, " entry from the enum's text when it lists several values, so
            // only the meaningful flags are shown.
            sb.AppendFormat(", Type=[{0}]", ScenarioType.ToString().Replace("Unknown, ", ""));
            sb.AppendFormat(", Priority={0}", Priority);
            sb.AppendFormat(", Point={0}", ScenarioPoint);
            // ImageId, Location and Path come straight from the Scenario and are printed even when
            // empty or null.
            sb.AppendFormat(", ImageId={0}", Scenario.ScenarioImageId);
            sb.AppendFormat(", Location=[{0}]", Scenario.Location);
            sb.AppendFormat(", Path=[{0}]", Scenario.Path);
            sb.Append(">");
            return sb.ToString();
        }
    }
}
