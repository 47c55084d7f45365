// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): the explorer window (a
// WinForms Form the host shows: folder tree, mail list, "Menu Bar" and "Standard" command bars), the
// inspector window, the selection and the folder picker.
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
    public class Explorer : Form
    {
        /// <summary>Control Id of the Tools popup on the "Menu Bar".</summary>
        internal const int ToolsMenuId = 30007;
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
        private readonly CommandBars _bars;
        private readonly Timer _sync = new Timer { Interval = 1000 };
        private MAPIFolder _current;
        private volatile object[] _selection = new object[0];
        private string _dirs, _files;   // what the tree and the list were last built from
        private bool _building, _filling;

        public event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
        public event ExplorerEvents_10_BeforeFolderSwitchEventHandler BeforeFolderSwitch;
        public event ExplorerEvents_10_FolderSwitchEventHandler FolderSwitch;
        // Never raised here (the window has no copy, cut, paste or move).
        public event ExplorerEvents_10_BeforeItemCopyEventHandler BeforeItemCopy;
        public event ExplorerEvents_10_BeforeItemCutEventHandler BeforeItemCut;
        public event ExplorerEvents_10_BeforeItemPasteEventHandler BeforeItemPaste;
        public event ExplorerEvents_10_BeforeMoveEventHandler BeforeMove;

        internal Explorer()
        {
            Text = "Outlook - " + MailStore.Root;
            ClientSize = new Size(900, 560);
            MenuStrip menu = new MenuStrip();
            ToolStrip standard = new ToolStrip();
            CommandBar menuBar = new CommandBar("Menu Bar", menu);
            // The Menu Bar gets one built-in control, the Tools popup, and the Standard bar starts
            // empty, while Outlook's bars come with many built-in menus and buttons.
            menuBar.Controls.Insert(MsoControlType.msoControlPopup, ToolsMenuId, "&Tools", true, 1);
            _bars = new CommandBars(menuBar, new CommandBar("Standard", standard));

            _list.Columns.Add("From", 170);
            _list.Columns.Add("Subject", 300);
            _list.Columns.Add("Received", 130);
            _list.Columns.Add("Size", 60);
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Size = ClientSize };
            split.SplitterDistance = 220;
            split.Panel1.Controls.Add(_tree);
            split.Panel2.Controls.Add(_list);
            Controls.Add(split);
            Controls.Add(standard);
            Controls.Add(menu);
            MainMenuStrip = menu;

            _current = new MAPIFolder(MailStore.DefaultDir(OlDefaultFolders.olFolderInbox));
            Sync();
            _tree.BeforeSelect += delegate (object s, TreeViewCancelEventArgs e)
            {
                bool cancel = false;
                ExplorerEvents_10_BeforeFolderSwitchEventHandler h = BeforeFolderSwitch;
                if (!_building && h != null && (string)e.Node.Tag != _current.Dir) h(new MAPIFolder((string)e.Node.Tag), ref cancel);
                e.Cancel = cancel;
            };
            _tree.AfterSelect += delegate (object s, TreeViewEventArgs e)
            {
                if (_building || (string)e.Node.Tag == _current.Dir) return;
                _current = new MAPIFolder((string)e.Node.Tag);
                Fill();
                if (FolderSwitch != null) FolderSwitch();
            };
            _list.SelectedIndexChanged += delegate { if (!_filling) Selected(); };
            _list.DoubleClick += delegate
            {
                // Only mail rows open on a double click; a contact row does nothing, where Outlook
                // would open the contact.
                if (_list.SelectedItems.Count > 0 && _list.SelectedItems[0].Tag is MailItem)
                    ((MailItem)_list.SelectedItems[0].Tag).Display(false);
            };
            Shown += delegate { MailStore.RaiseStartup(); };
            _sync.Tick += delegate { Sync(); };
            _sync.Start();
            FormClosed += delegate { _sync.Stop(); };
        }

        /// <summary>The selected rows of the mail list.</summary>
        public Selection Selection { get { return new Selection(_selection); } }
        public MAPIFolder CurrentFolder { get { return _current; } }
        public CommandBars CommandBars { get { return _bars; } }

        /// <summary>Rebuilds the tree and the list when folders, files or read states changed.</summary>
        private void Sync()
        {
            try
            {
                if (!Directory.Exists(_current.Dir)) _current = new MAPIFolder(MailStore.DefaultDir(OlDefaultFolders.olFolderInbox));
                string dirs = string.Join("\n", Directory.GetDirectories(MailStore.Root, "*", SearchOption.AllDirectories));
                if (dirs != _dirs)
                {
                    _dirs = dirs;
                    _building = true;
                    _tree.BeginUpdate();
                    _tree.Nodes.Clear();
                    AddNodes(_tree.Nodes, MailStore.Root);
                    _tree.ExpandAll();
                    _tree.SelectedNode = FindNode(_tree.Nodes, _current.Dir);
                    _tree.EndUpdate();
                    _building = false;
                }
                if (Listing() != _files) Fill();
            }
            catch (Exception e) { System.Diagnostics.Trace.WriteLine("Outlook stand-in: " + e); }
            finally { _building = false; }
        }

        private void Fill()
        {
            string[] selected = _selection.OfType<MailItem>().Select(m => m.EntryID).ToArray();
            Items items = _current.Items;
            items.Sort("ReceivedTime", true);
            _filling = true;
            _list.BeginUpdate();
            _list.Items.Clear();
            foreach (object o in items)
            {
                MailItem m = o as MailItem;
                ListViewItem row = m != null
                    ? new ListViewItem(new[] { m.SenderName, m.Subject, m.ReceivedTime.ToString("g"), (m.Size + 1023) / 1024 + " KB" })
                    : new ListViewItem(new[] { ((ContactItem)o).Email1Address ?? "", "", "", "" });
                row.Tag = o;
                if (m != null && m.UnRead) row.Font = new Font(_list.Font, FontStyle.Bold);
                _list.Items.Add(row);
                if (m != null) row.Selected = selected.Contains(m.EntryID);
            }
            _list.EndUpdate();
            _filling = false;
            _files = Listing();
            if (!selected.SequenceEqual(_list.SelectedItems.Cast<ListViewItem>().Select(r => r.Tag).OfType<MailItem>().Select(m => m.EntryID))) Selected();
            else _selection = _list.SelectedItems.Cast<ListViewItem>().Select(r => r.Tag).ToArray();
        }

        private void Selected()
        {
            _selection = _list.SelectedItems.Cast<ListViewItem>().Select(r => r.Tag).ToArray();
            if (SelectionChange != null) SelectionChange();
        }

        private string Listing()
        {
            StringBuilder files = new StringBuilder(_current.Dir);
            foreach (string f in MailStore.Files(_current.Dir, ".eml", ".vcf"))
                files.Append('\n').Append(f).Append(MailStore.State(f).UnRead);
            return files.ToString();
        }

        internal static void AddNodes(TreeNodeCollection nodes, string dir)
        {
            foreach (string d in MailStore.SubDirs(dir))
            {
                TreeNode n = nodes.Add(Path.GetFileName(d));
                n.Tag = d;
                AddNodes(n.Nodes, d);
            }
        }

        private static TreeNode FindNode(TreeNodeCollection nodes, string dir)
        {
            foreach (TreeNode n in nodes)
            {
                TreeNode found = (string)n.Tag == dir ? n : FindNode(n.Nodes, dir);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>A folder-tree dialog; null on cancel.</summary>
        internal static MAPIFolder PickFolder()
        {
            MAPIFolder picked = null;
            MailStore.OnUi(delegate
            {
                using (Form f = new Form { Text = "Select Folder", ClientSize = new Size(320, 400), StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false })
                {
                    TreeView tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
                    AddNodes(tree.Nodes, MailStore.Root);
                    tree.ExpandAll();
                    string chosen = null;
                    tree.AfterSelect += delegate (object s, TreeViewEventArgs e) { chosen = (string)e.Node.Tag; };
                    FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
                    Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                    Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                    buttons.Controls.Add(cancel);
                    buttons.Controls.Add(ok);
                    f.Controls.Add(tree);
                    f.Controls.Add(buttons);
                    f.AcceptButton = ok;
                    f.CancelButton = cancel;
                    if (f.ShowDialog() == DialogResult.OK && chosen != null) picked = new MAPIFolder(chosen);
                }
            });
            return picked;
        }
    }

    /// <summary>
    /// Only Count and enumeration are offered; Outlook's Selection also has a 1-based Item indexer.
    /// </summary>
    public class Selection : IEnumerable
    {
        private readonly object[] _items;
        internal Selection(object[] items) { _items = items; }
        public int Count { get { return _items.Length; } }
        public IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
    }

    /// <summary>A window showing one mail.</summary>
    public class Inspector
    {
        internal readonly Form Window;
        private readonly MailItem _item;

        private Inspector(MailItem mail)
        {
            _item = mail;
            Window = new Form { Text = mail.Subject, ClientSize = new Size(640, 480) };
            TextBox head = new TextBox { Dock = DockStyle.Top, Multiline = true, ReadOnly = true, Height = 90 };
            head.Text = "From: " + mail.From + "\r\nTo: " + mail.To + "\r\nCc: " + mail.CC + "\r\nSubject: " + mail.Subject
                + "\r\nReceived: " + mail.ReceivedTime.ToString("f");
            // The body is the plain-text Body in a read-only box; Outlook's inspector shows HTML
            // or RTF mail formatted.
            TextBox body = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both };
            body.Text = Regex.Replace(mail.Body, @"\r?\n", "\r\n");
            Window.Controls.Add(body);
            Window.Controls.Add(head);
        }

        public object CurrentItem { get { return _item; } }

        internal static void Show(MailItem mail, bool modal)
        {
            MailStore.OnUi(delegate
            {
                Inspector i = new Inspector(mail);
                MailStore.Inspector = i;
                i.Window.FormClosed += delegate { if (MailStore.Inspector == i) MailStore.Inspector = null; };
                if (modal) i.Window.ShowDialog();
                else i.Window.Show();
            });
        }
    }
}
