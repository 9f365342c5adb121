using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Components.UI.Config;

namespace Processing.FuzzyCommands.CLR
{
    /// <summary>
    /// Turns one comment command, such as "auto to camera 2", "play intro on ddr 2 and wait",
    /// "load lower third into buffer 2" or "run macro opening", into an AutomationCommand. The
    /// command word leads and is matched loosely (edit distance); the rest names an input, file,
    /// macro, PTZ preset or comp, matched loosely against each whole name or any one of its words.
    /// </summary>
    public class FuzzyParser
    {
        // Members

        /// <summary>Least similarity (0 to 1) a word or name must reach to count as a match.</summary>
        private const double MinimumMatch = 0.75;

        /// <summary>Below this percentage a command is still built but flagged as doubtful.</summary>
        private const int DoubtfulQuality = 85;

        private enum Verb { Cut, Auto, Preview, Play, Load, Macro, Preset, Comp, Transition, Alias, Describe }

        /// <summary>Command words. The vocabulary is built in (English); the language folder's files are not read.</summary>
        private static readonly Dictionary<String, Verb> _verbs = new Dictionary<String, Verb>
        {
            { "cut", Verb.Cut }, { "take", Verb.Cut },
            { "auto", Verb.Auto }, { "fade", Verb.Auto }, { "dissolve", Verb.Auto }, { "mix", Verb.Auto },
            { "preview", Verb.Preview },
            { "play", Verb.Play }, { "roll", Verb.Play },
            { "load", Verb.Load },
            { "run", Verb.Macro },
            { "name", Verb.Alias }, { "call", Verb.Alias }, { "alias", Verb.Alias },
            { "describe", Verb.Describe },
        };

        /// <summary>Nouns that decide the command wherever they stand among the leading words ("play macro x").</summary>
        private static readonly Dictionary<String, Verb> _nouns = new Dictionary<String, Verb>
        {
            { "macro", Verb.Macro }, { "preset", Verb.Preset }, { "ptz", Verb.Preset }, { "comp", Verb.Comp }, { "transition", Verb.Transition },
        };

        /// <summary>Input kinds: "camera 2" and "cam2" name input2, "ddr 1" ddr1, "buffer 3" bfr3, "me 1" and "v1" v1.</summary>
        private static readonly Dictionary<String, String> _inputKinds = new Dictionary<String, String>
        {
            { "input", "input" }, { "camera", "input" }, { "cam", "input" }, { "ddr", "ddr" }, { "buffer", "bfr" }, { "bfr", "bfr" },
            { "network", "net" }, { "net", "net" }, { "me", "v" }, { "v", "v" },
        };

        private static readonly HashSet<String> _fillers = new HashSet<String>
        {
            "to", "the", "a", "an", "on", "in", "into", "of", "for", "with", "and", "please", "now", "clip", "file", "video", "default", "title",
        };

        private static readonly Regex _words = new Regex(@"[^\s,;:!?""()]+");
        private static readonly Regex _kindAndNumber = new Regex(@"^([a-z]+)(\d+)$");

        private readonly NameList<FileEntry> _files = new NameList<FileEntry>();
        private readonly NameList<KeyValuePair<String, String>> _macros = new NameList<KeyValuePair<String, String>>();
        private readonly NameList<PtzData> _ptzPresets = new NameList<PtzData>();
        private readonly NameList<CompData> _comps = new NameList<CompData>();
        private readonly NameList<KeyValuePair<String, String>> _aliases = new NameList<KeyValuePair<String, String>>();

        /// <summary>Clips each DDR has been given so far, in script order: the next one's playlist index.</summary>
        private readonly Dictionary<int, int> _ddrClipCounts = new Dictionary<int, int>();

        // Functions

        /// <summary>
        /// The audio mixer is taken as object because this assembly sits below the mixer's; no
        /// command reads it.
        /// </summary>
        public FuzzyParser(String languageConfigFolder, object audioMixer)
        {
        }

