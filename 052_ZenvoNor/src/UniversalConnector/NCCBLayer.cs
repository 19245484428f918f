/*
 * Declares the serializable data classes and enums that carry group, host, status, virtualization,
 * scenario, log, licence, network device, storage, hardware-layout and search information between
 * parts of the connector. The only logic is in field initializers and two licence constructors;
 * every other type holds plain public fields. Classes hold each other by reference: a template
 * holds a duplicate record, a scenario points to a native scenario and then to a deployment
 * server, and hardware records hold key/data arrays. The caller builds the whole tree and
 * serializes it as one object graph. Each enum declared here has a member worth zero, and a
 * freshly created object reports that member until the field is assigned.
 */
using System;
using System.Xml.Serialization;
using System.ServiceModel;
using System.Net.Security;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Resources;
using System.Security.AccessControl;
using Microsoft.Win32;
using System.IO;
using ZenvoNor.UniversalConnector;

namespace ZenvoNor.UniversalConnector
{
    #region Class_Group
    /// <summary>
    /// Base for GroupId. Its three string fields stay null until assigned, and a serialized GroupId
    /// carries them alongside its own fields.
    /// </summary>
    [Serializable()]
    public class Group
    {
        public string FullName;
        public string groupName;
        public string Discription;
    }

    /// <summary>
    /// Extends Group with classification enums, the string-valued policy, loadbalance and priority
    /// fields, and a list of tagged network settings. Until set, the enum fields read as their zero
    /// members: not a dummy, OS not selected, not virtual, and group-only pool.
    /// </summary>
    [Serializable()]
    public class GroupId : Group
    {
        //DUMMY種別
        public enum dummyType
        {
            NOT_DUMMY = 0,					// ダミー以外のグループ
            PVM_DUMMY_GROUP = 1,					// ダミーグループ
            /// <summary>
            /// Alias of PVM_DUMMY_GROUP. Both names share value 1, so comparisons cannot tell them
            /// apart, and converting the value back to a name may yield either one.
            /// </summary>
            DUMMY = PVM_DUMMY_GROUP,
        };

        //OS種別
        public enum OSType
        {
            /// <summary>
            /// The numbering here differs from PvmLicence.OS for the same systems. For example,
            /// LINUX here is 3 while PvmLicence.OS.Linux is 1, so a direct cast between the two
            /// enums lands on a different system. Each matching member here sits two above its
            /// counterpart there.
            /// </summary>
            NOT_SELECT = 0,                // 未選択
            UNKNOWN = 1,                // 詳細は不明
            WINDOWS = 2,                // windows
            LINUX = 3,                // linux
            HP_UX = 4,                // hpux
            WINDOWS_CLIENT = 5,	          // windowsクライアントOS
            WINDOWS_IPF = 6,                // WindowsIPF
            LINUX_IPF = 7,                // LinuxIPF
        };

        //Virtual種別
        public enum VirtualType
        {
            NOT_VIRTUAL = 0,                       //非仮想化サーバ
            VIRTUAL = 1,                       //仮想化サーバ
        };

        //Pool種別
        public enum PoolType
        {
            GROUP_ONLY = 0,					// プールにはHW入れない
            SYSTEM_POOL_USE = 1,					// プールにもHW入れる
            /// <summary>
            /// NOT_POOL and POOL are aliases with values 0 and 1, equal to GROUP_ONLY and
            /// SYSTEM_POOL_USE, so either spelling compares equal.
            /// </summary>
            NOT_POOL = GROUP_ONLY,
            POOL = SYSTEM_POOL_USE,
        };

        //network属性項目
        //GroupInfo.cs中の同項目と値が対応--------------------
        public enum networkDataType
        {
            /// <summary>
            /// Zero member, so a networkData created without setting type reports UNKNOWN.
            /// </summary>
            UNKNOWN                 = 0,

            PASS            = 1,    // global设定（OS的PASS）
            WORKGROUP       = 2,    // global设定（OS的ワークグループ）
            DOMAIN          = 3,    // global设定（OS的ドメイン名）
            DOMAIN_ACC      = 4,    // global设定（OS的ドメイン参加ユーザー名）
            DOMAIN_PASS     = 5,    // global设定（OS的ドメインパスワード）
            DOMAIN_SUFFIX   = 6,    // global设定（OS的ドメインサフィックス）
            /// <summary>
            /// The three DNS slots are separate tags, so up to three DNS addresses are stored as
            /// three networkData entries, each with its own type.
            /// </summary>
            DNS_IP1         = 7,    // global设定（DNS-IPアドレス）
            DNS_IP2         = 8,    // global設定（DNS-IPアドレス）
            DNS_IP3         = 9,    // global設定（DNS-IPアドレス）
        };
        //----------------------------------------------------

        [Serializable()]
        public class networkData
        {
            /// <summary>
            /// Tag that tells which setting the paired data string holds. The value itself is
            /// untyped text, whether it is an address, a name or a password.
            /// </summary>
            public networkDataType type;
            public string data;
        };

        public dummyType dummy;
        public string PF;
        public OSType OS;
        public VirtualType Virtual;
        public PoolType pool;
        public string policy;
        public string loadbalance;
        public string priority;
        /// <summary>
        /// Array of tagged settings. Nothing in this class enforces one entry per tag or any
        /// ordering of entries.
        /// </summary>
        public networkData[] network;
        public string id;
    }

    #endregion

    #region Class_Host
    /// <summary>
    /// Base holding the host alias and the OS as text. HostId extends it with an id, while
    /// ServerInfo1 and NetworkInfo declare their own hostName field instead of deriving from it.
    /// </summary>
    [Serializable()]
    public class Server                   // サーバ基本情報定義
    {
        public string hostName;            // サーバ別名 
        public string OperationSystem;     // サーバ OS
    }

