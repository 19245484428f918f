using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ZenvoNor;
using ZenvoNor.Provider.Storage;
using ZenvoNor.Provider.SeldaTor;

// アセンブリに関する一般情報は以下の属性セットをとおして制御されます。
// アセンブリに関連付けられている情報を変更するには、
// これらの属性値を変更してください。
[assembly: AssemblyTitle("聖峰 StorageProvider")]
[assembly: AssemblyDescription("聖峰 StorageProvider")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("CALTETIX")]
[assembly: AssemblyProduct("聖峰 StorageProvider")]
[assembly: AssemblyCopyright("")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: ComVisible(false)]

// バージョン情報は以下の 4 つの値で構成されます:
// 主バージョン.副バージョン.ビルド番号.修正バージョン
[assembly: AssemblyVersion("6.5.0.2")]
[assembly: AssemblyFileVersion("6.5.0.2")]


// === プロバイダ配布情報 ==================================
// プロバイダの配布名。
// 旧プロバイダから版数だけを変更して配布する場合は配布名は変更しない。
// 内容が異なる場合は、プロバイダId+（or -）+Four Version順数(4桁）とする。
[assembly: DistributionName("PRIM-70630")]

// プロバイダIDとバージョン情報
[assembly: ProviderID("PRIM-70630")]

// プロバイダ名、File名、クラス名
[assembly: Guid("d17328b2-8572-4cf6-b14a-ff20d387da02")]
[assembly: DistributedPlugIn(PluginID = "PRIM-70630",
    PluginType = typeof(DiskArray),
    TypeName = "NETSTORAGE",
    DisplayName = "NETSTORAGE")]

// 対応機種名
[assembly: TargetPlatformModel("N8500-042")]
[assembly: TargetPlatformModel("N8500-041")]
[assembly: TargetPlatformModel("N8500-062")]
[assembly: TargetPlatformModel("N8500-061")]
[assembly: TargetPlatformModel("N8500-084")]
[assembly: TargetPlatformModel("N8500-085")]
[assembly: TargetPlatformModel("N8500-092")]
[assembly: TargetPlatformModel("N8500-091")]
[assembly: TargetPlatformModel("N8500-100")]
[assembly: TargetPlatformModel("N8500-099")]

// 対応仕向国情報
[assembly: TargetDestination("Japan")]
[assembly: TargetDestination("EMEIA")]
[assembly: TargetDestination("APJ")]
[assembly: TargetDestination("LAOTW")]
[assembly: TargetDestination("AMS")]

// 対応DC機種情報
[assembly: DCRelationablePlatformModel("N8500-053", "N8500-062")]
[assembly: DCRelationablePlatformModel("N8500-054", "N8500-061")]
[assembly: DCRelationablePlatformModel("N8500-063", "N8500-062")]
[assembly: DCRelationablePlatformModel("N8500-064", "N8500-061")]
[assembly: DCRelationablePlatformModel("N8500-069", "N8500-062")]
[assembly: DCRelationablePlatformModel("N8500-070", "N8500-061")]
[assembly: DCRelationablePlatformModel("N8500-079", "N8500-062")]
[assembly: DCRelationablePlatformModel("N8500-080", "N8500-061")]
[assembly: DCRelationablePlatformModel("N8500-081", "N8500-062")]
[assembly: DCRelationablePlatformModel("N8500-082", "N8500-061")]
[assembly: DCRelationablePlatformModel("N8500-087", "N8500-062")]
[assembly: DCRelationablePlatformModel("N8500-088", "N8500-061")]
[assembly: DCRelationablePlatformModel("N8500-093", "N8500-062")]
[assembly: DCRelationablePlatformModel("N8500-094", "N8500-061")]
[assembly: DCRelationablePlatformModel("N8500-101", "N8500-062")]
[assembly: DCRelationablePlatformModel("N8500-102", "N8500-061")]
[assembly: DCRelationablePlatformModel("N8500-109", "N8500-062")]
[assembly: DCRelationablePlatformModel("N8500-110", "N8500-061")]
[assembly: DCRelationablePlatformModel("N8500-119", "N8500-062")]
[assembly: DCRelationablePlatformModel("N8500-120", "N8500-061")]
[assembly: DCRelationablePlatformModel("N8500-129", "N8500-062")]
[assembly: DCRelationablePlatformModel("N8500-130", "N8500-061")]
[assembly: DCRelationablePlatformModel("N8500-133", "N8500-062")]
[assembly: DCRelationablePlatformModel("N8500-134", "N8500-061")]
[assembly: DCRelationablePlatformModel("N8500-137", "N8500-062")]
[assembly: DCRelationablePlatformModel("N8500-138", "N8500-061")]
[assembly: DCRelationablePlatformModel("N8500-141", "N8500-062")]
[assembly: DCRelationablePlatformModel("N8500-142", "N8500-061")]

// 対応機能情報
[assembly: TypeEnforcedPlugIn(ProviderType = typeof(DiskArray),
                              functionCoverage = new[] { FunctionType.AssignControl,
                                                         FunctionType.RemoveControl,
                                                         FunctionType.ChangeSettingMode,
                                                         FunctionType.ConfigurationCheck,
                                                         FunctionType.CleanAccessControl,
                                                         FunctionType.DiskPathCheck,
                                                         FunctionType.GetConnection,
                                                         FunctionType.GetStatus,
                                                         FunctionType.PreSetup,
                                                         FunctionType.PostSetup,
                                                         FunctionType.RemovePostSetup,
                                                         FunctionType.RemovePreSetup,
                                                         FunctionType.ReadConfig,
                                                         FunctionType.WriteConfig,
                                                         FunctionType.GetDiskConnectionInfo,
                                                         FunctionType.AttachHba,
                                                         FunctionType.ReleaseHba,
                                                         FunctionType.PreSetupForRestore,
                                                         FunctionType.PostSetupForRestore,
                                                         FunctionType.GetSavedConfValue,
                                                         FunctionType.SetConfValue,
                                                         FunctionType.HbaConfigurationCheck})]

// ============================================================