        public void AssignFiles(List<FileInfo> files, DirectoryProperties.ShortcutType type)
        {
            foreach (FileInfo file in files)
                _files.SplitAndAddIfUnique(Path.GetFileNameWithoutExtension(file.Name), new FileEntry(file, type));
        }

        /// <summary>Each pair is a macro's identifier and its name.</summary>
        public void AssignMacros(List<KeyValuePair<String, String>> macros)
        {
            foreach (var macro in macros)
                _macros.SplitAndAddIfUnique(macro.Value, macro);
        }

        public void AssignPtzPresets(List<PtzData> presets)
        {
            foreach (PtzData preset in presets)
                _ptzPresets.SplitAndAddIfUnique(preset.Alias, preset);
        }

        public void AssignComps(List<CompData> comps)
        {
            foreach (CompData comp in comps)
                _comps.SplitAndAddIfUnique(comp.Alias, comp);
        }

        /// <summary>An input has one alias and an alias one input, so earlier pairings of either give way.</summary>
        public void AssignInputAlias(String switcherID, String alias)
        {
            _aliases.RemoveAll(a => a.Key == switcherID || String.Equals(a.Value, alias, StringComparison.OrdinalIgnoreCase));
            _aliases.SplitAndAddIfUnique(alias, new KeyValuePair<String, String>(switcherID, alias));
        }

        public void RemoveAllAliases()
        {
            _aliases.Clear();
        }

        /// <summary>
        /// The full path of the best match among the files of the given type (Unknown: of any
        /// type), or an empty string. An extension in the name limits the search to that
        /// extension; an extension alone (".livegfx") takes the first file that has it.
        /// </summary>
        public String FindFile(String fileName, DirectoryProperties.ShortcutType type)
        {
            FileEntry file;
            MatchFile(fileName.ToLowerInvariant(), f => type == DirectoryProperties.ShortcutType.Unknown || f.Type == type, out file);
            return file == null ? String.Empty : file.File.FullName;
        }

        /// <summary>
        /// The input a name means: an alias given by a command, a PTZ preset's alias, or a kind and
        /// number ("camera 2"). An empty SwitcherId when none matches.
        /// </summary>
        public InputData FindInput(String inputName)
        {
            InputData input;
            MatchInput(Words(inputName).Where(w => !_fillers.Contains(w)).ToList(), out input);
            return input ?? new InputData(String.Empty, String.Empty);
        }

        public AutomationCommand Parse(String text)
        {
            AutomationCommand command = new AutomationCommand() { OriginalText = text.Trim() };
            List<String> words = Words(text);

            // Blank text (as between two separators) asks for nothing.
            if (words.Count == 0)
                return command;

            // The leading command words, fillers among them, give the verb; a noun wins over a
            // verb, and a second verb already belongs to the name ("play roll call").
            Verb? verb = null, noun = null;
            double verbScore = 1.0, nounScore = 1.0;
            int start = 0;
            for (; start < words.Count; start++)
            {
                double score;
                Verb found;
                if (noun == null && BestWord(words[start], _nouns, out found, out score))
                {
                    noun = found;
                    nounScore = score;
                }
                else if (verb == null && BestWord(words[start], _verbs, out found, out score))
                {
                    verb = found;
                    verbScore = score;
                }
                else if (!_fillers.Contains(words[start]))
                    break;
            }
            if (noun != null)
            {
                verb = noun;
                verbScore = nounScore;
            }

            // What follows "after" in a play command is a command of its own, sent when the clip
            // ends; what follows "as" is the alias or description, as written.
            String afterText = null, asText = null;
            Match split = verb == Verb.Play ? Regex.Match(text, @"\s+after(wards)?\s+", RegexOptions.IgnoreCase)
                : verb == Verb.Alias || verb == Verb.Describe ? Regex.Match(text, @"\s+as\s+", RegexOptions.IgnoreCase) : Match.Empty;
            if (split.Success)
            {
                String tail = text.Substring(split.Index + split.Length).Trim();
                if (verb == Verb.Play)
                    afterText = tail;
                else
                    asText = tail;
                words = Words(text.Substring(0, split.Index));
            }
            List<String> rest = words.Skip(start).ToList();

            double objectScore = verb == null ? 0 : Build(command, verb.Value, rest, asText, afterText);

            command.MatchQuality = (int)Math.Round(Math.Min(verbScore, objectScore) * 100);
            if (command.MatchQuality == 0)
                return new AutomationCommand() { OriginalText = command.OriginalText, MatchedCommand = "unknown command", Error = true };
            command.Error = command.MatchQuality < DoubtfulQuality;
            return command;
        }

