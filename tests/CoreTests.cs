using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using _veltavo.org.messaging;
using _veltavo.org.messaging.Providers.Outlook;
using renraVia.org.jcCore;
using renraVia.org.jcCore.factory;
using renraVia.org.jcCore.messaging;
using renraVia.org.jcCore.settings;
using renraVia.org.JMController;
using renraVia.org.JMController.blockList;
using renraVia.org.JMController.database;
using Xunit;
using Message = _veltavo.org.messaging.Message;
using OutlookApp = Microsoft.Office.Interop.Outlook.Application;

namespace Tests
{
    // Part 002's processing joined as jcFactory joins it (SettingManager on an OutlookSession, JCConnection,
    // JunkMessagesController, CommandProcessor, NewMessageProcessor, jcConsole), on the Outlook stand-in's
    // store and a temp token file. Each test works in folders of its own under the store's first store.
    public class CoreTests : Fixture
    {
        // A mail dropped into an inbox of its own and handled by a NewMessageProcessor over a trained engine.
        ClassifiedMessage HandleNewMail(string from, string subject, string body,
            out JunkMessagesController jmc, out CommandProcessor cmd, out Folder inbox, out Folder junk)
        {
            // The engine made here starts with three good and three junk messages, as the counts
            // asserted by the tests below show: one new junk mail takes junk from 3 to 4.
            jmc = Engine(Path.Combine(dir, "token.storage"), true);
            inbox = NewFolder("Inbox");
            junk = NewFolder("Junk");
            UseFolders(inbox, junk, inbox, junk);
            cmd = new CommandProcessor(settings, jmc);
            var nmm = Track(new NewMessageProcessor(null, jmc, cmd));
            ClassifiedMessage seen = null;
            // The handler is attached before the mail is dropped, so the first update the
            // processor raises is the one captured.
            nmm.OnHasUpdate += cm => seen = cm;
            Drop(inbox, from, subject, body);
            Arrive(inbox, nmm);
            // On return, seen is the processor's report for the dropped mail; Wait fails the test
            // if no report comes.
            Wait(() => seen != null, "the new mail");
            return seen;
        }

        [Fact]
        public void NewJunkMailIsClassifiedLearnedAndMovedToTheJunkFolder()
        {
            var seen = HandleNewMail("offers@shop.example", JunkSubject, JunkBody, out var jmc, out var cmd, out var inbox, out var junk);

            // The asserts that follow must hold whichever of the two junk classes the mail got.
            Assert.Contains(seen.Class, new[] { MessageClass.Junk, MessageClass.PossibleJunk });
            // Four is the trained engine's three junk messages plus this one, so the new mail was
            // learned as junk.
            Assert.Equal(4, jmc.JunkMessagesCount);
            Assert.Equal(mood.Bad, jmc.IsMessageTrained(seen.Message));
            Assert.Contains(seen, cmd.Messages.Cast<ClassifiedMessage>());
            // The mail is gone from the inbox and present in the junk folder, so it was moved
            // rather than copied.
            Assert.False(Holds(inbox, JunkSubject));
            Assert.True(Holds(junk, JunkSubject));
        }

        [Fact]
        public void RecoveredMessageGoesBackToTheInboxLearnedAsGood()
        {
            var seen = HandleNewMail("offers@shop.example", JunkSubject, JunkBody, out var jmc, out var cmd, out var inbox, out var junk);
            Assert.True(Holds(junk, JunkSubject));

            cmd.RecoverMessage(seen.Message);                 // as jcConsole.TreasAsGood does
            Assert.True(Holds(junk, JunkSubject));           // the move waits for commit
            cmd.commit();
            Assert.True(Holds(inbox, JunkSubject));
            Assert.False(Holds(junk, JunkSubject));
            // Recovery shifts the message between the counts: good goes from 3 to 4 and junk from
            // 4 back to 3, so the earlier junk learning is undone, not just a good one added.
            Assert.Equal(mood.Good, jmc.IsMessageTrained(seen.Message));
            Assert.Equal(4, jmc.GoodMessagesCount);
            Assert.Equal(3, jmc.JunkMessagesCount);
        }

