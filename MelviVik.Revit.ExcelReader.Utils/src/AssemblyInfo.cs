using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("MelviVik.Tests")]
[assembly: InternalsVisibleTo("Libraries")]
