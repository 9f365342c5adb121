/*
 * Reads a Word (.docx) file through the Open XML SDK and builds a WPF FlowDocument of paragraphs
 * and runs, tagging runs whose paragraph or character style id matches one of a set of localized
 * title and heading names. Load resets state, parses the comments part into text lists keyed by
 * comment id, then ParseText walks the body paragraphs and attaches each comment to a text run
 * inside or just after its range. In non-interactive loads that comment text becomes automation
 * commands, and the styled text becomes datalink values. Every WPF object is created through the
 * Dispatcher captured at construction. After loading, callers walk the run list with PageWidth and
 * TopSpacing to place commands, datalink zones and section marks, and non-interactive loads also
 * prime clip players and transitions through shortcuts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Documents;
using System.Xml.Linq;
using System.Linq;
using System.Windows;
using DocumentFormat.OpenXml.Packaging;
using System.Windows.Threading;
using Components.UI.AudioMixer;
using Components.UI.Controls;
using Components.UI.Macros;
using Components.UI.Shortcuts;
using Components.UI.Config;
using Processing.FuzzyCommands.CLR;
using Framework.Publishing;
using System.Windows.Data;
using Processing.Text.CLR;

namespace Components.UI.LiveStory
{
    /// <summary>
    /// This class offers basic formatting/font information for a Word document, and can be used
    /// for displaying a scrolling representation of the document.
    /// </summary>
    class SimpleWordDoc
    {
        /// <summary>
        /// Our parsing of the document's layout is rather slow, so we support progress reporting at the document's top level.
        /// </summary>
        public event EventHandler<PrompterLoadProgressEventArgs> PrompterLoadProgress;

        /// <summary>
        /// Simple constructor; used to prepare a non-interactive instance for highlighting.
        /// </summary>
        public SimpleWordDoc()
        {
            // make sure we have access to our current dispatcher
            Dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Constructor with a given AudioMixer.
        /// </summary>
        /// <param name="mixer"></param>
        public SimpleWordDoc(AudioMixer4 mixer)
        {
            // Stores the mixer that ParseText later gives to the CommandInterpreter in a
            // non-interactive load. The dispatcher of the constructing thread is captured as in
            // the other constructors, so WPF objects are created for this thread.
            Dispatcher = Dispatcher.CurrentDispatcher;
            _audioMixer = mixer;
        }

        /// <summary>
        /// Builds and loads in one step: Load runs synchronously inside the constructor, so parsing
        /// is finished before it returns. Failures show only through Error, because Load's return
        /// value is dropped here. No mixer is set on this path, so a non-interactive load gives the
        /// interpreter whatever _audioMixer holds, which is unset.
        /// </summary>
        public SimpleWordDoc(string path, bool interactive = true)
        {
            // make sure we have access to our current dispatcher
            Dispatcher = Dispatcher.CurrentDispatcher;

            Load(path, interactive);
        }

        /// <summary>
        /// Dispatcher associated with our collection's creation.
        /// </summary>
        public Dispatcher Dispatcher { get; private set; }

        /// <summary>
        /// Document of this instance.
        /// </summary>
        public FlowDocument Document
        {
            // Returns the backing field directly, so a reference taken before Load still points at
            // the old document after Load replaces _flowDocument with a new instance.
            get
            {
                return _flowDocument;
            }

            private set
            {
                _flowDocument = value;
            }
        }

        /// <summary>
        /// Indicates any errors encountered in the parsing of a Word document.
        /// </summary>
        public bool Error { get; set; }

        /// <summary>
        /// Relies on a style in a Word document to display the CG title information.
        /// </summary>
        public string ShowTitle { get; set; }

        /// <summary>
        /// Relies on a style in a Word document to display the CG description information.
        /// </summary>
        public string ShowDescription { get; set; }

        /// <summary>
        /// Initial buffers to be loaded on trigger.
        /// </summary>
        public Dictionary<int, string> InitialBuffers { get; set; } = new Dictionary<int, string>();

        /// <summary>
        /// Saved tooltip units from comments in the script.
        /// </summary>
        public Dictionary<int, string> ToolTipText { get; set; } = new Dictionary<int, string>();

        /// <summary>
        /// State command errors.
        /// </summary>
        public Dictionary<int, bool> StateErrors { get; set; } = new Dictionary<int, bool>();

        /// <summary>
        /// Spacing above the top line.
        /// </summary>
        public double TopSpacing { get; set; }

        /// <summary>
        /// Page width based on Word doc settings (in pixels).
        /// </summary>
        public double PageWidth { get; set; }

        /// <summary>
        /// Set to false at the start of ParseText and to true once any paragraph has a
        /// right-to-left marker in its paragraph-level run properties. It is reported to listeners
        /// in the final progress event.
        /// </summary>
        public bool IsRightToLeft { get; set; }

        // internal stores for Word xml names

        // word ml
        private static XNamespace w = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        /// <summary>
        /// These are the standard Office Open XML namespaces. Every XName below is built from them
        /// so that lookups match the namespaced element names in the main document and comments
        /// parts.
        /// </summary>
        private static XNamespace rels = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        // standard markup language
        private static XNamespace a = "http://schemas.openxmlformats.org/drawingml/2006/main";
        /// <summary>
        /// DrawingML namespace used for the picture-related names below.
        /// </summary>
        private static XNamespace wp = "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing";

        // word processing ml elements
        private static XName RunElement = w + "r";
        /// <summary>
        /// Element names used to recognize paragraph content; the parsing loops read text from the
        /// direct w:r children of a paragraph.
        /// </summary>
        private static XName InsertedRunElement = w + "ins";
        private static XName HyperlinkElement = w + "hyperlink";
        private static XName ParagraphPropertiesElement = w + "pPr";
        private static XName ParagraphElement = w + "p";
        private static XName ParagraphStyleElement = w + "pStyle";
        private static XName BodyElement = w + "body";
        private static XName StyleElement = w + "style";

        /// <summary>
        /// Attribute names. w:val carries the style id on pStyle and rStyle elements, and that id
        /// is what the style switches in ParseText compare against.
        /// </summary>
        private static XName TypeAttribute = w + "type";
        private static XName DefaultAttribute = w + "default";
        private static XName StyleIdAttribute = w + "styleId";
        private static XName ValueAttribute = w + "val";

        private static XName RunPropertiesElement = w + "rPr";
        private static XName RunStyleElement = w + "rStyle";

        private static XName DrawingElement = w + "drawing";

        private static XName TextRunElement = w + "t";
        private static XName BreakElement = w + "br";

        private static XName NameElement = w + "name";

        /// <summary>
        /// A w:vanish element in run properties marks hidden text; runs carrying it are skipped
        /// both in comment text and in the body. w:rtl marks right-to-left text.
        /// </summary>
        private static XName w_vanish = w + "vanish";
        private static XName RightToLeft = w + "rtl";

        private static XName Bidi = w + "bidi";

        /// <summary>
        /// Numbering element names; they appear in the inline filters of the paragraph queries.
        /// </summary>
        private static XName w_ilvl = w + "ilvl";
        private static XName w_numId = w + "numId";
        private static XName w_numPr = w + "numPr";

        /// <summary>
        /// ParseText selects paragraphs with Descendants of the body, so paragraphs inside table
        /// cells are reached too and appear in document order as ordinary blocks.
        /// </summary>
        private static XName TableRowElement = w + "tr";
        private static XName TableCellElement = w + "tc";
        private static XName TableElement = w + "tbl";

        // relationships
        private static XName rels_id = rels + "id";
        private static XName rels_embed = rels + "embed";

        // for picture
        private static XName a_blip = a + "blip";
        private static XName wp_extent = wp + "extent";

        private static XName DocDefaultsElement = w + "docDefaults";
        private static XName RunPropertiesDefaultElement = w + "rPrDefault";
        private static XName ParagraphPropertiesDefaultElement = w + "pPrDefault";

        /// <summary>
        /// A w:comment carries a w:id, and the same id appears on commentRangeStart and
        /// commentRangeEnd in the body. That shared id is how comment text is tied to runs.
        /// </summary>
        private static XName CommentsElement = w + "comments";
        private static XName CommentElement = w + "comment";
        private static XName IdAttribute = w + "id";
        private static XName CommentRangeStartElement = w + "commentRangeStart";
        private static XName CommentRangeEndElement = w + "commentRangeEnd";

        /// <summary>
        /// Mixer given to the CommandInterpreter when a non-interactive load builds one. It must be
        /// set before Load to take effect.
        /// </summary>
        private AudioMixer4 _audioMixer;

        /// <summary>
        /// Our comments; stored from front to back.
        /// </summary>
        private Dictionary<int, List<string>> _comments = new Dictionary<int, List<string>>();
        /// <summary>
        /// Every StateRun created by ParseText, in document order. A run's index in this list is
        /// the key used in ToolTipText and StateErrors, and positions, zones and prepopulation are
        /// all derived by walking this list.
        /// </summary>
        private List<StateRun> _runList = new List<StateRun>();
        /// <summary>
        /// Replaced rather than cleared on each Load, through the dispatcher. Paragraphs are
        /// appended to whichever instance is current.
        /// </summary>
        private FlowDocument _flowDocument = new FlowDocument();
        /// <summary>
        /// When false, ParseText builds a CommandInterpreter, turns comment text into commands and
        /// fills datalink pairs. When true, runs touched by comments are only flagged.
        /// </summary>
        private bool _interactive = true;

        /// <summary>
        /// Write-only. It takes effect at the next Load, because the interpreter is created at the
        /// start of ParseText.
        /// </summary>
        public AudioMixer4 AudioMixer
        {
            set
            {
                _audioMixer = value;
            }
        }

        /// <summary>
        /// Load up an open xml representation of a Word file. If parsing represents
        /// a failure, this class' error property will be set to true on return.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="interactive">Whether to load interactively or not.</param>
        /// <returns>Error</returns>
        public bool Load(string path, bool interactive = true)
        {
            // Resets the per-document state so that a second Load on the same instance starts
            // clean. InitialBuffers is not reset here; it is reassigned only at the end of a
            // non-interactive load that has a progress subscriber.
            _interactive = interactive;
            ShowTitle = string.Empty;
            ShowDescription = string.Empty;
            Error = false;
            _comments.Clear();
            ToolTipText.Clear();
            StateErrors.Clear();
            _runList = new List<StateRun>();
            // Invoke is synchronous, so the new FlowDocument exists on the dispatcher's thread
            // before parsing begins. WPF elements belong to the thread that created them and must
            // be touched there.
            Dispatcher.Invoke(() =>
            {
                // clear the collection, if necessary

                _flowDocument = new FlowDocument();
            });

            try
            {
                // FileShare.ReadWrite lets the file be opened even while another process has it
                // open for reading or writing.
                using (FileStream fs = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // The package is opened read-only (false) on the stream, so nothing is written
                    // back to the file.
                    using (WordprocessingDocument wdoc = WordprocessingDocument.Open(fs, false))
                    {
                        // Manage comments
                        ParseComments(wdoc);

                        // Comments must be parsed first. ParseText looks each comment range id up
                        // in _comments and removes entries as it attaches them to runs.
                        ParseText(wdoc);
                    }
                }
            }
            catch (IOException ioEx)
            {
                // I/O failures, such as a missing or locked file, are shown to the user as a
                // critical notification and also logged.
                NotificationSystem.Instance.AddMessage(ioEx.Message, PriorityLevel.Critical);
                ExceptionLogger.LogException(ioEx);
                Error = true;
            }
            catch (Exception ex)
            {
                // Any other failure, such as malformed package XML, is only logged. In both cases
                // the paragraphs already appended stay in the document, and Error is true.
                ExceptionLogger.LogException(ex);
                Error = true;
            }

            return Error;
        }

        /// <summary>
        /// Applies the tooltips and error flags gathered during a non-interactive ParseText to the
        /// runs they index. Each update is queued with BeginInvoke on the run's own dispatcher, so
        /// it runs asynchronously and this method returns before the runs change.
        /// </summary>
        public void UpdateToolTips()
        {
            foreach (KeyValuePair<int, string> kvp in ToolTipText)
            {
                // Keys that are not below the run count are skipped, as are empty tooltip strings.
                if (kvp.Key < _runList.Count && !string.IsNullOrEmpty(kvp.Value))
                {
                    _runList[kvp.Key].Dispatcher.BeginInvoke((Action)(() =>
                    {
                        _runList[kvp.Key].ToolTip = kvp.Value;
                    }));
                }
            }
            // Error flags are applied whatever their value, so an entry holding false also writes
            // false to ParseError.
            foreach (KeyValuePair<int, bool> kvp in StateErrors)
            {
                if (kvp.Key < _runList.Count)
                {
                    _runList[kvp.Key].Dispatcher.BeginInvoke((Action)(() =>
                    {
                        _runList[kvp.Key].ParseError = kvp.Value;
                    }));
                }
            }
        }

        /// <summary>
        /// Reads the comments part and turns each comment into a list of its non-blank paragraph
        /// texts, stored under the comment's numeric id in _comments. A document without a comments
        /// part leaves _comments empty.
        /// </summary>
        private void ParseComments(WordprocessingDocument wdoc)
        {
            // WordprocessingCommentsPart is null when the package has no comments part, which the
            // next check handles.
            WordprocessingCommentsPart wordCommentsPart = wdoc.MainDocumentPart.WordprocessingCommentsPart;

            // for a comments part to exist, there must be a comments element (in theory, could have zero comments specified)
            if (wordCommentsPart != null && wordCommentsPart.Comments != null)
            {
                using (StreamReader sr = new StreamReader(wordCommentsPart.GetStream()))
                {
                    XDocument xdoc = XDocument.Load(sr);

                    // first, let's find a dictionary of paragraphs, for quick run lookup

                    XElement commentsElement = xdoc.Root.Element(CommentElement);
                    var paragraphs = from par in (commentsElement != null ? commentsElement.Descendants(ParagraphElement) : Enumerable.Empty<XElement>())
                                     select new
                                     {
                                         par,
                                         par_inline = from e in par.Elements()
                                                      where e.Name == RunElement ||
                                                            e.Name == InsertedRunElement ||
                                                            e.Name == HyperlinkElement ||
                                                            e.Name == w_numId ||
                                                            e.Name == w_numPr ||
                                                            e.Name == w_ilvl
                                                      select e
                                     };
                    // Every w:comment anywhere under the root is taken, but only its direct w:p
                    // children are read as text.
                    var comments = from comment in xdoc.Root.Descendants(CommentElement)
                                   select new
                                   {
                                       // Each comment is expected to carry w:id. A comment without
                                       // one throws when the query is enumerated, and that
                                       // exception ends up in Load's general catch.
                                       pId = comment.Attribute(IdAttribute).Value,
                                       wt = comment.Descendants(TextRunElement),
                                       pParagraphs = comment.Elements(ParagraphElement)
                                   };

                    // parse comments into lists of paragraph text
                    foreach (var comment in comments)
                    {
                        List<string> commentParagraphs = new List<string>();
                        foreach (XElement par in comment.pParagraphs)
                        {
                            string paraText = PlainTextFromParagraph(par);
                            // Blank or whitespace-only paragraphs in a comment are dropped, so
                            // each list entry is one non-empty line of command text.
                            if (!string.IsNullOrWhiteSpace(paraText))
                            {
                                commentParagraphs.Add(paraText);
                            }
                        }
                        // A comment is kept only if it has some text and its id parses as an
                        // unsigned integer. A later comment with the same id replaces the earlier
                        // one.
                        uint result = 0;
                        if (commentParagraphs.Count > 0 && uint.TryParse(comment.pId, out result))
                        {
                            _comments[(int)result] = commentParagraphs;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Concatenates the visible text of a paragraph's direct w:r children and turns typographic
        /// quotes and the ellipsis into plain ASCII characters.
        /// </summary>
        private string PlainTextFromParagraph(XElement paraElem)
        {
            StringBuilder paragraphText = new StringBuilder();
            foreach (XElement elem in paraElem.Elements())
            {
                if (elem.Name == RunElement)
                {
                    XElement runProps = elem.Element(RunPropertiesElement);
                    // Hidden runs contribute nothing to the comment text.
                    if (runProps != null && runProps.Element(w_vanish) != null)
                    {
                        continue;
                    }

                    // Descendants finds w:t at any depth inside the run. Breaks and tabs add
                    // nothing, so text on either side of a line break is joined without a
                    // separator.
                    IEnumerable<XElement> runTextElements = from e in elem.Descendants()
                                                            where e.Name == TextRunElement
                                                            select e;

                    foreach (string txt in from seg in runTextElements
                                           select seg.Value)
                    {
                        // Example: the text ‘it’s “live”…’ becomes 'it's "live"...'.
                        string commentTxt = txt.Replace('“', '"').Replace('”', '"')   // switch to ascii double quotes
                                          .Replace('‘', '\'').Replace('’', '\'')   // switch to ascii single quotes
                                          .Replace("…", "...");              // also this, which is a traditional ellipsis
                        paragraphText.Append(commentTxt);
                    }
                }
            }

            return paragraphText.ToString();
        }

        /// <summary>
        /// Handles every overlay-FX or transition load command that names both a file and a prefix.
        /// Each distinct file gets a slot index per prefix, the {prefix}_set_transition shortcut is
        /// triggered with that path and index, and the index values inside the command's stored
        /// shortcut XML are rewritten so later triggers use the same slot.
        /// </summary>
        private void PrePopulateTransitions()
        {
            // The shortcut manager is fetched once and reused for every trigger in this pass.
            Components.UI.Shortcuts.Shortcuts s = Components.UI.Shortcuts.Shortcuts.GetShortcuts();
            Dictionary<string, int> transitionsCurrCounts = new Dictionary<string, int>();
            Dictionary<string, Dictionary<string, int>> pathIndexMap = new Dictionary<string, Dictionary<string, int>>();

            // Runs and commands are walked in document order, so the first file seen for a prefix
            // gets index 1, the next new file gets 2, and so on.
            foreach (StateRun r in _runList)
            {
                foreach (AutomationCommand substate in r.Commands)
                {
                    if (substate.OverlayFxLoad || substate.TransitionLoad)
                    {
                        // Commands missing either a file name or a prefix are ignored.
                        if (!string.IsNullOrEmpty(substate.EffectFilename) && !string.IsNullOrEmpty(substate.EffectLoadPrefix))
                        {
                            string prefix = substate.EffectLoadPrefix;
                            string path = substate.EffectFilename;

                            // The per-prefix counter starts at 1 the first time a prefix is seen.
                            if (!transitionsCurrCounts.Keys.Contains(prefix))
                            {
                                transitionsCurrCounts[prefix] = 1;
                            }

                            if (!pathIndexMap.Keys.Contains(prefix))
                            {
                                pathIndexMap[prefix] = new Dictionary<string, int>();
                            }

                            // Example for prefix P with files a, b, a: a gets 1 and the counter
                            // goes to 2; b gets 2 and the counter goes to 3; the second a reuses 1
                            // from pathIndexMap and leaves the counter alone.
                            int index = transitionsCurrCounts[prefix];
                            if (pathIndexMap[prefix].Keys.Contains(path))
                            {
                                index = pathIndexMap[prefix][path];
                            }
                            else
                            {
                                pathIndexMap[prefix][path] = index;
                                transitionsCurrCounts[prefix] = index + 1;
                            }

                            // Indexes start at 1, so only indexes 1 through 7 pass this test. The
                            // set shortcut is triggered for every qualifying command, including
                            // repeats of a file that already has a slot.
                            if (index < 8)
                            {
                                // if there are more than 8 unique transitions, no amount of trigger messages will get it there,
                                // so we spare the user the error messages
                                string macroName = string.Format("{0}_set_transition", prefix);
                                string selTName = string.Format("{0}_select_index", prefix);
                                ShortcutEventArgs sea = new ShortcutEventArgs();

                                sea.ShortcutName = macroName;
                                sea.SetValue("path", path);
                                sea.SetValue("index", index);

                                // Triggered without logging; the shortcut receives the path and
                                // index through the event args values.
                                s.TriggerShortcutNoLog(sea.ShortcutName, sea);

                                // update any shortcuts associated with this macro
                                foreach (XElement shortcutElem in substate.Shortcuts)
                                {
                                    // Shortcut elements without a name attribute are left
                                    // untouched.
                                    XAttribute nameAttr = shortcutElem.Attribute("name");

                                    if (nameAttr != null)
                                    {
                                        // Names are matched by substring, so any shortcut whose
                                        // name contains {prefix}_set_transition gets its "index"
                                        // entry updated. The key is compared case-insensitively,
                                        // and only the first matching entry is changed.
                                        if (nameAttr.Value.Contains(macroName))
                                        {
                                            foreach (XElement entryElem in shortcutElem.Elements("entry"))
                                            {
                                                XAttribute keyAttr = entryElem.Attribute("key");
                                                if (keyAttr != null && string.Compare(keyAttr.Value, "index", true) == 0)
                                                {
                                                    entryElem.SetAttributeValue("value", index);
                                                    break;
                                                }
                                            }
                                        }
                                        else if (nameAttr.Value.Contains(selTName))
                                        {
                                            // if it was a select transition command, then set the value to be the index we just set
                                            shortcutElem.SetAttributeValue("value", index);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the clips named by DDR load commands into their players through shortcuts. The
        /// first command for a player stops it, renames preset -1 to "Automation", selects that
        /// preset and removes all of its clips. Every command for that player then appends its file
        /// with its tag, and at the end each touched player is moved to clip 0.
        /// </summary>
        private void PrePopulateDdrs()
        {
            List<string> ddrList = new List<string>();
            Components.UI.Shortcuts.Shortcuts s = Components.UI.Shortcuts.Shortcuts.GetShortcuts();

            foreach (StateRun r in _runList)
            {
                foreach (AutomationCommand substate in r.Commands)
                {
                    if (substate.DdrLoad && !string.IsNullOrEmpty(substate.Filename))
                    {
                        // DdrIndex is zero-based while the shortcut names are one-based: DdrIndex
                        // 0 gives "ddr1", so shortcuts such as "ddr1_add_clip" are triggered.
                        string ddrString = string.Format("ddr{0}", substate.DdrIndex + 1);
                        string path = substate.Filename;
                        string tag = substate.DdrClipId;

                        // The list makes clearing happen once per player, before its first clip is
                        // added. Clearing later would remove clips this loop had already added.
                        if (!ddrList.Contains(ddrString))
                        {
                            ddrList.Add(ddrString);
                            s.TriggerShortcutNoLog(ddrString + "_stop");

                            ShortcutEventArgs sea = new ShortcutEventArgs();
                            sea.ShortcutName = ddrString + "_rename_preset";
                            sea.SetValue("index", -1);
                            sea.SetValue("new_name", "Automation");

                            s.TriggerShortcutNoLog(sea.ShortcutName, sea);

                            s.TriggerShortcutNoLog(ddrString + "_select_preset", -1);
                            s.TriggerShortcutNoLog(ddrString + "_selectall_clips");
                            s.TriggerShortcutNoLog(ddrString + "_remove_currently_selected_clips");
                        }

                        ShortcutEventArgs addClipArgs = new ShortcutEventArgs();
                        addClipArgs.ShortcutName = ddrString + "_add_clip";
                        addClipArgs.SetValue("path", path);
                        addClipArgs.SetValue("tag", tag);
                        addClipArgs.SetValue("noselect", true);
                        // Every clip is added with noselect set to true; the selection is set once
                        // per player after the loop.
                        s.TriggerShortcutNoLog(addClipArgs.ShortcutName, addClipArgs);
                    }
                }
            }

            // finally we set each DDR (that had clips added) to the zero index for good measure
            foreach (string ddrString in ddrList)
            {
                // Players with no qualifying load command are not in ddrList and receive none of
                // these shortcuts.
                s.TriggerShortcutNoLog(ddrString + "_select_clip", 0);
                s.TriggerShortcutNoLog(ddrString + "_move_playhead_to_clip", 0);
            }
        }

        /// <summary>
        /// Maps each buffer index to the file of its first buffer-load command in document order;
        /// later loads of the same index are ignored.
        /// </summary>
        private Dictionary<int, string> GetInitialBuffers()
        {
            Dictionary<int, string> retDictionary = new Dictionary<int, string>();
            foreach (StateRun r in _runList)
            {
                foreach (AutomationCommand substate in r.Commands)
                {
                    if (substate.BufferLoad)
                    {
                        // An empty file name is filled in on the command object itself, so the
                        // substituted name stays on the command after this call.
                        if (string.IsNullOrEmpty(substate.Filename))
                        {
                            // if it's a buffer load with no load path, we should assume they
                            // meant to load the default title
                            substate.Filename = "##NEWTEKDEFAULTTITLE##.livegfx";
                        }
                        // First one wins: for a buffer index loaded twice, the earlier file is
                        // kept.
                        if (!retDictionary.ContainsKey(substate.BufferIndex))
                        {
                            retDictionary[substate.BufferIndex] = substate.Filename;
                        }
                    }
                }
            }

            return retDictionary;
        }

        /// <summary>
        /// Updates the Word document's styleRun locations and posts appropriate update times for array usage.
        /// </summary>
        /// <returns>List of commands with their script times</returns>
        public List<AutomationCommand> UpdateRunLocations()
        {
            // Each command's Time becomes its run's script position for the current PageWidth plus
            // TopSpacing, truncated toward zero. Example: a position of 120.7 with TopSpacing 30
            // gives Time 150.
            List<AutomationCommand> cmdsList = new List<AutomationCommand>();

            foreach (StateRun run in _runList)
            {
                long location = (long)(run.GetScriptPosition(PageWidth) + TopSpacing);
                foreach (AutomationCommand substate in run.Commands)
                {
                    substate.Time = location;
                    // The returned list holds the same command objects in run order, and all
                    // commands of one run share the same Time.
                    cmdsList.Add(substate);
                }
            }

            return cmdsList;
        }

        /// <summary>
        /// Builds time zones of datalink values across the script. Zone 0 starts with the show
        /// title and description. Each run that carries datalink pairs opens a new zone at its
        /// position, closes the previous zone there and inherits any values it does not override,
        /// while a run at an already used position merges into that zone. Finally every zone is
        /// given every key seen, with missing ones set to empty.
        /// </summary>
        public List<Zone> UpdateDatalinkZones()
        {
            // These built-in keys are given to every zone even if no run sets them; keys found on
            // runs are appended to this list.
            string[] keyNames = new string[] 
            { 
                "SCRIPT_ShowTitle", "SCRIPT_Title", "SCRIPT_ShowDescription", "SCRIPT_Heading1", "SCRIPT_ShowSegment", "SCRIPT_Heading2", 
                "SCRIPT_CueName", "SCRIPT_Heading3", "SCRIPT_Info", "SCRIPT_Subtitle", "SCRIPT_CueDescription" 
            };

            List<Zone> zoneList = new List<Zone>();

            // Keyed by position, so runs that land on the same position share one zone instead of
            // producing zero-length zones.
            Dictionary<long, Zone> scriptPositionMap = new Dictionary<long, Zone>();
            List<string> keyList = new List<string>(keyNames);

            // we need to establish a base zone to be sure we always have a starting point
            Zone baseZone = new Zone();
            // The base zone maps both ShowTitle and Title, and both ShowDescription and Heading1,
            // to the values ParseText captured, so they apply from position 0.
            baseZone.StartTime = 0;
            baseZone.DatalinkPairs["SCRIPT_ShowTitle"] = ShowTitle;
            baseZone.DatalinkPairs["SCRIPT_Title"] = ShowTitle;
            baseZone.DatalinkPairs["SCRIPT_ShowDescription"] = ShowDescription;
            baseZone.DatalinkPairs["SCRIPT_Heading1"] = ShowDescription;

            scriptPositionMap[0] = baseZone;

            foreach (StateRun run in _runList)
            {
                // Only runs with datalink pairs create or change zones, and those pairs are filled
                // only in non-interactive loads. An interactive load therefore returns just the
                // base zone.
                if (run.DatalinkPairs.Count() >= 1)
                {
                    // Same position formula as UpdateRunLocations: script position plus
                    // TopSpacing, truncated.
                    long location = (long)(run.GetScriptPosition(PageWidth) + TopSpacing);

                    Zone z = new Zone();
                    z.RunType |= run.RunTypes;
                    z.StartTime = location;
                    z.DatalinkPairs = new Dictionary<string, string>(run.DatalinkPairs);

                    foreach (string key in run.DatalinkPairs.Keys)
                    {
                        if (!keyList.Contains(key))
                        {
                            keyList.Add(key);
                        }
                    }

                    // A run at an existing position, including position 0, merges into that zone:
                    // types are OR-ed and its values overwrite the zone's, without creating a zone
                    // or changing any EndTime.
                    if (scriptPositionMap.ContainsKey(location))
                    {
                        scriptPositionMap[location].RunType |= run.RunTypes;
                        foreach (KeyValuePair<string, string> kvp in z.DatalinkPairs)
                        {
                            scriptPositionMap[location].DatalinkPairs[kvp.Key] = kvp.Value;
                        }
                    }
                    else
                    {
                        // we need to update the end time of the previous zone to be sure it updates
                        // at exactly the right time
                        baseZone.EndTime = z.StartTime;

                        // the datalink vals from the previous zone will persist through this zone if
                        // they get overriden on this one
                        foreach (KeyValuePair<string, string> kvp in baseZone.DatalinkPairs)
                        {
                            // Example: the base zone has SCRIPT_ShowTitle "News", and a run at 500
                            // sets SCRIPT_ShowSegment "Intro". The base zone ends at 500, and the
                            // new zone from 500 holds ShowSegment "Intro" and ShowTitle "News".
                            if (!z.DatalinkPairs.Keys.Contains(kvp.Key))
                            {
                                z.DatalinkPairs[kvp.Key] = kvp.Value;
                            }
                        }

                        // The new zone becomes the one whose EndTime the next distinct position
                        // will close; after the loop the last such zone runs to long.MaxValue.
                        scriptPositionMap[location] = z;
                        baseZone = z;
                    }
                }
            }

            // finalize the last base zone as an eternal persistent value over the script
            baseZone.EndTime = long.MaxValue;

            // Sorted by StartTime because the enumeration order of a Dictionary is not guaranteed.
            zoneList = new List<Zone>(scriptPositionMap.Values);
            zoneList = zoneList.OrderBy(i => i.StartTime).ToList();

            // Padding happens after all runs are seen, so a key first introduced late in the
            // script still appears, as an empty string, in every earlier zone.
            foreach (Zone z in zoneList)
            {
                foreach (string datalinkKey in keyList)
                {
                    if (!z.DatalinkPairs.ContainsKey(datalinkKey))
                    {
                        z.DatalinkPairs[datalinkKey] = string.Empty;
                    }
                }
            }

            return zoneList;
        }

        /// <summary>
        /// Finds the vertical position of the first text run in the document.
        /// </summary>
        /// <returns>Vertical position of the top text</returns>
        public int FindTopText()
        {
            // Returns the top Y of the first Run found in a top-level Paragraph, plus TopSpacing.
            // When there is no such run the result is 0, without TopSpacing added.
            int verticalMin = 0;
            if (_flowDocument == null)
            {
                return verticalMin;
            }

            foreach (Block block in _flowDocument.Blocks)
            {
                if (block is Paragraph)
                {
                    foreach (Inline inline in ((Paragraph)block).Inlines)
                    {
                        if (inline is Run)
                        {
                            // GetCharacterRect gives the layout position of the run's first
                            // character, so the value depends on the document's current layout;
                            // the double is truncated to int.
                            verticalMin = (int)((Run)inline).ContentStart.GetCharacterRect(LogicalDirection.Forward).TopLeft.Y;
                            return verticalMin + (int)TopSpacing;
                        }
                    }
                }
            }

            return verticalMin;
        }

        /// <summary>
        /// Returns section start positions: the first text line, then each ShowSegment run
        /// (Heading2 or its localized equivalents) in document order. Each entry is one pixel above
        /// its computed position.
        /// </summary>
        public List<int> UpdateSectionLocations()
        {
            List<int> retList = new List<int>();

            // Every entry has 1 subtracted; for example, a segment at position 420 is reported as
            // 419.
            retList.Add(this.FindTopText() - 1);

            foreach (StateRun run in _runList)
            {
                // HasFlag also matches runs that carry ShowSegment together with other flags.
                if (run.RunTypes.HasFlag(StateType.ShowSegment))
                {
                    int location = (int)(run.GetScriptPosition(PageWidth) + TopSpacing);
                    retList.Add(location - 1);
                }
            }

            return retList;
        }

        // Private Methods
        void ParseText(WordprocessingDocument wdoc)
        {
            // The interpreter exists only for non-interactive loads. Its presence also gates
            // command creation and the final prepopulation step.
            CommandInterpreter interpreter = _interactive ? null : new CommandInterpreter("LiveStory", "LiveStory", _audioMixer);

            System.Collections.Generic.List<string> cuesList = new System.Collections.Generic.List<string>();

            IsRightToLeft = false;

            // The main document part is loaded whole into an XDocument. Style ids from pStyle and
            // rStyle are compared directly, with no lookup into the styles part.
            using (StreamReader sr = new StreamReader(wdoc.MainDocumentPart.GetStream()))
            {
                XDocument xdoc = XDocument.Load(sr);

                // Yields every w:p under the body, including those nested in table cells. The loop
                // below reads pElement from each result.
                var paragraphs = from par in xdoc.Root.Element(BodyElement).Descendants(ParagraphElement)
                                 select new
                                 {
                                     par,
                                     par_style = par.Elements(ParagraphPropertiesElement).Elements(ParagraphStyleElement).FirstOrDefault(),
                                 } into e
                                 select new
                                 {
                                     e,
                                     par_props = e.par.Elements(ParagraphPropertiesElement).FirstOrDefault(),
                                 } into e
                                 select new
                                 {
                                     e,
                                     par_list = e.e.par.Elements(ParagraphPropertiesElement).Elements(w_numPr).FirstOrDefault()
                                 } into e
                                 select new
                                 {
                                     pElement = e.e.e.par,
                                     par_style = e.e.e.par_style != null ? e.e.e.par_style.Attribute(ValueAttribute).Value : null,
                                     par_props = e.e.par_props,
                                     par_inline = from i in e.e.e.par.Elements()
                                                  where i.Name == RunElement ||
                                                        i.Name == InsertedRunElement ||
                                                        i.Name == HyperlinkElement ||
                                                        i.Name == w_numId ||
                                                        i.Name == w_numPr ||
                                                        i.Name == w_ilvl
                                                  select i,
                                     par_list = e.par_list
                                 };

                // Progress starts at 1 over paragraphs plus one, so no per-paragraph event reports
                // 100. With 3 paragraphs the events carry 25, 50 and 75, and the final 100 comes
                // from the end of the method in non-interactive loads.
                int totalParagraphs = paragraphs.Count() + 1;
                int progress = 1;
                // create paragraphs
                foreach (var par in paragraphs)
                {
                    if (PrompterLoadProgress != null)
                    {
                        PrompterLoadProgressEventArgs progArgs = new PrompterLoadProgressEventArgs();
                        progArgs.Progress = (int)(100.0 * progress / totalParagraphs);
                        progArgs.IsLoading = true;
                        PrompterLoadProgress.Invoke(this, progArgs);
                    }
                    progress++;

                    StateParagraph paragraph = null;
                    StateType paraType = StateType.None;
                    // Every WPF element is created and changed inside Dispatcher.Invoke, which
                    // blocks until done. The loop can therefore run on another thread while the
                    // objects stay owned by the dispatcher's thread.
                    Dispatcher.Invoke(() =>
                    {
                        paragraph = new StateParagraph();
                    });

                    // comment flag, comment id(list)
                    bool comment = false;
                    // commentId is the id of the comment range currently being read, or -1 outside
                    // a range. lastCommentId holds a range that ended in this paragraph before any
                    // run used it, so its commands go to the next text run. Both reset for each
                    // paragraph.
                    int commentId = -1;
                    int lastCommentId = -1;

                    // paragraph/run flags
                    string paraStyle = string.Empty;
                    // runStyle holds the paragraph's visible text, gathered while reading pPr, and
                    // is cleared once the first special run has consumed it.
                    string runStyle = string.Empty;

                    // Set from the paragraph mark's run properties and applied when the paragraph
                    // is appended.
                    bool paraIsRightToLeft = false;

                    foreach (XElement paraElem in par.pElement.Elements())
                    {
                        // Determine paragraph style from paragraph properties
                        if (paraElem.Name == ParagraphPropertiesElement)
                        {
                            // Only the pPr element enters this block. The schema places pPr first
                            // in a paragraph, so the style is known before any run is read.
                            XElement paraStyleElem = paraElem.Element(ParagraphStyleElement);
                            if (paraStyleElem != null && paraStyleElem.Attribute(ValueAttribute) != null)
                            {
                                paraStyle = paraStyleElem.Attribute(ValueAttribute).Value;
                                // "Normal" means nothing to us
                                if (paraStyle == "Normal")
                                {
                                    paraStyle = string.Empty;
                                }
                            }

                            // Right-to-left is detected from pPr/rPr/rtl, not from w:bidi.
                            XElement paraRunProps = paraElem.Element(RunPropertiesElement);
                            if (paraRunProps != null && paraRunProps.Element(RightToLeft) != null)
                            {
                                paraIsRightToLeft = true;
                            }

                            // Collects the whole paragraph text before the runs are visited one by
                            // one, because the style switch below needs the complete heading text,
                            // such as the full show title, at once.
                            StringBuilder fullParagraph = new StringBuilder();
                            foreach (XElement elem in par.pElement.Elements())
                            {
                                if (elem.Name == RunElement)
                                {
                                    string inlineState = string.Empty;
                                    XElement runProps = elem.Element(RunPropertiesElement);
                                    if (runProps != null)
                                    {
                                        // Hidden runs contribute nothing to the gathered text.
                                        if (runProps.Element(w_vanish) != null)
                                        {
                                            continue;
                                        }

                                        XElement runStyleElem = runProps.Element(RunStyleElement);
                                        if (runStyleElem != null && runStyleElem.Attribute(ValueAttribute) != null)
                                        {
                                            inlineState = runStyleElem.Attribute(ValueAttribute).Value;
                                            // We want to normalize the styles. Word inconsistently names styles like "Title": for example, 
                                            // it might be either "Title" or "TitleChar", depending on the document. We don't want to use the
                                            // "Char" styles because they mess up the layout, but we need to acknowledge them
                                            if (inlineState.EndsWith("Char"))
                                            {
                                                // Replace removes every occurrence of the marker.
                                                // Examples: "Heading1Char" becomes "Heading1",
                                                // "TitreCar" becomes "Titre" and "Überschrift1Zchn"
                                                // becomes "Überschrift1".
                                                inlineState = inlineState.Replace("Char", "");
                                            }
                                            if (inlineState.EndsWith("Car"))
                                            {
                                                inlineState = inlineState.Replace("Car", "");
                                            }
                                            if (inlineState.EndsWith("Zchn"))
                                            {
                                                inlineState = inlineState.Replace("Zchn", "");
                                            }
                                            if (inlineState.EndsWith("Carattere"))
                                            {
                                                inlineState = inlineState.Replace("Carattere", "");
                                            }
                                        }
                                    }

                                    // we only support localizations if they're either the same or the run doesn't specify otherwise;
                                    // potential for mass confusion is too great otherwise
                                    // note we don't check the inline state because this is going to be added to a bigger state run
                                    if (string.IsNullOrEmpty(inlineState) || string.Compare(inlineState, paraStyle) == 0)
                                    {
                                        // Only direct w:t children are read, and only from runs
                                        // whose own style is absent or equal to the paragraph's,
                                        // so text in a differently styled run is left out of the
                                        // paragraph text.
                                        IEnumerable<XElement> runTextElements = from e in elem.Elements()
                                                                                where e.Name == TextRunElement
                                                                                select e;
                                        foreach (XElement seg in runTextElements)
                                        {
                                            fullParagraph.Append(seg.Value);
                                        }
                                    }
                                }
                            }
                            runStyle = fullParagraph.ToString();

                            // we've already got the information we need (this is a special purpose paragraph), so we
                            // need to act on it here and break
                            if (!string.IsNullOrEmpty(paraStyle) && !string.IsNullOrEmpty(runStyle))
                            {
                                // The first matching paragraph wins: ShowTitle and ShowDescription
                                // are set only while still empty, and each cue text is recorded
                                // once in cuesList.
                                switch (paraStyle)
                                {
                                    case "Title":                               // uk
                                    case "Titre":                               // fr
                                    case "Titel":                               // ge, ne
                                    case "Título":                              // pt, es
                                    case "Titolo":                              // it
                                        // A Title paragraph is also marked Info, which later gives
                                        // its runs the font-size binding.
                                        paraType |= StateType.ShowTitle;
                                        paraType |= StateType.Info;
                                        if (string.IsNullOrEmpty(ShowTitle))
                                        {
                                            ShowTitle = runStyle;
                                        }
                                        break;

                                    case "Heading1":                            // uk
                                    case "Titre1":                              // fr
                                    case "Überschrift1":                        // ge
                                    case "Título1":                             // pt, es
                                    case "Titolo1":                             // it
                                        paraType |= StateType.ShowDescription;
                                        if (string.IsNullOrEmpty(ShowDescription))
                                        {
                                            ShowDescription = runStyle;
                                        }
                                        break;

                                    case "Heading2":                            // uk
                                    case "Titre2":                              // fr
                                    case "Überschrift2":                        // ge
                                    case "Título2":                             // pt, es
                                    case "Titolo2":                             // it
                                        paraType |= StateType.ShowSegment;
                                        break;

                                    case "Heading3":                            // uk
                                    case "Titre3":                              // fr
                                    case "Überschrift3":                        // ge
                                    case "Título3":                             // pt, es
                                    case "Titolo3":                             // it
                                        paraType |= StateType.CueName;
                                        if (!cuesList.Contains(runStyle))
                                        {
                                            cuesList.Add(runStyle);
                                        }
                                        break;

                                    case "Subtitle":                            // uk
                                    case "Sous-titre":                          // fr
                                    case "Untertitel":                          // ge
                                    case "Subtítulo":                           // pt, es
                                    case "Sottotitolo":                         // it
                                        paraType |= StateType.Info;
                                        break;

                                    default:
                                        break;
                                }

                                // This continue skips only the remaining checks for this pPr
                                // element. The paragraph's runs are still processed afterwards,
                                // with paraStyle and runStyle still set.
                                continue;
                            }
                        }

                        // Comments: track which comment range the following runs belong to
                        if (paraElem.Name == CommentRangeStartElement)
                        {
                            // A range start without a parseable id still marks the runs as
                            // commented, but leaves commentId as it was (-1 after a closed range),
                            // so no comment text attaches.
                            if (paraElem.Attribute(IdAttribute) != null)
                            {
                                uint result = 0;
                                if (uint.TryParse(paraElem.Attribute(IdAttribute).Value, out result))
                                {
                                    commentId = (int)result;
                                }
                            }
                            comment = true;
                            continue;
                        }
                        else if (paraElem.Name == CommentRangeEndElement)
                        {
                            // A range that closes while its comment is still stored, because no
                            // run inside it consumed it, is handed to the next text run through
                            // lastCommentId.
                            if (_comments.ContainsKey(commentId))
                            {
                                lastCommentId = commentId;
                            }

                            comment = false;
                            commentId = -1;
                            continue;   // move on to the next paragraph element      
                        }

                        // Each w:r with text becomes either a plain Run or a StateRun, appended to
                        // the current paragraph in reading order.
                        if (paraElem.Name == RunElement)
                        {
                            // gather the run's text

                            IEnumerable<XElement> runTextEls = from e in paraElem.Elements()
                                                               where e.Name == TextRunElement
                                                               select e;
                            StringBuilder fullText = new StringBuilder();
                            foreach (XElement seg in runTextEls)
                            {
                                fullText.Append(seg.Value);
                            }
                            // Only direct w:t children are joined. A run holding only a break, tab
                            // or drawing gives empty text and adds nothing to the paragraph.
                            string text = fullText.ToString();

                            string inlineState = string.Empty;
                            bool runRightToLeft = false;

                            {
                                XElement runProps = paraElem.Element(RunPropertiesElement);
                                if (runProps != null)
                                {
                                    // Hidden runs are dropped; continue moves on to the next
                                    // paragraph element.
                                    if (runProps.Element(w_vanish) != null)
                                    {
                                        continue;
                                    }

                                    if (runProps.Element(RightToLeft) != null)
                                    {
                                        runRightToLeft = true;
                                    }

                                    XElement runStyleElem = runProps.Element(RunStyleElement);
                                    if (runStyleElem != null && runStyleElem.Attribute(ValueAttribute) != null)
                                    {
                                        inlineState = runStyleElem.Attribute(ValueAttribute).Value;

                                        // We want to normalize the styles. Word inconsistently names styles like "Title": for example, 
                                        // it might be either "Title" or "TitleChar", depending on the document. We don't want to use the
                                        // "Char" styles because they mess up the layout, but we need to acknowledge them
                                        if (inlineState.EndsWith("Char"))
                                        {
                                            inlineState = inlineState.Replace("Char", "");
                                        }
                                        if (inlineState.EndsWith("Car"))
                                        {
                                            inlineState = inlineState.Replace("Car", "");
                                        }
                                        if (inlineState.EndsWith("Zchn"))
                                        {
                                            inlineState = inlineState.Replace("Zchn", "");
                                        }
                                        if (inlineState.EndsWith("Carattere"))
                                        {
                                            inlineState = inlineState.Replace("Carattere", "");
                                        }
                                        // "Normal" means nothing to us
                                        if (inlineState == "Normal")
                                        {
                                            inlineState = string.Empty;
                                        }
                                    }
                                }

                                if (text.Length > 0)
                                {
                                    // A run becomes a StateRun when it has a character style, the
                                    // paragraph still has an unconsumed style, it lies inside a
                                    // comment range, or a comment ended just before it. Otherwise
                                    // it is added as plain text.
                                    if (!string.IsNullOrEmpty(inlineState) || !string.IsNullOrEmpty(paraStyle) || comment || lastCommentId > -1)
                                    {
                                        List<AutomationCommand> commandsList = new List<AutomationCommand>();
                                        Dictionary<string, string> datalinkPairs = new Dictionary<string, string>();

                                        // runType starts from the flags the pPr pass put on the
                                        // paragraph, so every StateRun in a Heading2 paragraph
                                        // carries ShowSegment.
                                        StateType runType = paraType;

                                        // first we check to see if the paragraph style matches to one of our useful style names
                                        if (!string.IsNullOrEmpty(paraStyle) && !string.IsNullOrEmpty(runStyle))
                                        {
                                            // This block fires only for the first special run in
                                            // the paragraph, because it clears paraStyle and
                                            // runStyle at its end. That run gets the heading flags
                                            // and, in non-interactive loads, the whole paragraph
                                            // text as datalink values.
                                            string key = string.Empty;
                                            switch (paraStyle)
                                            {
                                                case "Title":                               // uk
                                                case "Titre":                               // fr
                                                case "Titel":                               // ge, ne
                                                case "Título":                              // pt, es
                                                case "Titolo":                              // it
                                                    key = "ShowTitle";
                                                    runType |= StateType.ShowTitle;
                                                    paraType |= StateType.Info;
                                                    if (string.IsNullOrEmpty(ShowTitle))
                                                    {
                                                        ShowTitle = runStyle;
                                                    }
                                                    break;

                                                case "Heading1":                            // uk
                                                case "Titre1":                              // fr
                                                case "Überschrift1":                        // ge
                                                case "Título1":                             // pt, es
                                                case "Titolo1":                             // it
                                                    runType |= StateType.ShowDescription;
                                                    key = "ShowDescription";
                                                    if (string.IsNullOrEmpty(ShowDescription))
                                                    {
                                                        ShowDescription = runStyle;
                                                    }
                                                    break;

                                                case "Heading2":                            // uk
                                                case "Titre2":                              // fr
                                                case "Überschrift2":                        // ge
                                                case "Título2":                             // pt, es
                                                case "Titolo2":                             // it
                                                    key = "ShowSegment";
                                                    runType |= StateType.ShowSegment;
                                                    break;

                                                case "Heading3":                            // uk
                                                case "Titre3":                              // fr
                                                case "Überschrift3":                        // ge
                                                case "Título3":                             // pt, es
                                                case "Titolo3":                             // it
                                                    key = "CueName";
                                                    runType |= StateType.CueName;
                                                    if (!cuesList.Contains(runStyle))
                                                    {
                                                        cuesList.Add(runStyle);
                                                    }
                                                    break;

                                                case "Subtitle":                            // uk
                                                case "Sous-titre":                          // fr
                                                case "Untertitel":                          // ge
                                                case "Subtítulo":                           // pt, es
                                                case "Sottotitolo":                         // it
                                                    key = "Info";
                                                    runType |= StateType.Info;
                                                    break;

                                                default:
                                                    key = string.Empty;
                                                    break;
                                            }

                                            // only check to see if it needs to be flagged for datalink if we're configured NOT to be interactive
                                            if (!_interactive)
                                            {
                                                if (!string.IsNullOrEmpty(key))
                                                {
                                                    datalinkPairs[string.Format("SCRIPT_{0}", key)] = runStyle;
                                                }
                                                // Two keys are written: the generic one and one
                                                // named after the raw style id. A French "Titre"
                                                // paragraph reading "Le Journal" gives
                                                // SCRIPT_ShowTitle and SCRIPT_Titre, both "Le
                                                // Journal"; an unlisted style "Quote" gives only
                                                // SCRIPT_Quote.
                                                datalinkPairs[string.Format("SCRIPT_{0}", paraStyle)] = runStyle;
                                            }

                                            // clear out the information we've used so that it doesn't get accidentally inherited
                                            runStyle = string.Empty;
                                            paraStyle = string.Empty;
                                        }

                                        // then we check to see if the run inline style matches to one of our useful style names
                                        if (!string.IsNullOrEmpty(inlineState) && !string.IsNullOrEmpty(text))
                                        {
                                            // Character styles are handled like paragraph styles
                                            // but use this run's own text. They apply to every run
                                            // that carries one, not only the first in the
                                            // paragraph.
                                            string key = string.Empty;
                                            switch (inlineState)
                                            {
                                                case "Title":                               // uk
                                                case "Titre":                               // fr
                                                case "Titel":                               // ge, ne
                                                case "Título":                              // pt, es
                                                case "Titolo":                              // it
                                                    key = "ShowTitle";
                                                    runType |= StateType.ShowTitle;
                                                    paraType |= StateType.Info;
                                                    if (string.IsNullOrEmpty(ShowTitle))
                                                    {
                                                        // ShowTitle is set from the run text only if no
                                                        // earlier paragraph or run has already supplied it.
                                                        ShowTitle = text;
                                                    }
                                                    break;

                                                case "Heading1":                            // uk
                                                case "Titre1":                              // fr
                                                case "Überschrift1":                        // ge
                                                case "Título1":                             // pt, es
                                                case "Titolo1":                             // it
                                                    runType |= StateType.ShowDescription;
                                                    key = "ShowDescription";
                                                    if (string.IsNullOrEmpty(ShowDescription))
                                                    {
                                                        ShowDescription = text;
                                                    }
                                                    break;

                                                case "Heading2":                            // uk
                                                case "Titre2":                              // fr
                                                case "Überschrift2":                        // ge
                                                case "Título2":                             // pt, es
                                                case "Titolo2":                             // it
                                                    key = "ShowSegment";
                                                    runType |= StateType.ShowSegment;
                                                    break;

                                                case "Heading3":                            // uk
                                                case "Titre3":                              // fr
                                                case "Überschrift3":                        // ge
                                                case "Título3":                             // pt, es
                                                case "Titolo3":                             // it
                                                    key = "CueName";
                                                    runType |= StateType.CueName;
                                                    if (!cuesList.Contains(text))
                                                    {
                                                        cuesList.Add(text);
                                                    }
                                                    break;

                                                case "Subtitle":                            // uk
                                                case "Sous-titre":                          // fr
                                                case "Untertitel":                          // ge
                                                case "Subtítulo":                           // pt, es
                                                case "Sottotitolo":                         // it
                                                    key = "Info";
                                                    runType |= StateType.Info;
                                                    break;

                                                default:
                                                    key = string.Empty;
                                                    break;
                                            }

                                            // only check to see if it needs to be flagged for datalink if we're configured NOT to be interactive
                                            if (!_interactive)
                                            {
                                                if (!string.IsNullOrEmpty(key))
                                                {
                                                    datalinkPairs[string.Format("SCRIPT_{0}", key)] = text;
                                                }
                                                datalinkPairs[string.Format("SCRIPT_{0}", inlineState)] = text;
                                            }
                                        }

                                        // Comment text becomes commands only when an interpreter
                                        // was built, that is, in non-interactive loads.
                                        if (!_interactive && interpreter != null)
                                        {
                                            // Each comment line is split on ";" and " then ", with
                                            // empty pieces dropped. "fade in; cut then play"
                                            // yields "fade in", " cut" (with its leading space)
                                            // and "play", and each piece goes to the interpreter
                                            // as one command.
                                            string[] separators = new string[] { ";", " then " };

                                            // A comment whose range has already closed is handled
                                            // first, so its commands come before those of the
                                            // range the run sits in.
                                            if (_comments.ContainsKey(lastCommentId))
                                            {
                                                foreach (string s in _comments[lastCommentId])
                                                {
                                                    foreach (string actionStr in s.Split(separators, StringSplitOptions.RemoveEmptyEntries))
                                                    {
                                                        AutomationCommand substate = interpreter.CreateCommand(actionStr);
                                                        commandsList.Add(substate);
                                                    }
                                                }

                                                // Removing the entry means each comment's commands
                                                // attach to at most one run, the first text run that
                                                // reaches it; later runs in the same range get none.
                                                _comments.Remove(lastCommentId);
                                                lastCommentId = -1;
                                            }

                                            if (_comments.ContainsKey(commentId))
                                            {
                                                foreach (string s in _comments[commentId])
                                                {
                                                    foreach (string actionStr in s.Split(separators, StringSplitOptions.RemoveEmptyEntries))
                                                    {
                                                        AutomationCommand substate = interpreter.CreateCommand(actionStr);
                                                        commandsList.Add(substate);
                                                    }
                                                }

                                                _comments.Remove(commentId);
                                            }
                                        }
                                        else
                                        {
                                            // the paragraph inline is a comment event or a special style; for the time being, we handle this just by appending it
                                            // at the end, since we don't really do anything useful with it anyway
                                            if (_comments.Keys.Contains(commentId))
                                            {
                                                // comments being used
                                                runType |= StateType.Command;
                                                // Interactive loads only mark the run as a command
                                                // run and consume the comment, so that later runs
                                                // are not flagged for it too.
                                                _comments.Remove(commentId);
                                            }

                                            if (_comments.Keys.Contains(lastCommentId))
                                            {
                                                // comments being used
                                                runType |= StateType.Command;
                                                _comments.Remove(lastCommentId);
                                                lastCommentId = -1;
                                            }
                                        }


                                        // The StateRun is built on the dispatcher thread from the
                                        // commands, datalink pairs, flags and direction gathered
                                        // above.
                                        Dispatcher.Invoke(() =>
                                        {
                                            StateRun styleRun = new StateRun(text, _interactive);
                                            styleRun.Commands = commandsList;
                                            styleRun.DatalinkPairs = datalinkPairs;
                                            styleRun.RunTypes = runType;
                                            styleRun.FlowDirection = runRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;

                                            // Info and CueName runs get their font size bound one
                                            // way to the paragraph's FontSize through
                                            // DoubleScalerConverter with parameter 0.7, so they
                                            // follow later changes to the paragraph size.
                                            if (runType.HasFlag(StateType.Info) || runType.HasFlag(StateType.CueName))
                                            {
                                                System.Windows.Data.Binding binding = new System.Windows.Data.Binding();
                                                binding.Source = paragraph;
                                                binding.Path = new PropertyPath("FontSize");
                                                binding.Mode = BindingMode.OneWay;
                                                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                                                binding.Converter = new DoubleScalerConverter();
                                                binding.ConverterParameter = 0.7;
                                                styleRun.SetBinding(TextElement.FontSizeProperty, binding);
                                            }

                                            paragraph.Inlines.Add(styleRun);
                                            // Appending here fixes the run's index, which is the
                                            // key later used by ToolTipText, StateErrors and
                                            // UpdateToolTips.
                                            _runList.Add(styleRun);

                                            if (!_interactive && commandsList.Count > 0)
                                            {
                                                // The run was just added, so IndexOf returns the
                                                // last position, Count - 1.
                                                int runIndex = _runList.IndexOf(styleRun);
                                                bool foundFuzzyError = false;
                                                StringBuilder sb = new StringBuilder();
                                                for (int i = 0; i < commandsList.Count; i++)
                                                {
                                                    // Commands the interpreter flagged are reported to
                                                    // the user, logged with their match quality and
                                                    // prefixed with "* ", so they stand out in the
                                                    // tooltip.
                                                    if (commandsList[i].Error)
                                                    {
                                                        // we mark issues in the tooltip and in red so they can get attention from operators
                                                        NotificationSystem.Instance.AddMessage(string.Format("LiveStory: \"{0}\" may not mean \"{1}\".", commandsList[i].OriginalText, commandsList[i].MatchedCommand), PriorityLevel.Default);
                                                        foundFuzzyError = true;
                                                        FrameWork.Debug.CLR.DebugOut.FrameworkDebugOutput(string.Format("confidence {0} percent\ncomment: \"{1}\"\nmatched: \"{2}\"", commandsList[i].MatchQuality, commandsList[i].OriginalText, commandsList[i].MatchedCommand), "LiveStory");
                                                        commandsList[i].MatchedCommand = string.Format("* {0}", commandsList[i].MatchedCommand);
                                                    }

                                                    sb.Append(commandsList[i].MatchedCommand);

                                                    // Lines are joined with newlines and none follows
                                                    // the last: commands "cut" and "* play" give "cut",
                                                    // a newline, then "* play".
                                                    if (commandsList.Count > 1 && i < commandsList.Count - 1)
                                                    {
                                                        sb.Append("\n");
                                                    }
                                                }
                                                // Tooltips and error flags are only recorded here;
                                                // UpdateToolTips must be called to push them onto
                                                // the runs.
                                                ToolTipText[runIndex] = sb.ToString();
                                                if (foundFuzzyError)
                                                {
                                                    StateErrors[runIndex] = true;
                                                }
                                            }
                                        });
                                    }
                                    // if we don't have any special styles, then we just need to append the run
                                    else
                                    {
                                        // Plain text goes in as an ordinary Run. The paragraph's
                                        // types are written each time, so the check below sees
                                        // flags set by the pPr pass or by earlier special runs.
                                        Dispatcher.Invoke(() =>
                                        {
                                            paragraph.StateTypes = paraType;

                                            Run textRun = new Run(text);
                                            textRun.FlowDirection = runRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;

                                            // Plain runs in Info or CueName paragraphs get the
                                            // same font-size binding as StateRuns.
                                            if (paragraph.StateTypes.HasFlag(StateType.Info) || paragraph.StateTypes.HasFlag(StateType.CueName))
                                            {
                                                System.Windows.Data.Binding binding = new System.Windows.Data.Binding();
                                                binding.Source = paragraph;
                                                binding.Path = new PropertyPath("FontSize");
                                                binding.Mode = BindingMode.OneWay;
                                                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                                                binding.Converter = new DoubleScalerConverter();
                                                binding.ConverterParameter = 0.7;
                                                textRun.SetBinding(TextElement.FontSizeProperty, binding);
                                            }

                                            paragraph.Inlines.Add(textRun);
                                        });
                                    }
                                }
                            }
                        }
                    }


                    // apply the Word Layout information we've accumulated here to create a full paragraph

                    // Title
                    if (paraType.HasFlag(StateType.ShowTitle) ||
                        paraType.HasFlag(StateType.ShowSegment) ||
                        paraType.HasFlag(StateType.ShowDescription) ||
                        paraType.HasFlag(StateType.CueName))
                    {
                        // Both branches do the same work: a right-to-left paragraph sets the
                        // document flag and the paragraph direction, then the paragraph is stored
                        // with its final types and appended.
                        Dispatcher.Invoke(() =>
                        {
                            if (paraIsRightToLeft)
                            {
                                IsRightToLeft = true;
                                paragraph.FlowDirection = System.Windows.FlowDirection.RightToLeft;
                            }

                            paragraph.StateTypes = paraType;
                            _flowDocument.Blocks.Add(paragraph);
                        });
                    }
                    else
                    {
                        Dispatcher.Invoke(() =>
                        {
                            if (paraIsRightToLeft)
                            {
                                IsRightToLeft = true;
                                paragraph.FlowDirection = System.Windows.FlowDirection.RightToLeft;
                            }

                            paragraph.StateTypes = paraType;
                            _flowDocument.Blocks.Add(paragraph);
                        });
                    }
                }

                // Poor-man's padding
                Dispatcher.Invoke(() =>
                {
                    // One extra paragraph holding a space and a newline ends every document that
                    // parses this far, including one whose body has no paragraphs.
                    StateParagraph lastParagraph = new StateParagraph();
                    lastParagraph.Inlines.Add(new Run(" \n"));
                    _flowDocument.Blocks.Add(lastParagraph);
                });
            }

            // for a non-interactive document, we supply some prepopulation of clips and transitions across all commands
            if (PrompterLoadProgress != null && interpreter != null)
            {
                Components.UI.Shortcuts.Shortcuts.GetShortcuts();
                // Prepopulation runs only when someone listens to progress and the load is
                // non-interactive; otherwise InitialBuffers keeps its earlier value and no
                // shortcuts are triggered. Buffers are computed first, which also writes default
                // file names into buffer-load commands.
                InitialBuffers = GetInitialBuffers();
                PrePopulateDdrs();
                PrePopulateTransitions();

                PrompterLoadProgressEventArgs progArgs = new PrompterLoadProgressEventArgs();
                progArgs.Progress = 100;
                progArgs.IsLoading = false;
                // The final event reports loading finished and passes the right-to-left result
                // gathered over all paragraphs.
                progArgs.IsRightToLeft = IsRightToLeft;
                PrompterLoadProgress.Invoke(this, progArgs);
            }
        }

        /// <summary>
        /// Lists every leaf macro under the configured controllers as pairs of identifier text and
        /// name, in tree order.
        /// </summary>
        private List<KeyValuePair<string, string>> GetAllMacros()
        {
            List<KeyValuePair<string, string>> ret = new List<KeyValuePair<string, string>>();

            foreach (MacroController c in Components.UI.Macros.ConfigurationManager.Controllers)
            {
                foreach (MacroController child in GetMacros(c))
                {
                    ret.Add(new KeyValuePair<string, string>(child.Identifier.ToString(), child.Name));
                }
            }

            return ret;
        }

        /// <summary>
        /// Collects leaves depth first: children with their own children are descended into,
        /// childless ones are returned, and null children are skipped. A null or childless parent
        /// yields an empty list, so a top-level controller without children contributes nothing.
        /// </summary>
        private List<MacroController> GetMacros(MacroController Parent)
        {
            List<MacroController> ret = new List<MacroController>();
            if (Parent != null && Parent.Children.Count() > 0)
            {
                foreach (MacroController aChild in Parent.Children)
                {
                    if (aChild != null)
                    {
                        if (aChild.Children.Count() > 0)
                        {
                            ret.AddRange(GetMacros(aChild));
                        }
                        else
                        {
                            ret.Add(aChild);
                        }
                    }
                }
            }
            return ret;
        }
    }
}