    [Serializable()]
    public class HostId : Server           //HostInfo用サーバ基本情報定義
    {
        public string id;
    }

    [Serializable()]
    public class ServerInfo1               // サーバ情報_1定義 
    {
        public string hostName;           // サーバ別名 
        public PVMServerKind kind;           // サーバ種別 
        public string HardwareID;         // ハードウェアID 
        public string Location;           // ロケーション
        /// <summary>
        /// The CPU, Memory and NIC arrays each stay null until the caller assigns them.
        /// </summary>
        public PvmCpu[] CPU;               // CPU情報 
        public PvmMem[] Memory;            // メモリ情報 
        public PvmNic[] NIC;               // NIC情報 
    }

    [Serializable()]
    public class NetworkInfo               // ネットワーク情報 
    {
        public string hostName;            // サーバ別名
        public string IP;                  // IPアドレス 
        public string Netmask;             // サブネットマスク 
        public string Gateway;             // ゲートウェイ 
        /// <summary>
        /// NIC is a plain string here, unlike the PvmNic array in ServerInfo1.
        /// </summary>
        public string NIC;                 // NIC
    }

    /// <summary>
    /// Holds only nested enums and no fields. PvmServerStatus below stores one value of each of its
    /// six enums.
    /// </summary>
    [Serializable()]
    public class PVMServerStatus
    {
        public enum Fixed                      // 電源固定 
        {
            /// <summary>
            /// ON is the implicit zero, so an unset fixed_ field reads as power fixed ON, not
            /// Invalid.
            /// </summary>
            ON,
            OFF,
            Invalid,
        }

        public enum Hardware                   // ハードウェア状態 
        {
            /// <summary>
            /// Ready is zero, so a newly created status reports healthy hardware until assigned.
            /// Unknown has value 4.
            /// </summary>
            Ready,
            Degraded,
            Faulted,
            Empty,
            Unknown,
        }

        public enum Managed                    // 管理状態 
        {
            Discovered,
            Managed,
        }

        public enum Pool
        {
            Available,
            Unavailable,
            Invalid,
        }

        public enum Power                      // 電源状態 
        {
            /// <summary>
            /// ON is zero here too, so a fresh PvmServerStatus reports power ON rather than OFF or
            /// Invalid.
            /// </summary>
            ON,
            OFF,
            Invalid,
            Suspended,
        }

        public enum PvmStatus                  // PVM状態 
        {
            /// <summary>
            /// Wait is zero, which makes it the default pvmStatus of a new PvmServerStatus.
            /// </summary>
            Wait,                             //(未処理) 
            InProcess,                        //(処理中) 
            Dirty,                            //(要求不整合) 
            Disable,                          //(制御不能) 
        }
    }

    [Serializable()]
    public class PvmServerStatus           // サーバ状態定義 
    {
        public PVMServerStatus.PvmStatus pvmStatus;    // PVM状態 
        public PVMServerStatus.Managed managed;        // 管理状態 
        public PVMServerStatus.Hardware hardware;      // ハードウェア状態 
        public PVMServerStatus.Power power;            // 電源状態 
        /// <summary>
        /// Named with a trailing underscore because fixed is a C# keyword, so serializers see the
        /// field as fixed_.
        /// </summary>
        public PVMServerStatus.Fixed fixed_;           // 電源固定状態 
        public PVMServerStatus.Pool pool;              // プール状態 
    }
    #endregion

    #region Class_Center
    /// <summary>
    /// Groups the connection settings url, account and pass with three version strings, all kept as
    /// text.
    /// </summary>
    [Serializable()]
    public class VirtualCenterInfo
    {
        public string url;
        public string account;
        public string pass;
        public string VCVersion;           //スキーマVer. 
        public string WebVersion;          //WebAPIVer. 
        public string WebBuild;            //build番号 
    }
    #endregion

    #region Class_AS
    [Serializable()]
    public class ASResult                 // AS結果定義 
    {

        /// <summary>
        /// SUCCESS is the zero member, so a new ASResult reports success until Result is set.
        /// RUNNING has value 4.
        /// </summary>
        public enum Kind                       // 結果種別 
        {
            SUCCESS,                          // 処理成功 
            ERROR,                            // 処理失敗 
            CANCEL,                           // ASキャンセル 
            TIMEOUT,                          // ASタイムアウト 
            RUNNING,                          // 実行中 
        }

        public string Message;                 // 結果メッセージ 
        public Kind Result;                     // 結果種別 
    }

    [Serializable()]
    public class PvmASResultInfo         // ASリザルト情報
    {
        /// <summary>
        /// OTHER is zero and is the default JobKind for a new PvmASResultInfo.
        /// </summary>
        public enum jobkind
        {
            OTHER,
            AS,
            VM,
        }

        public string JobId;                  // ジョブID
        public PvmASResultInfo.jobkind JobKind;            // ジョブ種別
        /// <summary>
        /// Reuses ASResult.Kind, so the same five outcomes apply, and an unset result reads as
        /// SUCCESS.
        /// </summary>
        public ZenvoNor.UniversalConnector.ASResult.Kind result;   // 処理結果
        public string sts;                    // 処理ステータス
        /// <summary>
        /// The start and update times are strings rather than DateTime, so their format is whatever
        /// the producer wrote.
        /// </summary>
        public string StartTime;              // ASの処理開始時刻
        public string LastUpdateTime;         // ジョブ情報の最終更新時刻（または、ASの処理終了時刻）
        public string Description;            // 処理概要
        public string JobResult;              // ジョブの完了結果
        public string Phase;                  // alivemonitoring用
        public string Progress;               // alivemonitoring用
        public string ExecutedBy;             // alivemonitoring用
    }

