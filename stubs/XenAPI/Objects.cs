// Stand-in for the XenServer C# SDK's object classes (XenAPI.dll; no registry serves it): each
// class holds the record fields the callers read and sends its calls through the session
// (XML-RPC to the pool master), the async_ ones answering the task that follows the job.
using System;
using System.Collections.Generic;

namespace XenAPI
{
    public partial class VM : XenObject
    {
        public VM()
        {
        }

        public string uuid { get; set; }
        public List<vm_operations> allowed_operations { get; set; }
        public vm_power_state power_state { get; set; }
        public string name_label { get; set; }
        public string name_description { get; set; }
        public bool is_a_template { get; set; }
        public XenRef<Host> resident_on { get; set; }
        public XenRef<Host> affinity { get; set; }
        public long memory_static_max { get; set; }
        public long memory_dynamic_max { get; set; }
        public long memory_dynamic_min { get; set; }
        public long memory_static_min { get; set; }
        public Dictionary<string, string> VCPUs_params { get; set; }
        public long VCPUs_max { get; set; }
        public long VCPUs_at_startup { get; set; }
        public List<XenRef<Console>> consoles { get; set; }
        public List<XenRef<VIF>> VIFs { get; set; }
        public List<XenRef<VBD>> VBDs { get; set; }
        public Dictionary<string, string> other_config { get; set; }
        public bool is_control_domain { get; set; }
        public XenRef<VM_metrics> metrics { get; set; }
        public XenRef<VM_guest_metrics> guest_metrics { get; set; }
        public bool is_a_snapshot { get; set; }
        public XenRef<VM> snapshot_of { get; set; }
        public List<XenRef<VM>> snapshots { get; set; }
        public DateTime snapshot_time { get; set; }
        public XenRef<VM> parent { get; set; }
        public string[] tags { get; set; }
        public Dictionary<string, string> snapshot_info { get; set; }

        public static VM get_record(Session session, string _ref)
        {
            return Record<VM>(session, "VM.get_record", _ref);
        }

        public static XenRef<VM> get_by_uuid(Session session, string _uuid)
        {
            return session.Call<XenRef<VM>>("VM.get_by_uuid", _uuid);
        }

        public static List<XenRef<VM>> get_all(Session session)
        {
            return session.Call<List<XenRef<VM>>>("VM.get_all");
        }

        public static Dictionary<XenRef<VM>, VM> get_all_records(Session session)
        {
            return AllRecords<VM>(session, "VM.get_all_records");
        }

        public static XenRef<Task> async_start(Session session, string _vm, bool _start_paused, bool _force)
        {
            return session.Call<XenRef<Task>>("Async.VM.start", _vm, _start_paused, _force);
        }

        public static XenRef<Task> async_start_on(Session session, string _vm, string _host, bool _start_paused, bool _force)
        {
            return session.Call<XenRef<Task>>("Async.VM.start_on", _vm, _host, _start_paused, _force);
        }

        public static XenRef<Task> async_resume(Session session, string _vm, bool _start_paused, bool _force)
        {
            return session.Call<XenRef<Task>>("Async.VM.resume", _vm, _start_paused, _force);
        }

        public static XenRef<Task> async_resume_on(Session session, string _vm, string _host, bool _start_paused, bool _force)
        {
            return session.Call<XenRef<Task>>("Async.VM.resume_on", _vm, _host, _start_paused, _force);
        }

        public static XenRef<Task> async_clean_shutdown(Session session, string _vm)
        {
            return session.Call<XenRef<Task>>("Async.VM.clean_shutdown", _vm);
        }

        public static XenRef<Task> async_hard_shutdown(Session session, string _vm)
        {
            return session.Call<XenRef<Task>>("Async.VM.hard_shutdown", _vm);
        }

        public static XenRef<Task> async_clean_reboot(Session session, string _vm)
        {
            return session.Call<XenRef<Task>>("Async.VM.clean_reboot", _vm);
        }

        public static XenRef<Task> async_hard_reboot(Session session, string _vm)
        {
            return session.Call<XenRef<Task>>("Async.VM.hard_reboot", _vm);
        }

