using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using _veltavo.org.forms;
using _veltavo.org.util;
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
    public abstract class Fixture : IDisposable
    {
        static readonly string Temp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid())).FullName;
        static readonly object Once = new object();
        static string storeDir, storeName;

        protected readonly string id = Guid.NewGuid().ToString("N").Substring(0, 8);
        protected readonly string dir;
        protected OutlookSession session;
        protected SettingManager settings;
        protected JCConnection connection;
        protected jcConsole console;
        protected int handled;                                  // mails the console's processor has handled
        readonly List<NewMessageProcessor> processors = new List<NewMessageProcessor>();
        readonly List<Form> windowsBefore = Application.OpenForms.Cast<Form>().ToList();
        bool ended;

        protected static readonly string[][] Good = {
            new[] { "Meeting agenda for Monday", "Hi team, the project meeting moves to Monday at ten. Please bring the quarterly report and the budget figures." },
            new[] { "Re: project report", "Thanks for the report draft, I added comments on the budget section and the schedule for the team." },
            new[] { "Lunch on Friday", "Shall we meet for lunch on Friday after the team meeting? The project review can wait until Monday." } };
        protected static readonly string[][] Junk = {
            new[] { "Cheap pills online", "Buy cheap pills online now, best prices, no prescription, order today and save money" },
            new[] { "You won the casino jackpot", "Claim your casino bonus now, win money fast, order your chips today" },
            new[] { "Best prices on watches", "Order replica watches now at cheap prices, free shipping, buy today and save money" } };
        protected const string JunkSubject = "Cheap casino offer", JunkBody = "Buy now and win money, cheap prices today, order now and save";

        protected Fixture()
        {
            lock (Once)
            {
                if (storeDir == null)
                {
                    jcFactory.RootDir = Path.Combine(Temp, "root");
                    if (OutlookApp.StoreFolder == null && Environment.GetEnvironmentVariable("OUTLOOK_STORE") == null)
                        OutlookApp.StoreFolder = Path.Combine(Temp, "store");
                }
                dir = Directory.CreateDirectory(Path.Combine(Temp, id)).FullName;
                session = new OutlookSession(Path.Combine(dir, "session.db"));      // as the add-in creates it
                if (storeDir == null)
                {
                    string inbox = session.DefaultFolder.FullName;                     // \\Store\Inbox
                    storeName = inbox.Substring(2, inbox.LastIndexOf('\\') - 2);
                    storeDir = Path.Combine(OutlookApp.StoreFolder ?? Environment.GetEnvironmentVariable("OUTLOOK_STORE"), storeName);
                }
                settings = new SettingManager(session);
                session.setSettingManager(settings);
            }
        }

        public void Dispose()
        {
            End();
            foreach (string d in Directory.GetDirectories(storeDir, id + "-*")) Directory.Delete(d, true);
            Directory.Delete(dir, true);
        }

        // Ends what the test started, once the session's scan and the processors' mail have come to rest, through the
        // program's own close paths (the console's Dispose, else the session's), and closes the windows it opened.
        void End()
        {
            if (ended) return;
            ended = true;
            session.Suspend();
            int calm = 0;
            Wait(() => (calm = Resting() ? calm + 1 : 0) >= 3, "the session and the processors to come to rest");
            if (console != null) console.Dispose(); else session.Dispose();
            if (connection != null) connection.Close();
            CloseWindows(windowsBefore);
        }

        // The session's worker and each processor's queue asleep, with nothing left to do.
        bool Resting()
        {
            var scans = (Worker)Field(session, "_worker");
            return scans.Status != WorkerStatus.RUNNING && Asleep(scans)
                && processors.All(p => { var queue = (Worker)Field(p, "workQueue"); return p.Count == 0 && queue.Status == WorkerStatus.IDLE && Asleep(queue); });
        }

        static bool Asleep(Worker w) { return (((Thread)Field(w, "worker", typeof(Worker))).ThreadState & ThreadState.WaitSleepJoin) != 0; }

        internal static object Field(object o, string name, Type type = null)
        {
            return (type ?? o.GetType()).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        // Disposes the windows opened since, but the log windows and the busy window, which live as long as the process.
        internal static void CloseWindows(List<Form> before)
        {
            Application.DoEvents();
            foreach (Form f in Application.OpenForms.Cast<Form>().Except(before).Where(f => !(f is LoggerForm) && !(f is BuisyForm)).ToList())
                if (f.InvokeRequired) f.BeginInvoke(new MethodInvoker(f.Dispose)); else f.Dispose();
        }

        // A processor the test made itself, so End waits for it.
        protected NewMessageProcessor Track(NewMessageProcessor nmm)
        {
            processors.Add(nmm);
            return nmm;
        }

        // A folder of the test's own, holding these mails (subject, body) from that sender before the session first sees it.
        protected Folder NewFolder(string name, string from = null, params string[][] mails)
        {
            string d = Directory.CreateDirectory(Path.Combine(storeDir, id + "-" + name)).FullName;
            foreach (var m in mails) DropIn(d, from, m[0], m[1]);
            return session["\\\\" + storeName + "\\" + id + "-" + name];
        }

        protected string DirOf(Folder f) { return Path.Combine(storeDir, f.Name); }

        // A mail arrives whole, as in a mail store: written under another name, then moved in.
        protected void Drop(Folder f, string from, string subject, string body) { DropIn(DirOf(f), from, subject, body); }

        static void DropIn(string dir, string from, string subject, string body)
        {
            string file = Path.Combine(dir, Guid.NewGuid().ToString());
            File.WriteAllText(file, "From: " + from + "\r\nTo: me@example.org\r\nSubject: " + subject + "\r\nDate: " + DateTime.Now.ToString("r") + "\r\n\r\n" + body + "\r\n");
            File.Move(file, file + ".eml");
        }

        protected bool Holds(Folder f, string subject)
        {
            return Directory.GetFiles(DirOf(f), "*.eml").Any(p => File.ReadAllText(p).Contains("Subject: " + subject + "\r\n"));
        }

        protected static Message Mail(string from, string subject, string body)
        {
            return new LocalMessage("From: " + from + "\r\nTo: me@example.org\r\nSubject: " + subject + "\r\n", subject, body, null);
        }

        // The connection and controller as jcFactory builds them, with jcConsole's analyzer options.
        protected JunkMessagesController Engine(string tokenFile, bool trained)
        {
            connection = new JCConnection();
            var jmc = new JunkMessagesController(connection, settings.Properties.AsString(UserProperties.AI_ALGORYTHM));
            jmc.UseDoubleTokens = true;
            jmc.UseTokenDegenerator = true;
            jmc.UseBNR = true;
            Assert.True(connection.open(new ConnectionInfo("RENRAVIA", tokenFile), false, false));
            if (trained)
            {
                foreach (var m in Good) jmc.learnGood(jmc.classifyMessage(Mail("colleague@example.org", m[0], m[1]), ClassifyMethod.PARSEONLY));
                foreach (var m in Junk) jmc.learnJunk(jmc.classifyMessage(Mail("offers@shop.example", m[0], m[1]), ClassifyMethod.PARSEONLY));
                jmc.Commit();
            }
            return jmc;
        }

        protected void UseFolders(Folder inbox, Folder junk, Folder good, Folder bad)
        {
            Settings s = settings.Current;
            foreach (var e in new[] { Tuple.Create(Settings.INBOXES, inbox), Tuple.Create(Settings.SPAM, junk), Tuple.Create(Settings.GOOD, good), Tuple.Create(Settings.BAD, bad) })
            {
                s[e.Item1].clear();
                s[e.Item1].addFolder(e.Item2);
                s[e.Item1].Default = e.Item2;
            }
            s[Settings.EXTERNAL_SPAM_BOXES].clear();
        }

        // How long a wait may take on a busy machine of two cores.
        protected const int Patience = 120;

        protected static void Wait(Func<bool> done, string what)
        {
            var until = DateTime.Now.AddSeconds(Patience);
            while (!done())
            {
                Assert.True(DateTime.Now < until, "timed out waiting for " + what);
                Application.DoEvents();                  // the windows jcConsole opens live on this thread
                Thread.Sleep(20);
            }
        }

        // New mail reaches the processor as OutlookSession hands it on (Folder.scanForNewMessages -> OnNewMail).
        protected void Arrive(Folder inbox, NewMessageProcessor nmm)
        {
            inbox.scanForNewMessages((folder, m) => nmm.processNewMessage(folder, m));
        }

        // jcConsole on parts built as jcFactory builds them, with its registry settings pointing at a trained
        // token file and an installed flag, so no wizard opens, pop-ups off and recovering asking (the default) before
        // it trusts a sender; the previous registry values come back after. beforeStart gets the inbox before the console starts.
        protected void WithConsole(Action<jcConsole, JunkMessagesController, CommandProcessor, NewMessageProcessor, Folder, Folder> test,
                                   Action<Folder> beforeStart = null)
        {
            string token = Path.Combine(dir, "token.storage");
            Engine(token, true);
            connection.Close();
            connection = new JCConnection();
            var jmc = new JunkMessagesController(connection, settings.Properties.AsString(UserProperties.AI_ALGORYTHM));
            var cmd = new CommandProcessor(settings, jmc);
            var nmm = Track(new NewMessageProcessor(session, jmc, cmd));
            nmm.OnHasUpdate += m => handled++;
            var lists = new BlockListManager(Path.Combine(dir, "white.lst"), new OutlookContactsProvider(session),
                                             Path.Combine(dir, "black.lst"), new FileBasedContactProvider(Path.Combine(dir, "senders.txt")));
            var stm = new StatisticManager(connection, nmm);
            Folder inbox = NewFolder("Inbox"), junk = NewFolder("Junk");
            UseFolders(inbox, junk, inbox, junk);

            string key = jcFactory.ApplicationData["REG_KEY"];
            RegistryKey user = Registry.CurrentUser.OpenSubKey(key, true), machine = Registry.LocalMachine.OpenSubKey(key, true);
            var values = new[] {
                Tuple.Create(user, UserProperties.DATABASE_STRING, new ConnectionInfo("RENRAVIA", token).ConfigString),
                Tuple.Create(user, UserProperties.POP_NEWMAIL, "False"), Tuple.Create(user, UserProperties.POPUP_GOOD, "False"),
                Tuple.Create(user, UserProperties.POPUP_UNCERTAIN, "False"), Tuple.Create(user, UserProperties.POPUP_JUNK, "False"),
                Tuple.Create(user, UserProperties.ADDRECOVERCONTACT, "ASK"),
                Tuple.Create(machine, UserProperties.IsINSTALLED, "True") };
            var before = values.Select(v => v.Item1.GetValue(v.Item2)).ToArray();
            try
            {
                foreach (var v in values) v.Item1.SetValue(v.Item2, v.Item3);
                if (beforeStart != null) beforeStart(inbox);
                console = new jcConsole(connection, session, jmc, nmm, settings, lists, cmd, stm);
                test(console, jmc, cmd, nmm, inbox, junk);
            }
            finally
            {
                End();
                for (int i = 0; i < values.Length; i++)
                    if (before[i] == null) values[i].Item1.DeleteValue(values[i].Item2, false); else values[i].Item1.SetValue(values[i].Item2, before[i]);
            }
        }

        // Mono's WindowsFormsSynchronizationContext posts every callback (the processors' finish) through one control,
        // made on the thread that made the first control; when that is a worker's (the log window, made at the first
        // Logger.log, which a Worker may call), nothing it posts reaches the tests' thread. Each test makes it its own.
        readonly object postHere = PostHere();
        static object PostHere()
        {
            FieldInfo f = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);
            var posting = f == null ? null : (Control)f.GetValue(null);
            if (posting == null || !posting.InvokeRequired) return null;
            var mine = new Control();
            mine.CreateControl();
            f.SetValue(null, mine);
            return null;
        }
    }
}
