using System.Reflection;

[assembly: AssemblyDescription("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("BuildSystem")]
[assembly: AssemblyCopyright("Copyright ©  2012")]
[assembly: AssemblyVersion("6.5.0.3")]
[assembly: AssemblyFileVersion("6.5.2.0")]
