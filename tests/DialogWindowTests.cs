/*
 * Opens each of the console's dialogs and wizards and checks what it shows and what it changes in
 * the settings, block lists, engine counts, statistics or registry. For a window shown modally, a
 * test first arms Script with the windows it expects, in order. It then calls the console method,
 * which blocks until the window closes, and finally calls the check Script returned. Windows that
 * stay open after their console call returns are read directly. Run wraps every test so the
 * registry values the windows write are put back. The helpers find controls by type and text
 * through a depth-first walk of the control tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using _veltavo.org.messaging;
using renraVia.org.jcCore;
using renraVia.org.jcCore.factory;
using renraVia.org.jcCore.settings;
using renraVia.org.JMController;
using renraVia.org.JMController.blockList;
using Xunit;

namespace Tests
{
    // The dialogs and wizards jcConsole opens, on Fixture.WithConsole's console. Script drives modal windows from
    // a WinForms timer while the caller's ShowDialog runs: each step waits for the window of that title (or
    // class) and acts on it, clicking buttons by their text.
    public class DialogWindowTests : Fixture
    {
        // WithConsole with training making no backup (it asks for a file); after, every value
        // under the program's user and machine registry keys comes back (the windows write properties).
        void Run(Action<jcConsole, JunkMessagesController, Folder> test)
        {
            string name = jcFactory.ApplicationData["REG_KEY"];
            // Both keys are opened writable so the finally block can delete values and write them
            // back.
            var keys = new[] { Registry.CurrentUser.OpenSubKey(name, true), Registry.LocalMachine.OpenSubKey(name, true) };
            // saved is a snapshot, one name-to-value map per key, taken before the console starts.
            var saved = keys.Select(k => k.GetValueNames().ToDictionary(n => n, n => k.GetValue(n))).ToArray();
            try
            {
                WithConsole((con, jmc, cmd, nmm, inbox, junk) =>
                {
                    con.Properties.setProperty(UserProperties.TRAINOPT_MAKEBACKUP, false);
                    test(con, jmc, inbox);
                });
            }
            finally
            {
                for (int i = 0; i < keys.Length; i++)
                {
                    // Values the test added are deleted first. Every saved value is then written
                    // back, which also restores values the test changed or removed.
                    foreach (string n in keys[i].GetValueNames().Except(saved[i].Keys)) keys[i].DeleteValue(n);
                    foreach (var v in saved[i]) keys[i].SetValue(v.Key, v.Value);
                }
            }
        }

        /// <summary>
        /// Depth first: each child, then its descendants, before the next child; the control passed
        /// in is not itself included.
        /// </summary>
        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(All(k)));
        /// <summary>
        /// First throws when no control matches, so a missing button or box fails the step.
        /// </summary>
        static T Find<T>(Control c, string text = null) where T : Control => All(c).OfType<T>().First(k => text == null || k.Text == text);
        /// <summary>
        /// Each button is looked up only after the previous click. When a click moves a wizard to
        /// another page, the next text is therefore found on the new page.
        /// </summary>
        static void Click(Control c, params string[] buttons) { foreach (string b in buttons) Find<Button>(c, b).PerformClick(); }
        static Action<Form> Press(params string[] buttons) => f => Click(f, buttons);
        /// <summary>
        /// LastOrDefault picks the most recently opened visible form with that title or class name,
        /// and gives null when none is showing.
        /// </summary>
        static Form Window(string name) => Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && (f.Text == name || f.GetType().Name == name));
        static IEnumerable<ListViewItem> Rows(Control c) => Find<ListView>(c).Items.Cast<ListViewItem>();
        /// <summary>
        /// Returns the second column of the row whose first column is the given name; First throws
        /// when that row is absent.
        /// </summary>
        static string Cell(Form f, string row) => Rows(f).First(i => i.Text == row).SubItems[1].Text;
        static IEnumerable<string> Names(FolderList list) => list.GetFolders().Cast<Folder>().Select(x => x.FullName);

        // The returned check fails on a step's error or on a step never reached; an error, or Patience seconds without the
        // check, cancels the modal windows.
        static Action Script(params (string window, Action<Form> act)[] steps)
        {
            int next = 0;
            Exception error = null;
            // The deadline is set once, when Script is called, so Patience covers the whole series
            // of steps, not each step.
            DateTime until = DateTime.Now.AddSeconds(Patience);
            var timer = new Timer { Interval = 50 };
            // Setting DialogResult closes each modal form and lets the ShowDialog call blocked on
            // it return.
            Action cancel = () => { foreach (Form m in Application.OpenForms.Cast<Form>().Where(m => m.Modal).ToList()) m.DialogResult = DialogResult.Cancel; };
            timer.Tick += (o, e) =>
            {
                // Only the next step's window is looked for, so steps run strictly in order; a
                // later step's window that shows up early is ignored.
                Form f = next < steps.Length ? Window(steps[next].window) : null;
                if (DateTime.Now > until) { timer.Stop(); cancel(); }
                else if (f != null)
                {
                    // next moves on before the action runs, so a window that stays open is not
                    // acted on twice for the same step.
                    var step = steps[next++];
                    // With BeginInvoke the tick returns at once. When an action opens another
                    // modal window, the timer keeps ticking inside that window's loop, and actions
                    // posted this way run in step order.
                    f.BeginInvoke(new MethodInvoker(() => { try { step.act(f); } catch (Exception ex) { error = ex; cancel(); } }));
                }
            };
            timer.Start();
            return () =>
            {
                timer.Stop();
                // next has already moved past the failing step, so the number reported is at least
                // that step's one-based position.
                if (error != null) throw new Exception("step " + next, error);
                Assert.True(next == steps.Length, steps.Length > next ? steps[next].window + " never came" : "");
            };
        }

        // Answers the stand-in's "Select Folder" dialog (Session.pick) with that folder.
        Action<Form> Pick(Folder folder) => f =>
        {
            // nodes is declared before it is assigned so the lambda can call itself on each node's
            // children.
            Func<TreeNodeCollection, IEnumerable<TreeNode>> nodes = null;
            nodes = ns => ns.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(nodes(n.Nodes)));
            var tree = Find<TreeView>(f);
            // Node tags hold directory paths; comparing full paths matches the folder's directory
            // however the path is written.
            tree.SelectedNode = nodes(tree.Nodes).First(n => Path.GetFullPath(DirOf(folder)) == Path.GetFullPath((string)n.Tag));
            f.DialogResult = DialogResult.OK;
        };

        // Answers Mono's file dialog: types the path and presses Open or Save.
        static Action<Form> Choose(string path) => f =>
        {
            // Only a plain ComboBox in DropDown style qualifies, so combo boxes of derived classes
            // in the dialog are passed over.
            All(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            All(f).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
        };

        [Fact]
        public void AboutShowsNameAndVersionAndOkCloses() => Run((con, jmc, inbox) =>
        {
            string text = null;
            // Script is armed before showAbout shows the window modally. The step gathers the text
            // of every control, then OK closes the window.
            var check = Script(("About", f => { text = string.Join("\n", All(f).Select(c => c.Text)); Click(f, "OK"); }));
            con.showAbout();   // the address link starts the web browser: not clicked
            check();
            Assert.Contains(jcFactory.ApplicationData["NAME"], text);
            Assert.Contains(jcFactory.VERSION.ToString(), text);
        });

        [Fact]
        public void FeatureConsoleListsTheLoadedFeatures() => Run((con, jmc, inbox) =>
        {
            // The features are loaded from features.dat in the test's base directory before the
            // console is shown.
            jmc.loadFeatures(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "features.dat"));
            con.showFeatureConsole();
            var m = jmc.getAllFeatureClassifyers();
            Assert.True(m.Count > 0);
            // showFeatureConsole returns with its form still open, and the form's rows must name
            // every loaded classifier in the same order.
            Assert.Equal(Enumerable.Range(0, m.Count).Select(i => m[i].Name), Rows(Window("FeatureClassifyerForm")).Select(r => r.Text));
        });

        [Fact]
        public void TestConsoleClassifiesTypedMailAndShowsTheAnalysis() => Run((con, jmc, inbox) =>
        {
            con.showTestConsole();
            Form console = Window("AITestConsole");
            // The first two text boxes in control-tree order take the subject and the body.
            var boxes = All(console).OfType<TextBox>().ToList();
            boxes[0].Text = JunkSubject;
            boxes[1].Text = JunkBody;
            Click(console, "Classify");
            // Classify returns with the analysis form open, so it is read directly rather than
            // through Script.
            Form analysis = Window("ClassifyerForm");
            string info = string.Join("\n", All(analysis).OfType<Label>().Select(l => l.Text));
            Assert.Contains("Subject: " + JunkSubject, info);
            // The labels are joined with newlines, so a match needs a whole class name followed by
            // the end of its line.
            Assert.Contains(new[] { MessageClass.Junk, MessageClass.PossibleJunk }, c => info.Contains("Class: " + c + "\n"));
            // Tokens are lowercased so the checks do not depend on how the analysis cases them.
            var tokens = Rows(analysis).Select(i => i.Text.ToLower()).ToList();
            Assert.Contains(tokens, t => t.Contains("casino"));   // from the subject
            Assert.Contains(tokens, t => t.Contains("money"));   // from the body
        });

        [Fact]
        public void TestConsoleProofListsJunkFiledAsGood() => Run((con, jmc, inbox) =>
        {
            Folder review = NewFolder("Review"), good = NewFolder("Good");
            Drop(good, "offers@shop.example", JunkSubject, JunkBody);
            Drop(good, "colleague@example.org", Good[0][0], Good[0][1]);
            settings.Current[Settings.GOOD].clear();
            settings.Current[Settings.GOOD].addFolder(good);
            con.showTestConsole();
            Form console = Window("AITestConsole");
            var check = Script(("Select Folder", Pick(review)));   // the run asks where to copy findings
            Click(console, "Start proof");
            // The proof goes on after the click returns; the test polls until a label in the
            // console starts with Finished.
            Wait(() => All(console).Any(c => c is Label && c.Text.StartsWith("Finished")), "the proof run");
            check();
            var rows = Rows(console).ToList();
            // In the console's result rows, the first column holds the verdict and the fourth
            // holds the subject.
            Assert.Contains(rows, r => r.SubItems[3].Text == JunkSubject && (r.Text == "Wrongly classified" || r.Text == "Possibly junk"));
            Assert.DoesNotContain(rows, r => r.SubItems[3].Text == Good[0][0]);
        });

        [Fact]
        public void DatabaseInfoBacksUpRebuildsAndChangesTheDatabase() => Run((con, jmc, inbox) =>
        {
            string backup = Path.Combine(dir, "backup.jcdb"), other = Path.Combine(dir, "other.jcdb");
            string goodBefore = null, goodAfter = null, path = null;
            // The steps back up to backup.jcdb, rebuild after confirming, then switch to
            // other.jcdb. Between them, the good count read before and after the rebuild goes from
            // the trained 3 to 0.
            var check = Script(
                ("Database Information", f => { goodBefore = Cell(f, "GOODMESSAGES"); Click(f, "Back up"); }),
                ("Backup RenraVia database", Choose(backup)),
                ("MessageBoxForm", Press("OK")),   // "backed up"
                ("Database Information", Press("Rebuild...")),
                ("MessageBoxForm", Press("Yes")),   // "Do you really want to rebuild"
                ("Database Information", f => { goodAfter = Cell(f, "GOODMESSAGES"); Click(f, "Change..."); }),
                ("Open Database", f => { Find<ComboBox>(f).SelectedItem = "RENRAVIA"; Click(f, "OK"); }),
                ("Open RenraVia database", Choose(other)),
                ("Database Information", f => { path = Cell(f, "DBPATH"); Click(f, "Close"); }));
            con.showDatabaseInfo();
            check();
            Assert.Equal("3", goodBefore);
            Assert.True(File.Exists(backup));
            Assert.Equal("0", goodAfter);
            // DBPATH shows the file chosen in the last file dialog.
            Assert.Equal(Path.GetFullPath(other), Path.GetFullPath(path));
        });

        [Fact]
        public void ACancelledDatabaseChangeKeepsTheDatabaseAndTheFilterRunning() => Run((con, jmc, inbox) =>
        {
            // DatabaseInstance identifies the open database; it must be the same after the file
            // dialog is cancelled.
            string before = jmc.DatabaseInstance;
            var check = Script(
                ("Database Information", Press("Change...")),
                ("Open Database", f => { Find<ComboBox>(f).SelectedItem = "RENRAVIA"; Click(f, "OK"); }),
                ("Open RenraVia database", Press("Cancel")),
                ("MessageBoxForm", Press("OK")),   // "The database was not changed."
                ("Database Information", Press("Close")));
            con.showDatabaseInfo();
            check();
            Assert.Equal(before, jmc.DatabaseInstance);
            Drop(inbox, "colleague@example.org", Good[0][0], Good[0][1]);
            con.CheckNewMessages();
            // The filter must still handle new mail after the cancelled change, so handled reaches
            // 1.
            Wait(() => handled == 1, "the new mail");
        });

        [Fact]
        public void StatisticsShowTheNewMailAndResetClearsIt() => Run((con, jmc, inbox) =>
        {
            float start = con.StatisticManager.search(1).Count;   // the statistics file outlives each console
            Drop(inbox, "colleague@example.org", Good[0][0], Good[0][1]);
            Drop(inbox, "offers@shop.example", JunkSubject, JunkBody);
            con.CheckNewMessages();
            // Two mails were dropped, so the last day's count must rise by exactly two.
            Wait(() => con.StatisticManager.search(1).Count == start + 2, "the new mail");
            string before = null, after = null, total = null, totalAfter = null;
            var check = Script(("Statistics", f =>
            {
                before = Cell(f, "Last day"); total = Cell(f, "Database total");
                Click(f, "Reset");
                after = Cell(f, "Last day"); totalAfter = Cell(f, "Database total");
                Click(f, "Close");
            }));
            con.ShowStatistics();
            check();
            // start is a float, and its ToString for a whole number has no fraction, so it can
            // match the cell text.
            Assert.Equal((start + 2).ToString(), before);
            Assert.Equal("0", after);
            Assert.Equal(total, totalAfter);   // Reset keeps the all-time totals
        });

        [Fact]
        public void SettingsEditCopiesThatReplaceTheConsolesOnOk() => Run((con, jmc, inbox) =>
        {
            Folder good = NewFolder("Good");
            // The block-list manager is read through its private field. white and black keep the
            // list objects in use before the dialog opens.
            var lists = (BlockListManager)Field(con, "_blockListManager");
            // original keeps the settings object in use before the dialog opens.
            Settings original = settings.Current;
            BlockList white = lists.White, black = lists.Black;
            Action<Form, int, string> addSender = (f, tab, address) =>
            {
                var tabs = Find<TabControl>(f);
                tabs.SelectedIndex = tab;   // hidden buttons do not click
                Find<TextBox>(tabs.SelectedTab).Text = address;
                Click(tabs.SelectedTab, "Add");
            };
            var check = Script(
                ("Settings", f =>
                {
                    Find<ComboBox>(f).SelectedIndex = 2;   // good training folders
                    Find<ListBox>(f).SelectedIndex = 0;
                    // Remove drops the first good folder, then Add... opens the folder picker that
                    // the next step answers.
                    Click(f, "Remove", "Add...");
                }),
                ("Select Folder", Pick(good)),
                ("Settings", f =>
                {
                    addSender(f, 2, "pat@example.org");   // trusted senders
                    addSender(f, 3, "offers@shop.example");   // blocked senders
                    Find<TabControl>(f).SelectedIndex = 1;
                    Find<CheckBox>(f, "Show the new-mail alert").Checked = true;
                    Click(f, "OK");
                }));
            con.showSettings();
            check();
            // On OK, settings.Current and the manager's lists are new objects holding the edits,
            // while original, white and black from before the dialog stay unchanged.
            Assert.Equal(new[] { good.FullName }, Names(settings.Current[Settings.GOOD]));
            Assert.Equal(new[] { inbox.FullName }, Names(original[Settings.GOOD]));
            Assert.Contains("pat@example.org", lists.White.Items.Cast<string>());
            Assert.Contains("offers@shop.example", lists.Black.Items.Cast<string>());
            Assert.DoesNotContain("pat@example.org", white.Items.Cast<string>());
            Assert.DoesNotContain("offers@shop.example", black.Items.Cast<string>());
            Assert.True(con.Properties.AsBool(UserProperties.POP_NEWMAIL));
        });

        [Fact]
        public void SetupWizardTakesTheFoldersTrainsAndMarksTheMachineInstalled() => Run((con, jmc, inbox) =>
        {
            Folder second = NewFolder("Inbox2");
            Drop(inbox, "colleague@example.org", "Budget review", "The budget review for the project is on Monday.");
            // IsINSTALLED is cleared first, so the true value asserted below comes from the
            // finished wizard.
            con.PropertiesLocalMachine.setProperty(UserProperties.IsINSTALLED, false);
            // good is read before the wizard. The mail dropped in the inbox, which these tests'
            // settings also list as a good training folder, should raise it by one.
            int good = jmc.GoodMessagesCount;
            var check = Script(
                ("ConfigWizard", Press("Next", "Add...")),   // welcome; working folders: add an inbox
                ("Select Folder", Pick(second)),
                ("ConfigWizard", Press("Next", "Choose database...")),
                ("Open Database", Press("Cancel")),
                ("ConfigWizard", Press("Next", "Next", "Next", "Next", "Next", "Finish")));   // training folders, summary (trains), end
            con.showCongigWizard();
            check();
            Assert.True(con.PropertiesLocalMachine.AsBool(UserProperties.IsINSTALLED));
            Assert.Equal(new[] { inbox.FullName, second.FullName }, Names(settings.Current[Settings.INBOXES]));
            Assert.Equal(good + 1, jmc.GoodMessagesCount);
        });

        [Fact]
        public void LearningWizardTrainsOverTheFoldersChosenOnItsPages() => Run((con, jmc, inbox) =>
        {
            Folder good = NewFolder("Good");
            Drop(good, "colleague@example.org", "Budget review", "The budget review for the project is on Monday.");
            // count is taken before the wizard so that the one mail dropped in Good shows as count
            // + 1.
            int count = jmc.GoodMessagesCount;
            string summary = null;
            var check = Script(
                ("LearnWizard", f => { Click(f, "Next"); Find<ListBox>(f).SelectedIndex = 0; Click(f, "Remove", "Add..."); }),
                ("Select Folder", Pick(good)),
                ("LearnWizard", f =>
                {
                    Click(f, "Next", "Next");
                    summary = All(f).OfType<Label>().First(l => l.Text.StartsWith("Good mail:")).Text;
                    Click(f, "Finish");
                }));
            con.showLearningWizard();
            check();
            // The summary page's label must name the folder chosen on the earlier page.
            Assert.Contains(good.FullName, summary);
            Assert.Equal(new[] { good.FullName }, Names(settings.Current[Settings.GOOD]));
            Wait(() => Window("LearnProgress") == null, "the training");   // it closes after the console's finish
            Assert.Equal(count + 1, jmc.GoodMessagesCount);
        });
    }
}
