using System;
using System.Collections.Generic;
using System.Linq;
using Framework.Publishing.Descriptors;

namespace Framework.Publishing {
    /// <summary>
    /// The destinations the program publishes to: an FTP server, an e-mail recipient and a
    /// folder. Their identifiers are fixed, since saved accounts name their site by it.
    /// </summary>
    public static class SiteManager {
        static readonly List<Site> _Sites = new List<Site> {
            new Site(new Guid("5a1d3f0e-7c2b-4e59-9a51-0f6e2d8b1c01"), "FTP", true),
            new Site(new Guid("5a1d3f0e-7c2b-4e59-9a51-0f6e2d8b1c02"), "Email", false),
            new Site(new Guid("5a1d3f0e-7c2b-4e59-9a51-0f6e2d8b1c03"), "File Copy", false)
        };

        public static IEnumerable<Site> Sites { get { return (_Sites); } }

        public static Site Find(Guid identifier) {
            return _Sites.FirstOrDefault(site => site.Identifier == identifier);
        }

        public static List<Site> GetClipSites() {
            return _Sites.Where(site => site.Formats.ClipsSupported).ToList();
        }

        public static List<Site> GetStillsSites() {
            return _Sites.Where(site => site.Formats.StillsSupported).ToList();
        }
    }
}
