// The program's version, that of its texts and registry key name (VisuNetCC6); every part builds it in (GenerateAssemblyInfo is off).
[assembly: System.Reflection.AssemblyVersion("6.0.0.0")]
