using System.Reflection;

namespace Framework.UI.Admin
{
    /// <summary>
    /// The build number of the running program: the build field of its version (major.minor.build.revision).
    /// </summary>
    public static class BuildNumber
    {
        public static string GetBuildNumber()
        {
            Assembly program = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            return program.GetName().Version.Build.ToString();
        }
    }
}