        public static XenRef<Task> async_suspend(Session session, string _vm)
        {
            return session.Call<XenRef<Task>>("Async.VM.suspend", _vm);
        }

        public static XenRef<Task> async_destroy(Session session, string _vm)
        {
            return session.Call<XenRef<Task>>("Async.VM.destroy", _vm);
        }

        public static XenRef<Task> async_power_state_reset(Session session, string _vm)
        {
            return session.Call<XenRef<Task>>("Async.VM.power_state_reset", _vm);
        }

        public static XenRef<Task> async_clone(Session session, string _vm, string _new_name)
        {
            return session.Call<XenRef<Task>>("Async.VM.clone", _vm, _new_name);
        }

        public static XenRef<Task> async_copy(Session session, string _vm, string _new_name, string _sr)
        {
            return session.Call<XenRef<Task>>("Async.VM.copy", _vm, _new_name, _sr);
        }

        public static XenRef<Task> async_snapshot(Session session, string _vm, string _new_name)
        {
            return session.Call<XenRef<Task>>("Async.VM.snapshot", _vm, _new_name);
        }

        public static XenRef<Task> async_revert(Session session, string _snapshot)
        {
            return session.Call<XenRef<Task>>("Async.VM.revert", _snapshot);
        }

        public static XenRef<Task> async_pool_migrate(Session session, string _vm, string _host, Dictionary<string, string> _options)
        {
            return session.Call<XenRef<Task>>("Async.VM.pool_migrate", _vm, _host, _options);
        }

        public static void hard_shutdown(Session session, string _vm)
        {
            session.Call<string>("VM.hard_shutdown", _vm);
        }

        public static void update_allowed_operations(Session session, string _self)
        {
            session.Call<string>("VM.update_allowed_operations", _self);
        }

        public static void add_to_VCPUs_params(Session session, string _vm, string _key, string _value)
        {
            session.Call<string>("VM.add_to_VCPUs_params", _vm, _key, _value);
        }

        public static void set_VCPUs_params(Session session, string _vm, Dictionary<string, string> _value)
        {
            session.Call<string>("VM.set_VCPUs_params", _vm, _value);
        }

        public static void set_VCPUs_at_startup(Session session, string _self, long _value)
        {
            session.Call<string>("VM.set_VCPUs_at_startup", _self, _value);
        }

        public static void set_VCPUs_max(Session session, string _self, long _value)
        {
            session.Call<string>("VM.set_VCPUs_max", _self, _value);
        }

        public static void set_memory_static_max(Session session, string _self, long _value)
        {
            session.Call<string>("VM.set_memory_static_max", _self, _value);
        }

        public static void set_memory_dynamic_max(Session session, string _self, long _value)
        {
            session.Call<string>("VM.set_memory_dynamic_max", _self, _value);
        }

        public static void set_memory_dynamic_min(Session session, string _self, long _value)
        {
            session.Call<string>("VM.set_memory_dynamic_min", _self, _value);
        }

        public static void set_memory_limits(Session session, string _self, long _static_min, long _static_max, long _dynamic_min, long _dynamic_max)
        {
            session.Call<string>("VM.set_memory_limits", _self, _static_min, _static_max, _dynamic_min, _dynamic_max);
        }

        public static void set_affinity(Session session, string _vm, string _value)
        {
            session.Call<string>("VM.set_affinity", _vm, _value);
        }

        public static void set_is_a_template(Session session, string _vm, bool _value)
        {
            session.Call<string>("VM.set_is_a_template", _vm, _value);
        }

        public static void set_name_label(Session session, string _vm, string _value)
        {
            session.Call<string>("VM.set_name_label", _vm, _value);
        }

        public static void set_name_description(Session session, string _vm, string _value)
        {
            session.Call<string>("VM.set_name_description", _vm, _value);
        }

        public static string[] get_allowed_VBD_devices(Session session, string _vm)
        {
            return session.Call<string[]>("VM.get_allowed_VBD_devices", _vm);
        }

