using System;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using System.Net;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Diagnostics;
using System.Reflection;

namespace ZenvoNor.Provider.VM.Kvm.Libvirt
{
	/// <summary>
	/// libvirt(C++ dll)の構造体のポインタを保持する抽象クラス。
	/// </summary>
	internal abstract class VirStructPtr : SafeHandle
	{
		/// <summary>
		/// libvirtが返すポインタを保持する（無効値はNULL）。
		/// </summary>
		protected VirStructPtr() : base(IntPtr.Zero, true) { }

		/// <summary>
		/// デストラクタ。
		/// </summary>
		~VirStructPtr() 
		{
			// The finalizer runs on the finalizer thread at a time chosen by the GC. It calls
			// Free, and that can also be reached explicitly through LibvirtWrapperBase.Free. Free
			// implementations must therefore tolerate a second call and must not touch other
			// managed objects that may already be finalized.
			this.Free();
		}

		/// <summary>
		/// このオブジェクトが持つポインタを使ったlibvirtのメモリ解放を行う。
		/// </summary>
		public virtual void Free()
		{
			Dispose();
		}

		/// <summary>
		/// このオブジェクトが無効かどうかを取得する。
		/// </summary>
		public override bool IsInvalid { get { return handle == IntPtr.Zero; } }
	}

	/// <summary>
	/// libvirtのDLLのラッパーのベースクラス。
	/// </summary>
	internal class LibvirtWrapperBase
	{
		#region Constants and member variables

		/// <summary>
		/// libvirt0.dllのファイル名。
		/// </summary>
		public const string LIBVIRT_DLL = "libvirt-0.dll";

		/// <summary>
		/// 要素：name。
		/// </summary>
		protected const string XML_ELEMENT_NAME = "name";

		/// <summary>
		/// 要素：type。
		/// </summary>
		protected const string XML_ELEMENT_TYPE = "type";

        /// <summary>
        /// 属性：name
        /// </summary>
        protected const string XML_ATTRIBUTE_NAME = "name";

        /// <summary>
        /// 属性：type
        /// </summary>
        protected const string XML_ATTRIBUTE_TYPE = "type";

		/// <summary>
		/// Capability属性：UUID。
		/// </summary>
		protected const string XML_CAPABILITY_UUID = "uuid";

		/// <summary>
		/// SYSINFO要素：entry。
		/// </summary>
		protected const string XML_SYSINFO_ENTRY = "entry";
		/// <summary>
		/// SYSINFO要素：system。
		/// </summary>
		protected const string XML_SYSINFO_SYSTEM = "system";
		/// <summary>
		/// SYSINFO要素：product。
		/// </summary>
		protected const string XML_SYSINFO_PRODUCT = "product";
		/// <summary>
		/// SYSINFO要素：processor。
		/// </summary>
		protected const string XML_SYSINFO_PROCESSOR = "processor";
		/// <summary>
		/// SYSINFO要素：signature。
		/// </summary>
		protected const string XML_SYSINFO_SIGNATURE = "signature";
		/// <summary>
		/// SYSINFO要素：version。
		/// </summary>
		protected const string XML_SYSINFO_VERSION = "version";

		/// <summary>
		/// Storagepool要素：pool。
		/// </summary>
		protected const string XML_STORAGE_POOL = "pool";

		/// <summary>
		/// Storagepool要素：target。
		/// </summary>
		protected const string XML_STORAGE_POOL_TARGET = "target";

		/// <summary>
		/// Storagepool要素：path（target配下）。
		/// </summary>
		protected const string XML_STORAGE_POOL_PATH = "path";

		/// <summary>
		/// Storagepool要素：uuid。
		/// </summary>
		protected const string XML_STORAGE_POOL_UUID = "uuid";

		/// <summary>
		/// Storagepool要素：capacity。
		/// </summary>
		protected const string XML_STORAGE_POOL_CAPACITY = "capacity";

		/// <summary>
		/// Storagepool要素：allocation。
		/// </summary>
		protected const string XML_STORAGE_POOL_ALLOCATION = "allocation";

		/// <summary>
		/// Storagepool要素：available。
		/// </summary>
		protected const string XML_STORAGE_POOL_AVAILABLE = "available";

		/// <summary>
		/// Storagepool要素：source。
		/// </summary>
		protected const string XML_STORAGE_POOL_SOURCE = "source";

		/// <summary>
		/// Storagepool要素：host。
		/// </summary>
		protected const string XML_STORAGE_POOL_HOST = "host";

		/// <summary>
		/// Storagepool要素：dir。
		/// </summary>
		protected const string XML_STORAGE_POOL_DIR = "dir";

		/// <summary>
		/// Storagepool要素：format。
		/// </summary>
        protected const string XML_STORAGE_POOL_FORMAT = "format";

		/// <summary>
		/// ストレージボリューム要素：volume。
		/// </summary>
		protected const string XML_STORAGE_VOLUME = "volume";

		/// <summary>
		/// ストレージボリューム要素：target。
		/// </summary>
        protected const string XML_STORAGE_VOLUME_TARGET = "target";

		/// <summary>
		/// ストレージボリューム要素：format  。
		/// </summary>
		protected const string XML_STORAGE_VOLUME_FORMAT = "format";

		/// <summary>
		/// ストレージボリューム要素：path  。
		/// </summary>
		protected const string XML_STORAGE_VOLUME_PATH = "path";
		
		/// <summary>
		/// ストレージボリューム要素：key 。
		/// </summary>
		protected const string XML_STORAGE_VOLUME_KEY = "key";

		/// <summary>
		/// ストレージボリューム要素：source 。
		/// </summary>
		protected const string XML_STORAGE_VOLUME_SOURCE = "source";

		/// <summary>
		/// ストレージボリューム要素：capacity 。
		/// </summary>
		protected const string XML_STORAGE_VOLUME_CAPACITY = "capacity";
		
		/// <summary>
		/// ストレージボリューム要素：allocation 。
		/// </summary>
		protected const string XML_STORAGE_VOLUME_ALLOCATION = "allocation";

		/// <summary>
		/// ストレージボリューム要素：backingStore 。
		/// </summary>
		protected const string XML_STORAGE_VOLUME_BACKINGSTORE = "backingStore";

		/// <summary>
		/// ストレージボリューム要素：timestamps 。
		/// </summary>
		protected const string XML_STORAGE_VOLUME_TIMESTAMPS = "timestamps";

		/// <summary>
		/// ストレージボリューム要素：atime 。
		/// </summary>
		protected const string XML_STORAGE_VOLUME_ATIME = "atime";
		/// <summary>
		/// ストレージボリューム要素：mtime 。
		/// </summary>
		protected const string XML_STORAGE_VOLUME_MTIME = "mtime";

		/// <summary>
		/// ネットワーク要素:UUID
		/// </summary>
		protected const string XML_NETWORK_UUID = "uuid";

		/// <summary>
		/// ポートグループ
		/// </summary>
		protected const string XML_NETWORK_PORTGROUP = "portgroup";

		/// <summary>
		/// 要素：domain。
		/// </summary>
		protected const string XML_DOMAIN = "domain";

		/// <summary>
		/// Domain要素：name。
		/// </summary>
		protected const string XML_DOMAIN_NAME = "name";

		/// <summary>
		/// Domain要素：uuid。
		/// </summary>
		protected const string XML_DOMAIN_UUID = "uuid";

		/// <summary>
		/// Domain要素：memory。
		/// </summary>
		protected const string XML_DOMAIN_MEMORY = "memory";

		/// <summary>
		/// Domain要素：currentMemory。
		/// </summary>        
		protected const string XML_DOMAIN_CURRENTMEMORY = "currentMemory";

		/// <summary>
		/// Domain要素: VCPU。
		/// </summary>
		protected const string XML_DOMAIN_VCPU = "vcpu";

		/// <summary>
		/// Domain要素: CPUTUNE。
		/// </summary>
		protected const string XML_DOMAIN_CPUTUNE = "cputune";

		/// <summary>
		/// Domain要素: cpu shares条件。
		/// </summary>
		protected const string XML_DOMAIN_SHARES = "shares";

		/// <summary>
		/// Domain要素: cpu period。
		/// </summary>
		protected const string XML_DOMAIN_PERIOD = "period";

		/// <summary>
		/// Domain要素: cpu quota。
		/// </summary>
		protected const string XML_DOMAIN_QUOTA = "quota";

		/// <summary>
		/// Domain属性: AcitveなVCPU数。
		/// </summary>
		protected const string XML_DOMAIN_VCPU_CURRENT = "current";

		/// <summary>
		/// Domain要素：OS。
		/// </summary>
		protected const string XML_DOMAIN_OS = "os";

		/// <summary>
		/// Domain要素：BOOT。
		/// </summary>
		protected const string XML_DOMAIN_BOOT = "boot";

		/// <summary>
		/// Domain属性：order。
		/// </summary>
		protected const string XML_DOMAIN_ATTRIBUTE_ORDER = "order";

		/// <summary>
		/// Domain属性：hd。
		/// </summary>
		protected const string XML_DOMAIN_HD = "hd";

		/// <summary>
		/// Domain属性：cdrom。
		/// </summary>
		protected const string XML_DOMAIN_CDROM = "cdrom";

        /// <summary>
        /// Domain属性：readonly。
        /// </summary>
        protected const string XML_DOMAIN_DISK_READONLY = "readonly";

		/// <summary>
		/// Domain要素：FEATURE。
		/// </summary>
		protected const string XML_DOMAIN_FEATURES = "features";

		/// <summary>
		/// Domainの機能: ACPI。
		/// </summary>
		protected const string XML_DOMAIN_ACPI = "acpi";

		/// <summary>
		/// Domainの機能: APIC。
		/// </summary>
		protected const string XML_DOMAIN_APIC = "apic";

		/// <summary>
		/// Domainの機能: PAE。
		/// </summary>
		protected const string XML_DOMAIN_PAE = "pae";

		/// <summary>
		/// Domainの機能: HYPERV。
		/// </summary>
		protected const string XML_DOMAIN_HYPERV = "hyperv";

		/// <summary>
		/// Domainの機能: RELAXED。
		/// </summary>
		protected const string XML_DOMAIN_RELAXED = "relaxed";