    [Serializable()]
    public class ServerManageInfo1         // サーバ管理情報_1定義 
    {
        public string hostName;            // サーバ別名 
        public string ManageIP;            // 管理IP 
        public string ManageNetMask;       // 管理サブネットマスク 
        public string ManageMAC;           // 管理MAC 
        /// <summary>
        /// Per-address details. Each NetworkInfo has its own hostName, so the host name can appear
        /// both in this object and in every entry.
        /// </summary>
        public NetworkInfo[] IP;           // IP詳細情報 
    }
    #endregion
    #region VI_server
    /// <summary>
    /// Several VI classes come in pairs: a full record and a smaller _in type holding a subset of
    /// its fields. For example, PvmVIVms_in carries url, sf and name out of the eight fields of
    /// PvmVIVms.
    /// </summary>
    [Serializable()]
    public class PvmVIVc                  //PvmVIVcInfo.cs
    {
        public string url;                 //VirtualCenterのurl
        public string version;             //バージョン
        public string Webversion;          //Webバージョン
        public string WebBuild;            //Webビルド番号
    }

    [Serializable()]
    public class PvmVIVc_in               //PvmVIVcInfo_in.cs
    {
        public string url;                 //VCのurl
    }

    [Serializable()]
    public class PvmVISf                  //PvmVISfInfo.cs
    {
        public string url;                 //ServerFarmのurl
        public string name;                //名前
        public string status;              //情報
    }

    [Serializable()]
    public class PvmVISf_in               //PvmVISfInfo_in.cs
    {
        public string url;                 //VCのurl
        public string name;                //名前
    }
    [Serializable()]
    public class PvmVIVms                 //PvmVIVmsInfo.cs
    {
        public string url;                 //VMSのurl
        public string sf;                  //ServerFarmのURL
        public string name;                //名前
        public string IP;                  //IPアドレス
        public string version;             //バージョン
        public string type;                //種別
        public string Platform;            //プラットフォーム
        public string status;              //情報
    }

    [Serializable()]
    public class PvmVIVms_in              //PvmVIVms_in.cs
    {
        public string url;                 //VCのurl
        public string sf;                  //ServerFarmのURL
        public string name;                //名前
    }

    [Serializable()]
    public class PvmVIVm                  //PvmVIVmInfo.cs
    {
        public string url;                 //VMS基本情報のurlp
        public string sf;                  //ServerFarmのurl
        public string vms;                 //VMSのurl
        public string name;                //VMSの名前
        public string VMname;              //VMネーム
        public string Os;                  //OS種別
        public string status;              //情報
        public VMPowerStatus power;        //起動、停止、suspend、不明の情報
        /// <summary>
        /// managed and the three can* flags default to false. An object built without them
        /// therefore describes a VM that is unmanaged and cannot be migrated, moved or cloned.
        /// </summary>
        public bool managed;               //管理対象か否か
        public bool canMigrateVM;          //canMigrateVMフラグ
        public bool canMoveVM;             //canMoveVMフラグ
        public bool canClone;              //canCloneフラグ
    }

    [Serializable()]
    public class PvmVIVm_in               //PvmVIVmInfo_in.cs
    {
        public string url;                 //VMS基本情報のurlp
        public string sf;                  //ServerFarmのurl
        public string vms;                 //VMSのurl
        public string VMname;              //VMのネーム
    }
    [Serializable()]
    public class PvmVIVmfs                //PvmVVmfsInfo.cs
    {
        public string url;                 //VMFSのurl
        public string sf;                  //ServerFarmのurl
        public string vms;                 //VMSのurl
        public string name;                //名前
    }
    [Serializable()]
    public class PvmVITemplate            //PvmVITemplatenfo.cs
    {
        public string url;                 //VMテンプレートのURL
        public string name;                //テンプレートの名前
        public string Description;         //テンプレートの説明
        public string Path;                //テンプレートへのフルパス
        /// <summary>
        /// Nested duplicate record that stays null until assigned, so code reading Duplicate.Os has
        /// to check it first.
        /// </summary>
        public PvmVIDuplicate Duplicate;   //Duplicate情報
    }

    [Serializable()]
    public class PvmVITemplate_in         //PvmVITemplate_in.cs
    {
        public string url;                 //VMテンプレートのURL
        public string name;                //テンプレートの名前
    }

    [Serializable()]
    public class PvmVIDuplicate           //VIDuplicate.cs
    {
        public string name;                //Windowsでの管理のための名前
        public string Os;                  //OS種別
        public string Owner;               //登録者名
        public string Organization;        //団体名
        public string ProductID;           //プロダクトID
        public string LicenseMode;         //ライセンスモードaAccess mode,CAL
        /// <summary>
        /// The licence count is kept as a string, so any numeric comparison needs parsing first.
        /// </summary>
        public string MaxConnection;       //ライセンス定数
        public string Tinezone;            //タイムゾーン
    }

    [Serializable()]
    public class PvmVmsDetailAndPerf      //PvmVmsDetailAndPerfInfo.cs
    {
        public string name;                // VMSの名前
        public PVM_VI_Result result;       // 管理対象VMS直接取得結果
        public PvmCpu[] CpuInfo;           // CPU情報；サーバ情報_2中のものと同じ定義を適用
        public PvmMem[] MemInfo;           // Memory情報；サーバ情報_2中のものと同じ定義を適用
        public PvmNic[] NicInfo;           // NIC情報；サーバ情報_2中のものと同じ定義を適用
        public bool MigrationEnable;       // Migration可能フラグ
        /// <summary>
        /// Cpu (array) and cpu (string) are separate fields whose names differ only in case, and so
        /// are Mem and mem. Serialized names are case-sensitive, so both pairs stay distinct.
        /// </summary>
        public string[] Cpu;               // CPU性能情報
        public string cpu;                 // CPU性能情報
        public string Mem;                 // Memory性能情報
        public string mem;                 // 性能情報
        public PvmVmfsPerf[] VMFS;         // 管理対象VMSのVM一覧(VMFS単位)性能情報
        public string Interval;            // 収集間隔(秒)
        public string Time;                // データ取得時刻
    }