        public static List<vm_operations> get_allowed_operations(Session session, string _vm)
        {
            return session.Call<List<vm_operations>>("VM.get_allowed_operations", _vm);
        }

        public static vm_power_state get_power_state(Session session, string _vm)
        {
            return session.Call<vm_power_state>("VM.get_power_state", _vm);
        }

        public static List<XenRef<VM>> get_snapshots(Session session, string _vm)
        {
            return session.Call<List<XenRef<VM>>>("VM.get_snapshots", _vm);
        }

        public static string get_name_label(Session session, string _vm)
        {
            return session.Call<string>("VM.get_name_label", _vm);
        }

        public static double query_data_source(Session session, string _vm, string _data_source)
        {
            return session.Call<double>("VM.query_data_source", _vm, _data_source);
        }
    }

    public partial class Host : XenObject
    {
        public Host()
        {
        }

        public string uuid { get; set; }
        public string name_label { get; set; }
        public string name_description { get; set; }
        public List<host_allowed_operations> allowed_operations { get; set; }
        public long API_version_major { get; set; }
        public long API_version_minor { get; set; }
        public string API_version_vendor { get; set; }
        public bool enabled { get; set; }
        public Dictionary<string, string> software_version { get; set; }
        public Dictionary<string, string> other_config { get; set; }
        public List<XenRef<VM>> resident_VMs { get; set; }
        public List<XenRef<PBD>> PBDs { get; set; }
        public List<XenRef<PIF>> PIFs { get; set; }
        public List<XenRef<Host_cpu>> host_CPUs { get; set; }
        public string hostname { get; set; }
        public string address { get; set; }
        public XenRef<Host_metrics> metrics { get; set; }
        public string[] tags { get; set; }

        public static Host get_record(Session session, string _ref)
        {
            return Record<Host>(session, "host.get_record", _ref);
        }

        public static XenRef<Host> get_by_uuid(Session session, string _uuid)
        {
            return session.Call<XenRef<Host>>("host.get_by_uuid", _uuid);
        }

        public static List<XenRef<Host>> get_all(Session session)
        {
            return session.Call<List<XenRef<Host>>>("host.get_all");
        }

        public static Dictionary<XenRef<Host>, Host> get_all_records(Session session)
        {
            return AllRecords<Host>(session, "host.get_all_records");
        }

        public static XenRef<Task> async_disable(Session session, string _host)
        {
            return session.Call<XenRef<Task>>("Async.host.disable", _host);
        }

        public static XenRef<Task> async_enable(Session session, string _host)
        {
            return session.Call<XenRef<Task>>("Async.host.enable", _host);
        }

        public static XenRef<Task> async_reboot(Session session, string _host)
        {
            return session.Call<XenRef<Task>>("Async.host.reboot", _host);
        }

        public static XenRef<Task> async_shutdown(Session session, string _host)
        {
            return session.Call<XenRef<Task>>("Async.host.shutdown", _host);
        }

        public static void enable(Session session, string _host)
        {
            session.Call<string>("host.enable", _host);
        }

        public static void reboot(Session session, string _host)
        {
            session.Call<string>("host.reboot", _host);
        }

        public static void shutdown(Session session, string _host)
        {
            session.Call<string>("host.shutdown", _host);
        }

        public static long compute_free_memory(Session session, string _host)
        {
            return session.Call<long>("host.compute_free_memory", _host);
        }

        public static List<host_allowed_operations> get_allowed_operations(Session session, string _host)
        {
            return session.Call<List<host_allowed_operations>>("host.get_allowed_operations", _host);
        }

        public static XenRef<Host_metrics> get_metrics(Session session, string _host)
        {
            return session.Call<XenRef<Host_metrics>>("host.get_metrics", _host);
        }

        public static double query_data_source(Session session, string _host, string _data_source)
        {
            return session.Call<double>("host.query_data_source", _host, _data_source);
        }
    }

    public partial class SR : XenObject
    {
        public SR()
        {
        }

