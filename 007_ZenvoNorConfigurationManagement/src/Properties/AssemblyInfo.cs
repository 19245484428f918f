// The tests (tests/ZenvoNor.Tests/Cmdb) check the CMDB's internal SQL building directly.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ZenvoNor.Tests")]
