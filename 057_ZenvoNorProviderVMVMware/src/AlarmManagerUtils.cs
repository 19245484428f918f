/*
 * Keeps two named alarms in line with thresholds held in EventManage.Instance: a VM heartbeat
 * alarm and a datastore overallocation alarm. Each public entry point looks the alarm up by name
 * and creates it on the given entity when it is absent. Otherwise a Check method compares the
 * stored definition with the expected one, and the matching Reconfig method runs only on a
 * mismatch. Create and Reconfig build identical AlarmSpecs, so a reconfigure replaces the whole
 * definition. Metric expressions resolve their counter id through a fresh PerformanceManager, and
 * both alarms take their settings from CreateAlarmSetting.
 */
using System;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    class AlarmManagerUtils
    {
        /// <summary>
        /// Both heartbeat variants share this one name. Whichever shape was created earlier is
        /// found by the lookup, and if its expression type differs from the one now chosen, the
        /// check fails and the alarm is rewritten into the other shape.
        /// </summary>
        private const string VMHeartbeatName = "Virtual Machine Heartbeat";
        /// <summary>
        /// Property path handed to FindStateAlarmExpressions; a non-empty result selects the
        /// state-expression variant of the heartbeat alarm.
        /// </summary>
        private const string VMHeartbeatStatePath = "summary.quickStats.guestHeartbeatStatus";
        private const string DatastoreProvisionName = "Datastore Overallocation on disk";
        private AlarmManager am;
        private Connection conn;

        /// <summary>
        /// Counter that the datastore alarm watches: the latest provisioned value in the disk
        /// group, compared with isAbove against the red and yellow limits.
        /// </summary>
        private PerfCounterSpec DatastoreProvisionConterSpec = new PerfCounterSpec(
            PerfCounterNameType.provisioned,
            PerfCounterGroupType.disk,
            PerfSummaryType.latest);

        internal AlarmManagerUtils(Connection conn)
        {
            this.conn = conn;
            am = new AlarmManager(conn, conn.ServiceContent.alarmManager);
            am.RefreshAll();
        }
        internal void CreateHeartbeatAlarm(ManagedEntity entity)
        {
            CreateHeartbeatAlarm(entity.Self);
        }

        /// <summary>
        /// Chooses the alarm shape first and then checks existence. When the alarm manager offers
        /// state expressions for guestHeartbeatStatus, the Vc variant is used; a null or empty
        /// result selects the Taltanor metric variant. In either branch a missing alarm is created
        /// on mor, and an existing one is reconfigured only if its check fails. The lookup is by
        /// name through the connection, so mor matters only when creating.
        /// </summary>
        internal void CreateHeartbeatAlarm(ManagedObjectReference mor)
        {
            VMwareLogger.Trace1.Log("Called");
            var alarm = Alarm.FindAlarmByName(conn, VMHeartbeatName);
            var statePath = am.FindStateAlarmExpressions(VMHeartbeatStatePath);
            if (statePath == null || statePath.Length == 0)
            {
                if (alarm == null)
                {
                    CreateTaltanorHeartbeatAlarm(mor);
                }
                else
                {
                    if (!CheckTaltanorHeartbeatAlarm(alarm))
                    {
                        ReconfigTaltanorHeartbeatAlarm(alarm);
                    }
                }
            }
            else
            {
                if (alarm == null)
                {

                    CreateVcHeartbeatAlarm(mor);
                }
                else
                {
                    if (!CheckVcHeartbeatAlarm(alarm))
                    {
                        ReconfigVcHeartbeatAlarm(alarm);
                    }
                }
            }
        }

        internal void CreateVcHeartbeatAlarm(ManagedEntity entity)
        {
            CreateVcHeartbeatAlarm(entity.Self);
        }

        internal void CreateVcHeartbeatAlarm(ManagedObjectReference mor)
        {
            VMwareLogger.Trace1.Log("Called");
            var spec = new AlarmSpec();
            // Takes the first state expression returned for the heartbeat path and clears its
            // yellow condition, so the alarm only goes red; CheckVcHeartbeatAlarm looks for
            // exactly that cleared yellow. Indexing [0] needs a non-empty result, which
            // CreateHeartbeatAlarm confirms before choosing this branch.
            var ex = am.FindStateAlarmExpressions(VMHeartbeatStatePath);
            var exRed = ex[0];
            exRed.yellow = null;
            spec.action = null;
            spec.description = "";
            spec.enabled = true;
            spec.expression = CreateOrAlarmExpression(new AlarmExpression[] { exRed });
            spec.name = VMHeartbeatName;
            spec.setting = CreateAlarmSetting();
            am.CreateAlarm(mor, spec);

        }

        /// <summary>
        /// Builds the same spec as CreateVcHeartbeatAlarm but applies it to the existing alarm. It
        /// re-queries the state expressions, so it also expects at least one to exist.
        /// </summary>
        internal void ReconfigVcHeartbeatAlarm(Alarm alarm)
        {
            VMwareLogger.Trace1.Log("Called");
            var spec = new AlarmSpec();
            var ex = am.FindStateAlarmExpressions(VMHeartbeatStatePath);
            var exRed = ex[0];
            exRed.yellow = null;
            spec.action = null;
            spec.description = "";
            spec.enabled = true;
            spec.expression = CreateOrAlarmExpression(new AlarmExpression[] { exRed });
            spec.name = VMHeartbeatName;
            spec.setting = CreateAlarmSetting();
            alarm.ReconfigureAlarm(spec);
        }

        /// <summary>
        /// Passes only when two things hold: the expression is an OR whose state items all lack a
        /// yellow condition, and the reporting frequency equals the configured heartbeat frequency.
        /// Items that are not state expressions are skipped, and tolerance is not compared.
        /// Example: an alarm holding a bare metric expression fails the cast and returns false.
        /// </summary>
        internal bool CheckVcHeartbeatAlarm(Alarm alarm)
        {
            VMwareLogger.Trace1.Log("Called");
            var ex = alarm.AlarmInfo.expression as OrAlarmExpression;
            if (ex == null)
            {
                return false;
            }
            foreach (var orItem in ex.expression)
            {
                var state = orItem as StateAlarmExpression;
                if (state != null)
                {
                    if (state.yellow != null)
                    {
                        return false;
                    }
                }
            }
            var frequency = alarm.AlarmInfo.setting.reportingFrequency;
            if (frequency != EventManage.Instance.VMHeartbeatFrequency)
            {
                return false;
            }
            return true;
        }

        internal void CreateTaltanorHeartbeatAlarm(ManagedEntity entity)
        {
            CreateTaltanorHeartbeatAlarm(entity.Self);
        }

        internal void CreateTaltanorHeartbeatAlarm(ManagedObjectReference mor)
        {
            VMwareLogger.Trace1.Log("Called");
            var spec = new AlarmSpec();
            // Red is the configured heartbeat threshold and yellow is -1, which
            // CreateMetricAlarmExpression turns into yellowSpecified = false. The alarm therefore
            // only goes red, when the summed heartbeat counter falls below the threshold.
            var alarmSpec = new MetricAlarmSpec(
                        PerfTargetType.VirtualMachine,
                        EventManage.Instance.VMHeartbeatAlarmThreshold,
                        -1,
                        MetricAlarmOperator.isBelow,
                        PerfCounterNameType.heartbeat,
                        PerfCounterGroupType.sys,
                        PerfSummaryType.summation
                        );
            spec.action = null;
            spec.description = "";
            spec.enabled = true;
            spec.expression = CreateMetricAlarmExpression(alarmSpec);
            spec.name = VMHeartbeatName;
            spec.setting = CreateAlarmSetting();
            am.CreateAlarm(mor, spec);
        }

        internal void ReconfigTaltanorHeartbeatAlarm(Alarm alarm)
        {
            VMwareLogger.Trace1.Log("Called");
            var spec = new AlarmSpec();
            var alarmSpec = new MetricAlarmSpec(
                        PerfTargetType.VirtualMachine,
                        EventManage.Instance.VMHeartbeatAlarmThreshold,
                        -1,
                        MetricAlarmOperator.isBelow,
                        PerfCounterNameType.heartbeat,
                        PerfCounterGroupType.sys,
                        PerfSummaryType.summation
                        );
            spec.action = null;
            spec.description = "";
            spec.enabled = true;
            spec.expression = CreateMetricAlarmExpression(alarmSpec);
            spec.name = VMHeartbeatName;
            spec.setting = CreateAlarmSetting();
            alarm.ReconfigureAlarm(spec);
        }

        /// <summary>
        /// Expects a bare MetricAlarmExpression that is not wrapped in an OR. It passes only when
        /// the red value, reporting frequency and tolerance all match the EventManage heartbeat
        /// settings; yellow, operator and counter are not compared.
        /// </summary>
        internal bool CheckTaltanorHeartbeatAlarm(Alarm alarm)
        {
            VMwareLogger.Trace1.Log("Called");
            var ex = alarm.AlarmInfo.expression as MetricAlarmExpression;
            if (ex == null)
            {
                return false;
            }
            var threshold = ex.red;
            var frequency = alarm.AlarmInfo.setting.reportingFrequency;
            var tolerance = alarm.AlarmInfo.setting.toleranceRange;

            if (threshold != EventManage.Instance.VMHeartbeatAlarmThreshold)
            {
                return false;
            }
            if (frequency != EventManage.Instance.VMHeartbeatFrequency)
            {
                return false;
            }
            if (tolerance != EventManage.Instance.VMHeartbeatTolerance)
            {
                return false;
            }
            return true;
        }

        internal void CreateDatastoreProvisionAlarm(ManagedEntity entity)
        {
            CreateDatastoreProvisionAlarm(entity.Self);
        }

        /// <summary>
        /// Same find, check, then create-or-reconfigure flow as the heartbeat alarm, but with a
        /// single shape. The lookup is by DatastoreProvisionName, and mor is used only when
        /// creating.
        /// </summary>
        internal void CreateDatastoreProvisionAlarm(ManagedObjectReference mor)
        {
            VMwareLogger.Trace1.Log("Called");
            var alarm = Alarm.FindAlarmByName(conn, DatastoreProvisionName);
            if (alarm == null)
            {
                CreateVcDatastoreProvisionAlarm(mor);
            }
            else
            {
                if (!CheckVcDatastoreProvisionAlarm(alarm))
                {
                    ReconfigVcDatastoreProvisionAlarm(alarm);
                }
            }
        }

        internal void CreateVcDatastoreProvisionAlarm(ManagedObjectReference mor)
        {
            VMwareLogger.Trace1.Log("Called");
            var spec = new AlarmSpec();

            // Yellow and red come from the datastore provision settings. With isAbove, a
            // provisioned value over yellow warns and one over red alerts; a -1 in either turns
            // that level off in CreateMetricAlarmExpression.
            var metric = new MetricAlarmSpec(
                    PerfTargetType.Datastore,
                    EventManage.Instance.Datastore_Provision_Red,
                    EventManage.Instance.Datastore_Provision_Yellow,
                    MetricAlarmOperator.isAbove,
                    DatastoreProvisionConterSpec.Name,
                    DatastoreProvisionConterSpec.Group,
                    DatastoreProvisionConterSpec.Type);

            spec.action = null;
            spec.description = "";
            spec.enabled = true;
            spec.expression = CreateOrAlarmExpression(new AlarmExpression[] { CreateMetricAlarmExpression(metric) });
            spec.name = DatastoreProvisionName;
            spec.setting = CreateAlarmSetting();
            am.CreateAlarm(mor, spec);
        }

        internal void ReconfigVcDatastoreProvisionAlarm(Alarm alarm)
        {
            VMwareLogger.Trace1.Log("Called");
            var spec = new AlarmSpec();

            var metric = new MetricAlarmSpec(
                    PerfTargetType.Datastore,
                    EventManage.Instance.Datastore_Provision_Red,
                    EventManage.Instance.Datastore_Provision_Yellow,
                    MetricAlarmOperator.isAbove,
                    DatastoreProvisionConterSpec.Name,
                    DatastoreProvisionConterSpec.Group,
                    DatastoreProvisionConterSpec.Type);

            spec.action = null;
            spec.description = "";
            spec.enabled = true;
            spec.expression = CreateOrAlarmExpression(new AlarmExpression[] { CreateMetricAlarmExpression(metric) });
            spec.name = DatastoreProvisionName;
            spec.setting = CreateAlarmSetting();
            alarm.ReconfigureAlarm(spec);
        }

        /// <summary>
        /// Compares only red and yellow of each metric item inside an OR expression. Frequency and
        /// tolerance are not checked, and an OR with no metric items passes.
        /// </summary>
        internal bool CheckVcDatastoreProvisionAlarm(Alarm alarm)
        {
            VMwareLogger.Trace1.Log("Called");
            var ex = alarm.AlarmInfo.expression as OrAlarmExpression;
            if (ex == null)
            {
                return false;
            }
            foreach (var orItem in ex.expression)
            {
                var metrics = orItem as MetricAlarmExpression;
                if (metrics != null)
                {
                    if (metrics.yellow != EventManage.Instance.Datastore_Provision_Yellow)
                    {
                        return false;
                    }
                    if (metrics.red != EventManage.Instance.Datastore_Provision_Red)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private OrAlarmExpression CreateOrAlarmExpression(AlarmExpression[] express)
        {
            return new OrAlarmExpression()
            {
                expression = express,
            };
        }

        /// <summary>
        /// Copies the spec's thresholds and operator into a new expression and resolves the counter
        /// id. A value of -1 marks a level as not set: Red 90 and Yellow -1 give redSpecified true
        /// and yellowSpecified false.
        /// </summary>
        private MetricAlarmExpression CreateMetricAlarmExpression(MetricAlarmSpec spec)
        {
            var ex = new MetricAlarmExpression();
            var counterSpc = new PerfCounterSpec(spec.CounterName, spec.CounterGroup, spec.CounterType);
            ex.metric = GetPerfMetricId(counterSpc);
            ex.@operator = spec.Op;
            ex.red = spec.Red;
            ex.redSpecified = (spec.Red == -1) ? false : true;
            ex.yellow = spec.Yellow;
            ex.yellowSpecified = (spec.Yellow == -1) ? false : true;
            ex.type = VMwareEnum.ToString(spec.Type);
            return ex;
        }

        /// <summary>
        /// The only source of alarm settings. The heartbeat and datastore alarms both get
        /// VMHeartbeatFrequency and VMHeartbeatTolerance, and the checks compare against the same
        /// values, so changing them here affects every alarm shape.
        /// </summary>
        private AlarmSetting CreateAlarmSetting()
        {
            return new AlarmSetting()
            {
                reportingFrequency = EventManage.Instance.VMHeartbeatFrequency,
                toleranceRange = EventManage.Instance.VMHeartbeatTolerance,
            };
        }

        /// <summary>
        /// Builds and refreshes a new PerformanceManager on each call, so every metric expression
        /// costs a fresh counter lookup; any exception from it reaches the caller as is.
        /// </summary>
        private PerfMetricId GetPerfMetricId(PerfCounterSpec spec)
        {
            var metric = new PerfMetricId();
            PerfCounterInfo perfCounterInfo = null;
            try
            {
                var pm = new PerformanceManager(conn, conn.ServiceContent.perfManager);
                pm.RefreshAll();
                perfCounterInfo = pm.GetPerfCounterInfo(spec);
            }
            catch (Exception)
            {
                throw;
            }
            metric.counterId = perfCounterInfo.key;
            metric.instance = "";
            return metric;
        }
    }
}