    [Serializable()]
    public class PvmVmfsPerf              // VMS管理対象VMS性能情報
    {
        public string name;                // VMFS名
        public string used;                // VMSの最大使用量
        public string Nonused;             // VMSの未使用量
        public string[] users;             // VMS単位にListされるもの
    }

    [Serializable()]
    public class PvmVCTemplateTraget      // VCTemplateの転送先情報
    {
        public string template;            //VMテンプレートのURL
        public string group;               //GroupのURL
        public string host;                //HostのURl
    }

    [Serializable()]
    public class PvmAddVM_in              // AddVM_in
    {
        /// <summary>
        /// Mixes plain URL strings for host and vmfs with a nested PvmVIVms_in object for vms. The
        /// VMS is therefore identified by url, sf and name together.
        /// </summary>
        public string host;                //ホストのURL
        public PvmVIVms_in vms;            //VMSのURL
        public string vmfs;                //VMFSのURL
    }
    #endregion VI_server

    #region Class_Scenario
    [Serializable()]
    public class Scenario                    // シナリオ定義 
    {
        /// <summary>
        /// Implicit values run from 0 to 15. UNKNOWN is 0, the six online entries take 1–6, the six
        /// offline entries take 7–12, and the three aggregates take 13–15. For example,
        /// SCENARIOTYPE_ONLINE_GROUP is 3 and SCENARIOTYPE_OFFLINE_GROUP is 9. Inserting a member
        /// shifts every later value.
        /// </summary>
        public enum ScenarioKind              // シナリオ種別 
        {
            UNKNOWN,                        // 未設定（接続確認で取得になり得る値）
            SCENARIOTYPE_PREONLINE_MACHINE,    // プレオンライン実行コマンド定義（以下“プレオンライン”）(ONLINE) 
            SCENARIOTYPE_PREONLINE_SERVERDEF,  // プレオンライン実行コマンド定義（サーバ別）(ONLINE)  
            SCENARIOTYPE_ONLINE_GROUP,         // オンラインシナリオ(ONLINE)  
            SCENARIOTYPE_DEFAULTONLINE_SERVERDEF, // オンライン実行コマンド定義（サーバ別）(ONLINE)  
            SCENARIOTYPE_POSTONLINE_SERVERDEF,    // ポストオンライン実行コマンド定義（サーバ別）(ONLINE)  
            SCENARIOTYPE_POSTONLINE_MACHINE,      // ポストオンライン実行コマンド定義（以下“ポストオンライン”）(ONLINE) 
            SCENARIOTYPE_PREOFFLINE_MACHINE,      // プレオフライン実行コマンド定義（以下“プレオフライン”）(OFFLINE) 
            SCENARIOTYPE_PREOFFLINE_SERVERDEF,  // プレオフライン実行コマンド定義（サーバ別）(OFFLINE)  
            SCENARIOTYPE_OFFLINE_GROUP,         // オフラインシナリオ(OFFLINE)  
            SCENARIOTYPE_DEFAULTOFFLINE_SERVERDEF, // オフライン実行コマンド定義（サーバ別）(OFFLINE)  
            SCENARIOTYPE_POSTOFFLINE_SERVERDEF,    // ポストオフライン実行コマンド定義（サーバ別）(OFFLINE)  
            SCENARIOTYPE_POSTOFFLINE_MACHINE,      // ポストオフライン実行コマンド定義（以下“ポストオフライン”）(OFFLINE) 
            SCENARIOTYPE_ONLINE_ALL,              // オンライン全フェーズを一括りにしたもの
            SCENARIOTYPE_OFFLINE_ALL,             // オフライン全フェーズを一括りにしたもの
            SCENARIOTYPE_ALL,                     // SCENARIOTYPE_COMMON以外を一括りにしたもの(UIで記憶(取得)用途)
        }

        public string name;                    // シナリオ名 
        public string Message;                 // 連動結果メッセージ（シナリオ登録一覧で使用） 
        public ScenarioKind kind;                  // シナリオ種別
        public ScenarioStatus sts;            // ステータス情報
        /// <summary>
        /// The sort index is a string, so ordering by it is text ordering: "10" sorts before "9"
        /// unless the values are padded.
        /// </summary>
        public string index;                   // ソートのインデックス
        /// <summary>
        /// Optional link to a NativeScenario, which in turn points at a DeploymentMgmtServer. Each
        /// level of this three-level chain is null until assigned.
        /// </summary>
        public NativeScenario Native;         // NativeScenario情報
    }

    [Serializable()]
    public class ScenarioStatus               // シナリオステータス定義
    {
        public enum ScenarioStatusKind         // シナリオステータス 
        {
            /// <summary>
            /// UNKNOWN is zero, so a new ScenarioStatus reports it. DeployTime and UpdateTime
            /// likewise start at DateTime.MinValue.
            /// </summary>
            UNKNOWN,                          // 未設定
            UnDeployed,                     // 未デプロイ;UC/Scenario/Statusフォルダ配下にファイルなし
            Deployed,                       // デプロイ済み;反映されていない
            NotUpdate,                       // 未更新;シナリオ更新後反映されていない
        }

