using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Processing.FuzzyCommands.CLR
{
    /// <summary>
    /// One parsed comment command: the shortcuts it sends (each a &lt;shortcut name value [delay]&gt;
    /// element with optional &lt;entry key value&gt; children), what it loads, and how well the text
    /// matched.
    /// </summary>
    public class AutomationCommand
    {
        public String OriginalText { get; set; } = String.Empty;
        public String MatchedCommand { get; set; } = String.Empty;

        /// <summary>Confidence of the match, 0 to 100.</summary>
        public int MatchQuality { get; set; }

        /// <summary>Set when nothing matched or the match is doubtful.</summary>
        public bool Error { get; set; }

        /// <summary>Script position, set by the document once laid out.</summary>
        public long Time { get; set; }

        public List<XElement> Shortcuts { get; } = new List<XElement>();

        /// <summary>Sent when the DDR at DdrIndex stops playing.</summary>
        public List<XElement> AfterMediaShortcuts { get; set; } = new List<XElement>();

        /// <summary>Zero-based DDR, -1 for none.</summary>
        public int DdrIndex { get; set; } = -1;
        public bool DdrLoad { get; set; }
        public String DdrClipId { get; set; } = String.Empty;
        public bool DdrPauseScroll { get; set; }

        /// <summary>One-based frame buffer.</summary>
        public int BufferIndex { get; set; }
        public bool BufferLoad { get; set; }

        /// <summary>The file the DDR or buffer loads.</summary>
        public String Filename { get; set; } = String.Empty;

        public bool TransitionLoad { get; set; }
        public bool OverlayFxLoad { get; set; }
        public String EffectFilename { get; set; } = String.Empty;
        public String EffectLoadPrefix { get; set; } = String.Empty;

        public String InputID { get; set; } = String.Empty;
        public bool SetsInputAlias { get; set; }
        public String InputAlias { get; set; } = String.Empty;
        public bool SetsInputDesc { get; set; }
        public String InputDesc { get; set; } = String.Empty;
    }
}
