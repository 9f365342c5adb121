/*
 * Builds backslash-separated folder paths for a product: its install folder under Program Files,
 * its configuration folders and shared media and effects folders. Each per-product path joins a
 * root folder, picked by the isZennoNiaProduct flag, with the name from GetApplicationName. That
 * name comes from the running program's folder, then a Desc_Attr on the enum member, then the
 * member name. The bool parameters are marshalled as a single byte.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace FrameWork.Versions.Base.CLR
{
    public partial class PluginFeature { }

    public class ProductPaths
    {
        public static string GetApplicationPath(ProductCategory productCategory, [MarshalAs(UnmanagedType.U1)] bool isZennoNiaProduct)
        {
            string RootFolder;
            if (isZennoNiaProduct) RootFolder = "ZennoNia"; else RootFolder = "selroto";

            // Path.Combine keeps the trailing separator on the root, so the name is appended
            // directly; with ProgramFiles "C:\Program Files", flag false and name "VMC1" the
            // result is "C:\Program Files\selroto\VMC1".
            return Path.Combine(Environment.GetEnvironmentVariable("ProgramFiles"), RootFolder + "\\") + GetApplicationName(productCategory);
        }


        public static string GetApplicationName(ProductCategory productCategory)
        {
            string ReturnValue = "";
            // Under a native host (the main program's launcher) there is no managed entry
            // assembly; this assembly's own folder stands in for the program folder then.
            DirectoryInfo CurrentDir = new DirectoryInfo(Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location));

            // The folder checks apply only to ProductCategory.VMC and run in this order with
            // case-sensitive Contains, so a folder path containing both "VMC1" and "Verdi" yields
            // "VMC1".
            if (CurrentDir.FullName.Contains("VMC1") && productCategory == ProductCategory.VMC) 
                return "VMC1";

            if (CurrentDir.FullName.Contains("Verdi") && productCategory == ProductCategory.VMC) return "Verdi";

            if (CurrentDir.FullName.Contains("Vectar") && productCategory == ProductCategory.VMC) return "Vectar";

            var enumType = typeof(ProductCategory);
            // A value that is not a named member makes ToString return its number, GetMember finds
            // nothing, and that number string becomes the name.
            var memberInfos = enumType.GetMember(productCategory.ToString());
            if (memberInfos != null && memberInfos.Length > 0)
            {
                var attrs = memberInfos[0].GetCustomAttributes(typeof(Desc_Attr), false);
                if (attrs != null && attrs.Length > 0)
                    ReturnValue = ((Desc_Attr)attrs[0]).Text;
            }

            // A Desc_Attr whose Text is null or empty also falls back to the member name.
            if (string.IsNullOrEmpty(ReturnValue))
                ReturnValue = productCategory.ToString();

            return ReturnValue;
        }

        /// <summary>
        /// Same root choice the path builders make inline.
        /// </summary>
        public static string GetApplicationFolderName([MarshalAs(UnmanagedType.U1)] bool isZennoNiaProduct)
        {
            if (isZennoNiaProduct)
                return "ZennoNia";
            else
                return "selroto";
        }

        public static string GetConfigurationPath(ProductCategory productCategory, [MarshalAs(UnmanagedType.U1)] bool isZennoNiaProduct)
        {
            string RootFolder;
            if (isZennoNiaProduct) RootFolder = "ZennoNia"; else RootFolder = "selroto";

            // With CommonApplicationData "C:\ProgramData", flag true and name "Verdi", this is
            // "C:\ProgramData\ZennoNia\Verdi\" and the result ends in "Configuration" with no
            // trailing separator.
            string CommonPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), RootFolder + "\\") + GetApplicationName(productCategory) + "\\";

            return CommonPath + "Configuration";
        }


        /// <summary>
        /// Paths are listed per-user first, then machine-wide, then the current directory, so a
        /// caller reading them in order sees that precedence.
        /// </summary>
        public static IEnumerable<string> GetConfigurationPaths(ProductCategory productCategory, [MarshalAs(UnmanagedType.U1)] bool isZennoNiaProduct)
        {
            List<string> ReturnValue = new List<string>();

            string Root;
            if (isZennoNiaProduct) Root = "ZennoNia"; else Root = "selroto";

            ReturnValue.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Root + "\\") + GetApplicationName(productCategory) + "\\" + "Configuration");

            if (isZennoNiaProduct) Root = "ZennoNia"; else Root = "selroto";

            string CommonPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Root + "\\") + GetApplicationName(productCategory) + "\\";
            ReturnValue.Add(CommonPath + "Configuration");

            // Uses the process working directory, not the folder GetApplicationName inspects.
            ReturnValue.Add(Path.Combine(Directory.GetCurrentDirectory(), "Configuration"));

            return ReturnValue;
        }

        public static string GetCoreMediaPath()
        {
            // Media and effects always live under the "ZennoNia" folder, whichever product is
            // asking.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ZennoNia\\") + "Media";
        }

        /// <summary>
        /// Uses the same fixed root as GetCoreMediaPath.
        /// </summary>
        public static string GetCoreEffectsPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ZennoNia\\") + "Effects";
        }
    }
}