        public string uuid { get; set; }
        public string name_label { get; set; }
        public string name_description { get; set; }
        public List<XenRef<VDI>> VDIs { get; set; }
        public List<XenRef<PBD>> PBDs { get; set; }
        public long physical_utilisation { get; set; }
        public long physical_size { get; set; }
        public string type { get; set; }
        public string content_type { get; set; }
        public bool shared { get; set; }
        public Dictionary<string, string> other_config { get; set; }
        public string[] tags { get; set; }
        public Dictionary<string, string> sm_config { get; set; }

        public static SR get_record(Session session, string _ref)
        {
            return Record<SR>(session, "SR.get_record", _ref);
        }

        public static XenRef<SR> get_by_uuid(Session session, string _uuid)
        {
            return session.Call<XenRef<SR>>("SR.get_by_uuid", _uuid);
        }

        public static Dictionary<XenRef<SR>, SR> get_all_records(Session session)
        {
            return AllRecords<SR>(session, "SR.get_all_records");
        }

        public static XenRef<Task> async_scan(Session session, string _sr)
        {
            return session.Call<XenRef<Task>>("Async.SR.scan", _sr);
        }

        public static void scan(Session session, string _sr)
        {
            session.Call<string>("SR.scan", _sr);
        }
    }

    public partial class VDI : XenObject
    {
        public VDI()
        {
        }

        public string uuid { get; set; }
        public string name_label { get; set; }
        public string name_description { get; set; }
        public XenRef<SR> SR { get; set; }
        public List<XenRef<VBD>> VBDs { get; set; }
        public long virtual_size { get; set; }
        public long physical_utilisation { get; set; }
        public vdi_type type { get; set; }
        public bool read_only { get; set; }
        public Dictionary<string, string> other_config { get; set; }
        public string location { get; set; }
        public bool managed { get; set; }
        public bool missing { get; set; }
        public XenRef<VDI> parent { get; set; }
        public Dictionary<string, string> sm_config { get; set; }
        public bool is_a_snapshot { get; set; }
        public XenRef<VDI> snapshot_of { get; set; }
        public List<XenRef<VDI>> snapshots { get; set; }
        public DateTime snapshot_time { get; set; }
        public string[] tags { get; set; }

        public static VDI get_record(Session session, string _ref)
        {
            return Record<VDI>(session, "VDI.get_record", _ref);
        }

        public static XenRef<VDI> get_by_uuid(Session session, string _uuid)
        {
            return session.Call<XenRef<VDI>>("VDI.get_by_uuid", _uuid);
        }

        public static Dictionary<XenRef<VDI>, VDI> get_all_records(Session session)
        {
            return AllRecords<VDI>(session, "VDI.get_all_records");
        }

        public static XenRef<Task> async_clone(Session session, string _vdi)
        {
            return session.Call<XenRef<Task>>("Async.VDI.clone", _vdi);
        }

        public static XenRef<Task> async_copy(Session session, string _vdi, string _sr)
        {
            return session.Call<XenRef<Task>>("Async.VDI.copy", _vdi, _sr);
        }

        public static XenRef<Task> async_create(Session session, VDI _record)
        {
            return session.Call<XenRef<Task>>("Async.VDI.create", _record);
        }

        public static XenRef<Task> async_destroy(Session session, string _vdi)
        {
            return session.Call<XenRef<Task>>("Async.VDI.destroy", _vdi);
        }

        public static void destroy(Session session, string _vdi)
        {
            session.Call<string>("VDI.destroy", _vdi);
        }

        public static void remove_from_sm_config(Session session, string _vdi, string _key)
        {
            session.Call<string>("VDI.remove_from_sm_config", _vdi, _key);
        }
    }

    public partial class VBD : XenObject
    {
        public VBD()
        {
        }

        public string uuid { get; set; }
        public List<vbd_operations> allowed_operations { get; set; }
        public XenRef<VM> VM { get; set; }
        public XenRef<VDI> VDI { get; set; }
        public string device { get; set; }
        public string userdevice { get; set; }
        public bool bootable { get; set; }
        public vbd_mode mode { get; set; }
        public vbd_type type { get; set; }
        public bool unpluggable { get; set; }
        public bool empty { get; set; }
        public Dictionary<string, string> other_config { get; set; }
        public bool currently_attached { get; set; }

