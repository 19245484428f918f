using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("ac_pvm")]
[assembly: AssemblyDescription("Replacement CS2000i・MW20i")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyProduct("ac_pvm")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]		
// ComVisible を false に設定すると、 COM コンポーネントから 
// このアセンブリ内の型にアクセスできなくなります。COM からこのアセンブリ内の型
// にアクセスする場合は、その型の ComVisible 属性を true に設定してください。
[assembly: ComVisible(false)]

[assembly: AssemblyVersion("6.4.0.0")]
