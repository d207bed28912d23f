using System;
using System.Reflection;
#if !CF
using System.Runtime.InteropServices;
#endif
using System.Resources;

/// <summary>
/// Centralized assembly information which is version independent. 
/// The VersionInfo file contains the AssemblyVersion and AssemblyFileVersion
/// attributes. 
/// </summary>
/// <remarks>All attributes set to ....* are automatically adjusted by .NET
/// to a date/numeric combination, which will result for every build in different values.</remarks>
[assembly: AssemblyProduct ("SD.EldeRia.Pro.ApplicationCore")]
[assembly: AssemblyCompany ("BelriRel")]
#if DO_NOT_USE_TM
[assembly: AssemblyCopyright ("Copyright \x00a9 2002-2008 BelriRel")]
#else
[assembly: AssemblyCopyright ("Copyright \x00a9 2002-2008 BelriRel")]
#endif
[assembly: AssemblyTrademark ("EldeRia Pro")]
[assembly: AssemblyDefaultAlias("SD.EldeRia.Pro.ApplicationCore")]
[assembly: AssemblyCulture("")]
#if !CF
[assembly: NeutralResourcesLanguageAttribute ("en-US")]
#endif
[assembly: AssemblyConfiguration ("Release")]
#if !CF
[assembly: ComVisible(false)]
#endif

#if _STRONG_NAME
[assembly: CLSCompliant(true)]
#else
[assembly: CLSCompliant(false)]
#endif

#if _STRONG_NAME
#if DEBUG
[assembly: AssemblyKeyName("ELDERIAPRO_AC_V42_PK_INCLUDEDEBUG")]
#else
[assembly: AssemblyKeyName("ELDERIAPRO_AC_V42_PK")]
#endif
#endif