        public static VBD get_record(Session session, string _ref)
        {
            return Record<VBD>(session, "VBD.get_record", _ref);
        }

        public static XenRef<VBD> get_by_uuid(Session session, string _uuid)
        {
            return session.Call<XenRef<VBD>>("VBD.get_by_uuid", _uuid);
        }

        public static Dictionary<XenRef<VBD>, VBD> get_all_records(Session session)
        {
            return AllRecords<VBD>(session, "VBD.get_all_records");
        }

        public static XenRef<Task> async_create(Session session, VBD _record)
        {
            return session.Call<XenRef<Task>>("Async.VBD.create", _record);
        }

        public static XenRef<Task> async_destroy(Session session, string _vbd)
        {
            return session.Call<XenRef<Task>>("Async.VBD.destroy", _vbd);
        }

        public static XenRef<Task> async_plug(Session session, string _vbd)
        {
            return session.Call<XenRef<Task>>("Async.VBD.plug", _vbd);
        }

        public static XenRef<Task> async_unplug(Session session, string _vbd)
        {
            return session.Call<XenRef<Task>>("Async.VBD.unplug", _vbd);
        }
    }

    public partial class VIF : XenObject
    {
        public VIF()
        {
        }

        public string uuid { get; set; }
        public string device { get; set; }
        public XenRef<Network> network { get; set; }
        public XenRef<VM> VM { get; set; }
        public string MAC { get; set; }
        public Dictionary<string, string> other_config { get; set; }
        public bool currently_attached { get; set; }

        public static VIF get_record(Session session, string _ref)
        {
            return Record<VIF>(session, "VIF.get_record", _ref);
        }

        public static XenRef<VIF> get_by_uuid(Session session, string _uuid)
        {
            return session.Call<XenRef<VIF>>("VIF.get_by_uuid", _uuid);
        }

        public static Dictionary<XenRef<VIF>, VIF> get_all_records(Session session)
        {
            return AllRecords<VIF>(session, "VIF.get_all_records");
        }

        public static XenRef<VIF> create(Session session, VIF _record)
        {
            return session.Call<XenRef<VIF>>("VIF.create", _record);
        }

        public static void destroy(Session session, string _vif)
        {
            session.Call<string>("VIF.destroy", _vif);
        }

        public static void plug(Session session, string _vif)
        {
            session.Call<string>("VIF.plug", _vif);
        }

        public static void unplug(Session session, string _vif)
        {
            session.Call<string>("VIF.unplug", _vif);
        }
    }

    public partial class Network : XenObject
    {
        public Network()
        {
        }

        public string uuid { get; set; }
        public string name_label { get; set; }
        public string name_description { get; set; }
        public List<XenRef<VIF>> VIFs { get; set; }
        public List<XenRef<PIF>> PIFs { get; set; }
        public Dictionary<string, string> other_config { get; set; }
        public string bridge { get; set; }
        public string[] tags { get; set; }

        public static Network get_record(Session session, string _ref)
        {
            return Record<Network>(session, "network.get_record", _ref);
        }

        public static XenRef<Network> get_by_uuid(Session session, string _uuid)
        {
            return session.Call<XenRef<Network>>("network.get_by_uuid", _uuid);
        }

        public static Dictionary<XenRef<Network>, Network> get_all_records(Session session)
        {
            return AllRecords<Network>(session, "network.get_all_records");
        }

        public static List<XenRef<Network>> get_by_name_label(Session session, string _label)
        {
            return session.Call<List<XenRef<Network>>>("network.get_by_name_label", _label);
        }
    }

    public partial class PIF : XenObject
    {
        public PIF()
        {
        }

        public string uuid { get; set; }
        public string device { get; set; }
        public XenRef<Network> network { get; set; }
        public XenRef<Host> host { get; set; }
        public string MAC { get; set; }
        public long VLAN { get; set; }
        public bool physical { get; set; }
        public bool currently_attached { get; set; }
        public string IP { get; set; }
        public bool management { get; set; }
        public Dictionary<string, string> other_config { get; set; }

