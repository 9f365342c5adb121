/*
 * Keeps one process-wide current product configuration in a static field. Each GetProductConfig
 * overload that takes an argument builds a fresh catalogue with GenerateProductConfigs and scans
 * all of it. It then stores the match, or null, in that field and returns it. The parameterless
 * overload and ProductName read whatever was stored last. Before any successful lookup,
 * ProductName falls back to a name guessed from the entry assembly's folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using FrameWork.Versions.Base.CLR;

namespace Framework.UI.Admin
{
    public class ProductConfigRetriever
    {
        /// <summary>
        /// Shared by all callers. It is null until a lookup matches, and any lookup that finds
        /// nothing resets it to null.
        /// </summary>
        private static ProductConfig m_ProductConfig;

        static public string ProductName
        {
            get
            {
                // Only reached when no config is selected. The folder path is checked by ordinal,
                // case-sensitive substring in this order. A path containing both "VMC1" and
                // "Verdi" therefore gives "VMC", "C:\Apps\Vectar\Bin" gives "Vectar", and a path
                // with no marker gives "TriCaster".
                if (m_ProductConfig == null)
                {
                    DirectoryInfo pathInfo = new DirectoryInfo(System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
                    if (pathInfo.FullName.Contains("VMC1")) return "VMC";
                    if (pathInfo.FullName.Contains("Verdi")) return "Verdi";
                    if (pathInfo.FullName.Contains("Vectar")) return "Vectar";
                    return "TriCaster";
                }
                return m_ProductConfig.GenericName;
            }
        }

        static public ProductConfig GetProductConfig(string productName)
        {
            List<ProductConfig> productConfigs = GenerateProductConfigs();
            // Clearing the field first means a name with no match leaves no earlier selection
            // behind. The loop does not stop at the first hit: when two entries share a Name, the
            // one added later to the catalogue is kept.
            m_ProductConfig = null;
            foreach (ProductConfig config in productConfigs)
            {
                if (config.Name == productName)
                {
                    m_ProductConfig = config;
                }
            }
            return m_ProductConfig;
        }

        static public ProductConfig GetProductConfig(ProductType productType)
        {
            List<ProductConfig> productConfigs = GenerateProductConfigs();
            // Follows the same rules as the name overload: reset first, then the last entry with
            // an equal ProductType wins.
            m_ProductConfig = null;
            foreach (ProductConfig config in productConfigs)
            {
                if (config.ProductType == productType)
                {
                    m_ProductConfig = config;
                }
            }
            return m_ProductConfig;
        }

        /// <summary>
        /// Returns what the most recent lookup stored. That is null if no lookup has run or the
        /// last one matched nothing.
        /// </summary>
        static public ProductConfig GetProductConfig()
        {
            return m_ProductConfig;
        }

        static public List<ProductConfig> GenerateProductConfigs()
        {
            // Creates new instances on every call, so each lookup returns an object distinct from
            // earlier ones, and any state set on an old instance is not carried over. The fixed
            // order of the Add calls decides which entry wins a duplicate Name or ProductType.
            List<ProductConfig> productConfigs = new List<ProductConfig>();
            //List of configs goes here
            productConfigs.Add(new HLC100Config());
            productConfigs.Add(new TC1Config());
            productConfigs.Add(new VMC1Config());
            productConfigs.Add(new TC410PlusConfig());
            productConfigs.Add(new TC2ProConfig());
            productConfigs.Add(new TC2CoreConfig());
            productConfigs.Add(new TC2EliteConfig());
            productConfigs.Add(new XD40HdmiConfig());
            productConfigs.Add(new XDMiniSdiConfig());
            productConfigs.Add(new XD410Config());
            productConfigs.Add(new XD460Config());
            productConfigs.Add(new XD860Config());
            productConfigs.Add(new XD8000Config());
            productConfigs.Add(new VmcSw44PaConfig());
            productConfigs.Add(new VmcSw16Config());
            productConfigs.Add(new VmcSw16PaConfig());
            productConfigs.Add(new VerdiSWConfig());
            productConfigs.Add(new VectarSWConfig());
            productConfigs.Add(new GalvavikSDIIOSwConfig());
            productConfigs.Add(new Galvavik2110IOSwConfig());
            productConfigs.Add(new VSE2Config());
            productConfigs.Add(new VS100Config());
            productConfigs.Add(new NDIXD400Config());
            productConfigs.Add(new NDIRecConfig());
            productConfigs.Add(new VMC1InConfig());
            productConfigs.Add(new VMC1OutConfig());
            productConfigs.Add(new NC1IOConfig());
            productConfigs.Add(new NC1IOIPConfig());
            productConfigs.Add(new VS4000Config());
            productConfigs.Add(new Mds1Config());
            productConfigs.Add(new ThreePlay440Config());
            productConfigs.Add(new ThreePlay3P1());
            productConfigs.Add(new ThreePlay440HDMIConfig());
            productConfigs.Add(new ThreePlay830Config());
            productConfigs.Add(new ThreePlay3PlayProConfig());
            productConfigs.Add(new TcMini4kConfig());
            productConfigs.Add(new TCSConfig());
            productConfigs.Add(new VerdiConfig());
            productConfigs.Add(new VectarConfig());
            productConfigs.Add(new SelrotoSDIIOConfig());
            productConfigs.Add(new Selroto2110IOConfig());
            return productConfigs;
        }

    }
}