		/// <summary>
		/// Domainの機能: VAPIC。
		/// </summary>
		protected const string XML_DOMAIN_VAPIC = "vapic";

		/// <summary>
		/// Domainの機能: SPINLOCKS。
		/// </summary>
		protected const string XML_DOMAIN_SPINLOCKS = "spinlocks";

		/// <summary>
		/// Domainの機能: SPINLOCKS RETRIES。
		/// </summary>
		protected const string XML_DOMAIN_RETRIES = "retries";

		/// <summary>
		/// Domain要素：CLOCK。
		/// </summary>
		protected const string XML_DOMAIN_CLOCK = "clock";

		/// <summary>
		/// Domain属性：CLOCK offset。
		/// </summary>
		protected const string XML_DOMAIN_OFFSET = "offset";
        
        /// <summary>
        /// Domain要素: CPU
        /// </summary>
        protected const string XML_DOMAIN_CPU = "cpu";

        /// <summary>
        /// Domain要素：TOPOLOGY
        /// </summary>
        protected const string XML_DOMAIN_TOPOLOGY = "topology";

        /// <summary>
        /// Domain要素：SOCKET
        /// </summary>
        protected const string XML_DOMAIN_SOCKETS = "sockets";

        /// <summary>
        /// Domain要素：COREs
        /// </summary>
        protected const string XML_DOMAIN_CORES = "cores";

        /// <summary>
        /// Domain要素：THREADS
        /// </summary>
        protected const string XML_DOMAIN_THREADS = "threads";


		/// <summary>
		/// Domain要素: DEVICES。
		/// </summary>
		protected const string XML_DOMAIN_DEVICES = "devices";

        /// <summary>
        /// DEVICES要素: CONTROLLER
        /// </summary>
        protected const string XML_DOMAIN_CONTROLLER = "controller";

        /// <summary>
        /// DEVICES属性:index
        /// </summary>
        protected const string XML_DOMAIN_ATTRIBUTE_INDEX = "index";

		/// <summary>
		/// Domain要素: シリアル。
		/// </summary>
		protected const string XML_DOMAIN_SERIAL = "serial";

		/// <summary>
		/// Domain要素: 入力デバイス。
		/// </summary>
		protected const string XML_DOMAIN_INPUT = "input";

		/// <summary>
		/// Domain要素: VIDEO。
		/// </summary>
		protected const string XML_DOMAIN_VIDEO = "video";

		/// <summary>
		/// Domain要素: サウンド。
		/// </summary>
		protected const string XML_DOMAIN_SOUND = "sound";

		/// <summary>
		/// Domain要素: NIC。
		/// </summary>
		protected const string XML_DOMAIN_INTERFACE = "interface";

		/// <summary>
		/// NIC属性: ネットワーク。
		/// </summary>
		protected const string XML_DOMAIN_NETWORK = "network";

		/// <summary>
		/// NIC要素: MAC。
		/// </summary>
		protected const string XML_DOMAIN_MAC = "mac";

		/// <summary>
		/// NIC属性: アドレス。
		/// </summary>
		protected const string XML_DOMAIN_ATTRIBUTE_ADDRESS = "address";

		/// <summary>
		/// NIC要素: SOURCE。
		/// </summary>
		protected const string XML_DOMAIN_SOURCE = "source";

		/// <summary>
		/// NIC属性: ネットワーク。
		/// </summary>
		protected const string XML_DOMAIN_ATTRIBUTE_NETWORK = "network";

		/// <summary>
		/// NIC属性: ポートグループ。
		/// </summary>
		protected const string XML_DOMAIN_ATTRIBUTE_PORTGROUP = "portgroup";

		/// <summary>
		/// NIC要素: モデル。
		/// </summary>
		protected const string XML_DOMAIN_MODEL = "model";

		/// <summary>
		/// NIC要素: リンク。
		/// </summary>
		protected const string XML_DOMAIN_LINK = "link";

		/// <summary>
		/// NIC要素: リンク状態
		/// </summary>
		protected const string XML_DOMAIN_ATTRIBUTE_STATE = "state";

		/// <summary>
		/// Domain要素: DISK。
		/// </summary>
		protected const string XML_DOMAIN_DISK = "disk";

		/// <summary>
		/// ディスクの種類: FILE。
		/// </summary>
		protected const string XML_DOMAIN_DISK_TYPE_FILE = "file";

		/// <summary>
		/// ディスクの種類: BLOCK。
		/// </summary>
		protected const string XML_DOMAIN_DISK_TYPE_BLOCK = "block";
		
		/// <summary>
		/// Disk属性: device。
		/// </summary>
		protected const string XML_DOMAIN_ATTRIBUTE_DEVICE = "device";

		/// <summary>
		///  Disk属性: file。
		/// </summary>
		protected const string XML_DOMAIN_ATTRIBUTE_FILE = "file";

		/// <summary>
		/// Domain要素: TARGET。
		/// </summary>
		protected const string XML_DOMAIN_TARGET = "target";
		
		/// <summary>
		/// Disk属性: bus。
		/// </summary>		
		protected const string XML_DOMAIN_ATTRIBUTE_BUS = "bus";

		/// <summary>
		/// Disk属性: dev。
		/// </summary>		
		protected const string XML_DOMAIN_ATTRIBUTE_DEV = "dev";

        /// <summary>
        /// Domain要素: ADDRESS
        /// </summary>
        protected const string XML_DOMAIN_ADDRESS = "address";

       /// <summary>
        /// Disk属性: domain。
        /// </summary>      
        protected const string XML_DOMAIN_ATTRIBUTE_DOMAIN = "domain";

        /// <summary>
        /// Disk属性: controller。
        /// </summary>      
        protected const string XML_DOMAIN_ATTRIBUTE_CONTROLLER = "controller";

        /// <summary>
        /// Disk属性: function。
        /// </summary>      
        protected const string XML_DOMAIN_ATTRIBUTE_FUNCTION = "function";

        /// <summary>
        /// Disk属性: target。
        /// </summary>      
        protected const string XML_DOMAIN_ATTRIBUTE_TARGET = "target";

        /// <summary>
        /// Disk属性: unit。
        /// </summary>      
        protected const string XML_DOMAIN_ATTRIBUTE_UNIT = "unit";

        /// <summary>
        /// Disk属性: slot。
        /// </summary>      
        protected const string XML_DOMAIN_ATTRIBUTE_SLOT = "slot";

		/// <summary>
		/// Disk要素: DRIVER。
		/// </summary>		
		protected const string XML_DOMAIN_DRIVER = "driver";

		/// <summary>
		/// Disk属性: cache。
		/// </summary>		
		protected const string XML_DOMAIN_ATTRIBUTE_CACHE = "cache";

		/// <summary>
		/// Disk要素: IOTUNE。
		/// </summary>
		protected const string XML_DOMAIN_IOTUNE = "iotune";

		/// <summary>
		/// IOTUNE要素: total_iops_sec。
		/// </summary>
		protected const string XML_DOMAIN_TOTAL_IOPS_SEC = "total_iops_sec";

		/// <summary>
		/// Disk要素: CHANNEL。
		/// </summary>
		protected const string XML_DOMAIN_CHANNEL = "channel";

		/// <summary>
		/// Channel属性: mode
		/// </summary>
		protected const string XML_DOMAIN_MODE = "mode";

		/// <summary>
		/// Channel属性: path
		/// </summary>
		protected const string XML_DOMAIN_PATH = "path";

		/// <summary>
		/// Domain要素: グラフィック設定。
		/// </summary>
		protected const string XML_DOMAIN_GRAPHICS = "graphics";

		/// <summary>
		/// Graphic属性: "type"。
		/// </summary>
		protected const string XML_DOMAIN_ATTRIBUTE_TYPE = "type";

		/// <summary>
		/// Graphic属性: "port"。
		/// </summary>
		protected const string XML_DOMAIN_ATTRIBUTE_PORT = "port";

		/// <summary>
		/// Graphic属性: "autoport"。
		/// </summary>
		protected const string XML_DOMAIN_ATTRIBUTE_AUTOPORT = "autoport";

		/// <summary>
		/// Graphic属性: "listen"。
		/// </summary>
		protected const string XML_DOMAIN_ATTRIBUTE_LISTEN = "listen";

		/// <summary>
		/// Graphic属性: "passwd"。
		/// </summary>
		protected const string XML_DOMAIN_ATTRIBUTE_PASSWD = "passwd";

		/// <summary>
		/// Graphic属性: "keymap"。
		/// </summary>
		protected const string XML_DOMAIN_ATTRIBUTE_KEYMAP = "keymap";

		/// <summary>
		/// Node device要素: parent。
		/// </summary>
		protected const string XML_DEVICE_PARENT = "parent";

		/// <summary>
		/// Node device要素: capability。
		/// </summary>
		protected const string XML_DEVICE_CAPABILITY = "capability";

		/// <summary>
		/// Node device要素: interface。
		/// </summary>
		protected const string XML_DEVICE_INTERFACE = "interface";

        /// <summary>
        /// Node device要素: ADDRESS
        /// </summary>
        protected const string XML_DEVICE_ADDRESS = "address";

		/// <summary>
		/// Interface要素： vlan
		/// </summary>
		protected const string XML_INTERFACE_VLAN = "vlan";

		/// <summary>
		/// VLAN属性： tag
		/// </summary>
		protected const string XML_INTERFACE_ATTRIBUTE_TAG = "tag";

		/// <summary>
		/// Interface要素： interface
		/// </summary>
		protected const string XML_INTERFACE_INTERFACE = "interface";

		/// <summary>
		/// Interface要素： bridge
		/// </summary>
		protected const string XML_INTERFACE_BRIDGE = "bridge";

		/// <summary>
		/// Interface要素： start
		/// </summary>
		protected const string XML_INTERFACE_START = "start";

		/// <summary>
		/// Interface要素： mode。
		/// </summary>
		protected const string XML_INTERFACE_MODE = "mode";

		/// <summary>
		/// Interface要素： onboot。
		/// </summary>
		protected const string XML_INTERFACE_ONBOOT = "onboot";

		/// <summary>
		/// Interface要素： protocol。
		/// </summary>
		protected const string XML_INTERFACE_PROTOCOL = "protocol";

		/// <summary>
		/// Interface要素： bond
		/// </summary>
		protected const string XML_INTERFACE_BOND = "bond";