        public static PIF get_record(Session session, string _ref)
        {
            return Record<PIF>(session, "PIF.get_record", _ref);
        }

        public static XenRef<PIF> get_by_uuid(Session session, string _uuid)
        {
            return session.Call<XenRef<PIF>>("PIF.get_by_uuid", _uuid);
        }

        public static Dictionary<XenRef<PIF>, PIF> get_all_records(Session session)
        {
            return AllRecords<PIF>(session, "PIF.get_all_records");
        }
    }

    public partial class PBD : XenObject
    {
        public PBD()
        {
        }

        public string uuid { get; set; }
        public XenRef<Host> host { get; set; }
        public XenRef<SR> SR { get; set; }
        public bool currently_attached { get; set; }
        public Dictionary<string, string> other_config { get; set; }

        public static PBD get_record(Session session, string _ref)
        {
            return Record<PBD>(session, "PBD.get_record", _ref);
        }

        public static XenRef<PBD> get_by_uuid(Session session, string _uuid)
        {
            return session.Call<XenRef<PBD>>("PBD.get_by_uuid", _uuid);
        }

        public static Dictionary<XenRef<PBD>, PBD> get_all_records(Session session)
        {
            return AllRecords<PBD>(session, "PBD.get_all_records");
        }
    }

    public partial class Pool : XenObject
    {
        public Pool()
        {
        }

        public string uuid { get; set; }
        public string name_label { get; set; }
        public string name_description { get; set; }
        public XenRef<Host> master { get; set; }
        public Dictionary<string, string> other_config { get; set; }
        public string[] tags { get; set; }

        public static Pool get_record(Session session, string _ref)
        {
            return Record<Pool>(session, "pool.get_record", _ref);
        }

        public static XenRef<Pool> get_by_uuid(Session session, string _uuid)
        {
            return session.Call<XenRef<Pool>>("pool.get_by_uuid", _uuid);
        }

        public static List<XenRef<Pool>> get_all(Session session)
        {
            return session.Call<List<XenRef<Pool>>>("pool.get_all");
        }

        public static Dictionary<XenRef<Pool>, Pool> get_all_records(Session session)
        {
            return AllRecords<Pool>(session, "pool.get_all_records");
        }

        public static XenRef<Task> async_eject(Session session, string _host)
        {
            return session.Call<XenRef<Task>>("Async.pool.eject", _host);
        }

        public static void designate_new_master(Session session, string _host)
        {
            session.Call<string>("pool.designate_new_master", _host);
        }

        public static void join(Session session, string _master_address, string _master_username, string _master_password)
        {
            session.Call<string>("pool.join", _master_address, _master_username, _master_password);
        }

        public static List<XenRef<Host>> recover_slaves(Session session)
        {
            return session.Call<List<XenRef<Host>>>("pool.recover_slaves");
        }

        public static void set_name_label(Session session, string _pool, string _value)
        {
            session.Call<string>("pool.set_name_label", _pool, _value);
        }
    }

    public partial class Task : XenObject
    {
        public Task()
        {
        }

        public string uuid { get; set; }
        public string name_label { get; set; }
        public string name_description { get; set; }
        public List<task_allowed_operations> allowed_operations { get; set; }
        public DateTime created { get; set; }
        public DateTime finished { get; set; }
        public task_status_type status { get; set; }
        public XenRef<Host> resident_on { get; set; }
        public double progress { get; set; }
        public string type { get; set; }
        public string result { get; set; }
        public string[] error_info { get; set; }
        public Dictionary<string, string> other_config { get; set; }

        public static Task get_record(Session session, string _ref)
        {
            return Record<Task>(session, "task.get_record", _ref);
        }

        public static XenRef<Task> async_cancel(Session session, string _task)
        {
            return session.Call<XenRef<Task>>("Async.task.cancel", _task);
        }

        public static void destroy(Session session, string _task)
        {
            session.Call<string>("task.destroy", _task);
        }

