// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): an in-process Outlook over
// a mail store on disk. The store folder comes from Application.StoreFolder or else the OUTLOOK_STORE
// environment variable; each folder under it is a store (Session.Folders), each folder below that a mail
// folder, each .eml file a mail item and each .vcf file a contact item. Read state, flags, categories
// and mileage live in memory for the session, keyed by file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Office.Core;

[assembly: InternalsVisibleTo("Interop.Redemption")]
[assembly: AssemblyVersion("11.0.0.0")]

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders { olFolderDeletedItems = 3, olFolderInbox = 6, olFolderContacts = 10, olFolderDrafts = 16, olFolderJunk = 23 }
    public enum OlItemType { olMailItem = 0 }
    public enum OlSortOrder { olSortNone = 0, olAscending = 1, olDescending = 2 }
    public enum OlRemoteStatus { olRemoteStatusNone = 0, olMarkedForDelete = 4 }
    public enum OlFlagIcon { olNoFlagIcon = 0, olRedFlagIcon = 6 }
    public enum OlFlagStatus { olNoFlag = 0, olFlagComplete = 1, olFlagMarked = 2 }

    public delegate void ApplicationEvents_11_NewMailEventHandler();
    public delegate void ApplicationEvents_11_NewMailExEventHandler(string EntryIDCollection);
    public delegate void ApplicationEvents_11_MAPILogonCompleteEventHandler();
    public delegate void ApplicationEvents_11_StartupEventHandler();
    public delegate void ApplicationEvents_11_OptionsPagesAddEventHandler(PropertyPages Pages);
    public delegate void NameSpaceEvents_OptionsPagesAddEventHandler(PropertyPages Pages, MAPIFolder Folder);
    public delegate void FoldersEvents_FolderAddEventHandler(MAPIFolder Folder);
    public delegate void FoldersEvents_FolderChangeEventHandler(MAPIFolder Folder);
    public delegate void ItemsEvents_ItemAddEventHandler(object Item);
    public delegate void ItemsEvents_ItemChangeEventHandler(object Item);
    public delegate void ItemsEvents_ItemRemoveEventHandler();
    public delegate void ExplorerEvents_10_SelectionChangeEventHandler();
    public delegate void ExplorerEvents_10_BeforeFolderSwitchEventHandler(object NewFolder, ref bool Cancel);
    public delegate void ExplorerEvents_10_FolderSwitchEventHandler();
    public delegate void ExplorerEvents_10_BeforeItemCopyEventHandler(ref bool Cancel);
    public delegate void ExplorerEvents_10_BeforeItemCutEventHandler(ref bool Cancel);
    public delegate void ExplorerEvents_10_BeforeItemPasteEventHandler(ref object ClipboardContent, MAPIFolder Target, ref bool Cancel);
    public delegate void ExplorerEvents_10_BeforeMoveEventHandler(ref bool Cancel);

    /// <summary>The one Outlook of the process: every instance works on the same store and windows.</summary>
    [System.Runtime.InteropServices.Guid("D7597511-B1BE-4A6F-89D3-577EA86E4F92")]
    public class Application
    {
        /// <summary>Store folder; set it before the first instance, else OUTLOOK_STORE is read.</summary>
        public static string StoreFolder { get; set; }

        public Application() { MailStore.Start(); }

        public NameSpace Session { get { return MailStore.Session; } }
        public LanguageSettings LanguageSettings { get { return new LanguageSettings(); } }
        public string Version { get { return typeof(Application).Assembly.GetName().Version.ToString(); } }
        /// <summary>The stand-in's own product code (the Guid above).</summary>
        public string ProductCode { get { return typeof(Application).GUID.ToString("B").ToUpperInvariant(); } }
        public void Quit() { MailStore.Quit(); }

        /// <summary>The explorer window, made on first call (and again after it was closed) on the calling thread.</summary>
        public Explorer ActiveExplorer() { return MailStore.GetExplorer(); }

        public Inspector ActiveInspector() { Inspector i = MailStore.Inspector; return i != null && !i.Window.IsDisposed ? i : null; }

        /// <summary>A new unsaved mail in Drafts.</summary>
        public object CreateItem(OlItemType ItemType) { return new MailItem(new MAPIFolder(MailStore.DefaultDir(OlDefaultFolders.olFolderDrafts))); }

        public event ApplicationEvents_11_NewMailEventHandler NewMail { add { MailStore.NewMail += value; } remove { MailStore.NewMail -= value; } }
        public event ApplicationEvents_11_NewMailExEventHandler NewMailEx { add { MailStore.NewMailEx += value; } remove { MailStore.NewMailEx -= value; } }
        public event ApplicationEvents_11_StartupEventHandler Startup { add { MailStore.Startup += value; } remove { MailStore.Startup -= value; } }
        // Never raised here (no logon, no options dialog).
        public event ApplicationEvents_11_MAPILogonCompleteEventHandler MAPILogonComplete;
        public event ApplicationEvents_11_OptionsPagesAddEventHandler OptionsPagesAdd;
    }

    public class ApplicationClass : Application { }

    public class NameSpace
    {
        internal NameSpace() { }
        public Folders Folders { get { return new Folders(MailStore.Root); } }
        /// <summary>
        /// Only the five kinds in MailStore.Kinds resolve, and any other value throws
        /// ArgumentException; Outlook also has default folders such as Sent Items, Outbox and
        /// Calendar.
        /// </summary>
        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType) { return new MAPIFolder(MailStore.DefaultDir(FolderType)); }
        /// <summary>Folder-tree dialog; null on cancel.</summary>
        public MAPIFolder PickFolder() { return Explorer.PickFolder(); }
        /// <summary>Never raised here.</summary>
        public event NameSpaceEvents_OptionsPagesAddEventHandler OptionsPagesAdd;
    }

    public class PropertyPages
    {
        internal readonly List<KeyValuePair<object, string>> Pages = new List<KeyValuePair<object, string>>();
        public void Add(object Page, string Title) { Pages.Add(new KeyValuePair<object, string>(Page, Title)); }
    }

    /// <summary>The sub folders of a directory.</summary>
    public class Folders : IEnumerable
    {
        private readonly string _dir;
        internal Folders(string dir) { _dir = dir; }

        /// <summary>By 1-based position or by name (case ignored); throws when absent.</summary>
        public MAPIFolder this[object Index]
        {
            get
            {
                string[] dirs = MailStore.SubDirs(_dir);
                if (Index is int i) return new MAPIFolder(dirs[i - 1]);
                foreach (string d in dirs)
                    if (string.Equals(Path.GetFileName(d), Convert.ToString(Index), StringComparison.OrdinalIgnoreCase))
                        return new MAPIFolder(d);
                throw new ArgumentException("No folder named " + Index);
            }
        }

        /// <summary>
        /// Type is ignored, so every new folder is a plain directory; in Outlook, Type sets which
        /// kind of items the new folder holds.
        /// </summary>
        public MAPIFolder Add(string Name, object Type)
        {
            if (string.IsNullOrEmpty(Name) || Name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || Name.Contains("\\"))
                throw new ArgumentException("Bad folder name " + Name);
            string dir = Path.Combine(_dir, Name);
            if (Directory.Exists(dir)) throw new ArgumentException("A folder named " + Name + " already exists");
            Directory.CreateDirectory(dir);
            return new MAPIFolder(dir);
        }

        public IEnumerator GetEnumerator() { return MailStore.SubDirs(_dir).Select(d => new MAPIFolder(d)).GetEnumerator(); }

        // Never raised here.
        public event FoldersEvents_FolderAddEventHandler FolderAdd;
        public event FoldersEvents_FolderChangeEventHandler FolderChange;
    }

    public class MAPIFolder
    {
        internal readonly string Dir;
        internal MAPIFolder(string dir) { Dir = Path.GetFullPath(dir); }

        public string Name { get { return Path.GetFileName(Dir); } }
        /// <summary>Like \\Store\Inbox\Sub.</summary>
        public string FullFolderPath { get { return @"\\" + MailStore.EntryID(Dir).Replace(Path.DirectorySeparatorChar, '\\'); } }
        /// <summary>A folder on disk has no description.</summary>
        public string Description { get { return ""; } }
        public Items Items { get { return new Items(MailStore.List(Dir)); } }
        public Folders Folders { get { return new Folders(Dir); } }
        public int UnReadItemCount { get { return MailStore.Files(Dir, ".eml").Count(f => MailStore.State(f).UnRead); } }
    }

    /// <summary>A snapshot of a folder's items, oldest first.</summary>
    public class Items : IEnumerable
    {
        private readonly List<object> _list;
        internal Items(List<object> list) { _list = list; }

        public int Count { get { return _list.Count; } }
        public object this[object Index] { get { return _list[Convert.ToInt32(Index) - 1]; } }
        public object GetFirst() { return _list.Count > 0 ? _list[0] : null; }
        public object GetLast() { return _list.Count > 0 ? _list[_list.Count - 1] : null; }
        public IEnumerator GetEnumerator() { return _list.ToArray().GetEnumerator(); }

        /// <summary>
        /// Items for which every clause [Property] op "value" holds (clauses joined by AND; op one of
        /// = &lt;&gt; &lt; &gt; &lt;= &gt;=; dates in the current culture, e.g. format "f").
        /// </summary>
        public Items Restrict(string Filter)
        {
            // Only the bracketed comparisons are picked out of the filter, and any text between
            // them is skipped, so OR and NOT act as AND here; Outlook's Restrict evaluates OR and
            // NOT as operators.
            MatchCollection clauses = Regex.Matches(Filter, @"\[(\w+)\]\s*(>=|<=|<>|=|>|<)\s*(?:""([^""]*)""|'([^']*)'|([^\s""']+))");
            if (clauses.Count == 0) throw new ArgumentException("Cannot parse the filter " + Filter);
            return new Items(_list.Where(item => clauses.Cast<Match>().All(c => Holds(item, c))).ToList());
        }

        private static bool Holds(object item, Match clause)
        {
            PropertyInfo p = item.GetType().GetProperty(clause.Groups[1].Value);
            if (p == null) return false;
            object left = p.GetValue(item, null) ?? "";
            string text = clause.Groups[3].Success ? clause.Groups[3].Value : clause.Groups[4].Success ? clause.Groups[4].Value : clause.Groups[5].Value;
            object right = p.PropertyType == typeof(DateTime) ? DateTime.Parse(text, CultureInfo.CurrentCulture)
                : Convert.ChangeType(text, p.PropertyType, CultureInfo.CurrentCulture);
            int cmp = left is string ? string.Compare((string)left, (string)right, StringComparison.OrdinalIgnoreCase)
                : ((IComparable)left).CompareTo(right);
            switch (clause.Groups[2].Value)
            {
                case "=": return cmp == 0;
                case "<>": return cmp != 0;
                case ">": return cmp > 0;
                case "<": return cmp < 0;
                case ">=": return cmp >= 0;
                default: return cmp <= 0;
            }
        }

        /// <summary>Sorts by a property ("CreationTime" or "[CreationTime]"); Descending is a bool or an OlSortOrder.</summary>
        public void Sort(string Property, object Descending)
        {
            bool down = Descending is bool ? (bool)Descending : Descending is OlSortOrder && (OlSortOrder)Descending == OlSortOrder.olDescending;
            string name = Property.Trim('[', ']');
            Func<object, object> key = i => { PropertyInfo p = i.GetType().GetProperty(name); return p == null ? null : p.GetValue(i, null); };
            List<object> sorted = (down ? _list.OrderByDescending(key, Comparer<object>.Default) : _list.OrderBy(key, Comparer<object>.Default)).ToList();
            _list.Clear();
            _list.AddRange(sorted);
        }

        // Never raised here.
        public event ItemsEvents_ItemAddEventHandler ItemAdd;
        public event ItemsEvents_ItemChangeEventHandler ItemChange;
        public event ItemsEvents_ItemRemoveEventHandler ItemRemove;
    }

    /// <summary>A .vcf file; its first three EMAIL lines are the addresses.</summary>
    public class ContactItem
    {
        private readonly string[] _emails = new string[3];

        internal ContactItem(string path)
        {
            int n = 0;
            foreach (string line in File.ReadAllLines(path))
                if (n < 3 && Regex.IsMatch(line, @"^(item\d+\.)?EMAIL[;:]", RegexOptions.IgnoreCase))
                    _emails[n++] = line.Substring(line.IndexOf(':') + 1).Trim();
        }

        /// <summary>
        /// Any address the card lacks gives null here, because unfilled slots of _emails stay null;
        /// Outlook gives an empty string for an unset address.
        /// </summary>
        public string Email1Address { get { return _emails[0]; } }
        public string Email2Address { get { return _emails[1]; } }
        public string Email3Address { get { return _emails[2]; } }
    }

    /// <summary>Item kinds the store on disk never holds.</summary>
    public class PostItem { internal PostItem() { } }
    public class MeetingItem { internal MeetingItem() { } }
    public class DistListItem { internal DistListItem() { } }

    /// <summary>What the session remembers about one item.</summary>
    internal class ItemState
    {
        internal bool UnRead = true;
        internal OlFlagStatus FlagStatus;
        internal OlFlagIcon FlagIcon;
        internal string Categories, FlagRequest, Mileage, Subject, HTMLBody;
        internal DateTime? Arrived;
        internal ItemState Clone() { return (ItemState)MemberwiseClone(); }
    }

    /// <summary>The state of the process's Outlook: store folder, session memory, windows, new-mail watch.</summary>
    internal static class MailStore
    {
        internal static readonly object Lock = new object();
        internal static readonly NameSpace Session = new NameSpace();
        internal static string Root;
        internal static Explorer Explorer;
        internal static Inspector Inspector;
        internal static ApplicationEvents_11_NewMailEventHandler NewMail;
        internal static ApplicationEvents_11_NewMailExEventHandler NewMailEx;
        internal static ApplicationEvents_11_StartupEventHandler Startup;

        private static readonly Dictionary<string, ItemState> States = new Dictionary<string, ItemState>();
        private static readonly OlDefaultFolders[] Kinds = { OlDefaultFolders.olFolderInbox, OlDefaultFolders.olFolderJunk,
            OlDefaultFolders.olFolderDeletedItems, OlDefaultFolders.olFolderContacts, OlDefaultFolders.olFolderDrafts };
        private static readonly string[] KindNames = { "Inbox", "Junk E-mail", "Deleted Items", "Contacts", "Drafts" };
        private static HashSet<string> _inboxFiles;
        private static Timer _poller;

        internal static void Start()
        {
            lock (Lock)
            {
                if (Root == null)
                {
                    string root = Application.StoreFolder ?? Environment.GetEnvironmentVariable("OUTLOOK_STORE");
                    if (string.IsNullOrEmpty(root))
                        throw new InvalidOperationException("No mail store: set OUTLOOK_STORE or Application.StoreFolder");
                    root = Path.GetFullPath(root);
                    Directory.CreateDirectory(root);
                    string[] stores = SubDirs(root);
                    string first = stores.Length > 0 ? stores[0] : Path.Combine(root, "Personal Folders");
                    foreach (string name in KindNames) Directory.CreateDirectory(Path.Combine(first, name));
                    Root = root;
                }
                if (_poller == null)
                {
                    _inboxFiles = new HashSet<string>(Files(DefaultDir(OlDefaultFolders.olFolderInbox), ".eml"));
                    _poller = new Timer(Poll, null, 1000, Timeout.Infinite);
                }
            }
        }

        internal static void Quit()
        {
            lock (Lock) { if (_poller != null) _poller.Dispose(); _poller = null; }
            if (Inspector != null) Close(Inspector.Window);
            Close(Explorer);
        }

        private static void Close(System.Windows.Forms.Form form)
        {
            try { if (form != null && !form.IsDisposed && form.IsHandleCreated) form.BeginInvoke(new Action(form.Close)); }
            catch (Exception e) { Trace.WriteLine("Outlook stand-in: " + e.Message); }
        }

        internal static Explorer GetExplorer()
        {
            lock (Lock)
            {
                if (Explorer == null || Explorer.IsDisposed) Explorer = new Explorer();
                return Explorer;
            }
        }

        /// <summary>Runs on the explorer's thread when there is one.</summary>
        internal static void OnUi(Action action)
        {
            Explorer e = Explorer;
            if (e != null && !e.IsDisposed && e.IsHandleCreated && e.InvokeRequired) e.Invoke(action);
            else action();
        }

        /// <summary>New .eml files in the Inbox raise NewMail and NewMailEx (on this worker thread).</summary>
        private static void Poll(object unused)
        {
            try
            {
                List<string> fresh = new List<string>();
                lock (Lock)
                {
                    HashSet<string> now = new HashSet<string>(Files(DefaultDir(OlDefaultFolders.olFolderInbox), ".eml"));
                    foreach (string f in now)
                        if (!_inboxFiles.Contains(f))
                        {
                            fresh.Add(f);
                            State(f).Arrived = DateTime.Now;
                        }
                    _inboxFiles = now;
                }
                if (fresh.Count > 0)
                {
                    if (NewMail != null) NewMail();
                    if (NewMailEx != null) NewMailEx(string.Join(",", fresh.Select(EntryID).ToArray()));
                }
            }
            catch (Exception e) { Trace.WriteLine("Outlook stand-in: " + e); }
            lock (Lock)
                if (_poller != null) _poller.Change(1000, Timeout.Infinite);
        }

        internal static void RaiseStartup()
        {
            try { if (Startup != null) Startup(); }
            catch (Exception e) { Trace.WriteLine("Outlook stand-in: Startup handler " + e); }
        }

        internal static string[] SubDirs(string dir)
        {
            return Directory.GetDirectories(dir).Where(d => !Path.GetFileName(d).StartsWith("."))
                .OrderBy(d => d, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        internal static IEnumerable<string> Files(string dir, params string[] extensions)
        {
            return Directory.GetFiles(dir).Where(f => extensions.Contains(Path.GetExtension(f).ToLowerInvariant()));
        }

        internal static string DefaultDir(OlDefaultFolders kind)
        {
            int i = Array.IndexOf(Kinds, kind);
            if (i < 0) throw new ArgumentException("No default folder " + kind);
            return Path.Combine(SubDirs(Root)[0], KindNames[i]);
        }

        /// <summary>The Deleted Items of the item's own store, else of the default store.</summary>
        internal static string TrashFor(string path)
        {
            string trash = Path.Combine(Root, EntryID(path).Split(Path.DirectorySeparatorChar)[0], KindNames[2]);
            return Directory.Exists(trash) ? trash : DefaultDir(OlDefaultFolders.olFolderDeletedItems);
        }

        /// <summary>A path's place under the store folder; the EntryID of an item.</summary>
        internal static string EntryID(string path)
        {
            return Path.GetFullPath(path).Substring(Root.Length).TrimStart(Path.DirectorySeparatorChar);
        }

        /// <summary>Items of a folder, oldest first.</summary>
        internal static List<object> List(string dir)
        {
            return Files(dir, ".eml", ".vcf").OrderBy(Created).ThenBy(f => f, StringComparer.Ordinal)
                .Select(f => f.EndsWith(".vcf", StringComparison.OrdinalIgnoreCase) ? (object)new ContactItem(f) : new MailItem(f))
                .ToList();
        }

        /// <summary>When a file came to its folder: the time the Inbox watch saw it, else the file's own time.</summary>
        internal static DateTime Created(string path)
        {
            ItemState s;
            lock (Lock) States.TryGetValue(path, out s);
            return s != null && s.Arrived.HasValue ? s.Arrived.Value : File.GetCreationTime(path);
        }

        internal static ItemState State(string path)
        {
            lock (Lock)
            {
                ItemState s;
                if (!States.TryGetValue(path, out s)) States[path] = s = new ItemState();
                return s;
            }
        }

        /// <summary>The session state follows a file that was moved or copied (or first saved, with state given).</summary>
        internal static void Moved(string from, string to, bool copy, ItemState state = null)
        {
            lock (Lock)
            {
                if (state == null && States.TryGetValue(from, out state) && copy) state = state.Clone();
                if (!copy && from != null) States.Remove(from);
                if (state != null) States[to] = state;
                if (Path.GetDirectoryName(to) == DefaultDir(OlDefaultFolders.olFolderInbox)) _inboxFiles.Add(to);
            }
        }

        internal static void Forget(string path) { lock (Lock) States.Remove(path); }

        internal static string FreeName(string dir, string name)
        {
            string path = Path.Combine(dir, name);
            for (int n = 2; File.Exists(path); n++)
                path = Path.Combine(dir, Path.GetFileNameWithoutExtension(name) + " (" + n + ")" + Path.GetExtension(name));
            return path;
        }
    }
}