        public string name;                        // シナリオ名
        public string Message;                     // メッセージ
        public ScenarioStatusKind sts;             // ステータス
        public DateTime DeployTime;                // 最終デプロイ日時
        public DateTime UpdateTime;                // 最終シナリオ更新日時
    }
    #endregion
    #region Class_Native
    [Serializable()]
    public class NativeScenario
    {
        public enum NativeScenarioKind         // シナリオ種別 
        {
            /// <summary>
            /// UNKNOWN is zero, and the seven DPM_FUNC members take values 1 through 7 in declared
            /// order.
            /// </summary>
            UNKNOWN,                          // 未設定
            DPM_FUNC_HW,                      // NativeScenario ハードウェア設定
            DPM_FUNC_OS,                      // NativeScenario OS1パッチ
            DPM_FUNC_SP,                      // NativeScenario OSインストール(Unattend)
            DPM_FUNC_HF,                      // NativeScenario OS2パッチ
            DPM_FUNC_APP,                     // NativeScenario アプリケーションインストール
            DPM_FUNC_BACK,                    // NativeScenario OSイメージバックアップ
            DPM_FUNC_REST,                    // NativeScenario OSイメージリストア
        }

        public string name;                    // NativeScenario名
        public string Message;                 // 連動結果メッセージ
        public NativeScenarioKind kind;        // NativeScenario種別
        public DeploymentMgmtServer Deploy;    // 展開管理サーバ情報
    }

    [Serializable()]
    public class DeploymentMgmtServer
    {
        public enum DeploymentMgmtServerKind   // 展開管理サーバ種別 
        {
            /// <summary>
            /// UNKNOWN is zero and is the default kind; the other two members are 1 and 2.
            /// </summary>
            UNKNOWN,                          // 未設定
            CaltetixDPM,                           // 自社展開管理サーバ
            ADS,                              // 別社展開管理サーバ
        }

        public DeploymentMgmtServerKind kind;
        public string MgmtServer;
    }
    #endregion

    #region Class_Maintenance
    /// <summary>
    /// Pairs a host name with one of four explicitly numbered modes. An unset kind reads as UNKNOWN
    /// (0), not NORMAL (1).
    /// </summary>
    [Serializable()]
    public class MaintenanceMode
    {
        public enum MaintenanceKind
        {
            UNKNOWN = 0,             // 未設定
            NORMAL = 1,             // 通常モード
            MAINTENANCE = 2,             // メンテナンスモード
            FORCE_MAINTENANCE = 3   // 強制メンテナンスモード
        }
        public string hostname;
        public MaintenanceKind kind;
    }
    #endregion

    #region Class_Log
    /// <summary>
    /// Within each of the usual and debug log classes, Level and Type share one enum type. The
    /// usual-log classes use PVM_UsualLog_mode and the debug class uses PVM_DebugLog_mode.
    /// </summary>
    [Serializable()]
    public class PvmUsualLogData
    {
        public string Time;                    // 言語解決済みログ時刻 
        public PVM_UsualLog_mode Level;            // 言語解決済みログレベル
        public PVM_UsualLog_mode Type;             // 言語解決済みログ種別
        public string Log;                     // ログメッセージ
    }

    [Serializable()]
    public class PvmUsualLogInfo
    {
        public string Time;                    // ログ記録時刻
        public PVM_UsualLog_mode Level;            // ログ記録レベル
        public PVM_UsualLog_mode Type;             // ログ名称
        /// <summary>
        /// JobId is an array, so one log record can refer to several jobs.
        /// </summary>
        public string[] JobId;                 // JOBID(AS用ジョブ一意キー)
        public string host;                    // 管理対象装置名(ホストin_1.host準拠)
        public string group;                   // グループ名(グループin_3.groupName準拠)
        /// <summary>
        /// Key/data pairs whose keys are plain strings, so nothing here limits which keys appear or
        /// whether they repeat.
        /// </summary>
        public LogInfoData[] Data;             // 通常ログ記録情報
        /// <summary>
        /// 通常ログ記録情報
        /// </summary>
        [Serializable()]
        public class LogInfoData
        {
            public string key;                     // 情報名
            public string data;                    // 情報
        }
    }

    [Serializable()]
    public class PvmDebugLogData
    {
        public string Time;                    // 言語解決済みログ時刻 
        public PVM_DebugLog_mode Level;            // 言語解決済みログレベル
        public PVM_DebugLog_mode Type;             // 言語解決済みログ種別
        public string Log;                     // ログメッセージ
    }
    #endregion
    #region AS
    /// <summary>
    /// Here the job id and progress are ints, while PvmASResultInfo keeps JobId and Progress as
    /// strings, so moving data between the two needs conversion.
    /// </summary>
    [Serializable()]
    public class PvmCoreASResultInfo
    {
        public int nJobID;                  // ジョブID
        public string AsName;
        public string strAsID;
        public ASEventID EvID;
        public JobResult JobRes;
        public string strPhase;                    // alivemonitoring用
        public int nProgress;             // alivemonitoring用
    }
    #endregion
    #region Class_LB

    [Serializable()]
    public class PvmLB                  //PvmLBInfo.cs
    {
        public string name;                 //UI表示用のデバイス名
        public string type;                 //デバイス種別F5,UL,NE
        public string ip;                   //MGMTIP-Address(NE,NKでは不要)
        public string id;                   //PVM内部のID
    }

