using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("VisuNetCC.Tests")]
