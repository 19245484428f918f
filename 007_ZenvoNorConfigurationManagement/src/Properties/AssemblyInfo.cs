// The tests (tests/ZenvoNor.Tests/Cmdb) check the CMDB's internal SQL building directly, and the
// CmdbConverter program (all of 006) uses the library's internal CMDB and log classes.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ZenvoNor.Tests")]
[assembly: InternalsVisibleTo("CmdbConverter")]