        /// <summary>Fills the command for its verb; returns how well its object matched (0 when it did not).</summary>
        private double Build(AutomationCommand command, Verb verb, List<String> rest, String asText, String afterText)
        {
            InputData input;
            FileEntry file = null;
            double score;
            switch (verb)
            {
                case Verb.Cut:
                case Verb.Auto:
                case Verb.Preview:
                    score = MatchInput(Phrase(rest), out input);
                    if (input == null)
                        return 0;
                    if (input.IsPtzPreset)
                        command.Shortcuts.Add(Shortcut(input.ShortcutPrefix + "_load_from_emem", input.PtzPresetIndex));
                    command.Shortcuts.Add(Shortcut("main_b_row_named_input", input.SwitcherId));
                    if (verb != Verb.Preview)
                        command.Shortcuts.Add(Shortcut(verb == Verb.Cut ? "main_background_take" : "main_background_auto", null));
                    command.MatchedCommand = String.Format("{0} {1}{2}", verb == Verb.Cut ? "cut to" : verb == Verb.Auto ? "auto to" : "preview", input.SwitcherId,
                        String.IsNullOrEmpty(input.Alias) ? String.Empty : String.Format(" ({0})", input.Alias));
                    return score;

                case Verb.Play:
                case Verb.Load:
                {
                    int ddr = TakeTarget(rest, "ddr");
                    int buffer = verb == Verb.Load ? TakeTarget(rest, "buffer", "bfr") : -1;
                    bool wait = rest.RemoveAll(w => w == "wait" || w == "pause") > 0;
                    List<String> phrase = Phrase(rest);
                    score = phrase.Count == 0 ? 1.0 : MatchFile(String.Join(" ", phrase), f => verb == Verb.Load || IsMedia(f.Type), out file);
                    if (phrase.Count > 0 && file == null)
                        return 0;

                    // Load names a buffer, or a DDR, or else goes by the file: media to DDR 1,
                    // anything else to buffer 1. A buffer load with no file means the default title.
                    if (verb == Verb.Load && (buffer > 0 || (ddr < 1 && (file == null || !IsMedia(file.Type)))))
                    {
                        command.BufferLoad = true;
                        command.BufferIndex = Math.Max(buffer, 1);
                        command.Filename = file == null ? String.Empty : file.File.FullName;
                        command.MatchedCommand = String.Format("load {0} into buffer {1}", file == null ? "default title" : file.File.Name, command.BufferIndex);
                        return score;
                    }

                    AutomationCommand afterCommand = verb == Verb.Play && afterText != null ? Parse(afterText) : null;
                    if (afterCommand != null && afterCommand.MatchQuality == 0)
                        return 0;

                    command.DdrIndex = Math.Max(ddr, 1) - 1;
                    String prefix = String.Format("ddr{0}", command.DdrIndex + 1);
                    if (file != null)
                    {
                        int clip;
                        _ddrClipCounts.TryGetValue(command.DdrIndex, out clip);
                        _ddrClipCounts[command.DdrIndex] = clip + 1;
                        command.DdrLoad = true;
                        command.Filename = file.File.FullName;
                        command.DdrClipId = Path.GetFileNameWithoutExtension(file.File.Name);
                        command.Shortcuts.Add(Shortcut(prefix + "_select_clip", clip));
                    }
                    command.MatchedCommand = String.Format("{0} {1}{2} {3}", verb == Verb.Play ? "play" : "load", file == null ? String.Empty : file.File.Name + " ",
                        verb == Verb.Play ? "on" : "into", prefix);
                    if (verb == Verb.Play)
                    {
                        command.Shortcuts.Add(Shortcut(prefix + "_play", null));
                        command.DdrPauseScroll = wait;
                        if (wait)
                            command.MatchedCommand += " and wait";
                        if (afterCommand != null)
                        {
                            command.AfterMediaShortcuts.AddRange(afterCommand.Shortcuts);
                            command.MatchedCommand += ", after: " + afterCommand.MatchedCommand;
                            score = Math.Min(score, afterCommand.MatchQuality / 100.0);
                        }
                    }
                    return score;
                }

                case Verb.Macro:
                {
                    KeyValuePair<String, String> macro;
                    score = _macros.Match(String.Join(" ", Phrase(rest)), null, out macro);
                    if (score < MinimumMatch)
                        return 0;
                    command.Shortcuts.Add(new XElement("shortcut", new XAttribute("name", "play_macro_byid"),
                        new XElement("entry", new XAttribute("key", "macro_id"), new XAttribute("value", macro.Key))));
                    command.MatchedCommand = String.Format("macro {0}", macro.Value);
                    return score;
                }

                case Verb.Preset:
                {
                    PtzData preset;
                    score = _ptzPresets.Match(String.Join(" ", Phrase(rest)), null, out preset);
                    if (score < MinimumMatch)
                        return 0;
                    command.Shortcuts.Add(Shortcut(preset.InputShortcutPrefix + "_load_from_emem", preset.Index));
                    command.MatchedCommand = String.Format("preset {0} on {1}", preset.Alias, preset.InputShortcutPrefix);
                    return score;
                }

                case Verb.Comp:
                {
                    CompData comp;
                    score = _comps.Match(String.Join(" ", Phrase(rest)), null, out comp);
                    if (score < MinimumMatch)
                        return 0;
                    command.Shortcuts.Add(Shortcut(comp.Prefix + "_load_compbin", comp.Index));
                    command.MatchedCommand = String.Format("comp {0} on {1}", comp.Alias, comp.Prefix);
                    return score;
                }

                case Verb.Transition:
                {
                    // A DSK named takes it as an overlay effect, otherwise it is the main transition.
                    // The index is set once the document has given each effect its slot.
                    int dsk = TakeTarget(rest, "dsk");
                    score = MatchFile(String.Join(" ", Phrase(rest)), null, out file);
                    if (file == null)
                        return 0;
                    command.OverlayFxLoad = dsk > 0;
                    command.TransitionLoad = dsk < 1;
                    command.EffectFilename = file.File.FullName;
                    command.EffectLoadPrefix = dsk > 0 ? String.Format("main_dsk{0}", dsk) : "main_background";
                    command.Shortcuts.Add(Shortcut(command.EffectLoadPrefix + "_select_index", 0));
                    command.MatchedCommand = String.Format("transition {0} on {1}", file.File.Name, command.EffectLoadPrefix);
                    return score;
                }

                case Verb.Alias:
                case Verb.Describe:
                    score = MatchInput(Phrase(rest), out input);
                    if (input == null || String.IsNullOrEmpty(asText))
                        return 0;
                    command.InputID = input.SwitcherId;
                    if (verb == Verb.Alias)
                    {
                        command.SetsInputAlias = true;
                        command.InputAlias = asText;
                    }
                    else
                    {
                        command.SetsInputDesc = true;
                        command.InputDesc = asText;
                    }
                    command.MatchedCommand = String.Format("{0} {1} as {2}", verb == Verb.Alias ? "name" : "describe", input.SwitcherId, asText);
                    return score;
            }
            return 0;
        }

