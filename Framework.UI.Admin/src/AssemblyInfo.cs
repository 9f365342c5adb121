using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Resources;

[assembly: System.Security.AllowPartiallyTrustedCallers]

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("Framework.UI.Admin")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("ZennoNia Inc")]
[assembly: AssemblyProduct("TriCaster")]
[assembly: AssemblyCopyright("Copyright © ZennoNia 2010")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
[assembly: AssemblyVersion("1.0.7551.2843")]
[assembly: AssemblyFileVersion("1.0.0.0")]