    [Serializable()]
    public class PvmLBGroup                  //PvmLBInfo.cs
    {
        public string name;                 //名前
        public string ip;                   //使用するIPアドレス
        public string protocol;             //接続タイプ
        /// <summary>
        /// The port numbers, like every field in these load-balancer records, are strings, so
        /// numeric checks need parsing.
        /// </summary>
        public string port;                 //ポート番号
        public string network;              //ネットワーク種別
        public string netmask;              //ネットマスク
        public string serverPort;           //サーバポート番号
        public string id;                   //PVM内部のID
    }
    #endregion
    #region Class_Switch
    [Serializable()]
    public class PvmSwitch                  //PvmSwitchInfo.cs
    {
        public string name;                 //名前
        public PvmSwitchType type;          //種別
        public string ip;                   //IPアドレス
        public string mac;                  //MACアドレス
        public string model;                //型式
        public string account;              //アカウント
        public string password;             //パスワード
        public string id;                   //PVM内部のID
    }

    [Serializable()]
    public class PvmSwitchPort                  //PvmSwitchPortInfo.cs
    {
        public string name;                 //ポート番号
        public PvmSwitchPortType type;      //セキュリティ種別
        public string id;                   //PVM内部のID
    }
    #endregion
    #region Class_VLAN
    [Serializable()]
    public class PvmVLAN                  //PvmVLANInfo.cs
    {
        public string name;                 //名前
        public string switchName;           //スイッチ名
        public PvmSwitchType type;          //種別Port,Port+Tag,TwoTag
        public string vid;                  //VLAN番号
        public string networkSeg;           //ネットワークセグメント
        public string netmask;              //ネットマスク
        public PvmSwitchPort[] port;		// PvmSwitchGetVLANsInfoの場合はnull以外のものが来るかもしれない、PvmSwitchConnectVLANInfoの場合はnullになる
        public string rutingInterface;      //ルーティングインターフェース
        public string id;                   //PVM内部のID
    }

    [Serializable()]
    public class PvmVLANGroup                  //PvmVLANGroupInfo.cs
    {
        public string name;                 //VLANグループ
        public string description;          //説明
        public string id;                   //PVM内部のID
    }
    #endregion
    #region Class_Storage

    [Serializable()]
    public class PvmStorage                  //PvmStorageInfo.cs
    {
        public string name;                  //名前
        public PvmStorageType type;          //種別
        public string subSystemId;           //ストレージ管理のためのID
        public string id;                    //PVM内部のID
    }

    /// <summary>
    /// Has the same four fields as PvmStorage. PvmStorageLDsetInformation below repeats them and
    /// adds arrays of LD and HBA entries.
    /// </summary>
    [Serializable()]
    public class PvmStorageLDset                  //PvmStorageLD.cs
    {
        public string name;                  //名前
        public PvmStorageType type;          //種別(未使用)
        public string subSystemId;           //ストレージ管理のためのID
        public string id;                    //PVM内部のID
    }

    [Serializable()]
    public class PvmStorageLDsetInformation                  //PvmStorageLDsetInfoInfo.cs
    {
        public string name;                  //名前
        public PvmStorageType type;          //種別(未使用)
        public string subSystemId;           //ストレージ管理のためのID
        public string id;                    //PVM内部のID
        public PvmStorageLD[] ld;            //LD情報（複数）
        public PvmStorageHBA[] hba;          //HBA情報（複数）
    }

    [Serializable()]
    public class PvmStorageHBA
    {
        public string WWN;
        public string LDindex;
        public string id;
    }

    [Serializable()]
    public class PvmStorageLD
    {
        public string name;				// LD名
        public string ldNumber;			// LD番号
        public PvmStorageLDShareType shared;		// 共有化区分
        public PvmStorageType type;			// 所属するストレージの種別(ストレージ情報の種別値と同じ値を設定)
        public string id;			
    }
    #endregion
    #region Class_Frame
    /// <summary>
    /// Frame, chassis, module-part and module records each carry an array of key/data pairs whose
    /// key enum is specific to that class, so the same key name has different values. HWID is 1 for
    /// chassis and module parts but 2 for modules, and LINK_ID is 2, 4, 3 and 1 across frame,
    /// chassis, module part and module.
    /// </summary>
    [Serializable()]
    public class PvmFrame                  //PvmFrameInfo.cs
    {
        public string name;                 //フレーム名
        public string number; 				//フレーム番号
        public string icon;                 //アイコン
        public string Description;          //説明
        public PvmFrameType type;           //フレーム種別
        public PvmFrameInfo[] data;			//フレーム情報
        public string id;                   //PVM内部のID
    }

    [Serializable()]
    public class PvmFrameInfo                  //PvmFrameInfo.cs
    {
        public enum PvmFrameInfoKeyType       // サーバ情報_2『Key』定義 
        {
            OTHER = 0,              // -
            RACK_HWID = 1,              // ベースボード番号
            LINK_ID = 2,              // ベースボードID
            USER_INFO = 3,              // ユーザ情報
        }

        /// <summary>
        /// This field is named Key with a capital K, but PvmChassisInfo uses key, and serialized
        /// names follow the field names.
        /// </summary>
        public PvmFrameInfoKeyType Key;           //キー
        public string data;                 //該当キーの情報
    }
    #endregion

    #region Class_Chassis
    //N8000ではChassis→〇系ではFrame
    [Serializable()]
    public class PvmChassis                 //PvmChassisInfo.cs
    {
        public string name;                 //シャーシ名
        public string description;          //説明
        public string baseId;           //ベースボードID baseNumberからbaseIdに変更
        public string number;          		//Rack番号番号
        public string icon;                 //アイコン
        public PvmChassisType type;         //シャーシ種別
        public PvmChassisInfo[] data;                 //シャーシ情報も結構多い
        public string id;                   //PVM内部のID
    }