        private double MatchInput(List<String> phrase, out InputData input)
        {
            input = null;
            if (phrase.Count == 0)
                return 0;

            // A kind and number ("camera 2") names the input directly.
            if (phrase.Count == 2 && phrase[1].All(Char.IsDigit))
            {
                String kind;
                double kindScore;
                if (BestWord(phrase[0], _inputKinds, out kind, out kindScore))
                {
                    input = new InputData(kind + phrase[1], String.Empty);
                    return kindScore;
                }
            }

            String text = String.Join(" ", phrase);
            KeyValuePair<String, String> alias;
            PtzData preset;
            double aliasScore = _aliases.Match(text, null, out alias);
            double presetScore = _ptzPresets.Match(text, null, out preset);
            if (aliasScore >= MinimumMatch && aliasScore >= presetScore)
            {
                input = new InputData(alias.Key, alias.Value);
                return aliasScore;
            }
            if (presetScore >= MinimumMatch)
            {
                input = new InputData(preset.InputSwitcherId, preset.Alias)
                {
                    IsPtzPreset = true,
                    ShortcutPrefix = preset.InputShortcutPrefix,
                    PtzPresetIndex = preset.Index
                };
                return presetScore;
            }
            return 0;
        }

        /// <summary>Like FindFile on a lower-case name; the file is null below MinimumMatch.</summary>
        private double MatchFile(String name, Func<FileEntry, bool> filter, out FileEntry file)
        {
            file = null;
            int dot = name.LastIndexOf('.');
            String extension = dot < 0 ? String.Empty : name.Substring(dot);
            name = dot < 0 ? name : name.Substring(0, dot);

            Func<FileEntry, bool> wanted = f => (filter == null || filter(f)) &&
                (extension.Length == 0 || String.Equals(f.File.Extension, extension, StringComparison.OrdinalIgnoreCase));

            if (name.Trim().Length == 0)
            {
                if (extension.Length == 0)
                    return 0;
                file = _files.Owners.FirstOrDefault(wanted);
                return file == null ? 0 : 1.0;
            }

            FileEntry found;
            double score = _files.Match(name, wanted, out found);
            if (score < MinimumMatch)
                return 0;
            file = found;
            return score;
        }