		/// <summary>
		/// BOOL定数: yes。
		/// </summary>
		internal const string BOOL_YES = "yes";

		/// <summary>
		/// BOOL定数: no。
		/// </summary>
		internal const string BOOL_NO = "no";

		/// <summary>
		/// ドメイン情報の状態: On
		/// </summary>
		internal const string STATE_ON = "on";

		/// <summary>
		/// ドメイン情報の状態: Off
		/// </summary>
		internal const string STATE_OFF = "off";

		/// <summary>
		/// ハイパーバイザの種類。
		/// </summary>
		internal const string DRIVER_QEMU = "qemu";

		/// <summary>
		/// 接続方法。
		/// </summary>
		internal const string TRANSPORT_TLS = "tls";
		/// <summary>
		/// Transport names used alongside TRANSPORT_TLS.
		/// </summary>
		internal const string TRANSPORT_TCP = "tcp";
		internal const string PATH_SYSTEM = "system";
		/// <summary>
		/// NICの種類。
		/// </summary>
		internal const string NIC_MODEL_DEFAULT = "default";
		/// <summary>
		/// NIC model names. NIC_MODEL_DEFAULT sits alongside this one.
		/// </summary>
		internal const string NIC_MODEL_VIRTIO = "virtio";

		/// <summary>
		/// NIC状態。
		/// </summary>
		internal const string NIC_STATE_DOWN = "down";
		internal const string NIC_STATE_UP = "up";

		// 帯域制御・タグ
		/// <summary>
		/// 帯域制御を示すタグ
		/// </summary>
		internal const string NIC_BANDWIDTH = "bandwidth";
		/// <summary>
		/// 入力方向を示すタグ
		/// </summary>
		internal const string NIC_BANDWIDTH_INBOUND = "inbound";
		/// <summary>
		/// 出力方向を示すタグ
		/// </summary>
		internal const string NIC_BANDWIDTH_OUTBOUND = "outbound";
		/// <summary>
		/// 平均値を示すタグ
		/// </summary>
		internal const string NIC_BANDWIDTH_AVERAGE = "average";
		/// <summary>
		/// ピーク速度を示すタグ
		/// </summary>
		internal const string NIC_BANDWIDTH_PEAK = "peak";
		/// <summary>
		/// バーストサイズを示すタグ
		/// </summary>
		internal const string NIC_BANDWIDTH_BURST = "burst";

		/// <summary>
		/// ディスクのバスの種類
		/// </summary>
		internal const string BUSTYPE_IDE = "ide";
		/// <summary>
		/// Bus names written into the bus attribute. Lowercase matters, because the values are
		/// compared and written as exact strings.
		/// </summary>
		internal const string BUSTYPE_SCSI = "scsi";
        internal const string BUSTYPE_FDC = "fdc";
        internal const string BUSTYPE_USB = "usb";
		internal const string BUSTYPE_VIRTIO = "virtio";
        internal const string BUSTYPE_PS2 = "ps2";

        /// <summary>
        /// ディスクのアドレスの種類
        /// </summary>
        internal const string ADDRESSTYPE_DRIVE = "drive";
        /// <summary>
        /// Address type for PCI. ADDRESSTYPE_DRIVE sits alongside this one.
        /// </summary>
        internal const string ADDRESSTYPE_PCI = "pci";

		/// <summary>
		/// ディスクのキャッシュ設定
		/// </summary>
		internal const string CACHE_NONE = "none";

		// コントローラーのモデル
		/// <summary>
		/// virtio-scsi定数
		/// </summary>
		internal const string CONTROLLER_MODEL_VIRTIOSCSI = "virtio-scsi";

		// グラフィックの種類
		/// <summary>
		/// VNC定数。
		/// </summary>
		internal const string GRAPHICTYPE_VNC = "vnc";
		/// <summary>
		/// The port text used together with autoport. It is a string because it is written straight
		/// into an XML attribute.
		/// </summary>
		internal const string GRAPHICTYPE_AUTO_PORT = "-1";
		/// <summary>
		/// Listening on this address accepts connections on every host interface. The loopback
		/// address below limits access to the host itself.
		/// </summary>
		internal const string GRAPHICTYPE_ALL_ADDRESS = "0.0.0.0";
		internal const string GRAPHICTYPE_LOOPBACK_ADDRESS = "127.0.0.1";

		/// <summary>
		/// Interface type names, written as exact strings into type attributes.
		/// </summary>
		internal const string INTERFACETYPE_ETHERNET = "ethernet";
		internal const string INTERFACETYPE_BRIDGE = "bridge";
		internal const string INTERFACETYPE_NETWORK = "network";
		internal const string INTERFACETYPE_VLAN = "vlan";
		internal const string INTERFACETYPE_BOND = "bond";

		internal const string INTERFACE_BOND_ACTIVE_BACKUP = "active-backup";

		/// <summary>
		/// Name prefixes for created bridge and bond interfaces. "brbond" also starts with "br", so
		/// a prefix test for bridges matches bonded bridges too.
		/// </summary>
		internal const string BRIDGE_NAME_BASE = "br";
		internal const string BOND_NAME_BASE = "bond";
		internal const string BRIDGE_BOND_NAME_BASE = "brbond";

		/// <summary>
		/// ドメインの種類定数：KVM。
		/// </summary>
		internal const string DOMAIN_TYPE_KVM = "kvm";

		/// <summary>
		/// OSの種類定数：HVM。
		/// </summary>
		internal const string DOMAIN_OS_TYPE_HVM = "hvm";

		/// <summary>
		/// 入力デバイスの種類：マウス。
		/// </summary>
		internal const string DOMAIN_INPUT_TYPE_MOUSE = "mouse";

		/// <summary>
		/// 入力デバイスの種類：タブレット。
		/// </summary>
		internal const string DOMAIN_INPUT_TYPE_TABLET = "tablet";

		/// <summary>
		/// サウンドデバイスのモデル：ICH6。
		/// </summary>
		internal const string DOMAIN_SOUND_MODEL_ICH6 = "ich6";
		/// <summary>
		/// Sound model names. DOMAIN_SOUND_MODEL_ICH6 sits alongside this one.
		/// </summary>
		internal const string DOMAIN_SOUND_MODEL_AC97 = "ac97";

		/// <summary>
		/// spinlocksのretriesのデフォルト値
		/// </summary>
		internal const string DOMAIN_SPINLOCKS_RETRIES_DEFAULT = "8191";

		/// <summary>
		/// クロック設定定数
		/// </summary>
		internal const string DOMAIN_CLOCK_LOCALTIME = "localtime";

		/// <summary>
		/// CPU Shares制御に使われる文字列
		/// </summary>
		internal const string SCHEDINFO_CPU_SHARES = "cpu_shares";
		/// <summary>
		/// CPU QUOTA制御に使われる文字列
		/// </summary>
		internal const string SCHEDINFO_VCPU_QUOTA = "vcpu_quota";

		/// <summary>
		/// チャンネルタイプ。
		/// </summary>
		internal const string CHANNEL_TYPE_UNIX = "unix";

		/// <summary>
		/// チャンネルモード。
		/// </summary>
		internal const string CHANNEL_MODE_BIND = "bind";

		/// <summary>
		/// チャンネル名（ターゲットタイプ）。
		/// </summary>
		internal const string CHANNEL_TARGET_TYPE_VIRTIO = "virtio";

		/// <summary>
		/// チャンネル名（ターゲットタグ名）。
		/// </summary>
		internal const string CHANNEL_AGENT = "org.qemu.guest_agent.";

		/// <summary>
		/// チャンネル名（ターゲットタグ名 有効な場合）
		/// </summary>
		internal const string CHANNEL_AGENT_ENABLE = "org.qemu.guest_agent.0";

		/// <summary>
		/// チャンネル名（ターゲットタグ名 無効な場合）
		/// </summary>
		internal const string CHANNEL_AGENT_DISABLE = "org.qemu.guest_agent.1";
		/// <summary>
		/// QEMU情報保存パス
		/// </summary>
		internal const string QEMU_PATH = "/var/lib/libvirt/qemu/";
		/// <summary>
		/// VM_IDに付与される文字列
		/// </summary>
		internal const string EXT_AGENT = ".agent";

		/// <summary>
		/// VCPUを割り振ることが可能な物理CPU数の最大数(Version 0.6.3)
		/// </summary>
		internal static ushort CPU_MAX_62 = 64;

		/// <summary>
		/// VCPUを割り振ることが可能な物理CPU数の最大数(Version 0.9.10)
		/// </summary>
		internal static ushort CPU_MAX_63 = 160;

		/// <summary>
		/// CPUのデフォルトのperiod値 (sec)
		/// </summary>
		internal static uint CPU_PERIOD_DEFAULT = 100000;

		/// <summary>
		/// Passed as cpuNum to virNodeGetCPUStats to ask for the total across all CPUs instead of a
		/// single CPU.
		/// </summary>
		internal static int VirNodeGetCPUStatsAllCPUs = -1;

		/// <summary>
		/// Passed as cellNum to virNodeGetMemoryStats to ask for the total across all cells instead
		/// of a single cell.
		/// </summary>
		internal static int VirNodeGetMemoryStatsAllCells = -1;

		/// <summary>
		/// バージョン0.8.7以下
		/// </summary>
		internal static Version LIBVIRT_VER_61 = new Version("0.8.7");

		/// <summary>
		/// バージョン0.9.4
		/// </summary>
		internal static Version LIBVIRT_VER_62 = new Version("0.9.4");

		/// <summary>
		/// バージョン0.9.10
		/// </summary>
		internal static Version LIBVIRT_VER_63 = new Version("0.9.10");

		/// <summary>
		/// バージョン0.10.2
		/// </summary>
		internal static Version LIBVIRT_VER_64 = new Version("0.10.2");

		/// <summary>
		/// バージョン1.1.1
		/// </summary>
		internal static Version LIBVIRT_VER_70 = new Version("1.1.1");

		/// <summary>
		/// バージョン1.2.8
		/// </summary>
		internal static Version LIBVIRT_VER_71 = new Version("1.2.8");

