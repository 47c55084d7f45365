/*
 * Tests library pieces one at a time, with no Outlook session behind them: LocalMessage header
 * parsing and hashing, the file-backed Cache, WorkQueue and its Worker thread, Cypher,
 * ScriptCommand, a few converters, a DividerPanel paint and Logger's warning. The WorkQueue tests
 * freeze the worker at a chosen point by holding a lock it needs next, either the queue itself or
 * Logger.Loging. They reach its thread through Fixture.Field to see when it is blocked, then check
 * that an item enqueued in that gap is still processed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using _veltavo.org.Database.SQL;
using _veltavo.org.forms;
using _veltavo.org.messaging;
using _veltavo.org.util;
using _veltavo.org.util.Cache;
using Xunit;

namespace Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// The first Received header is folded onto a continuation line that starts with a space,
        /// and a second Received follows, so the parsing of folded and repeated headers can be
        /// checked.
        /// </summary>
        const string Headers = "From: Jane Doe <jane@example.org>\r\nTo: bob@example.org\r\nSubject: Meeting\r\n" +
                               "Received: from a\r\n by b\r\nReceived: from c\r\n";

        [Fact]
        public void HeaderSectionsFillFieldsAndAddress()
        {
            var m = new LocalMessage(Headers, "Hello", "body", null);
            // The constructor takes the header block, then the subject, then the body.
            Assert.Equal("Hello", m["SUBJECT"]);        // the explicit subject wins over the header
            Assert.Equal("Jane Doe <jane@example.org>", m["FROM"]);
            // FromAdress is only the address inside the angle brackets, while the FROM field keeps
            // the display name.
            Assert.Equal("jane@example.org", m.FromAdress);
            Assert.Equal("bob@example.org", m.To);
            // The lower-case name still finds the Received headers. The fold becomes one space
            // ("from a" + " by b"), and the two values are joined by a newline.
            Assert.Equal("from a by b\nfrom c", m["received"]);
            Assert.Contains("Received", m.getHeaders().Cast<string>());
            // With no header block, getHeaders gives null rather than an empty list.
            Assert.Null(new LocalMessage(null, null, "b", null).getHeaders());
        }

        [Fact]
        public void StrongHashIsStableAndIdentifiesTheMail()
        {
            var a = new LocalMessage(Headers, "S", "body", null);
            var b = new LocalMessage(Headers, "S", "body", null);
            var c = new LocalMessage(Headers, "S", "other", null);
            // The hash is always 32 characters long.
            Assert.Equal(32, a.GetStrongHashCode().Length);
            Assert.Equal(a.GetStrongHashCode(), b.GetStrongHashCode());
            // Two messages built separately from the same headers, subject and body are Equal.
            // Changing only the body (c) makes them unequal.
            Assert.Equal(a, b);
            Assert.NotEqual(a, c);
        }

        [Fact]
        public void CacheSurvivesReopen()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cache");
            // close writes the entries to the file, so a new Cache on the same path reads them
            // back.
            var cache = new Cache(file);
            cache["http://x.org"] = new HRefEntry("d1", "d2");
            cache.close();
            cache = new Cache(file);
            Assert.Equal("d1", cache["http://x.org"].Data);
            // A key that was never stored reads as null and does not throw.
            Assert.Null(cache["http://y.org"]);
            cache.close();
            File.Delete(file);
        }

        [Fact]
        public void WorkQueueProcessesItsItems()
        {
            // OnWork runs on the queue's own thread. The sum therefore uses Interlocked, and the
            // CountdownEvent of 3 waits for all three items (1 + 2 + 3 = 6).
            var queue = new WorkQueue("test");
            int sum = 0;
            var done = new CountdownEvent(3);
            queue.OnWork += (remaining, item) => { Interlocked.Add(ref sum, (int)item); done.Signal(); };
            queue.Enqueue(1); queue.Enqueue(2); queue.Enqueue(3);
            Assert.True(done.Wait(10000));
            Assert.Equal(6, sum);
            Assert.True(((Thread)Fixture.Field(queue, "worker", typeof(Worker))).IsBackground);   // it lets the process end
        }

        // newWork's interrupt may land while the loop recovers from a failed item: the worker goes on.
        [Fact]
        public void AWorkerInterruptedWhileRecoveringFromAFailureGoesOnWorking()
        {
            var queue = new WorkQueue("recovering");
            // Reads the worker thread from Worker's private field so the test can watch its state
            // and interrupt it.
            var thread = (Thread)Fixture.Field(queue, "worker", typeof(Worker));
            var inItem = new ManualResetEventSlim();
            var fail = new ManualResetEventSlim();
            var later = new ManualResetEventSlim();
            bool thrown = false;
            // The first item blocks until fail is set and then throws. Items named "later" only
            // signal that they ran.
            queue.OnWork += (remaining, item) =>
            {
                if ((string)item == "later") { later.Set(); return; }
                inItem.Set();
                fail.Wait();
                thrown = true;
                throw new ApplicationException("the item failed");
            };
            queue.Enqueue("first");
            Assert.True(inItem.Wait(10000));
            lock (queue)                                    // the status lock, which the recovery takes
            {
                fail.Set();
                var until = DateTime.Now.AddSeconds(10);
                while (!(thrown && (thread.ThreadState & ThreadState.WaitSleepJoin) != 0) && DateTime.Now < until) Thread.Sleep(1);
                thread.Interrupt();                         // as newWork interrupts a worker that is not running
            }
            queue.Enqueue("later");
            // The later item still runs, so the interrupted recovery left the worker alive.
            Assert.True(later.Wait(10000));
        }

        // Until the worker has slept (or waited for a lock) for a while.
        static void Rests(Thread t)
        {
            var until = DateTime.Now.AddSeconds(10);
            // Counts consecutive readings 10 ms apart in WaitSleepJoin. Any other state resets the
            // count to zero, so 20 calm readings mean about 200 ms blocked. After 10 seconds it
            // gives up without failing.
            for (int calm = 0; calm < 20 && DateTime.Now < until; Thread.Sleep(10))
                calm = (t.ThreadState & ThreadState.WaitSleepJoin) != 0 ? calm + 1 : 0;
        }

        // A queue whose first item waits for release; "later" items set later.
        static WorkQueue Queue(string name, ManualResetEventSlim inItem, ManualResetEventSlim release, ManualResetEventSlim later)
        {
            // The handler returns at once for "later" items. Any other item sets inItem and then
            // blocks until release is set.
            var queue = new WorkQueue(name);
            queue.OnWork += (remaining, item) =>
            {
                if ((string)item == "later") { later.Set(); return; }
                inItem.Set();
                release.Wait();
            };
            return queue;
        }

        // Enqueued after the worker found no more work, while it logs that it goes idle.
        [Fact]
        public void AnItemEnqueuedAsTheWorkerGoesIdleIsProcessed()
        {
            ManualResetEventSlim inItem = new ManualResetEventSlim(), release = new ManualResetEventSlim(), later = new ManualResetEventSlim();
            var queue = Queue("going idle", inItem, release, later);
            queue.Enqueue("first");
            Assert.True(inItem.Wait(10000));
            // Holding the log lock means the worker, once released from "first", finds the queue
            // empty and blocks while logging that it goes idle. Rests waits for that, and the
            // enqueue lands in the gap.
            lock (Logger.Loging)                            // the log's lock holds the worker at "Worker is Idle"
            {
                release.Set();
                Rests((Thread)Fixture.Field(queue, "worker", typeof(Worker)));
                queue.Enqueue("later");
            }
            Assert.True(later.Wait(10000));
        }

        [Fact]
        public void AWorkerSuspendedWithItemsLeftGoesOnWhenResumed()
        {
            ManualResetEventSlim inItem = new ManualResetEventSlim(), release = new ManualResetEventSlim(), later = new ManualResetEventSlim();
            var queue = Queue("suspended", inItem, release, later);
            queue.Enqueue("first");
            Assert.True(inItem.Wait(10000));
            // "later" is queued while "first" is still in the handler, and Suspend comes before
            // the handler returns.
            queue.Enqueue("later");
            queue.Suspend();
            release.Set();
            Rests((Thread)Fixture.Field(queue, "worker", typeof(Worker)));
            // Once suspended, the worker rests with one item left and does not take it.
            Assert.False(later.IsSet);
            queue.Resume();
            // Resume alone must make the worker pick up the item left in the queue.
            Assert.True(later.Wait(10000));
        }

        [Fact]
        public void ACacheEntrySetAgainAfterItExpiredReadsAgain()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cache");
            var cache = new Cache(file);
            var old = new HRefEntry("d1", "d2");
            // Sets the private expiry ticks to a day in the past, so the entry counts as expired
            // as soon as it is stored.
            typeof(HRefEntry).GetField("_expire", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(old, DateTime.Now.AddDays(-1).Ticks);
            cache["http://x.org"] = old;
            // An expired entry reads as null.
            Assert.Null(cache["http://x.org"]);
            cache["http://x.org"] = new HRefEntry("d3", "d4");
            // Storing under the same key after expiry makes the fresh value readable again.
            Assert.Equal("d3", cache["http://x.org"].Data);
            cache.close();
            File.Delete(file);
        }

        [Fact]
        public void ACypherReadsBackTheStringsItWroteAndNoOtherType()
        {
            var cypher = new Cypher("a passphrase");
            // Strings written with SimpleEncrypt come back through SimpleDecrypt under the same
            // passphrase.
            Assert.Equal("password", cypher.SimpleDecrypt(cypher.SimpleEncrypt("password")));
            // Decrypt refuses anything but a string: an ArrayList that went through Encrypt fails
            // with SerializationException.
            Assert.Throws<SerializationException>(() => cypher.Decrypt(cypher.Encrypt(new ArrayList { "a" })));
        }

        [Fact]
        public void ACreateDatabaseScriptIsCutBeforeItsFileClauseOnly()
        {
            // Without an ON clause the command is left as written.
            Assert.Equal("CREATE DATABASE [MONEY]", new ScriptCommand("CREATE DATABASE [MONEY]").GetSQL());
            // With an ON clause, everything from ON onward is dropped and a binary collation is
            // appended. The next line shows that a double space before ON is dropped as well.
            Assert.Equal("CREATE DATABASE [db] COLLATE Latin1_General_BIN", new ScriptCommand("CREATE DATABASE [db] ON (NAME = N'db_Data')").GetSQL());
            Assert.Equal("CREATE DATABASE [db] COLLATE Latin1_General_BIN", new ScriptCommand("CREATE DATABASE [db]  ON (NAME = N'db_Data')").GetSQL());
        }

        [Fact]
        public void PlainValuesReadRight()
        {
            // A GhostFolder stands for a folder that is gone, and enumerating it yields nothing.
            Assert.Empty(new GhostFolder("\\\\Store\\Gone").Cast<object>());          // a disabled folder has no mail
            // A UTF-8 MIME encoded word in Q encoding comes back as plain text.
            Assert.Equal("Grüße", Converters.NonInternetASCIIToASCII("=?UTF-8?Q?Gr=C3=BC=C3=9Fe?="));
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "a\r\nb\r\n");
            // The file's CRLF line ends and its trailing line end are kept as they are.
            Assert.Equal("a\r\nb\r\n", Helper.TextFileToString(file));
            File.Delete(file);
        }

        [Fact]
        public void ALowDividerPanelPaints()
        {
            // A 4-pixel-high panel is painted into a 100x4 bitmap through its protected
            // OnPaintBackground, reached by reflection. The test passes if nothing throws.
            using (var panel = new DividerPanel { Height = 4 })
            using (var bitmap = new Bitmap(100, 4))
            using (var g = Graphics.FromImage(bitmap))
                typeof(DividerPanel).GetMethod("OnPaintBackground", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(panel, new object[] { new PaintEventArgs(g, panel.ClientRectangle) });
        }

        // A logger whose folder cannot be made says so once, not again at each line.
        [Fact]
        public void ALoggerWithoutItsFileWarnsOnce()
        {
            // GetTempFileName creates a file, so the log folder below it (file + "/logs/") cannot
            // be created.
            string file = Path.GetTempFileName();
            var shown = new HashSet<Form>();
            // Message boxes are modal, so a timer on this thread closes each visible
            // MessageBoxForm from within the box's own message loop. The HashSet counts each box
            // only once.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (o, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList())
                    if (shown.Add(f)) f.Close();
            };
            timer.Start();
            var logger = new Logger("test", file + "/logs/");
            logger.logText("a line");
            timer.Stop();
            File.Delete(file);
            // Exactly one warning appeared, even though both the constructor and logText ran
            // against the missing folder.
            Assert.Single(shown);
        }
    }
}