        /// <summary>Finds "kind N" (kind matched loosely), removes both words and returns N; -1 when absent.</summary>
        private static int TakeTarget(List<String> words, params String[] kinds)
        {
            for (int i = 0; i + 1 < words.Count; i++)
            {
                int number;
                if (int.TryParse(words[i + 1], out number) && kinds.Any(k => Similarity(words[i], k) >= MinimumMatch))
                {
                    words.RemoveRange(i, 2);
                    return number;
                }
            }
            return -1;
        }

        private static bool IsMedia(DirectoryProperties.ShortcutType type)
        {
            return type == DirectoryProperties.ShortcutType.Video || type == DirectoryProperties.ShortcutType.Audio || type == DirectoryProperties.ShortcutType.Media;
        }

        private static XElement Shortcut(String name, object value)
        {
            XElement shortcut = new XElement("shortcut", new XAttribute("name", name));
            if (value != null)
                shortcut.Add(new XAttribute("value", value));
            return shortcut;
        }

        /// <summary>Lower-case words; a trailing full stop goes, and "cam2" becomes "cam", "2".</summary>
        private static List<String> Words(String text)
        {
            List<String> words = new List<String>();
            foreach (Match match in _words.Matches(text.ToLowerInvariant()))
            {
                String word = match.Value.TrimEnd('.');
                Match split = _kindAndNumber.Match(word);
                if (split.Success)
                {
                    words.Add(split.Groups[1].Value);
                    words.Add(split.Groups[2].Value);
                }
                else if (word.Length > 0)
                    words.Add(word);
            }
            return words;
        }

        private static List<String> Phrase(List<String> words)
        {
            return words.Where(w => !_fillers.Contains(w)).ToList();
        }