        [Fact]
        public void UncertainNewMailIsNotTrained()
        {
            var seen = HandleNewMail("someone@elsewhere.example", "Garden tulips", "Tulips bloom early near gardens along quiet rivers",
                out var jmc, out _, out var inbox, out _);

            // An uncertain mail is neither learned as good nor moved: good stays at the trained 3
            // and the mail is still in the inbox.
            Assert.Equal(MessageClass.Uncertain, seen.Class);
            Assert.NotEqual(mood.Good, jmc.IsMessageTrained(seen.Message));
            Assert.Equal(3, jmc.GoodMessagesCount);
            Assert.True(Holds(inbox, "Garden tulips"));
        }

        [Fact]
        public void TrainingOverGoodAndJunkFoldersCompletes()
        {
            // This engine is made with false, unlike the one HandleNewMail uses; the counts
            // asserted below, three and three, match the mail of the two folders.
            var jmc = Engine(Path.Combine(dir, "token.storage"), false);
            Folder good = NewFolder("Good", "colleague@example.org", Good), bad = NewFolder("Bad", "offers@shop.example", Junk);
            UseFolders(good, bad, good, bad);
            var tp = new TrainingProcessor(settings.Current[Settings.GOOD].GetActiveFolders(), settings.Current[Settings.BAD].GetActiveFolders(), jmc);
            FinishType? finished = null;
            // The tuple's names are max and total but it is filled with max and maxTotal; with
            // three mails in each of two folders and two passes, the first report is (3, 12).
            var first = (max: -1, total: -1);
            // Only the first progress report is kept: first.max is -1 until the first call, and
            // after it the guard skips every later call.
            tp.OnMakeProgress += (type, current, max, currentTotal, maxTotal, folder) => { if (first.max < 0) first = (max, maxTotal); };
            tp.OnHasFinished += type => finished = type;
            tp.start();
            Wait(() => finished != null, "the training");

            Assert.Equal(FinishType.TRAINING_COMPLETED, finished);
            Assert.Equal((3, 12), first);                     // the folder's mail, and both folders twice (BNR)
            // IsRunning is already false by the time OnHasFinished has fired.
            Assert.False(tp.IsRunning);
            Assert.Equal(3, jmc.GoodMessagesCount);
            Assert.Equal(3, jmc.JunkMessagesCount);
        }

        [Fact]
        public void TrainingProofLearnsEveryFolderOfTheLongerList()
        {
            var jmc = Engine(Path.Combine(dir, "token.storage"), false);
            Folder good = NewFolder("Good", "colleague@example.org", Good[0]);
            // Every entry of Junk plus one extra JunkSubject/JunkBody pair gets a folder of its
            // own, named Bad0, Bad1 and so on, so the bad list is longer than the single good
            // folder.
            var bad = Junk.Concat(new[] { new[] { JunkSubject, JunkBody } }).Select((m, i) => NewFolder("Bad" + i, "offers@shop.example", m)).ToList();
            var tp = new TrainingProofProcessor(new System.Collections.ArrayList { good }, bad, jmc);
            FinishType? finished = null;
            tp.OnMakeProgress += (type, current, max, currentTotal, maxTotal, folder) => { };
            tp.OnHasFinished += type => finished = type;
            tp.start();
            Wait(() => finished != null, "the training");

            Assert.Equal(FinishType.TRAINING_COMPLETED, finished);
            // One good and four junk: every folder of both lists was learned, not only as many as
            // the shorter list holds.
            Assert.Equal(1, jmc.GoodMessagesCount);
            Assert.Equal(4, jmc.JunkMessagesCount);      // one good folder, four junk folders
        }

