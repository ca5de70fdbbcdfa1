using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyCompany("Talk.to")]
[assembly: AssemblyVersion("2.3.8.424")]
[assembly: GuidAttribute("82222FCF-E96A-4927-B3D8-F53E7838CC59")]