        /// <summary>The closest key to the word; words under three letters must match exactly.</summary>
        private static bool BestWord<T>(String word, Dictionary<String, T> keys, out T value, out double score)
        {
            value = default(T);
            score = 0;
            foreach (var key in keys)
            {
                double s = word.Length < 3 ? (word == key.Key ? 1.0 : 0) : Similarity(word, key.Key);
                if (s > score)
                {
                    score = s;
                    value = key.Value;
                }
            }
            return score >= MinimumMatch;
        }

        /// <summary>1 minus the edit distance (a swap of two neighbours counts once) over the longer length.</summary>
        private static double Similarity(String a, String b)
        {
            if (a == b)
                return 1.0;
            int[,] d = new int[a.Length + 1, b.Length + 1];
            for (int i = 0; i <= a.Length; i++)
                d[i, 0] = i;
            for (int j = 0; j <= b.Length; j++)
                d[0, j] = j;
            for (int i = 1; i <= a.Length; i++)
            {
                for (int j = 1; j <= b.Length; j++)
                {
                    int cost = a[i - 1] == b[j - 1] ? 0 : 1;
                    d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + cost);
                    if (i > 1 && j > 1 && a[i - 1] == b[j - 2] && a[i - 2] == b[j - 1])
                        d[i, j] = Math.Min(d[i, j], d[i - 2, j - 2] + 1);
                }
            }
            return 1.0 - (double)d[a.Length, b.Length] / Math.Max(a.Length, b.Length);
        }

        private class FileEntry
        {
            public FileEntry(FileInfo file, DirectoryProperties.ShortcutType type)
            {
                File = file;
                Type = type;
            }

            public FileInfo File { get; }
            public DirectoryProperties.ShortcutType Type { get; }
        }

        /// <summary>
        /// Lower-case names, each with the thing it names; the first thing to add a name keeps it.
        /// </summary>
        private class NameList<T>
        {
            private readonly List<String> _names = new List<String>();
            private readonly List<T> _owners = new List<T>();

            public IEnumerable<T> Owners { get { return _owners; } }

            public void Clear()
            {
                _names.Clear();
                _owners.Clear();
            }

            public void RemoveAll(Func<T, bool> owned)
            {
                for (int i = _names.Count - 1; i >= 0; i--)
                {
                    if (owned(_owners[i]))
                    {
                        _names.RemoveAt(i);
                        _owners.RemoveAt(i);
                    }
                }
            }

            /// <summary>
            /// Adds the whole name, then each space-separated word of more than one letter, unless
            /// the name holds a digit: "Wide Shot Left" adds it and "Wide", "Shot", "Left", while
            /// "Camera 2 Wide" is added whole only, so a lone "2" matches nothing.
            /// </summary>
            public void SplitAndAddIfUnique(String name, T owner)
            {
                if (String.IsNullOrEmpty(name))
                    return;

                AddIfUnique(name, owner);

                if (!name.Contains(" ") || name.Any(Char.IsDigit))
                    return;

                foreach (String part in name.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (part.Length > 1)
                        AddIfUnique(part, owner);
                }
            }

            /// <summary>Names are kept trimmed, so " Wide " is found as "wide".</summary>
            private void AddIfUnique(String name, T owner)
            {
                String key = name.Trim().ToLowerInvariant();
                if (key.Length == 0 || _names.Contains(key))
                    return;
                _names.Add(key);
                _owners.Add(owner);
            }

            /// <summary>The best similarity of the phrase to a name whose owner passes the filter, and that owner.</summary>
            public double Match(String phrase, Func<T, bool> filter, out T owner)
            {
                owner = default(T);
                double best = 0;
                if (String.IsNullOrEmpty(phrase))
                    return 0;
                for (int i = 0; i < _names.Count; i++)
                {
                    if (filter != null && !filter(_owners[i]))
                        continue;
                    double score = Similarity(phrase, _names[i]);
                    if (score > best)
                    {
                        best = score;
                        owner = _owners[i];
                    }
                }
                return best;
            }
        }
    }
}