		/// <summary>
		/// Storage pool type names, written as exact strings into the pool type attribute.
		/// </summary>
		internal const string STORAGE_POOL_TYPE_DIR = "dir";
		internal const string STORAGE_POOL_TYPE_FS = "fs";
		internal const string STORAGE_POOL_TYPE_NETFS = "netfs";
		internal const string STORAGE_POOL_TYPE_LOGICAL = "logical";
		internal const string STORAGE_POOL_TYPE_DISK = "disk";
		internal const string STORAGE_POOL_TYPE_ISCSI = "iscsi";
		internal const string STORAGE_POOL_TYPE_SCSI = "scsi";
		internal const string STORAGE_POOL_TYPE_MPATH = "mpath";

		internal const string STORAGE_POOL_FORMAT_TYPE_NFS = "nfs";

		/// <summary>
		/// Volume format names, written as exact strings into the format type attribute.
		/// </summary>
		internal const string STORAGE_VOL_FORMAT_RAW = "raw";
		internal const string STORAGE_VOL_FORMAT_QCOW = "qcow";
        internal const string STORAGE_VOL_FORMAT_QCOW2 = "qcow2";
		internal const string STORAGE_VOL_FORMAT_VMDK = "vmdk";
		internal const string STORAGE_VOL_FORMAT_ISO = "iso";
		internal const string STORAGE_VOL_FORMAT_DIR = "dir";

		/// <summary>
		/// Capability names passed as the cap argument when listing node devices.
		/// </summary>
		internal const string NODE_DEVICE_NET = "net";
		internal const string NODE_DEVICE_COMPUTER = "computer"; 

		/// <summary>
		/// ストレージプールのデフォルトパス
		/// </summary>
		internal const string STORAGE_POOL_DEFAULT_PATH = "/var/lib/libvirt/images/";

		// CPU統計命令で参照する項目
		/// <summary>
		/// カーネル
		/// </summary>
		internal const string VIR_NODE_CPU_STATS_KERNEL = "kernel";

		/// <summary>
		/// ユーザー
		/// </summary>
		internal const string VIR_NODE_CPU_STATS_USER = "user";

		/// <summary>
		/// IDLE
		/// </summary>
		internal const string VIR_NODE_CPU_STATS_IDLE = "idle";

		/// <summary>
		/// IOWAIT
		/// </summary>
		internal const string VIR_NODE_CPU_STATS_IOWAIT = "iowait";

		// メモリ統計命令で参照する項目
		/// <summary>
		/// 総量
		/// </summary>
		internal const string VIR_NODE_MEMORY_STATS_TOTAL = "total";
		
		/// <summary>
		/// 空容量
		/// </summary>
		internal const string VIR_NODE_MEMORY_STATS_FREE = "free";

		/// <summary>
		/// キャッシュ容量
		/// </summary>
		internal const string VIR_NODE_MEMORY_STATS_BUFFERS = "buffers";

		/// <summary>
		/// キャッシュ容量
		/// </summary>
		internal const string VIR_NODE_MEMORY_STATS_CACHED = "cached";

		/// <summary>
		/// 文字列変換時に読み取る最大バイト数
		/// </summary>
		internal  static int DOMAIN_CONF_BUFF = 1024*1024*10;

		/// <summary>
		/// libvirtのQEMUコマンドエラーが発生したことを知らせる定数
		/// </summary>
		internal const string ERR_MSG_UNKNOWN_QEMU_COMMAND = "unknown QEMU command error";

		/// <summary>
		/// libvirtで機能もしくはコマンドが未サポートだったことを知らせる定数
		/// </summary>
		internal const string ERR_MSG_NOT_SUPPORT_FEATURE = "this feature or command is not currently supported";
		#endregion

		#region Libvirt functions

		/// <summary>
		/// libvirtの各タイプの関数を使用可能とする初期化を行う。（アプリケーション開始当初に呼ぶ）
		/// </summary>
		/// <remarks>
		/// https://libvirt.org/html/libvirt-libvirt-host.html#virInitialize
		/// </remarks>
		/// <returns>0 in case of success, -1 in case of error</returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virInitialize();

		/// <summary>
		/// ハイバーバイザと接続する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-host.html#virConnectOpen
        /// </remarks>
		/// <param name="name">HVに付与する名前</param>
		/// <returns>VirStructPtrのポインタ</returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern VirConnectPtr virConnectOpen(byte[] name);

		/// <summary>
		/// VirStructPtrに対しreferenceを追加する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-host.html#virConnectRef
        /// </remarks>
		/// <param name="conn">HVと接続する情報</param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virConnectRef(VirConnectPtr conn);

		/// <summary>
		/// ハイバーバイザと接続を切る。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-host.html#virConnectClose
        /// </remarks>
		/// <param name="conn">接続切断するハイバーバイザ</param>
		/// <returns>VirStructPtrのポインタ</returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virConnectClose(VirConnectPtr conn);

		/// <summary>
		/// libvirtドメインの種類のバージョン情報を取得する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-host.html#virConnectGetVersion
        /// </remarks>
		/// <param name="conn">HVと接続する情報</param>
		/// <param name="hvVer">HVバージョン情報</param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virConnectGetVersion(VirConnectPtr conn, ref ulong hvVer);

		/// <summary>
		/// libvirtの種類毎のバージョン情報を取得する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-host.html#virConnectGetLibVersion
        /// </remarks>
		/// <param name="conn">HVと接続する情報</param>
		/// <param name="libVer">libvirtバージョン情報</param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virConnectGetLibVersion(VirConnectPtr conn, ref ulong libVer);

		/// <summary>
		/// 稼働HVの情報を取得する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-host.html#virNodeGetInfo
        /// </remarks>
		/// <param name="conn">ハイバーバイザ</param>
		/// <param name="info">HVそのものの情報</param>
		/// <returns>0 in case of success, -1 in case of error</returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virNodeGetInfo(
			VirConnectPtr conn, 
			[In, Out] VirNodeInfo info);

		/// <summary>
		/// 物理ノードのCPU統計情報共通項目（user、kernel、idle、iowait）を取得する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-host.html#virNodeGetCPUStats
        /// </remarks>
		/// <param name="conn">ハイバーバイザ</param>
		/// <param name="cpuNum">cpu番号（指定しない場合は-1）</param>
		/// <param name="param">ノードの使用状況</param>
		/// <param name="nparams">使用状況の項目数</param>
		/// <param name="flags">反映フラグ（値は0で固定）</param>
		/// <returns>-1（失敗）、項目数（成功）</returns>
        [DllImport(LIBVIRT_DLL)]
        public static extern int virNodeGetCPUStats(
            VirConnectPtr conn,
            int cpuNum,
            [In, Out] VirNodeCPUStats[] param,
            ref int nparams,
            uint flags);

		/// <summary>
		/// 物理ノードのメモリ統計情報共通項目（total、free、buffers、cached）を取得する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-host.html#virNodeGetMemoryStats
        /// </remarks>
		/// <param name="conn">ハイバーバイザ</param>
		/// <param name="cellNum">メモリーのノード番号（指定しない場合は-1）</param>
		/// <param name="param">ノードの使用状況</param>
		/// <param name="nparams">使用状況の項目数</param>
		/// <param name="flags">反映フラグ（値は0で固定）</param>
		/// <returns>-1（失敗）、項目数（成功）</returns>
        [DllImport(LIBVIRT_DLL)]
        public static extern int virNodeGetMemoryStats(
            VirConnectPtr conn,
            int cellNum,
            [In, Out] VirNodeMemoryStats[] param,
            ref int nparams,
            uint flags);