        public static List<task_allowed_operations> get_allowed_operations(Session session, string _task)
        {
            return session.Call<List<task_allowed_operations>>("task.get_allowed_operations", _task);
        }

        public static double get_progress(Session session, string _task)
        {
            return session.Call<double>("task.get_progress", _task);
        }

        public static task_status_type get_status(Session session, string _task)
        {
            return session.Call<task_status_type>("task.get_status", _task);
        }
    }

    public partial class Host_cpu : XenObject
    {
        public Host_cpu()
        {
        }

        public string uuid { get; set; }
        public XenRef<Host> host { get; set; }
        public long number { get; set; }
        public string vendor { get; set; }
        public long speed { get; set; }
        public string modelname { get; set; }
        public long family { get; set; }
        public long model { get; set; }
        public string stepping { get; set; }
        public string flags { get; set; }
        public double utilisation { get; set; }
        public Dictionary<string, string> other_config { get; set; }

        public static Host_cpu get_record(Session session, string _ref)
        {
            return Record<Host_cpu>(session, "host_cpu.get_record", _ref);
        }

        public static XenRef<Host_cpu> get_by_uuid(Session session, string _uuid)
        {
            return session.Call<XenRef<Host_cpu>>("host_cpu.get_by_uuid", _uuid);
        }

        public static List<XenRef<Host_cpu>> get_all(Session session)
        {
            return session.Call<List<XenRef<Host_cpu>>>("host_cpu.get_all");
        }

        public static Dictionary<XenRef<Host_cpu>, Host_cpu> get_all_records(Session session)
        {
            return AllRecords<Host_cpu>(session, "host_cpu.get_all_records");
        }
    }

    public partial class Host_metrics : XenObject
    {
        public Host_metrics()
        {
        }

        public string uuid { get; set; }
        public long memory_total { get; set; }
        public bool live { get; set; }
        public Dictionary<string, string> other_config { get; set; }

        public static Host_metrics get_record(Session session, string _ref)
        {
            return Record<Host_metrics>(session, "host_metrics.get_record", _ref);
        }

        public static XenRef<Host_metrics> get_by_uuid(Session session, string _uuid)
        {
            return session.Call<XenRef<Host_metrics>>("host_metrics.get_by_uuid", _uuid);
        }

        public static List<XenRef<Host_metrics>> get_all(Session session)
        {
            return session.Call<List<XenRef<Host_metrics>>>("host_metrics.get_all");
        }

        public static Dictionary<XenRef<Host_metrics>, Host_metrics> get_all_records(Session session)
        {
            return AllRecords<Host_metrics>(session, "host_metrics.get_all_records");
        }

        public static bool get_live(Session session, string _host_metrics)
        {
            return session.Call<bool>("host_metrics.get_live", _host_metrics);
        }

        public static long get_memory_total(Session session, string _host_metrics)
        {
            return session.Call<long>("host_metrics.get_memory_total", _host_metrics);
        }
    }

    public partial class VM_metrics : XenObject
    {
        public VM_metrics()
        {
        }

        public string uuid { get; set; }
        public long VCPUs_number { get; set; }
        public Dictionary<long, double> VCPUs_utilisation { get; set; }
        public Dictionary<string, string> VCPUs_params { get; set; }
        public string[] state { get; set; }
        public DateTime start_time { get; set; }
        public Dictionary<string, string> other_config { get; set; }

        public static VM_metrics get_record(Session session, string _ref)
        {
            return Record<VM_metrics>(session, "VM_metrics.get_record", _ref);
        }

        public static XenRef<VM_metrics> get_by_uuid(Session session, string _uuid)
        {
            return session.Call<XenRef<VM_metrics>>("VM_metrics.get_by_uuid", _uuid);
        }

        public static List<XenRef<VM_metrics>> get_all(Session session)
        {
            return session.Call<List<XenRef<VM_metrics>>>("VM_metrics.get_all");
        }

