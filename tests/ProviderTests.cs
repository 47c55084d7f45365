/*
 * Checks the Outlook provider as the add-in uses it: an OutlookSession opened on a scan-state file
 * in this test's temp folder. The tests read folders, messages and contact cards that they write
 * as .eml and .vcf files into the store's directory. The constructor finds that directory by
 * taking the store name from the default inbox's path and joining it to the store folder.
 * StoreFolder is set here only when neither it nor OUTLOOK_STORE is given. Each session comes from
 * Session, which records it so Dispose can close it.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using _veltavo.org.messaging;
using _veltavo.org.messaging.Providers.Outlook;
using Xunit;
using Message = _veltavo.org.messaging.Message;
using OutlookApp = Microsoft.Office.Interop.Outlook.Application;

namespace Tests
{
    // The Outlook provider as the add-in creates it (OutlookSession on a scan-state file), on the
    // Outlook stand-in's store; each test works in folders of its own under the first store.
    public class ProviderTests : IDisposable
    {
        readonly System.Collections.Generic.List<OutlookSession> sessions = new System.Collections.Generic.List<OutlookSession>();
        readonly string id = Guid.NewGuid().ToString("N").Substring(0, 8);
        readonly string temp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "providertests-" + Guid.NewGuid())).FullName;
        readonly string storeDir, store;

        public ProviderTests()
        {
            if (OutlookApp.StoreFolder == null && Environment.GetEnvironmentVariable("OUTLOOK_STORE") == null)
                OutlookApp.StoreFolder = Path.Combine(temp, "store");
            // Example: "\\Store\Inbox" has its last backslash at index 7, so Substring(2, 5) gives
            // "Store".
            string inbox = Session().DefaultFolder.FullName;           // \\Store\Inbox
            store = inbox.Substring(2, inbox.LastIndexOf('\\') - 2);
            storeDir = Path.Combine(OutlookApp.StoreFolder ?? Environment.GetEnvironmentVariable("OUTLOOK_STORE"), store);
        }

        OutlookSession Session(string db = null)
        {
            // Without a name, each session gets a fresh GUID file and so a scan state of its own.
            // Passing the same name lets a later session reopen an earlier one's state.
            var s = new OutlookSession(Path.Combine(temp, db ?? Guid.NewGuid() + ".db"));
            sessions.Add(s);
            return s;
        }

        public void Dispose() { foreach (OutlookSession s in sessions) s.Dispose(); }

        string Drop(string folder, string subject, string from = "Jane Doe <jane@example.org>")
        {
            // The folder is created if missing. The mail carries an X-Test header with the test's
            // id so custom headers can be checked, and the file path is returned for checks on
            // disk.
            string dir = Directory.CreateDirectory(Path.Combine(storeDir, folder)).FullName;
            string file = Path.Combine(dir, Guid.NewGuid() + ".eml");
            File.WriteAllText(file, "From: " + from + "\r\nTo: me@example.org\r\nSubject: " + subject +
                "\r\nX-Test: " + id + "\r\nDate: " + DateTime.Now.ToString("r") + "\r\n\r\nHello there\r\n");
            return file;
        }

        /// <summary>
        /// The callback does nothing, and only the returned list of new messages is used.
        /// </summary>
        IList Scan(Folder f) { return f.scanForNewMessages((name, m) => { }); }

        [Fact]
        public void FoldersAreFoundByPathWithTheDefaultInboxAndTheProfileFolders()
        {
            // The subfolder exists on disk before the session opens, so the session finds it by
            // path.
            Directory.CreateDirectory(Path.Combine(storeDir, "Inbox", "Sub" + id));
            OutlookSession s = Session();
            Folder sub = s["\\\\" + store + "\\Inbox\\Sub" + id];
            Assert.Equal("\\\\" + store + "\\Inbox\\Sub" + id, sub.FullName);
            Assert.Equal("Sub" + id, sub.Name);
            Assert.Equal("Inbox", s.DefaultFolder.Name);
            // The store itself, "\\Store", is listed among the profile folders.
            Assert.Contains(s.getProfileFolders().Cast<Folder>(), f => f.FullName == "\\\\" + store);
        }

        [Fact]
        public void AMessageIsReadThroughOutlookMessage()
        {
            Drop("Read" + id, "Quarterly figures");
            OutlookSession s = Session();
            // Single also checks that the folder holds exactly the one mail dropped into it.
            Message m = s["\\\\" + store + "\\Read" + id].Cast<Message>().Single();
            Assert.Equal("Quarterly figures", m.Subject);
            Assert.Equal("jane@example.org", m.FromAdress);
            // The custom header is found by its lower-case name.
            Assert.Equal(id, m["x-test"]);
            Assert.Contains("Hello there", m.Body);
        }

        [Fact]
        public void ScanReportsOnlyNewerMailAndItsStateSurvivesANewSession()
        {
            string path = "\\\\" + store + "\\Scan" + id;
            Drop("Scan" + id, "first");
            OutlookSession s = Session("scan.db");
            // The first scan reports the existing mail, and a second scan straight after reports
            // nothing.
            Assert.Equal(new[] { "first" }, Scan(s[path]).Cast<Message>().Select(m => m.Subject));
            Assert.Empty(Scan(s[path]));
            // The pause gives the second mail a later time than the last scan.
            Thread.Sleep(50);
            Drop("Scan" + id, "second");
            Assert.Equal(new[] { "second" }, Scan(s[path]).Cast<Message>().Select(m => m.Subject));
            s.Dispose();
            // A new session on the same scan.db finds nothing new, so disposing the first session
            // kept the folder's scan state.
            Assert.Empty(Scan(Session("scan.db")[path]));            // the folder's scan record was kept
        }

        [Fact]
        public void MovingAMessagePutsItsFileInTheTargetFolder()
        {
            string file = Drop("From" + id, "to be moved");
            Directory.CreateDirectory(Path.Combine(storeDir, "To" + id));
            OutlookSession s = Session();
            Message m = s["\\\\" + store + "\\From" + id].Cast<Message>().Single();
            // MoveMessage returns true, the source file is gone, and the target folder holds one
            // .eml.
            Assert.True(m.MoveMessage(s["\\\\" + store + "\\To" + id]));
            Assert.False(File.Exists(file));
            Assert.Single(Directory.GetFiles(Path.Combine(storeDir, "To" + id), "*.eml"));
        }

        [Fact]
        public void ContactAddressesComeFromTheContactsFolder()
        {
            // A vCard in the store's Contacts folder. Its EMAIL line is what getContactsEmails
            // should return.
            File.WriteAllText(Path.Combine(storeDir, "Contacts", id + ".vcf"),
                "BEGIN:VCARD\r\nVERSION:3.0\r\nFN:Bob\r\nEMAIL;TYPE=INTERNET:bob" + id + "@example.org\r\nEND:VCARD\r\n");
            Assert.Contains("bob" + id + "@example.org", Session().getContactsEmails().Cast<string>());
        }

        [Fact]
        public void ASessionStorageThatCannotBeReadFailsTheStart()
        {
            File.WriteAllText(Path.Combine(temp, "broken.db"), "not a storage");
            // A session file holding text that is not valid storage makes the OutlookSession
            // constructor throw.
            Assert.ThrowsAny<Exception>(() => Session("broken.db"));
        }

        // What the provider meets beside what it looks for: a mail among the contacts, a contact card among mail, an
        // empty folder, a null entry in the inbox list.
        void Card(string folder, string name)
        {
            // Writes a vCard whose address is the given name at example.org.
            File.WriteAllText(Path.Combine(storeDir, folder, name + ".vcf"),
                "BEGIN:VCARD\r\nVERSION:3.0\r\nFN:" + name + "\r\nEMAIL;TYPE=INTERNET:" + name + "@example.org\r\nEND:VCARD\r\n");
            Thread.Sleep(50);                                           // items are listed in the order they came
        }

        [Fact]
        public void AContactsFolderHoldingAMailStillGivesTheLaterContacts()
        {
            // Contacts is shared by all tests rather than named by id, so the stray mail is
            // deleted in the finally block. It is written first so the card comes after it.
            string mail = Drop("Contacts", "not a contact");
            Thread.Sleep(50);
            try
            {
                Card("Contacts", "carol" + id);
                Assert.Contains("carol" + id + "@example.org", Session().getContactsEmails().Cast<string>());
            }
            finally { File.Delete(mail); }
        }

        [Fact]
        public void TheInboxThatIsLoggedScansWhenEmptyOrStartingWithAContact()
        {
            Directory.CreateDirectory(Path.Combine(storeDir, "Jane" + id));
            Folder inbox = Session()["\\\\" + store + "\\Jane" + id];
            // The FullName setter renames the folder to an inbox path of the form the scan logs
            // items for.
            inbox.FullName = @"\\Jane Doe\Inbox";                        // the inbox name the scan logs the items of
            Assert.Empty(Scan(inbox));
            // A card, then a mail: the scan reports only the mail.
            Card("Jane" + id, "dave" + id);
            Drop("Jane" + id, "after the card");
            Assert.Equal(new[] { "after the card" }, Scan(inbox).Cast<Message>().Select(m => m.Subject));
        }

        /// <summary>
        /// Folder manager for the tests: isFolderInList always answers false, and getInboxFolders
        /// returns List as given, null entries included.
        /// </summary>
        class Inboxes : IFolderManager
        {
            public IList List;
            public bool isFolderInList(string folder, string list) { return false; }
            public IList getInboxFolders() { return List; }
        }

        [Fact]
        public void TheSessionsScanSkipsANullEntryInTheInboxList()
        {
            Drop("Null" + id, "behind a null entry");
            OutlookSession s = Session();
            // The inbox list starts with a null before the real folder, and the session uses it
            // once Resume starts its background scan.
            s.setSettingManager(new Inboxes { List = new ArrayList { null, s["\\\\" + store + "\\Null" + id] } });
            var found = new ManualResetEventSlim();
            s.OnNewMail += (folder, m) => { if (m.Subject == "behind a null entry") found.Set(); };
            s.Resume();
            // OnNewMail firing for the mail behind the null shows the scan stepped past it. The
            // wait uses the same 120 seconds as Fixture.Patience.
            Assert.True(found.Wait(TimeSpan.FromSeconds(120)));
        }

        static TreeNode Node(TreeNodeCollection nodes, string name)
        {
            // Depth-first search by node text, returning the first match or null.
            return nodes.Cast<TreeNode>().Select(n => n.Text == name ? n : Node(n.Nodes, name)).FirstOrDefault(n => n != null);
        }

        [Fact]
        public void ASelectionWithAContactGivesItsMail()
        {
            Drop("Sel" + id, "selected mail");
            Card("Sel" + id, "erin" + id);
            OutlookSession s = Session();
            var app = new OutlookApp();
            // Disposing the first explorer makes the next ActiveExplorer a new window, which shows
            // the folders created above.
            app.ActiveExplorer().Dispose();                             // a new window, showing today's folders
            using (var explorer = app.ActiveExplorer())
            {
                explorer.Show();
                var tree = (TreeView)Fixture.Field(explorer, "_tree");
                tree.SelectedNode = Node(tree.Nodes, "Sel" + id);
                // Every row in the folder is selected, the contact card's included, yet
                // getSelected returns only the mail.
                foreach (ListViewItem row in ((ListView)Fixture.Field(explorer, "_list")).Items) row.Selected = true;
                Assert.Equal(new[] { "selected mail" }, s.getSelected().Cast<Message>().Select(m => m.Subject));
            }
        }
    }
}