		/// <summary>
		/// ハイバーバイザのケーパビリティーを取得する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-host.html#virConnectGetCapabilities
        /// </remarks>
		/// <param name="conn">HVと接続する情報</param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern IntPtr virConnectGetCapabilities(
			VirConnectPtr conn);

		/// <summary>
		/// ハイバーバイザのSysinfoを取得する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-host.html#virConnectGetSysinfo
        /// </remarks>
		/// <param name="conn">HVと接続する情報</param>
		/// <param name="flags">0</param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern IntPtr virConnectGetSysinfo(
			VirConnectPtr conn,
			uint flags);

		/// <summary>
		/// ハイパーバイザのホスト名を取得する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-host.html#virConnectGetHostname
        /// </remarks>
		/// <param name="conn">HVと接続する情報</param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern IntPtr virConnectGetHostname(
			VirConnectPtr conn);

		/// <summary>
		/// ドメインの個数を取得する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-host.html#virConnectNumOfDomains
        /// </remarks>
		/// <param name="conn">HVと接続する情報</param>
		/// <returns>ドメインの個数（-1：接続失敗）</returns>
        [DllImport(LIBVIRT_DLL)]
        public static extern int virConnectNumOfDomains(
			VirConnectPtr conn);

		/// <summary>
		/// 定義ファイルがあるドメインの個数を取得する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-host.html#virConnectNumOfDefinedDomains
        /// </remarks>
		/// <param name="conn">ハイバーバイザ</param>
		/// <returns>-1（取得失敗）、それ以外（データ数）</returns>
        [DllImport(LIBVIRT_DLL)]
        public static extern int virConnectNumOfDefinedDomains(
			VirConnectPtr conn);

		/// <summary>
		/// ドメインのIDリストを取得する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-host.html#virConnectListDomains
        /// </remarks>
		/// <param name="conn">ハイバーバイザ</param>
		/// <param name="ids">ドメインのIDリスト</param>
		/// <param name="num">配列数</param>
		/// <returns>ドメインのIDリスト</returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virConnectListDomains(
			VirConnectPtr conn, 
			[In,Out]int[] ids, 
			int num);

		/// <summary>
		/// 定義ファイルのあるドメイン名のリストを取得する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-host.html#virConnectListDefinedDomains
        /// </remarks>
		/// <param name="conn">ハイバーバイザ</param>
		/// <param name="names">ドメイン名のリスト</param>
		/// <param name="num">配列数</param>
		/// <returns>ドメインのIDリスト</returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virConnectListDefinedDomains(
			VirConnectPtr conn, 
			[In,Out]IntPtr[] names, 
			int num);

		/// <summary>
		/// 名前からドメインを探す。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainLookupByName
        /// </remarks>
		/// <param name="conn">ハイバーバイザ</param>
		/// <param name="name">ドメイン名</param>
		/// <returns>ドメイン名（NULL：見つからない）</returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern VirDomainPtr virDomainLookupByName(
			VirConnectPtr conn, 
			byte[] name);

		/// <summary>
		/// IDからドメインを探す。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainLookupByID
        /// </remarks>
		/// <param name="conn">ハイバーバイザ</param>
		/// <param name="id">ドメイン名</param>
		/// <returns>ドメイン名（NULL：見つからない）</returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern VirDomainPtr virDomainLookupByID(
			VirConnectPtr conn, 
			int id);

		/// <summary>
		/// uuidからドメインを探す。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainLookupByUUIDString
        /// </remarks>
		/// <param name="conn">ハイバーバイザ</param>
		/// <param name="uuid">uuid文字列</param>
		/// <returns>ドメイン名（NULL：見つからない）</returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern VirDomainPtr virDomainLookupByUUIDString(
			VirConnectPtr conn, 
			byte[] uuid);

		/// <summary>
		/// ドメインの割り当て解除。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainFree
        /// </remarks>
		/// <param name="dom">ドメイン</param>
		/// <returns>0（成功） -1（失敗）</returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainFree(
			IntPtr dom);

		/// <summary>
		/// ドメイン内部での動作を一時停止する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainSuspend
        /// </remarks>
		/// <param name="dom">ドメイン</param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainSuspend(
			VirDomainPtr dom);

		/// <summary>
		/// ドメインのゲストOSの一時停止状態を解除し再開する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainResume
        /// </remarks>
		/// <param name="dom">ドメイン</param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainResume(
			VirDomainPtr dom);

		/// <summary>
		/// デフォルトの方法によってゲストのOSをシャットダウンさせる。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainShutdown
        /// </remarks>
		/// <param name="dom">ドメイン</param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainShutdown(
		VirDomainPtr dom);

		/// <summary>
		/// ドメインのシャットダウン処理を行う。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainShutdownFlags
        /// </remarks>
		/// <param name="dom">ドメイン名</param>
		/// <param name="flags">フラグ</param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainShutdownFlags(
			VirDomainPtr dom,
			VirDomainShutdownFlagValues flags);

		/// <summary>
		/// ドメインの停止処理を行う。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainDestroy
        /// </remarks>
		/// <param name="dom">ドメイン名</param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainDestroy(
			VirDomainPtr dom);

		/// <summary>
		/// ドメインを強制的に停止する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainInjectNMI
        /// </remarks>
		/// <param name="dom">ドメイン名</param>
		/// <param name="flags">フラグ</param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainInjectNMI(
			VirDomainPtr dom, 
			uint flags);

		/// <summary>
		/// ドメインの情報を取得する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainGetInfo
        /// </remarks>
		/// <param name="dom">ドメイン名</param>
		/// <param name="info">ドメインの情報のポインタ</param>
		/// <returns>ドメインの情報</returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainGetInfo(
			VirDomainPtr dom,  
			[In, Out] VirDomainInfo info);

		/// <summary>
		/// 指定したドメインの構成を含んでいるXML文字列を整形する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainGetXMLDesc
        /// </remarks>
		/// <param name="dom">ドメイン名</param>
		/// <param name="flags">対象とする情報</param>
		/// <returns>XMLへのポインタNULLで失敗です。</returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern IntPtr virDomainGetXMLDesc(
			VirDomainPtr dom, 
			VirDomainXMLFlags flags);

		/// <summary>
		/// ドメインの定義。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainDefineXML
        /// </remarks>
		/// <param name="conn">ハイバーバイザ</param>
		/// <param name="xmlDesc">定義内容</param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern VirDomainPtr virDomainDefineXML(
			VirConnectPtr conn,
			byte[] xmlDesc);

		/// <summary>
		/// ドメインの定義解除。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainUndefine
        /// </remarks>
		/// <param name="dom">停止対象のドメイン情報</param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainUndefine(
			VirDomainPtr dom);

		/// <summary>
		/// ドメインの定義解除。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainUndefineFlags
        /// </remarks>
		/// <param name="dom">停止対象のドメイン情報</param>
		/// <param name="flags">フラグ</param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainUndefineFlags(
			VirDomainPtr dom,
			VirDomainUndefineFlagValues flags);

		/// <summary>
		/// ドメインを起動する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainCreate
        /// </remarks>
		/// <param name="dom">起動対象のドメイン情報</param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainCreate(
			VirDomainPtr dom);

		/// <summary>
		/// CPU時間に対する設定（Shares）。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainGetSchedulerParameters
        /// </remarks>
		/// <param name="dom">対象のドメイン</param>
		/// <param name="param">設定情報</param>
		/// <param name="nparamas">設定数</param>
		/// <returns>失敗：-1</returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainGetSchedulerParameters(
			VirDomainPtr dom,
			[In, Out] VirSchedParameter param,
			ref int nparamas
			);

		/// <summary>
		/// CPU時間に対する設定（Shares）。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainSetSchedulerParameters
        /// </remarks>
		/// <param name="dom">対象のドメイン</param>
		/// <param name="param">設定情報</param>
		/// <param name="nparamas">設定数</param>
		/// <returns>失敗：-1</returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainSetSchedulerParameters(
			VirDomainPtr dom,
			VirSchedParameter param,
			int nparamas
			);

		/// <summary>
		/// CPU時間に対する設定（Shares）。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainSetSchedulerParametersFlags
        /// </remarks>
		/// <param name="dom">対象のドメイン</param>
		/// <param name="param">設定情報</param>
		/// <param name="nparamas">設定数</param>
		/// <param name="flags">永続化の有無</param>
		/// <returns>失敗：-1</returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainSetSchedulerParametersFlags(
			VirDomainPtr dom,
			VirSchedParameter param,
			int nparamas,
			VirDomainModificationImpact flags
			);

        /// <summary>
        /// ドメイン内でアクティブになっている情報を取得する。
        /// </summary>
        /// <param name="dom">ハイバーバイザ</param>
        /// <param name="info">VCPUの情報</param>
        /// <param name="maxinfo">infoのVCPUの情報の配列サイズ</param>
        /// <param name="cpumaps">物理CPUの存在有無</param>
        /// <param name="maplen"></param>
        /// <returns></returns>
        [DllImport(LIBVIRT_DLL)]
        public static extern int virDomainGetVcpus(
            VirDomainPtr dom,
            [In, Out] VirVcpuInfo[] info,
            int maxinfo,
            IntPtr cpumaps,
            int maplen);

		/// <summary>
		/// ドメイン内でアクティブになっている情報を取得する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainGetVcpusFlags
        /// </remarks>
		/// <param name="dom">ハイバーバイザ</param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainGetVcpusFlags(
			VirDomainPtr dom,
			VirDomainVcpuFlags flags
			);

		/// <summary>
		/// 最新のエラーの取得。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-virterror.html#virGetLastError
        /// </remarks>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern VirErrorPtr virGetLastError();

		/// <summary>
		/// virDomainMigrate (from v0.7.2)
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainMigrate
        /// </remarks>
		/// <param name="domain"></param>
		/// <param name="dconn"></param>
		/// <param name="flags"></param>
		/// <param name="dname"></param>
		/// <param name="uri"></param>
		/// <param name="bandwidth"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern VirDomainPtr virDomainMigrate(
			VirDomainPtr domain,
			VirConnectPtr dconn,
			VirDomainMigrateFlag flags,
			byte[] dname,
			byte[] uri,
			uint bandwidth);

		/// <summary>
		/// virDomainMigrateSetMaxDowntime
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainMigrateSetMaxDowntime
        /// </remarks>
		/// <param name="domain"></param>
		/// <param name="downtime"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainMigrateSetMaxDowntime(VirDomainPtr domain, ulong downtime, uint flags);
			
		/// <summary>
		/// virDomainGetJobInfo
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainGetJobInfo
        /// </remarks>
		/// <param name="dom"></param>
		/// <param name="info"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainGetJobInfo(VirDomainPtr dom, [In, Out] VirDomainJobInfo info);

		/// <summary>
		/// virDomainAbortJob
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainAbortJob
        /// </remarks>
		/// <param name="dom"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainAbortJob(VirDomainPtr dom);

		/// <summary>
		/// virDomainSnapshotNum (from 0.8.0)
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain-snapshot.html#virDomainSnapshotNum
        /// </remarks>
		/// <param name="domain"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainSnapshotNum(VirDomainPtr domain, VirDomainSnapshotListFlags flags);

		/// <summary>
		/// virDomainHasManagedSaveImage (from 0.9.10)
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainHasManagedSaveImage
        /// </remarks>
		/// <param name="domain"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainHasManagedSaveImage(VirDomainPtr domain, uint flags);

		/// <summary>
		/// virDomainUpdateDeviceFlags
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainUpdateDeviceFlags
        /// </remarks>
		/// <param name="domain"></param>
		/// <param name="xml"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainUpdateDeviceFlags(VirDomainPtr domain, byte[] xml, VirDomainDeviceModifyFlags flags);

		/// <summary>
		/// virDomainAttachDeviceFlags
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainAttachDeviceFlags
        /// </remarks>
		/// <param name="domain"></param>
		/// <param name="xml"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainAttachDeviceFlags(VirDomainPtr domain, byte[] xml, VirDomainDeviceModifyFlags flags);

		/// <summary>
		/// virDomainDetachDeviceFlags
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainDetachDeviceFlags
        /// </remarks>
		/// <param name="domain"></param>
		/// <param name="xml"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainDetachDeviceFlags(VirDomainPtr domain, byte[] xml, VirDomainDeviceModifyFlags flags);

		/// <summary>
		/// 仮想マシンのディスクコントローラのIO制御（IOPSで制御）
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainSetBlockIoTune
        /// </remarks>
		/// <param name="dom"></param>
		/// <param name="disk"></param>
		/// <param name="param"></param>
		/// <param name="nparams"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainSetBlockIoTune(VirDomainPtr dom, byte[] disk, [In, Out]VirTypedParameter[] param, int nparams, VirDomainModificationImpact flags);

		/// <summary>
		/// 仮想マシンのブロックデバイスの詳細情報を取得する
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainBlockStatsFlags
        /// </remarks>
		/// <param name="dom"></param>
		/// <param name="disk"></param>
		/// <param name="param"></param>
		/// <param name="nparams"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainBlockStatsFlags(VirDomainPtr dom, byte[] disk, [In, Out] VirTypedParameter[] param, ref int nparams, uint flags);

		/// <summary>
		/// VMのNICの統計情報を取得
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-domain.html#virDomainInterfaceStats
        /// </remarks>
		/// <param name="dom"></param>
		/// <param name="path"></param>
		/// <param name="stats"></param>
		/// <param name="size"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virDomainInterfaceStats(VirDomainPtr dom, byte[] path, [In, Out]VirDomainInterfaceStatsStruct stats, int size);

		/// <summary>
		/// virConnectNumOfDefinedStoragePools
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virConnectNumOfDefinedStoragePools
        /// </remarks>
		/// <param name="conn"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virConnectNumOfDefinedStoragePools(VirConnectPtr conn);

		/// <summary>
		/// virConnectNumOfStoragePools
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virConnectNumOfStoragePools
        /// </remarks>
		/// <param name="conn"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virConnectNumOfStoragePools(VirConnectPtr conn);

		/// <summary>
		/// virConnectListDefinedStoragePools
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virConnectListDefinedStoragePools
        /// </remarks>
		/// <param name="conn"></param>
		/// <param name="names"></param>
		/// <param name="num"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virConnectListDefinedStoragePools(VirConnectPtr conn, [In, Out]IntPtr[] names, int num);

		/// <summary>
		/// virConnectListStoragePools
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virConnectListStoragePools
        /// </remarks>
		/// <param name="conn"></param>
		/// <param name="names"></param>
		/// <param name="num"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virConnectListStoragePools(VirConnectPtr conn, [In,Out]IntPtr[] names, int num);

		/// <summary>
		/// virStoragePoolLookupByName
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStoragePoolLookupByName
        /// </remarks>
		/// <param name="conn"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern VirStoragePoolPtr virStoragePoolLookupByName(VirConnectPtr conn, byte[] name);

		/// <summary>
		/// ストレージプールのリソースを開放する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStoragePoolFree
        /// </remarks>
		/// <param name="pool"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virStoragePoolFree(IntPtr pool);

		/// <summary>
		/// ストレージプールの情報を取得する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStoragePoolGetInfo
        /// </remarks>
		/// <param name="sp"></param>
		/// <param name="info"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virStoragePoolGetInfo(VirStoragePoolPtr sp, [In, Out]VirStoragePoolInfo info);

		/// <summary>
		/// ストレージプールのXMLを取得する。
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStoragePoolGetXMLDesc
        /// </remarks>
		/// <param name="sp"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern IntPtr virStoragePoolGetXMLDesc(VirStoragePoolPtr sp, uint flags);

		/// <summary>
		/// ストレージプールのXMLをリフレッシュ
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStoragePoolRefresh
        /// </remarks>
		/// <param name="sp"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virStoragePoolRefresh(VirStoragePoolPtr sp, uint flags);

		/// <summary>
		/// ストレージプールを定義する
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStoragePoolDefineXML
        /// </remarks>
		/// <param name="conn"></param>
		/// <param name="xml"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern VirStoragePoolPtr virStoragePoolDefineXML(VirConnectPtr conn, byte[] xml, uint flags);

		/// <summary>
		/// ストレージプールを稼働させる
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStoragePoolCreate
        /// </remarks>
		/// <param name="sp"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virStoragePoolCreate(VirStoragePoolPtr sp, uint flags);

		/// <summary>
		/// ストレージプールの構築
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStoragePoolBuild
        /// </remarks>
		/// <param name="sp"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virStoragePoolBuild(VirStoragePoolPtr sp, VirStoragePoolBuildFlags flags);

		/// <summary>
		/// ストレージプールの自動稼働
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStoragePoolSetAutostart
        /// </remarks>
		/// <param name="sp"></param>
		/// <param name="autostart"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
        public static extern int virStoragePoolSetAutostart(VirStoragePoolPtr sp, int autostart);

		/// <summary>
		/// ストレージプールの稼働状態
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStoragePoolIsActive
        /// </remarks>
		/// <param name="sp"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
        public static extern int virStoragePoolIsActive(VirStoragePoolPtr sp);

		/// <summary>
		/// ストレージプールの停止
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStoragePoolDestroy
        /// </remarks>
		/// <param name="sp"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
        public static extern int virStoragePoolDestroy(VirStoragePoolPtr sp);

		/// <summary>
		/// ストレージプールの削除
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStoragePoolUndefine
        /// </remarks>
		/// <param name="sp"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
        public static extern int virStoragePoolUndefine(VirStoragePoolPtr sp);

		/// <summary>
		/// ストレージボリュームのリソースを取得する
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStorageVolLookupByName
        /// </remarks>
		/// <param name="sp"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern VirStorageVolPtr virStorageVolLookupByName(
			VirStoragePoolPtr sp, byte[] name);

		/// <summary>
		/// リソースの解放
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStorageVolFree
        /// </remarks>
		/// <param name="vol"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]		
		public static extern int virStorageVolFree(IntPtr vol);

		/// <summary>
		/// ストレージボリュームの情報取得
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStorageVolGetInfo
        /// </remarks>
		/// <param name="sp"></param>
		/// <param name="info"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virStorageVolGetInfo(
			VirStorageVolPtr sp, [In,Out] VirStorageVolInfo info);

		/// <summary>
		/// ストレージプールの情報取得
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStoragePoolListVolumes
        /// </remarks>
		/// <param name="pool"></param>
		/// <param name="names"></param>
		/// <param name="num"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virStoragePoolListVolumes(
			VirStoragePoolPtr pool, [In,Out] IntPtr[] names, int num);

		/// <summary>
		/// ストレージプールの情報取得
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStoragePoolNumOfVolumes
        /// </remarks>
		/// <param name="pool"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virStoragePoolNumOfVolumes(
			VirStoragePoolPtr pool);
		
		/// <summary>
		/// ストレージボリュームの設定取得
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStorageVolGetXMLDesc
        /// </remarks>
		/// <param name="vol"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern IntPtr virStorageVolGetXMLDesc(VirStorageVolPtr vol,
			uint flags);

		/// <summary>
		/// ストレージボリュームの作成
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStorageVolCreateXML
        /// </remarks>
		/// <param name="sp"></param>
		/// <param name="xml"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern VirStorageVolPtr virStorageVolCreateXML(
			VirStoragePoolPtr sp, byte[] xml, uint flags);

		/// <summary>
		/// ストレージボリュームの作成(コピーから）
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStorageVolCreateXMLFrom
        /// </remarks>
		/// <param name="sp"></param>
		/// <param name="xml"></param>
		/// <param name="vol"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern VirStorageVolPtr virStorageVolCreateXMLFrom(
			VirStoragePoolPtr sp, byte[] xml, VirStorageVolPtr vol,
			uint flags);

		/// <summary>
		/// ストレージボリュームの取得(パスから）
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStorageVolLookupByPath
        /// </remarks>
		/// <param name="conn"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern VirStorageVolPtr virStorageVolLookupByPath(
			VirConnectPtr conn, byte[] name);

		/// <summary>
		/// ストレージボリュームの削除
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStorageVolDelete
        /// </remarks>
		/// <param name="vol"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virStorageVolDelete(VirStorageVolPtr vol, uint flags);

		/// <summary>
		/// ストレージボリュームのサイズ変更
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-storage.html#virStorageVolResize
        /// </remarks>
		/// <param name="vol"></param>
		/// <param name="capacity"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virStorageVolResize(VirStorageVolPtr vol, ulong capacity, uint flags);

		/// <summary>
		/// NW数
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-network.html#virConnectNumOfNetworks
        /// </remarks>
		/// <param name="conn"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virConnectNumOfNetworks(
			VirConnectPtr conn);

		/// <summary>
		/// NW数
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-network.html#virConnectNumOfDefinedNetworks
        /// </remarks>
		/// <param name="conn"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virConnectNumOfDefinedNetworks(
			VirConnectPtr conn);

		/// <summary>
		/// NW名リスト
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-network.html#virConnectListNetworks
        /// </remarks>
		/// <param name="conn"></param>
		/// <param name="names"></param>
		/// <param name="num"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virConnectListNetworks(
			VirConnectPtr conn, [In, Out]IntPtr[] names, int num);

		/// <summary>
		/// NW名リスト
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-network.html#virConnectListDefinedNetworks
        /// </remarks>
		/// <param name="conn"></param>
		/// <param name="names"></param>
		/// <param name="num"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virConnectListDefinedNetworks(
			VirConnectPtr conn, [In, Out]IntPtr[] names, int num);

		/// <summary>
		/// virNetworkLookupByName
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-network.html#virNetworkLookupByName
        /// </remarks>
		/// <param name="conn"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern VirNetworkPtr virNetworkLookupByName(
			VirConnectPtr conn, byte[] name);

		/// <summary>
		/// NWの解放
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-network.html#virNetworkFree
        /// </remarks>
		/// <param name="network"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virNetworkFree(IntPtr network);

		/// <summary>
		/// XMLの取得
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-network.html#virNetworkGetXMLDesc
        /// </remarks>
		/// <param name="network"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern IntPtr virNetworkGetXMLDesc(
			VirNetworkPtr network, int flags);

		/// <summary>
		/// virConnectNumOfInterfaces
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-interface.html#virConnectNumOfInterfaces
        /// </remarks>
		/// <param name="conn"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virConnectNumOfInterfaces(
			VirConnectPtr conn);

		/// <summary>
		/// virConnectNumOfDefinedInterfaces
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-interface.html#virConnectNumOfDefinedInterfaces
        /// </remarks>
		/// <param name="conn"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virConnectNumOfDefinedInterfaces(
			VirConnectPtr conn);

		/// <summary>
		/// virConnectListInterfaces
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-interface.html#virConnectListInterfaces
        /// </remarks>
		/// <param name="conn"></param>
		/// <param name="names"></param>
		/// <param name="num"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virConnectListInterfaces(
			VirConnectPtr conn, [In, Out]IntPtr[] names, int num);

		/// <summary>
		/// virConnectListDefinedInterfaces
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-interface.html#virConnectListDefinedInterfaces
        /// </remarks>
		/// <param name="conn"></param>
		/// <param name="names"></param>
		/// <param name="num"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virConnectListDefinedInterfaces(
			VirConnectPtr conn, [In, Out]IntPtr[] names, int num);

		/// <summary>
		/// 名前からインターフェイスを取得
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-interface.html#virInterfaceLookupByName
        /// </remarks>
		/// <param name="conn"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern VirInterfacePtr virInterfaceLookupByName(
			VirConnectPtr conn, byte[] name);

		/// <summary>
		/// virInterfaceFree
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-interface.html#virInterfaceFree
        /// </remarks>
		/// <param name="iface"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virInterfaceFree(IntPtr iface);

		/// <summary>
		/// virInterfaceGetXMLDesc
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-interface.html#virInterfaceGetXMLDesc
        /// </remarks>
		/// <param name="iface"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern IntPtr virInterfaceGetXMLDesc(
			VirInterfacePtr iface, VirInterfaceXMLFlags flags);

		/// <summary>
		/// virInterfaceGetMACString
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-interface.html#virInterfaceGetMACString
        /// </remarks>
		/// <param name="iface"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern IntPtr virInterfaceGetMACString(
			VirInterfacePtr iface);

		/// <summary>
		/// virInterfaceDefineXML
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-interface.html#virInterfaceDefineXML
        /// </remarks>
		/// <param name="conn"></param>
		/// <param name="xml"></param>
		/// <param name="flag"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern VirInterfacePtr virInterfaceDefineXML(
			VirConnectPtr conn, byte[] xml, uint flag);

		/// <summary>
		/// virInterfaceCreate
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-interface.html#virInterfaceCreate
        /// </remarks>
		/// <param name="iface"></param>
		/// <param name="flag"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virInterfaceCreate(
			VirInterfacePtr iface, uint flag);

		/// <summary>
		/// virInterfaceDestroy
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-interface.html#virInterfaceDestroy
        /// </remarks>
		/// <param name="iface"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virInterfaceDestroy(
			VirInterfacePtr iface, uint flags);

		/// <summary>
		/// virInterfaceUndefine
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-interface.html#virInterfaceUndefine
        /// </remarks>
		/// <param name="iface"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virInterfaceUndefine(
			VirInterfacePtr iface);

		/// <summary>
		/// virNodeNumOfDevices
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-nodedev.html#virNodeNumOfDevices
        /// </remarks>
		/// <param name="conn"></param>
		/// <param name="cap"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virNodeNumOfDevices(
			VirConnectPtr conn, byte[] cap, uint flags);

		/// <summary>
		/// virNodeListDevices
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-nodedev.html#virNodeListDevices
        /// </remarks>
		/// <param name="conn"></param>
		/// <param name="cap"></param>
		/// <param name="names"></param>
		/// <param name="num"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virNodeListDevices(
			VirConnectPtr conn, byte[] cap,
			[In, Out] IntPtr[] names, int num, uint flags);

		/// <summary>
		/// virNodeDeviceLookupByName
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-nodedev.html#virNodeDeviceLookupByName
        /// </remarks>
		/// <param name="conn"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern VirNodeDevicePtr virNodeDeviceLookupByName(
			VirConnectPtr conn, byte[] name);

		/// <summary>
		/// virNodeDeviceGetXMLDesc
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-nodedev.html#virNodeDeviceGetXMLDesc
        /// </remarks>
		/// <param name="dev"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern IntPtr virNodeDeviceGetXMLDesc(
			VirNodeDevicePtr dev, uint flags);
		
		/// <summary>
		/// virNodeDeviceFree
		/// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-libvirt-nodedev.html#virNodeDeviceFree
        /// </remarks>
		/// <param name="dev"></param>
		/// <returns></returns>
		[DllImport(LIBVIRT_DLL)]
		public static extern int virNodeDeviceFree(IntPtr dev);

        /// <summary>
        /// virFreeString
        /// </summary>
        /// <remarks>
        /// https://libvirt.org/html/libvirt-virterror.html#virFreeString
        /// </remarks>
        /// <param name="ptr"></param>
        /// <returns></returns>
        [DllImport(LIBVIRT_DLL)]
        public static extern void virFreeString(IntPtr ptr);
		#endregion

		#region Internal utilities
		/// <summary>
		/// 文字列変換（Freeするとき）
		/// </summary>
		/// <param name="ptr"></param>
		/// <returns></returns>
		internal static string Convert(IntPtr ptr)
		{
			// The pointer is released in finally, so it is freed even when conversion fails. Use
			// this overload only for strings the caller owns and must free. After it returns, the
			// native memory is gone and the pointer must not be used again.
			try
			{
				//64k以上大きなXMLに対応する
				return PtrUtf8ToString(ptr, DOMAIN_CONF_BUFF, false);
			}
			finally
			{                
				// Only the unmanaged string is released here. Use ConvertWithoutFree for pointers
				// that libvirt keeps ownership of, or they would be freed twice.
				virFreeString(ptr);
				ptr = IntPtr.Zero;
			}
		}
		/// <summary>
		/// 文字列変換（Freeしないとき）
		/// </summary>
		/// <param name="ptr"></param>
		/// <returns></returns>
		internal static string ConvertWithoutFree(IntPtr ptr)
		{
			//64k以上大きなXMLに対応する
			return PtrUtf8ToString(ptr, DOMAIN_CONF_BUFF, false);
		}

		/// <summary>
		/// 文字列変換（Freeしないとき）
		/// </summary>
		/// <param name="ptr"></param>
		/// <param name="maxlen"></param>
		/// <returns></returns>
		internal static string ConvertWithoutFree(IntPtr ptr, int maxlen, bool retry)
		{
			// Same decoding as the other overloads, but the caller picks the byte limit and
			// whether to fall back from strict UTF-8 to Shift_JIS.
			return PtrUtf8ToString(ptr, maxlen, retry);
		}

		/// <summary>
		/// Reads a NUL-terminated byte string from native memory and decodes it. It never returns
		/// null: a zero pointer, a decode failure in retry mode, or any exception all produce an
		/// empty string. Callers therefore cannot tell a failure from a native string that really
		/// was empty.
		/// </summary>
		private static string PtrUtf8ToString(IntPtr ptr, int maxlen, bool retry)
		{
			if (ptr == IntPtr.Zero)
			{
				// A zero pointer is not treated as an error. It is logged at debug level and
				// returns an empty string.
				Debug.Log("Pointer is zero. Returning empty string.");
				return string.Empty;
			}

			var unicodeBytes = new List<byte>();

			try
			{
				int i = 0;
				byte value = 0;

				// The read stops at the first NUL byte or after maxlen bytes, whichever comes
				// first. With no NUL inside the limit, the text is silently cut at maxlen bytes.
				// With DOMAIN_CONF_BUFF that limit is 1024*1024*10 = 10,485,760 bytes, and a
				// multi-byte character split at the cut decodes as invalid.
				while(i < maxlen)
				{
					// Marshal.SizeOf(typeof(byte)) is 1, so the offset read is just i. For
					// example, i = 5 reads the sixth byte.
					int addressValue = Marshal.SizeOf(typeof(byte)) * i++;
					value = Marshal.ReadByte(ptr, addressValue);
					// The terminating NUL is not added to the buffer, so the decoded string
					// carries no trailing '\0'.
					if ( value == 0)
					{
						break;
					}
					unicodeBytes.Add(value);
				}

				// In retry mode the bytes are decoded strictly, first as UTF-8 and then as
				// Shift_JIS. DecoderExceptionFallback makes invalid bytes throw rather than be
				// replaced, and that is the only thing that triggers the second attempt. If both
				// fail, the result is an empty string, not partly decoded text.
				if (retry)
				{
					System.Text.Encoding enc;
					try
					{
						// The EncoderFallback argument has no effect here, since the encoding is
						// only used to decode.
						enc = System.Text.Encoding.GetEncoding(
							"utf-8",
							EncoderFallback.ReplacementFallback, new DecoderExceptionFallback());
						return enc.GetString(unicodeBytes.ToArray());
					}
					catch (DecoderFallbackException ex)
					{
						Debug.Log("Decoding into utf8 failed. {0}", ex.Message);
						try
						{
							enc = System.Text.Encoding.GetEncoding(
											"Shift_JIS",
											EncoderFallback.ReplacementFallback,new DecoderExceptionFallback());
							return enc.GetString(unicodeBytes.ToArray());
						}
						catch (DecoderFallbackException ex2)
						{
							// Both decodings failed, so an empty string is returned. This is the
							// only failure path logged as a warning.
							Warning.Log("Decoding into shift_jis failed. {0}", ex2.Message);
							return string.Empty;
						}
					}
				}
				// Without retry, Encoding.UTF8 replaces invalid byte sequences with U+FFFD instead
				// of throwing. Text in another encoding comes back garbled, not empty.
				return System.Text.Encoding.UTF8.GetString(unicodeBytes.ToArray());
			}
			catch (Exception ex)
			{
				// Every exception during the read or decode is logged at debug level only and
				// turned into an empty string.
				Debug.Log("Converting ptr to string failed. {0}", ex.Message);
				return string.Empty;
			}
		}

		/// <summary>
		/// 保険のために書いておくことにした。
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		internal static byte[] StrToByteUtf8(string str)
		{
			// Encoding.UTF8.GetBytes throws ArgumentNullException for a null string. libvirt reads
			// the bytes as a C string, so the terminating NUL byte is appended.
			return System.Text.Encoding.UTF8.GetBytes(str + "\0");
		}

		/// <summary>
		/// ポインタのメモリ解放。
		/// </summary>
		internal void Free(VirStructPtr ptr)
		{
			// A null wrapper is ignored, so callers can free in cleanup code without checking
			// first.
			if (ptr != null)
				ptr.Free();
		}

		/// <summary>
		/// VirStructPtrが不正かどうかをチェックする。
		/// </summary>
		internal bool IsInvalid(VirStructPtr ptr)
		{
			// A null wrapper counts as invalid, the same as a wrapper whose own IsInvalid is true.
			if (ptr == null || ptr.IsInvalid)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// XMLのエレメントから独自型に変換する。
		/// </summary>
		protected string ParseStringElement(XElement root, string name)
		{
			// Only the first child with this name is read. An element that exists but is empty
			// yields an empty string, not null, because XElement.Value is never null. This differs
			// from ParseStringAttribute, which maps an empty value to null.
			if (root == null || name == null) return null;

			// Looks up the element twice. The second lookup returns the same first match, so the
			// result is consistent.
			if (root.Element(name) == null || root.Element(name).Value == null)
			{
				Trace.Log("Empty value. element=[{0}].", name);
				return null;
			}

			return root.Element(name).Value;
		}

		/// <summary>
		/// XMLのエレメントから独自型に変換する。
		/// </summary>
		protected string ParseStringAttribute(XElement root, string attrName)
		{
			if (root == null) return null;

			XAttribute attr = root.Attribute(attrName);
			// An attribute that is present but empty is treated the same as a missing one and
			// yields null. The numeric, boolean and IP helpers built on this method inherit that
			// rule.
			if (attr == null || String.IsNullOrEmpty(attr.Value))
			{
				Trace.Log("Empty value. attribute=[{0}].", attrName);
				return null;
			}

			return attr.Value;
		}

		/// <summary>
		/// XMLのエレメントから独自型に変換する。
		/// </summary>
		protected int ParseIntAttribute(XElement root, string attrName)
		{
			string value = ParseStringAttribute(root, attrName);
			// A missing, empty or unparsable attribute returns 0, which cannot be told apart from
			// a real value of 0.
			if (value == null) return 0;

			int num;
			// Parsing uses the current culture and allows a leading sign and surrounding white
			// space. A value outside the int range, such as "3000000000", fails and returns 0.
			if (!int.TryParse(value, out num))
			{
				Trace.Log("Invalid int value. attribute=[{0}], value=[{1}].", attrName, value);
				return 0;
			}

			return num;
		}

		/// <summary>
		/// XMLのエレメントから独自型に変換する。
		/// </summary>
		protected uint ParseUintElement(XElement root)
		{
			// Takes the element itself rather than a parent and a name. A null element or
			// unparsable text gives 0.
			if (root == null || root.Value == null) return 0;

			uint num;
			// A negative value, such as "-1", does not parse as uint and comes back as 0.
			if (!uint.TryParse(root.Value, out num))
			{
				Trace.Log("Invalid int value. value=[{0}].", root.Value);
				return 0;
			}

			return num;
		}

		/// <summary>
		/// XMLのエレメントから独自型に変換する。
		/// </summary>
		protected uint ParseUintAttribute(XElement root, string attrName)
		{
			string value = ParseStringAttribute(root, attrName);
			if (value == null) return 0;

			uint num;
			if (!uint.TryParse(value, out num))
			{
				Trace.Log("Invalid uint value. attribute=[{0}], value=[{1}].", attrName, value);
				return 0;
			}

			return num;
		}

		/// <summary>
		/// XMLのエレメントから独自型に変換する。
		/// </summary>
		protected int ParseHexAttribute(XElement root, string attrName)
		{
			string value = ParseStringAttribute(root, attrName);
			if (value == null) return 0;

			try
			{
				// NumberStyles.HexNumber does not accept a "0x" prefix, so the prefix is stripped
				// first, in either case. For example, "0x1F" becomes "1F", which is 31. A bare
				// "0x" is left as it is, fails to parse, and gives 0.
				if (value.StartsWith("0x", true, CultureInfo.InvariantCulture) && value.Length > 2)
				{
					value = value.Substring(2);
				}
				// Hex parsing into int uses two's complement, so eight digits with the top bit set
				// turn negative. For example, "ffffffff" gives -1. More than eight significant
				// digits overflow, and the catch turns that into 0.
				return int.Parse(value, NumberStyles.HexNumber);
			}
			catch (Exception ex)
			{
				Trace.Log("Invalid int value. attribute=[{0}], value=[{1}]. :{2}", attrName, value, ex.Message);
				return 0;
			}
		}

		/// <summary>
		/// XMLのエレメントから独自型に変換する。
		/// </summary>
		protected long ParseLongElement(XElement root)
		{
			// Same rules as ParseUlongElement but signed: missing, empty or unparsable text gives
			// 0.
			if (root == null || root.Value == null) return 0;

			long num;
			if (!long.TryParse(root.Value, out num))
			{
				Trace.Log("Invalid ulong value. value=[{0}].", root.Value);
				return 0;
			}

			return num;
		}

		/// <summary>
		/// XMLのエレメントから独自型に変換する。
		/// </summary>
		protected ulong ParseUlongElement(XElement root)
		{
			// Values up to 18,446,744,073,709,551,615 fit, so byte counts such as capacity or
			// allocation need no scaling. A negative or overflowing value gives 0.
			if (root == null || root.Value == null) return 0;

			ulong num;
			if (!ulong.TryParse(root.Value, out num))
			{
				Trace.Log("Invalid ulong value. value=[{0}].", root.Value);
				return 0;
			}

			return num;
		}

		/// <summary>
		/// XMLのエレメントから独自型に変換する。
		/// </summary>
		protected IPAddress ParseIpAddressAttribute(XElement root, string attrName)
		{
			// A missing or unparsable address returns null rather than a default address, so
			// callers must check for null.
			string value = ParseStringAttribute(root, attrName);
			if (value == null) return null;

			IPAddress ip;
			// IPAddress.TryParse accepts both IPv4 and IPv6 text. It also accepts some short
			// forms, so "1" parses as 0.0.0.1.
			if (!IPAddress.TryParse(value, out ip))
			{
				Trace.Log("Invalid IP address value. attribute=[{0}], value=[{1}].", attrName, value);
				return null;
			}

			return ip;
		}

		/// <summary>
		/// XMLのエレメントから独自型に変換する。
		/// </summary>
		protected bool ParseBooleanAttribute(XElement root, string attrName)
		{
			string value = ParseStringAttribute(root, attrName);
			if (value == null) return false;
			// Only the exact lowercase "yes" and "no" are recognised. "Yes", "true" or "1" are
			// logged and read as false, the same as a missing attribute.
			if (value != BOOL_YES && value != BOOL_NO)
			{
				Trace.Log("Invalid bool value. attribute=[{0}], value=[{1}].", attrName, value);
				return false;
			}

			return (value == BOOL_YES);
		}

		/// <summary>
		/// 独自定義をXMLのエレメントに書き込む。
		/// </summary>
		protected void SetAttribute(XElement root, string attrName, string value)
		{
			// A null value leaves the attribute untouched; it never removes it. To clear an
			// attribute, use Remove(XAttribute).
			if (root == null || attrName == null || value == null) return;

			// The attribute is updated in place when present, so there is never more than one
			// attribute with this name.
			if (root.Attribute(attrName) == null)
			{
				root.Add(new XAttribute(attrName, value));
			}
			else
			{
				root.Attribute(attrName).Value = value;
			}
		}

		/// <summary>
		/// 独自定義をXMLのエレメントに書き込む。
		/// </summary>
		protected void SetElement(XElement root, string name, object value)
		{
			if (root == null || name == null || value == null) return;

			// Only the first matching child is updated. Any later duplicates keep their old
			// values.
			if (root.Element(name) == null)
			{
				// A new element formats value using XML conversion rules, while an update uses
				// value.ToString(). For types such as bool or double, the first write and a later
				// update can produce different text, for example "true" and "True".
				root.Add(new XElement(name, value));
			}
			else
			{
				root.Element(name).Value = value.ToString();
			}
		}

		/// <summary>
		/// 独自定義をXMLのエレメントに書き込む。
		/// </summary>
		protected void SetAttribute(XElement root, string child, string attr, string value)
		{
			if (root == null || child == null || attr == null || value == null) return;

			// The child is created empty when missing, and then the attribute is set on it.
			// Calling this repeatedly reuses the first child with that name and never adds a
			// second one.
			if (root.Element(child) == null)
			{
				root.Add(new XElement(child));
			}

			this.SetAttribute(root.Element(child), attr, value);
		}

		/// <summary>
		/// 独自定義をXMLのエレメント配下に追加し、対象を返却する
		/// </summary>
		protected XElement Add(XElement root, string name)
		{
			// Get-or-create. It returns the existing first child with this name, or a new empty
			// one appended at the end. A null root or an empty name returns null.
			if (root == null || string.IsNullOrEmpty(name)) return null;
			if (root.Element(name) == null)
			{
				root.Add(new XElement(name));
			}
			return root.Element(name);
		}

		/// <summary>
		/// XMLのエレメントを削除する。
		/// </summary>
		protected void Remove(XElement element)
		{
			if (element == null) return;
			// Calling Remove on an element that has no parent throws InvalidOperationException.
			// This method only guards against null.
			element.Remove();
		}

		/// <summary>
		/// XMLのエレメントを削除する。
		/// </summary>
		protected void Remove(IEnumerable<XElement> elements)
		{
			if (elements == null) return;
			// The extension Remove first takes a snapshot of the sequence, so a lazy query over
			// the same tree can be passed in without breaking the enumeration.
			elements.Remove();
		}

		/// <summary>
		/// XMLの属性を削除する。
		/// </summary>
		protected void Remove(XAttribute attr)
		{
			if (attr == null) return;
			// Calling Remove on an attribute that has no parent throws InvalidOperationException.
			// Only null is guarded.
			attr.Remove();
		}
		#endregion

		#region Logger
		/// <summary>
		/// Logger: エラー。
		/// </summary>
		internal static Logger Error { get { return Logger.Error; } }

		/// <summary>
		/// Logger: 警告。
		/// </summary>
		internal static Logger Warning { get { return Logger.Warning; } }

		/// <summary>
		/// Logger: インフォメーション。
		/// </summary>
		internal static Logger Info { get { return Logger.Info; } }

		/// <summary>
		/// Logger: デバッグ。
		/// </summary>
		internal static Logger Debug { get { return Logger.Debug; } }

		/// <summary>
		/// Logger: トレース。
		/// </summary>
		internal static Logger Trace { get { return Logger.Trace; } }

		/// <summary>
		/// Logger: トレース。
		/// </summary>
		internal static Logger TraceAll { get { return Logger.TraceAll; } }

		/// <summary>
		/// Logger: バーボース。
		/// </summary>
		internal static Logger Verbose { get { return Logger.Verbose; } }
		#endregion
	}
}
