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
            return (Assembly.GetEntryAssembly() ?? typeof(BuildNumber).Assembly).GetName().Version.Build.ToString();
        }
    }
}
