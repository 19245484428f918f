// Converter.cs is built into the CmdbConverter program, the rest of 006 into the library: the
// program uses the converter's internal classes, so the library lets it see them.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("CmdbConverter")]
