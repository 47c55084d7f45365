/*
 * Exercises the classifier engine end to end against a RENRAVIA token file in a fresh temporary
 * directory for each test instance. Open creates a JCConnection and a JunkMessagesController on
 * it, turns on double tokens and the token degenerator, and only then opens the connection on
 * token.storage. Train classifies three good and three junk samples and learns each result, so
 * trained tests start from six learned messages. Dispose closes whichever connection the last Open
 * left in the field and deletes the directory. Further facts cover block lists, feature files,
 * stored tokens and hashes, feature conditions, link counting and user database paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _veltavo.org.messaging;
using renraVia.org.JMController;
using renraVia.org.JMController.analysing;
using renraVia.org.JMController.blockList;
using renraVia.org.JMController.classifying;
using renraVia.org.JMController.compute;
using renraVia.org.JMController.database;
using renraVia.org.JMController.database.renravia;
using renraVia.org.JMController.features;
using Xunit;
using Message = _veltavo.org.messaging.Message;

namespace Tests
{
    // The classifier engine as jcFactory and jcConsole join it: a JCConnection on a RENRAVIA token file,
    // a JunkMessagesController on it, and messages trained as TrainingProcessor does.
    public class EngineTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own directory, named by a new GUID under the temp path, so
        /// token files of separate tests never share a path; Dispose removes it recursively.
        /// </summary>
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        /// <summary>
        /// Holds only the latest connection: a test that reopens closes the old one first, and
        /// Dispose then closes just the one left here.
        /// </summary>
        JCConnection connection;

        /// <summary>
        /// The good samples share words such as meeting, project, team, Monday and budget, which
        /// GoodLike reuses so that a trained database leans toward good for it.
        /// </summary>
        static readonly string[][] Good = {
            new[] { "Meeting agenda for Monday", "Hi team, the project meeting moves to Monday at ten. Please bring the quarterly report and the budget figures." },
            new[] { "Re: project report", "Thanks for the report draft, I added comments on the budget section and the schedule for the team." },
            new[] { "Lunch on Friday", "Shall we meet for lunch on Friday after the team meeting? The project review can wait until Monday." } };
        /// <summary>
        /// The junk samples share cheap, buy, order, now, money and today, the words JunkLike is
        /// built from.
        /// </summary>
        static readonly string[][] Junk = {
            new[] { "Cheap pills online", "Buy cheap pills online now, best prices, no prescription, order today and save money" },
            new[] { "You won the casino jackpot", "Claim your casino bonus now, win money fast, order your chips today" },
            new[] { "Best prices on watches", "Order replica watches now at cheap prices, free shipping, buy today and save money" } };

        /// <summary>
        /// The header text carries From, a fixed To and Subject lines separated by CRLF, while
        /// subject and body are also passed on their own.
        /// </summary>
        static Message Mail(string from, string subject, string body)
        {
            return new LocalMessage("From: " + from + "\r\nTo: me@example.org\r\nSubject: " + subject + "\r\n", subject, body, null);
        }
        /// <summary>
        /// The optional sender lets block-list tests keep junk wording while changing only who sent
        /// it.
        /// </summary>
        static Message JunkLike(string from = "offers@shop.example") { return Mail(from, "Cheap casino offer", "Buy now and win money, cheap prices today, order now and save"); }
        static Message GoodLike(string from = "colleague@example.org") { return Mail(from, "Project meeting", "The team meeting about the project report is on Monday, please bring the budget."); }

        /// <summary>
        /// Order matters here: the controller is built on the connection and its token options set
        /// before open is called, and open must return true or the test stops. Calling Open again
        /// on the same directory reopens the same token.storage, which is how persistence is
        /// tested.
        /// </summary>
        JunkMessagesController Open()
        {
            connection = new JCConnection();
            var jmc = new JunkMessagesController(connection, RobinsonComputer.NAME);
            jmc.UseDoubleTokens = true;
            jmc.UseTokenDegenerator = true;
            Assert.True(connection.open(new ConnectionInfo("RENRAVIA", Path.Combine(dir, "token.storage")), false, false));
            return jmc;
        }

        /// <summary>
        /// Each sample is classified with ClassifyMethod.Normal and that result is what gets
        /// learned, so learning uses the tokens classification produced. Afterwards both message
        /// counts are 3.
        /// </summary>
        static void Train(JunkMessagesController jmc)
        {
            foreach (var m in Good) jmc.learnGood(jmc.classifyMessage(Mail("colleague@example.org", m[0], m[1]), ClassifyMethod.Normal));
            foreach (var m in Junk) jmc.learnJunk(jmc.classifyMessage(Mail("offers@shop.example", m[0], m[1]), ClassifyMethod.Normal));
        }

        /// <summary>
        /// The connection may still be null when a test opened none; the directory is deleted
        /// either way.
        /// </summary>
        public void Dispose()
        {
            if (connection != null) connection.Close();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void NewDatabaseClassifiesAMessage()
        {
            var jmc = Open();
            // A freshly created token file starts with no learned messages of either kind.
            Assert.Equal(0, jmc.GoodMessagesCount + jmc.JunkMessagesCount);
            var cm = jmc.classifyMessage(GoodLike(), ClassifyMethod.HIGH);    // as jcConsole classifies new mail
            Assert.NotEqual(MessageClass.NotClassifyed, cm.Class);
            Assert.InRange(cm.Propability, 0.0, 1.0);
            // Three kinds of token are expected: a plain single word, a two-word token because
            // UseDoubleTokens is on, and a degenerated token named monday, although the body
            // writes Monday, because UseTokenDegenerator is on.
            var tokens = cm.Result.AllTokens.GetListOrderedClassifyers().Cast<classifyer>().ToList();
            Assert.Contains(tokens, t => t.Name == "meeting" && t.Type == TokenType.Word && t.Level == TokenLevel.SingleToken);
            Assert.Contains(tokens, t => t.Name == "project report" && t.Level == TokenLevel.DoubleToken);
            Assert.Contains(tokens, t => t.Name == "monday" && t.Type == TokenType.DegeneratedToken);
        }

        [Fact]
        public void LearnedMessagesSteerTheClassification()
        {
            var jmc = Open();
            Train(jmc);
            Assert.Equal(3, jmc.GoodMessagesCount);
            Assert.Equal(3, jmc.JunkMessagesCount);
            Assert.True(jmc.TokenCount > 0);
            // Either the definite or the possible class passes, so the fact does not hang on exact
            // probability thresholds.
            Assert.Contains(jmc.classifyMessage(JunkLike(), ClassifyMethod.FULL).Class, new[] { MessageClass.Junk, MessageClass.PossibleJunk });
            Assert.Contains(jmc.classifyMessage(GoodLike(), ClassifyMethod.FULL).Class, new[] { MessageClass.Good, MessageClass.PossibleGood });

            // learning a known message again changes nothing; learning it as the other kind moves it
            var first = Mail("colleague@example.org", Good[0][0], Good[0][1]);
            // The message is rebuilt from the same strings as the first good sample, so the
            // database already knows it as trained good.
            Assert.Equal(mood.GOOD, jmc.IsMessageTrained(first));
            // Learning it as good again leaves the good count at 3.
            jmc.learnGood(jmc.classifyMessage(first, ClassifyMethod.Normal));
            Assert.Equal(3, jmc.GoodMessagesCount);
            // Learning it as junk moves it: good drops from 3 to 2 and junk rises from 3 to 4.
            jmc.learnJunk(jmc.classifyMessage(first, ClassifyMethod.Normal));
            Assert.Equal(2, jmc.GoodMessagesCount);
            Assert.Equal(4, jmc.JunkMessagesCount);
            Assert.Equal(mood.JUNK, jmc.IsMessageTrained(first));
        }

        [Fact]
        public void LearningSurvivesClosingAndReopening()
        {
            var jmc = Open();
            Train(jmc);
            // The token count and the junk probability are taken before closing so they can be
            // compared exactly after reopening.
            int tokens = jmc.TokenCount;
            double junk = jmc.classifyMessage(JunkLike(), ClassifyMethod.FULL).Propability;
            // Closed before Open runs again, because Open replaces the connection field and must
            // read the file back from disk.
            connection.Close();

            jmc = Open();
            Assert.Equal(3, jmc.GoodMessagesCount);
            Assert.Equal(3, jmc.JunkMessagesCount);
            Assert.Equal(tokens, jmc.TokenCount);
            // The second good sample is checked, so more than the first stored message is
            // recognised after reopening.
            Assert.Equal(mood.Good, jmc.IsMessageTrained(Mail("colleague@example.org", Good[1][0], Good[1][1])));
            // Exact equality: the reopened database must give the very same probability, not a
            // close one.
            Assert.Equal(junk, jmc.classifyMessage(JunkLike(), ClassifyMethod.FULL).Propability);
        }

        [Fact]
        public void AConnectionWithoutATypeRecordsTheRenraViaTypeItOpens()
        {
            // Opened directly rather than through Open, with a null type in the ConnectionInfo.
            connection = new JCConnection();
            Assert.True(connection.open(new ConnectionInfo(null, Path.Combine(dir, "token.storage")), false, false));
            // The opened connection's ConfigString is parsed back into a ConnectionInfo, whose
            // Type must then read RENRAVIA.
            Assert.Equal("RENRAVIA", new ConnectionInfo(connection.ConfigInfo.ConfigString).Type);   // what jcConsole saves
        }

        [Fact]
        public void TrustedSenderWinsAndBlockedSenderIsJunk()
        {
            string contacts = Path.Combine(dir, "contacts.txt"), white = Path.Combine(dir, "white.lst"), black = Path.Combine(dir, "black.lst");
            // The contact's address is stored in mixed case, while the friend's mail later uses it
            // in lower case and is still expected to match.
            File.WriteAllLines(contacts, new[] { "Friend <Friend@Example.org>" });
            var lists = new BlockListManager(white, new FileBasedContactProvider(contacts), black, new FileBasedContactProvider(contacts));
            // The white list is filled from the contact provider and written to white.lst.
            lists.White.updateItemsUsingProvider();
            lists.White.persist();
            // Adding and then deleting a second address checks that the deletion is persisted too,
            // leaving only the spammer in black.lst.
            lists.Black.AddContact("spammer@example.net");
            lists.Black.AddContact("gone@example.net");
            lists.Black.DeleteContact("gone@example.net");
            lists.Black.persist();
            var copy = (BlockList)lists.Black.Clone();    // the settings window edits a copy
            copy.AddContact("other@example.net");
            // After the clone gains an address, the original still lists only the spammer, so the
            // clone does not share its item list.
            Assert.Equal(new[] { "spammer@example.net" }, lists.Black.Items.Cast<string>());

            var jmc = Open();
            Train(jmc);
            // With null providers the lists come only from white.lst and black.lst as written
            // above.
            jmc.setBlockList(new BlockListManager(white, null, black, null));    // read back from the files
            // Junk wording from a white-listed sender still classifies as Good, and IsInBlockList
            // reports CONTACT.
            var fromFriend = jmc.classifyMessage(JunkLike("Friend <friend@example.org>"), ClassifyMethod.FULL);
            Assert.Equal(MessageClass.Good, fromFriend.Class);
            Assert.Equal(BlockListType.CONTACT, fromFriend.IsInBlockList);
            // Good wording from a black-listed sender classifies as Junk, and IsInBlockList
            // reports BLOCK.
            var fromSpammer = jmc.classifyMessage(GoodLike("spammer@example.net"), ClassifyMethod.FULL);
            Assert.Equal(MessageClass.Junk, fromSpammer.Class);
            Assert.Equal(BlockListType.BLOCK, fromSpammer.IsInBlockList);
            // The deleted address is in neither list, so IsInBlockList is none.
            Assert.Equal(BlockListType.none, jmc.classifyMessage(GoodLike("gone@example.net"), ClassifyMethod.FULL).IsInBlockList);
        }

        [Fact]
        public void ShippedFeatureFilesLoadAndMatch()
        {
            var jmc = Open();
            // loadFeatures returns how many features a file added; both shipped files are read
            // from the test's base directory.
            int dat = jmc.loadFeatures(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "features.dat"));
            int ext = jmc.loadFeatures(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "features.ext"));
            Assert.True(dat > 0 && ext > 0);
            // The total equals the sum, so loading the second file adds to the first instead of
            // replacing it.
            Assert.Equal(dat + ext, jmc.FeaturesCount);
            Assert.Equal(jmc.FeaturesCount, jmc.getAllFeatureClassifyers().Count);    // one classifyer per feature

            // The sender has a numeric local part, the subject names Viagra and the body says
            // CASINO in capitals, and the expected names are the matcher descriptions.
            var features = jmc.classifyMessage(Mail("123456@example.ru", "cheap Viagra here", "Win big at the CASINO"), ClassifyMethod.FULL)
                .Result.Features.Cast<classifyer>().Select(f => f.Name).ToList();
            Assert.Contains("m{Subject c(VIAGRA)}", features);                       // case ignored (ContainsWord~)
            Assert.Contains("m{Sender c(***IsNumeric***)  c(***True***)}", features);
            Assert.Contains("m{*OrMatcher*}", features);
            // The good-like mail triggers no feature at all.
            Assert.Empty(jmc.classifyMessage(GoodLike(), ClassifyMethod.FULL).Result.Features);

            string bad = Path.Combine(dir, "bad.dat");
            // The first line is well formed; the second names a condition that does not exist.
            File.WriteAllLines(bad, new[] { "SubjectMatcher;IsBlank", "SubjectMatcher;NoSuchCondition" });
            // The call returns -2 for this file, and the count stays unchanged, so even the valid
            // first line is not kept.
            Assert.Equal(-2, jmc.loadFeatures(bad));
            Assert.Equal(dat + ext, jmc.FeaturesCount);    // a file with a bad line adds nothing
        }

        [Fact]
        public void RebuildingEmptiesTheDatabase()
        {
            var jmc = Open();
            Train(jmc);
            // The database is rebuilt on the open connection, and the controller already made on
            // it sees the emptied data without being recreated.
            Assert.True(connection.createNewDatabase());
            Assert.Equal(0, jmc.GoodMessagesCount + jmc.JunkMessagesCount);
            Assert.Equal(0, jmc.TokenCount);
            // The message learned before the rebuild is no longer known.
            Assert.Equal(mood.Unknown, jmc.IsMessageTrained(Mail("colleague@example.org", Good[0][0], Good[0][1])));

            // what is learned into the rebuilt file is kept
            jmc.learnGood(jmc.classifyMessage(GoodLike(), ClassifyMethod.Normal));
            int tokens = jmc.TokenCount;
            connection.Close();
            jmc = Open();
            Assert.Equal(1, jmc.GoodMessagesCount);
            // This shows the single learned message produced tokens, so the equality after
            // reopening is not merely zero against zero.
            Assert.True(tokens > 0);
            Assert.Equal(tokens, jmc.TokenCount);
        }

        [Fact]
        public void BnrTokensAreBuiltFromBodyWords()
        {
            var jmc = Open();
            Train(jmc);
            // UseBNR is switched on after training, so only this classification builds the BNR
            // tokens.
            jmc.UseBNR = true;
            var tokens = jmc.classifyMessage(GoodLike(), ClassifyMethod.FULL).Result.AllTokens.GetListOrderedClassifyers().Cast<classifyer>();
            Assert.Contains(tokens, t => t.Type == TokenType.BNR);
        }

        [Fact]
        public void AnOutdatedDatabaseRebuiltOnYesIsOpen()
        {
            Open();
            // The stored version is set back to an older value so that the next open treats the
            // file as outdated.
            connection.SetGlobalProperty("***VERSION***", "5.0.0.0");
            connection.Close();
            connection = new JCConnection();
            var states = new List<JCConnectionState>();
            // Every state change is recorded; only the last one is asserted.
            connection.OnConnectionStateChanged += states.Add;
            // A WinForms timer is used because the modal box runs its own message loop while open
            // waits, and that loop delivers the ticks.
            var timer = new Timer { Interval = 50 };    // answers "is obsolete! Do you want to overrite it ?"
            timer.Tick += (o, e) =>
            {
                // The box is found by its form type name; the timer stops before clicking so Yes
                // is pressed only once.
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box != null) { timer.Stop(); box.Controls.OfType<Button>().First(b => b.Text == "Yes").PerformClick(); }
            };
            timer.Start();
            // open blocks until the box is answered; after Yes it must return true and leave a
            // valid database.
            Assert.True(connection.open(new ConnectionInfo("RENRAVIA", Path.Combine(dir, "token.storage")), false, false));
            timer.Dispose();
            Assert.Equal(JCConnectionState.OK, states.Last());
            Assert.True(connection.IsDatabaseValid);
        }

        [Fact]
        public void TokensKeepTheirIdentityAndHashes()
        {
            // stored and read back, a token is found among equal tokens made afresh
            string file = Path.Combine(dir, "kept.storage");
            var storage = Perst.StorageFactory.Instance.CreateStorage();
            storage.Open(file, 0);
            // A token is stored as the root object; after closing and reopening, the loaded token
            // must equal and hash like a freshly made one, or the Hashtable lookup fails.
            storage.Root = new Kept { Token = new msgToken("cheap", messagePart.BODY) };
            storage.Close();
            storage.Open(file, 0);
            var table = new Hashtable { { new msgToken("cheap", messagePart.BODY), 1 } };
            Assert.True(table.ContainsKey(((Kept)storage.Root).Token));
            storage.Close();

            // a name cut to 48 characters hashes and identifies as that name
            var cut = new msgToken(new string('a', 60), messagePart.BODY);
            // A 60-character name gives an identifier name of 50 characters even before
            // truncation.
            Assert.NotEqual(0, cut.GetHash64());                    // read, so kept
            Assert.Equal(50, cut.IdentifyerName.Length);
            // After cutting, the hash and identifier name must match a token built with 48
            // characters from the start, so the hash read above is not kept from the 60-character
            // name.
            cut.trancateNameTo48();
            var short48 = new msgToken(new string('a', 48), messagePart.BODY);
            Assert.Equal(short48.GetHash64(), cut.GetHash64());
            Assert.Equal(short48.IdentifyerName, cut.IdentifyerName);
        }
        class Kept : Perst.Persistent { public classifyer Token; }

        [Fact]
        public void FeatureConditionsAndMatchersCompareAsConfigured()
        {
            // With case sensitivity off, the condition in matches the word In.
            var word = new ContainsWord("in");
            word.CaseSensitive = false;
            Assert.True(word.doesMatch("Go In now"));
            // Clone takes a new condition and keeps case insensitivity, so now matches NOW.
            Assert.True(word.Clone("now").doesMatch("go in NOW"));
            // The condition can be changed on the same instance after construction.
            word.condition = "go";
            Assert.True(word.doesMatch("Go in now"));
            bool? found = null;
            // The empty-condition search runs on a background thread, so a search that never
            // returns cannot keep the process alive; Join waits up to Patience seconds.
            var search = new System.Threading.Thread(() => found = new ContainsWord("").doesMatch("abc")) { IsBackground = true };
            search.Start();
            Assert.True(search.Join(TimeSpan.FromSeconds(Patience)), "an empty whole word never ends its search");
            // The search must end and report no match.
            Assert.False(found);

            // Matchers compare by value: the same condition text gives equal matchers, different
            // text unequal ones.
            Assert.Equal(new SubjectMatcher(new ContainsWord("x")), new SubjectMatcher(new ContainsWord("x")));
            Assert.NotEqual(new SubjectMatcher(new ContainsWord("x")), new SubjectMatcher(new ContainsWord("y")));
        }
        /// <summary>
        /// Seconds, here 120, that the empty-word search may take before the fact fails.
        /// </summary>
        const int Patience = 120;

        [Fact]
        public void LinkCountIsTheLinksInTheBody()
        {
            // Only the spamFeature results of a parse are kept, by name.
            var parser = new HRefParser(new featureEarlyPropabState("Strong"));
            Func<string, string[]> features = body => parser.parse(body, true, null).OfType<spamFeature>().Select(f => f.Name).ToArray();
            // Two links mixed with other text give no feature.
            Assert.Empty(features("see http://a.example.com/x and http://b.example.org/y, 100%"));
            // Three bare links give URLCOUNT_2_HREF.
            Assert.Contains("URLCOUNT_2_HREF", features("http://a.example.com/ http://b.example.org/ http://c.example.net/ 100%"));
            // One link alone gives SINGLE_HREF_ONLY.
            Assert.Contains("SINGLE_HREF_ONLY", features("http://www.example.com"));
        }

        [Fact]
        public void UsersOfARenraViaDatabaseLieBelowItsBasePath()
        {
            var db = new UserDB(dir);
            db.registerUser("ann", null);
            db.registerUser("bob", null);
            // After two registrations the instance is the last user, bob, joined to the base path
            // with a forward slash, and a file of that name exists.
            Assert.Equal(dir + "/bob", db.DatabaseInstance);
            Assert.True(File.Exists(Path.Combine(dir, "bob")));
            db.Shut();
            // getPathOnly strips the file name and keeps the directory part.
            Assert.Equal("/data/users", db.PathOf("/data/users/ann.jcdb"));   // a path other than the database's
        }
        /// <summary>
        /// Subclass that sets _DBConfig to the given base path and reaches getPathOnly and close
        /// from outside.
        /// </summary>
        class UserDB : RenraViaDB
        {
            public UserDB(string basePath) { _DBConfig = new ConnectionInfo(TYPENAME, basePath); }
            public string PathOf(string file) { return getPathOnly(file); }
            public void Shut() { close(); }
        }
    }
}
