using System;
using System.Reflection;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace TestSupport
{
    /// <summary>
    /// The test runner's app domain has a base folder without a trailing separator under Mono, while the
    /// programs, started as exes, have one; the code joins "Config\..." to it, so the tests restore it.
    /// </summary>
    internal static class AppBase
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void EndWithSeparator()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            if (dir.EndsWith("/") || dir.EndsWith("\\")) return;
            var setup = typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.Instance | BindingFlags.NonPublic)
                ?.GetValue(AppDomain.CurrentDomain) as AppDomainSetup;
            if (setup != null) setup.ApplicationBase = dir + "/";
        }
    }
}