        [Fact]
        public void StatisticsLeftUnsavedAfterTheDatabaseClosedDoNotFailTheFinalizer()
        {
            var jmc = Engine(Path.Combine(dir, "token.storage"), true);
            var stm = new StatisticManager(connection, Track(new NewMessageProcessor(null, jmc, new CommandProcessor(settings, jmc))));
            stm.open();
            stm.CountNewMail();
            // The connection the statistics use is closed while the new-mail count taken just
            // above is still held by the manager.
            connection.Close();
            // Finalize is protected, hence the NonPublic lookup. Invoke wraps anything the
            // finalizer throws in a TargetInvocationException, which would fail the test, so
            // reaching the end is the check.
            typeof(StatisticManager).GetMethod("Finalize", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(stm, null);
        }

        [Fact]
        public void FolderSettingsReadBackWithUnknownFoldersAsGhosts()
        {
            Folder inbox = NewFolder("Inbox"), junk = NewFolder("Junk"), gone = NewFolder("Gone");
            UseFolders(inbox, junk, inbox, junk);
            settings.Current[Settings.EXTERNAL_SPAM_BOXES].clear();
            // gone is saved as the only external spam box, and its directory is then deleted, so
            // the read below meets a folder that no longer exists.
            settings.Current[Settings.EXTERNAL_SPAM_BOXES].addFolder(gone);
            settings.saveSettings();
            Directory.Delete(DirOf(gone));

            // A second session on its own database file reads the saved settings, so they come
            // from the stored file rather than from the live objects.
            var other = new OutlookSession(Path.Combine(dir, "session2.db"));
            Settings read = SettingManager.loadSettings(jcFactory.ApplicationData["FOLDERINF"], other);
            other.Dispose();
            Assert.NotNull(read);
            foreach (string key in new[] { Settings.INBOXES, Settings.SPAM, Settings.GOOD, Settings.BAD, Settings.EXTERNAL_SPAM_BOXES })
                Assert.Equal(settings.Current[key].ToString(), read[key].ToString());
            Assert.Equal(inbox.FullName, read[Settings.INBOXES].Default.FullName);
            // The missing folder comes back as a GhostFolder: GetFolders lists it, but
            // GetActiveFolders leaves it out.
            Assert.IsType<GhostFolder>(read[Settings.EXTERNAL_SPAM_BOXES].GetFolders()[0]);
            Assert.Empty(read[Settings.EXTERNAL_SPAM_BOXES].GetActiveFolders());
            // A fresh Settings answers even an unknown key with a list rather than null.
            Assert.NotNull(new Settings()["ANY"]);
            // Clearing the clone's good list leaves the original's single folder in place, so
            // Clone does not share the folder lists.
            var copy = (Settings)read.Clone();
            copy[Settings.GOOD].clear();
            Assert.Single(read[Settings.GOOD].GetFolders());
        }

        [Fact]
        public void MailWaitingInTheInboxAtTheStartIsHandled()
        {
            // The second lambda fills the inbox for WithConsole before the console starts. The
            // first then waits for the fixture's handled count to reach the two mails.
            WithConsole((con, jmc, cmd, nmm, inbox, junk) =>
            {
                Wait(() => handled == 2, "the waiting mail");
                Assert.True(Holds(junk, JunkSubject));
                Assert.True(Holds(inbox, Good[0][0]));
            }, inbox =>
            {
                Drop(inbox, "offers@shop.example", JunkSubject, JunkBody);
                Drop(inbox, "colleague@example.org", Good[0][0], Good[0][1]);
            });
        }

        [Fact]
        public void CancelledTrainingAbortsAndNewMailIsScannedAgain()
        {
            WithConsole((con, jmc, cmd, nmm, inbox, junk) =>
            {
                foreach (var m in Good) Drop(inbox, "colleague@example.org", m[0], m[1]);
                con.CheckNewMessages();
                // Three good mails were dropped, so the first scan is complete once the command
                // processor holds three.
                Wait(() => cmd.Count == 3, "the first scan");
                Folder good = NewFolder("Good");
                Drop(good, "colleague@example.org", "Budget review", "The budget review for the project is on Monday.");
                settings.Current[Settings.GOOD].clear();
                settings.Current[Settings.GOOD].addFolder(good);
                FinishType? finished = null;
                lock (jmc)                                    // holds the run at its first message
                {
                    con.learnAI(false, false);
                    // Field reads the console's private _trainProcessor, which is the run learnAI
                    // just started.
                    var tp = (TrainingProcessor)Field(con, "_trainProcessor");
                    tp.OnHasFinished += type => finished = type;
                    // The cancel is issued while jmc is still locked, so the held run meets it as
                    // soon as the lock is released.
                    tp.cancel();                              // what LearnProgress's Cancel does
                }
                Wait(() => finished != null, "the cancelled training");
                // A cancelled run finishes as Aborted, not TRAINING_COMPLETED, and the console no
                // longer reports itself as training.
                Assert.Equal(FinishType.Aborted, finished);
                Assert.False(con.IsAItraining);

                Drop(inbox, "colleague@example.org", "After the training", "The project meeting is on Monday.");
                // The new mail is found only if new-mail checking resumed after the aborted
                // training.
                con.CheckNewMessages();
                Wait(() => cmd.Messages.Cast<ClassifiedMessage>().Any(c => c.Subject == "After the training"), "mail after the cancelled training");
            });
        }

        [Fact]
        public void RetrainFromScratchDuringARunKeepsTheTrainingData()
        {
            WithConsole((con, jmc, cmd, nmm, inbox, junk) =>
            {
                Folder good = NewFolder("Good");
                Drop(good, "colleague@example.org", "Budget review", "The budget review for the project is on Monday.");
                settings.Current[Settings.GOOD].clear();
                settings.Current[Settings.GOOD].addFolder(good);
                FinishType? finished = null;
                lock (jmc)                                    // holds the run at its first message
                {
                    con.learnAI(false, false);
                    var tp = (TrainingProcessor)Field(con, "_trainProcessor");
                    tp.OnHasFinished += type => finished = type;
                    con.learnAI(true, false);                 // only brings the running one forward
                    Assert.Same(tp, Field(con, "_trainProcessor"));
                    tp.cancel();
                }
                Wait(() => finished != null, "the cancelled training");
                // Junk stays at the trained 3, so the call with true during the run did not wipe
                // the learned data.
                Assert.Equal(3, jmc.JunkMessagesCount);
            });
        }

        [Fact]
        public void ProofRunListsAMessageFiledInTheWrongFolder()
        {
            WithConsole((con, jmc, cmd, nmm, inbox, junk) =>
            {
                Folder review = NewFolder("Review"), good = NewFolder("Good");
                Drop(good, "offers@shop.example", JunkSubject, JunkBody);             // junk filed as good
                foreach (var m in Good.Take(2)) Drop(good, "colleague@example.org", m[0], m[1]);
                settings.Current[Settings.GOOD].clear();
                settings.Current[Settings.GOOD].addFolder(good);
                // The proof processor is built from the console's settings, so it checks the good
                // folder set just above.
                var proof = con.createProofProcessor();
                FinishType? finished = null;
                int errors = 0;
                proof.OnMakeProgress += (type, current, max, currentTotal, maxTotal, folder) => { };
                proof.OnError += () => errors++;
                proof.OnHasFinished += type => finished = type;
                // the run first asks for a review folder (Session.pick): choose ours
                var pick = new System.Windows.Forms.Timer { Interval = 50 };
                // The tick polls every 50 ms because the run shows the dialog modally. Once the
                // dialog is found the timer stops, so the dialog is answered only once.
                pick.Tick += (o, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Select Folder");
                    if (dialog == null) return;
                    pick.Stop();
                    // The answer is posted with BeginInvoke so it runs on the dialog's thread,
                    // inside its modal loop.
                    dialog.BeginInvoke(new MethodInvoker(() =>
                    {
                        var tree = dialog.Controls.OfType<TreeView>().First();
                        // Tree nodes carry a directory path in Tag. Both sides go through
                        // GetFullPath, so equal paths written differently still match.
                        tree.SelectedNode = All(tree.Nodes).First(n => Path.GetFullPath(DirOf(review)) == Path.GetFullPath((string)n.Tag));
                        // Setting DialogResult closes the modal dialog and hands OK back to the
                        // run.
                        dialog.DialogResult = DialogResult.OK;
                    }));
                };
                pick.Start();
                proof.start();
                Wait(() => finished != null, "the proof run");

                Assert.Equal(FinishType.TRAINING_COMPLETED, finished);
                // The junk mail may be reported as wrongly classified or as possible junk, so both
                // lists are searched.
                var wrong = proof.getWrongClassifiedList().Cast<ClassifiedMessage>().Concat(proof.getPossibleJunk().Cast<ClassifiedMessage>()).ToList();
                Assert.Contains(wrong, c => c.Subject == JunkSubject);
                Assert.DoesNotContain(wrong, c => c.Subject == Good[0][0]);
                Assert.True(errors >= 1);
                Assert.True(Holds(review, JunkSubject));                          // a copy for review
                ((BlockListManager)Field(con, "_blockListManager")).Black.AddContact("offers@shop.example");
                Assert.Equal(BlockListType.BLOCK, jmc.classifyMessage(Mail("offers@shop.example", JunkSubject, JunkBody), ClassifyMethod.FULL).IsInBlockList);
            });
        }

        /// <summary>
        /// Walks the tree depth first: each node, then all of its descendants, before its next
        /// sibling.
        /// </summary>
        static System.Collections.Generic.IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes)
            {
                yield return n;
                foreach (TreeNode c in All(n.Nodes)) yield return c;
            }
        }
    }
}
