// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): the mail item, read from
// its .eml file (RFC 822 headers, a blank line, a text or HTML body, MIME parts and encodings decoded).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    public class MailItem
    {
        private string _path;               // the .eml file; null until a new item is saved
        private MAPIFolder _parent;
        private readonly ItemState _own;    // the state of a new item, until it has a file
        private readonly DateTime _made = DateTime.Now;
        private string _to = "", _body = "";
        private Mime _mime;

        internal MailItem(string path) { _path = path; _parent = new MAPIFolder(Path.GetDirectoryName(path)); }
        internal MailItem(MAPIFolder folder) { _parent = folder; _own = new ItemState { UnRead = false }; }

        private ItemState State { get { return _path == null ? _own : MailStore.State(_path); } }

        private Mime Content
        {
            get { return _path == null ? Mime.Parse(Encoding.UTF8.GetBytes(Compose())) : _mime ?? (_mime = Mime.Parse(Read(_path))); }
        }

        /// <summary>The file's bytes, read without keeping anyone from writing, moving or deleting it meanwhile.</summary>
        private static byte[] Read(string path)
        {
            using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (MemoryStream bytes = new MemoryStream())
            {
                file.CopyTo(bytes);
                return bytes.ToArray();
            }
        }

        public string Subject { get { return State.Subject ?? Content.Header("Subject") ?? ""; } set { State.Subject = value; } }
        /// <summary>From the Date header; the creation time when it has none.</summary>
        public DateTime ReceivedTime { get { return Content.Date ?? CreationTime; } }
        public DateTime CreationTime { get { return _path == null ? _made : MailStore.Created(_path); } }
        /// <summary>
        /// The EntryID here is the file's path relative to the store folder, such as a store name,
        /// a folder name and the file name joined by separators, not the hex-encoded MAPI
        /// identifier Outlook returns.
        /// </summary>
        public string EntryID { get { return _path == null ? "" : MailStore.EntryID(_path); } }
        /// <summary>
        /// Size here is the byte length of the .eml file, or the UTF-8 length of the composed text
        /// for an unsaved item, not the message size Outlook keeps in its store.
        /// </summary>
        public int Size { get { return _path == null ? Encoding.UTF8.GetByteCount(Compose()) : (int)new FileInfo(_path).Length; } }
        /// <summary>
        /// Always olRemoteStatusNone whatever the item, and there is no setter; in Outlook,
        /// RemoteStatus can be set to mark remote headers.
        /// </summary>
        public OlRemoteStatus RemoteStatus { get { return OlRemoteStatus.olRemoteStatusNone; } }
        public bool UnRead { get { return State.UnRead; } set { State.UnRead = value; } }
        public OlFlagStatus FlagStatus { get { return State.FlagStatus; } set { State.FlagStatus = value; } }
        public OlFlagIcon FlagIcon { get { return State.FlagIcon; } set { State.FlagIcon = value; } }
        /// <summary>
        /// Categories, FlagRequest and Mileage are null here until something sets them, because
        /// ItemState leaves these strings null; Outlook gives an empty string for an unset string
        /// property.
        /// </summary>
        public string Categories { get { return State.Categories; } set { State.Categories = value; } }
        public string FlagRequest { get { return State.FlagRequest; } set { State.FlagRequest = value; } }
        public string Mileage { get { return State.Mileage; } set { State.Mileage = value; } }
        public string HTMLBody { get { return State.HTMLBody ?? Content.Html ?? Mime.TextAsHtml(Content.Text) ?? ""; } set { State.HTMLBody = value; } }
        public object Parent { get { return _parent; } }

        // Read by Redemption's SafeMailItem and the inspector window.
        internal string TransportHeaders { get { return Content.HeaderBlock; } }
        /// <summary>
        /// Body, SenderName, SenderEmailAddress, To, CC and BCC are public properties of Outlook's
        /// MailItem; here they are internal, so only this assembly and Interop.Redemption (through
        /// InternalsVisibleTo) can read them.
        /// </summary>
        internal string Body { get { return Content.Text ?? Mime.StripTags(Content.Html) ?? ""; } }
        internal string From { get { return Content.Header("From") ?? ""; } }
        internal string SenderName { get { string name, address; Mime.Address(From, out name, out address); return name; } }
        internal string SenderEmailAddress { get { string name, address; Mime.Address(From, out name, out address); return address; } }
        internal string To { get { return Mime.Names(Content.Header("To")); } }
        internal string CC { get { return Mime.Names(Content.Header("Cc")); } }
        internal string BCC { get { return Mime.Names(Content.Header("Bcc")); } }

        /// <summary>Opens an inspector window on the mail and marks it read.</summary>
        public void Display(object Modal)
        {
            UnRead = false;
            Inspector.Show(this, Modal is bool && (bool)Modal);
        }

        /// <summary>Moves the file (a new item is saved first); returns the item, now in the folder.</summary>
        public object Move(MAPIFolder DestFldr)
        {
            if (_path == null) Save();
            if (Path.GetDirectoryName(_path) == DestFldr.Dir) return this;
            lock (MailStore.Lock)
            {
                string to = MailStore.FreeName(DestFldr.Dir, Path.GetFileName(_path));
                File.Move(_path, to);
                MailStore.Moved(_path, to, false);
                _path = to;
                _parent = DestFldr;
            }
            return this;
        }

        /// <summary>A copy of the file in the same folder.</summary>
        public object Copy()
        {
            if (_path == null) Save();
            lock (MailStore.Lock)
            {
                string to = MailStore.FreeName(Path.GetDirectoryName(_path), Path.GetFileName(_path));
                File.Copy(_path, to);
                MailStore.Moved(_path, to, true);
                return new MailItem(to);
            }
        }

        /// <summary>To the store's Deleted Items; from there, gone.</summary>
        public void Delete()
        {
            if (_path == null) return;
            string trash = MailStore.TrashFor(_path);
            if (Path.GetDirectoryName(_path) != trash) Move(new MAPIFolder(trash));
            else
            {
                File.Delete(_path);
                MailStore.Forget(_path);
            }
        }

        /// <summary>A new item is written as an .eml file into its folder; a stored item's changes stay in the session.</summary>
        public void Save()
        {
            if (_path != null) return;
            lock (MailStore.Lock)
            {
                string name = Regex.Replace(Subject, @"[^\w \-.,()]", "_").Trim();
                string path = MailStore.FreeName(_parent.Dir, (name.Length == 0 ? "Untitled" : name.Substring(0, Math.Min(60, name.Length))) + ".eml");
                File.WriteAllText(path, Compose(), new UTF8Encoding(false));
                MailStore.Moved(null, path, false, _own);
                _path = path;
            }
        }

        public MailItem Reply() { return Answer("RE: ", SenderEmailAddress); }
        public MailItem ReplyAll() { return Answer("RE: ", string.Join(", ", new[] { From, Content.Header("To"), Content.Header("Cc") }.Where(s => !string.IsNullOrEmpty(s)).ToArray())); }
        public MailItem Forward() { return Answer("FW: ", ""); }

        private MailItem Answer(string prefix, string to)
        {
            MailItem answer = new MailItem(new MAPIFolder(MailStore.DefaultDir(OlDefaultFolders.olFolderDrafts)));
            answer._to = to;
            answer.Subject = prefix + Subject;
            answer._body = "\r\n\r\n-----Original Message-----\r\nFrom: " + From + "\r\nSent: " + ReceivedTime.ToString("f")
                + "\r\nTo: " + To + "\r\nSubject: " + Subject + "\r\n\r\n" + Body;
            return answer;
        }

        /// <summary>The .eml text of a new item.</summary>
        private string Compose()
        {
            string html = State.HTMLBody;
            return "Date: " + _made.ToUniversalTime().ToString("r") + "\r\nTo: " + _to + "\r\nSubject: " + (State.Subject ?? "")
                + "\r\nMIME-Version: 1.0\r\nContent-Type: text/" + (html != null ? "html" : "plain")
                + "; charset=utf-8\r\nContent-Transfer-Encoding: 8bit\r\n\r\n" + (html ?? _body);
        }
    }

    /// <summary>Just enough MIME: header block, decoded headers, first text and first HTML body.</summary>
    internal class Mime
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        internal string HeaderBlock, Text, Html;
        private List<KeyValuePair<string, string>> _headers;

        internal static Mime Parse(byte[] raw)
        {
            string head, body;
            Split(Latin1.GetString(raw), out head, out body);
            Mime m = new Mime { HeaderBlock = Utf8(head), _headers = Headers(head) };
            m.Walk(m._headers, body, 0);
            return m;
        }

        internal string Header(string name)
        {
            string v = Get(_headers, name);
            return v == null ? null : DecodeWords(Utf8(v));
        }

        internal DateTime? Date
        {
            get
            {
                string d = Header("Date");
                if (d == null) return null;
                d = Regex.Replace(d, @"\([^)]*\)", "").Trim();
                DateTimeOffset t;
                if (DateTimeOffset.TryParse(d, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out t)
                    || DateTimeOffset.TryParse(Regex.Replace(d, @"\s+[A-Za-z]+$", ""), CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out t))
                    return t.LocalDateTime;
                return null;
            }
        }

        private static void Split(string s, out string head, out string body)
        {
            Match blank = Regex.Match(s, @"\r?\n\r?\n");
            if (s.StartsWith("\n") || s.StartsWith("\r\n")) { head = ""; body = s.Substring(s.IndexOf('\n') + 1); }
            else if (blank.Success) { head = s.Substring(0, blank.Index); body = s.Substring(blank.Index + blank.Length); }
            else { head = s; body = ""; }
        }

        private static List<KeyValuePair<string, string>> Headers(string head)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            foreach (string line in Regex.Replace(head, @"\r?\n[ \t]+", " ").Split('\n'))
            {
                int colon = line.IndexOf(':');
                if (colon > 0) list.Add(new KeyValuePair<string, string>(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim()));
            }
            return list;
        }

        private static string Get(List<KeyValuePair<string, string>> headers, string name)
        {
            return headers.Where(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)).Select(h => h.Value).FirstOrDefault();
        }

        private static string Param(string value, string name)
        {
            Match m = Regex.Match(value, @";\s*" + name + @"\s*=\s*(?:""([^""]*)""|([^;\s]+))", RegexOptions.IgnoreCase);
            return !m.Success ? null : m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;
        }

        private void Walk(List<KeyValuePair<string, string>> headers, string body, int depth)
        {
            string type = Get(headers, "Content-Type") ?? "text/plain";
            string media = type.Split(';')[0].Trim().ToLowerInvariant();
            if ((Get(headers, "Content-Disposition") ?? "").Trim().StartsWith("attachment", StringComparison.OrdinalIgnoreCase) || depth > 20)
                return;
            if (media.StartsWith("multipart/"))
            {
                string boundary = Param(type, "boundary");
                if (boundary == null) return;
                string[] pieces = ("\n" + body).Split(new[] { "\n--" + boundary }, StringSplitOptions.None);
                for (int i = 1; i < pieces.Length && !pieces[i].StartsWith("--"); i++)
                {
                    int eol = pieces[i].IndexOf('\n');
                    if (eol < 0) continue;
                    string head, partBody;
                    Split(pieces[i].Substring(eol + 1).TrimEnd('\r'), out head, out partBody);
                    Walk(Headers(head), partBody, depth + 1);
                }
            }
            else if (media == "text/plain" && Text == null) Text = Decode(headers, type, body);
            else if (media == "text/html" && Html == null) Html = Decode(headers, type, body);
        }

        private static string Decode(List<KeyValuePair<string, string>> headers, string type, string body)
        {
            string encoding = (Get(headers, "Content-Transfer-Encoding") ?? "").Trim().ToLowerInvariant();
            byte[] bytes = Latin1.GetBytes(body);
            if (encoding == "quoted-printable") bytes = QuotedPrintable(body, false);
            else if (encoding == "base64")
                try { bytes = Convert.FromBase64String(Regex.Replace(body, "[^A-Za-z0-9+/=]", "")); }
                catch (FormatException) { }
            return Charset(Param(type, "charset")).GetString(bytes);
        }

        private static Encoding Charset(string name)
        {
            try { return name == null ? Encoding.UTF8 : Encoding.GetEncoding(name.Trim('"')); }
            catch (ArgumentException) { return Encoding.UTF8; }
        }

        private static byte[] QuotedPrintable(string s, bool underscoreIsSpace)
        {
            List<byte> bytes = new List<byte>(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '_' && underscoreIsSpace) bytes.Add(32);
                else if (c == '=' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2]))
                {
                    bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else if (c == '=' && i + 1 < s.Length && (s[i + 1] == '\r' || s[i + 1] == '\n'))
                    i += s[i + 1] == '\r' && i + 2 < s.Length && s[i + 2] == '\n' ? 2 : 1;
                else bytes.Add((byte)c);
            }
            return bytes.ToArray();
        }

        /// <summary>Raw 8-bit text as UTF-8 when it is valid UTF-8, else as Latin-1.</summary>
        private static string Utf8(string latin1)
        {
            try { return new UTF8Encoding(false, true).GetString(Latin1.GetBytes(latin1)); }
            catch (DecoderFallbackException) { return latin1; }
        }

        /// <summary>RFC 2047 encoded words (=?charset?B|Q?text?=).</summary>
        private static string DecodeWords(string v)
        {
            v = Regex.Replace(v, @"(\?=)\s+(=\?)", "$1$2");
            return Regex.Replace(v, @"=\?([^?]+)\?([bBqQ])\?([^?]*)\?=", m =>
            {
                try
                {
                    byte[] b = m.Groups[2].Value.ToUpperInvariant() == "B" ? Convert.FromBase64String(m.Groups[3].Value) : QuotedPrintable(m.Groups[3].Value, true);
                    return Charset(m.Groups[1].Value.Split('*')[0]).GetString(b);
                }
                catch (FormatException) { return m.Value; }
            });
        }

        /// <summary>A text body as Outlook gives it through HTMLBody: HTML-escaped, each line break kept as a &lt;br&gt;.</summary>
        internal static string TextAsHtml(string text)
        {
            if (text == null) return null;
            return "<html><body>" + Regex.Replace(WebUtility.HtmlEncode(text), @"\r?\n", "<br>\r\n") + "</body></html>";
        }

        internal static string StripTags(string html)
        {
            if (html == null) return null;
            string s = Regex.Replace(html, @"<(script|style|head)\b[^>]*>.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<(br|/p|/div|/tr|/h\d|/li)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            return WebUtility.HtmlDecode(Regex.Replace(s, "<[^>]*>", "")).Trim();
        }

        /// <summary>Display name (the address when there is none) and address of one mailbox.</summary>
        internal static void Address(string text, out string name, out string address)
        {
            name = address = "";
            if (string.IsNullOrEmpty(text)) return;
            try
            {
                MailAddress a = new MailAddress(text);
                address = a.Address;
                name = a.DisplayName;
            }
            catch (FormatException)
            {
                Match m = Regex.Match(text, @"[^\s<>""]+@[^\s<>""]+");
                address = m.Success ? m.Value : text;
                name = text.Replace("<" + address + ">", "").Trim(' ', '"');
            }
            if (name.Length == 0) name = address;
        }

        /// <summary>An address list as display names joined by "; ".</summary>
        internal static string Names(string list)
        {
            if (string.IsNullOrEmpty(list)) return "";
            try
            {
                MailAddressCollection c = new MailAddressCollection();
                c.Add(list);
                return string.Join("; ", c.Select(a => a.DisplayName.Length > 0 ? a.DisplayName : a.Address).ToArray());
            }
            catch (FormatException) { return list; }
        }
    }
}