        public static Dictionary<XenRef<VM_metrics>, VM_metrics> get_all_records(Session session)
        {
            return AllRecords<VM_metrics>(session, "VM_metrics.get_all_records");
        }
    }

    public partial class VM_guest_metrics : XenObject
    {
        public VM_guest_metrics()
        {
        }

        public string uuid { get; set; }
        public Dictionary<string, string> os_version { get; set; }
        public Dictionary<string, string> PV_drivers_version { get; set; }
        public Dictionary<string, string> memory { get; set; }
        public Dictionary<string, string> disks { get; set; }
        public Dictionary<string, string> networks { get; set; }
        public Dictionary<string, string> other { get; set; }
        public Dictionary<string, string> other_config { get; set; }
        public bool live { get; set; }

        public static VM_guest_metrics get_record(Session session, string _ref)
        {
            return Record<VM_guest_metrics>(session, "VM_guest_metrics.get_record", _ref);
        }

        public static XenRef<VM_guest_metrics> get_by_uuid(Session session, string _uuid)
        {
            return session.Call<XenRef<VM_guest_metrics>>("VM_guest_metrics.get_by_uuid", _uuid);
        }

        public static Dictionary<XenRef<VM_guest_metrics>, VM_guest_metrics> get_all_records(Session session)
        {
            return AllRecords<VM_guest_metrics>(session, "VM_guest_metrics.get_all_records");
        }
    }

    public partial class Console : XenObject
    {
        public Console()
        {
        }

        public string uuid { get; set; }
        public console_protocol protocol { get; set; }
        public string location { get; set; }
        public XenRef<VM> VM { get; set; }
        public Dictionary<string, string> other_config { get; set; }

        public static string get_location(Session session, string _console)
        {
            return session.Call<string>("console.get_location", _console);
        }

        public static console_protocol get_protocol(Session session, string _console)
        {
            return session.Call<console_protocol>("console.get_protocol", _console);
        }
    }

    public enum vm_power_state
    {
        Halted,
        Paused,
        Running,
        Suspended,
        unknown
    }

    public enum vm_operations
    {
        snapshot,
        clone,
        copy,
        create_template,
        revert,
        checkpoint,
        snapshot_with_quiesce,
        provision,
        start,
        start_on,
        pause,
        unpause,
        clean_shutdown,
        clean_reboot,
        hard_shutdown,
        power_state_reset,
        hard_reboot,
        suspend,
        csvm,
        resume,
        resume_on,
        pool_migrate,
        migrate_send,
        get_boot_record,
        send_sysrq,
        send_trigger,
        query_services,
        changing_memory_live,
        awaiting_memory_live,
        changing_dynamic_range,
        changing_static_range,
        changing_memory_limits,
        changing_shadow_memory,
        changing_shadow_memory_live,
        changing_VCPUs,
        changing_VCPUs_live,
        assert_operation_valid,
        data_source_op,
        update_allowed_operations,
        make_into_template,
        @import,
        export,
        metadata_export,
        reverting,
        destroy,
        unknown
    }

    public enum host_allowed_operations
    {
        provision,
        evacuate,
        shutdown,
        reboot,
        power_on,
        vm_start,
        vm_resume,
        vm_migrate,
        unknown
    }

    public enum vbd_operations
    {
        attach,
        eject,
        insert,
        plug,
        unplug,
        unplug_force,
        pause,
        unpause,
        unknown
    }

    public enum vbd_mode
    {
        RO,
        RW,
        unknown
    }

    public enum vbd_type
    {
        CD,
        Disk,
        unknown
    }

    public enum vdi_type
    {
        system,
        user,
        ephemeral,
        suspend,
        crashdump,
        ha_statefile,
        metadata,
        redo_log,
        unknown
    }

    public enum task_status_type
    {
        pending,
        success,
        failure,
        cancelling,
        cancelled,
        unknown
    }

    public enum task_allowed_operations
    {
        cancel,
        unknown
    }

    public enum console_protocol
    {
        vt100,
        rfb,
        rdp,
        unknown
    }

    public enum ip_configuration_mode
    {
        None,
        DHCP,
        Static,
        unknown
    }
}