    [Serializable()]
    public class PvmChassisInfo                 //PvmChassisInfo.cs
    {
        public enum PvmChassisInfoKeyType     // サーバ情報_2『Key』定義 
        {
            OTHER = 0,              // 
            HWID = 1,              // ベースボード番号+電源装置/冷却装置番号+スロット番号
            LOCATE = 2,              // ロケート
            HWNAME = 3,              // ハードウェア名
            LINK_ID = 4,              // リンクID
        }
        public PvmChassisInfoKeyType key;           //キー
        public string data;                 //該当キーの情報
    }

    #endregion

    #region Class_Module_Part
    [Serializable()]
    public class PvmModulePart                 //PvmModulePartInfo.cs
    {
        public string name;                 //モジュールパート名
        public string Description;          //説明
        public string baseId;           //ベースボードID baseNumberからbaseIdに変更
        public string number;               //ベースボード番号
        public string icon;                 //アイコン
        public PvmModulePartType type;      //モジュールパート種別
        public PvmModulePartInfo[] data;            //結構な量のシャーシ情報
        public string id;                   //PVM内部のID
    }

    [Serializable()]
    public class PvmModulePartInfo                 //PvmModulePartInfo.cs
    {
        public enum PvmModulePartInfoKeyType  // サーバ情報_2『Key』定義 
        {
            OTHER = 0,              // 
            HWID = 1,              // ベースボード番号+電源装置/冷却装置番号+スロット番号
            HWNAME = 2,              // ハードウェア名
            LINK_ID = 3,              // リンクID
        }

        public PvmModulePartInfoKeyType Key;           //キー
        public string data;                 //該当キーの情報
    }
    #endregion


    #region Class_Module
    [Serializable()]
    public class PvmModule                 //PvmModuleInfo.cs
    {
        public string name;                 //モジュール名
        public string Description;          //説明
        public string chassis;              //シャーシ番号
        public string number;               //モジュール番号
        public string icon;                 //アイコン
        public PvmModuleType Type;          //モジュール種別
        public PvmModuleInfo[] data;                //モジュール情報 かなりいっぱい
        public string id;                   //PVM内部のID
    }

    [Serializable()]
    public class PvmModuleInfo                 //PvmModuleInfo.cs
    {
        /// <summary>
        /// Values 0–15 are assigned by hand, so a new member needs an unused number picked
        /// explicitly.
        /// </summary>
        public enum PvmModuleInfoKeyType      // サーバ情報_2『Key』定義 
        {
            OTHER = 0,              // 
            LINK_ID = 1,              // リンクID
            HWID = 2,              // ベースボード番号+電源装置/冷却装置番号+スロット番号
            HWNAME = 3,              // ハードウェア名
            SLOT = 4,              // スロット番号
            NAME = 5,              // 名称
            MAC = 6,              // MACアドレス
            SWITCH = 7,              // N8000では10だったが〇系では7
            STORAGE = 8,              // ストレージゾーニングを適用したMGMTブレードの場合のみ
            VMS = 9,              // N8000では11だったが〇系では9
            VMS_LINK_ID = 10,		// 物理マシンに該当
            VMS_NAME = 11,		// 物理マシンに該当
            VM_SF_NAME = 12,              // N8000では14だったが〇系では12
            VM_VC_NAME = 13,              // N8000では15だったが〇系では13
            CHASSIS_TYPE = 14,		// 物理マシンでブレードの場合はシャーシ(Chassis)の種別を返却する。
            UUID = 15,              // 各サーバに割り当てられたUUID
        }
        public PvmModuleInfoKeyType Key;            //キー
        public string data;                 //該当キーの情報
    }
    #endregion

    #region PvmLink
    [Serializable()]
    public class PvmChassisLinkId                 //PvmLinkIdInfo.cs
    {
        public string linkId;                 //リンクID
        public PvmChassisType type;           //シャーシ種別 5.0はCarrier
        /// <summary>
        /// Reuses the chassis key/data type, so link records carry the same keyed entries as
        /// PvmChassis.data.
        /// </summary>
        public PvmChassisInfo[] data;         //ベースボード番号+電源装置/冷却装置番号+スロット番号
    }

    [Serializable()]
    public class PvmModuleLinkId                 //PvmModuleLinkIdInfo.cs
    {
        public string linkId;                 //リンクID
        public PvmModuleType type;            //モジュール種別 5.0はCPU
        /// <summary>
        /// This array is named info, whereas PvmModule names the same kind of array data.
        /// </summary>
        public PvmModuleInfo[] info;          //ベースボード番号/筐体番号-BlLADEスロット番号
    }
    #endregion
    #region Class_Node
    /// <summary>
    /// Unlike the other hardware records, data here is a single string rather than a key/data
    /// array.
    /// </summary>
    [Serializable()]
    public class PvmNodeInfo                 //PvmModuleInfo.cs
    {
        public string name;                 //モジュール名
        public string number;               //モジュール番号
        public string icon;                 //アイコン
        public string Description;          //説明
        public string data;
        public string linkId;               //リンクID
        public string id;                   //PVM内部のID
    }
    #endregion

    #region Class_Log 
    //(PVM内部で使用するログを出力するための構造体です)
    [Serializable()]
    public class PvmASLogData
    {
        /// <summary>
        /// Every string starts as empty rather than null, and eJobRes starts at Normal. A log
        /// record built with only some fields set therefore still has values in the rest.
        /// </summary>
        public string strAsID = "";
        public string strEventID = "";
        public string strTarget = "";
        public string strGroup = "";
        public string strPolicy = "";
        public string strAction = "";
        public string strJobId = "";
        public string strOption = "";
        public PvmASLogMsgEnum eJobRes = PvmASLogMsgEnum.Normal;
    }
    #endregion

