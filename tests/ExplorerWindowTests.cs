/*
 * Drives the inbox explorer, the new-mail alert and the learning progress window inside a running
 * console that WithConsole provides, handing each fact con, jmc, cmd, nmm, inbox and junk. Mail is
 * dropped into folders, the console scans and opens the explorer, and tools are fired by invoking
 * the toolbar manager's non-public OnToolClick with the tool of a given key. Rows are the
 * explorer's list view items, each tagged with its ClassifiedMessage, so subject, message, group
 * and image indexes are checked after each click. Modal boxes are answered by a timer that sets
 * the DialogResult of the box with a given title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using _veltavo.org.messaging;
using _veltavo.org.messaging.Forms;
using _veltavo.org.util;
using renraVia.org.jcCore;
using renraVia.org.jcCore.messaging;
using renraVia.org.jcCore.settings;
using renraVia.org.jcCore.UI;
using renraVia.org.jcCore.UI.Admin;
using renraVia.org.jcCore.UI.Training;
using renraVia.org.JMController;
using renraVia.org.JMController.blockList;
using renraVia.org.JMController.database;
using Xunit;
using Message = _veltavo.org.messaging.Message;

namespace Tests
{
    // The inbox explorer, the new-mail alert and the training progress as jcConsole and UIManager open them; a tool
    // is clicked as the Infragistics stand-in raises ToolClick. Not here: the keys that only open another dialog
    // (Configuration, Learn, ConfigurationWizard, DatabaseInfo, Statistics, About, FeatureConsole, TestConsole),
    // GoToRenraVia (starts the browser) and NewVersion (the updater's check, UpdateTests).
    public class ExplorerWindowTests : Fixture
    {
        /// <summary>
        /// Two senders: one for good mail, and one for junk-like mail.
        /// </summary>
        const string Sender = "pat@example.org", Spammer = "offers@shop.example";
        /// <summary>
        /// Subject of the first good sample; rows are looked up by subject, so it must be unique
        /// among the dropped mail.
        /// </summary>
        static readonly string Mine = Good[0][0];

        /// <summary>
        /// The explorer is read from the console's UI manager, so it is the same instance the
        /// console shows.
        /// </summary>
        static NewMailExplorerForm Explorer(jcConsole con) { return (NewMailExplorerForm)Field(Field(con, "_UIManager"), "_inboxExplorer"); }
        static IEnumerable<ListViewItem> Rows(Form f) { return ((ListView)Field(f, "listView1")).Items.Cast<ListViewItem>(); }
        static string Subject(ListViewItem i) { return ((ClassifiedMessage)i.Tag).Subject; }
        static Message MailOf(ListViewItem i) { return ((ClassifiedMessage)i.Tag).Message; }
        /// <summary>
        /// Single throws unless exactly one row has that subject.
        /// </summary>
        static ListViewItem Row(Form f, string subject) { return Rows(f).Single(i => Subject(i) == subject); }

        // The console scans the inbox and opens the explorer, listing the mail found once it is all processed.
        NewMailExplorerForm Open(jcConsole con, int rows)
        {
            con.CheckNewMessages();
            con.showInboxExplorer();
            NewMailExplorerForm f = Explorer(con);
            // Waits until the handled count and the row count both equal the expected number, so
            // no row is still on its way.
            Wait(() => handled == rows && Rows(f).Count() == rows, rows + " rows");   // handled: learned and moved
            Assert.True(f.Visible);
            return f;
        }

        // Selects only the row with that subject (if given) and clicks the tool with that key.
        static void Click(NewMailExplorerForm f, string key, string subject = null)
        {
            // Every row is set, the matching one selected and all others cleared, so the tool acts
            // on that row only.
            if (subject != null)
                foreach (ListViewItem i in Rows(f)) i.Selected = Subject(i) == subject;
            var manager = (UltraToolbarsManager)Field(f, "ultraToolbarsManager");
            // OnToolClick is not public, so reflection raises it with the tool whose Key matches;
            // First throws when no tool has that key.
            typeof(UltraToolbarsManager).GetMethod("OnToolClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(manager, new object[] { manager.Tools.First(t => t.Key == key) });
        }

        // Answers the next modal box with that title.
        static void Answer(string title, DialogResult result)
        {
            // Must be started before the action that opens the box, because the box blocks the
            // caller; the box's own message loop delivers the tick, and setting DialogResult
            // closes it.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (o, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Text == title && x.Visible);
                if (box != null) { timer.Stop(); box.DialogResult = result; }
            };
            timer.Start();
        }

        [Fact]
        public void ExplorerListsNewMailByClassAndCloseOnlyHidesIt() => WithConsole((con, jmc, cmd, nmm, inbox, junk) =>
        {
            Drop(inbox, Sender, Mine, Good[0][1]);
            Drop(inbox, Spammer, JunkSubject, JunkBody);
            NewMailExplorerForm f = Open(con, 2);
            // Good mail lands in the Good group, while junk may land in Junk or PossibleJunk.
            Assert.Equal("Good", Row(f, Mine).Group.Name);
            Assert.Contains(Row(f, JunkSubject).Group.Name, new[] { "Junk", "PossibleJunk" });
            // Close hides the form but keeps it, so showInboxExplorer shows the same instance
            // again.
            Click(f, "Close");
            Assert.False(f.Visible);
            Assert.False(f.IsDisposed);
            con.showInboxExplorer();
            Assert.True(f.Visible);
            // OnFormClosing is raised directly with an application-exit reason, and Cancel must
            // stay false.
            var exit = new FormClosingEventArgs(CloseReason.ApplicationExitCall, false);
            typeof(Form).GetMethod("OnFormClosing", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { exit });
            Assert.False(exit.Cancel);                          // an exit is not held up
        });

        [Fact]
        public void DeleteJunkLearnsBlocksAndMovesTheMailToTheJunkFolder() => WithConsole((con, jmc, cmd, nmm, inbox, junk) =>
        {
            Drop(inbox, Sender, Mine, Good[0][1]);
            NewMailExplorerForm f = Open(con, 1);
            // DeleteJunk on good mail learns it as bad, moves it to the junk folder, and regroups
            // its row to Junk with state image 3.
            Click(f, "DeleteJunk", Mine);
            ListViewItem row = Row(f, Mine);
            Assert.Equal(mood.Bad, jmc.IsMessageTrained(MailOf(row)));
            Assert.True(Holds(junk, Mine));
            Assert.Equal("Junk", row.Group.Name);
            Assert.Equal(3, row.StateImageIndex);             // blocked sender
        });

        [Fact]
        public void NotJunkLearnsGoodMovesBackToTheInboxAndTrustsTheSenderOnYes() => WithConsole((con, jmc, cmd, nmm, inbox, junk) =>
        {
            Drop(inbox, Spammer, JunkSubject, JunkBody);
            NewMailExplorerForm f = Open(con, 1);
            // The scan has already moved the junk mail to the junk folder before NotJunk is
            // clicked.
            Assert.True(Holds(junk, JunkSubject));
            Answer("RenraVia Contacts", DialogResult.Yes);    // "add to your trusted contacts?"
            // Answer was set up before this click because the question it raises is modal.
            Click(f, "NotJunk", JunkSubject);
            ListViewItem row = Row(f, JunkSubject);
            Assert.Equal(mood.Good, jmc.IsMessageTrained(MailOf(row)));
            Assert.True(Holds(inbox, JunkSubject));
            Assert.Equal("Good", row.Group.Name);
            Assert.Equal(4, row.StateImageIndex);             // trusted sender
        });

        [Fact]
        public void DeleteOnlyDeletesTheMailAndItsRowWithoutLearning() => WithConsole((con, jmc, cmd, nmm, inbox, junk) =>
        {
            Drop(inbox, Sender, Mine, Good[0][1]);
            Drop(inbox, Sender, Good[1][0], Good[1][1]);
            NewMailExplorerForm f = Open(con, 2);
            // Counts taken before the click; DeleteOnly must leave both unchanged.
            int good = jmc.GoodMessagesCount, bad = jmc.JunkMessagesCount;
            Click(f, "DeleteOnly", Mine);
            // Only the second mail's row remains.
            Assert.Equal(new[] { Good[1][0] }, Rows(f).Select(Subject));
            Assert.False(Holds(inbox, Mine));
            Assert.Equal(good, jmc.GoodMessagesCount);
            Assert.Equal(bad, jmc.JunkMessagesCount);
        });

        [Fact]
        public void BlockingThenTrustingASenderMovesItBetweenTheLists() => WithConsole((con, jmc, cmd, nmm, inbox, junk) =>
        {
            Drop(inbox, Sender, Mine, Good[0][1]);
            NewMailExplorerForm f = Open(con, 1);
            ListViewItem row = Row(f, Mine);
            // The console's block-list manager, read so that both lists can be checked directly.
            var lists = (BlockListManager)Field(con, "_blockListManager");
            // The message is taken before the clicks and used to test list membership.
            Message m = MailOf(row);
            Click(f, "BlockSender", Mine);
            Assert.True(lists.Black.isEnlisted(m));
            Assert.Equal("Junk", row.Group.Name);
            Assert.Equal(3, row.StateImageIndex);
            // Trusting a blocked sender adds it to the white list and removes it from the black
            // list; the row moves to Good with state image 4.
            Click(f, "TrustSender", Mine);
            Assert.True(lists.White.isEnlisted(m));
            Assert.False(lists.Black.isEnlisted(m));
            Assert.Equal("Good", row.Group.Name);
            Assert.Equal(4, row.StateImageIndex);
        });

        [Fact]
        public void ClearJunkKeepsOtherRowsAndClearAllEmptiesTheListLeavingTheMail() => WithConsole((con, jmc, cmd, nmm, inbox, junk) =>
        {
            Drop(inbox, Sender, Mine, Good[0][1]);
            Drop(inbox, Spammer, JunkSubject, JunkBody);
            NewMailExplorerForm f = Open(con, 2);
            // ClearJunk removes only the junk row, and ClearAll then removes the rest.
            Click(f, "ClearJunk");
            Assert.Equal(new[] { Mine }, Rows(f).Select(Subject));
            // Both clears touch rows only: the mail stays in the inbox and junk folders.
            Click(f, "ClearAll");
            Assert.Empty(Rows(f));
            Assert.True(Holds(inbox, Mine));
            Assert.True(Holds(junk, JunkSubject));
        });

        [Fact]
        public void ReadingPaneToolsTurnTheSplitterAndResetWindowsRestoresTheDefault() => WithConsole((con, jmc, cmd, nmm, inbox, junk) =>
        {
            // Opened with no mail, since only the layout is under test.
            NewMailExplorerForm f = Open(con, 0);
            var split = (SplitContainer)Field(f, "splitContainer1");
            Click(f, "Horizontal");
            Assert.Equal(Orientation.Horizontal, split.Orientation);
            Click(f, "Close");                                // saves the layout
            con.showInboxExplorer();
            // ResetWindows turns the splitter back to Vertical after Close saved the Horizontal
            // layout.
            Click(f, "ResetWindows");
            Assert.Equal(Orientation.Vertical, split.Orientation);
            Click(f, "Horizontal");
            // The Vertical tool also turns it back from Horizontal on its own.
            Click(f, "Vertical");
            Assert.Equal(Orientation.Vertical, split.Orientation);
        });

        [Fact]
        public void OpenReplyReplyAllAndForwardOpenTheHostsMailWindows() => WithConsole((con, jmc, cmd, nmm, inbox, junk) =>
        {
            Drop(inbox, Sender, Mine, Good[0][1]);
            NewMailExplorerForm f = Open(con, 1);
            // Each tuple holds a tool key, the prefix the window title puts before the subject,
            // and text the last text box of that window must contain. ReplyAll expects the mail's
            // To address, and forward expects an empty string, which any text contains.
            foreach (var k in new[] { Tuple.Create("OpenMessage", "", Sender), Tuple.Create("ReplyMessage", "RE: ", Sender),
                                      Tuple.Create("ReplyAll", "RE: ", "me@example.org"), Tuple.Create("ForwardMessage", "FW: ", "") })
            {
                Click(f, k.Item1, Mine);
                // Single fails if the window was not opened or was opened twice.
                Form window = Application.OpenForms.Cast<Form>().Single(x => x.Text == k.Item2 + Mine && x.Visible);
                string head = window.Controls.OfType<TextBox>().Last().Text;
                Assert.Contains(k.Item3, head);
                // A plain reply must not carry the To address.
                if (k.Item1 == "ReplyMessage") Assert.DoesNotContain("me@example.org", head);
                // Closing each window keeps the next lookup from finding it.
                window.Close();
            }
        });

        [Fact]
        public void MarkReadMarkUnreadAndFlagChangeTheMailAndItsRow() => WithConsole((con, jmc, cmd, nmm, inbox, junk) =>
        {
            Drop(inbox, Sender, Mine, Good[0][1]);
            NewMailExplorerForm f = Open(con, 1);
            ListViewItem row = Row(f, Mine);
            Message m = MailOf(row);
            // The row image follows the mail's state: 7 once read, 0 when unread and 8 when
            // flagged.
            Click(f, "MarkRead", Mine);
            Assert.False(m.UnRead);
            Assert.Equal(7, row.ImageIndex);
            Click(f, "MarkUnread", Mine);
            Assert.True(m.UnRead);
            Assert.Equal(0, row.ImageIndex);
            Click(f, "FlagMessage", Mine);
            Assert.Equal(FlagStatus.FOLLOW_UP, m.FlagStatus);
            Assert.Equal(8, row.ImageIndex);
            // FlagMessage toggles, so a second click sets the flag back to NONE.
            Click(f, "FlagMessage", Mine);
            Assert.Equal(FlagStatus.NONE, m.FlagStatus);
        });

        [Fact]
        public void AnalyzeOpensTheAnalysisAndRecalculateShowsTheNewProbability() => WithConsole((con, jmc, cmd, nmm, inbox, junk) =>
        {
            Drop(inbox, Sender, Mine, Good[0][1]);
            NewMailExplorerForm f = Open(con, 1);
            // Visible analysis windows are counted first, so one already open does not spoil the
            // count.
            int open = Application.OpenForms.OfType<ClassifyerForm>().Count(x => x.Visible);
            Click(f, "AnalyzeMessage", Mine);
            Assert.Equal(open + 1, Application.OpenForms.OfType<ClassifyerForm>().Count(x => x.Visible));

            ListViewItem row = Row(f, Mine);
            // The fourth column shows the probability as text.
            string shown = row.SubItems[3].Text;
            // Five junk messages reuse the subject and body words under the junk sender; PARSEONLY
            // classification is enough to learn from.
            for (int i = 0; i < 5; i++)                        // the same words, learned as junk
                jmc.learnJunk(jmc.classifyMessage(Mail(Spammer, Mine + " " + i, Good[0][1]), ClassifyMethod.PARSEONLY));
            // Committed before recalculating so the new learning is used.
            jmc.Commit();
            Click(f, "RecalculateMessage", Mine);
            Assert.NotEqual(shown, row.SubItems[3].Text);
            // The shown text is the new probability in P02 format, for example 0.4321 as 43.21
            // with a percent sign.
            Assert.Equal(((ClassifiedMessage)row.Tag).Propability.ToString("P02"), row.SubItems[3].Text);
        });

        [Fact]
        public void CheckNewMailListsMailThatArrivedSince() => WithConsole((con, jmc, cmd, nmm, inbox, junk) =>
        {
            // The session's loop worker is read from its field so its cycle count and progress can
            // be used below.
            var worker = (LoopWorker)Field(session, "_worker");
            worker.CycleCount = 0;              // no rescans for 20 s after a scan: only the click may find the mail
            NewMailExplorerForm f = Open(con, 0);
            // Waiting for the first scan to end means the mail dropped next cannot be found by
            // that scan.
            Wait(() => !worker.IsInProgress, "the first scan");
            Drop(inbox, Sender, Mine, Good[0][1]);
            Click(f, "CheckNewMail");
            Wait(() => Rows(f).Count() == 1, "the new row");
        });

        [Fact]
        public void AlertListsNewMailButJunkAndOpensAnEntryInTheExplorer() => WithConsole((con, jmc, cmd, nmm, inbox, junk) =>
        {
            con.Properties.setProperty(UserProperties.POP_NEWMAIL, true);  // WithConsole restores it
            int done = 0;
            // Counts OnHasUpdate events, so both mails are processed before the alert list is
            // checked.
            nmm.OnHasUpdate += m => done++;
            Drop(inbox, Sender, Mine, Good[0][1]);
            Drop(inbox, Spammer, JunkSubject, JunkBody);
            con.CheckNewMessages();
            var alert = (NewMailAlertForm)Field(Field(con, "_UIManager"), "newMailForm");
            ListView list = alert.Controls.OfType<ListView>().Single();
            Wait(() => done == 2 && list.Items.Count > 0, "the alert");
            // DoEvents runs pending window messages so the alert can become visible.
            Application.DoEvents();
            Assert.True(alert.Visible);
            // Only the good mail is listed; the junk one is left out.
            Assert.Equal(new[] { Mine }, list.Items.Cast<ListViewItem>().Select(Subject));

            list.Items[0].Selected = true;
            // OnItemActivate is raised by reflection for the selected entry, which must open the
            // explorer with that mail selected and shown.
            typeof(ListView).GetMethod("OnItemActivate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
            NewMailExplorerForm f = Explorer(con);
            Assert.True(f.Visible);
            Assert.Equal(new[] { Mine }, Rows(f).Where(i => i.Selected).Select(Subject));
            Assert.Equal(Mine, ((MessageDispalyControl)Field(f, "messageDispalyControl1")).Caption);
        });

        [Fact]
        public void LearnProgressCancelStopsTheRunAndTheWindowClosesWhenItEnds() => WithConsole((con, jmc, cmd, nmm, inbox, junk) =>
        {
            Folder good = NewFolder("Good");
            Drop(good, Sender, "Budget review", "The budget review for the project is on Monday.");
            // The good training folders are replaced by the one new folder holding one mail.
            settings.Current[Settings.GOOD].clear();
            settings.Current[Settings.GOOD].addFolder(good);
            FinishType? finished = null;
            LearnProgress window;
            lock (jmc)                                          // holds the run at its first message
            {
                // The run starts, the finish handler is attached and Cancel is clicked while the
                // lock is held, so the run cannot pass its first message before the cancel, nor
                // finish before the handler is attached.
                con.learnAI(false, false);
                ((TrainingProcessor)Field(con, "_trainProcessor")).OnHasFinished += type => finished = type;
                window = (LearnProgress)Field(con, "_learnProgress");
                Assert.True(window.Visible);
                window.Controls.OfType<Button>().Single(b => b.Text == "Cancel").PerformClick();
            }
            // Once the lock is released the run goes on, sees the cancel, reports Aborted, and the
            // window is disposed.
            Wait(() => finished != null && window.IsDisposed, "the cancelled run");
            Assert.Equal(FinishType.Aborted, finished);
        });
    }
}
