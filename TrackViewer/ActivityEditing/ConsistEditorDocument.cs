/*
 * Loads a text consist definition, lets callers edit its vehicle list, name and top speed, and
 * writes it back with as few source changes as possible. Load detects the byte encoding, parses
 * the nested parenthesised blocks with Scan and Children, and keeps the decoded text and each
 * vehicle's original block. Save starts again from that text: it removes every Engine/Wagon block
 * and inserts a rebuilt list at the first one's offset. It also patches the header fields and
 * applies all edits from the end backwards. The result goes to a temporary file, is reloaded and
 * compared against the in-memory state, and only then replaces the target.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// One vehicle entry in the edited consist; binding code can watch the Display text through
    /// PropertyChanged.
    /// </summary>
    internal sealed class EditableConsistVehicle: INotifyPropertyChanged
    {
        internal string FileName, Folder;
        internal bool IsEngine, Flip;
        /// <summary>
        /// Null when the source had no parsable UiD; Save then assigns a fresh one.
        /// </summary>
        internal uint? UiD;
        /// <summary>
        /// Exact source text of the vehicle's block from its name token to its closing parenthesis,
        /// reused by FormatVehicle so unedited entries keep their layout.
        /// </summary>
        internal string OriginalBlock;
        string friendlyName;
        bool missing;
        /// <summary>
        /// Raises a change for Display only when the flag actually flips, so repeated calls with
        /// the same value notify nothing.
        /// </summary>
        internal void SetMissing(bool value)
        {
            if (missing == value)
                return;

            missing = value;
            PropertyChangedEventHandler h = PropertyChanged;
            if (h != null)
                h(this, new PropertyChangedEventArgs("Display"));
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Null becomes empty, which makes Display fall back to FileName; no event fires when the
        /// name is unchanged under ordinal comparison.
        /// </summary>
        internal void SetFriendlyName(string name)
        {
            name = name ?? string.Empty;
            if (string.Equals(friendlyName, name, StringComparison.Ordinal))
                return;

            friendlyName = name;
            PropertyChangedEventHandler h = PropertyChanged;
            if (h != null)
                h(this, new PropertyChangedEventArgs("Display"));
        }
        /// <summary>
        /// The copy gets no UiD and no OriginalBlock, so once it is in Vehicles, Save gives it a
        /// new UiD and writes a freshly formatted block.
        /// </summary>
        internal EditableConsistVehicle Copy()
        {
            return new EditableConsistVehicle
            {
                FileName=FileName, Folder=Folder, IsEngine=IsEngine, Flip=Flip,
                friendlyName=friendlyName, missing=missing
            };
        }
        /// <summary>
        /// Example: a missing, unflipped engine with no friendly name shows as "⚠ ENG  file  [file
        /// · folder]".
        /// </summary>
        public string Display {
            get {
            string name = string.IsNullOrWhiteSpace(friendlyName) ? FileName : friendlyName;
                return (missing ? "⚠ " : "") +
                    (IsEngine ? "ENG  " : "WAG  ") + name + "  [" + FileName + " · " + Folder + "]" + (Flip ? "  ↶" : "");
            }
        }
    }
    /// <summary>
    /// Editable model of a single consist file; IsDirty is set by the mutators here and cleared
    /// only by a successful Save.
    /// </summary>
    internal sealed class ConsistEditorDocument
    {
        internal readonly List<EditableConsistVehicle> Vehicles = new List<EditableConsistVehicle>();
        internal string Name = string.Empty, FilePath;
        internal bool IsDirty;
        /// <summary>
        /// Stored in metres per second; null when the loaded file had no usable MaxVelocity value.
        /// </summary>
        internal double? MaxVelocityMpS { get; private set; }
        /// <summary>
        /// Gates every MaxVelocity write in Save, so an untouched speed keeps its original text
        /// even if it would round differently.
        /// </summary>
        bool maxVelocityModified;
        /// <summary>
        /// Defaults used by documents from Create: little-endian UTF-16 written with a byte order
        /// mark.
        /// </summary>
        Encoding encoding = new UnicodeEncoding(false, false);
        bool withBom = true;
        /// <summary>
        /// Decoded source text; null for a new document, which makes Save start from a built-in
        /// template.
        /// </summary>
        string original;
        /// <summary>
        /// Next UiD to hand out; Load raises it above every UiD it reads.
        /// </summary>
        uint nextUid;

        internal static ConsistEditorDocument Create()
        {
            // MaxVelocityMpS is 0 but not marked modified, so the template's speed line is written
            // unchanged.
            return new ConsistEditorDocument { Name = "New consist", IsDirty = true, MaxVelocityMpS = 0.0 };
        }
        internal static ConsistEditorDocument Load(string path)
        {
            byte[] b = File.ReadAllBytes(path);
            ConsistEditorDocument d = new ConsistEditorDocument();
            int bomLength = 0;
            // Each known byte order mark picks its encoding and is skipped when decoding, and its
            // presence is remembered so Save writes the same mark back.
            if (b.Length >= 2 && b[0] == 0xff && b[1] == 0xfe)
            {
                d.encoding = new UnicodeEncoding(false, false);
                d.withBom = true;
                bomLength = 2;
            }
            else if (b.Length >= 2 && b[0] == 0xfe && b[1] == 0xff)
            {
                d.encoding = new UnicodeEncoding(true, false);
                d.withBom = true;
                bomLength = 2;
            }
            else if (b.Length >= 3 && b[0] == 0xef && b[1] == 0xbb && b[2] == 0xbf)
            {
                d.encoding = new UTF8Encoding(false);
                d.withBom = true;
                bomLength = 3;
            }
            else if (b.Length >= 4 && b[1] == 0 && b[3] == 0)
            {
                d.encoding = new UnicodeEncoding(false, false);
                d.withBom = false;
            }
            else
            {
                // This UTF-8 instance throws on invalid bytes, which triggers the fallback below.
                d.encoding = new UTF8Encoding(false, true);
                d.withBom = false;
            }
            // Undecodable text without a mark is reread whole as code page 1250; with a mark the
            // exception propagates.
            try { d.original = d.encoding.GetString(b, bomLength, b.Length-bomLength); }
            catch (DecoderFallbackException) {
                if (bomLength != 0) throw;
                d.encoding = Encoding.GetEncoding(1250);
                d.withBom = false;
                d.original = d.encoding.GetString(b);
            }

            Span train = LocateTrainCfg(d.original);
            // Only direct children of TrainCfg are examined; unknown blocks are ignored here and
            // left in place in the text.
            foreach (Span c in Children(d.original, train))
            {
                if (Equal(c.Name, "Name")) d.Name = (InnerValue(d.original, c, 0) ?? string.Empty);
                else if (Equal(c.Name, "MaxVelocity"))
                {
                    double mps;
                    // NaN and infinite values are rejected, leaving MaxVelocityMpS null.
                    if (double.TryParse(InnerValue(d.original, c, 0), NumberStyles.Float, CultureInfo.InvariantCulture, out mps)
                        && !double.IsNaN(mps) && !double.IsInfinity(mps))
                        d.MaxVelocityMpS = mps;
                }
                else if (Equal(c.Name, "NextWagonUID"))
                {
                    uint uid;
                    if (uint.TryParse(InnerValue(d.original, c, 0), NumberStyles.Integer, CultureInfo.InvariantCulture, out uid))
                        d.nextUid = uid;
                }
                else if (Equal(c.Name, "Engine")||Equal(c.Name, "Wagon"))
                {
                    bool eng = Equal(c.Name, "Engine");
                    // A block named Engine must contain EngineData and Wagon must contain
                    // WagonData; the first and second values give the file and folder.
                    Span data = Children(d.original, c).FirstOrDefault(x => Equal(x.Name, eng?"EngineData":"WagonData"));
                    if (data==null) throw new InvalidDataException("Missing EngineData/WagonData in "+path);
                    string file = InnerValue(d.original, data, 0), folder = InnerValue(d.original, data, 1);
                    if (string.IsNullOrWhiteSpace(file)||string.IsNullOrWhiteSpace(folder))
                        throw new InvalidDataException("Invalid vehicle reference in " + path);
                    Span uid = Children(d.original, c).FirstOrDefault(x => Equal(x.Name, "UiD"));
                    uint uidValue;
                    EditableConsistVehicle v = new EditableConsistVehicle
                    {
                        FileName=file,
                        Folder=folder,
                        IsEngine=eng,
                        Flip=Children(d.original, c).Any(x => Equal(x.Name, "Flip")),
                        UiD=uid==null||!uint.TryParse(InnerValue(d.original, uid, 0), NumberStyles.Integer, CultureInfo.InvariantCulture, out uidValue)?null:(uint?)uidValue,
                        OriginalBlock=d.original.Substring(c.Start, c.End-c.Start)
                    };
                    d.Vehicles.Add(v);
                    // A UiD of uint.MaxValue is skipped so adding one cannot wrap to 0.
                    if (v.UiD.HasValue && v.UiD.Value < uint.MaxValue) d.nextUid = Math.Max(d.nextUid, v.UiD.Value + 1);
                }
            }
            if (string.IsNullOrWhiteSpace(d.Name)) d.Name = Path.GetFileNameWithoutExtension(path);
            d.FilePath = path;
            return d;
        }
        /// <summary>
        /// Keeps the vehicle's UiD, Flip and OriginalBlock, so Save rewrites only its data line;
        /// the friendly name is cleared so Display shows the new file until a new name is set.
        /// </summary>
        internal void ReplaceVehicle(int index, string fileName, string folder, bool isEngine)
        {
            if (index<0 || index>=Vehicles.Count) throw new ArgumentOutOfRangeException("index");
            if (string.IsNullOrWhiteSpace(fileName) || string.IsNullOrWhiteSpace(folder)) throw new ArgumentException("Replacement vehicle is not valid.");
            EditableConsistVehicle v = Vehicles[index];
            if (v.IsEngine != isEngine) throw new InvalidOperationException("Replacement must have the same ENG/WAG category.");
            // Ordinal case-insensitive comparison, so a change of case alone is not treated as an
            // edit.
            if (Equal(v.FileName,fileName) && Equal(v.Folder,folder)) return;
            v.FileName=fileName; v.Folder=folder; v.SetFriendlyName(null); IsDirty=true;
        }

        internal void SetMaxVelocityKmH(double kmH)
        {
            // Accepts 0 to 500 km/h inclusive.
            if (double.IsNaN(kmH) || double.IsInfinity(kmH) || kmH < 0 || kmH > 500)
                throw new ArgumentOutOfRangeException("kmH");
            // Rounded to five decimals to match the written format: 100 km/h gives 27.777777… and
            // is stored as 27.77778.
            double mps = Math.Round(kmH / 3.6, 5, MidpointRounding.AwayFromZero);
            // A difference under half of one unit in the fifth decimal counts as no change.
            if (MaxVelocityMpS.HasValue && Math.Abs(MaxVelocityMpS.Value - mps) < 0.501 * 0.00001)
                return;

            MaxVelocityMpS = mps;
            maxVelocityModified = true;
            IsDirty = true;
        }

        internal void Save(string path)
        {
            // Empty consists and file names that are empty or hold invalid characters are rejected
            // before anything is written.
            if (Vehicles.Count==0) throw new InvalidOperationException("Cannot save an empty consist.");
            string stem = Path.GetFileNameWithoutExtension(path);
            if (string.IsNullOrWhiteSpace(stem)||stem.IndexOfAny(Path.GetInvalidFileNameChars())>=0) throw new InvalidOperationException("Invalid consist filename.");

            // Source changes are applied from highest offset to lowest.
            string src = original ?? "SIMISA@@@@@@@@@@JINX0D0t______\r\n\r\nTrain (\r\n\tTrainCfg ( " + Word(stem) + "\r\n\t\tName ( \"\" )\r\n\t\tSerial ( 0 )\r\n\t\tMaxVelocity ( 0.00000 0.50000 )\r\n\t\tNextWagonUID ( 0 )\r\n\t\tDurability ( 1.00000 )\r\n\t)\r\n)\r\n";
            // Offsets in every Span below refer to src, so all edits are gathered first and
            // applied together at the end.
            Span train = LocateTrainCfg(src);
            List<Span> children = Children(src, train);
            // Vehicles are reinserted where the first existing one began; with none, the insertion
            // goes at the TrainCfg closing parenthesis (End - 1), inside the block.
            int vehicleInsert = children.Where(x=>Equal(x.Name,"Engine")||Equal(x.Name,"Wagon")).Select(x=>x.Start).DefaultIfEmpty(train.End-1).Min();
            var edits = new List<Tuple<int,int,string>>();
            foreach (Span c in children) if (Equal(c.Name,"Engine")||Equal(c.Name,"Wagon")) edits.Add(Tuple.Create(c.Start,c.End,string.Empty));
            var uniqueUids = new HashSet<uint>();
            foreach (EditableConsistVehicle v in Vehicles)
            {
                // A missing or duplicate UiD is replaced by the lowest unused value from nextUid
                // up. OriginalBlock is dropped so the new UiD is written in a freshly formatted
                // block.
                if (!v.UiD.HasValue || !uniqueUids.Add(v.UiD.Value))
                {
                    while (uniqueUids.Contains(nextUid)) nextUid++;
                    v.UiD = nextUid++; v.OriginalBlock = null; uniqueUids.Add(v.UiD.Value);
                }
            }
            // Header entries absent from the source are put in front of the vehicle list;
            // MaxVelocity is added only when the speed was edited.
            string rebuilt =
                (!children.Any(x=>Equal(x.Name,"Name")) ? "\r\n\t\tName ( " + Quote(Name) + " )" : string.Empty) +
                (!children.Any(x=>Equal(x.Name,"Serial")) ? "\r\n\t\tSerial ( 0 )" : string.Empty) +
                (maxVelocityModified && !children.Any(x=>Equal(x.Name,"MaxVelocity")) ? "\r\n\t\tMaxVelocity ( " + MaxVelocityMpS.Value.ToString("0.00000", CultureInfo.InvariantCulture) + " 0.50000 )" : string.Empty) +
                (!children.Any(x=>Equal(x.Name,"NextWagonUID")) ? "\r\n\t\tNextWagonUID ( " + nextUid.ToString(CultureInfo.InvariantCulture) + " )" : string.Empty) +
                "\r\n" + string.Join("\r\n", Vehicles.Select(v => "\t\t" + FormatVehicle(v))) + "\r\n";
            // This insertion shares its offset with the removal of the first vehicle block; the
            // descending sort puts the removal first because of its larger end, then the insertion
            // lands at that offset.
            edits.Add(Tuple.Create(vehicleInsert,vehicleInsert,rebuilt));
            foreach (Span c in children)
            {
                if (Equal(c.Name,"Name")) edits.Add(Tuple.Create(c.Start,c.End,"Name ( " + Quote(Name) + " )"));
                if (Equal(c.Name,"Serial"))
                {
                    // Serial is increased by one on each save; an unparsable value counts as 0 and
                    // is written as 1.
                    int s = 0; int.TryParse(InnerValue(src,c,0), NumberStyles.Integer, CultureInfo.InvariantCulture, out s);
                    edits.Add(Tuple.Create(c.Start,c.End,"Serial ( " + (s + 1).ToString(CultureInfo.InvariantCulture) + " )"));
                }
                if (Equal(c.Name,"NextWagonUID")) edits.Add(Tuple.Create(c.Start,c.End,"NextWagonUID ( " + nextUid.ToString(CultureInfo.InvariantCulture) + " )"));
                if (maxVelocityModified && Equal(c.Name,"MaxVelocity"))
                {
                    // Only the first value, the speed, is replaced; any following values stay as
                    // they are.
                    Token value = Scan(src, c.Open + 1, c.End - 1).FirstOrDefault(x => x.Text != "(" && x.Text != ")");
                    if (value == null) throw new InvalidDataException("MaxVelocity has no speed value.");
                    edits.Add(Tuple.Create(value.Start,value.End,MaxVelocityMpS.Value.ToString("0.00000",CultureInfo.InvariantCulture)));
                }
            }
            // The first non-parenthesis token after the TrainCfg opening parenthesis is replaced
            // with the target file's stem.
            Token nameToken = Scan(src, train.Open + 1, train.End - 1).FirstOrDefault(x => x.Text != "(" && x.Text != ")");
            if (nameToken!=null) edits.Add(Tuple.Create(nameToken.Start,nameToken.End,Word(stem)));
            // Edits are applied from highest offset to lowest so each one leaves the offsets of
            // the edits still to apply unchanged.
            foreach (Tuple<int,int,string> e in edits.OrderByDescending(x=>x.Item1).ThenByDescending(x=>x.Item2)) src = src.Remove(e.Item1,e.Item2-e.Item1).Insert(e.Item1,e.Item3);

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            string temp = path + ".evo.tmp";
            byte[] body = encoding.GetBytes(src);
            // The mark is rebuilt from the encoding kind; code page 1201 matches the big-endian
            // instance made in Load, and the code page 1250 fallback never gets one.
            byte[] prefix = withBom ? (encoding is UTF8Encoding ? new byte[]{0xef,0xbb,0xbf} : (encoding.CodePage==1201?new byte[]{0xfe,0xff}:new byte[]{0xff,0xfe})) : new byte[0];
            try
            {
                using (FileStream fs = new FileStream(temp, FileMode.Create, FileAccess.Write, FileShare.None)) { fs.Write(prefix,0,prefix.Length); fs.Write(body,0,body.Length); }
                // The written bytes are parsed again before the target is touched. The check
                // requires a matching speed when edited, the same name and vehicle count, distinct
                // UiDs, and the same order of file, folder, category, flip and UiD.
                ConsistEditorDocument verify = Load(temp);
                if ((maxVelocityModified && (!verify.MaxVelocityMpS.HasValue || Math.Abs(verify.MaxVelocityMpS.Value - MaxVelocityMpS.Value) > 0.501 * 0.00001))
                    ||verify.Vehicles.Count!=Vehicles.Count||verify.Name!=Name||verify.Vehicles.Where(x=>x.UiD.HasValue).Select(x=>x.UiD.Value).Distinct().Count()!=verify.Vehicles.Count||
                    !verify.Vehicles.Zip(Vehicles,(a,b)=>Equal(a.FileName,b.FileName)&&Equal(a.Folder,b.Folder)&&a.IsEngine==b.IsEngine&&a.Flip==b.Flip&&a.UiD==b.UiD).All(x=>x))
                    throw new InvalidDataException("The consist did not pass read-back verification.");
                // File.Replace keeps the previous target as a .bak file beside it.
                if (File.Exists(path)) File.Replace(temp,path,path+".bak"); else File.Move(temp,path);
                FilePath = path; original = src; IsDirty = false; maxVelocityModified = false;
                // Reloading the saved file gives each vehicle its block as now written and its
                // final UiD, so the next save reuses this text; this relies on the vehicle order
                // matching, which the verification checked.
                ConsistEditorDocument reloaded=Load(path);
                for (int i=0;i<Vehicles.Count;i++) { Vehicles[i].OriginalBlock=reloaded.Vehicles[i].OriginalBlock; Vehicles[i].UiD=reloaded.Vehicles[i].UiD; }
            }
            finally { try { if (File.Exists(temp)) File.Delete(temp); } catch { } }
        }

        /// <summary>
        /// Reuses the original block when there is one, changing only the data line when the file
        /// or folder differs and adding or removing Flip as needed; otherwise a new block is built
        /// from UiD, data and Flip.
        /// </summary>
        private static string FormatVehicle(EditableConsistVehicle v)
        {
            if (v.OriginalBlock != null)
            {
                string b = v.OriginalBlock;
                // OriginalBlock starts at the name token, so its first parenthesis opens the
                // block; a Span with that Open and End at the text length scans just its contents.
                Span data = Children(b, new Span { Open=b.IndexOf('('), End=b.Length }).FirstOrDefault(x=>Equal(x.Name,v.IsEngine?"EngineData":"WagonData"));
                if (data==null) throw new InvalidDataException("Original consist vehicle has no expected EngineData/WagonData.");
                if (!Equal(InnerValue(b,data,0),v.FileName) || !Equal(InnerValue(b,data,1),v.Folder))
                {
                    string replacement=(v.IsEngine?"EngineData":"WagonData")+" ( "+Word(v.FileName)+" "+Word(v.Folder)+" )";
                    b=b.Remove(data.Start,data.End-data.Start).Insert(data.Start,replacement);
                }
                List<Span> children=Children(b,new Span{Open=b.IndexOf('('),End=b.Length});
                Span flip=children.FirstOrDefault(x=>Equal(x.Name,"Flip"));
                if (flip!=null && !v.Flip) b=b.Remove(flip.Start,flip.End-flip.Start);
                else if (flip==null && v.Flip) b=b.Insert(b.LastIndexOf(')'),"\r\n\t\t\tFlip ( )");
                return b.Trim();
            }
            return (v.IsEngine ? "Engine" : "Wagon") + " (\r\n\t\t\tUiD ( " + v.UiD.Value.ToString(CultureInfo.InvariantCulture) + " )\r\n\t\t\t" + (v.IsEngine?"EngineData":"WagonData") + " ( " + Word(v.FileName) + " " + Word(v.Folder) + " )" + (v.Flip?"\r\n\t\t\tFlip ( )":"") + "\r\n\t\t)";
        }
        /// <summary>
        /// Name is the block keyword, Start its first character, Open the index of its opening
        /// parenthesis, and End the index just past its matching closing parenthesis.
        /// </summary>
        sealed class Span { internal string Name; internal int Start, Open, End; }
        sealed class Token { internal string Text; internal int Start, End; }
        static Span LocateTrainCfg(string text)
        {
            // A Span with Open -1 stands for the whole text, so this finds the top-level Train
            // block and then TrainCfg directly inside it.
            Span train = Children(text, new Span{Open=-1,End=text.Length}).FirstOrDefault(x=>Equal(x.Name,"Train"));
            Span cfg = train==null?null:Children(text,train).FirstOrDefault(x=>Equal(x.Name,"TrainCfg"));
            if (cfg==null) throw new InvalidDataException("Not an MSTS Train ( TrainCfg (...) ) consist.");
            return cfg;
        }
        static bool Equal(string a, string b) { return string.Equals(a,b,StringComparison.OrdinalIgnoreCase); }
        static string Quote(string value)
        {
            // Backslashes are escaped before quotes so the added escapes are not doubled; carriage
            // returns are dropped and line feeds become \n.
            return "\"" + (value ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n") + "\"";
        }

        /// <summary>
        /// Bare text only when non-empty and free of whitespace, parentheses and quotes; for
        /// example My Loco is written quoted.
        /// </summary>
        static string Word(string value)
        {
            if (!string.IsNullOrEmpty(value) && !value.Any(x=>char.IsWhiteSpace(x)||x=='('||x==')'||x=='"')) return value;
            return Quote(value);
        }

        /// <summary>
        /// Returns the index-th non-parenthesis token inside the block, or null when there are
        /// fewer. Quoted tokens lose their quotes and the escapes written by Quote are undone.
        /// </summary>
        static string InnerValue(string text, Span b, int index)
        {
            List<Token> scan = Scan(text, b.Open + 1, b.End - 1).Where(x => x.Text != "(" && x.Text != ")").ToList();
            if (index>=scan.Count) return null;
            string raw = scan[index].Text;
            if (raw.Length>=2 && raw[0]=='"' && raw[raw.Length-1]=='"') return raw.Substring(1,raw.Length-2).Replace("\\\"","\"").Replace("\\n","\n").Replace("\\\\","\\");
            return raw;
        }

        /// <summary>
        /// Returns only depth-zero entries made of a word followed by a parenthesised group; bare
        /// words between blocks are skipped. Throws when a group never closes inside the parent's
        /// range.
        /// </summary>
        static List<Span> Children(string text, Span parent)
        {
            int s = parent.Open<0?0:parent.Open+1;
            // For a real block the closing parenthesis at End - 1 is excluded, so the scan covers
            // only the contents.
            int e = parent.End<=text.Length?parent.End-(parent.Open>=0?1:0):text.Length;
            List<Token> scan= Scan(text,s,e);
            var spans=new List<Span>();
            int depth=0;
            for(int i=0;i<scan.Count;i++)
            {
                Token t=scan[i];
                if(t.Text=="(") depth++; else if(t.Text==")") depth--;
                else if(depth==0 && i+1<scan.Count && scan[i+1].Text=="(")
                {
                    // Finds the matching closing parenthesis; j ends one past it, and i resumes
                    // there after the loop increment.
                    int dep=1,j=i+2; for(;j<scan.Count&&dep>0;j++){ if(scan[j].Text=="(") dep++; else if(scan[j].Text==")") dep--; }
                    if(dep!=0) throw new InvalidDataException("Unbalanced STF block: "+t.Text);
                    spans.Add(new Span{Name=t.Text,Start=t.Start,Open=scan[i+1].Start,End=scan[j-1].End}); i=j-1;
                }
            }
            return spans;
        }

        /// <summary>
        /// Splits the range into single parenthesis tokens, quoted strings and bare words, all with
        /// exact offsets.
        /// </summary>
        static List<Token> Scan(string s, int start, int end)
        {
            var tokens=new List<Token>(); int i=start;
            while(i<end)
            {
                if(char.IsWhiteSpace(s[i])){i++;continue;}
                int st=i;
                if(s[i]=='('||s[i]==')') i++;
                else if(s[i]=='"') {
                    // A backslash skips the next character so an escaped quote does not end the
                    // string; an unclosed string runs to the end of the range.
                    i++; while(i<end){ if(s[i]=='\\'&&i+1<end){i+=2;} else if(s[i++]=='"') break; }
                }
                else while(i<end&&!char.IsWhiteSpace(s[i])&&s[i]!='('&&s[i]!=')'&&s[i]!='"') i++;
                tokens.Add(new Token{Text=s.Substring(st,i-st),Start=st,End=i});
            }
            return tokens;
        }
    }
}