    #region Class_Licence

    /// <summary>
    /// The Edition and Option enums size the bool arrays in Info and TotalInfo. The nested HwInfo
    /// and OsInfo classes hold managed and used counts for one hardware or OS kind.
    /// </summary>
    [Serializable()]
    public class PvmLicence
    {
        [Serializable()]
        public enum OS
        {
            /// <summary>
            /// Unknown sits at -1, so the real systems run from 0 (Windows_Server) to 5
            /// (Linux_IPF). A value of -1 cannot index an array.
            /// </summary>
            Unknown = -1,
            Windows_Server = 0,
            Linux,
            HP_UX,
            Windows_Client,
            Windows_IPF,
            Linux_IPF,
        }
        [Serializable()]
        public enum HW
        {
            /// <summary>
            /// Same layout as OS: Unknown is -1, and the kinds run from Blade at 0 to VmClient at
            /// 6.
            /// </summary>
            Unknown = -1,
            Blade = 0,
            IA32,
            IPF,
            Sigma,
            PC,
            VmServer,
            VmClient,
        }

        [Serializable()]
        public enum Edition
        {
            /// <summary>
            /// Members run from 0 to 4 with no Unknown, so each value is a valid index into the
            /// five-element edition arrays sized from this enum.
            /// </summary>
            BladeSystemCenter = 0,
            SigmaSystemCenter_VE,
            SigmaSystemCenter_BE,
            SigmaSystemCenter_SE,
            SigmaSystemCenter_EE,
        }
        /// <summary>
        /// ライセンス情報とその付加情報
        /// </summary>
        [Serializable()]
        public class Info
        {
            public string Key;      // 管理キー　（引き渡し、保存しておくためのキー）
            public bool[] edition;
            public string version;
            /// <summary>
            /// Declared as uint, so the count cannot be negative; it defaults to 0.
            /// </summary>
            public uint maxServer;
            public bool[] option;
            public HwInfo HwInfo;
            public OsInfo OsInfo;
            public DateTime limit;

            /// <summary>
            /// Sizes edition from the five Edition members and option from the five Option members,
            /// so an index such as (int)Option.Storage, which is 4, is valid; all flags start
            /// false. It also creates HwInfo and OsInfo so their fields can be set without a null
            /// check. Both start with their zero kind (Blade or Windows_Server) and zero counts.
            /// </summary>
            public Info()
            {
                int length_OS = Enum.GetValues(typeof(Edition)).Length;
                int length_Option = Enum.GetValues(typeof(Option)).Length;
                edition = new bool[length_OS];
                option = new bool[length_Option];
                HwInfo = new HwInfo();
                OsInfo = new OsInfo();
            }
        }

        [Serializable()]
        public enum Option
        {
            /// <summary>
            /// Values 0–4 match positions in the option arrays. Adding a member grows those arrays
            /// automatically, because both constructors read the enum length.
            /// </summary>
            Base = 0,
            Vm,
            IPF,
            Network,
            Storage,        
        }

        /// <summary>
        /// ライセンス情報とその付加情報（2パーティション分）
        /// </summary>
        [Serializable()]
        public class TotalInfo
        {
            public bool[] edition;
            public string version;
            public uint maxServer;
            public bool[] option;
            public HwInfo[] HwInfo;
            public OsInfo[] OsInfo;
            public DateTime limit;
            /// <summary>
            /// limit (a DateTime) and limitString (text) are separate fields, and setting one does
            /// not update the other.
            /// </summary>
            public string limitString;
            /// <summary>
            /// Sizes only edition and option, from the Edition and Option enums. The HwInfo and
            /// OsInfo arrays stay null until the caller assigns arrays of whatever length it needs.
            /// </summary>
            public TotalInfo()
            {
                int length_OS = Enum.GetValues(typeof(Edition)).Length;
                int length_Option = Enum.GetValues(typeof(Option)).Length;
                int length_HW = Enum.GetValues(typeof(HW)).Length;
                int length_0S = Enum.GetValues(typeof(OS)).Length;

                edition = new bool[length_OS];
                option = new bool[length_Option];
            }
        }
        /// <summary>
        /// ハードウェア数情報　　　
        /// </summary>
        [Serializable()]
        public class HwInfo
        {
            /// <summary>
            /// Hw defaults to Blade (0), not Unknown, and managed and used start at zero.
            /// </summary>
            public HW Hw;
            public uint managed;
            public uint used;
        }
        /// <summary>
        /// OS数情報　　　
        /// </summary>
        [Serializable()]
        public class OsInfo
        {
            /// <summary>
            /// Os defaults to Windows_Server (0), not Unknown, and the counts start at zero.
            /// </summary>
            public OS Os;
            public uint managed;
            public uint used;
        }
    }
    #endregion

    #region PvmSearch
    /// <summary>
    /// A condition pairs a condition type and a data string with optional detail entries. A search
    /// result is an array of blocks, each a type tag plus text.
    /// </summary>
    [Serializable()]
    public class PvmSearchCondition
    {
        public PvmSearchConditionType condition;
        public string data;
        public PvmSearchConditionDetail[] detail;
    }

    [Serializable()]
    public class PvmSearchConditionDetail
    {
        public PvmSearchConditionDetailType detailType;
        public string detailData;
    }

    [Serializable()]
    public class PvmSearchResult
    {
        /// <summary>
        /// block stays null until assigned, so code iterating it has to check for null first.
        /// </summary>
        public PvmSearchData[] block;
    }

    [Serializable()]
    public class PvmSearchData
    {
        public PvmSearchResultType type;
        public string data;
    }
    #endregion

}
