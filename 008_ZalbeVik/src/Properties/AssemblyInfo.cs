using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ZalbeVik.Tests")]
