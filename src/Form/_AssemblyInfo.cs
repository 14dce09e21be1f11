using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyConfiguration("Release")]
[assembly: AssemblyCompany("Example Company")]
[assembly: AssemblyCopyright("")]
[assembly: AssemblyProduct("JALRILOR")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: ComVisible(false)]
[assembly: CLSCompliant(false)]
[assembly: AssemblyVersion("3.0.0.0")]
[assembly: AssemblyFileVersion("3.0.0.0")]
[assembly: AssemblyTitle("JALRILOR")]
[assembly: AssemblyDescription("https://www.example.com/")]
