using System.Reflection;

namespace Framework.UI.Admin
{
    /// <summary>
    /// The build number of the running program: the build part of its version.
    /// </summary>
    public static class BuildNumber
    {
        public static string GetBuildNumber()
        {
            Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            return assembly.GetName().Version.Build.ToString();
        }
    }
}
